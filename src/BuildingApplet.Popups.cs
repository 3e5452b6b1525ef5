/*
 * Handles the building applet's lookup popups and the checks run when a project, model project,
 * planning number or job estimate name is entered. Each popup opener stores the ID of the control
 * that raised the event in the session under SessionPopupSource and opens a child applet with a
 * close callback. That callback reads and removes the stored ID, writes the picked value back into
 * that control and, in most cases, queues a focus command for it. Project number checks load the
 * named project, refuse expired ones, link it to the building application and, when the
 * application has no site yet, take over the project's address, parcel or property.
 */
#region Namespaces

using System;
using Welririx.Core;
using Welririx.CDR;
using Welririx.CDR.Building;
using Welririx.Property;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

// Extra NAMESPACES
using Welririx.CDR.Project;
using Welririx.CDR.Planning;

#endregion

namespace Welririx.CDR.Building
{
	public partial class BuildingApplet : Welririx.CDR.CDRStartApplicationAppletBase, Welririx.CDR.ILocationBasedStartProcess
	{
        /// <summary>
        /// Reacts to an edit of the estimate name box by matching the typed name against the loaded
        /// estimated valuations and copying the match into the building application. The state
        /// values EstimationKey, EstimationName and ValuationCopied record the outcome. The method
        /// always returns Success; problems show only as a validation message on the box.
        /// </summary>
        public Result OnEstimationChange()
        {
            Result lnResult = Result.Success;
            // The lookup is skipped while the stored popup source contains ebEstimateName. A
            // missing session entry lets it run.
            if ((VContext.Session[SessionPopupSource] == null) || (!VContext.Session[SessionPopupSource].ToString().Contains("ebEstimateName")))
            {
                // Both values are converted with ToString, so neither the saved state nor the
                // control value may be null here.
                String lsCurrEstimateName = GetStateValue("EstimationName").ToString(),
                       lsNewEstimateName = GetControlValueContaining("ebEstimateName").ToString();
                // This comparison is ordinal and case-sensitive. Retyping the same name does
                // nothing, so an earlier copy is kept.
                if (lsNewEstimateName != lsCurrEstimateName)
                {
                    // The collection is built by type name through the server application. A null
                    // result skips everything below.
                    IEstimatedValuationCollection lcEstimates = (IEstimatedValuationCollection)ServerApplication.NewComponent("Welririx.CDR.Building.EstimatedValuationCollection", null, CurrentUser);
                    if (lcEstimates != null)
                    {
                        bool lbEstimateFound = false;
                        IBuildingApplication buildingApplication = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
                        // Details are cleared before the search, so a name that matches nothing
                        // never leaves the previous estimate's details in place.
                        buildingApplication.ClearEstimatedValuation();
                        lcEstimates.Load();
                        foreach (IEstimatedValuation lcEstimate in lcEstimates)
                        {
                            // CompareTo is culture-sensitive, unlike the != check above. The first
                            // matching name wins and the loop stops.
                            if (lcEstimate.Name.CompareTo(lsNewEstimateName) == 0)  //  Estimate ID
                            {
                                SaveStateValue("EstimationKey", lcEstimate.EstimatedValuationKey);
                                SaveStateValue("EstimationName", lcEstimate.Name);
                                // The matching estimate writes its details into the building
                                // application, and ValuationCopied true marks that this happened.
                                lcEstimate.CopyEstimatedValuationDetails(buildingApplication);
                                SaveStateValue("ValuationCopied", true);
                                lbEstimateFound = true;
                                break;
                            }
                        } // foreach
                        // With no match the application name is blanked too. The typed name is
                        // still saved in state, so the same text will not trigger another lookup.
                        if (!lbEstimateFound)
                        {
                            buildingApplication.ClearEstimatedValuation();
                            buildingApplication.ApplicationName = "";
                            SaveStateValue("EstimationKey", 1);
                            SaveStateValue("EstimationName", lsNewEstimateName);
                            SaveStateValue("ValuationCopied", false);
                            // Empty text or a single space is treated as clearing the field and
                            // gets no message. Any other unmatched name, for example a typo, is
                            // flagged.
                            if (lsNewEstimateName.Length > 0 && lsNewEstimateName.CompareTo(" ") != 0)
                            {
                                String lsErrorString = "";
                                // The message comes from the localized string InvldJobEstName,
                                // with an English fallback when no entry exists.
                                Result loResult = this.LoadLocalString(ref lsErrorString, "InvldJobEstName");
                                if (loResult.IsNoDataFound)
                                    lsErrorString = "Invalid Job Estimation Name";
                                SetValidationMessage(GetDecoratedName("ebEstimateName"), lsErrorString);
                            }
                        }  // if (!lbEstimateFound)
                    }  // if (lcEstimates != null)
                } // if (lsNewEstimateName != lsCurrEstimateName)
            } // if ((VContext.Session[SessionPopupSource] == null) || (!VContext.Session[SessionPopupSource].ToString().Contains("ebEstimateName")))
            return (Result.Success);
        } // Result OnEstimationChange()

