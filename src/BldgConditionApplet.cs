/*
 * Both components stay in the component list for the life of the view, and the action string stays
 * in state. The save handler reads all three, so InitView must run first.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Adds a condition to an application or changes one of its conditions: InitView(key, application key, "Add" or
	/// "Update"). An approval code approves the condition, by the user's employee. Closing hands back the application key, which the viewer reloads.
	/// </summary>
	public class BldgConditionApplet : ChildVisualApplet
	{
		private const string m_Bldg = "BuildingApplication";
		private const string m_Condition = "Condition";
		private const string m_Action = "Action";

		protected override string PageUrl
		{
			get { return (PagePath + "/BldgCondition.aspx"); }
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// The action lives in state rather than in the component list, so it is cleared here.
			ClearStateValue(m_Action);
		}

		public Result InitView(object key, object applicationKey, string action)
		{
			Result result = Result.Success;
			try
			{
				IBuildingApplication BldgApplication = (IBuildingApplication)NewComponent("Welririx.CDR.Building.BuildingApplication");
				ICondition BldgCond = (ICondition)NewComponent("Welririx.CDR.Building.Condition");
				BldgApplication.BuildingApplicationKey = Converter.CastToInt(applicationKey);
				result = BldgApplication.LoadByKey();
				// Only "Update" loads the condition; any other action leaves a new, empty
				// condition to fill in.
				if (result.IsSuccess && !result.IsNoDataFound && action == "Update")
				{
					BldgCond.ConditionKey = Converter.CastToInt(key);
					result = BldgCond.LoadByKey();
				}
				// A missing application or condition shows a message and opens no window, so
				// nothing is added to the list.
				if (result.IsNoDataFound)
				{
					return OpenMessageBox("Invalid condition or application key");
				}
				CompList.Add(BldgApplication, m_Bldg);
				CompList.Add(BldgCond, m_Condition);
				SaveStateValue(m_Action, action);
				result = OpenWindow(PageUrl, 600, 436);
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}

		public Result OnConditionSave()
		{
			Result result = Result.Success;
			IBuildingApplication BldgApplication = (IBuildingApplication)CompList.GetByID(m_Bldg);
			ICondition BldgCond = (ICondition)CompList.GetByID(m_Condition);
			if (ValidatePageControls() && BldgApplication != null && BldgCond != null)
			{
				// If an approval code is entered set the date/time and approved by fields automatically
				if (BldgCond.ApprovalCode.Code.Trim().Length > 0 && !BldgCond.IsApproved)
				{
					BldgCond.ApprovedBy = CurrentUser.Employee;
					BldgCond.ApprovedDateTime = ServerApplication.GetDateNow();
					// Setting IsApproved means later saves skip this block and keep the first
					// approver and time.
					BldgCond.IsApproved = true;
				}
				// Any action other than "Add" goes to UpdateCondition.
				if ((string)GetStateValue(m_Action) == "Add")
				{
					BldgCond.AppliedBy.EmployeeID = CurrentUser.Employee.EmployeeID;
					BldgCond.AppliedDateTime = ServerApplication.GetDateNow();
					// New conditions are stamped with the current user's employee and the current
					// time, and are marked as not computer generated.
					BldgCond.IsComputerGenerated = false;
					result = BldgApplication.AddCondition(BldgCond);
				}
				else
				{
					result = BldgApplication.UpdateCondition(BldgCond);
				}
				if (result.IsSuccess)
				{
					// Only a successful save closes the view; otherwise the window stays open and
					// the failing result is returned.
					result = CloseView(BldgApplication.BuildingApplicationKey);
				}
			}
			return result;
		}

		public Result OnConditionCancel()
		{
			return CloseView();
		}
	}
}
