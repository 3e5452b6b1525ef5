namespace Welririx.CDR.Building
{
	/// <summary>
	///		The search viewer before an application is found.
	/// </summary>
	public class BuildingInformationViewerBlank : System.Web.UI.UserControl
	{
	}
}
