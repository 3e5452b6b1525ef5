namespace Welririx.CDR.Building
{
	/// <summary>
	///		The application's primary site where it is an address.
	/// </summary>
	public class BldgApplicationViewerAddressBrowser : System.Web.UI.UserControl
	{
	}
}
