using System;
using System.IO;

namespace Lormerio.Installer
{
	public partial class Installation
	{
		/// <summary>
		/// Reads a file that Save wrote: the "LXIF" tag, a zero 32-bit value and the GUID, then
		/// items until a zero 32-bit value closes the file.
		/// </summary>
		public void Load(string localpath)
		{
			using (BinaryReader reader = new BinaryReader(new FileStream(localpath, FileMode.Open, FileAccess.Read)))
			{
				if (new string(reader.ReadChars(4)) != "LXIF")
					throw new Exception(localpath + " is not an installation file.");
				reader.ReadUInt32();
				m_guid = new Guid(reader.ReadBytes(16));
				m_items.Clear();

				while (true)
				{
					SectionType type = (SectionType)reader.ReadUInt16();
					if (type == SectionType.None)
						break;
					ushort entry = reader.ReadUInt16();
					byte[] data = reader.ReadBytes((int)reader.ReadUInt32());
					m_items.Add(new InstallationItem(type, entry, data));
				}
			}
		}
	}
}
