/*
 * Holds one installation section: a section type, an entry number and a byte payload that is
 * either loaded from a file or passed in. Size and Data expose the payload so it can be written
 * out. ToString lists the names embedded in a payload that starts with the CoB1 marker, and
 * CreateTask turns the item into a partition update whose target depends on the entry number.
 */
using System.Text;
using System.IO;
using Lormerio.Platforms;

namespace Lormerio.Installer
{
	/// <include file='Documentation.xml' path='Lormerio/InstallationItem/Class/*'/>
	public class InstallationItem
	{
		/// <include file='Documentation.xml' path='Lormerio/InstallationItem/Constructor3/*'/>
		public InstallationItem()
		{
		}

		/// <include file='Documentation.xml' path='Lormerio/InstallationItem/Constructor2/*'/>
		public InstallationItem(SectionType type, ushort entry, string localpath)
		{
			m_type = type;
			m_entry = entry;

			// A null or empty path leaves the payload null, so Size reports 0 and Data returns
			// null.
			if ((localpath != null) && (localpath.Length > 0))
			{
				FileStream stream = System.IO.File.OpenRead(localpath);
				m_data = new byte[stream.Length];
				stream.Read(m_data, 0, (int)stream.Length);
				stream.Close();
			}
		}

		/// <include file='Documentation.xml' path='Lormerio/InstallationItem/Constructor1/*'/>
		public InstallationItem(SectionType type, ushort entry, byte[] data)
		{
			m_type = type;
			m_entry = entry;
			m_data = data;
		}

		/// <include file='Documentation.xml' path='Lormerio/InstallationItem/Size/*'/>
		public int Size
		{
			get 
			{
				if (m_data != null)
					return m_data.Length;

				return 0;
			}
		}

		/// <include file='Documentation.xml' path='Lormerio/InstallationItem/Entry/*'/>
		public int Entry
		{
			get { return m_entry;}
		}

		/// <include file='Documentation.xml' path='Lormerio/InstallationItem/SectionType/*'/>
		public virtual SectionType SectionType
		{
			get { return m_type; }
		}

		/// <include file='Documentation.xml' path='Lormerio/InstallationItem/Data/*'/>
		public byte[] Data
		{
			get { return m_data; }
		}

		/// <include file='Documentation.xml' path='Lormerio/InstallationItem/ToString/*'/>
		public override string ToString()
		{
			int index = 4;		//skip the CoB1
			int len = 0;
			string result = "";

			// Check to see if any remaining data matches a CoB
			if (m_data != null && m_data.Length >= 4 &&
				m_data[0] == 'C' && m_data[1] == 'o' && m_data[2] == 'B' && m_data[3] == '1')
			{
				// Each record has a length byte, and that many characters begin seven bytes after
				// it; for example, a length of 3 at index 4 reads bytes 11 to 13, and the next
				// record starts at index 14. A zero length byte ends the list.
				while (m_data[index] != 0)
				{
					len = m_data[index];
					StringBuilder sb = new StringBuilder(len);
					for (int i = 0; i < len; i++)
					{
						sb.Append((char)m_data[index + 7 + i]);
					}
					result += sb + "; ";
					index += len + 7;
				}
			}

			return result;
		}

		/// <include file='Documentation.xml' path='Lormerio/InstallationItem/CreateTask/*'/>
		public virtual Task CreateTask(Device device)
		{
			string name;
			string id;

			// update firmware
			if (m_entry == 0)
			{
				name = "Update firmware";
				id = device.FirmwareType.ID;
			}
			else
			{
				name = "Update flash file partition #" + m_entry;
				id = "WEB" + m_entry;
			}
			
			return new TaskSetPartition(device, id, m_data, name);
		}

		///<exclude/>
		protected byte[] m_data;
		///<exclude/>
		protected ushort m_entry;
		///<exclude/>
		protected SectionType m_type;
	}
}
