using System;

namespace Lormerio.Platforms
{
	/// <summary>
	/// Login
	/// </summary>
	public interface ILogin
	{
		/// <summary>
		/// UserName
		/// </summary>
		string UserName { get; set; }
		/// <summary>
		/// Password
		/// </summary>
		string Password { get; set; }
	}


	/// <summary>
	/// Online Status
	/// </summary>
	public enum OnlineStatus
	{
		/// <summary>
		/// Discovered
		/// </summary>
		Found,
		/// <summary>
		/// Online
		/// </summary>
		Online,
		/// <summary>
		/// Offline
		/// </summary>
		Offline,
		/// <summary>
		/// No Access
		/// </summary>
		NoAccess,
		/// <summary>
		/// Busy
		/// </summary>
		Busy,
		/// <summary>
		/// Unreachable
		/// </summary>
		Unreachable,
		/// <summary>
		/// Not found again by the latest search
		/// </summary>
		NotFound,
		/// <summary>
		/// Off the interface's subnet
		/// </summary>
		IPConflict,
		/// <summary>
		/// Processing
		/// </summary>
		Processing,
		/// <summary>
		/// Bad Address
		/// </summary>
		BadAddress,
	}
	/// <summary>
	/// ProgressEventHandler
	/// </summary>
	public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
	/// <summary>
	/// StatusEventHandler
	/// </summary>
	public delegate void StatusEventHandler(object sender, StatusEventArgs e);

	/// <summary>
	/// Storage Type
	/// </summary>
	public enum StorageType
	{
		/// <summary>
		/// Serial Flash
		/// </summary>
		SerialFlash = 1,
		/// <summary>
		/// Parallel Flash
		/// </summary>
		ParallelFlash = 2,
	}

	/// <summary>
	/// TaskEventHandler
	/// </summary>
	public delegate void TaskEventHandler(object sender, TaskEventArgs e);
}
