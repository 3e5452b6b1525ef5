namespace Welririx.CDR.Building
{
	/// <summary>
	///		The viewer of one application detail: its detail and its comments, on two tabs.
	/// </summary>
	public class BldgApplicationViewerDetail : Welririx.UI.Web.Controls.InfoViewerPage
	{
	}
}
