/*
 * Models one discovered device of this platform. Init decodes the discovery reply into identity
 * fields and builds fixed-size port and host lists. Numbered Load/Save pairs convert binary
 * configuration records to and from fields. GetConfiguration pulls records through
 * GetConfigurationRecord. Property setters mark a record dirty, and SetConfiguration pushes one
 * dirty record per call through SetConfigurationRecord, which waits for an acknowledgement.
 * UpgradeFiles sends web archives and firmware through the finder, then rediscovers the device to
 * refresh its firmware identity. All exchanges go to the device's address on DeviceFinder.Port,
 * using sockets the finder creates.
 */
#region Using directives

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Threading;
using System.Windows.Forms;

using Lormerio.Net;

#endregion

namespace Lormerio.Platforms.CobOS
{
	#region [Serializable] Device

	[
	Serializable,
	]
	public class Device : Lormerio.Platforms.Device
	{
		/// <summary>
		/// Filled from record 0 as a 4-byte string and from record 1 as a 17-byte string, so
		/// whichever record was loaded last decides the value; each save writes it into its own
		/// width.
		/// </summary>
		private string					m_password;
		/// <summary>
		/// Raw discovery bytes: the minor byte packs the minor version in its high nibble and a
		/// beta number in its low nibble (see Init), and these raw values also decide whether
		/// record 1 carries the SNMP field.
		/// </summary>
		internal byte					m_firmwareVersionMajor;
		internal byte					m_firmwareVersionMinor;
		private PortCollection			m_ports;
		private HostCollection			m_hosts;
		private byte					m_hostlistRetryCounter;
		private ushort					m_hostlistRetryTimeout;
		/// <summary>
		/// Opaque bytes of record 0, kept so that SaveConfiguration0 writes back what
		/// LoadConfiguration0 read.
		/// </summary>
		private byte					m_reserved;
		private byte					m_flag;
		private byte					m_tcpKeepalive;
		private string					m_dhcpDeviceName;
		private bool					m_serviceHTTP;
		private bool					m_serviceTFTP;
		private bool					m_serviceTelnet;
		private bool					m_serviceConfigure;
		private byte					m_securityFlags;
		/// <summary>
		/// 16-byte key carried in record 1; Init zero-fills it and SaveConfiguration1 writes
		/// exactly 16 bytes from it.
		/// </summary>
		private byte[]					m_twofishKey;
		private string					m_snmpCommunity;
		/// <summary>
		/// Six web archive slots; Init only allocates the array, so entries stay null until
		/// UpgradeFiles runs with a configuration, and AddCobFile skips null entries.
		/// </summary>
		private CobArchive[]			m_cobArchives;

		internal bool			m_modified0;		// Network settings and ports
		internal bool			m_modified1;		// Security and services
		internal bool			m_modified3;		// Host list

		#region Device Discovery

		internal Device()
		{
		}

		/// <summary>
		/// initdata is the raw discovery reply and must hold at least 30 bytes, since Init reads up
		/// to index 29.
		/// </summary>
		internal Device(IPAddress ipaddr, byte[] initdata, DeviceFinder finder)
		{
			Init(ipaddr, initdata, finder);
		}

		internal void
		Init(IPAddress ipaddr, byte[] initdata, DeviceFinder finder)
		{
			// Clearing the per-record dirty flags means a re-initialised device starts with
			// nothing queued for SetConfiguration.
			m_modified0 = false;
			m_modified1 = false;
			m_modified3 = false;

			m_finder		= finder;
			m_ipAddress		= ipaddr;
			m_onlineStatus	= OnlineStatus.Found;
			m_cobArchives	= new CobArchive[6];
			m_subnet		= new IPAddress(0);

			// Bytes 24 to 29 of the reply form the hardware address, e.g. 01 02 0A 0B 0C FF
			// becomes "01-02-0A-0B-0C-FF".
			m_hardwareAddress = string.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}-{4:X2}-{5:X2}",
				initdata[24], initdata[25], initdata[26], initdata[27], initdata[28], initdata[29]);

