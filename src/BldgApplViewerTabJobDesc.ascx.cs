namespace Welririx.CDR.Building
{
	/// <summary>
	///		The Job Description tab: the work of the application, its valuation, and its parent and child applications.
	/// </summary>
	public class BldgApplViewerTabJobDesc : System.Web.UI.UserControl
	{
	}
}
