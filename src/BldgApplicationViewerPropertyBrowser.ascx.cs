namespace Welririx.CDR.Building
{
	/// <summary>
	///		The application's primary site where it is a property.
	/// </summary>
	public class BldgApplicationViewerPropertyBrowser : System.Web.UI.UserControl
	{
	}
}
