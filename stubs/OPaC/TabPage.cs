// Stand-in for the outside themed-controls library: its TabPage is used as a plain
// System.Windows.Forms.TabPage.
namespace OPaC.Themed.Forms
{
	public class TabPage : System.Windows.Forms.TabPage
	{
	}
}
