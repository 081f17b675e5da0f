// Stand-in for the outside tool web2cob.exe that CobOS.Device.CobDirectory runs as
// web2cob.exe /d "<directory>": packs the directory's files (names relative to it, '/' between
// folders) into cobox.cob beside this exe, in the COB format of the project's own
// FileSystem.CreateFilePartitions (its first partition). An empty directory gives an empty COB.
using System;
using System.IO;
using Lormerio.Installer;
using Lormerio.Platforms.CobOS.FileSystem;

namespace Web2Cob
{
	static class Program
	{
		static int Main(string[] args)
		{
			if (args.Length != 2 || args[0].ToLowerInvariant() != "/d")
			{
				Console.Error.WriteLine("usage: web2cob.exe /d \"<directory>\"");
				return 2;
			}
			try
			{
				string directory = Path.GetFullPath(args[1]).TrimEnd(Path.DirectorySeparatorChar);
				string[] paths = Directory.GetFiles(directory, "*", SearchOption.AllDirectories);
				Array.Sort(paths, StringComparer.Ordinal);
				Lormerio.Installer.File[] files = new Lormerio.Installer.File[paths.Length];
				for (int i = 0; i < paths.Length; i++)
					files[i] = new Lormerio.Installer.File(paths[i], paths[i].Substring(directory.Length + 1).Replace('\\', '/'));
				InstallationItem[] partitions = FileSystem.CreateFilePartitions(files);
				byte[] data = partitions.Length > 0 ? partitions[0].Data : new byte[] { (byte)'C', (byte)'o', (byte)'B', (byte)'1', 0 };
				string output = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cobox.cob");
				System.IO.File.WriteAllBytes(output, data);
				Console.WriteLine("web2cob: " + paths.Length + " files from " + directory + " -> " + output + " (" + data.Length + " bytes"
					+ (partitions.Length > 1 ? "; " + (partitions.Length - 1) + " more partitions did not fit" : "") + ")");
				return 0;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("web2cob: " + e.Message);
				return 1;
			}
		}
	}
}
