#region Namespaces

using System;
using System.IO;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.IO.Ports;
using System.Windows.Forms;

#endregion

namespace Lormerio.Platforms.XNet
{
	#region Device Class

	/// <summary>
	/// Provides a class for all XNet device configuration and management.
	/// </summary>
	[Serializable()]
	public class Device : Lormerio.Platforms.Device
	{
        #region Members

        internal Guid   m_platformID;
		internal Guid   m_applicationID;

		string          m_password;
		byte            m_reserved;
		byte            m_flag;
		byte            m_tcpKeepalive;
		byte[]          m_filler;
		string          m_dhcpDeviceName;
		bool            m_modified0;

		#endregion

		#region Properties

		#region ApplicationName

		/// <summary>
		/// Gets the name of the application.
		/// </summary>
		[CategoryAttribute("XNet"),
		DescriptionAttribute("The .net application currently installed on the device.")]
		public string ApplicationName
		{
			get
			{
				return "(none)";
			}
		}

		#endregion

		#region ApplicationVersion

		/// <summary>
		/// Gets the version of the application.
		/// </summary>
		[CategoryAttribute("XNet"),
		DescriptionAttribute("The version of the .net application currently installed on the device.")]
		public string ApplicationVersion
		{
			get
			{
				return "0.0.0.0";
			}
		}

		#endregion

		#region PlatformID

		/// <summary>
		/// Gets the firmware ID of the device.
		/// </summary>
		[CategoryAttribute("XNet"),
		DescriptionAttribute("The unique identifier of the .net platform edition.")]
		public Guid PlatformID
		{
			get
			{
				return m_platformID;
			}
		}

		#endregion

		#region ApplicationID

		/// <summary>
		/// Gets the UID of the application.
		/// </summary>
		[CategoryAttribute("XNet"),
		DescriptionAttribute("The unique identifier of the .net application edition.")]
		public Guid ApplicationID
		{
			get
			{
				return m_applicationID;
			}
		}

		#endregion

		#endregion

		#region Methods

		#region GetConfiguration

		/// <summary>
		/// Loads the device configuration from the hardware.
		/// </summary>
        public override void GetConfiguration()
		{
			// 248 requests the record read back; SetConfiguration writes with 250.
			Stream buffer = GetConfigurationRecord(248);
			LoadConfiguration0(buffer);
		}

		#endregion

        #region SetConfiguration

        /// <summary>
        /// Transfers all configuration modifications to the device.
        /// </summary>
        /// <returns>0=OK, 1=Restart required</returns>
        public override int SetConfiguration()
		{
			if (m_modified0)
			{
				MemoryStream stream = new MemoryStream();
				SaveConfiguration0(stream);
				SetConfigurationRecord(250, stream);
				m_modified0 = false;
				// Returns 1 so TaskSetConfig requeues itself one second later, when m_modified0 is
				// false and the second pass returns 0.
				return 1;
			}
			else
			{
				m_modified = false;
				return 0;
			}
		}

		#endregion

		#region GetConfigurationRecord

		/// <summary>
		/// Requests individual configuration information from the device.
		/// </summary>
		/// <param name="command">The command byte.</param>
		/// <returns>The stream containing the configuration record.</returns>
		public Stream GetConfigurationRecord(byte command)
		{
			Socket socket = m_finder.CreateSocket(DeviceFinder.Port);

			EndPoint endPoint = new IPEndPoint(m_ipAddress, DeviceFinder.Port);

			// Starts at 1, so the request is sent only once.
			int retries = 1;
			do
			{
				byte[] data = new byte[4];
				data[0] = 0;
				data[1] = 0;
				data[2] = 0;
				data[3] = command;
				socket.SendTo(data, endPoint);

				// Waits up to one second per reply; replies of four bytes or fewer are ignored.
				while (socket.Poll(1000000, SelectMode.SelectRead))
				{
					byte[] buffer = new byte[256];
					int length = socket.ReceiveFrom(buffer, ref endPoint);

					if (length > 4)
					{
						// The four-byte header is dropped; the stream shares buffer, so its
						// contents are not copied.
						MemoryStream stream = new MemoryStream(buffer, 4, length-4, false, true);
						OnlineStatus = OnlineStatus.Online;
						return stream;
					}
				}
			} while(--retries > 0);

			return null;
		}

		#endregion

		#region LoadConfiguration0

