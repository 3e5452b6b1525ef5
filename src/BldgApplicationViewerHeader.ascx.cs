namespace Welririx.CDR.Building
{
	/// <summary>
	///		The viewer's header: the application's status, milestone and unpaid fees, its primary site and applicant.
	/// </summary>
	public class BldgApplicationViewerHeader : System.Web.UI.UserControl
	{
	}
}
