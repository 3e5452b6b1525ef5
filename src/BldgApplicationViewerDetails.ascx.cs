namespace Welririx.CDR.Building
{
	/// <summary>
	///		The Application Details tab: the application's details.
	/// </summary>
	public class BldgApplicationViewerDetails : System.Web.UI.UserControl
	{
	}
}
