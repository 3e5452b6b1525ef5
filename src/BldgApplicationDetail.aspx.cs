namespace Welririx.CDR.Building
{
	/// <summary>
	///		The details of an application, and the description and comments of the one selected.
	/// </summary>
	public class BldgApplicationDetail : Welririx.UI.Web.Controls.Page
	{
	}
}
