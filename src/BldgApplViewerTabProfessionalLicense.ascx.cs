namespace Welririx.CDR.Building
{
	/// <summary>
	///		The Required Licenses tab: the license types the application requires and the contractors' licenses.
	/// </summary>
	public class BldgApplViewerTabProfessionalLicense : System.Web.UI.UserControl
	{
	}
}
