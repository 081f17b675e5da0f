using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Lormerio.Installer;
using Lormerio.IO;
using Lormerio.Platforms;
using Xunit;
using File = System.IO.File;
using CobOS = Lormerio.Platforms.CobOS;

namespace Lormerio.Tests
{
	// The library's device jobs, through its own classes, against the device stand-ins
	// (stubs/run-devices.sh) on loopback.
	[CollectionDefinition("devices")]
	public class DevicesCollection { }

	[Collection("devices")]
	public class DeviceTests : IDisposable
	{
		readonly DeviceFinder m_finder = new DeviceFinder();
		readonly TaskManager m_manager = new TaskManager();
		static readonly string s_devices = Environment.GetEnvironmentVariable("DEVICES_DIR") ?? "/tmp/lormerio-devices";
		static readonly string s_tftp = Path.Combine(s_devices, "tftp");

		public DeviceTests()
		{
			Assert.True(m_finder.SetNetworkInterfaceFromRegistry());
			Assert.Equal("127.0.0.1", m_finder.NetworkInterface.Address.ToString());
		}

		public void Dispose()
		{
			m_manager.Enabled = false;
			Ui.Close(m_finder);
		}

		void Run(Task task, int seconds = 30)
		{
			ManualResetEvent done = new ManualResetEvent(false);
			Exception error = null;
			m_manager.Complete += (s, e) => { if (e.Task == task) { error = e.Task.Exception; done.Set(); } };
			m_manager.AddTask(task);
			Assert.True(done.WaitOne(seconds * 1000), task + " did not complete");
			if (error != null)
				throw error;
		}

		void WaitIdle(int seconds)
		{
			for (int i = 0; i < seconds * 10 && (m_manager.Busy || m_manager.CurrentTaskRunning || Ui.Get<System.Collections.ArrayList>(m_manager, "m_delay").Count > 0); i++)
				Thread.Sleep(100);
		}

		T Find<T>(string address) where T : Device
		{
			return (T)m_finder.FindDevice(IPAddress.Parse(address));
		}

		static byte[] Bytes(int count, int seed)
		{
			return Enumerable.Range(0, count).Select(i => (byte)(i * seed)).ToArray();
		}

		[Fact]
		public void SearchFindsEachFamilyWithItsDetails()
		{
			TaskSearch search = new TaskSearch(m_finder, true);
			Run(search);

			Dictionary<string, Device> found = search.SearchResults.ToDictionary(d => d.Address.ToString());
			Assert.Equal(new[] { "127.0.0.2", "127.0.0.3", "127.0.0.4", "127.0.1.2" }, found.Keys.OrderBy(k => k).ToArray());
			Assert.Equal(typeof(CobOS.Device), found["127.0.0.2"].GetType());
			Assert.Equal("00-20-4A-00-00-02", found["127.0.0.2"].HardwareAddress);
			Assert.Equal("A1", found["127.0.0.2"].FirmwareType.ID);
			Assert.Equal("5.80", found["127.0.0.2"].FirmwareVersion.ToString());
			Assert.Equal("CoBox", found["127.0.0.2"].ProductType);
			Assert.IsType<CobOS.XPort.XPortDevice>(found["127.0.0.3"]);
			Assert.Equal("XPort", found["127.0.0.3"].ProductType);
			Assert.IsType<Lormerio.Platforms.Gordian.Device>(found["127.0.0.4"]);
			Assert.Equal("00-20-4A-00-00-04", found["127.0.0.4"].HardwareAddress);
			Assert.All(found.Values, d => Assert.Equal(OnlineStatus.Found, d.OnlineStatus));
			Assert.Null(m_finder.FindDevice(IPAddress.Parse("127.0.0.99")));
		}

