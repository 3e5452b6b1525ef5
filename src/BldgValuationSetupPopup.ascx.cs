namespace Welririx.CDR.Building
{
	/// <summary>
	///		The Valuation Setup popup: a use group, construction type and modifier to search by, and the grid of the
	///		setups found.
	/// </summary>
	public abstract class BldgValuationSetupPopup : System.Web.UI.UserControl
	{
	}
}
