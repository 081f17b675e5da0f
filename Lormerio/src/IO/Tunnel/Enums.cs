using System;

namespace Lormerio.IO.Tunnel
{
	/// <summary>
	/// Acceptance
	/// </summary>
	public enum ConnectionAcceptance
	{
		/// <summary>
		/// Yes
		/// </summary>
		Yes,
		/// <summary>
		/// No
		/// </summary>
		No,
		/// <summary>
		/// With Active DTR
		/// </summary>
		WithActiveDTR,
	};

	/// <summary>
	/// Response
	/// </summary>
	public enum ConnectionResponse
	{
		/// <summary>
		/// None
		/// </summary>
		None,
		/// <summary>
		/// Character
		/// </summary>
		CharacterResponse,
	};

	/// <summary>
	/// Startup
	/// </summary>
	public enum ConnectionStartup
	{
		/// <summary>
		/// None
		/// </summary>
		None,
		/// <summary>
		/// With any character
		/// </summary>
		WithAnyCharacter,
		/// <summary>
		/// With Carriage Return
		/// </summary>
		WithCarriageReturn,
		/// <summary>
		/// Manual
		/// </summary>
		ManualConnection,
		/// <summary>
		/// AutoStart
		/// </summary>
		AutoStart,
		/// <summary>
		/// With Active DTR
		/// </summary>
		WithActiveDTR = 6,
	};

	/// <summary>
	/// Connection Type
	/// </summary>
	public enum ConnectionType
	{
		/// <summary>
		/// UDP
		/// </summary>
		UDP,
		/// <summary>
		/// Dynamic UDP
		/// </summary>
		DynamicUDP,
		/// <summary>
		/// Directed UDP
		/// </summary>
		DirectedUDP,
		/// <summary>
		/// Use host list
		/// </summary>
		UseHostList,
		/// <summary>
		/// TCP
		/// </summary>
		TCP,
	};

	/// <summary>
	/// Flush Mode Modes
	/// </summary>
	[Flags]
	public enum FlushMode
	{
		/// <summary>
		/// On Active Connection
		/// </summary>
		OnActiveConnection  = 0x01,
		/// <summary>
		/// On Passive Connection
		/// </summary>
		OnPassiveConnection = 0x02,
		/// <summary>
		/// At time to Disconnect
		/// </summary>
		AtTimeToDisconnect  = 0x04,
	};

	/// <summary>
	/// IFlushSettings
	/// </summary>
	public interface IFlushSettings
	{
		/// <summary>
		/// OnActiveConnection
		/// </summary>
		bool OnActiveConnection { get; set; }
		/// <summary>
		/// OnPassiveConnection
		/// </summary>
		bool OnPassiveConnection { get; set; }
		/// <summary>
		/// AtTimeOfDisconnect
		/// </summary>
		bool AtTimeOfDisconnect { get; set; }
	}

	/// <summary>
	/// Modem Emulation Modes
	/// </summary>
	public enum ModemEmulationMode
	{
		/// <summary>
		/// None
		/// </summary>
		None,
		/// <summary>
		/// FullVerbose
		/// </summary>
		FullVerbose,
		/// <summary>
		/// WithoutEcho
		/// </summary>
		WithoutEcho,
		/// <summary>
		/// Character Response
		/// </summary>
		CharacterResponse
	};

	/// <summary>
	/// PackingIdleTime
	/// </summary>
	public enum PackingIdleTime
	{
		/// <summary>
		/// ForceTransmit12ms
		/// </summary>
		ForceTransmit12ms = 1,
		/// <summary>
		/// ForceTransmit52ms
		/// </summary>
		ForceTransmit52ms,
		/// <summary>
		/// ForceTransmit250ms
		/// </summary>
		ForceTransmit250ms,
		/// <summary>
		/// ForceTransmit5000ms
		/// </summary>
		ForceTransmit5000ms,
	}

	/// <summary>
	/// TrailingCharacters
	/// </summary>
	public enum PackingTrailingCharacters
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,
		/// <summary>
		/// One
		/// </summary>
		One,
		/// <summary>
		/// Two
		/// </summary>
		Two,
	}
}