		[Fact]
		public void DevicesOffTheSubnetConflictAndLabelsComeBack()
		{
			IPAddress mask = m_finder.NetworkInterface.m_subnetMask;
			m_finder.NetworkInterface.m_subnetMask = IPAddress.Parse("255.255.255.0");
			try
			{
				Device[] devices = m_finder.FindLocalDevices();
				Assert.Equal(OnlineStatus.IPConflict, devices.Single(d => d.Address.ToString() == "127.0.1.2").OnlineStatus);
				Assert.Equal(OnlineStatus.Found, devices.Single(d => d.Address.ToString() == "127.0.0.2").OnlineStatus);
			}
			finally
			{
				m_finder.NetworkInterface.m_subnetMask = mask;
			}

			Device device = Find<Device>("127.0.0.2");
			device.Name = "Bench";
			device.Group = "Lab";
			m_finder.UpdateLtxDocumentList(device);
			Device again = Find<Device>("127.0.0.2");
			Assert.Equal("Bench", again.Name);
			Assert.Equal("Lab", again.Group);
		}

		[Fact]
		public void ConfigurationChangesGoOutAndReadBack()
		{
			CobOS.XPort.XPortDevice xport = Find<CobOS.XPort.XPortDevice>("127.0.0.3");
			Run(new TaskGetConfig(xport));
			Assert.Equal(OnlineStatus.Online, xport.OnlineStatus);
			string unit = "unit" + DateTime.Now.Second;
			xport.Ports[0].LocalPort = 10005;
			xport.HostList[1].Host = "127.0.0.6";
			xport.UnitName = unit;
			Assert.True(xport.Modified);

			Run(new TaskSetConfig(xport, m_manager));
			WaitIdle(45);

			CobOS.XPort.XPortDevice check = Find<CobOS.XPort.XPortDevice>("127.0.0.3");
			check.GetConfiguration();
			Assert.Equal(10005, check.Ports[0].LocalPort);
			Assert.Equal("127.0.0.6", check.HostList[1].Host);
			Assert.Equal(unit, check.UnitName);
			Assert.False(xport.Modified);
		}

		[Fact]
		public void AssignMovesTheDeviceAndResetReachesIt()
		{
			Device gordian = Find<Device>("127.0.0.4");
			new TaskAssign(m_finder, gordian.HardwareAddress, IPAddress.Parse("127.0.0.14")).Run();
			try
			{
				Thread.Sleep(300);
				Assert.Null(m_finder.FindDevice(IPAddress.Parse("127.0.0.4")));
				Assert.Equal(gordian.HardwareAddress, Find<Device>("127.0.0.14").HardwareAddress);
			}
			finally
			{
				new TaskAssign(m_finder, gordian.HardwareAddress, IPAddress.Parse("127.0.0.4")).Run();
				Thread.Sleep(300);
			}

			string log = Path.Combine(s_devices, "devices.log");
			int before = File.ReadAllLines(log).Length;
			Find<Device>("127.0.0.2").SendResetCommand();
			Thread.Sleep(300);
			Assert.Contains(File.ReadAllLines(log).Skip(before), l => l.Contains("127.0.0.2") && l.Contains("reset"));
		}

		[Fact]
		public void FilesArriveInTheDevicesSlots()
		{
			CobOS.Device device = Find<CobOS.Device>("127.0.0.2");
			List<int> progress = new List<int>();
			m_finder.Progress += (s, e) => progress.Add(e.Step);

			List<int> reported = new List<int>();
			m_manager.Progress += (s, e) => reported.Add(e.Step);

			byte[] partition = Bytes(1300, 3);
			Run(new TaskSetPartition(device, "WEB6", Bytes(100, 1), "earlier partition"));
			reported.Clear();
			progress.Clear();
			Run(new TaskSetPartition(device, "WEB3", partition, "partition"));
			Assert.Equal(partition, File.ReadAllBytes(Path.Combine(s_tftp, "WEB3")));
			Assert.Equal(new[] { 512, 1024, 1300 }, progress.ToArray());
			// each transfer reports once, through its own task only
			Assert.Equal(progress, reported);
			Assert.Equal(partition, ((MemoryStream)m_finder.GetFile(device.Address, "WEB3")).ToArray());
			Assert.Null(m_finder.GetFile(device.Address, "NOSUCHSLOT"));

			Installation installation = new Installation();
			installation.Items.Add(new FlashPartition(0, Bytes(700, 5)));
			installation.Items.Add(new FlashPartition(4, Bytes(512, 7)));
			device.Install(installation);
			Assert.Equal(Bytes(700, 5), File.ReadAllBytes(Path.Combine(s_tftp, "A1")));
			Assert.Equal(Bytes(512, 7), File.ReadAllBytes(Path.Combine(s_tftp, "WEB4")));
		}

