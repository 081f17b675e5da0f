namespace Lormerio.UI
{
	/// <summary>
	/// Marks the web page sources that a CobOS.Configuration can upload: a directory, COB files
	/// or an application.
	/// </summary>
	public interface IFileArchive
	{
	}
}