		/// <summary>
		/// Loads the global configuration from the device.
		/// </summary>
		/// <param name="stream">The data stream from the device.</param>
		public void LoadConfiguration0(Stream stream)
		{
			try
			{
				BinaryReader reader   = new BinaryReader(stream);
				// First field is the device's IP address; it is skipped here, and the current
				// address is kept.
				reader.ReadUInt32();
				m_reserved            = reader.ReadByte();
				m_flag                = reader.ReadByte();
				byte hostbits         = reader.ReadByte();
				m_subnet              = SubnetConverter.GetSubnetAddress(m_ipAddress, hostbits);
				m_tcpKeepalive        = reader.ReadByte();
				m_password            = ReadString(stream, 4);
				m_gateway             = new IPAddress(reader.ReadUInt32());
				// m_filler must already hold 96 bytes; SaveConfiguration0 writes it back
				// unchanged.
				reader.Read(m_filler, 0, 96);
				m_dhcpDeviceName      = ReadString(stream, 8);
			}
			catch(Exception e)
			{
				// Errors are shown in a message box from the task thread, and the fields read
				// before the error are kept.
				MessageBox.Show(e.Message, e.Source);
				Comment = "Bad Configuration";
			}
		}

		#endregion

		#region SaveConfiguration0

		/// <summary>
		/// Saves the global configuration to the device.
		/// </summary>
		/// <param name="stream">The data stream to configure the device.</param>
		public void SaveConfiguration0(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);
			// Field order and widths must match LoadConfiguration0 exactly so the device gets the
			// same layout it sent.
			writer.Write((uint)     m_ipAddress.Address);
			writer.Write(m_reserved);
			writer.Write(m_flag);
			byte hostbits =		   SubnetConverter.GetHostBits(m_ipAddress, m_subnet);
			writer.Write(hostbits);
			writer.Write(m_tcpKeepalive);
			WriteString(stream,     m_password, 4);
			writer.Write((uint)     m_gateway.Address);
			writer.Write(m_filler, 0, 96);
			WriteString(stream,     m_dhcpDeviceName, 8);
		}

        #endregion

        #region SetConfigurationRecord

		/// <summary>
		/// Transfers a configuration record to the device.
		/// </summary>
		/// <param name="command">The command byte.</param>
		/// <param name="stream">The data stream to write.</param>
		public void SetConfigurationRecord(byte command, Stream stream)
		{
			stream.Position = 0;
			Socket socket = m_finder.CreateSocket(DeviceFinder.Port);
			EndPoint endPoint = new IPEndPoint(m_ipAddress, DeviceFinder.Port);

			byte[] data = new byte[4+stream.Length];
			data[0] = 0;
			data[1] = 0;
			data[2] = 0;
			data[3] = command;
			stream.Read(data, 4, (int) stream.Length);

			socket.SendTo(data, endPoint);
			// Waits up to 10 seconds per reply; any four-byte reply other than the expected
			// acknowledgement is skipped.
			while (socket.Poll(10000000, SelectMode.SelectRead))
			{
				byte[] buffer = new byte[4096];
				int length = socket.ReceiveFrom(buffer, ref endPoint);
				if (length == 4)
				{
					if (command == 253 && buffer[3] == 251)
						return;
					// Acknowledgement is 0xB0 combined with the low nibble of the command; for
					// command 250 that is 0xBA.
					byte acknowledge = (byte)(176 | ( command & 0xf ));
					if (buffer[3] == acknowledge)
                        return;
				}
            }
            OnlineStatus = OnlineStatus.Offline;
			throw new Exception("Communications error.  An acknowledgement was not received from the device.");
        }

		#endregion

		#endregion

		#region Overridden Properties
		#region Gateway

		/// <summary>
		/// Gets or sets the network gateway IP address of the device.
		/// </summary>
		[CategoryAttribute("Network"), DefaultValueAttribute(0),
			TypeConverterAttribute(typeof(IPAddressTypeConverter))]
		public override IPAddress Gateway
		{
			get
			{
				return m_gateway;
			}
			set
			{
				m_gateway = value;
				m_modified0 = true;
				SetModified(0, "Gateway");
			}
		}
		#endregion
		#region Subnet

		/// <summary>
		/// Gets or sets the network subnet mask of the device.
		/// </summary>
		[CategoryAttribute("Network"), DefaultValueAttribute(0),
		TypeConverterAttribute(typeof(IPAddressTypeConverter)),
		DescriptionAttribute("The network subnet mask of the device.")]
		public override IPAddress Subnet
		{
			get
			{
				return m_subnet;
			}
			set
			{
				m_subnet = value;
				m_modified0 = true;
				SetModified(0, "Subnet");
			}
		}

		#endregion
		#endregion
	}

	#endregion
}
