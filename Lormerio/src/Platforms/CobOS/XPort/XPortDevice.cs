/*
 * Extends the base device with three configurable pins and email notification. It adds record 5
 * (mail server, two recipients, unit name), record 6 (domain name and three triggers) and record 7
 * (pin options, pin state flags, opaque bytes and user I/O polarity). GetConfiguration and
 * SetConfiguration run the base steps first, then handle these records with the same request and
 * acknowledgement exchange, one dirty record per SetConfiguration call. Pin setters recompute the
 * state flags through UpdatePinStates, and IsPropertyEnabled uses the pin options to decide
 * whether UserIO can be edited.
 */
#region Using directives

using System;
using System.IO;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;


#endregion

namespace Lormerio.Platforms.CobOS.XPort
{
	#region [Serializable] XPortDevice

	[
	Serializable,
	]
	public class XPortDevice : Device, ICustomTypeDescriptor
	{
		private Pin1Option				m_pin1;
		private Pin2Option				m_pin2;
		private Pin3Option				m_pin3;
		private UserIO					m_userIO;

		private bool					m_cts;
		private bool					m_rts;
		private bool					m_dcd;
		private bool					m_dtr;
		private bool					m_in1;
		private bool					m_out1;
		private bool					m_in2;
		private bool					m_out2;
		private bool					m_in3;
		private bool					m_out3;
		private bool					m_led1;
		private bool					m_led3;

		/// <summary>
		/// 110 bytes of record 7, kept as read and written back unchanged.
		/// </summary>
		private byte[]					m_blank;

		private System.Net.IPAddress	m_mailServer;
		private string					m_unitName;
		private string					m_domainName;
		private EmailRecipientCollection		m_recipientCollection;
		private EmailTriggerCollection			m_triggerCollection;

		private EmailRecipient[] m_emailRecipients;

		internal bool			m_modified5;		// Email Event Notification
		internal bool			m_modified6;		// Email triggers
		internal bool			m_modified7;		// OEM-Configurable Pins
		
		#region Device Discovery

		internal XPortDevice(System.Net.IPAddress ipaddr, byte[] initdata, DeviceFinder finder)
		{
			Init(ipaddr, initdata, finder);

			m_pin1 = Pin1Option.IN1;
			m_pin2 = Pin2Option.IN2;
			m_pin3 = Pin3Option.IN3;
			m_blank = new byte[110];

			// Email support stuff
			m_mailServer			= new System.Net.IPAddress(0);

			m_recipientCollection	= new EmailRecipientCollection();
			m_recipientCollection.Add(new EmailRecipient(this));
			m_recipientCollection.Add(new EmailRecipient(this));

			m_triggerCollection		= new EmailTriggerCollection();
			m_triggerCollection.Add(new EmailTrigger(this, 0));
			m_triggerCollection.Add(new EmailTrigger(this, 1));
			m_triggerCollection.Add(new EmailTrigger(this, 2));

			m_modified5 = false;
			m_modified6 = false;
			m_modified7 = false;
		}

		/// <summary>
		/// Clears all twelve flags, then sets at most one flag for each pin according to its
		/// option, so after a setter the flags follow the current options; an option missing from a
		/// switch leaves that pin with no flag set.
		/// </summary>
		void
		UpdatePinStates()
		{
			m_cts = false;
			m_rts = false;
			m_dcd = false;
			m_dtr = false;
			m_in1 = false;
			m_out1 = false;
			m_in2 = false;
			m_out2 = false;
			m_in3 = false;
			m_out3 = false;
			m_led1 = false;
			m_led3 = false;
			
			switch (m_pin1)
			{
				case Pin1Option.CTS:
					m_cts = true;
					break;
				case Pin1Option.IN1:
					m_in1 = true;
					break;
				case Pin1Option.LED1:
					m_led1 = true;
					break;
				case Pin1Option.OUT1:
					m_out1 = true;
					break;
			}

			switch (m_pin2)
			{
				case Pin2Option.DCD:
					m_dcd = true;
					break;
				case Pin2Option.IN2:
					m_in2 = true;
					break;
				case Pin2Option.OUT2:
					m_out2 = true;
					break;
			}

			switch (m_pin3)
			{
				case Pin3Option.DTR:
					m_dtr = true;
					break;
				case Pin3Option.IN3:
					m_in3 = true;
					break;
				case Pin3Option.LED3:
					m_led3 = true;
					break;
				case Pin3Option.OUT3:
					m_out3 = true;
					break;
				case Pin3Option.RTS:
					m_rts = true;
					break;
			}
		}

		#endregion

		#region Loading/Saving configurations

		//----------------------------------------------------------------------
		//
		protected void
		LoadConfiguration5(Stream stream)
		{
			// Record 5 holds a 4-byte mail server address, two 49-byte recipient addresses and a
			// 24-byte unit name, 126 bytes in all.
			BinaryReader reader = new BinaryReader(stream);

			m_mailServer				= new System.Net.IPAddress(reader.ReadUInt32());
			m_recipientCollection[0].m_emailAddress	= ReadString(stream, 49);
			m_recipientCollection[1].m_emailAddress	= ReadString(stream, 49);
			m_unitName					= ReadString(stream, 24);
		}

