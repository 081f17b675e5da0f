using System;

namespace Lormerio.Installer
{
	/// <summary>
	/// Section Type
	/// </summary>
	public enum SectionType
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,
		/// <summary>
		/// FlashPartition
		/// </summary>
		FlashPartition,
		/// <summary>
		/// File
		/// </summary>
		File,
		/// <summary>
		/// XNetMap
		/// </summary>
		XNetMap,
	};
}
