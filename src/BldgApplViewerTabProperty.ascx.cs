namespace Welririx.CDR.Building
{
	/// <summary>
	///		The Sites tab: the application's associated and linked sites.
	/// </summary>
	public class BldgApplViewerTabProperty : System.Web.UI.UserControl
	{
	}
}