		protected void
		SaveConfiguration5(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);

			writer.Write((uint)m_mailServer.Address);
			WriteString(stream, m_recipientCollection[0].m_emailAddress, 49);
			WriteString(stream, m_recipientCollection[1].m_emailAddress, 49);
			WriteString(stream, m_unitName, 24);
		}

		protected void
		LoadConfiguration6(Stream stream)
		{
			// Record 6 starts with a 24-byte domain name, followed by one configuration block for
			// each of the three triggers in index order.
			m_domainName = ReadString(stream, 24);

			for (int i = 0; i < 3; i++)
			{
				m_triggerCollection[i].LoadConfiguration(stream);
			}
		}

		protected void
		SaveConfiguration6(Stream stream)
		{
			WriteString(stream, m_domainName, 24);

			for (int i = 0; i < 3; i++)
			{
				m_triggerCollection[i].SaveConfiguration(stream);
			}
		}

		protected void
		LoadConfiguration7(Stream stream)
		{
			// Record 7 holds three option bytes, twelve state bytes, 110 opaque bytes and a
			// polarity byte, 126 in all; the states are read as stored, not derived from the
			// options.
			m_pin1			= (Pin1Option)stream.ReadByte();
			m_pin2			= (Pin2Option)stream.ReadByte();
			m_pin3			= (Pin3Option)stream.ReadByte();

			// Only 0x80 counts as set; any other value, including the -1 that ReadByte returns at
			// end of stream, reads as false.
			m_cts			= (stream.ReadByte() == 0x80);
			m_rts			= (stream.ReadByte() == 0x80);
			m_dcd			= (stream.ReadByte() == 0x80);
			m_dtr			= (stream.ReadByte() == 0x80);
			m_in1			= (stream.ReadByte() == 0x80);
			m_out1			= (stream.ReadByte() == 0x80);
			m_in2			= (stream.ReadByte() == 0x80);
			m_out2			= (stream.ReadByte() == 0x80);
			m_in3			= (stream.ReadByte() == 0x80);
			m_out3			= (stream.ReadByte() == 0x80);
			m_led1			= (stream.ReadByte() == 0x80);
			m_led3			= (stream.ReadByte() == 0x80);

			m_blank = new byte[110];
			stream.Read(m_blank, 0, 110);

			// Any byte other than ActiveHigh's value falls back to ActiveLow.
			byte io = (byte)stream.ReadByte();
			if (io == (byte)UserIO.ActiveHigh)
			{
				m_userIO = UserIO.ActiveHigh;
			}
			else
			{
				m_userIO = UserIO.ActiveLow;
			}
		}

		protected void
		SaveConfiguration7(Stream stream)
		{
			stream.WriteByte((byte)m_pin1);
			stream.WriteByte((byte)m_pin2);
			stream.WriteByte((byte)m_pin3);

			// Set flags are written as 0x80 and clear ones as 0, the form LoadConfiguration7 tests
			// for.
			stream.WriteByte((byte)(m_cts ? 0x80 : 0));
			stream.WriteByte((byte)(m_rts ? 0x80 : 0));
			stream.WriteByte((byte)(m_dcd ? 0x80 : 0));
			stream.WriteByte((byte)(m_dtr ? 0x80 : 0));
			stream.WriteByte((byte)(m_in1 ? 0x80 : 0));
			stream.WriteByte((byte)(m_out1 ? 0x80 : 0));
			stream.WriteByte((byte)(m_in2 ? 0x80 : 0));
			stream.WriteByte((byte)(m_out2 ? 0x80 : 0));
			stream.WriteByte((byte)(m_in3 ? 0x80 : 0));
			stream.WriteByte((byte)(m_out3 ? 0x80 : 0));
			stream.WriteByte((byte)(m_led1 ? 0x80 : 0));
			stream.WriteByte((byte)(m_led3 ? 0x80 : 0));

			stream.Write(m_blank, 0, 110);

			stream.WriteByte((byte)m_userIO);
		}
		#endregion

		#region Saving and restoring the configuration from the device

		//------------------------------------------------------------------------------
		//
		public override void
		GetConfiguration()
		{
			// The base read runs first, and these three records are requested even when the base
			// got no reply; each missing reply leaves its fields unchanged.
			base.GetConfiguration();

			Stream stream =  GetConfigurationRecord(0xE5);			// Read the Email Record configuration
			if (stream != null)
			{
				LoadConfiguration5(stream);
			}

			stream =  GetConfigurationRecord(0xE6);			// Read the email trigger configuration
			if (stream != null)
			{
				LoadConfiguration6(stream);
			}

			stream =  GetConfigurationRecord(0xE7);			// Read the configurable pin configuration
			if (stream != null)
			{
				LoadConfiguration7(stream);
			}
		}

