using System.Drawing.Design;

namespace Lormerio.IO
{
	/// <summary>
	/// DataBits
	/// </summary>
	public enum DataBits
	{
		/// <summary>
		/// 7
		/// </summary>
		_7            = 7,
		/// <summary>
		/// 8
		/// </summary>
		_8            = 8
	}

	/// <summary>
	/// FlowControl
	/// </summary>
	public enum  FlowControl
	{
		/// <summary>
		/// None
		/// </summary>
		None                          = 0x00,
		/// <summary>
		/// XOn/XOff
		/// </summary>
		XonXoff                       = 0x01,
		/// <summary>
		/// XOn/XOff
		/// </summary>
		XonXoffPassCharactersToHost   = 0x02,
		/// <summary>
		/// CTS RTS
		/// </summary>
		CtsRts                        = 0x03,
	};

	/// <summary>
	/// ISerialProtocol
	/// </summary>
	public interface ISerialProtocol
	{
		/// <summary>
		/// Port
		/// </summary>
		SerialStream Port { get; set; }
	}

	/// <summary>
	/// ISerialSettings
	/// </summary>
	public interface ISerialSettings
	{
		/// <summary>
		/// BaudRate
		/// </summary>
		BaudRate BaudRate { get; set; }
		/// <summary>
		/// DataBits
		/// </summary>
		DataBits DataBits { get; set; }
		/// <summary>
		/// Parity
		/// </summary>
		Parity Parity { get; set; }
		/// <summary>
		/// StopBits
		/// </summary>
		StopBits StopBits { get; set; }
		/// <summary>
		/// FlowControl
		/// </summary>
		FlowControl FlowControl { get; set; }
	}

	/// <summary>
	/// Parity
	/// </summary>
	public enum  Parity
	{
		/// <summary>
		/// None
		/// </summary>
		None                          = 0x00,
		/// <summary>
		/// Odd
		/// </summary>
		Odd                           = 0x01,
		/// <summary>
		/// Even
		/// </summary>
		Even                          = 0x02,
	};

	/// <summary>
	/// SerialProtocol
	/// </summary>
	public enum  SerialProtocol
	{
		/// <summary>
		/// RS232
		/// </summary>
		RS232                         = 0x00,
		/// <summary>
		/// RS422
		/// </summary>  
		RS422                         = 0x01,
		/// <summary>
		/// RS485 Full Duplex
		/// </summary>
		RS485                         = 0x02,
	};

	/// <summary>
	/// StopBits
	/// </summary>
	public enum  StopBits
	{
		/// <summary>
		/// 1
		/// </summary>
		_1             = 1,
		/// <summary>
		/// 2
		/// </summary>
		_2             = 2,
	};
}
