using System;
using System.Resources;
using System.IO;

namespace Lormerio.Installer
{
	/// <include file='Documentation.xml' path='Lormerio/Installation/Class/*'/>
	public partial class Installation
	{
		/// <include file='Documentation.xml' path='Lormerio/Installation/Constructor2/*'/>
		public Installation()
		{
			m_guid = Guid.NewGuid();
			m_items = new InstallationItemCollection();
		}

		/// <include file='Documentation.xml' path='Lormerio/Installation/Constructor1/*'/>
		public Installation(string localpath)
		{
			// Unlike the parameterless constructor, this one creates no new GUID and leaves m_guid
			// to Load.
			m_items = new InstallationItemCollection();
			Load(localpath);
		}

		/// <include file='Documentation.xml' path='Lormerio/Installation/UniqueID/*'/>
		public Guid UniqueID
		{
			get { return m_guid; }
		}

		/// <include file='Documentation.xml' path='Lormerio/Installation/Save/*'/>
		public void Save(string localpath)
		{
			// FileMode.Create overwrites any existing file at this path.
			FileStream stream = new FileStream(localpath, FileMode.Create);
			BinaryWriter writer = new BinaryWriter(stream);

			// Closed in any case, so a failed write leaves no file open.
			try
			{
				// The file layout is four characters, a zero 32-bit value and 16 GUID bytes. Then each
				// item writes a 16-bit section type, a 16-bit entry, a 32-bit size and its data. A
				// zero 32-bit value closes the file. BinaryWriter encodes each of these letters as one
				// byte.
				writer.Write('L');
				writer.Write('X');
				writer.Write('I');
				writer.Write('F');
				writer.Write((uint)0);
				writer.Write(m_guid.ToByteArray());

				foreach(InstallationItem item in Items)
				{
					writer.Write((ushort)item.SectionType);
					writer.Write((ushort)item.Entry);
					writer.Write((uint)item.Size);
					// Size reports 0 for an item with null data, and no data is written for it.
					if (item.Data != null)
						writer.Write(item.Data);
				}

				writer.Write((uint)0);
			}
			finally
			{
				writer.Close();
			}
		}

		/// <include file='Documentation.xml' path='Lormerio/Installation/Items/*'/>
		public InstallationItemCollection Items
		{
			get { return m_items; }
		}


		///<exclude/>
		protected InstallationItemCollection m_items;
		///<exclude/>
		protected Guid m_guid;
	}
}
