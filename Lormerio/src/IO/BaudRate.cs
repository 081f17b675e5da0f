#region Namespaces


#endregion

namespace Lormerio.IO
{
	#region BaudRate Enumeration

	/// <summary>
	/// The baud rates supported by the serial stream.
	/// </summary>
	public enum BaudRate : int
	{
		/// <summary>
		/// Values start at 1 and are ordinal codes, not bit rates, so casting a member to int never
		/// gives the rate itself.
		/// </summary>
		_300    = 1,
		_600    = 2,
		_1200   = 3,
		_2400   = 4,
		_4800   = 5,
		_9600   = 6,
		_19200  = 7,
		_38400  = 8,
		_57600  = 9,
		_115200 = 10,
		_230400 = 11,
	}

	#endregion
}
