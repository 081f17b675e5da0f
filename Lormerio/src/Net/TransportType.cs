using System;

namespace Lormerio.Net
{
	/// <summary>
	/// Transport Type
	/// </summary>
	public enum TransportType
	{
		/// <summary>
		/// User Datagram Protocol
		/// </summary>
		UDP,
		/// <summary>
		/// Transmission Control Protocol
		/// </summary>
		TCP,
	};
}
