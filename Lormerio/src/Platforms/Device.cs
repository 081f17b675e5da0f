/*
 * Base model for a network device: editable labels kept only on the host, read-only firmware
 * details, online state and network addresses. Setters report changes through PropertyChanged, and
 * the configuration setters also go through SetModified, which raises Modified once and then the
 * property's name. The virtual GetConfiguration and SetConfiguration here only mark the device
 * online. The internal helpers read and write the fixed-width, zero-terminated text fields used in
 * device records.
 */
using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using Lormerio.Installer;

namespace Lormerio.Platforms
{
	[Serializable]
	public class Device : GlobalizedObject
	{
		#region Internal Fields
		internal DeviceFinder m_finder;

		internal string m_name;
		internal string m_group;
		internal string m_comment;

		internal string m_productType;
		internal FirmwareType m_firmwareType;
		internal FirmwareVersion m_firmwareVersion;
		internal DateTime m_firmwareDate;

		internal OnlineStatus m_onlineStatus;

		internal bool m_modified;
		internal Exception m_exception;

		internal int m_pingCount;
		internal bool m_collectionModified;
		internal System.Collections.ArrayList m_compPropList = new System.Collections.ArrayList();
		internal bool m_canAssign = true;
		#endregion

		#region Protected Fields
		protected string m_hardwareAddress;

		protected IPAddress m_ipAddressCurrent;

		protected IPAddress m_ipAddress = null;
		protected IPAddress m_subnet = null;
		protected IPAddress m_gateway = null;
		#endregion

		#region Events
		/// <summary>
		/// The backing delegate is excluded from serialization, so a serialized device carries no
		/// subscribers.
		/// </summary>
		[field: NonSerialized]
		public virtual event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Virtual Methods
		public override string ToString()
		{
			return m_name;
		}
		#endregion