		/// <summary>
		/// Opens the project applications picker for the model project field. The source control ID
		/// is saved first because the close callback reads its target from the session. The
		/// control's current text is passed as an argument; the third argument is true here, while
		/// OnProjectPopup passes false.
		/// </summary>
		public Result OnModelProjectPopup()
		{
			Result loResult = Result.Success;
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			loResult = CallChildApplet("Welririx.CDR.Project.ProjApplicationsPopupApplet", 
									   new EventDelegate(ModelProjectPopupClosed), 
									 	new object[] { true, (string)GetControlValue(VContext.SourceID), true, false });
			return loResult;
		}  // OnModelProjectPopup()

		/// <summary>
		/// Close callback for the model project picker. Only a GridState first argument is handled;
		/// anything else leaves the session entry and the controls as they were.
		/// </summary>
		public Result ModelProjectPopupClosed(params object[] info)
		{
			Result loResult = Result.Success;
			if ((info != null) && (info.Length > 0) && (info[0] is GridState))
			{
				string lsPopupSource = (string)VContext.Session[SessionPopupSource];
				// The source is removed as soon as it is read, so a later popup starts without a
				// stale target.
				VContext.Session.Remove(SessionPopupSource);
				GridState popInfo = info[0] as GridState;
				if (popInfo != null && popInfo.SelectedRows.Count > 0)
				{
					IBuildingApplication buildingApplication = (IBuildingApplication)CompList.GetByID("BuildingApplication");
					// Every selected row is visited, and each cell bound to
					// ProjectApplication.ApplicationNumber overwrites the control. With several
					// rows selected, the last one wins.
					foreach (GridState.GridRow row in popInfo.SelectedRows)
					{
						foreach (GridState.GridCell cell in row.Cells)
						{
							// Bind is compared with == here, which tolerates a null binding.
							if (cell.Column.ID != null && cell.Column.Bind == "ProjectApplication.ApplicationNumber")
							{
								SetControlValue(lsPopupSource, cell.Value.ToString());
								string lsProj = cell.Value.ToString();
							}
						}
					}
					// The chosen model project is loaded once, after all rows are written, and
					// only when at least one row was selected.
					loResult = LoadModelProject();
				}  // if (popInfo != null && popInfo.SelectedRows.Count > 0)
			}
			return loResult;
		}

		/// <summary>
		/// Opens the same project picker as OnModelProjectPopup but routes the result to
		/// ProjectPopupClosed, with false as the third argument.
		/// </summary>
		public Result OnProjectPopup()
		{
            Result loResult = Result.Success;
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            loResult = CallChildApplet("Welririx.CDR.Project.ProjApplicationsPopupApplet",
                                       new EventDelegate(ProjectPopupClosed),
                                        new object[] { true, (string)GetControlValue(VContext.SourceID), false, false });
            return loResult;
        }  // Result OnProjectPopup()

