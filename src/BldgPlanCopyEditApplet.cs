using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Copy Info: the plan copies of an application; the copy id, version, type and location ticked are set on the copies
	/// selected, and saved.
	/// </summary>
	public class BldgPlanCopyEditApplet : ChildVisualApplet
	{
		private const string m_COMPID_PLANCOPIES = "PlanCopies";
		private const string m_COMPID_PLANCOPY = "PlanCopy";

		public Result InitView(IBuildingApplication application)
		{
			CompList.Add(application.PlanCopies, m_COMPID_PLANCOPIES);
			// A blank PlanCopy holds the values typed on the page. This applet never saves it; it
			// only copies its fields onto the selected copies.
			CompList.Add(NewComponent("Welririx.CDR.Building.PlanCopy"), m_COMPID_PLANCOPY);
			return OpenWindow(PagePath + "/BldgPlanCopyEdit.aspx", 700, 500);
		}

		public Result OnSavePlanCopy()
		{
			Result result = Result.Success;
			IPlanCopy values = (IPlanCopy)CompList.GetByID(m_COMPID_PLANCOPY);
			GridState grid = (GridState)GetControlValue("gPlanCopy");
			IPlanCopyCollection copies = (IPlanCopyCollection)CompList.GetByID(m_COMPID_PLANCOPIES);
			foreach (IPlanCopy copy in copies)
			{
				// Rows match copies by copy number. Two copies sharing a number both take the
				// values, and a number selected twice saves its copy twice.
				foreach (GridState.GridRow row in grid.SelectedRows)
				{
					if (Converter.CastToInt(row.Cells["CommonPlanCopy.CopyNumber"].Value) != copy.CopyNumber)
					{
						continue;
					}
					if ((bool)GetControlValue("cbCopyId")) copy.CopyId = values.CopyId;
					if ((bool)GetControlValue("cbVersion")) copy.Version = values.Version;
					// each copy gets the type and location of the codes typed, found by their codes
					if ((bool)GetControlValue("cbType")) copy.PlanCopyType = new PlanCopyType { Code = values.PlanCopyType.Code };
					if ((bool)GetControlValue("cbLocation"))
					{
						// The location and its date move together, so ticking cbLocation also sets
						// the date typed with it.
						copy.CurrentLocation = new PlanCopyLocation { Code = values.CurrentLocation.Code };
						copy.CurrentLocationDateTime = values.CurrentLocationDateTime;
					}
					// Results add up over all copies, and one failure does not stop the rest being
					// saved.
					result += copy.Add();
				}
			}
			if (!result.IsSuccess)
			{
				// the copies show what is saved
				copies.Load();
			}
			return result;
		}

		public Result OnClosePlanCopy()
		{
			return CloseWindow();
		}
	}
}
