using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Win32;

namespace Lormerio.Platforms
{
	/// <summary>
	/// Finds devices on the chosen network interface and moves files to and from them.
	/// </summary>
	/// <remarks>
	/// Messages on UDP port 30718 start with three zero bytes and a command byte:
	/// <list type="bullet">
	/// <item>0xF6: discovery query, sent to the interface's broadcast address or to one device.</item>
	/// <item>0xF7: reply of a CobOS device, 30 bytes or more: bytes 6-7 firmware version minor and
	/// major, 8-9 the two characters of the firmware type ID, 24-29 the hardware address.</item>
	/// <item>0xF3: reply of a Gordian device: bytes 6-11 the hardware address, records from 28
	/// (see Gordian.Device).</item>
	/// <item>0xF8 and 0xE1-0xE7: configuration record reads, answered with the same four bytes
	/// and the record; 0xFD and 0xC1-0xC7 write a record and are acknowledged by four bytes
	/// ending in 0xB0 | (command &amp; 0x0F) (0xFB for 0xFD).</item>
	/// <item>0xFC: IP-SETUP broadcast of TaskAssign; 0xF4: reset (Device.SendResetCommand).</item>
	/// </list>
	/// Files go by TFTP (port 69, octet mode) into the device's slots: the firmware type ID or ROM
	/// for firmware, WEB1 to WEB6 for the web page partitions.
	/// </remarks>
	public class DeviceFinder
	{
		internal const int Port = 30718;
		const string RegistryPath = @"Software\Lormerio\DeviceInstaller";

		NetworkInterface[] m_interfaces;
		NetworkInterface m_interface;
		Hashtable m_sockets = new Hashtable();
		Hashtable m_documents = new Hashtable();
		FirmwareTypeList m_firmwareTypes = new FirmwareTypeList();

		public event ProgressEventHandler Progress;
		public event StatusEventHandler Status;

		public DeviceFinder()
		{
			m_firmwareTypes.Add(new FirmwareType("X5", "XPort"));
			m_firmwareTypes.Add(new FirmwareType("X6", "XPort-03"));
			m_firmwareTypes.Add(new FirmwareType("XW", "WiPort"));
			m_firmwareTypes.Add(new FirmwareType("A1", "CoBox"));
			m_firmwareTypes.Add(new FirmwareType("A2", "Micro"));

			ArrayList list = new ArrayList();
			foreach (System.Net.NetworkInformation.NetworkInterface nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
			{
				if (nic.OperationalStatus != System.Net.NetworkInformation.OperationalStatus.Up &&
					nic.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
					continue;
				foreach (System.Net.NetworkInformation.UnicastIPAddressInformation info in nic.GetIPProperties().UnicastAddresses)
				{
					if (info.Address.AddressFamily != AddressFamily.InterNetwork)
						continue;
					NetworkInterface ni = new NetworkInterface();
					ni.m_index = list.Count + 1;
					ni.m_description = nic.Description + " (" + info.Address + ")";
					ni.m_ipAddress = info.Address;
					ni.m_subnetMask = info.IPv4Mask != null && !info.IPv4Mask.Equals(IPAddress.Any)
						? info.IPv4Mask : SubnetConverter.GetSubnetAddress(info.Address, 0);
					list.Add(ni);
				}
			}
			m_interfaces = (NetworkInterface[])list.ToArray(typeof(NetworkInterface));
			if (m_interfaces.Length > 0)
				m_interface = m_interfaces[0];
		}

		#region Interfaces
		/// <summary>The IPv4 interfaces that are up.</summary>
		public NetworkInterface[] InterfaceList
		{
			get { return m_interfaces; }
		}

		/// <summary>
		/// The interface that searches use. Setting it keeps the choice in the registry, where
		/// SetNetworkInterfaceFromRegistry finds it on the next start.
		/// </summary>
		public NetworkInterface NetworkInterface
		{
			get { return m_interface; }
			set
			{
				m_interface = value;
				RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPath);
				key.SetValue("NetworkInterface", value.Address.ToString());
				key.Close();
			}
		}

		/// <summary>
		/// Chooses the interface whose address the registry keeps; false when none is kept or it
		/// is no longer present.
		/// </summary>
		public bool SetNetworkInterfaceFromRegistry()
		{
			RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath);
			if (key == null)
				return false;
			string address = key.GetValue("NetworkInterface") as string;
			key.Close();
			foreach (NetworkInterface ni in m_interfaces)
			{
				if (ni.Address.ToString() == address)
				{
					m_interface = ni;
					return true;
				}
			}
			return false;
		}