        /// <summary>
        /// Opens the filter code picker for the work type. It is seeded with the GenCDRBuilding
        /// group and the current application type and work type texts, and the picked code returns
        /// through OnFilterCodePopupClosed.
        /// </summary>
        public Result OnWorkTypePopup()
        {
            Result loResult = Result.Success;
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            loResult = CallChildApplet("Welririx.CDR.Building.BldgFilterCodePopupApplet",
									   new EventDelegate(OnFilterCodePopupClosed), 
									 	new object[] { CDRFilterCodeGroupType.GenCDRBuilding, GetControlValue(GetDecoratedName("APTypeEditBox")), GetControlValue(GetDecoratedName("WorkTypeEditBox")) });
			return (loResult);
		}

        /// <summary>
        /// Chooses the arguments for the occupancy type picker from which boxes are filled. With
        /// application type and work type both non-blank, those two texts lead instead of a group
        /// type. With only work type filled, it passes GenCDSub and the work type. Otherwise it
        /// passes GenBreakdownCode and the application type, even when that is blank. The current
        /// occupancy text always comes last.
        /// </summary>
        public Result OnOccupancyTypePopup()
        {
            Result loResult = Result.Success;
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // Trim makes text of only spaces count as empty.
            if(((string)GetControlValue(GetDecoratedName("APTypeEditBox"))).Trim() != "" && ((string)GetControlValue(GetDecoratedName("WorkTypeEditBox"))).Trim() != "")
            {                         
                loResult = CallChildApplet("Welririx.CDR.Building.BldgFilterCodePopupApplet",
									   new EventDelegate(OnFilterCodePopupClosed), 
									 	new object[] { GetControlValue(GetDecoratedName("APTypeEditBox")), GetControlValue(GetDecoratedName("WorkTypeEditBox")), GetControlValue(GetDecoratedName("OccupancyTypeEditBox")) });
            }
            else
            {
                if (((string)GetControlValue(GetDecoratedName("WorkTypeEditBox"))).Trim() != "")
                     loResult = CallChildApplet("Welririx.CDR.Building.BldgFilterCodePopupApplet",
									   new EventDelegate(OnFilterCodePopupClosed), 
									 	new object[] { CDRFilterCodeGroupType.GenCDSub, GetControlValue(GetDecoratedName("WorkTypeEditBox")), GetControlValue(GetDecoratedName("OccupancyTypeEditBox")) });
                else
                    loResult = CallChildApplet("Welririx.CDR.Building.BldgFilterCodePopupApplet",
									   new EventDelegate(OnFilterCodePopupClosed), 
									 	new object[] { CDRFilterCodeGroupType.GenBreakdownCode, GetControlValue(GetDecoratedName("APTypeEditBox")), GetControlValue(GetDecoratedName("OccupancyTypeEditBox")) });
            }

           
            return (loResult);
        }

        /// <summary>
        /// Shared close callback for the work type and occupancy type pickers. Any non-empty
        /// argument list is accepted. The text of its first element goes into the control whose ID
        /// the opener stored, and focus moves back there.
        /// </summary>
        public Result OnFilterCodePopupClosed(params object[] info)
		{
			Result loResult = Result.Success;

            if ((info != null) && (info.Length > 0))
            {
                string lsPopupSource = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);

                SetControlValue(lsPopupSource, info[0].ToString());
                loResult = Page.AddCommand(new CmdSetFocus(lsPopupSource));
            }
			return (loResult);
		}


