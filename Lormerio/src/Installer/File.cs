/*
 * Represents a file to be copied onto a device, keeping its whole contents in memory along with
 * the path it gets there. The public constructor reads the local file when it is built, while the
 * internal one takes bytes that are already loaded. CreateTask hands the bytes and the device path
 * to a TaskSetPartition.
 */
using System.IO;
using Lormerio.Platforms;

namespace Lormerio.Installer
{
	/// <include file='Documentation.xml' path='Lormerio/File/Class/*'/>
	public class File : InstallationItem
	{
		private string m_devicepath;

		/// <include file='Documentation.xml' path='Lormerio/File/Constructor2/*'/>
		public File(string localpath, string devicepath)
		{
			// set the default device path
			if (devicepath == null)
			{
				// With no device path given, only the local file name is used, so a local path of
				// C:\build\app.bin gives app.bin.
				devicepath = System.IO.Path.GetFileName(localpath);
			}

			m_devicepath = devicepath;

			FileStream stream = System.IO.File.OpenRead(localpath);
			m_data = new byte[stream.Length];
			stream.Read(m_data, 0, (int)stream.Length);
			stream.Close();
		}

		/// <include file='Documentation.xml' path='Lormerio/File/Constructor1/*'/>
		internal File(byte[] data, string devicepath)
		{
			m_data = data;
			m_devicepath = devicepath;
		}

		/// <include file='Documentation.xml' path='Lormerio/File/Path/*'/>
		public string Path
		{
			get { return m_devicepath;}
			set	{ m_devicepath = value;	}
		}

		/// <include file='Documentation.xml' path='Lormerio/File/CreateTask/*'/>
		public override Task CreateTask(Device device)
		{
			string description = "Copy file: " + m_devicepath;
			return new TaskSetPartition(device, m_devicepath, m_data, description);
		}

		/// <include file='Documentation.xml' path='Lormerio/File/SectionType/*'/>
		public override SectionType SectionType
		{
			get {return SectionType.File; }
		}
	}
}