			m_firmwareVersionMajor = initdata[7];
			m_firmwareVersionMinor = initdata[6];
			// A zero low nibble marks a release, and the minor byte is printed as two hex digits:
			// major 4 with minor byte 0x50 gives "4.50".
			if ((m_firmwareVersionMinor & 0x0F) == 0)
			{
				m_firmwareVersion = new FirmwareVersion(m_firmwareVersionMajor.ToString() + '.' + m_firmwareVersionMinor.ToString("X2"));
			}
			else
			{
				// Otherwise the high nibble is the minor version and the low nibble the beta
				// number: major 4 with minor byte 0x53 gives "4.5 - Beta 3".
				byte minor	= (byte)((m_firmwareVersionMinor & 0xF0) >> 4);
				byte beta	= (byte)(m_firmwareVersionMinor & 0x0F);
				m_firmwareVersion = new FirmwareVersion(m_firmwareVersionMajor.ToString() + '.' + minor.ToString() + " - Beta " + beta.ToString());
			}

			// Bytes 8 and 9 are taken as two characters forming the firmware type ID that the
			// finder looks up; the ID's first character later selects host-list loading, the SNMP
			// field and the upgrade slot.
			m_firmwareType	= finder.GetFirmwareType(new string((char)initdata[8], 1) + new string((char)initdata[9], 1));
			m_productType	= m_firmwareType.Name;

			// One port is created, so m_ports.Count is 1 and the record 0 load and save take their
			// skip and zero-fill paths for the second port slot.
			int portCount = 1;
			m_ports = new PortCollection();
			for (int i = 0; i < portCount; i++)
			{
				m_ports.Add(new Port(this, i));
			}

			m_hosts = new HostCollection();
			// The host list has 12 entries, matching the 12 fixed slots of record 3.
			for (int i = 0; i < 12; i++)
			{
				m_hosts.Add(new HostListEntry(this, true));
			}

