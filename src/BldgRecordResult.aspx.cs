namespace Welririx.CDR.Building
{
	/// <summary>
	///		Record results: the inspections or reviews, the result to record, and the application's conditions.
	/// </summary>
	public class BldgRecordResult : Welririx.UI.Web.Controls.Page
	{
	}
}