		/// <summary>
		/// Close callback for the project picker. Unlike ModelProjectPopupClosed, it stops at the
		/// first cell bound to ProjectApplication.ApplicationNumber, so only the first selected row
		/// counts. It does not load or validate the project here.
		/// </summary>
		public Result ProjectPopupClosed(params object[] info)
		{
			Result loResult = Result.Success;		
			if ((info != null) && (info.Length > 0) && (info[0] is GridState))
			{
				string lsPopupSource = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
	  			
				GridState popInfo = info[0] as GridState;
				if (popInfo != null && popInfo.SelectedRows.Count > 0)
				{		
					foreach (GridState.GridRow row in popInfo.SelectedRows)
					{						
						foreach (GridState.GridCell cell in row.Cells)
						{
							if (cell.Column.ID != null && cell.Column.Bind.CompareTo("ProjectApplication.ApplicationNumber") == 0)
							{
								SetControlValue(lsPopupSource, cell.Value.ToString());
                                // Focus goes back to the source box. The returned Result is the
                                // outcome of AddCommand, while all other paths return Success.
                                loResult = Page.AddCommand(new CmdSetFocus(lsPopupSource));
								return loResult;								
							}
						}
					}
				}
			}
			return Result.Success;		
		}  // Result ProjectPopupClosed(params object[] info)

		/// <summary>
		/// Validate event for ebProjNumber: runs CheckProjectNumber in validating mode, so expired
		/// or unknown numbers raise messages and may return NoDataFound.
		/// </summary>
		public Result OnProjectNumberValidate()
		{
			Result	  loResult = Result.Success;
			loResult = CheckProjectNumber(true);
			return (loResult);
		} // OnProjectNumberValidate()


		/// <summary>
		/// Change event for ebProjNumber: runs the same check without messages for expired or
		/// unknown numbers. A found, unexpired project is still linked.
		/// </summary>
		public Result OnProjectNumberChange()
		{
			Result	  loResult = Result.Success;
			loResult = CheckProjectNumber(false);
			return (loResult);
		} // OnProjectNumberChange()

