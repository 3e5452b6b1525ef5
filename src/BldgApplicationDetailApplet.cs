using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Edits the details of the application the caller gives: select one, change its description and comments, save.
	/// </summary>
	public class BldgApplicationDetailApplet : ChildVisualApplet
	{
		private const string m_APPL = "BuildingApplication";
		private const string m_DETAIL = "ApplicationDetail";

		public Result InitView(IBuildingApplication application)
		{
			// OnSaveDetail later reloads the details of this application through m_APPL.
			CompList.Add(application, m_APPL);
			CompList.Add(NewComponent("Welririx.CDR.Building.ApplicationDetail"), m_DETAIL);
			return OpenWindow(PagePath + "/BldgApplicationDetail.aspx", 600, 400);
		}

		// The detail of the row selected shows in the fields.
		public Result OnSelectDetail()
		{
			IApplicationDetail detail = (IApplicationDetail)CompList.GetByID(m_DETAIL);
			GridState state = (GridState)GetControlValue("gDetails");
			// The grid's selected key becomes the detail key, and the fields are reloaded from it.
			detail.ApplicationDetailKey = Converter.CastToInt(state.SelectedKey);
			return detail.LoadByKey();
		}

		public Result OnSaveDetail()
		{
			IApplicationDetail detail = (IApplicationDetail)CompList.GetByID(m_DETAIL);
			// A key of 1 or less counts as no selection, so nothing is updated.
			if (detail.ApplicationDetailKey <= 1)
			{
				return OpenMessageBox("Select a detail.");
			}
			Result result = detail.Update();
			result += ((IBuildingApplication)CompList.GetByID(m_APPL)).ApplicationDetails.Load();
			// The window closes only if both the update and the reload succeed.
			return result.IsSuccess ? CloseView(true) : result;
		}

		public Result OnCancel()
		{
			return CloseView();
		}
	}
}