		#region Properties
		[
		Category("Label"),
		Description("An optional name for identifying the device.  This field is not stored on the device.")
		]
		public string Name
		{
			get { return m_name; }
			// The label setters raise an event but never call SetModified, so editing Name, Group
			// or Comment does not set Modified.
			set { m_name = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("@Name")); } }
		}

		[
		Category("Label"),
		Description("An optional group for categorizing the device.  This field is not stored on the device.")
		]
		public string Group
		{
			get { return m_group; }
			set { m_group = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("@Group")); } }
		}

		[
		Category("Label"),
		Description("An optional comment for storing notes for the device.  This field is not stored on the device.")
		]
		public string Comment
		{
			get { return m_comment; }
			set { m_comment = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Comment")); } }
		}

		[
		Category("Device"),
		Description("The model of the device.")
		]
		public string ProductType
		{
			get { return m_productType; }
		}

		[
		Category("Device"),
		Description("The type of firmware running on the device.")
		]
		public FirmwareType FirmwareType
		{
			get { return m_firmwareType; }
		}

		[
		Category("Device"),
		Description("The version of the firmware running on the device.")
		]
		public FirmwareVersion FirmwareVersion
		{
			get { return m_firmwareVersion; }
		}

		[
		Browsable(false),
		Category("Diagnostics"),
		Description("Indicates whether the device is online and accessible.")
		]
		public OnlineStatus OnlineStatus
		{
			get
			{
				return m_onlineStatus;
			}
			set
			{
				// Only this setter raises "@OnlineStatus"; GetConfiguration and SetConfiguration
				// write the field directly and raise nothing.
				m_onlineStatus = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("@OnlineStatus")); }
			}
		}

		[
		Browsable(false),
		Category("Diagnostics"),
		Description("Indicates whether or not changes have been made that are not yet committed to the device.")
		]
		public bool Modified
		{
			get { return m_modified; }
		}

		[
		Browsable(false),
		Category("Diagnostics"),
		Description("In the event of an error, describes the condition.")
		]
		public Exception ErrorInfo
		{
			get { return m_exception; }
		}
		#endregion

		#region Public Methods
		public virtual void GetConfiguration()
		{
			m_onlineStatus = OnlineStatus.Online;
		}

		public virtual int SetConfiguration()
		{
			m_onlineStatus = OnlineStatus.Online;
			return 0;
		}

		internal void SetModified(int iRecord, string propertyName)
		{
			if (!m_modified)
			{
				m_modified = true;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("@Modified"));
				}
			}

			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region Network Properties
		[
		TypeConverter(typeof(IPAddressTypeConverter)),
		MergableProperty(false),
		ReadOnly(true),
		Category("Network"),
		Description("The network IP address of the device."),
		DefaultValue(0),
		]
		public virtual IPAddress Address
		{
		   get { return m_ipAddress; }
		   // Unlike Subnet and Gateway, setting Address neither marks the device modified nor
		   // raises an event.
		   set { m_ipAddress = value; }
		}

		/// <summary>
		/// The address the device is set to use; it reads as Address until it is set.
		/// </summary>
		[Browsable(false)]
		public IPAddress IPAddress
		{
			get { return m_ipAddressCurrent ?? Address; }
			set { m_ipAddressCurrent = value; }
		}

		[Browsable(false)]
		public virtual bool DynamicIP
		{
			get { return false; }
		}

		[Browsable(false)]
		public bool CanAssign
		{
			get { return m_canAssign; }
			set { m_canAssign = value; }
		}

		[Browsable(false)]
		public virtual bool CanUpgrade
		{
			get { return false; }
		}

		/// <summary>The device's telnet port; 0 when it has none.</summary>
		[Browsable(false)]
		public virtual int TelnetPort
		{
			get { return 0; }
		}

		/// <summary>The device's web server port; 0 when it has none.</summary>
		[Browsable(false)]
		public virtual int WebPort
		{
			get { return 0; }
		}

		/// <summary>Asks the device to restart.</summary>
		public void SendResetCommand()
		{
			// Sends a four-byte datagram to DeviceFinder.Port at Address, not at IPAddress, on a
			// socket the finder creates, so both m_finder and Address must be set.
			m_finder.CreateSocket(DeviceFinder.Port).SendTo(new byte[] { 0, 0, 0, 0xF4 }, new IPEndPoint(Address, DeviceFinder.Port));
		}

		[
		TypeConverter(typeof(IPAddressTypeConverter)),
		Category("Network"),
		Description("The network subnet mask of the device.  A value of 0.0.0.0 indicates a default subnet (Class A, B, or C) based on the IP address."),
		DefaultValue(0)
		]
		public virtual IPAddress Subnet
		{
			get
			{
				return m_subnet;
			}
			set
			{
				// Stores the value before marking the device modified, so listeners to the change
				// events read the new subnet.
				m_subnet = value; SetModified(0, "Subnet");
			}
		}

		[
		Description("The network gateway for the device."),
		DefaultValue(0),
		TypeConverter(typeof(IPAddressTypeConverter)),
		Category("Network")
		]
		public virtual IPAddress Gateway
		{
			get
			{
				return m_gateway;
			}
			set
			{
				m_gateway = value; SetModified(0, "Gateway");
			}
		}

		[
		MergableProperty(false),
		Description("The hardware address of the device.  Also referred to as its Ethernet address or MAC address."),
		Category("Network")
		]
		public string HardwareAddress
		{
			get { return m_hardwareAddress; }
		}
		#endregion

		#region Installation
		public void Install(Installation installation)
		{
			// Creates and runs each item's task in the installation's order; if one task throws,
			// the loop ends and later items do not run.
			foreach (InstallationItem item in installation.Items)
			{
				item.CreateTask(this).Run();
			}
		}
		#endregion

		#region Internal
		/// <summary>
		/// len is the field size including its terminating zero, so this rejects len or more
		/// characters and reports len-1 as the limit. With len 24, 23 characters pass and 24 throw
		/// "cannot exceed 23 characters". A null str throws NullReferenceException.
		/// </summary>
		internal void ValidateStringLength(string str, int len)
		{
			if (str.Length >= len)
			{
				len--;
				throw new Exception("This field cannot exceed " + len.ToString() + " characters.");
			}
		}

		/// <summary>
		/// Always consumes exactly count bytes, even after the terminator, which keeps the
		/// following fields aligned. Each byte becomes the char with the same code, and the method
		/// returns the text before the first zero, or null when the field holds no zero.
		/// </summary>
		internal string ReadString(System.IO.Stream stream, int count)
		{
			char[] chars = new char[count];
			int idxNull = -1;
			for (int i = 0; i < count; i++) // zero (null) -terminated string
			{
				chars[i] = (char)stream.ReadByte();
				if (chars[i] == 0 && idxNull == -1)
				{
					idxNull = i;
				}
			}
			if (idxNull == -1) // not NULL terminated (should never happen)
			{
				return null;
			}
			else
			{
				return new string(chars, 0, idxNull);
			}
		}

		/// <summary>
		/// Writes exactly count bytes: the low byte of each character, then zeros. "abc" with count
		/// 24 gives three text bytes and 21 zeros, while a string of count or more characters is
		/// cut to count bytes with no zero, and ReadString reads that back as null.
		/// </summary>
		internal void WriteString(System.IO.Stream stream, string str, int count)
		{
			if (str == null) str = "";
			int strLen = str.Length;
			int i;
			for (i = 0; i < strLen && i < count; i++) // a null padded zero (null) -terminated string
			{
				stream.WriteByte((byte)str[i]);
			}
			for (; i < count; i++)
			{
				stream.WriteByte(0);
			}
		}
		#endregion
	}
}
