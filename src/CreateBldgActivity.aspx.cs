namespace Welririx.CDR.Building
{
	/// <summary>
	///		Create an inspection or a review: its description.
	/// </summary>
	public class CreateBldgActivity : Welririx.UI.Web.Controls.Page
	{
	}
}
