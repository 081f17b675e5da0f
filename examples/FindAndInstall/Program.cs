// Example: finds the devices on the chosen network interface, reads the first CobOS device's
// configuration and installs an installation file (or a small web page partition) on it.
// Usage: mono FindAndInstall.exe [installation.lxi]
using System;
using Lormerio.Installer;
using Lormerio.Platforms;

class Program
{
	static int Main(string[] args)
	{
		DeviceFinder finder = new DeviceFinder();
		if (!finder.SetNetworkInterfaceFromRegistry())
		{
			Console.WriteLine("Choose the network interface first (DeviceInstaller: Tools > Options).");
			return 1;
		}
		Console.WriteLine("Searching on " + finder.NetworkInterface);
		Lormerio.Platforms.CobOS.Device target = null;
		foreach (Device device in finder.FindLocalDevices())
		{
			Console.WriteLine("  {0,-15} {1,-10} {2} firmware {3} {4}", device.Address, device.ProductType,
				device.HardwareAddress, device.FirmwareVersion, device.OnlineStatus);
			if (target == null && device is Lormerio.Platforms.CobOS.Device)
				target = (Lormerio.Platforms.CobOS.Device)device;
		}
		if (target == null)
		{
			Console.WriteLine("No CobOS device was found.");
			return 1;
		}

		target.GetConfiguration();
		Console.WriteLine("{0}: subnet {1}, gateway {2}, port 1 at {3} baud, local port {4}", target.Address,
			target.Subnet, target.Gateway, target.Ports[0].BaudRate, target.Ports[0].LocalPort);

		Installation installation;
		if (args.Length > 0)
		{
			installation = new Installation(args[0]);
		}
		else
		{
			installation = new Installation();
			installation.Items.Add(new FlashPartition(6, new byte[] { (byte)'C', (byte)'o', (byte)'B', (byte)'1', 0 }));
		}
		finder.Progress += (s, e) => Console.Write("\r  {0} of {1} bytes", e.Step, e.Max);
		foreach (InstallationItem item in installation.Items)
			Console.WriteLine("Installing {0} {1}, {2} bytes", item.SectionType, item.Entry, item.Size);
		target.Install(installation);
		Console.WriteLine();
		Console.WriteLine("Installed {0} item(s) on {1}.", installation.Items.Count, target.Address);
		return 0;
	}
}
