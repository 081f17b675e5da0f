/*
 * Builds a device from a discovery reply. The hardware address comes from bytes 6 to 11, and the
 * other settings come from tagged records that start at offset 28. Each record holds a tag byte,
 * one byte that is not read, a big-endian 16-bit length and that many value bytes.
 * GetConfiguration only marks the device online.
 */
using System;
using System.Net;
using System.IO;

namespace Lormerio.Platforms.Gordian
{
	/// <include file='Documentation.xml' path='Lormerio/GordianDevice/Class/*'/>
	public class Device : Lormerio.Platforms.Device
	{
		private string m_dnsName;

		internal Device(IPAddress ipaddr, byte[] initdata, DeviceFinder finder)
		{
			m_finder = finder;
			m_onlineStatus = OnlineStatus.Found;

			m_ipAddress = ipaddr;
			m_hardwareAddress = String.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}-{4:X2}-{5:X2}",
				initdata[6], initdata[7],initdata[8],initdata[9],initdata[10],initdata[11]);

			int length;
			// The walk stops at a zero tag, when fewer than four header bytes remain, or when a
			// length runs past the buffer; for example, tag 0x01 with length 4 at index 28 is
			// read, and the next record starts at 36.
			for (int index = 28;
				index + 4 <= initdata.Length && initdata[index] != 0;
				index += 4 + length)
			{
				length = initdata[index + 2] * 256 + initdata[index + 3];
				if (length > initdata.Length - (index + 4))
					break;

				Stream stream = new MemoryStream(initdata, index + 4, length, false, false);
				BinaryReader reader = new BinaryReader(stream);

				switch (initdata[index])
				{
					case 0x08:
						break;

					case 0x09:
						break;

					case 0x0A:
						break;

					case 0x01:
						m_ipAddress = new IPAddress( reader.ReadUInt32());
						break;

					case 0x02:
						// The subnet is built from the address set so far, so it uses the 0x01
						// record's address only if that record came earlier.
						m_subnet = SubnetConverter.GetSubnetAddress(m_ipAddress, reader.ReadByte());
						break;

					case 0x03:
						m_gateway = new IPAddress(reader.ReadUInt32());
						break;

					case 0x04:
						m_dnsName = new String(reader.ReadChars(Math.Max(length - 1, 0)));
						Name = m_dnsName;
						break;

					case 0x05:
						m_firmwareType = new FirmwareType(new String(reader.ReadChars(Math.Max(length - 1, 0))));
						break;

					case 0x07:
						m_productType = new String(reader.ReadChars(Math.Max(length - 1, 0)));
						break;
				}

			}
		}

		/// <include file='Documentation.xml' path='Lormerio/GordianDevice/GetConfiguration/*'/>
		public override void GetConfiguration()
		{
			m_onlineStatus = OnlineStatus.Online;
		}

		/// <include file='Documentation.xml' path='Lormerio/GordianDevice/SetConfiguration/*'/>
		public override int SetConfiguration()
		{
			return 0;
		}
	}
}
