namespace Welririx.CDR.Building
{
	/// <summary>
	///		The Related Records tab: the projects linked to the application.
	/// </summary>
	public class BldgApplViewerTabRelatedRecords : System.Web.UI.UserControl
	{
	}
}
