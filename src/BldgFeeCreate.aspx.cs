namespace Welririx.CDR.Building
{
	/// <summary>
	///		Add Fee: the description and amount of a new fee.
	/// </summary>
	public class BldgFeeCreate : Welririx.UI.Web.Controls.Page
	{
	}
}
