namespace Lormerio.Net
{
	/// <summary>
	/// DnsClient
	/// </summary>
	public interface IDnsClient
	{
		/// <summary>
		/// DNS1
		/// </summary>
		System.Net.IPAddress DNS1 { get; set; }
		/// <summary>
		/// DNS2
		/// </summary>
		System.Net.IPAddress DNS2 { get; set; }
		/// <summary>
		/// DomainName
		/// </summary>
		string DomainName { get; set; }
		/// <summary>
		/// HostName
		/// </summary>
		string HostName { get; set; }
	}
}
