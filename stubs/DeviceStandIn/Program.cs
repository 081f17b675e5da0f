// Stand-in for the network device servers that the Lormerio library talks to (not real firmware):
// it plays one or more devices, each at its own loopback address, answering what the library sends
// (see the notes at the top of Lormerio/src/Platforms/DeviceFinder.cs), and prints one line per
// message handled. Loopback only: every address must be 127.x, and nothing is sent anywhere else.
//
// Usage: mono DeviceStandIn.exe --device KIND,ADDRESS,HARDWARE[,A,B] ... [--broadcast ADDRESS] ...
//        [--serial PATH] [--image PATH] [--stdin]
//   KIND cobos or xport: A = firmware type ID (default A1 / X5), B = firmware version (default 5.80 / 6.10;
//        the digits after the point are the minor byte in hex). Answers UDP 30718 discovery and the
//        configuration records, and TCP ADDRESS:9999 (telnet port) and ADDRESS:80 (web port).
//   KIND gordian: A = firmware type (default G1), B = product type (default Gordian). Discovery only.
//   HARDWARE is six hex bytes, e.g. 00-20-4A-00-00-02.
//   --serial PATH: play a boot loader on that serial device (one end of a socat pty pair; see Loader.cs),
//   writing the received image to --image PATH (default PATH.img) and a raw .sdb file to IMAGE.sdb.
//   --broadcast ADDRESS: a loopback broadcast address to answer queries on (default 127.255.255.255).
//   --stdin: also end when standard input closes. Otherwise it runs until killed.
// Example: mono DeviceStandIn.exe --device cobos,127.0.0.2,00-20-4A-00-00-02,A1,5.80
//   --device xport,127.0.0.3,00-20-4A-00-00-03,X5,6.10 --device gordian,127.0.0.4,00-20-4A-00-00-04
//   --serial /tmp/x/com1-device --image /tmp/x/received.img
//
// Sockets: one UDP socket per device on ADDRESS:30718 (unicast; replies go out from it) and a shared
// socket per --broadcast address (default 127.255.255.255) on port 30718 (all with SO_REUSEADDR). The
// shared sockets are bound to broadcast addresses, not 0.0.0.0: Mono has no ReceiveMessageFrom, so a 0.0.0.0 socket could not tell
// a broadcast from a unicast to an address that no device holds (e.g. FindDevice(127.0.0.9)).
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DeviceStandIn
{
	class Device
	{
		public string Kind;
		public IPAddress Address;
		public byte[] Hardware;
		public string A;
		public string B;
		public Socket Udp;
		public Socket Telnet;
		public Socket Web;
		public Hashtable Records = new Hashtable();		// read command -> record bytes

		public bool IsCobOS
		{
			get { return Kind != "gordian"; }
		}

		public override string ToString()
		{
			return Address + " " + Kind;
		}

		public string Describe()
		{
			return (IsCobOS ? Kind + " (" + A + ") firmware " + B : "gordian " + B + " firmware " + A)
				+ ", hardware address " + BitConverter.ToString(Hardware) + ", address " + Address;
		}
	}

	static class Program
	{
		const int Port = 30718;
		static readonly IPAddress Broadcast = IPAddress.Parse("127.255.255.255");
		static ArrayList s_devices = new ArrayList();
		static ArrayList s_broadcasts = new ArrayList();

		public static void Log(string text)
		{
			Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + text);
		}

		static int Main(string[] args)
		{
			string serial = null;
			string image = null;
			bool stdin = false;
			try
			{
				for (int i = 0; i < args.Length; i++)
				{
					if (args[i] == "--device")
						s_devices.Add(ParseDevice(args[++i]));
					else if (args[i] == "--serial")
						serial = args[++i];
					else if (args[i] == "--image")
						image = args[++i];
					else if (args[i] == "--broadcast")
						s_broadcasts.Add(Bind(IPAddress.Parse(args[++i]), Port, SocketType.Dgram));
					else if (args[i] == "--stdin")
						stdin = true;
					else
						throw new ArgumentException("unknown argument " + args[i]);
				}
				if (s_devices.Count == 0 && serial == null)
					throw new ArgumentException("nothing to play: give --device or --serial");
				if (s_broadcasts.Count == 0)
					s_broadcasts.Add(Bind(Broadcast, Port, SocketType.Dgram));
				foreach (Device device in s_devices)
				{
					Open(device, device.Address);
					Log(device + ": " + device.Describe() + ", UDP " + Port + (device.IsCobOS ? ", TCP 9999 and 80" : ""));
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("DeviceStandIn: " + e.Message);
				return 1;
			}
			if (serial != null)
				new Loader(serial, image ?? serial + ".img").Start();
			if (stdin)
				new Thread(() => { while (Console.In.Read() >= 0) { } Log("stdin closed"); Environment.Exit(0); }) { IsBackground = true }.Start();
			Log("ready");
			Serve();
			return 0;
		}

		static Device ParseDevice(string text)
		{
			string[] parts = text.Split(',');
			Device device = new Device();
			device.Kind = parts[0].ToLowerInvariant();
			device.Address = IPAddress.Parse(parts[1]);
			device.Hardware = Array.ConvertAll(parts[2].Split('-', ':'), s => Convert.ToByte(s, 16));
			if (device.Kind != "cobos" && device.Kind != "xport" && device.Kind != "gordian")
				throw new ArgumentException("unknown kind " + parts[0]);
			if (device.Address.GetAddressBytes()[0] != 127 || device.Address.Equals(IPAddress.Loopback))
				throw new ArgumentException(parts[1] + " must be a 127.x address other than 127.0.0.1 (the program's)");
			if (device.Hardware.Length != 6)
				throw new ArgumentException("bad hardware address " + parts[2]);
			string[] defaults = device.Kind == "cobos" ? new[] { "A1", "5.80" } : device.Kind == "xport" ? new[] { "X5", "6.10" } : new[] { "G1", "Gordian" };
			device.A = parts.Length > 3 ? parts[3] : defaults[0];
			device.B = parts.Length > 4 ? parts[4] : defaults[1];
			if (device.IsCobOS)
				DefaultRecords(device);
			return device;
		}

		/// <summary>Records as the library's Load/Save methods lay them out, describing the stand-in.</summary>
		static void DefaultRecords(Device device)
		{
			byte[] record0 = new byte[120];		// 16 network bytes, two 48-byte port blocks, 8-byte DHCP name
			device.Address.GetAddressBytes().CopyTo(record0, 0);
			record0[16] = 0x4C;					// port 1: RS232, 8 data bits, no parity, 1 stop bit
			record0[17] = 2;					// 9600 baud
			record0[20] = 10001 & 0xFF;			// local port 10001, little-endian
			record0[21] = 10001 >> 8;
			record0[28] = 0xC0;					// accept incoming connections
			device.Records[(byte)0xF8] = record0;
			byte[] hosts = new byte[3 + 12 * 6];	// retry counter, timeout, 12 x (address, port)
			hosts[0] = 3;
			hosts[1] = 250;
			device.Records[(byte)0xE3] = hosts;
			if (device.Kind != "xport")
				return;
			device.Records[(byte)0xE5] = new byte[4 + 49 + 49 + 24];	// mail server, two recipients, unit name
			device.Records[(byte)0xE6] = new byte[24 + 3 * 34];			// domain name, three triggers
			byte[] pins = new byte[3 + 12 + 110 + 1];					// pins, 12 states, blank, user I/O
			pins[0] = 0x04;		// Pin1Option.IN1
			pins[1] = 0x06;		// Pin2Option.IN2
			pins[2] = 0x08;		// Pin3Option.IN3
			device.Records[(byte)0xE7] = pins;
		}

		static Socket Bind(IPAddress address, int port, SocketType type)
		{
			Socket socket = new Socket(AddressFamily.InterNetwork, type, type == SocketType.Dgram ? ProtocolType.Udp : ProtocolType.Tcp);
			try
			{
				socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				socket.Bind(new IPEndPoint(address, port));
				if (type == SocketType.Stream)
					socket.Listen(5);
				return socket;
			}
			catch
			{
				socket.Close();
				throw;
			}
		}

		/// <summary>Binds the device's sockets at the address, closing the old ones only when all succeed.</summary>
		static void Open(Device device, IPAddress address)
		{
			Socket[] sockets = new Socket[3];
			try
			{
				sockets[0] = Bind(address, Port, SocketType.Dgram);
				if (device.IsCobOS)
				{
					sockets[1] = Bind(address, 9999, SocketType.Stream);
					sockets[2] = Bind(address, 80, SocketType.Stream);
				}
			}
			catch
			{
				foreach (Socket socket in sockets)
					socket?.Close();
				throw;
			}
			device.Udp?.Close();
			device.Telnet?.Close();
			device.Web?.Close();
			device.Udp = sockets[0];
			device.Telnet = sockets[1];
			device.Web = sockets[2];
			device.Address = address;
		}

		static void Serve()
		{
			byte[] buffer = new byte[2048];
			while (true)
			{
				ArrayList read = new ArrayList();
				read.AddRange(s_broadcasts);
				foreach (Device device in s_devices)
				{
					read.Add(device.Udp);
					if (device.IsCobOS)
					{
						read.Add(device.Telnet);
						read.Add(device.Web);
					}
				}
				Socket.Select(read, null, null, 1000000);
				foreach (Socket socket in read)
				{
					Device owner = null;
					foreach (Device device in s_devices)
					{
						if (socket == device.Udp || socket == device.Telnet || socket == device.Web)
							owner = device;
					}
					if (owner == null && !s_broadcasts.Contains(socket))
						continue;		// closed by a move earlier in this round
					try
					{
						if (socket.SocketType == SocketType.Stream)
						{
							Socket client = socket.Accept();
							bool web = socket == owner.Web;
							ThreadPool.QueueUserWorkItem(state => Connection(owner, client, web));
							continue;
						}
						EndPoint from = new IPEndPoint(IPAddress.Any, 0);
						int count = socket.ReceiveFrom(buffer, ref from);
						Handle(owner, buffer, count, (IPEndPoint)from);
					}
					catch (Exception e)
					{
						Log((owner == null ? "broadcast" : owner.ToString()) + ": " + e.Message);
					}
				}
			}
		}

		/// <summary>Handles a datagram; device is null for one received on the broadcast socket.</summary>
		static void Handle(Device device, byte[] data, int count, IPEndPoint from)
		{
			string where = (device == null ? "broadcast" : device.ToString()) + ": ";
			if (from.Address.GetAddressBytes()[0] != 127)
			{
				Log(where + "ignored " + count + " bytes from " + from + " (not loopback)");
				return;
			}
			if (count < 4 || data[0] != 0 || data[1] != 0 || data[2] != 0)
			{
				Log(where + "ignored " + count + " bytes from " + from);
				return;
			}
			byte command = data[3];
			ArrayList targets = device == null ? s_devices : new ArrayList { device };
			if (command == 0xF6)
			{
				foreach (Device target in targets)
				{
					byte[] reply = target.IsCobOS ? CobOSReply(target) : GordianReply(target);
					target.Udp.SendTo(reply, from);
					Log(target + ": query from " + from + (device == null ? " (broadcast)" : "") + " -> " + reply[3].ToString("X2") + " reply, " + reply.Length + " bytes");
				}
			}
			else if (command == 0xFC)
			{
				Assign(data, count, from);
			}
			else if (command == 0xF4)
			{
				foreach (Device target in targets)
					Log(target + ": reset from " + from);
			}
			else if (device == null || !device.IsCobOS)
			{
				Log(where + "ignored command " + command.ToString("X2") + " from " + from);
			}
			else if (command == 0xF8 || (command >= 0xE1 && command <= 0xE7))
			{
				byte[] record = (byte[])device.Records[command];
				if (record == null)
				{
					Log(where + "read " + command.ToString("X2") + " from " + from + ": no such record, no reply");
					return;
				}
				byte[] reply = new byte[4 + record.Length];
				reply[3] = command;
				record.CopyTo(reply, 4);
				device.Udp.SendTo(reply, from);
				Log(where + "read " + command.ToString("X2") + " from " + from + " -> " + record.Length + " bytes");
			}
			else if (command == 0xFD || (command >= 0xC1 && command <= 0xC7))
			{
				byte key = command == 0xFD ? (byte)0xF8 : (byte)(0xE0 | (command & 0x0F));
				byte[] record = new byte[count - 4];
				Array.Copy(data, 4, record, 0, record.Length);
				byte[] old = (byte[])device.Records[key];
				device.Records[key] = record;
				byte acknowledge = command == 0xFD ? (byte)0xFB : (byte)(0xB0 | (command & 0x0F));
				device.Udp.SendTo(new byte[] { 0, 0, 0, acknowledge }, from);
				Log(where + "write " + command.ToString("X2") + " from " + from + ": " + record.Length + " bytes"
					+ (old != null && old.Length != record.Length ? " (was " + old.Length + ")" : "") + " -> " + acknowledge.ToString("X2"));
			}
			else
			{
				Log(where + "unknown command " + command.ToString("X2") + " (" + count + " bytes) from " + from);
			}
		}

		/// <summary>IP-SETUP: 00 00 00 FC "IP-SETUP" 00 00 hw[4] hw[5] and the new address.</summary>
		static void Assign(byte[] data, int count, IPEndPoint from)
		{
			if (count < 20 || Encoding.ASCII.GetString(data, 4, 8) != "IP-SETUP")
			{
				Log("IP-SETUP from " + from + ": malformed, " + count + " bytes");
				return;
			}
			IPAddress address = new IPAddress(new byte[] { data[16], data[17], data[18], data[19] });
			string suffix = data[14].ToString("X2") + "-" + data[15].ToString("X2");
			bool found = false;
			foreach (Device device in s_devices)
			{
				if (device.Hardware[4] != data[14] || device.Hardware[5] != data[15])
					continue;
				found = true;
				string refusal = null;
				byte[] bytes = address.GetAddressBytes();
				if (bytes[0] != 127)
					refusal = "not a loopback address";
				else if (address.Equals(IPAddress.Loopback) || address.Equals(Broadcast) || bytes[1] + bytes[2] + bytes[3] == 0)
					refusal = "reserved here (the program's own address, broadcast or network)";
				foreach (Device other in s_devices)
				{
					if (other != device && other.Address.Equals(address))
						refusal = "taken by " + other;
				}
				IPAddress old = device.Address;
				if (refusal == null)
				{
					try
					{
						Open(device, address);
					}
					catch (Exception e)
					{
						refusal = e.Message;
					}
				}
				if (refusal != null)
				{
					Log(device + ": IP-SETUP from " + from + " to " + address + " refused: " + refusal);
					continue;
				}
				if (device.IsCobOS)
					bytes.CopyTo((byte[])device.Records[(byte)0xF8], 0);
				Log(old + " " + device.Kind + ": IP-SETUP from " + from + ": moved to " + address);
			}
			if (!found)
				Log("IP-SETUP from " + from + " for hardware ..-" + suffix + " to " + address + ": no such device");
		}

		static byte[] CobOSReply(Device device)
		{
			byte[] reply = new byte[30];
			reply[3] = 0xF7;
			string[] version = device.B.Split('.');
			reply[6] = Convert.ToByte(version.Length > 1 ? version[1] : "0", 16);
			reply[7] = byte.Parse(version[0]);
			reply[8] = (byte)device.A[0];
			reply[9] = (byte)device.A[1];
			device.Hardware.CopyTo(reply, 24);
			return reply;
		}

		static byte[] GordianReply(Device device)
		{
			MemoryStream stream = new MemoryStream();
			stream.Write(new byte[28], 0, 28);
			stream.Position = 3;
			stream.WriteByte(0xF3);
			stream.Position = 6;
			stream.Write(device.Hardware, 0, 6);
			stream.Position = 28;
			GordianRecord(stream, 1, device.Address.GetAddressBytes());
			GordianRecord(stream, 2, new byte[] { 0 });
			GordianRecord(stream, 4, Encoding.ASCII.GetBytes("gordian-" + device.Hardware[5].ToString("x2") + "\0"));
			GordianRecord(stream, 5, Encoding.ASCII.GetBytes(device.A + "\0"));
			GordianRecord(stream, 7, Encoding.ASCII.GetBytes(device.B + "\0"));
			stream.WriteByte(0);
			return stream.ToArray();
		}

		static void GordianRecord(Stream stream, byte type, byte[] value)
		{
			stream.Write(new byte[] { type, 0, (byte)(value.Length >> 8), (byte)value.Length }, 0, 4);
			stream.Write(value, 0, value.Length);
		}

		/// <summary>Telnet port: a banner until the client sends a line or closes. Web port: one page.</summary>
		static void Connection(Device device, Socket client, bool web)
		{
			string where = device + ": " + (web ? "web" : "telnet") + " connection from " + client.RemoteEndPoint;
			try
			{
				client.ReceiveTimeout = web ? 5000 : 30000;
				string text = "Lormerio device stand-in: " + device.Describe();
				if (web)
				{
					string request = ReadUntil(client, "\r\n\r\n");
					Log(where + ": " + request.Split('\r')[0]);
					string page = "<html><head><title>" + device.Kind + " " + device.Address + "</title></head><body><p>" + text + "</p></body></html>\r\n";
					text = "HTTP/1.0 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + page.Length + "\r\nConnection: close\r\n\r\n" + page;
					client.Send(Encoding.ASCII.GetBytes(text));
				}
				else
				{
					Log(where);
					client.Send(Encoding.ASCII.GetBytes(text + "\r\nPress Enter to close.\r\n"));
					ReadUntil(client, "\n");
					client.Send(Encoding.ASCII.GetBytes("Bye.\r\n"));
				}
				client.Shutdown(SocketShutdown.Both);
			}
			catch (Exception e)
			{
				Log(where + ": " + e.Message);
			}
			finally
			{
				client.Close();
			}
		}

		static string ReadUntil(Socket client, string end)
		{
			StringBuilder text = new StringBuilder();
			byte[] buffer = new byte[1024];
			int count;
			while (!text.ToString().Contains(end) && text.Length < 8192 && (count = client.Receive(buffer)) > 0)
				text.Append(Encoding.ASCII.GetString(buffer, 0, count));
			return text.ToString();
		}
	}
}
