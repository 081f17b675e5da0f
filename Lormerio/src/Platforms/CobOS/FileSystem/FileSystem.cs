namespace Lormerio.Platforms.CobOS.FileSystem
{
	using System;
	using System.IO;
	using System.Collections;
	using Microsoft.Win32;
	using Lormerio.Installer;

	public class File
	{
		public string m_mimeType;
		public string m_relativePath;
		internal byte [] m_content;
		public ulong m_offset;
        internal Archive m_archive;

		public File(string devicePath, string localPath)
		{
			// headers are different from the local path
			m_relativePath = devicePath;

			Stream stream = new FileStream(localPath, FileMode.Open, FileAccess.Read);
			Load(stream);
			stream.Close();
		}

		internal File(string devicePath, byte [] content)
		{
			m_relativePath = devicePath;

			// load from device
			Stream stream = new MemoryStream(content);
			Load(stream);
		}
		public void Load(Stream stream)
		{
			m_content = new byte[stream.Length];
			// Assumes the whole stream arrives in one Read; needs a stream that reports Length.
			stream.Read(m_content, 0, (int)stream.Length);
		}

        public Archive Partition 
        { 
            get { return m_archive; } 
        }

		public long HeaderLength { get { return 7 + m_relativePath.Length; } }
		public long ContentLength 
		{ 
			get 
			{
				long len = m_content.Length;
				if(m_mimeType != null)
				    len += m_mimeType.Length + 31;

				return len;
			} 
		}
	}

	public class Archive : System.Collections.CollectionBase
	{
		public static int Capacity = 0xff00;

		public Archive(string localCobFile)
		{
			Stream stream = new FileStream(localCobFile, FileMode.Open, FileAccess.Read);
			Load(stream);
			stream.Close();
		}
		internal Archive()
		{
		}
		public int Add(File file)
		{
		    file.m_archive =  this;
			return InnerList.Add(file);
		}
		public File this[int index] 
		{
			get
			{
				return (File)InnerList[index];
			}
		}
		public long FreeSpace
		{
			get
			{
				long used = 4;
				foreach(File f in InnerList)
				{
					used += f.HeaderLength;
					used += f.ContentLength;
				}
				return Capacity - used;
			}
		}
		/// <summary>
		/// Reads a COB archive: "CoB1", then per file a path length byte, a 16-bit size, a 32-bit
		/// offset from the archive's start and the path; a zero byte ends the headers.
		/// </summary>
		public void Load(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
			if (new string(reader.ReadChars(4)) != "CoB1")
				throw new Exception("Not a COB archive.");
			InnerList.Clear();

			ArrayList headers = new ArrayList();
			byte length;
			while ((length = reader.ReadByte()) != 0)
			{
				ushort size = reader.ReadUInt16();
				uint offset = reader.ReadUInt32();
				headers.Add(new object[] { new string(reader.ReadChars(length)), size, offset });
			}

			byte[] archive = new byte[stream.Length];
			stream.Position = 0;
			stream.Read(archive, 0, archive.Length);
			foreach (object[] header in headers)
			{
				byte[] content = new byte[(ushort)header[1]];
				Array.Copy(archive, (uint)header[2], content, 0, content.Length);
				File file = new File((string)header[0], content);
				file.m_offset = (uint)header[2];
				Add(file);
			}
		}

		/// <summary>Writes the archive in the layout that Load reads.</summary>
		public void Save(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write("CoB1".ToCharArray());

			uint offset = 5;
			foreach (File file in InnerList)
				offset += (uint)file.m_relativePath.Length + 7;
			foreach (File file in InnerList)
			{
				writer.Write((byte)file.m_relativePath.Length);
				writer.Write((ushort)file.m_content.Length);
				writer.Write(offset);
				writer.Write(file.m_relativePath.ToCharArray());
				file.m_offset = offset;
				offset += (uint)file.m_content.Length;
			}
			writer.Write((byte)0);

			foreach (File file in InnerList)
				writer.Write(file.m_content);
			writer.Flush();
		}
	}

	public class FileSystem : System.Collections.ReadOnlyCollectionBase
	{
		Device m_device;
		Archive [] m_partitions;

		internal FileSystem(Device device)
		{
			m_device = device;
			// Six partitions, addressed on the device as WEB1 to WEB6.
			m_partitions = new Archive[6];
			m_partitions.Initialize();
			for (int i = 0; i < m_partitions.Length; i++)
				m_partitions[i] = new Archive();
			InnerList.AddRange(m_partitions);
		}

		public Archive this[int index] 
		{
			get
			{
				return (Archive)InnerList[index];
			}
		}

		public void Load()
		{
			IEnumerator partitions = m_partitions.GetEnumerator();
			int count = 0;

			while(partitions.MoveNext())
			{
				Archive partition = (Archive)partitions.Current;
				count++;

				// Partition names are 1-based: WEB1 for the first.
				string path = "WEB" + count;

				Stream file = m_device.m_finder.GetFile(m_device.Address, path);
				if (file != null)
					partition.Load(file);
			}
		}

		public void AddFile(File file)
		{
            
		}

		public static InstallationItem [] CreateFilePartitions(Lormerio.Installer.File[] files)
		{

			// determine type by loading the web files into memory and see how large the bundle is
			// once file reaches index 62k, move to next array
			ArrayList fileLists = new ArrayList();
                    
			ArrayList fileList = null;
			uint remaining = 0;
			for (int i = 0; i < files.Length; i++)
			{
				// load web from file
				Lormerio.Installer.File webfile = files[i];

				// create file memory stream
				MemoryStream webfilestream = new MemoryStream();

				// try to get content type
				RegistryKey key = Registry.ClassesRoot.OpenSubKey(Path.GetExtension(webfile.Path));

				// set content type (if available)
				if (key != null)
				{
					// get MIME value
					string mimeType = (string)key.GetValue("Content Type");
					key.Close();

					// set content type (if available)
					if (mimeType != null)
					{
						// write header
						string header = "HTTP/1.1 200\r\n" + "Content-type: " + mimeType + "\r\n\r\n";
						// The writer is not flushed explicitly before the next write goes directly
						// to the stream.
						BinaryWriter writer = new BinaryWriter(webfilestream);
						writer.Write(header.ToCharArray());
					}
				}

				webfilestream.Write(webfile.Data, 0, webfile.Data.Length);

				// take header into account; a file too large for any partition is left out
				if ((webfilestream.Length + webfile.Path.Length + 7) > 65531)
					continue;

				// Opens a new partition when the file doesn't fit; remaining starts at 0 so the
				// first file always opens one.
				if ((webfilestream.Length + webfile.Path.Length + 7) > remaining)
				{
					fileList = new ArrayList();
					fileLists.Add(fileList);
					remaining = 65531;
				}

				Lormerio.Installer.File sentFile = new Lormerio.Installer.File(webfilestream.ToArray(), webfile.Path);
				fileList.Add(sentFile);

				remaining -= (uint)webfilestream.Length + (uint)webfile.Path.Length + 7;
			}

			int partitionIndex = 0;
			ArrayList partitions = new ArrayList();

			foreach(ArrayList partitionFiles in fileLists)
			{
				// Data offsets start after the 4-byte signature and the 1-byte terminator, plus
				// all header entries; e.g. two files with 5-character paths give 5 + 12 + 12 = 29.
				int offset = 5;

				// first calculate the header size as it will offset our other writing
				foreach(Lormerio.Installer.File file in partitionFiles)
				    offset += file.Path.Length + 7;

				// create a dummy file
				MemoryStream stream = new MemoryStream();
				BinaryWriter writer = new BinaryWriter(stream);
        
				writer.Write('C');
				writer.Write('o');
				writer.Write('B');
				writer.Write('1');

				foreach(Lormerio.Installer.File file in partitionFiles)
				{
					// write headers
					writer.Write((byte)file.Path.Length);
					// Size is truncated to 16 bits, which the 65531 limit keeps in range.
					writer.Write((ushort)file.Size);
					writer.Write((uint)offset);
					writer.Write(file.Path.ToCharArray());
					offset += file.Data.Length;
				}

				// terminate
				writer.Write((byte)0);

				foreach(Lormerio.Installer.File file in partitionFiles)
				{
					writer.Write(file.Data);
				}
                
                // Partition numbers start at 1.
                partitionIndex++;
				partitions.Add(new InstallationItem(SectionType.FlashPartition, (ushort)partitionIndex, stream.ToArray()));
			}

			return (InstallationItem [])partitions.ToArray(typeof(InstallationItem));
		}
	}
}
