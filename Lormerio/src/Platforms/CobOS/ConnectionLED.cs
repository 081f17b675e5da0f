namespace Lormerio.Platforms.CobOS
{
	/// <summary>
	/// Connection LED Options
	/// </summary>
	public enum ConnectionLED
	{
		/// <summary>
		/// Blink
		/// </summary>
		Blink,
		/// <summary>
		/// Off
		/// </summary>
		Off,
	};
}
