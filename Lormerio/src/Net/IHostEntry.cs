namespace Lormerio.Net
{
	/// <summary>
	/// IHostEntry
	/// </summary>
	public interface IHostEntry
	{
		/// <summary>
		/// Host
		/// </summary>
		string Host { get; set; }
		/// <summary>
		/// Port
		/// </summary>
		ushort Port { get; set; }
		/// <summary>
		/// ConnectionType
		/// </summary>
		TransportType ConnectionType { get; set; }
	}
}
