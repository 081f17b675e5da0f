namespace Lormerio.Net
{
	/// <summary>
	/// INetworkSettings
	/// </summary>
	public interface INetworkSettings
	{
		/// <summary>
		/// Get the network address.
		/// </summary>
		System.Net.IPAddress Address { get; }
		/// <summary>
		/// Get or set the network subnet.
		/// </summary>
		System.Net.IPAddress Subnet { get; set; }
		/// <summary>
		/// Get the hardware address.
		/// </summary>
		string HardwareAddress { get; }
	}
}