		public IPAddress GetBroadcastAddress()
		{
			return Util.UInt32ToIP(Util.IPToUInt32(m_interface.Address) | ~Util.IPToUInt32(m_interface.Subnet));
		}

		/// <summary>
		/// Returns the calling thread's socket for the port on the chosen interface, bound with
		/// address reuse and broadcast on. Callers share it and never close it; datagrams left over
		/// from an earlier exchange are dropped before it is handed out again. Only the first
		/// thread's socket takes the port itself; another thread's gets a port of its own, so that
		/// the replies to its exchanges (devices answer the port a message came from) reach it
		/// and no other thread.
		/// </summary>
		public Socket CreateSocket(int port)
		{
			lock (m_sockets)
			{
				string address = m_interface.Address + ":" + port;
				string key = System.Threading.Thread.CurrentThread.ManagedThreadId + "/" + address;
				Socket socket = (Socket)m_sockets[key];
				if (socket == null)
				{
					socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
					socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
					socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
					socket.Bind(new IPEndPoint(m_interface.Address, m_sockets.ContainsValue(address) ? 0 : port));
					m_sockets[key] = socket;
					m_sockets[socket] = address;
				}
				byte[] buffer = new byte[4096];
				while (socket.Available > 0)
				{
					EndPoint any = new IPEndPoint(IPAddress.Any, 0);
					socket.ReceiveFrom(buffer, ref any);
				}
				return socket;
			}
		}
		#endregion

		#region Discovery
		public FirmwareType GetFirmwareType(string id)
		{
			FirmwareType type = m_firmwareTypes.Item(id);
			if (type == null)
				type = new FirmwareType(id, "Unknown (" + id + ")");
			return type;
		}

		/// <summary>Broadcasts a query and returns every device that answers.</summary>
		public Device[] FindLocalDevices()
		{
			OnStatus("Searching for devices", true);
			Device[] devices = Query(GetBroadcastAddress(), 2000);
			OnStatus(null, false);
			return devices;
		}

		/// <summary>Asks one address; null when nothing answers there.</summary>
		public Device FindDevice(IPAddress address)
		{
			Device[] devices = Query(address, 1000);
			foreach (Device device in devices)
			{
				if (device.Address.Equals(address))
					return device;
			}
			return null;
		}

		Device[] Query(IPAddress target, int milliseconds)
		{
			Socket socket = CreateSocket(Port);
			socket.SendTo(new byte[] { 0, 0, 0, 0xF6 }, new IPEndPoint(target, Port));

			ArrayList devices = new ArrayList();
			Hashtable seen = new Hashtable();
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			byte[] buffer = new byte[1024];
			while (true)
			{
				int wait = (int)(end - DateTime.Now).TotalMilliseconds;
				if (wait <= 0 || !socket.Poll(wait * 1000, SelectMode.SelectRead))
					break;
				EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
				int received = socket.ReceiveFrom(buffer, ref remote);
				IPAddress address = ((IPEndPoint)remote).Address;
				if (received < 30 || seen.Contains(address))
					continue;
				byte[] data = new byte[received];
				Array.Copy(buffer, data, received);
				Device device = CreateDevice(address, data);
				if (device == null)
					continue;
				seen[address] = device;
				if (!OnSubnet(device.Address))
					device.m_onlineStatus = OnlineStatus.IPConflict;
				ApplyDocument(device);
				devices.Add(device);
			}
			return (Device[])devices.ToArray(typeof(Device));
		}

		Device CreateDevice(IPAddress address, byte[] data)
		{
			switch (data[3])
			{
				case 0xF7:
					string id = new string((char)data[8], 1) + new string((char)data[9], 1);
					if (GetFirmwareType(id).Name == "WiPort")
						return new CobOS.XPort.WiPortDevice(address, data, this);
					if (id[0] == 'X')
						return new CobOS.XPort.XPortDevice(address, data, this);
					return new CobOS.Device(address, data, this);
				case 0xF3:
					return new Gordian.Device(address, data, this);
			}
			return null;
		}

		bool OnSubnet(IPAddress address)
		{
			return Util.MaskIP(address, m_interface.Subnet) == Util.MaskIP(m_interface.Address, m_interface.Subnet);
		}

