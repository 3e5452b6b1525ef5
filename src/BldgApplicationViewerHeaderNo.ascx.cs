namespace Welririx.CDR.Building
{
	/// <summary>
	///		The viewer's header where the user may not view the application.
	/// </summary>
	public class BldgApplicationViewerHeaderNo : System.Web.UI.UserControl
	{
	}
}
