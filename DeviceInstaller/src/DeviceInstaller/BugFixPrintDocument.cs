namespace DeviceInstaller
{
	using System.Drawing.Printing;

	/// <summary>
	/// The document of a print preview. Form1 attaches a new one to the preview dialog each
	/// time and adds its own PrintPage handler to it.
	/// </summary>
	public class BugFixPrintDocument : PrintDocument
	{
	}
}