		[Fact]
		public void UpgradeSendsFirmwareArchivesAndDirectories()
		{
			CobOS.Device device = Find<CobOS.Device>("127.0.0.2");
			string rom = Path.GetTempFileName(), cob = Path.GetTempFileName();
			File.WriteAllBytes(rom, Bytes(2000, 11));
			File.WriteAllBytes(cob, Bytes(600, 13));
			CobOS.Configuration configuration = new CobOS.Configuration();
			configuration.Firmware = rom;
			configuration.m_webCOB.WebPage5 = cob;
			Run(new TaskUpgrade(m_manager, device, configuration), 60);
			Assert.Equal(Bytes(2000, 11), File.ReadAllBytes(Path.Combine(s_tftp, "ROM")));
			Assert.Equal(Bytes(600, 13), File.ReadAllBytes(Path.Combine(s_tftp, "WEB5")));

			string pages = Path.Combine(Path.GetTempPath(), "pages" + Guid.NewGuid());
			Directory.CreateDirectory(pages);
			File.WriteAllText(Path.Combine(pages, "index.htm"), "<html>stand-in</html>");
			configuration = new CobOS.Configuration();
			configuration.m_webDirectory.Directory = pages;
			configuration.Format = configuration.m_webDirectory;
			Run(new TaskUpgrade(m_manager, device, configuration), 60);
			CobOS.FileSystem.Archive archive = new CobOS.FileSystem.Archive(Path.Combine(s_tftp, "WEB1"));
			Assert.Equal("index.htm", archive[0].m_relativePath);
			CobOS.FileSystem.FileSystem files = new CobOS.FileSystem.FileSystem(device);
			files.Load();
			Assert.Equal(6, files.Count);
			Assert.Equal("index.htm", files[0][0].m_relativePath);
			Assert.Equal(new byte[] { (byte)'C', (byte)'o', (byte)'B', (byte)'1', 0 }, File.ReadAllBytes(Path.Combine(s_tftp, "WEB2")));
		}

		[Fact]
		public void RecoverySendsHeaderAndRomOverTheSerialLine()
		{
			string image = Path.Combine(s_devices, "received.img");
			File.Delete(image);
			string rom = Path.GetTempFileName();
			File.WriteAllBytes(rom, Bytes(2500, 17));
			Run(new TaskRecover(1, StorageType.ParallelFlash, rom, BaudRate._57600, "test"), 60);
			Thread.Sleep(500);
			byte[] received = File.ReadAllBytes(image);
			Assert.Equal(3072, received.Length);
			Assert.Equal(Bytes(2500, 17), received.Take(2500).ToArray());
			Assert.All(received.Skip(2500), b => Assert.Equal(0, b));

			string sdb = Path.GetTempFileName() + ".sdb";
			File.WriteAllBytes(sdb, Encoding.ASCII.GetBytes("serial download\nbinary\n"));
			File.Delete(image + ".sdb");
			Run(new TaskRecover(1, StorageType.SerialFlash, sdb, BaudRate._115200, "test"), 30);
			Assert.True(SpinWait.SpinUntil(() => File.Exists(image + ".sdb"), 5000));
			Assert.Equal(File.ReadAllBytes(sdb), File.ReadAllBytes(image + ".sdb"));
		}
	}
}
