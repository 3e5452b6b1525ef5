namespace Welririx.CDR.Building
{
	/// <summary>
	///		The Valuations tab: the application's valuations.
	/// </summary>
	public class BldgApplViewerTabValuation : System.Web.UI.UserControl
	{
	}
}
