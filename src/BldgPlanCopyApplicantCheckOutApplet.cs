/*
 * Checks plan copies out to the applicant. InitView gathers the application's copies whose status
 * is checked in or available into a collection under PlanCopies and opens the modal page. The
 * grid's selection fills the location box, and saving applies the typed location, status date and
 * comments to each selected copy before checking it out.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Checks the plan copies that are in (checked in or available) out to the applicant.
	/// </summary>
	public class BldgPlanCopyApplicantCheckOutApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region Constants
		/// <summary>
		/// Component-list id under which InitView stores the copies and FindAndUpdateCopy finds
		/// them again.
		/// </summary>
		private const string PLANCOPIES = "PlanCopies";
		private const string WINDOW_TITLE = "Applicant Check Out Plan Copy";
		private const string PLANCOPIESMONIKER = "Welririx.CDR.Building.PlanCopyCollection";
		#endregion

		#region Properties

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/BldgPlanCopyApplicantCheckOut.aspx";
			}
		}

		#endregion

		#region Init Method

		public override Result InitView(object bldgApplication)
		{
			Result result = Result.Success;
			try
			{
				IPlanCopyCollection planCopies = (IPlanCopyCollection)this.NewComponent(PLANCOPIESMONIKER);
				if (planCopies != null)
				{
					foreach (IPlanCopy tempCopy in ((IBuildingApplication)bldgApplication).PlanCopies)
					{
						//Only add Copies that are in
						if (tempCopy.CopyStatus == CopyStatus.CheckedIn || tempCopy.CopyStatus == CopyStatus.Available)
						{
							planCopies.Add(tempCopy);
						}
					}
				}
				CompList.Add(planCopies, PLANCOPIES);
				result = OpenModalWindow(PageUrl, 720, 511, WINDOW_TITLE);
			}
			catch (Exception exp)
			{
				// An exception is shown in an error box, and the method still returns the result
				// it held, which is Success where the window had not opened.
				this.OpenErrorBox(exp);
			}
			return result;
		}

		#endregion

		#region Helper Functions

		/// <summary>
		/// Updates and checks out the copy of that key in the listed collection; a key not among
		/// them leaves the result Success.
		/// </summary>
		private Result FindAndUpdateCopy(int CopyKey)
		{
			Result result = Result.Success;
			IPlanCopyCollection CopyColl = (IPlanCopyCollection)this.CompList.GetByID(PLANCOPIES);
			if (CopyColl != null)
			{
				foreach (IPlanCopy found in CopyColl)
				{
					if (found.PlanCopyKey == CopyKey)
					{
						string oldLocation = found.CurrentLocation.Code;
						found.CurrentLocation.Code = GetControlValue("ebLocation").ToString();
						// A location counts as given unless it is the string default or a single
						// space. For example, with old location A, typing B stamps now, typing A
						// keeps the old stamp, and a blank clears it.
						if (found.CurrentLocation.Code != NullDefault.StringDefault && found.CurrentLocation.Code.CompareTo(" ") != 0)
						{
							if (!oldLocation.Equals(found.CurrentLocation.Code))
							{
								found.CurrentLocationDateTime = DateTime.Now;
							}
						}
						else
						{
							found.CurrentLocationDateTime = NullDefault.DateTimeDefault;
						}
						// DateTime.Parse throws on a status date it cannot read; the catch in
						// OnSavePlanCopy turns that into an error box.
						found.CopyStatusDateTime = DateTime.Parse(GetControlValue("ebStatusDate").ToString());
						found.LogComments = GetControlValue("htmlComments").ToString();
						result += found.CheckOutToApplicant();
					}
				}
			}
			return result;
		}

		#endregion

		#region Commands

		public Result OnSelectGrid()
		{
			Result result = Result.Success;
			GridState selectedState = (GridState)GetControlValue("gPlanCopy");
			if (selectedState != null)
			{
				// Only a single selection can show one copy's location, so no selection or several
				// clear the box.
				if (selectedState.SelectedRows.Count == 1)
				{
					this.SetControlValue("ebLocation", selectedState.SelectedRows[0].Cells["CurrentLocation"].Value);
				}
				else
				{
					this.SetControlValue("ebLocation", NullDefault.StringDefault);
				}
			}
			return result;
		}

		public Result OnSavePlanCopy()
		{
			Result result = Result.Success;
			if (ValidatePageControls())
			{
				GridState selectedState = (GridState)GetControlValue("gPlanCopy");
				if (selectedState != null && selectedState.SelectedRows.Count > 0)
				{
					try
					{
						foreach (GridState.GridRow gridRow in selectedState.SelectedRows)
						{
							int planCopyKey = Int32.Parse(gridRow.Cells["PlanCopyKey"].Value.ToString());
							// Rows whose key is 1 or less are skipped.
							if (planCopyKey > 1)
							{
								result += FindAndUpdateCopy(planCopyKey);
							}
						}
						// The modal closes only when every copy checked out; otherwise it stays
						// open and returns the combined result.
						if (result == Result.Success)
						{
							result = base.CloseModalView();
						}
					}
					catch (Exception exp)
					{
						OpenErrorBox(exp);
					}
				}
			}
			return result;
		}

		public Result OnClosePlanCopy()
		{
			return base.CloseModalView();
		}

		#endregion
	}
}
