namespace Lormerio.Platforms.CobOS
{
	/// <summary>
	/// Represents a single file entry in a CobOS COB archive.
	/// </summary>
	public class CobFile
	{
		public System.IO.FileInfo m_fileInfo;
		public string m_mimeType;
		public string m_relativePath;
		public ulong m_offset;

		/// <summary>
		/// 7 fixed header bytes plus one per path character, matching the 1-byte length, 2-byte
		/// size and 4-byte offset written per entry.
		/// </summary>
		public long HeaderLength { get { return 7 + m_relativePath.Length; } }
		public long ContentLength 
		{ 
			get 
			{
				long len = m_fileInfo.Length;
				// Adds the header prefix length plus the MIME text.
				if(m_mimeType != null)
				    len += m_mimeType.Length + 31;

				return len;
			} 
		}
	}

	/// <summary>
	/// A collection of files in the COB archive.
	/// </summary>
	public class CobArchive : System.Collections.CollectionBase
	{
		public static int Capacity = 0xff00;
		public int Add(CobFile file)
		{
			return InnerList.Add(file);
		}
		public CobFile this[int index] 
		{
			get
			{
				return (CobFile)InnerList[index];
			}
		}
		public long FreeSpace
		{
			get
			{
				// The 4 starting bytes are the archive signature.
				long used = 4;
				foreach(CobFile f in InnerList)
				{
					used += f.HeaderLength;
					used += f.ContentLength;
				}
				return Capacity - used;
			}
		}
	}
}
