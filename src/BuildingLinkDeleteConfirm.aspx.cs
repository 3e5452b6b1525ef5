namespace Welririx.CDR.Building
{
	/// <summary>
	///		Asks before a link is deleted whose application inherited planning conditions through it.
	/// </summary>
	public class BuildingLinkDeleteConfirm : Welririx.UI.Web.Controls.InfoViewerPage
	{
	}
}
