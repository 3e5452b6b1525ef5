namespace Welririx.CDR.Building
{
	/// <summary>
	///		A review or an inspection: its description and status.
	/// </summary>
	public class BldgActivityViewer : Welririx.UI.Web.Controls.Page
	{
	}
}
