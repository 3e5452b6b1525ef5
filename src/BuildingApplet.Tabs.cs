/*
 * Validation, tab swapping and tab selection for the building start-application applet. Most
 * methods fetch the building application from CompList under m_CDRBUILDING and work on it in
 * place. The application type is checked against a freshly loaded ApplicationType record for
 * existence, expiry and start access, and the result drives the Save button and the validation
 * messages. Swap rules load a user control into the shared tpApplInfo tab area. Tab-selection
 * handlers save the current tab name and use the TabPageState object kept in state, so each tab's
 * setup runs only the first time it is selected.
 */
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.CDR.Building;
using ServerApplication = Welririx.Core.ServerApplication;



namespace Welririx.CDR.Building
{ 
	public partial class BuildingApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
	{
		#region ValidatePageControls
		/// <summary>
		/// Combines the base validation with the application-type, access, filter-code and
		/// plan/page count checks. It returns false if the base validation failed, and otherwise
		/// whether every check here passed. Messages on edit boxes and the Save button state are
		/// set as side effects even when the base result is false, because that result is only
		/// consulted at the end.
		/// </summary>
		protected bool ValidatePageControls()
		{
			bool  bRetVal = base.ValidatePageControls();
			Result res = Result.Success;
			bool bIsValid = true;



            // If the building application is not in the component list, none of the checks below
            // run and the result depends only on the base validation.
            IBuildingApplication bldgAppl = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING) as IBuildingApplication;
			if (bldgAppl != null)
			{
				// A separate ApplicationType component is loaded by the entered code, so the
				// expiry date and key come from the stored record rather than from the
				// application's own copy of the type.
				IApplicationType apType = (IApplicationType)ServerApplication.NewComponent("Welririx.CDR.Building.ApplicationType", null, this.CurrentUser) as IApplicationType;
				if (apType != null)
                {
					apType.ApplicationType = bldgAppl.ApplicationType.ApplicationType;
					res += apType.LoadByID();
					if (res.IsSuccess)
					{
						if (res.IsNoDataFound == false)
						{
							DateTime expireDate = apType.ExpireDate;
							DateTime curDtTime = DateTime.Now;
							// Only the date parts are compared, so a type that expires today
							// already counts as expired. An empty expire date never expires.
							if ((Component.IsEmptyValue(expireDate.Date) == false) && (curDtTime.Date >= expireDate.Date))
							{
								string sErrorMsg = "Expired Application Type";
								this.SetValidationMessage(this.GetDecoratedName("APTypeEditBox"), sErrorMsg);
								bIsValid = false;
							}
							else
							{
								// The path segments match the permission string built in
								// GetAPTypeValidationFlags. The application's own type is reloaded
								// only when this access check passes.
								if (this.CurrentUser.HasAccess(new string[] {  "CDR",
																		"Building",
																		"Application Types",
																		bldgAppl.ApplicationType.ApplicationType,
																		"Application",
																		"Start Application",
																		"Start Application"}))
								{
									res += bldgAppl.ApplicationType.LoadByID();
								}
								else
								{
									string sErrorMsg = "";
									res += this.LoadLocalString(ref sErrorMsg, "NoAccessAPType");
									if (res.IsSuccess)
									{
										res += this.SetValidationMessage(this.GetDecoratedName("APTypeEditBox"), sErrorMsg);
									}
									bIsValid = false;
								}
							}
						}
						// Save is enabled only when the type record loaded with a key above 1 and
						// no type or access check failed. At this point bIsValid reflects only
						// those checks, not the field checks below.
						if ((apType.IsLoaded == true) && (apType.ApplicationTypeKey > 1) && (bIsValid != false))
						{					
							res += this.Page.AddCommand(new CmdSetActionButtonAttribute("btnSave", true, "enabled", "true"));
						}
						else
						{
							res += this.Page.AddCommand(new CmdSetActionButtonAttribute("btnSave", true, "enabled", "false"));
						}
					}
					else
                    {
						throw new Exception(res.Description);
					}
				}

				// Field checks run on a full validation, when ValidationType is neither "Tab" nor
				// "TypeChange". They also run on a tab validation while the saved current tab is
				// the job description tab. A type change always skips them.
				if ((ValidationType != "Tab" && ValidationType != "TypeChange") || ((string)GetStateValue(m_CurrentTab) == "tpgApplJobDescription" && ValidationType != "TypeChange"))
				{
					//WorkType with ApplicationType Filtercode check.
					if (bldgAppl.WorkType.Code.Trim() != "")
					{
						if (CDRUtils.ValidateFilterCode(CDRProductFamily.Building, CDRFilterCodeGroupType.ApplTypeWorkType, bldgAppl.ApplicationType.ApplicationType, bldgAppl.WorkType.Code, this.CurrentUser) == false)
						{
							string sErrorMsg = "Invalid Work Type";
							this.SetValidationMessage(this.GetDecoratedName("WorkTypeEditBox"), sErrorMsg);
							bIsValid = false;
						}
					}

					// The occupancy type is validated against whichever codes are present. With
					// both work type and application type, one three-way check is used. With only
					// a work type, the work type and occupancy pair is checked. Without a work
					// type, the application type and occupancy pair is checked, even if the
					// application type is blank.
					if (bldgAppl.OccupancyType.Code.Trim() != "")
					{
						if (bldgAppl.WorkType.Code.Trim() != "")
						{
							if (bldgAppl.ApplicationType.ApplicationType.Trim() != "")
							{
								if (CDRUtils.ValidateAppTypeWorkTypeOccTypeFilterCode(CDRProductFamily.Building, bldgAppl.ApplicationType.ApplicationType, bldgAppl.WorkType.Code, bldgAppl.OccupancyType.Code, this.CurrentUser) == false)
								{
									string sErrorMsg = "Invalid Occupancy Type";
									this.SetValidationMessage(this.GetDecoratedName("OccupancyTypeEditBox"), sErrorMsg);
									bIsValid = false;
								}
							}
							else
							{
								if (CDRUtils.ValidateFilterCode(CDRProductFamily.Building, CDRFilterCodeGroupType.WorkTypeOccType, bldgAppl.WorkType.Code, bldgAppl.OccupancyType.Code, this.CurrentUser) == false)
								{
									string sErrorMsg = "Invalid Occupancy Type";
									this.SetValidationMessage(this.GetDecoratedName("OccupancyTypeEditBox"), sErrorMsg);
									bIsValid = false;
								}
							}
						}
						else
						{
							if (CDRUtils.ValidateFilterCode(CDRProductFamily.Building, CDRFilterCodeGroupType.ApplTypeOccType, bldgAppl.ApplicationType.ApplicationType, bldgAppl.OccupancyType.Code, this.CurrentUser) == false)
							{
								string sErrorMsg = "Invalid Occupancy Type";
								this.SetValidationMessage(this.GetDecoratedName("OccupancyTypeEditBox"), sErrorMsg);
								bIsValid = false;
							}
						}
					}
				
					// The raw control text is rejected if it contains a minus sign anywhere, so
					// "-3" and "3-4" both fail. The message is looked up by local string key, and
					// the key itself is also passed as the argument.
					string strNoOfPlan = Converter.CastToString(GetControlValueContaining("NoOfPlanEditBox"));
					string strNoOfPg = Converter.CastToString(GetControlValueContaining("NoOfPgEditBox"));
					if (strNoOfPlan.Length > 0 && strNoOfPlan.Contains("-"))
					{
						 string strErrMsg = "NegativePlan";
						 this.Page.AddCommand(new CmdSetValidationMsg("NoOfPlanEditBox", this.LoadLocalString(strErrMsg, new string[] {strErrMsg})));
						 bIsValid = false;
					}
					if (strNoOfPg.Length > 0 && strNoOfPg.Contains("-"))
					{
						 string strErrMsg = "NegativePage";
						 this.Page.AddCommand(new CmdSetValidationMsg("NoOfPgEditBox", this.LoadLocalString(strErrMsg, new string[] {strErrMsg})));
						 bIsValid = false;
					}
				}
			}