		/// <summary>
		/// Checks the number in ebProjNumber and, when it names an unexpired project, links that
		/// project to the building application. With lbValidate false, no expired or invalid
		/// message is set, but linking and site copying happen in both modes. Any exception is
		/// shown through OpenErrorBox, and the Result so far is returned.
		/// </summary>
		private Result CheckProjectNumber(bool lbValidate)
		{
			Result		  loResult = Result.Success,
						  loQryResult;
			IBuildingApplication buildingApplication = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            // Set when the project has expired. In that case the project is not linked, whatever
            // lbValidate is.
            bool lbProjectFound = false;
			if (loResult.IsSuccess)
			{
				try
				{
					IProjectApplication lcProj = (IProjectApplication)NewComponent("Welririx.CDR.Project.ProjectApplication", this.CurrentUser);
					lcProj.ApplicationNumber = (string)GetControlValue("ebProjNumber");

					// Null, empty or a single space counts as no number, and the else branch below
					// clears any linked projects.
					if (lcProj.ApplicationNumber != null && lcProj.ApplicationNumber.Length > 0 && lcProj.ApplicationNumber.CompareTo(" ") != 0)
					{
						// A CheckInDatabase code of 2005 sends the flow to the invalid number
						// branch. Any other code goes on to a full load.
						loQryResult = lcProj.CheckInDatabase();
						if (loQryResult.Code != 2005)
						{
                            loResult = lcProj.LoadByID();
							// A successful Result carrying the NoDataFound code means no such
							// project. The else-if below handles that case: it sets a message only
							// when validating and leaves loResult as LoadByID returned it.
							if (loResult.IsSuccess && loResult.Code != Result.NoDataFound.Code)
							{
                                DateTime ldToday = DateTime.Now;
                                // DateTime.Parse of this text gives the default DateTime date, so
                                // an expiry equal to that date is treated as no expiry.
                                DateTime ldNullDate = DateTime.Parse("01/01/0001");
                                if (lcProj.ExpireDateTime.Date != ldNullDate.Date)
                                {
                                    // Expiry is inclusive, so a project expiring today already
                                    // counts as expired. For example, with expiry on day 10 and
                                    // today also day 10, 10 >= 10 and the project is rejected.
                                    if (ldToday.Date >= lcProj.ExpireDateTime.Date)
                                    {
                                        lbProjectFound = true;
                                        if (lbValidate)
                                        {
                                            string lsErrorString = "";
                                            Result loResult2 = this.LoadLocalString(ref lsErrorString, "ExpiredProject");
                                            if (loResult2.IsNoDataFound)
                                                lsErrorString = "Expired project application";
                                            SetValidationMessage("ebProjNumber", lsErrorString);
                                            loResult = Result.NoDataFound;
                                        }
                                    }
                                }
                                if (!lbProjectFound)
                                {
                                    if (buildingApplication != null)
                                    {
                                        // Any previously linked projects are removed first, so the
                                        // application holds just this one link.
                                        buildingApplication.AssociatedProjectApplications.Clear();   //	Safety
                                        IProjectBuildingApplication loProjBldg = (IProjectBuildingApplication)NewComponent("Welririx.CDR.Project.ProjectBuildingApplication");
                                        if (loProjBldg != null)
                                        {
                                            loProjBldg.ProjectApplication.ProjectApplicationKey = lcProj.ProjectApplicationKey;
                                            buildingApplication.AssociatedProjectApplications.Add(loProjBldg);
                                        }
                                        // Site data is copied only when the address, parcel and
                                        // property keys are all at most 1; any larger key keeps
                                        // the application's current site. The project's site is
                                        // then taken in the priority order address, parcel,
                                        // property.
                                        if (((buildingApplication.Address.AddressKey <= 1) &&
                                            (buildingApplication.Parcel.ParcelKey <= 1)) &&
                                            (buildingApplication.Property.PropertyKey <= 1))
                                        {
                                            if (lcProj.Address.AddressKey > 1)
                                            {
                                                // PrimarySite records which site kind was adopted,
                                                // and the other two kinds are cleared so only one
                                                // remains.
                                                PrimarySite = "address";
                                                buildingApplication.Address.AddressKey = lcProj.Address.AddressKey;
                                                loResult = buildingApplication.Address.LoadByKey();
                                                buildingApplication.Parcel.Clear();
                                                buildingApplication.Property.Clear();
                                                if (loResult.IsSuccess)
                                                {
                                                    // The address path also fills linked locations and
                                                    // reloads the site grids, each step only if the
                                                    // previous one succeeded.
                                                    loResult = FillLinkedLocation(ApplicationSiteOption.AddressKey, lcProj.Address.AddressKey);
                                                    if (loResult.IsSuccess)
                                                    {
                                                        loResult = LoadSitesGrids();
                                                    }
                                                }
                                            }
                                            else if (lcProj.Parcel.ParcelKey > 1)
                                            {
                                                // The parcel path loads the parcel but, unlike the
                                                // other two paths, does not fill linked locations or
                                                // reload the grids.
                                                PrimarySite = "parcel";
                                                buildingApplication.Parcel.ParcelKey = lcProj.Parcel.ParcelKey;
                                                loResult = buildingApplication.Parcel.LoadByKey();
                                                buildingApplication.Address.Clear();
                                                buildingApplication.Property.Clear();
                                            }
                                            else if (lcProj.Property.PropertyKey > 1)
                                            {
                                                PrimarySite = "property";
                                                buildingApplication.Property.PropertyKey = lcProj.Property.PropertyKey;
                                                loResult = buildingApplication.Property.LoadByKey();
                                                buildingApplication.Address.Clear();
                                                buildingApplication.Parcel.Clear();
                                                if (loResult.IsSuccess)
                                                {
                                                    loResult = FillLinkedLocation(ApplicationSiteOption.PropertyKey, lcProj.Property.PropertyKey);
                                                    if (loResult.IsSuccess)
                                                    {
                                                        loResult = LoadSitesGrids();
                                                    }
                                                }
                                            }
                                        }  // if (((buildingApplication.Address.AddressKey <= 1) &&
                                    }
                                }
                            } else if (loResult.IsSuccess && loResult.Code == Result.NoDataFound.Code)
                                if (lbValidate)
                                    SetValidationMessage(GetDecoratedName("ebProjNumber"), "Invalid Project Number");
				        }
						else
						{
							if (lbValidate)
							{
								// When the database check fails in validate mode, the number is
								// marked invalid and NoDataFound is returned. On change, nothing
								// is reported.
								SetValidationMessage(GetDecoratedName("ebProjNumber"), "Invalid Project Number");
								loResult = Result.NoDataFound;
							}
						}
					} else {
						buildingApplication.AssociatedProjectApplications.Clear();
                    }
                    // After a successful check, SetSingleControlValidationMessage is called for
                    // the project box and its Result is added to loResult with +=.
                    if (loResult.IsSuccess)
                        loResult += SetSingleControlValidationMessage(GetDecoratedName("ebProjNumber"));
				}
				catch (Exception leErr)
				{
					OpenErrorBox(leErr);
				}
			}
			return (loResult);
		} // Result CheckProjectNumber()