		/// <summary>
		/// Records the device's name, group and comment by hardware address, so a later search
		/// gives them to the device found again.
		/// </summary>
		public void UpdateLtxDocumentList(Device device)
		{
			m_documents[device.HardwareAddress] = new string[] { device.m_name, device.m_group, device.m_comment };
		}

		void ApplyDocument(Device device)
		{
			string[] document = (string[])m_documents[device.HardwareAddress];
			if (document == null)
				return;
			device.m_name = document[0];
			device.m_group = document[1];
			device.m_comment = document[2];
		}
		#endregion

		#region TFTP
		const int TftpPort = 69;

		/// <summary>Writes the stream into the device's slot by TFTP, raising Progress.</summary>
		public void PutFile(IPAddress address, string slot, Stream stream)
		{
			OnStatus("Sending " + slot + " to " + address, true);
			using (Socket socket = CreateTftpSocket())
			{
				EndPoint server = new IPEndPoint(address, TftpPort);
				byte[] packet = Request(2, slot);
				byte[] block = new byte[512];
				ushort number = 0;
				int count = 512;
				bool last = false;
				while (true)
				{
					Exchange(socket, packet, ref server, 4, number);
					if (last)
						break;
					count = stream.Read(block, 0, 512);
					last = count < 512;
					number++;
					packet = new byte[4 + count];
					packet[1] = 3;
					packet[2] = (byte)(number >> 8);
					packet[3] = (byte)number;
					Array.Copy(block, 0, packet, 4, count);
					Progress?.Invoke(this, new ProgressEventArgs((int)stream.Position, (int)stream.Length));
				}
			}
			OnStatus(null, false);
		}

		/// <summary>Reads a slot of the device by TFTP; null when the device has no such file.</summary>
		public Stream GetFile(IPAddress address, string slot)
		{
			using (Socket socket = CreateTftpSocket())
			{
				EndPoint server = new IPEndPoint(address, TftpPort);
				MemoryStream result = new MemoryStream();
				byte[] packet = Request(1, slot);
				ushort number = 1;
				try
				{
					while (true)
					{
						byte[] data = Exchange(socket, packet, ref server, 3, number);
						result.Write(data, 4, data.Length - 4);
						packet = new byte[] { 0, 4, data[2], data[3] };
						if (data.Length < 516)
						{
							socket.SendTo(packet, server);
							break;
						}
						number++;
					}
				}
				catch (IOException)
				{
					return null;
				}
				result.Position = 0;
				return result;
			}
		}

		Socket CreateTftpSocket()
		{
			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			socket.Bind(new IPEndPoint(m_interface.Address, 0));
			return socket;
		}

		static byte[] Request(byte opcode, string file)
		{
			byte[] name = Encoding.ASCII.GetBytes(file + "\0octet\0");
			byte[] packet = new byte[2 + name.Length];
			packet[1] = opcode;
			name.CopyTo(packet, 2);
			return packet;
		}

		/// <summary>
		/// Sends the packet until the expected opcode and block number come back (five tries, two
		/// seconds each); the server's reply fixes its transfer port. A TFTP error raises an
		/// IOException with the server's message.
		/// </summary>
		static byte[] Exchange(Socket socket, byte[] packet, ref EndPoint server, int opcode, ushort number)
		{
			byte[] buffer = new byte[516];
			for (int tries = 0; tries < 5; tries++)
			{
				socket.SendTo(packet, server);
				while (socket.Poll(2000000, SelectMode.SelectRead))
				{
					EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
					int received = socket.ReceiveFrom(buffer, ref remote);
					if (received < 4 || !((IPEndPoint)remote).Address.Equals(((IPEndPoint)server).Address))
						continue;
					if (buffer[1] == 5)
						throw new IOException("TFTP error: " + Encoding.ASCII.GetString(buffer, 4, received - 4).TrimEnd('\0'));
					if (buffer[1] == opcode && (ushort)(buffer[2] << 8 | buffer[3]) == number)
					{
						server = remote;
						byte[] data = new byte[received];
						Array.Copy(buffer, data, received);
						return data;
					}
				}
			}
			throw new IOException("TFTP: the device did not answer.");
		}
		#endregion

		void OnStatus(string status, bool showProgress)
		{
			Status?.Invoke(this, status == null ? null : new StatusEventArgs(status, 0, showProgress));
		}
	}
}
