namespace Welririx.CDR.Building
{
	/// <summary>
	///		The application viewer: the application's header, its tab pages and the actions on it.
	/// </summary>
	public class BldgApplicationViewer : Welririx.UI.Web.Controls.InfoViewerPage
	{
	}
}
