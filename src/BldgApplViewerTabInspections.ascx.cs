namespace Welririx.CDR.Building
{
	/// <summary>
	///		The Inspections tab: the application's inspections.
	/// </summary>
	public class BldgApplViewerTabInspections : System.Web.UI.UserControl
	{
	}
}
