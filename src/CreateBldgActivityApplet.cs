/*
 * Creates one pending inspection or review for an application found by its number. InitView loads
 * the application and opens the page. OnSaveActivity builds a new T through the subclass's
 * Describe and saves it.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Creates an inspection (a review) of the application of the number given, pending, with the description typed in;
	/// closes with the application's key.
	/// </summary>
	public abstract class CreateBldgActivityApplet<T> : ChildVisualApplet where T : BusinessComponent, new()
	{
		private const string m_APPL = "BuildingApplication";

		/// <summary>
		/// Subclasses set the application key, the description and the Pending status on the new
		/// activity.
		/// </summary>
		protected abstract void Describe(T activity, int applicationKey, string description);

		public Result InitView(string applicationNumber)
		{
			IBuildingApplication app = (IBuildingApplication)NewComponent("Welririx.CDR.Building.BuildingApplication");
			app.ApplicationNumber = applicationNumber;
			Result result = app.Load();
			CompList.Add(app, m_APPL);
			// The window opens even where no application of that number loaded; the failure is in
			// the returned result.
			return result + OpenWindow(PagePath + "/CreateBldgActivity.aspx", 500, 300);
		}

		public Result OnSaveActivity()
		{
			string description = Converter.CastToString(GetControlValue("ebDescription"));
			if (description.Length == 0)
			{
				return SetValidationMessage("ebDescription", "Enter the description");
			}
			int applicationKey = ((IBuildingApplication)CompList.GetByID(m_APPL)).BuildingApplicationKey;
			T activity = new T();
			Describe(activity, applicationKey, description);
			Result result = activity.Save();
			// On success the parent's callback gets the application's key, and a failed save keeps
			// the page open; OnCancel returns nothing.
			return result.IsSuccess ? CloseView(applicationKey) : result;
		}

		public Result OnCancel()
		{
			return CloseView();
		}
	}

	public class CreateBldgInspectionApplet : CreateBldgActivityApplet<Inspection>
	{
		protected override void Describe(Inspection activity, int applicationKey, string description)
		{
			activity.BuildingApplicationKey = applicationKey;
			activity.Description = description;
			activity.Status = "Pending";
		}
	}

	public class CreateBldgReviewApplet : CreateBldgActivityApplet<Review>
	{
		protected override void Describe(Review activity, int applicationKey, string description)
		{
			activity.BuildingApplicationKey = applicationKey;
			activity.Description = description;
			activity.Status = "Pending";
		}
	}
}
