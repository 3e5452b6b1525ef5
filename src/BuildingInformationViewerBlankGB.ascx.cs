namespace Welririx.CDR.Building
{
	/// <summary>
	///		The search viewer where no application, or none the user may view, is found.
	/// </summary>
	public class BuildingInformationViewerBlankGB : System.Web.UI.UserControl
	{
	}
}
