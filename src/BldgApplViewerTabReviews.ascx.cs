namespace Welririx.CDR.Building
{
	/// <summary>
	///		The Reviews tab: the application's reviews.
	/// </summary>
	public class BldgApplViewerTabReviews : System.Web.UI.UserControl
	{
	}
}
