/*
 * Checks plan copies back in from an applicant through a modal form. InitView collects the
 * application's copies whose status is CheckedOut into a new collection under "PlanCopies" and
 * adds a blank template under "PlanCopy". OnSelectGrid fills the location box from a single
 * selected row. OnSavePlanCopy hands each selected row's key to FindAndUpdateCopy, which writes
 * the form's location, status date and comments onto the matching copy and checks it in.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{
	public class BldgPlanCopyApplicantCheckInApplet: Welririx.UI.Web.ChildVisualApplet
	{
        #region Constants
        private const string PLANCOPIES = "PlanCopies";
        private const string WINDOW_TITLE = "Applicant Check In Plan Copy";
        private const string PLANCOPY = "PlanCopy";
        private const string PLANCOPYMONIKER = "Welririx.CDR.Building.PlanCopy";
        private const string PLANCOPIESMONIKER = "Welririx.CDR.Building.PlanCopyCollection";
        #endregion

        #region Constructors and Destructors

        public BldgPlanCopyApplicantCheckInApplet() : base()
		{
		}

		#endregion

        #region Properties

        protected override string PageUrl
		{
			get
			{
				return PagePath + "/BldgPlanCopyApplicantCheckIn.aspx";
			}
		}

		protected string SessionPopupSource
		{
			get
			{
				return VContext.InstanceId + "_SOURCE";
			}
		}

        #endregion

        #region Methods
        #region Internal Methods

		protected override void CleanUpStateSettings()
		{			
			base.CleanUpStateSettings();
			ClearStateValue(this.SessionPopupSource);			
		}

		#region Default Value and Navigation
		
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			try
			{
				result = base.SetDefaultValues();			
			}
			catch( Exception exp )
			{
				OpenErrorBox(exp);
			}
			return result;
		}

        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            result = base.InitialLoad();
            IPlanCopy tempCopy = (IPlanCopy)CompList.GetByID(PLANCOPY);            
            if (tempCopy != null)
            {
                tempCopy.CurrentLocationDateTime = DateTime.Now;
                // Gives the template current location and status times when the form first loads.
                tempCopy.CopyStatusDateTime = DateTime.Now;
            }
            return result;
        }
		#endregion
		#endregion

		#region Init Method

		public override Result InitView(object bldgApplication)
		{
            Result result = Result.Success;
			try
			{
				IPlanCopy planCopy = (IPlanCopy)this.NewComponent(PLANCOPYMONIKER);
				if (planCopy != null) 
				{
					this.CompList.Add(planCopy, PLANCOPY);
				}
				IPlanCopyCollection planCopies = (IPlanCopyCollection)this.NewComponent(PLANCOPIESMONIKER);
				if (planCopies != null)
				{
					// Copies in any other status are left out, so only checked-out copies appear
					// for check-in.
					foreach (IPlanCopy tempCopy in ((IBuildingApplication)bldgApplication).PlanCopies)
					{
                        CopyStatus cpyStatus = tempCopy.CopyStatus;
                        //Only add Copies with status of "Checked Out"
                        if (cpyStatus == CopyStatus.CheckedOut)
                        {
						planCopies.Add(tempCopy);
                        }
					}
				}
				CompList.Add(planCopies, PLANCOPIES);
				if (result.IsSuccess)
				{
					// The window opens at 720 by 511. An exception, such as a bldgApplication that
					// is not an IBuildingApplication, skips the window and shows an error box
					// instead.
					result = OpenModalWindow(PageUrl, 720, 511, WINDOW_TITLE);
				}
			}
			catch( Exception exp  )
			{
				this.OpenErrorBox(exp);
			}
			return result;
		}

		#endregion

		#region Helper Functions

		/// <summary>
		/// Updates every copy in the collection whose PlanCopyKey equals CopyKey, so a key missing
		/// from the collection changes nothing and returns Success.
		/// </summary>
		private Result FindAndUpdateCopy(int CopyKey)
		{
			Result result = Result.Success;
			IPlanCopyCollection CopyColl = (IPlanCopyCollection)this.CompList.GetByID(PLANCOPIES);
			if (CopyColl != null)
			{
				string oldLocation = NullDefault.StringDefault;
				foreach(IPlanCopy found in CopyColl)
				{
					if (found.PlanCopyKey == CopyKey) 
					{
						oldLocation = found.CurrentLocation.Code;
						found.CurrentLocation.Code = GetControlValue("ebLocation").ToString();
						// The location time changes only when the new location is set and differs
						// from the old one. Moving a copy to a different location code stamps the
						// current time, re-entering the same code keeps the old time, and a blank
						// location resets the time to the null default.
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
						// DateTime.Parse throws on text that is not a date; OnSavePlanCopy catches
						// the exception and shows an error box.
						found.CopyStatusDateTime = DateTime.Parse(GetControlValue("ebStatusDate").ToString());
						found.LogComments = GetControlValue("htmlComments").ToString();
						result += found.CheckInCopy();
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
			GridState selectedState = (GridState) GetControlValue("gPlanCopy");
			if (selectedState != null)
			{
				// Exactly one selected row fills ebLocation from its CurrentLocation cell; no rows
				// or several rows clear the box.
				if (selectedState.SelectedRows.Count == 1)
				{
					this.SetControlValue("ebLocation", selectedState.SelectedRows[0].Cells["CurrentLocation"].Value);
				}
				else
				{
					this.SetControlValue("ebLocation",NullDefault.StringDefault);
				}
			}
			return result;
		}

		public Result OnSavePlanCopy()
		{
			Result result = Result.Success;
			if (ValidatePageControls())
			{
				GridState selectedState = (GridState) GetControlValue("gPlanCopy");
				if (selectedState != null)
				{
					foreach(Welririx.UI.Web.Controls.GridState.GridRow gridRow in selectedState.SelectedRows)
					{
						try
						{
							// Rows whose key parses to 1 or less are skipped. A key that is not a
							// number throws, and the catch shows the error and moves on to the
							// next row.
							int planCopyKey = Int32.Parse(gridRow.Cells["PlanCopyKey"].Value.ToString());
							if (planCopyKey > 1)
							{
								result += FindAndUpdateCopy(planCopyKey);
								// Any result other than Result.Success stops the loop and leaves
								// later rows unchanged. After each successful row, CloseModalView
								// runs and its result replaces result.
								if (result != Result.Success)
								{
									break;
								}
								result = base.CloseModalView();
							}
						}
						catch( Exception exp )
						{
							OpenErrorBox(exp);
						}
					}
				}
			}
			return result;
		}
			
		public Result OnClosePlanCopy()
		{
			Result result = Result.Success;
			result = base.CloseModalView();
			return result;
		}

		#endregion

        #endregion
    }
}