			m_twofishKey = new byte[16];
		}

		#endregion

		#region Loading/Saving configurations

		//----------------------------------------------------------------------
		//
		public void
		LoadConfiguration0(Stream stream)
		{
			// Record 0 layout: 4-byte address (read and discarded, so the discovery address is
			// kept), reserved, flag, host-bit count, keepalive, 4-byte password, 4-byte gateway,
			// first port block, a 48-byte second-port slot, then an 8-byte DHCP name. An exception
			// shows a message box and marks Comment, and fields read before the failure keep their
			// new values.
			try
			{
				BinaryReader reader = new BinaryReader(stream);

				reader.ReadUInt32();
				m_reserved			= reader.ReadByte();
				m_flag				= reader.ReadByte();
				byte hostBits		= reader.ReadByte();
				// The mask travels as a host-bit count and is turned back into an address against
				// the device's own IP.
				m_subnet			= SubnetConverter.GetSubnetAddress(m_ipAddress, hostBits);
				m_tcpKeepalive		= reader.ReadByte();
				m_password			= ReadString(stream, 4);
				m_gateway			= new IPAddress(reader.ReadUInt32());

				m_ports[0].LoadConfiguration(stream);
				if (m_ports.Count >= 2 && m_ports[1] != null)
				{
					m_ports[1].LoadConfiguration(stream);
				}
				else
				{
					// Skipping the unused second-port slot keeps the DHCP name at its expected
					// offset.
					stream.Position += 48;
				}

				m_dhcpDeviceName	= ReadString(stream, 8);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, e.Source);
				Comment = "Bad Configuration";
			}
		}

		public void
		SaveConfiguration0(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);

			// The address the device was found at is written where LoadConfiguration0 discarded
			// the stored one.
			writer.Write((uint)m_ipAddress.Address);
			writer.Write(m_reserved);
			writer.Write(m_flag);
			// Inverse of the load: the subnet goes back to a host-bit count against the same IP.
			byte hostBits = SubnetConverter.GetHostBits(m_ipAddress, m_subnet);
			writer.Write(hostBits);
			writer.Write(m_tcpKeepalive);
			WriteString(stream, m_password, 4);
			writer.Write((uint)m_gateway.Address);

			m_ports[0].SaveConfiguration(stream);
			if (m_ports.Count >= 2)
			{
				m_ports[1].SaveConfiguration(stream);
			}
			else
			{
				// Zero-filling the second-port slot puts the DHCP name at the offset
				// LoadConfiguration0 expects.
				for (int i = 0; i < 48; i++)
				{
					stream.WriteByte(0);
				}
			}

			WriteString(stream, m_dhcpDeviceName, 8);
		}

		public void
		LoadConfiguration1(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);

			// Record 1: security flags byte, 16-byte key, 17-byte password, then a 14-byte SNMP
			// community on qualifying firmware.
			m_securityFlags		= reader.ReadByte();
			m_twofishKey		= reader.ReadBytes(16);
			m_password			= ReadString(stream, 17);
			// True for 'X' types, for any major above 4, or for major 4 with a raw minor byte of
			// at least 5; major 4 with minor 0x50 qualifies, while major 3 does not. The save uses
			// the same test, so both sides agree on the record length.
			if (m_firmwareType.ID[0] == 'X' ||
				(m_firmwareVersionMajor >= 4 && m_firmwareVersionMinor >= 5 || m_firmwareVersionMajor > 4))
			{
				m_snmpCommunity	= ReadString(stream, 14);
			}
		}

		public void
		SaveConfiguration1(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);

			writer.Write(m_securityFlags);
			writer.Write(m_twofishKey, 0, 16);
			WriteString(stream, m_password, 17);
			if (m_firmwareType.ID[0] == 'X' ||
				(m_firmwareVersionMajor >= 4 && m_firmwareVersionMinor >= 5 || m_firmwareVersionMajor > 4))
			{
				WriteString(stream, m_snmpCommunity, 14);
			}
		}

		public void
		LoadConfiguration3(Stream stream)
		{
			try
			{
				BinaryReader reader = new BinaryReader(stream);

				// Record 3 is a 1-byte retry counter and a 2-byte timeout, then 12 entries each
				// made of a 4-byte IPv4 address and a 2-byte port, 75 bytes in all. The empty
				// catch means a short record leaves the remaining entries unchanged.
				m_hostlistRetryCounter	= reader.ReadByte();
				m_hostlistRetryTimeout	= reader.ReadUInt16();
				for (int i = 0; i < 12; i++)
				{
					IPAddress address = new IPAddress(reader.ReadUInt32());
					// Host addresses are kept as text for editing and are parsed back in
					// SaveConfiguration3.
					m_hosts[i].m_host = address.ToString();
					m_hosts[i].m_port = reader.ReadUInt16();
				}
			}
			catch
			{
			}
		}

		public void
		SaveConfiguration3(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);

			writer.Write(m_hostlistRetryCounter);
			writer.Write(m_hostlistRetryTimeout);
			for (int i = 0; i < 12; i++)
			{
				HostListEntry entry = m_hosts[i];
				// IPAddress.Parse throws FormatException for text that is not an address; nothing
				// here catches it, so SetConfiguration stops before sending and m_modified3 stays
				// set.
				IPAddress address = IPAddress.Parse(entry.m_host);
				writer.Write((uint)address.Address);
				writer.Write((ushort)entry.m_port);
			}
		}

		#endregion

		#region Firmware and web page upgrades

		//------------------------------------------------------------------------------
		//
		public void
		UpgradeFiles(Configuration configuration)
		{
			// The firmware goes to the slot named by the firmware type ID, except that IDs
			// starting with 'A' use "ROM".
			string firmwareSlot = m_firmwareType.ID;
			if (firmwareSlot[0] == 'A')
			{
				firmwareSlot = "ROM";
			}

			if (configuration != null)
			{
				// Fresh archives are created for every configured upgrade, so AddCobFile starts
				// from empty slots.
				for (int i = 0; i < 6; i++)
				{
					m_cobArchives[i] = new CobArchive();
				}

				// When the chosen web format is the directory option itself, the directory is
				// converted first; CobDirectory rewrites all six WebPage paths, so the uploads
				// below send its output.
				if (object.ReferenceEquals(configuration.m_webFormat, configuration.m_webDirectory))
				{
					CobDirectory(configuration.m_webDirectory.m_directory, configuration);
				}

				// Pages are sent from the highest slot down, and empty paths are skipped inside
				// UpgradeFile.
				UpgradeFile("WEB6", configuration.m_webCOB.WebPage6);
				UpgradeFile("WEB5", configuration.m_webCOB.WebPage5);
				UpgradeFile("WEB4", configuration.m_webCOB.WebPage4);
				UpgradeFile("WEB3", configuration.m_webCOB.WebPage3);
				UpgradeFile("WEB2", configuration.m_webCOB.WebPage2);
				UpgradeFile("WEB1", configuration.m_webCOB.WebPage1);

				if (configuration.Firmware != null && configuration.Firmware.Length != 0)
				{
					UpgradeFile(firmwareSlot, configuration.Firmware);
				}
			}
			else
			{
				// Without a configuration, only the pending firmware file is sent, and its path is
				// cleared so it is not sent again.
				UpgradeFile(firmwareSlot, m_firmwareVersion.UpgradePath);
				m_firmwareVersion.UpgradePath = null;
			}

			// Firmware may have changed, so the device is found again by address and its type,
			// version bytes and product name are copied over. A Firmware value that is empty but
			// not null still triggers this. Lookup failures are swallowed and the old identity
			// stays.
			if (configuration == null || configuration.Firmware != null)
			{
				try
				{
					Device device = (Device)m_finder.FindDevice(m_ipAddress);
					if (device != null)
					{
						m_firmwareType			= device.m_firmwareType;
						m_firmwareVersionMajor	= device.m_firmwareVersionMajor;
						m_firmwareVersionMinor	= device.m_firmwareVersionMinor;
						m_firmwareVersion		= device.m_firmwareVersion;
						m_productType			= device.m_productType;
					}
				}
				catch
				{
				}
			}
		}

		public void
		UpgradeFile(string deviceSlot, string localPath)
		{
			// A null or empty path sends nothing, which lets callers pass unset page slots.
			if (localPath == null || localPath.Length == 0)
			{
				return;
			}

			FileStream file = new FileStream(localPath, FileMode.Open, FileAccess.Read);
			m_finder.PutFile(m_ipAddress, deviceSlot, file);
			// One-second pause after each transfer, before the next file or the rediscovery in
			// UpgradeFiles.
			Thread.Sleep(1000);
		}

		#endregion

		#region Configuration Properties

		[
		Category("Ports"),
		MergableProperty(false),
		EditorAttribute(typeof(EnhancedCollectionEditor), typeof(UITypeEditor)),
		Description("The serial port settings for the device."),
		]
		public PortCollection Ports
		{
			get
			{
				return m_ports;
			}
		}

		/// <summary>
		/// No setter: the address comes only from discovery.
		/// </summary>
		[
		DefaultValue(0),
		TypeConverter(typeof(IPAddressTypeConverter)),
		MergableProperty(false),
		Category("Network"),
		Description("The network IP address of the device."),
		]
		public override IPAddress Address
		{
			get
			{
				return m_ipAddress;
			}
		}

		[Browsable(false)]
		public override bool CanUpgrade
		{
			get { return true; }
		}

		[Browsable(false)]
		public override int TelnetPort
		{
			get { return 9999; }
		}

		[Browsable(false)]
		public override int WebPort
		{
			get { return 80; }
		}

		[
		TypeConverter(typeof(IPAddressTypeConverter)),
		DefaultValue(0),
		Category("Network"),
		Description("The network subnet mask of the device."),
		]
		public override IPAddress Subnet
		{
			get
			{
				return m_subnet;
			}
			// Network setters set the record 0 dirty flag read by SetConfiguration and report the
			// change through SetModified with the record number and a name.
			set
			{
				m_subnet = value;
				m_modified0 = true;
				SetModified(0, "Subnet");
			}
		}

		[
		DefaultValue(0),
		Category("Network"),
		TypeConverter(typeof(IPAddressTypeConverter)),
		]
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

		[
		MergableProperty(false),
		Description("The list of hosts to use when a port is configured to make active connections using this hostlist."),
		Category("Host List"),
		]
		public HostCollection HostList
		{
			get
			{
				return m_hosts;
			}
		}

		[
		Category("Host List"),
		Description("The number of times to attempt reaching a host"),
		DefaultValue(3),
		]
		public byte RetryCounter
		{
			get
			{
				return m_hostlistRetryCounter;
			}
			set
			{
				m_hostlistRetryCounter = value;
				m_modified3 = true;
				SetModified(3, "RetryCounter");
			}
		}

		[
		Description("The length of time (in millseconds) to wait for a connection before giving up and trying the next connection."),
		DefaultValue(250),
		Category("Host List"),
		]
		public ushort RetryTimeout
		{
			get
			{
				return m_hostlistRetryTimeout;
			}
			set
			{
				m_hostlistRetryTimeout = value;
				m_modified3 = true;
				SetModified(3, "Host List");
			}
		}

		/// <summary>
		/// The service and key properties are private, so only this class sets them; their setters
		/// still mark record 1 dirty like the public ones.
		/// </summary>
		[
		Category("Services"),
		]
		private bool HTTP
		{
			get
			{
				return m_serviceHTTP;
			}
			set
			{
				m_serviceHTTP = value;
				m_modified1 = true;
				SetModified(1, "HTTP");
			}
		}

		[
		Category("Services"),
		]
		private bool TFTP
		{
			get
			{
				return m_serviceTFTP;
			}
			set
			{
				m_serviceTFTP = value;
				m_modified1 = true;
				SetModified(1, "TFTP");
			}
		}

		[
		Category("Services"),
		]
		private bool Telnet
		{
			get
			{
				return m_serviceTelnet;
			}
			set
			{
				m_serviceTelnet = value;
				m_modified1 = true;
				SetModified(1, "Telnet");
			}
		}

		[
		Category("Services"),
		]
		private bool Configure
		{
			get
			{
				return m_serviceConfigure;
			}
			set
			{
				m_serviceConfigure = value;
				m_modified1 = true;
				SetModified(1, "Configure");
			}
		}

		[
		Category("Security"),
		]
		private byte[] TwofishKey
		{
			get
			{
				return m_twofishKey;
			}
			set
			{
				m_twofishKey = value;
				m_modified1 = true;
				SetModified(1, "TwofishKey");
			}
		}

		#endregion

		#region Saving and restoring the configuration from the device

		//------------------------------------------------------------------------------
		//
		public override void
		GetConfiguration()
		{
			// Only the network record is required: with no reply the method returns early, and the
			// online status and modified flag stay as they were.
			Stream stream = GetConfigurationRecord(0xF8);			// Read the network configuration
			if (stream == null)
			{
				return;
			}
			LoadConfiguration0(stream);

			// The host list record is requested only for 'X' firmware types, and a missing reply
			// there is not treated as an error.
			if (m_firmwareType.ID[0] == 'X')
			{
				stream = GetConfigurationRecord(0xE3);			// Read the host list configuration
				if (stream != null)
				{
					LoadConfiguration3(stream);
				}
			}

			m_onlineStatus = OnlineStatus.Online;
			// The loaded fields now match the device, so the base modified flag is cleared; the
			// per-record flags are left as they are.
			m_modified = false;
		}

		//------------------------------------------------------------------------------
		//
		public Stream
		GetConfigurationRecord(byte command)
		{
			// Sends a 4-byte request of three zero bytes and the command byte. It then keeps
			// reading while data arrives within each one-second poll (1,000,000 microseconds),
			// receiving at most 256 bytes. Replies of four bytes or fewer are ignored. The first
			// longer reply is returned as a read-only MemoryStream over the bytes after its 4-byte
			// header. Null means no usable reply came.
			Socket socket = m_finder.CreateSocket(DeviceFinder.Port);
			EndPoint endPoint = new IPEndPoint(m_ipAddress, DeviceFinder.Port);

			// Because retries starts at 1, the request is sent exactly once.
			for (int retries = 1; retries > 0; retries--)
			{
				byte[] request = new byte[4];
				request[0] = 0;
				request[1] = 0;
				request[2] = 0;
				request[3] = command;
				socket.SendTo(request, endPoint);

				while (socket.Poll(1000000, SelectMode.SelectRead))
				{
					byte[] response = new byte[256];
					int received = socket.ReceiveFrom(response, ref endPoint);
					if (received > 4)
					{
						MemoryStream stream = new MemoryStream(response, 4, received - 4, false, true);
						OnlineStatus = OnlineStatus.Online;
						return stream;
					}
				}
			}
			return null;
		}

		//------------------------------------------------------------------------------
		//
		public override int
		SetConfiguration()
		{
			// Each call sends at most one record. It returns 10 after doing a step and 0 when
			// nothing is pending, so repeated calls drain the work in order: a pending upgrade
			// path (only cleared here), then records 0, 1 and 3.
			if (m_firmwareVersion.m_upgradePath != null)
			{
				m_firmwareVersion.m_upgradePath = null;
				return 10;
			}
			if (m_modified0)
			{
				MemoryStream stream = new MemoryStream();
				SaveConfiguration0(stream);
				// Record 0 is written with 0xFD although it is read with 0xF8; its acknowledgement
				// may be 0xFB.
				SetConfigurationRecord(0xFD, stream);
				// Flags are cleared only after SetConfigurationRecord returns, so a failed send
				// leaves the record dirty for another attempt.
				m_modified0 = false;
				return 10;
			}
			if (m_modified1)
			{
				MemoryStream stream = new MemoryStream();
				SaveConfiguration1(stream);
				SetConfigurationRecord(0xC1, stream);
				m_modified1 = false;
				return 10;
			}
			if (m_modified3)
			{
				MemoryStream stream = new MemoryStream();
				SaveConfiguration3(stream);
				SetConfigurationRecord(0xC3, stream);
				m_modified3 = false;
				return 10;
			}
			return 0;
		}

		//------------------------------------------------------------------------------
		//
		public void
		SetConfigurationRecord(byte command, Stream stream)
		{
			// Rewinds first because the Save method left the stream at its end; the whole stream
			// is copied in after the 4-byte header.
			stream.Position = 0;
			Socket socket = m_finder.CreateSocket(DeviceFinder.Port);
			EndPoint endPoint = new IPEndPoint(m_ipAddress, DeviceFinder.Port);

			byte[] request = new byte[4 + stream.Length];
			request[0] = 0;
			request[1] = 0;
			request[2] = 0;
			request[3] = command;
			stream.Read(request, 4, (int)stream.Length);
			socket.SendTo(request, endPoint);

			// Each poll waits up to ten seconds; only 4-byte replies are checked, and others are
			// skipped while data keeps arriving.
			while (socket.Poll(10000000, SelectMode.SelectRead))
			{
				byte[] response = new byte[4096];
				int received = socket.ReceiveFrom(response, ref endPoint);
				if (received == 4)
				{
					if (command == 0xFD && response[3] == 0xFB)
					{
						return;
					}
					// The expected acknowledgement is 0xB0 combined with the command's low nibble:
					// 0xC1 expects 0xB1 and 0xC3 expects 0xB3. Command 0xFD also accepts 0xFB
					// besides the computed 0xBD.
					byte acknowledge = (byte)(0xB0 | (command & 0x0F));
					if (response[3] == acknowledge)
					{
						return;
					}
				}
			}

			// When the polls time out without an acknowledgement, the device is marked offline and
			// an exception is thrown, which leaves the caller's dirty flag set.
			OnlineStatus = OnlineStatus.Offline;
			throw new Exception("Communications error.  An acknowledgement was not received from the device.");
		}

		#endregion

		#region Web page archives

		/// <summary>
		/// Puts the file in the first non-null archive whose free space strictly exceeds header
		/// plus content, so 100 free bytes do not fit a 100-byte file; throws if no archive fits.
		/// </summary>
		private void
		AddCobFile(FileInfo fileinfo)
		{
			CobFile file = new CobFile();
			file.m_fileInfo = fileinfo;
			file.m_relativePath = fileinfo.Name;

			foreach (CobArchive archive in m_cobArchives)
			{
				if (archive != null && archive.FreeSpace > file.HeaderLength + file.ContentLength)
				{
					archive.Add(file);
					return;
				}
			}
			throw new Exception("Insufficient space.");
		}

		private void
		CobDirectory(string directoryPath, Configuration configuration)
		{
			string applicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;

			// Double quotes are removed so the path stays one quoted argument; a null path becomes
			// an empty one.
			string safePath = (directoryPath ?? "").Replace("\"", "");
			ProcessStartInfo startInfo = new ProcessStartInfo(applicationBase + "web2cob.exe", "/d \"" + safePath + "\"");
			startInfo.CreateNoWindow = true;
			// Blocks until the converter exits; its exit code is not checked.
			Process process = Process.Start(startInfo);
			process.WaitForExit();
			process.Close();

			// Page 1 is pointed at cobox.cob in the application base and pages 2 to 6 at
			// blank.cob, so UpgradeFiles uploads these files next.
			configuration.m_webCOB.WebPage1 = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "cobox.cob";
			configuration.m_webCOB.WebPage2 = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "blank.cob";
			configuration.m_webCOB.WebPage3 = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "blank.cob";
			configuration.m_webCOB.WebPage4 = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "blank.cob";
			configuration.m_webCOB.WebPage5 = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "blank.cob";
			configuration.m_webCOB.WebPage6 = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "blank.cob";
		}

		#endregion
	}

	#endregion
}
