/*
 * Records one result for a set of inspections or reviews. InitView loads each activity by key,
 * loads the application of the first one, stores an access path built from that application's
 * type, and opens the page with the condition grid added. OnSaveResult writes the typed result as
 * each activity's status and saves it. Subclasses supply the activity name, how to read its
 * application key and how to set the result.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Records the result of one or several inspections (reviews) of an application: the result typed in becomes the
	/// status of each. The page contains the application's conditions (BldgConditionGridApplet), which reads the right to
	/// work them from BaseAccessPath and AccessType. Closes with true where the result was recorded.
	/// </summary>
	public abstract class BldgRecordResultApplet<T> : ChildVisualApplet where T : BusinessComponent, new()
	{
		private const string m_Activities = "Activities";

		// The activity ("Inspection", "Review"), the application of one, and its result.
		protected abstract string Activity { get; }
		protected abstract int ApplicationKeyOf(T activity);
		protected abstract void SetResult(T activity, string result);

		public string BaseAccessPath { get { return GetStateValue<string>("BaseAccessPath"); } }
		public string AccessType { get { return "RecordResult"; } }

		public Result InitView(int key)
		{
			return InitView(new int[] { key });
		}

		public Result InitView(int[] keys)
		{
			Result result = Result.Success;
			ArrayList activities = new ArrayList();
			foreach (int key in keys)
			{
				T activity = new T();
				activity.PrimaryKey = key;
				result += activity.LoadByKey();
				activities.Add(activity);
			}
			CompList.Add(activities, m_Activities);
			IBuildingApplication app = (IBuildingApplication)NewComponent("Welririx.CDR.Building.BuildingApplication");
			// The keys must hold at least one activity, because the application and the access
			// path come from the first one only.
			app.BuildingApplicationKey = ApplicationKeyOf((T)activities[0]);
			result += app.LoadByKey();
			// For example, type Residential with Inspection gives CDR/Building/Application
			// Types/Residential/Inspection/Record Inspection Results/.
			SaveStateValue("BaseAccessPath", "CDR/Building/Application Types/" + app.ApplicationType.ApplicationType + "/" + Activity + "/Record " + Activity + " Results/");
			result += OpenWindow(PagePath + "/BldgRecordResult.aspx", 600, 500);
			// This runs after the window opens because AddChildAppletEx looks up uccConditionGrid
			// on the open page; with no page, the child shows nothing.
			return result + AddChildAppletEx(null, "Welririx.CDR.Building.BldgConditionGridApplet", "uccConditionGrid", "", app.BuildingApplicationKey);
		}

		public Result OnSaveResult()
		{
			string value = Converter.CastToString(GetControlValue("ebResult"));
			if (value.Length == 0)
			{
				return SetValidationMessage("ebResult", "Enter the result");
			}
			Result result = Result.Success;
			foreach (T activity in (ArrayList)CompList.GetByID(m_Activities))
			{
				SetResult(activity, value);
				// Every activity is saved even after one fails, so some may be saved while the
				// window stays open with the combined result.
				result += activity.Save();
			}
			return result.IsSuccess ? CloseView(true) : result;
		}

		public Result OnCancel()
		{
			return CloseView(false);
		}
	}

	public class BldgInspectionRecordResultApplet : BldgRecordResultApplet<Inspection>
	{
		protected override string Activity { get { return "Inspection"; } }
		protected override int ApplicationKeyOf(Inspection activity) { return activity.BuildingApplicationKey; }
		protected override void SetResult(Inspection activity, string result) { activity.Status = result; }
	}

	/// <summary>
	/// The group applets add nothing of their own; they give the platform, which creates applets by
	/// class name, another name for the same behaviour.
	/// </summary>
	public class BldgInspectionRecordResultGroupApplet : BldgInspectionRecordResultApplet { }

	public class BldgReviewRecordResultApplet : BldgRecordResultApplet<Review>
	{
		protected override string Activity { get { return "Review"; } }
		protected override int ApplicationKeyOf(Review activity) { return activity.BuildingApplicationKey; }
		protected override void SetResult(Review activity, string result) { activity.Status = result; }
	}

	public class BldgReviewRecordResultGroupApplet : BldgReviewRecordResultApplet { }
}
