namespace Lormerio.Platforms.CobOS.XPort
{
	/// <summary>
	/// EmailTriggerCondition
	/// </summary>
	public enum EmailTriggerCondition
	{
		/// <summary>
		/// Active
		/// </summary>
		Active          = 0x01,
		/// <summary>
		/// Inactive
		/// </summary>
		Inactive        = 0x02,
		/// <summary>
		/// None
		/// </summary>
		None            = 0x03,
	};
	
	/// <summary>
	/// EmailTriggerPriority
	/// </summary>
	public enum EmailTriggerPriority
	{
		/// <summary>
		/// High
		/// </summary>
		High            = 0x01,
		/// <summary>
		/// Low
		/// </summary>
		Low             = 0x03,
	};

	/// <summary>
	/// Pin1Option
	/// </summary>
	public enum Pin1Option
	{
		/// <summary>
		/// CTS
		/// </summary>
		CTS             = 0x00,
		/// <summary>
		/// IN1
		/// </summary>
		IN1             = 0x04,
		/// <summary>
		/// OUT1
		/// </summary>
		OUT1            = 0x05,
		/// <summary>
		/// LED1
		/// </summary>
		LED1            = 0x0A,
	};

	/// <summary>
	/// Pin2Option
	/// </summary>
	public enum Pin2Option
	{
		/// <summary>
		/// DCD
		/// </summary>
		DCD             = 0x02,
		/// <summary>
		/// IN2
		/// </summary>
		IN2             = 0x06,
		/// <summary>
		/// OUT2
		/// </summary>
		OUT2            = 0x07,
	};

	/// <summary>
	/// Pin3Option
	/// </summary>
	public enum Pin3Option
	{
		/// <summary>
		/// RTS
		/// </summary>
		RTS             = 0x01,
		/// <summary>
		/// DTR
		/// </summary>
		DTR             = 0x03,
		/// <summary>
		/// IN3
		/// </summary>
		IN3             = 0x08,
		/// <summary>
		/// OUT3
		/// </summary>
		OUT3            = 0x09,
		/// <summary>
		/// LED3
		/// </summary>
		LED3            = 0x0B,
	};

	/// <summary>
	/// User IO
	/// </summary>
	public enum UserIO
	{
		/// <summary>
		/// Active Low
		/// </summary>
		ActiveLow       = 0x00,
		/// <summary>
		/// Active High
		/// </summary>
		ActiveHigh      = 0x01,
	};
}
