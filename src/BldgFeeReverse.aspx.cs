namespace Welririx.CDR.Building
{
	/// <summary>
	///		Reverse Payment: the payment taken back.
	/// </summary>
	public class BldgFeeReverse : Welririx.UI.Web.Controls.Page
	{
	}
}
