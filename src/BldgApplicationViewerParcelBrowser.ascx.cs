namespace Welririx.CDR.Building
{
	/// <summary>
	///		The application's primary site where it is a parcel.
	/// </summary>
	public class BldgApplicationViewerParcelBrowser : System.Web.UI.UserControl
	{
	}
}