		//------------------------------------------------------------------------------
		//
		public override int
		SetConfiguration()
		{
			// Base records and a pending upgrade path go first. Records 5, 6 and 7 are sent only
			// once the base reports nothing left, one per call, and are acknowledged as 0xB5, 0xB6
			// and 0xB7.
			int iTime = base.SetConfiguration();
			if (iTime > 0)
			{
				return iTime;
			}
			if (m_modified5)
			{
				Stream stream = new MemoryStream();
				SaveConfiguration5(stream);
				SetConfigurationRecord(0xC5, stream);
				m_modified5 = false;
				return 10;
			}
			if (m_modified6)
			{
				Stream stream = new MemoryStream();
				SaveConfiguration6(stream);
				SetConfigurationRecord(0xC6, stream);
				m_modified6 = false;
				return 10;
			}
			if (m_modified7)
			{
				Stream stream = new MemoryStream();
				SaveConfiguration7(stream);
				SetConfigurationRecord(0xC7, stream);
				m_modified7 = false;
				return 10;
			}
			// Every record is clean at this point, so the overall modified flag is cleared.
			m_modified = false;
			return 0;
		}


		#endregion

		#region Configuration Properties

		[
		Category("OEM Configurable Pins"),
		Description("The OEM-selectable function of configurable pin #1."),
		]
		public Pin1Option Pin1
		{
			get
			{
				return m_pin1;
			}
			set
			{
				// The state flags are recomputed before record 7 is marked dirty, so the next save
				// sends options and flags that match.
				m_pin1 = value;
				UpdatePinStates();
				m_modified7 = true;
				SetModified(7, "Pin1");
			}
		}

		[
		Category("OEM Configurable Pins"),
		Description("The OEM-selectable function of configurable pin #2."),
		]
		public Pin2Option Pin2
		{
			get
			{
				return m_pin2;
			}
			set
			{
				m_pin2 = value;
				UpdatePinStates();
				m_modified7 = true;
				SetModified(7, "Pin2");
			}
		}

		[
		Category("OEM Configurable Pins"),
		Description("The OEM-selectable function of configurable pin #3."),
		]
		public Pin3Option Pin3
		{
			get
			{
				return m_pin3;
			}
			set
			{
				m_pin3 = value;
				UpdatePinStates();
				m_modified7 = true;
				SetModified(7, "Pin3");
			}
		}
 
		[
		Category("OEM Configurable Pins"),
		Description("For I/O pins, whether the active state is indicated as low or high."),
		DefaultValue(UserIO.ActiveLow),
		]
		public UserIO UserIO
		{
			get
			{
				return m_userIO;
			}
			set
			{
				m_userIO = value;
				m_modified7 = true;
				SetModified(7, "UserIO");
			}
		}

		#endregion

		#region Email Notification Properties

		[
		Category("Email Notification"),
		Description("IP address of the SMTP email server."),
		TypeConverter(typeof(IPAddressTypeConverter)),
		]
		public	System.Net.IPAddress MailServer
		{
			get
			{
				return m_mailServer;
			}
			set
			{
				m_mailServer = value;
				m_modified5 = true;
				SetModified(5, "MailServer");
			}
		}

		[
		Category("Email Notification"),
		Description("The unit name, used for when sending the email.  Up to 24 characters."),
		]
		public string UnitName
		{
			get
			{
				return m_unitName;
			}
			set
			{
				// 24 is the width the unit name occupies in record 5.
				ValidateStringLength(value, 24);
				m_unitName = value;
				m_modified5 = true;
				SetModified(5, "UnitName");
			}
		}

		[
		Category("Email Notification"),
		Description("The domain name, used for when sending the email.  Up to 24 characters."),
		]
		public string DomainName
		{
			get
			{
				return m_domainName;
			}
			set
			{
				// Same limit as the 24-byte domain name field of record 6.
				ValidateStringLength(value, 24);
				m_domainName = value;
				m_modified6 = true;
				SetModified(6, "DomainName");
			}
		}

		[
		Category("Email Notification"),
		Description("Recipients to which email is to be sent."),
		MergableProperty(false),
		EditorAttribute(typeof(EnhancedCollectionEditor), typeof(UITypeEditor)),
		]
		public EmailRecipientCollection Recipients
		{
			get
			{
				return m_recipientCollection;
			}
		}

		[
		Category("Email Notification"),
		MergableProperty(false),
		EditorAttribute(typeof(EnhancedCollectionEditor), typeof(UITypeEditor)),
		Description("Trigger conditions that cause email to be sent."),
		]
		public EmailTriggerCollection Triggers
		{
			get
			{
				return m_triggerCollection;
			}
		}

		#endregion

		#region ICustomTypeDescriptor interface

		public override bool IsPropertyEnabled(PropertyDescriptor pd)
		{
			// UserIO is editable only while at least one pin is an input or output: CTS, DCD and
			// LED3 together make it read-only. Every other property falls back to the base rule.
			if (pd.Name == "UserIO")
			{
				if (Pin1 == Pin1Option.IN1	 ||
					Pin1 == Pin1Option.OUT1	 ||
					Pin2 == Pin2Option.IN2	 ||
					Pin2 == Pin2Option.OUT2 ||
					Pin3 == Pin3Option.IN3  ||
					Pin3 == Pin3Option.OUT3)
					return true;
				else
					return false;
			}

			return base.IsPropertyEnabled(pd);
		}
		#endregion
	}

	#endregion

}
