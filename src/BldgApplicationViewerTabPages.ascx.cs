namespace Welririx.CDR.Building
{
	/// <summary>
	///		The viewer's tabs; the applet adds the pages the user may see.
	/// </summary>
	public class BldgApplicationViewerTabPages : System.Web.UI.UserControl
	{
	}
}