		/// <summary>
		/// Validates ebModelProject against the building application's ModelHomeProject, which is
		/// loaded in place using the typed number. A project is accepted only if it exists, has not
		/// expired and has at least one project model; otherwise a localized message is set on the
		/// box. A null value does nothing and returns Success.
		/// </summary>
		private Result OnModelProjectNumberValidate()
		{
			Result		  loResult = Result.Success;
			IBuildingApplication buildingApplication = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
			if (loResult.IsSuccess)
			{
				try
				{
					if (GetControlValue("ebModelProject") != null)
					{
						// The typed number is written into the application's own ModelHomeProject
						// before checking, so it stays there even when validation fails.
						buildingApplication.ModelHomeProject.ApplicationNumber = GetControlValue("ebModelProject").ToString();
						if (buildingApplication.ModelHomeProject.ApplicationNumber != null
						&& buildingApplication.ModelHomeProject.ApplicationNumber.Length > 0 && buildingApplication.ModelHomeProject.ApplicationNumber.CompareTo(" ") != 0)
						{
							Result loQryResult = buildingApplication.ModelHomeProject.CheckInDatabase();
							if (loQryResult.Code != 2005)
							{
								loResult = buildingApplication.ModelHomeProject.LoadByID();
								if (loResult.IsSuccess && !loResult.IsNoDataFound)
								{
                                   DateTime ldToday = DateTime.Now;
                                   DateTime ldNullDate = DateTime.Parse("01/01/0001");
                                    if (buildingApplication.ModelHomeProject.ExpireDateTime.Date != ldNullDate.Date)
                                    {
                                       if (ldToday.Date >= buildingApplication.ModelHomeProject.ExpireDateTime.Date)
                                       {
                                            string lsErrorString = "";
                                            Result loResult2 = this.LoadLocalString(ref lsErrorString, "ExpiredProject");
                                            if (loResult2.IsNoDataFound)
                                                lsErrorString = "Expired Project Application";
									        SetValidationMessage("ebModelProject", lsErrorString);
									        loResult = Result.NoDataFound;
                                            // Returns at once for an expired model project,
                                            // skipping the project model check.
                                            return (loResult);
                                       }
                                   }
                                    // Loads the project models whose ProjectApplication is this
                                    // project's key. A load that succeeds with no data means the
                                    // project has no models, and it is rejected.
                                    IProjectModelCollection loModel = (IProjectModelCollection)NewComponent("Welririx.CDR.Project.ProjectModelCollection", this.CurrentUser);
                                    if (loModel != null)
                                    {
                                        Result lbQryResult = Result.Success;
                                        String lsApplicationNumber = buildingApplication.ModelHomeProject.Application.
                                                                    ApplicationNumber;
                                        loModel.ProjectApplication = buildingApplication.ModelHomeProject.ProjectApplicationKey;
                                        lbQryResult = loModel.Load();
                                        if (lbQryResult.IsSuccess && lbQryResult.IsNoDataFound)
                                        {
                                            string lsErrorString = "";
                                            Result loResult2 = this.LoadLocalString(ref lsErrorString, "InvalidModelProject");
                                            if (loResult2.IsNoDataFound)
                                                lsErrorString = "Invalid Model Project Application";
                                            SetValidationMessage("ebModelProject", lsErrorString);

                                            // The load Result, which carries NoDataFound, becomes
                                            // the method's result.
                                            loResult = lbQryResult;
                                        }
                                    }
                                } else if (loResult.IsSuccess && loResult.Code == Result.NoDataFound.Code)
                                {
                                    // A load that finds nothing is reported as an invalid number.
                                    // Here loResult stays as LoadByID returned it, unlike the 2005
                                    // branch below, which sets NoDataFound.
                                    string lsErrorString = "";
                                    Result loResult2 = this.LoadLocalString(ref lsErrorString, "InvalidProjectNo");
                                    if (loResult2.IsNoDataFound)
                                        lsErrorString = "Invalid Project Number";
                                    SetValidationMessage(GetDecoratedName("ebModelProject"), lsErrorString);
                                }
                            }
							else
							{
								string lsErrorString = "";
								Result loResult2 = this.LoadLocalString(ref lsErrorString, "InvalidProjectNo");
								if (loResult2.IsNoDataFound)
									lsErrorString = "Invalid Project Number";
								SetValidationMessage(GetDecoratedName("ebModelProject"), lsErrorString);
								loResult = Result.NoDataFound;
							}
						}
					}
				} catch (Exception leErr)
				{
					OpenErrorBox(leErr);
				}
			}
			return (loResult);
		} // Result OnModelProjectNumberValidate()

