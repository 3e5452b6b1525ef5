using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// The application details popup: lists the detail types of the application type the caller gives; the caller gets
	/// the grid and the key of the type selected.
	/// </summary>
	public class BldgApplicationDetailsPopupApplet : ChildVisualApplet
	{
		private const string m_DETAILTYPES = "ApplicationDetailTypes";

		public Result InitView(int applicationTypeKey, bool modal)
		{
			ApplicationDetailTypeCollection types = new ApplicationDetailTypeCollection();
			types.ApplicationType = applicationTypeKey;
			Result result = types.Load();
			CompList.Add(types, m_DETAILTYPES);
			// The window opens even if the load fails; the caller gets both results combined.
			return result + OpenWindow(PagePath + "/BldgApplicationDetailsPopup.aspx", 500, 400);
		}

		public Result OnSelectDetailType()
		{
			GridState state = (GridState)GetControlValue("gDetailTypes");
			// With no row selected, the popup stays open and only shows a message.
			if (state.SelectedKey == null)
			{
				return OpenMessageBox("Select a detail type.");
			}
			return CloseView(true, state, state.SelectedKey);
		}

		public Result OnCancel()
		{
			return CloseView();
		}
	}
}
