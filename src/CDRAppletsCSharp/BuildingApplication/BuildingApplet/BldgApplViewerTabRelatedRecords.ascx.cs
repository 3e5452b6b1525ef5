namespace Welririx.CDR.Building
{
	/// <summary>
	///		The Related Records tab: the projects and planning applications linked to the application, and its planning conditions.
	/// </summary>
	public class BldgApplViewerTabRelatedRecords : System.Web.UI.UserControl
	{
	}
}