			if (bRetVal == false)
			{
				return false;
			}
			return bIsValid;

		}
		#endregion

		#region Validate Application Type

		/// <summary>
		/// Resets all output flags and the message, then checks start access for a non-blank type.
		/// It reruns ValidateApplicationType without updating the key and picks at most one
		/// message, in priority order: no access, expired, invalid. A localized string that is not
		/// found falls back to fixed English text. The returned Result is always Success, and
		/// lookup results are not passed back.
		/// </summary>
		private Result GetAPTypeValidationFlags(string sApType, ref bool bIsValid, ref bool bIsExpired, ref bool bIsEmpty, ref string sMessage)
		{
			Result res = Result.Success;
			Result resAcc = Result.Success;
			bool bHasAccess = false;
			bIsValid = false;
			bIsExpired = false;
			bIsEmpty = false;
			sMessage = "";

			// Null, zero-length and single-space type codes are all treated as blank, so
			// bHasAccess stays false for them.
			if ((sApType != null) && (sApType.Length > 0) && (sApType != " "))
			{
				//Permission Name:			"CDR/Building/Application Types/APP_TYPE/Application/Start Application/Start Application"
				bHasAccess = this.CurrentUser.HaveAccRight("CDR/Building/Application Types/" + sApType + "/Application/Start Application/Start Application");
			}

			//validate component again to get the exact error
			this.ValidateApplicationType(false, ref bIsValid, ref bIsExpired, ref bIsEmpty);

			// A blank type comes back valid and empty, so it gets no message even though
			// bHasAccess is false.
			if ((bIsEmpty == false) && (bIsExpired == false) && (bIsValid != false) && (bHasAccess == false))
			{
				resAcc = this.LoadLocalString(ref sMessage, "NoAccessAPType");
				if (resAcc.IsNoDataFound)
				{
					sMessage = "User does not have access rights to this application type.";
				}
			}
			else if ((bIsEmpty == false) && (bIsExpired != false) && (bIsValid != false))
			{
				resAcc = this.LoadLocalString(ref sMessage, "ExpiredApplType");
				if (resAcc.IsNoDataFound)
				{
					sMessage = "Application type has expired";
				}
			}
			else if (bIsValid == false)
			{
				resAcc = this.LoadLocalString(ref sMessage, "InvalidApplType");
				if (resAcc.IsNoDataFound)
				{
					sMessage = "Invalid application type";
				}
			}
			return res;
		}

