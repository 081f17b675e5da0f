using System;
using System.Net;

namespace Lormerio.Platforms
{
	/// <summary>
	/// Converts between a subnet mask and the number of host bits that the device records keep.
	/// Zero host bits stand for the default mask of the address's class (A, B or C).
	/// </summary>
	public static class SubnetConverter
	{
		public static IPAddress GetSubnetAddress(IPAddress address, byte hostBits)
		{
			if (hostBits == 0)
				hostBits = DefaultHostBits(address);
			uint mask = hostBits >= 32 ? 0 : uint.MaxValue << hostBits;
			return new IPAddress(new byte[] { (byte)(mask >> 24), (byte)(mask >> 16), (byte)(mask >> 8), (byte)mask });
		}

		public static byte GetHostBits(IPAddress address, IPAddress subnet)
		{
			uint mask = Util.IPToUInt32(subnet);
			if (mask == 0)
				return 0;
			byte hostBits = 0;
			for (int bit = 0; bit < 32; bit++)
				if ((mask & (1u << bit)) == 0)
					hostBits++;
			return hostBits == DefaultHostBits(address) ? (byte)0 : hostBits;
		}

		static byte DefaultHostBits(IPAddress address)
		{
			byte first = address.GetAddressBytes()[0];
			if (first < 128)
				return 24;
			if (first < 192)
				return 16;
			return 8;
		}
	}

	/// <summary>
	/// IPv4 addresses as numbers the way IPAddress.Address holds them: the first octet in the low
	/// byte, so 0xC0 tests the first octet and 0x00070000 the third.
	/// </summary>
	public static class Util
	{
		public static uint IPToUInt32(IPAddress address)
		{
			byte[] b = address.GetAddressBytes();
			return (uint)(b[0] | b[1] << 8 | b[2] << 16 | b[3] << 24);
		}

		public static uint MaskIP(IPAddress address, IPAddress mask)
		{
			return IPToUInt32(address) & IPToUInt32(mask);
		}

		internal static IPAddress UInt32ToIP(uint value)
		{
			return new IPAddress(new byte[] { (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24) });
		}
	}

	public class CancelEventArgs : EventArgs
	{
		public string Str;

		public CancelEventArgs(string str)
		{
			Str = str;
		}
	}

	public delegate void CancelEventHandler(object sender, CancelEventArgs e);
}
