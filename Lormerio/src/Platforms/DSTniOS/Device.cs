/*
 * Models a device's serial port settings and its IP security filter entries for display in a
 * property grid, where the category attributes group the properties. Port fills its serial and
 * connection fields from a binary block read in a fixed order, and it reports baud rate changes
 * back to its Device. IPSecurityEntry holds the address, subnet, mask and port range of one
 * filter. The two collections expose ports and entries by index and still let code add to them.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Net;
using System.IO;


namespace Lormerio.Platforms.DSTniOS
{
	///<exclude/>
	public class Port : Lormerio.IO.ISerialSettings
	{
		/// <summary>
		/// This is the owning device; the BaudRate setter calls SetModified on it, so it must be
		/// non-null by the time that setter runs.
		/// </summary>
		private Device m_device;
		/// <summary>
		/// The index is zero-based, and ToString shows it plus one, so port 0 appears as Port 1.
		/// </summary>
		private int m_portNumber;
		private Lormerio.IO.BaudRate m_baudRate;
		private Lormerio.IO.DataBits m_dataBits;
		private Lormerio.IO.StopBits m_stopBits;
		private Lormerio.IO.Parity m_parity;
		private Lormerio.IO.FlowControl m_flowControl;
		private Lormerio.IO.SerialProtocol m_serialProtocol;

		private int m_localPort;
		private int m_remotePort;
		private string m_remoteHost;

		private byte m_sendchar1;
		private byte m_sendchar2;
		private byte m_startchar1;
		private byte m_startchar2;
		private byte m_stopchar1;
		private byte m_stopchar2;

		public Port(Device device, int portNumber)
		{
			m_device = device;
			m_portNumber = portNumber;
		}

		public override string ToString()
		{
			return "Port " + (m_portNumber + 1);
		}

		/// <summary>
		/// Fields are read in the block's fixed order, so the stream must sit at the start of one
		/// port's settings; every read advances it, and a block that ends early makes the reader
		/// throw EndOfStreamException.
		/// </summary>
		public void LoadConfiguration(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);

			// The baud rate and flow control bytes are cast straight to their enums with no range
			// check.
			m_baudRate = (Lormerio.IO.BaudRate)reader.ReadByte();
			m_flowControl = (Lormerio.IO.FlowControl)reader.ReadByte();

			// One byte packs several settings: bits 0-1 are the protocol, bits 2-3 the data bits, bits
			// 4-5 the parity and bits 6-7 the stop bits. For example, 0x4C gives RS232, 8 data
			// bits, no parity and 1 stop bit.
			byte format = reader.ReadByte();
			byte protocol = (byte)(format & 0x03);
			byte databits = (byte)(format & 0x0C);
			byte parity = (byte)(format & 0x30);
			byte stopbits = (byte)(format & 0xC0);

			// A protocol value of 0x03 matches no case and leaves m_serialProtocol unchanged.
			switch (protocol)
			{
				case 0x00: m_serialProtocol = Lormerio.IO.SerialProtocol.RS232; break;
				case 0x01: m_serialProtocol = Lormerio.IO.SerialProtocol.RS422; break;
				case 0x02: m_serialProtocol = Lormerio.IO.SerialProtocol.RS485; break;
			}

			// The masked values 0x00 and 0x04 fall to the default and give 8 data bits, just as
			// 0x0C does.
			switch (databits)
			{
				case 0x08: m_dataBits = Lormerio.IO.DataBits._7; break;
				case 0x0C: m_dataBits = Lormerio.IO.DataBits._8; break;
				default:
					m_dataBits = Lormerio.IO.DataBits._8; break;
			}

			// A parity value of 0x20 matches no case and keeps the previous parity.
			switch (parity)
			{
				case 0x00: m_parity = Lormerio.IO.Parity.None; break;
				case 0x10: m_parity = Lormerio.IO.Parity.Odd; break;
				case 0x30: m_parity = Lormerio.IO.Parity.Even; break;
			}

			// Stop bit values 0x00 and 0x40 both give one stop bit; only 0xC0 gives two.
			switch (stopbits)
			{
				case 0x40: m_stopBits = Lormerio.IO.StopBits._1; break;
				case 0xC0: m_stopBits = Lormerio.IO.StopBits._2; break;
				default:
					m_stopBits = Lormerio.IO.StopBits._1; break;
			}

			// These nine bytes, a 16-bit value and a 16-character string are read and dropped only
			// to move the stream past fields this class does not keep.
			reader.ReadByte();
			reader.ReadByte();
			reader.ReadByte();
			reader.ReadByte();
			reader.ReadByte();
			reader.ReadByte();
			reader.ReadByte();
			reader.ReadByte();
			reader.ReadByte();
			reader.ReadUInt16();
			new string(reader.ReadChars(16));

			// The ports are read as unsigned 16-bit values, so each lies between 0 and 65535.
			m_localPort = reader.ReadUInt16();
			m_remotePort = reader.ReadUInt16();

			// The remote host is a fixed 16-character field, and its characters are kept exactly
			// as read, including any padding.
			m_remoteHost = new string(reader.ReadChars(16));

			m_sendchar1 = reader.ReadByte();
			m_sendchar2 = reader.ReadByte();
			m_startchar1 = reader.ReadByte();
			m_startchar2 = reader.ReadByte();
			m_stopchar1 = reader.ReadByte();
			m_stopchar2 = reader.ReadByte();
		}

		[CategoryAttribute( "Serial Settings" )]
		public Lormerio.IO.BaudRate BaudRate
		{
			get { return m_baudRate; }
			// Only this setter tells the device that something changed; the other setters just
			// store the value.
			set 
			{ 
				m_baudRate = value;
				m_device.SetModified( 0, "Location" );
			}
		}

		[CategoryAttribute( "Serial Settings" )]
		public Lormerio.IO.DataBits DataBits
		{
			get { return m_dataBits; }
			set { m_dataBits = value; }
		}

		[CategoryAttribute( "Serial Settings" )]
		public Lormerio.IO.Parity Parity
		{
			get { return m_parity; }
			set { m_parity = value; }
		}

		[CategoryAttribute( "Serial Settings" )]
		public Lormerio.IO.StopBits StopBits
		{
			get { return m_stopBits; }
			set { m_stopBits = value; }
		}

		[CategoryAttribute( "Serial Settings" )]
		public Lormerio.IO.FlowControl FlowControl
		{
			get { return m_flowControl; }
			set { m_flowControl = value; }
		}

		[CategoryAttribute("Serial Settings")]
		public Lormerio.IO.SerialProtocol SerialProtocol
		{
			get { return m_serialProtocol; }
			set { m_serialProtocol = value; }
		}

		[CategoryAttribute("Dedicated Connection")]
		[DefaultValueAttribute(0)]
		[TypeConverter(typeof(IPAddressTypeConverter))]
		public string RemoteHost
		{
			get { return m_remoteHost; }
			set { m_remoteHost = value; }
		}

		[CategoryAttribute("Dedicated Connection")]
		[DefaultValueAttribute(0)]
		public int RemotePort
		{
			get { return m_remotePort; }
			set { m_remotePort = value; }
		}

		[CategoryAttribute("Dedicated Connection")]
		[DefaultValueAttribute(10001)]
		public int LocalPort
		{
			get { return m_localPort; }
			set { m_localPort = value; }
		}
	}

	/// <include file='Documentation.xml' path='Lormerio/DevicePorts/Class/*'/>
	[Serializable]
	public class PortCollection : ReadOnlyCollectionBase
	{
		/// <include file='Documentation.xml' path='Lormerio/PortCollection/Item/*'/>
		public Port this[int index]
		{
			get { return (Port)InnerList[index]; }
		}

		///<exclude/>
		public void Add(Port port)
		{
			InnerList.Add(port);
		}
	}

	///<exclude/>
	public class IPSecurityEntry
	{
		internal IPAddress m_host;
		internal IPAddress m_subnet;
		internal byte m_mask;
		internal ushort m_minPort;
		internal ushort m_maxPort;

		public IPSecurityEntry()
		{
			m_host = new IPAddress(0);
			m_subnet = new IPAddress(0);
			m_mask = 0;
			m_minPort = 0;
			m_maxPort = 0xFFFF;
		}

		public override string ToString()
		{
			return m_host.ToString();
		}

		[CategoryAttribute("Network")]
		[TypeConverter(typeof(IPAddressTypeConverter))]
		public IPAddress Address
		{
			get { return m_host; }
			set { m_host = value; }
		}

		[CategoryAttribute("Network")]
		[TypeConverter(typeof(IPAddressTypeConverter))]
		public IPAddress Subnet
		{
			get { return m_subnet; }
			set { m_subnet = value; }
		}

		[CategoryAttribute("Port Filter")]
		[DefaultValueAttribute(0)]
		public ushort Minimum
		{
			get { return m_minPort; }
			set { m_minPort = value; }
		}

		[CategoryAttribute("Port Filter")]
		[DefaultValueAttribute(65535)]
		public ushort Maximum
		{
			get { return m_maxPort; }
			set { m_maxPort = value; }
		}
	}

	/// <include file='Documentation.xml' path='Lormerio/IPSecurityCollection/Class/*'/>
	[Serializable]
	public class IPSecurityCollection : ReadOnlyCollectionBase
	{
		/// <include file='Documentation.xml' path='Lormerio/IPSecurityCollection/Item/*'/>
		public IPSecurityEntry this[int index]
		{
			get { return (IPSecurityEntry)InnerList[index]; }
		}

		///<exclude/>
		public void Add(IPSecurityEntry entry)
		{
			InnerList.Add(entry);
		}
	}
}