		/// <summary>
		/// A blank or single-space type is reported as empty and valid without any lookup.
		/// Otherwise the type is valid only if the load succeeded, found data and gave a key above
		/// 1. Expiry is flagged independently of validity. If the building application is missing,
		/// the type is reported empty but not valid.
		/// </summary>
		private Result ValidateApplicationType(bool bUpdateTypeKey, ref bool bIsValid, ref bool bIsExpired, ref bool bIsEmpty)
		{
			Result res = Result.Success;
			IBuildingApplication bldgAppl = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING) as IBuildingApplication;
			bIsExpired = false;
			bIsValid = false;
			bIsEmpty = true;	//Flag to indicate if the value entered in application type is empty or blank.

			if (bldgAppl != null)
			{
				//Check for empty/blank values
				if ((bldgAppl.ApplicationType.ApplicationType.Length == 0) || (bldgAppl.ApplicationType.ApplicationType == " "))
				{
					bIsValid = true;
					return res;
				}
				else
				{
					// Not an empty or blank string
					bIsEmpty = false;
				}

				IApplicationType apType = (IApplicationType)ServerApplication.NewComponent("Welririx.CDR.Building.ApplicationType", null, this.CurrentUser) as IApplicationType;
				if (apType != null)
				{
					apType.ApplicationType = bldgAppl.ApplicationType.ApplicationType;
					res = apType.LoadByID();
					// A key of 1 or less is treated as no real record, the same threshold used for
					// enabling Save.
					if ((res.HasFailed == false) && (res.IsSuccess == true) && (res.Code != Result.NoDataFound.Code) && (apType.ApplicationTypeKey > 1))
					{
						DateTime expireDate = apType.ExpireDate;
						DateTime curDtTime = DateTime.Now;
						if ((Component.IsEmptyValue(expireDate.Date) == false) && (curDtTime.Date >= expireDate.Date))
						{
							bIsExpired = true;
						}
						// Only when asked does the loaded key get written back to the
						// application's type. GetAPTypeValidationFlags passes false, so it leaves
						// the application unchanged.
						if (bUpdateTypeKey)
						{
							bldgAppl.ApplicationType.ApplicationTypeKey = apType.ApplicationTypeKey;
						}
						bIsValid = true;
					}
				}
			}
			return res;
		}
		#endregion

		#region Swap Tab Rules
		/// <summary>
		/// keys[0] is passed to FillTab as the tab identifier, and the job description control is
		/// loaded into the tpApplInfo area.
		/// </summary>
		public Result Rule_swpJobDescription(params object[] keys)
		{
			Result res = Result.Success;
			res += this.FillTab(this.GetDecoratedName("tpApplInfo"),
								(string)keys[0],
								this.PagePath + "/StartBldgJobDescriptionTab.ascx");
			return res;
		}

		public Result Rule_swpModels(params object[] keys)
		{
			Result res = Result.Success;
			res = this.FillTab(this.GetDecoratedName("tpApplInfo"),
								(string)keys[0],
								this.PagePath + "/StartBldgModelHomeTab.ascx");

			// The client-id prefix of the model swap container is computed once, after the first
			// swap. For example, a ClientID of "ctl00_main_uccModelSwap" gives "ctl00_main_".
			if (this.ModelTabDecorator == null)
			{
				UserControlContainer uccMh = this.FindControl("uccModelSwap") as UserControlContainer;
				if (uccMh != null)
				{
					this.ModelTabDecorator = uccMh.ClientID.Substring(0, uccMh.ClientID.IndexOf("uccModelSwap"));
				}
			}
			return res;
		}

		public Result Rule_swpDetails(params object[] keys)
		{
			Result res = Result.Success;
			res = this.FillTab(this.GetDecoratedName("tpApplInfo"),
								(string)keys[0],
								PagePath + "/StartBldgDetailsTab.ascx");

			IBuildingApplication bldgAppl = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING) as IBuildingApplication;
			if (bldgAppl != null)
			{
				// When the application exists, the reload result replaces the FillTab result
				// rather than being added to it.
				res = ReloadAgencyDetailRecords(true);
			}

			return res;
		}

		#endregion

		#region Tab Click Events
		/// <summary>
		/// Also clears ApplicantIsLoaded, so the applicant tab's constraints are applied again the
		/// next time it is selected. Without a TabPageState in state, the site constraints run on
		/// every selection.
		/// </summary>
		public Result OnSelectSitesTab()
		{
			Result res = Result.Success;
			this.SaveStateValue(m_CurrentTab, "tpgApplSites");
			TabPageState tabPageState = (TabPageState)GetStateValue("TabPageState");
			if (tabPageState != null)
			{
				tabPageState.ApplicantIsLoaded = false;
				if (tabPageState.SiteIsLoaded != false)
				{
					return res;
				}
				tabPageState.SiteIsLoaded = true;
			}
			res = this.ApplyConstraintOnSiteTab();
			return res;
		}
		/// <summary>
		/// Reads the PrimaryKey property of the contact control child. An Int32 sets the contact
		/// key, an IContact replaces the contact, and anything else yields an error result. On
		/// success, the first applicant flagged primary is replaced: a contact key above 1 adds the
		/// new primary and keeps the old one's IsAutoPopulated value, otherwise the old primary is
		/// only removed.
		/// </summary>
		private Result SetPrimaryApplicant()
		{
			Result res = Result.Success;
				
			object objSwapInputParam = null;
			IBuildingApplication bldgAppl = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING) as IBuildingApplication;
			IApplicant primaryApplicant = (IApplicant)CompList.GetByID(m_COMPID_PRIMARYAPPLICANT) as IApplicant;
			VisualDelegate vd = FindChild("Welririx.Resources.ContactControlApplet");
			if (vd != null && primaryApplicant != null && bldgAppl != null )
			{
				objSwapInputParam = GetDelegateProperty(vd, "PrimaryKey");
				if (objSwapInputParam != null)
				{
					if (objSwapInputParam is Int32)
					{
						primaryApplicant.Contact.ContactKey = (Int32)objSwapInputParam;
					}
					else if (objSwapInputParam is IContact)
					{
						primaryApplicant.Contact = (IContact)objSwapInputParam;
					}
					else
					{
						res = new Result(0, ResultSeverity.Error, "Contact information is not found.");
					}

					if (res.IsSuccess)
					{
						IApplicant existingApplicant = null;
						// Only the first primary applicant found is replaced, because the loop
						// stops there.
						foreach(IApplicant appl in bldgAppl.Applicants)
						{
							if (appl.IsPrimaryApplicant ==  true)
							{
								existingApplicant = appl;
								break;
							}
						}

						if (primaryApplicant.Contact.ContactKey > 1)
						{
							if (existingApplicant != null)
							{
								primaryApplicant.IsAutoPopulated =  existingApplicant.IsAutoPopulated;
								bldgAppl.Applicants.Remove(existingApplicant);
							}
							primaryApplicant.IsPrimaryApplicant = true;
							res = bldgAppl.Applicants.Add(primaryApplicant);
						}
						else
						{
							if (existingApplicant != null)
							{
								bldgAppl.Applicants.Remove(existingApplicant);
							}
						}
					}
				}
			}
			return res;
		}

		public Result OnSelectApplicantsTab()
		{
			Result res = Result.Success;
			this.SaveStateValue(m_CurrentTab, "tpgApplApplicants");
			TabPageState tabPageState = (TabPageState)GetStateValue("TabPageState");
			if (tabPageState != null)
			{
				if (tabPageState.ApplicantIsLoaded != false)
				{
					return res;
				}
				tabPageState.ApplicantIsLoaded = true;
			}

			// An exception from applying the constraints becomes a Result with code -1, which
			// replaces anything accumulated before.
			try
			{
				res += this.ApplyConstraintOnApplicantTab(false);
			}
			catch (Exception ex)
			{
				res = new Result(-1, ResultSeverity.Error, ex);
			}
			return res;
		}

		public Result OnSelectJobDescriptionTab()
		{
			Result res = Result.Success;
			this.SaveStateValue(m_CurrentTab, "tpgApplJobDescription");
			TabPageState tabPageState = (TabPageState)GetStateValue("TabPageState");
			if (tabPageState != null)
			{
				if (tabPageState.DescriptionIsLoaded != false)
				{
					return res;
				}
				tabPageState.DescriptionIsLoaded = true;
			}
			res = this.ApplyConstraintOnJobDecsriptionTab();

			// The plan copy count handler runs only when the plan copies collection exists in the
			// component list.
			IPlanCopyCollection copies = (IPlanCopyCollection)CompList.GetByID(m_COMPID_PLANCOPIES);
			if (copies != null)
			{
				res += this.OnChangeNumberOfPlanCopies();
			}

			return res;
		}

		public Result OnSelectModelsTab()
		{
			Result res = Result.Success;
			this.SaveStateValue(m_CurrentTab, "tpgApplModels");
			TabPageState tabPageState = (TabPageState)GetStateValue("TabPageState");
			if (tabPageState != null)
			{
				if (tabPageState.ModelHomeIsLoaded != false)
				{
					return res;
				}
				tabPageState.ModelHomeIsLoaded = true;
			}
			if (res.IsSuccess)
			{
				IBuildingApplication bldgAppl = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING) as IBuildingApplication;
				if (bldgAppl != null && DisplayModelHome(bldgAppl))
				{
					res = LoadModelProject();
				}
			}
			return res;
		}

		/// <summary>
		/// Unlike the other tab handlers, the agency detail reload and the data-miner step run
		/// before the loaded check, so the reload happens on every selection. DATAMINERFLAG must
		/// already hold a bool in state. It is set before the data miners run, so they run at most
		/// once even if they fail, and a failure is shown in an error box without changing res.
		/// </summary>
		public Result OnSelectWorkbenchTab()
		{
			IsDetailTabClicked = true;
            Result res = Result.Success;
			this.SaveStateValue(m_CurrentTab, "tpgApplDetails");
			res += this.ReloadAgencyDetailRecords(false);

			if ((bool) GetStateValue(DATAMINERFLAG) == false)
			{
				var bldgAppl = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
				if(bldgAppl!=null)
				{
					this.SaveStateValue(DATAMINERFLAG, true);
					var dmRes = bldgAppl.ProcessesDataMiners("Welririx.CDR.Building.BuildingApplet:BeforeWorkbench", "GIS");
					if(!dmRes.IsSuccess)
					{
						  this.OpenErrorBox(dmRes);
					}
				}

			}

			TabPageState tabPageState = (TabPageState)GetStateValue("TabPageState");
			if (tabPageState != null)
			{
				if (tabPageState.DetailsIsLoaded != false)
				{
					return res;
				}
				tabPageState.DetailsIsLoaded = true;
			}
			return res;
		}

		#endregion

		#region Save Events

		public Result OnBldgSaveYesNoSelect(params object[] args)
		{
			Result res = Result.Success;
			return res;
		}	

		/// <summary>
		/// Fills the site only when the address key is 1 or less and both parcel and property IDs
		/// are blank. It first copies the site from the associated planning application, then, if
		/// the site is still blank, from the associated project, so the planning site wins.
		/// ProjPlanSwapSite is set whenever the application exists.
		/// </summary>
		private Result LoadSiteRule()
		{
			Result res = Result.Success;
			IBuildingApplication bldgAppl = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING) as IBuildingApplication;

			//Tasks to perform on Site Tab selection
			if (bldgAppl != null)
			{
				if ((bldgAppl.Address.AddressKey <= 1) &&
					((bldgAppl.Parcel.ParcelID.Length == 0) || (bldgAppl.Parcel.ParcelID == " ")) &&
					((bldgAppl.Property.PropertyID.Length == 0) || (bldgAppl.Property.PropertyID == " ")))
				{
					// The state value must be an int when present. Keys of 1 or less are ignored.
					if (this.GetStateValue("AssocPlanNo") != null && (int)this.GetStateValue("AssocPlanNo") > 1)
					{
						Welririx.CDR.Planning.IPlanningApplication tempPlan = (Welririx.CDR.Planning.IPlanningApplication)this.NewComponent("Welririx.CDR.Planning.PlanningApplication");
						if (tempPlan != null)
						{
							tempPlan.PlanningApplicationKey = (int)this.GetStateValue("AssocPlanNo");
							tempPlan.LoadByKey();
							bldgAppl.Address.AddressKey = tempPlan.Address.AddressKey;
							bldgAppl.Parcel.ParcelID = tempPlan.Parcel.ParcelID;
							bldgAppl.Property.PropertyID = tempPlan.Property.PropertyID;
						}
					}
				}

				if ((bldgAppl.Address.AddressKey <= 1) &&
					((bldgAppl.Parcel.ParcelID.Length == 0) || (bldgAppl.Parcel.ParcelID == " ")) &&
					((bldgAppl.Property.PropertyID.Length == 0) || (bldgAppl.Property.PropertyID == " ")))
				{
					if (this.GetStateValue("AssocProjNo") != null && (int)this.GetStateValue("AssocProjNo") > 1)
					{
						Welririx.CDR.Project.IProjectApplication tempProject = (Welririx.CDR.Project.IProjectApplication)this.NewComponent("Welririx.CDR.Project.ProjectApplication");
						if (tempProject != null)
						{
							tempProject.ProjectApplicationKey = (int)this.GetStateValue("AssocProjNo");
							tempProject.LoadByKey();
							bldgAppl.Address.AddressKey = tempProject.Address.AddressKey;
							bldgAppl.Parcel.ParcelID = tempProject.Parcel.ParcelID;
							bldgAppl.Property.PropertyID = tempProject.Property.PropertyID;
						}
					}
				}

				this.SaveStateValue("ProjPlanSwapSite", true);
			}
			return res;
		}
		#endregion

		#region General Methods
		/// <summary>
		/// Checks if the Details Tab needs to be enabled
		/// </summary>
		private bool HasStartDetails()
		{
			IBuildingApplication bldgAppl = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING) as IBuildingApplication;
			bool hasdetails = false;

            if (bldgAppl != null)
            {
				foreach (IApplicationDetailType apDetType in bldgAppl.ApplicationType.ApplicationDetailTypes)
				{
					if (apDetType.IsShownInStartApplication)
					{
						if (apDetType.AddOnProcessState.IsInitialProcessState || apDetType.AddOnProcessState.Code.Trim() == "")
						{
							if (apDetType.IsEffective == true)
							{
								hasdetails = true;
								break;
							}
						}
					}
				}
			}
			return hasdetails;
		}
		#endregion

		#region Delegates
		/// <summary>
		/// A predicate over applicants that selects those marked as responsible account holder.
		/// </summary>
		private static bool IsResponsibleAccountHolder(IApplicant x)
		{
			return x.IsRespAccountHolder;
		}
		#endregion

		#region Detail Information and Errors
		/// <summary>
		/// Numeric codes for failures in detail, agency and plan copy handling.
		/// </summary>
		private struct DetailErrors
		{
			public const int ParentCastError = 1;
			public const int DetailCastError = 2;
			public const int AgencyCreateError = 3;
			public const int DetailCreateError = 4;
			public const int DetailCollectionCreateError = 5;
			public const int BuildingApplicationMissing = 6;
			public const int PlanCopyOperationFailed = 7;
		}
		#endregion

		#region Validation Methods

		/// <summary>
		/// Values start at 1 and rise by one in declaration order, so ApplicationError is 12.
		/// </summary>
		public enum eValidationErrors
		{
			ApplicationTypeError = 1,
			ProjectNumberError,
			PlanningNumberError,
			PrimarySiteError,
			AssociatedSiteError,
			ApplicantError,
			InvalidJobEstimationError,
			ModelProjectError,
			ConstraintError,
			ValueError,
			AgencyError,
			ApplicationError
		}
		#endregion
	}
}
