/*
 * Holds a device's host entries for editing in a property grid, plus a read-only collection
 * listing them. Setting Host can check it as an IP address, then marks the owning device as
 * modified.
 */
namespace Lormerio.Net
{
	using System;
	using System.Net;
	using System.Collections;
	using System.ComponentModel;
	using Lormerio.Platforms;

	public class HostListEntry
	{
        internal Device m_device;
		internal string m_host;
		internal int m_port;
		internal bool m_iponly;

		internal HostListEntry(Device device, bool ipOnly)
		{
			m_device = device;
			m_iponly = ipOnly;
		}

		public override string ToString()
		{
			if(m_host != null && m_host.Length > 0)
				return m_host;

			return "(unused)";
		}

		[CategoryAttribute("Host Entry")]
		public string Host
		{
			get
			{
				return m_host;
			}
			set
			{
				// Parse throws on text that is not an IP address, so with m_iponly set a bad host
				// is rejected before it is stored or the device is flagged.
				if(m_iponly)
					IPAddress.Parse(value);

				m_host = value;
                if (m_device is Platforms.CobOS.Device)
                    ((Platforms.CobOS.Device)m_device).m_modified3 = true;

                m_device.SetModified(3, "Host");
			}
		}

		[CategoryAttribute("Host Entry")]
		public ushort Port
		{
			// The setter takes a ushort, so the stored int stays within 0 to 65535.
			get
			{
				return (ushort)m_port;
			}
			set
			{
                m_port = value;
			}
		}
	}

	[Serializable]
	public class HostCollection : ReadOnlyCollectionBase
	{
		public HostListEntry this[int index]
		{
			get
			{
				return ((HostListEntry)InnerList[index]);
			}
		}

		public void Add(HostListEntry entry)
		{
			InnerList.Add(entry);
		}
	}
}
