namespace Welririx.CDR.Building
{
	/// <summary>
	///		The detail types of an application type, to add a detail of one.
	/// </summary>
	public class BldgApplicationDetailsPopup : Welririx.UI.Web.Controls.Page
	{
	}
}