		/// <summary>
		/// Opens the planning applications picker for the control that raised the event, passing
		/// its current text. The selection comes back through PlanningPopupClosed.
		/// </summary>
		public Result OnPlanningPopup()
		{
			Result loResult = Result.Success;
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			loResult = CallChildApplet("Welririx.CDR.Planning.PlanApplicationsPopupApplet", 
									   new EventDelegate(PlanningPopupClosed), 
									 	new object[] { true, (string)GetControlValue(VContext.SourceID), false } );
			return (loResult);
		}

		/// <summary>
		/// Close callback for the planning picker. It writes the first cell bound to
		/// PlanningApplication.ApplicationNumber among the selected rows into the stored source
		/// control and sets focus there. With no selection, the control is left unchanged.
		/// </summary>
		public Result PlanningPopupClosed(params object[] info)
		{
			Result loResult = Result.Success;		
			if ((info != null) && (info.Length > 0) && (info[0] is GridState))
			{
				string lsPopupSource = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
	  			
				GridState popInfo = info[0] as GridState;
				if (popInfo != null && popInfo.SelectedRows.Count > 0)
				{
					
					foreach (GridState.GridRow row in popInfo.SelectedRows)
					{						
						foreach (GridState.GridCell cell in row.Cells)
						{
							if (cell.Column.ID != null && cell.Column.Bind.CompareTo("PlanningApplication.ApplicationNumber") == 0)
							{
								SetControlValue(lsPopupSource, cell.Value.ToString());
                                loResult = Page.AddCommand(new CmdSetFocus(lsPopupSource));
								return loResult;								
							}
						}
					}
				}
			}
			return Result.Success;		
		}  // Result PlanningPopupClosed(params object[] info)

		/// <summary>
		/// Validate event for the planning number: calls CheckPlanningNumber with true.
		/// </summary>
		public Result OnPlanningNumberValidate()
		{
			Result	  loResult = Result.Success;
			loResult = CheckPlanningNumber(true);
			return (loResult);
		} // OnPlanningNumberValidate()


		/// <summary>
		/// Change event for the planning number: the same call with false, so no validating pass is
		/// requested.
		/// </summary>
		public Result OnPlanningNumberChange()
		{
			Result	  loResult = Result.Success;
			loResult = CheckPlanningNumber(false);
			return (loResult);
		} // OnPlanningNumberChange()
	}
}
