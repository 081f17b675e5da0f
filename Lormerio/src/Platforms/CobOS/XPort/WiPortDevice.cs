namespace Lormerio.Platforms.CobOS.XPort
{
	/// <summary>The wireless variant of the XPort, found by its firmware type.</summary>
	[System.Serializable]
	public class WiPortDevice : XPortDevice
	{
		internal WiPortDevice(System.Net.IPAddress ipaddr, byte[] initdata, DeviceFinder finder)
			: base(ipaddr, initdata, finder)
		{
		}
	}
}
