/*
 * Changes one status across many building applications. InitView keeps the keys in state under
 * BulkKeys, and SetDefaultValues puts a fresh application and status log in the component list.
 * The save handler checks the code, writes one log text and updates all keys in one call, then
 * closes with "Save".
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using System;
using System.Collections;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Changes the status of several building applications at once, with a status log for each.
	/// </summary>
	public class BldgBulkChangeStateApplet : ChildVisualApplet
	{
		private const string m_APBLDG = "BuildingApplication";

		private const string m_STATLOG = "StatusLog";

		protected override Result SetDefaultValues()
		{
			Result success = Result.Success;
			try
			{
				success = base.SetDefaultValues();
				if (base.CompList != null)
				{
					// Emptied first, so the IDs below refer to the newly made application and
					// status log.
					base.CompList.Clear();
				}
				base.CompList.Add(base.NewComponent("Welririx.CDR.Building.BuildingApplication", base.Context.CurrentUser), m_APBLDG);
				base.CompList.Add(base.NewComponent("Welririx.CDR.Building.StatusLog", base.Context.CurrentUser), m_STATLOG);
			}
			catch (Exception exception)
			{
				base.OpenErrorBox(exception);
			}
			return success;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// BulkKeys lives in state, not in the component list, so it is cleared here alongside
			// the base settings.
			base.ClearStateValue("BulkKeys");
		}

		public Result InitView(int[] bldgApplKeys)
		{
			base.SaveStateValue("BulkKeys", new ArrayList(bldgApplKeys));
			return base.OpenWindow(base.PagePath + "/BldgBldgBulkChangeState.aspx", 800, 400);
		}

		public Result OnBulkChangeStateSave()
		{
			Result success = Result.Success;
			string statusCode = Converter.CastToString(base.GetControlValue("ebApplicationState")).Trim();
			IStatusCode status = (IStatusCode)base.NewComponent("Welririx.CDR.Building.StatusCode");
			status.Code = statusCode;
			// A blank code, a failed lookup and a code that loads nothing all give the same
			// message, and nothing is saved.
			if (statusCode.Length == 0 || !status.LoadByID().IsSuccess || !status.IsLoaded)
			{
				base.SetValidationMessage("ebApplicationState", "Invalid Status Code");
				return success;
			}
			// the status must be one of each application's type, as the status screen checks
			IStatusCodeLinkCollection links = (IStatusCodeLinkCollection)base.NewComponent("Welririx.CDR.Building.StatusCodeLinkCollection");
			links.Load();
			// Every key must match a link between its own application type and this code, and the
			// first key without one stops the save. For keys 5 and 9, if only 5's type links the
			// code, nothing is updated.
			foreach (object key in (ArrayList)base.GetStateValue("BulkKeys"))
			{
				IBuildingApplication application = (IBuildingApplication)base.NewComponent("Welririx.CDR.Building.BuildingApplication");
				application.BuildingApplicationKey = Converter.CastToInt(key);
				application.LoadByKey();
				bool linked = false;
				foreach (IStatusCodeLink link in links)
				{
					linked |= link.BuildingTypeKey.ApplicationTypeKey == application.ApplicationType.ApplicationTypeKey && link.StatusCode.Code == statusCode;
				}
				if (!linked)
				{
					base.SetValidationMessage("ebApplicationState", "Invalid Status Code");
					return success;
				}
			}
			IBuildingApplication buildingApplication = (IBuildingApplication)base.CompList.GetByID(m_APBLDG);
			buildingApplication.BuildingApplicationStatus.Code = statusCode;
			IStatusLog statusLog = (IStatusLog)base.CompList.GetByID(m_STATLOG);
			string reason = Converter.CastToString(base.GetControlValue("ebStateReason")).Trim();
			string comments = Converter.CastToString(base.GetControlValue("HTMLStatusLogComments")).Trim();
			// Reason and comments are joined by ": " only when both are present: "Expired" and "No
			// work" give "Expired: No work", and "Expired" alone gives "Expired".
			statusLog.Comments = reason.Length > 0 && comments.Length > 0 ? reason + ": " + comments : reason + comments;
			success = buildingApplication.UpdateStatusMilestoneForMultipleApplications((ArrayList)base.GetStateValue("BulkKeys"), statusLog, true);
			if (success.IsSuccess)
			{
				success = base.CloseView(true, new object[] { "Save" });
			}
			return success;
		}

		public Result OnBulkChangeStateCancel()
		{
			return base.CloseView();
		}
	}
}
