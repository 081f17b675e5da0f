/*
 * Holds one flash partition's image, read whole from a file or passed in as bytes, and builds a
 * TaskSetPartition that writes it to a device.
 */
using System;
using Lormerio.Platforms;
namespace Lormerio
{
	namespace Installer
	{
		public class FlashPartition : InstallationItem
		{
			
			public FlashPartition(int partition, string localpath)
			{
				m_entry=(ushort)partition;
				if(localpath!=null && localpath.Length>0)
				{
					System.IO.FileStream fs=System.IO.File.OpenRead(localpath);
					m_data= new byte[(int)fs.Length];
					fs.Read(m_data, 0, (int)fs.Length);
					fs.Close();
				}
			}
			
			public FlashPartition(int partition, byte[] data)
			{
			
				m_entry=(ushort)partition;
				m_data=data;
			}

			public override string ToString()
		{
			int versionBeginsAt = 4;
			int length = 0;
			string ret = "";
			// Data tagged "CoB1" holds records from offset 4: each has a 7-byte header starting
			// with a length byte, then that many text bytes, and a zero length byte ends the list.
			// E.g. length 5 at offset 4 gives text at 11–15 and the next record at 16.
			if(m_data!=null && m_data[0]=='C' && m_data[1]=='o' && m_data[2]=='B' && m_data[3]=='1')
			{
				while(m_data[versionBeginsAt]!=0x00)
				{
					length = m_data[versionBeginsAt];
					System.Text.StringBuilder str = new System.Text.StringBuilder(length);
					for(int i=0;i<length;i++)
						str.Append((char)m_data[versionBeginsAt+7+i]);
					ret += (str.ToString() + "; ");
					versionBeginsAt += (length + 7);
				}
			}
			// Empty when there is no data or the "CoB1" tag is absent.
			return ret;
		}


			public override Platforms.Task CreateTask(Platforms.Device device)
			{
				String type, descr;

				// Partition 0 is firmware, typed by the device's firmware ID; others are typed
				// "WEB" plus the number, e.g. 2 gives "WEB2".
				if (m_entry == 0)
				{
					descr = "Update firmware";
					type = device.FirmwareType.ID;
				}
				else
				{
					descr = "Update flash file partition #" + m_entry;
					type = "WEB" + m_entry;
				}
			
				return new TaskSetPartition(device, type, m_data, descr);
			}
			
			public override SectionType SectionType
			{
				get
				{
					return SectionType.FlashPartition;
				}
			}
		}
	}
}
