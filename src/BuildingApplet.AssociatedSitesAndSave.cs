/*
 * Manages the associated-site grid and the clear and save flow of a building application start
 * page, as partial members of the applet. Most handlers fetch the building application from
 * CompList under m_CDRBUILDING and edit its AssociatedProperties collection in memory, then redraw
 * the grids. Adding or changing a site opens a child select applet, and its close callback checks
 * the returned site with ValidateAssociatedSite before storing it. Saving runs the validations,
 * site checks, linked-location filling, constraint checks, data miners, model homes, details and
 * plan copies, then AddApplication, stopping at the first failing stage. Clearing resets
 * components, collections, state values and tabs.
 */
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System;
using System.Collections.Generic;
using System.Collections;
using Welririx.Property;
using Welririx.AssetManagement;
using Welririx.CDR;


//BuildingApplicationApplet  --------------

namespace Welririx.CDR.Building
{
    public partial class BuildingApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {

        #region associated property

        /// <summary>
        /// Records itself as the origin in CHECKCONTINUECAMEFROM before validating child applets,
        /// and clears that marker only when validation passes, so a failed validation leaves it
        /// set. A successful fill redraws the grid. The two primary-site failures are shown in a
        /// message box and turned into Success. Any other failure is returned unchanged.
        /// </summary>
        public Result OnFillAssociatedProperties()
        {
            Result oRes = Result.Success;
            SaveStateValue("CHECKCONTINUECAMEFROM", "OnFillAssociatedProperties");
            oRes = ValidateChildApplets();
            if (oRes.Severity != ResultSeverity.Error && oRes.IsSuccess)
            {
                ClearStateValue("CHECKCONTINUECAMEFROM");
                IBuildingApplication oBldgApp = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
                if (oBldgApp != null)
                {
                    oBldgApp.AssociatedProperties.AutoLoad = false;
                    oBldgApp.ProcessCollectionsRecursively = true;
                    if (oRes.IsSuccess)
                        oRes = oBldgApp.FillAssociatedProperties();
                }
                // The two primary-site failures are caught by exact text comparison, so a change
                // in that message wording would let them through as ordinary failures.
                if (oRes.IsSuccess)
                    RefreshAssocPropGrid();
                else if (oRes.Description.Equals("No primary sites found. Unable to load associated properties.") == true || oRes.Description.Equals("More than one primary site found. Unable to load associated properties.") == true)
                {
                    this.OpenMessageBox(oRes.Description);
                    // Reset after the message is shown, so the caller treats a missing or repeated
                    // primary site as handled.
                    oRes = Result.Success;
                }
            }
            return oRes;
        }

        /// <summary>
        /// Applies the rows deleted in the grid to the building application, then redraws the grid
        /// in every case, including when the application or grid state cannot be found. The
        /// returned result comes from the last delete attempt only, because each pass overwrites
        /// oRes.
        /// </summary>
        public Result OnAssocPropDelete()
        {
            Result oRes = Result.Success;

            IBuildingApplication oBldgApp = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            if (oBldgApp != null)
            {
                GridState gState = (GridState)GetControlValue(GetDecoratedName("grAssocProp"));
                if (gState != null)
                {
                    // IsLoaded is read right after CheckInDatabase and decides which branch
                    // handles the deleted keys.
                    oBldgApp.CheckInDatabase();
                    if (oBldgApp.IsLoaded)
                    {
                        foreach (int id in gState.DeletedKeys)
                        {
                            // Each key is deleted through a fresh component that carries only that
                            // key.
                            IAssociatedProperty oAssocProp = (IAssociatedProperty)NewComponent("Welririx.CDR.Building.AssociatedProperty");
                            oAssocProp.AssociatedPropertyKey = id;
                            oRes = oAssocProp.DeleteAssociatedProperty();
                            if (oRes.IsSuccess)
                            {
                                // After each successful delete, the collection is cleared and
                                // reloaded for this application's key, so the grid shows what is
                                // left.
                                oBldgApp.AssociatedProperties.Clear();
                                oBldgApp.AssociatedProperties.BuildingApplication = oBldgApp.BuildingApplicationKey;
                                oBldgApp.AssociatedProperties.Load();
                            }
                        }
                    }
                    else
                    {
                        foreach (int id in gState.DeletedKeys)
                        {
                            // In this branch the keys are only removed from the in-memory
                            // collection.
                            oBldgApp.AssociatedProperties.RemoveByKey(id);
                        }
                    }
                }
                else
                    this.OpenMessageBox("Could not get GridState.");
            }
            else
                this.OpenMessageBox("Could not get Building Application from CompList.");

            RefreshAssocPropGrid();

            return oRes;
        }


        /// <summary>
        /// Returns true only when the site is not already listed (the duplicate check reports no
        /// data) and does not equal the application's own site of the same type. Each rejection
        /// shows a localized message: AssocLinked for a duplicate, AssocAsPrimary for a match with
        /// the application's site. A missing building application returns false with no message.
        /// </summary>
        private bool ValidateAssociatedSite(IAssociatedProperty oProp)
        {
            Result oRes = Result.Success;
            bool bValid = false;
            String sAssocLinked = "AssocLinked";
            String sAssocAsPrimary = "AssocAsPrimary";

            IBuildingApplication oBldg = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            if (oBldg != null)
            {
                if (oBldg.isAssocPropADuplicate(oProp).IsNoDataFound)
                {
                    bool valid = false;
                    // Here valid means the site equals the application's own site, and it is
                    // inverted below. A type not listed leaves it false, so such a site is
                    // accepted.
                    switch (oProp.Type)
                    {
                        case ApplicationSiteOption.Address:
                            if (oBldg.Address.AddressKey == oProp.Address.AddressKey)
                                valid = true;
                            break;
                        case ApplicationSiteOption.Parcel:
                            if (oBldg.Parcel.ParcelKey == oProp.Parcel.ParcelKey)
                                valid = true;
                            break;
                        case ApplicationSiteOption.PROPERTY:
                            if (oBldg.Property.PropertyKey == oProp.Property.PropertyKey)
                                valid = true;
                            break;
                        case ApplicationSiteOption.Asset:
                            // An asset site matches only when asset, floor, room and all four
                            // linear measures agree. Measures are rounded to 4 places, so 12.34561
                            // and 12.34559 both become 12.3456 and compare equal.
                            if ((oBldg.Asset.AssetKey == oProp.Asset.AssetKey) &&
                               (oBldg.BuildingFloor.FloorDetailKey == oProp.BuildingFloor.FloorDetailKey) &&
                               (oBldg.BuildingRoom.RoomDetailKey == oProp.BuildingRoom.RoomDetailKey) &&
                               (Math.Round(oBldg.LinearFromFeet, 4) == Math.Round(oProp.LinearFromFeet, 4)) &&
                               (Math.Round(oBldg.LinearFromMeters, 4) == Math.Round(oProp.LinearFromMeters, 4)) &&
                               (Math.Round(oBldg.LinearToFeet, 4) == Math.Round(oProp.LinearToFeet, 4)) &&
                               (Math.Round(oBldg.LinearToMeters, 4) == Math.Round(oProp.LinearToMeters, 4)))
                                valid = true;
                            break;
                    }
                    if (valid == false)
                    {
                        bValid = true;
                    }
                    else
                    {
                        base.OpenMessageBox(LoadLocalString(sAssocAsPrimary));
                    }
                }
                else
                {
                    base.OpenMessageBox(LoadLocalString(sAssocLinked));
                }

            }
            return bValid;

        }

        /// <summary>
        /// Stores ValidationType and the raw arguments in Param before ValidateChildApplets runs.
        /// If validation passes, it finds the grid row whose key is obj[0] and opens the select
        /// applet on a copy of it. The copy means edits reach the collection only through
        /// OnAssocChangeClosed. Results of each step are combined with +.
        /// </summary>
        public Result OnAssocPropChange(params object[] obj)
        {

            IBuildingApplication oBldg = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            Result oRes = Result.Success;
            ValidationType = "ChangeAssocProp";
            Param = obj;
            oRes = ValidateChildApplets();
            if (oRes.IsSuccess && oRes.Severity != ResultSeverity.Error && oBldg != null)
            {
                IAssociatedProperty oAssocPropGrid = NewComponent<IAssociatedProperty>();
                // The out parameter replaces the component created just above with the item found
                // by key.
                oRes = oBldg.AssociatedProperties.FindByKey<IAssociatedProperty>(obj[0], out oAssocPropGrid);
                IAssociatedProperty oAssocProp = NewComponent<IAssociatedProperty>();
                oRes = oRes + oAssocProp.CopyFrom(oAssocPropGrid);
                oRes = oRes + CallChildApplet("Welririx.CDR.Building.BldgAssociatedPropertySelectApplet", new EventDelegate(this.OnAssocChangeClosed), oAssocProp);
            }
            return oRes;
        }

        /// <summary>
        /// Takes the edited copy from the select applet. If it passes ValidateAssociatedSite, it
        /// replaces the entry with the same key and redraws the grid. An empty argument list, a
        /// null site or a missing application returns Success and changes nothing.
        /// </summary>
        public Result OnAssocChangeClosed(params object[] obj)
        {
            Result oRes = Result.Success;

            if (obj.Length > 0)
            {
                IAssociatedProperty oProp = (IAssociatedProperty)obj[0];
                if (oProp != null)
                {
                    IBuildingApplication oBldg = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
                    if (oBldg != null)
                    {
                        if (ValidateAssociatedSite(oProp))
                        {
                            NewComponent<IAssociatedProperty>();
                            // Removing by key and then adding keeps the same
                            // AssociatedPropertyKey, so the edited copy takes the old entry's
                            // place.
                            oRes = oBldg.AssociatedProperties.RemoveByKey(oProp.AssociatedPropertyKey);
                            oRes = oRes + oBldg.AssociatedProperties.Add(oProp);
                            oRes = oRes + RefreshAssocPropGrid();
                        }
                    }

                }
            }

            return oRes;

        }

        /// <summary>
        /// Sets ValidationType to AddAssocProp and runs child validation. It opens the select
        /// applet with no starting site only when validation returns no error. The chosen site
        /// arrives in OnAssocPopupClosed.
        /// </summary>
        public Result OnAssocPropAdd()
        {
            Result oRes = Result.Success;
            ValidationType = "AddAssocProp";
            oRes = ValidateChildApplets();
            if (oRes.IsSuccess && oRes.Severity != ResultSeverity.Error)
            {
                oRes = CallChildApplet("Welririx.CDR.Building.BldgAssociatedPropertySelectApplet", new EventDelegate(this.OnAssocPopupClosed), null);
            }
            return oRes;
        }

        /// <summary>
        /// Accepts the returned site only if the key for its type is above 1, the same rule
        /// IsPrimarySiteValid uses. For example, a Parcel site with ParcelKey 1 is dropped and
        /// Success is returned with no message.
        /// </summary>
        public Result OnAssocPopupClosed(params object[] obj)
        {
            Result oRes = Result.Success;

            if (obj.Length > 0)
            {
                IAssociatedProperty oProp = (IAssociatedProperty)obj[0];
                if (oProp != null)
                {
                    if ((oProp.Type == ApplicationSiteOption.Address && oProp.Address.AddressKey > 1) ||
                        (oProp.Type == ApplicationSiteOption.Asset && oProp.Asset.AssetKey > 1) ||
                        (oProp.Type == ApplicationSiteOption.Parcel && oProp.Parcel.ParcelKey > 1) ||
                        (oProp.Type == ApplicationSiteOption.PROPERTY && oProp.Property.PropertyKey > 1))
                    {
                        IBuildingApplication oBldg = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
                        if (oBldg != null)
                        {
                            // A new site takes the collection's next free key, so it does not
                            // clash with rows already shown.
                            oProp.AssociatedPropertyKey = oBldg.AssociatedProperties.NextAvailableKey;
                            // Marked as not linked, so ClearLinkedLocation, which removes only
                            // flagged items, keeps user-added sites.
                            oProp.isLinkedLocation = false;
                            if (ValidateAssociatedSite(oProp))
                            {
                                oBldg.AssociatedProperties.Add(oProp);
                                oRes = RefreshAssocPropGrid();
                            }
                        }
                    }
                }

            }

            return oRes;

        }


        #endregion


        #region [On Click]

        /// <summary>
        /// Closing the status view behaves exactly like the home button.
        /// </summary>
        public void OnAPStatusClose()
        {
            OnHomeClick();
        }

        /// <summary>
        /// Empties CompList and clears the saved page navigation before returning home, so nothing
        /// from this application carries over.
        /// </summary>
        public void OnHomeClick()
        {
            if (CompList != null)
            {
                CompList.Clear();
            }
            SaveStateValue(m_PAGENAV, null);
            ReturnToHomePage();
        }
       

        /// <summary>
        /// Reads the current tab from state and moves to the initial tab only when that tab no
        /// longer applies. Model Homes needs an application type that is for model homes. Details
        /// needs a type and start details. Any other tab, or no saved tab, is left alone, and the
        /// result is always Success.
        /// </summary>
        private Result SetActiveTab(IBuildingApplication oBldg)
        {
            Result oRes = Result.Success;
            String sTab = (String)GetStateValue(m_CurrentTab);

            switch (sTab)
            {
                case "tpgApplModels":
                    {
                        if (oBldg.ApplicationType.ApplicationType.Length == 0)
                            SetInitialTab(oBldg);
                        else if (!oBldg.ApplicationType.IsForModelHomes)
                            SetInitialTab(oBldg);
                        break;
                    }
                case "tpgApplDetails":
                    {
                        if (oBldg.ApplicationType.ApplicationType.Length > 0)
                        {
                            if (!HasStartDetails(oBldg))
                            {
                                SetInitialTab(oBldg);
                            }
                        }
                        else
                        {
                            SetInitialTab(oBldg);
                        }
                        break;
                    }
            }
            return oRes;
        }

        /// <summary>
        /// Resets the page to a blank application. It clears the application, primary applicant,
        /// detail and plan collections, sites and applicants, then resets state values and tabs,
        /// removes asset-control children, reapplies tab constraints, reloads the contact and
        /// disables Save. Any exception is shown in an error box and reported as Success.
        /// </summary>
        public Result OnClearClick()
        {
            Result oRes = Result.Success;
            try
            {
                IsDetailTabClicked = false;
                IBuildingApplication oBldg = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
                IApplicant oPrimaryApplicant = (IApplicant)CompList.GetByID(m_COMPID_PRIMARYAPPLICANT);
                IApplicationDetailCollection detailColl = (IApplicationDetailCollection)GetStateValue("DetailCollection");
                IPlanCopyCollection planColl = (IPlanCopyCollection)CompList.GetByID(m_COMPID_PLANCOPIES);
                this.SetControlValue(GetDecoratedName("APTypeEditBox"), "");
                this.SetControlValue(GetDecoratedName("ebProjNumber"), "");
                this.SetControlValue(GetDecoratedName("ebPlanNumber"), "");
                oRes = oBldg.Clear();
                // The key is set to 1 after Clear. Key checks in this file count only values above
                // 1 as real, so this marks an empty record.
                oBldg.BuildingApplicationKey = 1;
                oRes = oRes + oBldg.ClearAgencyChildren();
                oRes = oRes + oPrimaryApplicant.Clear();
                // Clear resets the applicant, so its applicant type is set again here.
                oPrimaryApplicant.ApplicantType = BuildingApplicantType.ApplicantType;

                if (detailColl != null)
                {
                    oRes = oRes + detailColl.Clear();
                }
                if (planColl != null)
                {
                    oRes = oRes + planColl.Clear();
                }

                oRes = oRes + oBldg.AssociatedSites.Clear();
                oRes = oRes + oBldg.LinkedSites.Clear();
                oRes = oRes + oBldg.Applicants.Clear();
                oBldg.ModelHomeProject.Clear();

                // A false DATAMINERFLAG lets the next save run the data miners again.
                this.SaveStateValue(DATAMINERFLAG, false);
                this.SaveStateValue("EstimationKey", 1);
                this.SaveStateValue("CurrentAPType", "");
                this.SaveStateValue("EstimationName", "");
                this.SaveStateValue("ValuationCopied", false);
                #region Code To Enable Model Home Tab if Application Type is For Model Home
                TabPageState oTabState = (TabPageState)GetStateValue("TabPageState");
                // Tab state is reset and both type-dependent tabs are hidden. SetActiveTab then
                // leaves either tab if the blank application no longer qualifies.
                oTabState.ResetTabPages();
                oRes = oRes + this.Page.AddCommand(new CmdShowTab(GetDecoratedName("tpApplInfo"), "Model Homes", false));
                oRes = oRes + this.Page.AddCommand(new CmdShowTab(GetDecoratedName("tpApplInfo"), "Details", false));
                #endregion
                oRes = oRes + this.SetActiveTab(oBldg);
                // For example, a PrimarySite of address gives address_1, and LastSiteKey starts at
                // the same value.
                PrimarySiteKey = PrimarySite + "_1";
                LastSiteKey = PrimarySiteKey;
                this.SaveStateValue(DATAMINERFLAG, false);
                // Matching applet IDs are collected first and removed in a second loop, so
                // ChildDelegates is not changed while it is being enumerated.
                ArrayList IDs = new ArrayList();
                foreach (VisualDelegate d in ChildDelegates)
                {
                    String sAppletID = d.AppletID;
                    if (sAppletID.Contains("Welririx.AssetManagement.AssetControl"))
                    {
                        IDs.Add(sAppletID);
                    }
                }

                foreach (String sAppletID in IDs)
                {
                    this.RemoveChild(sAppletID);
                }

                if ((string)GetStateValue(m_CurrentTab) == "tpgApplSites")
                {
                    ApplyConstraintOnSiteTab();
                }

                VisualDelegate contactApplet = this.FindChild("Welririx.Resources.ContactControlApplet");
                if (contactApplet != null)
                {
                    // The contact applet is asked to load contact 0, which leaves the contact
                    // panel with no contact.
                    oRes = oRes + this.CallChildApplet(contactApplet, "LoadContact", 0);
                }
                if ((string)GetStateValue(m_CurrentTab) != "tpgApplApplicants")
                {
                    ApplyConstraintOnApplicantTab(false);
                }
                // The applicant grid is found by partial name and refreshed only if present.
                GridState oGridState = (GridState)GetControlValContaining("gBldgApplicantGrid");
                if (oGridState != null) oGridState.Refresh(true);

                this.ClearStateValue("LastEnteredSite");
                oRes = oRes + ClearAllSiteInformation();
                APTypeChanged(oBldg);
                // Save stays disabled for the blank application.
                oRes = oRes + this.Page.AddCommand(new CmdSetActionButtonAttribute("btnSave", true, "enabled", "false"));
                PerformToWindow = true;

            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
                oRes = Result.Success;
            }
            return oRes;
        }

        /// <summary>
        /// Runs a fixed chain of stages and stops at the first failing one. A page-control failure
        /// returns Success without saving. Agency custom validation must return Success severity,
        /// while child validation fails only on errors. An invalid associated site stops silently
        /// after its own message. Constraint problems open the errors applet instead of saving.
        /// </summary>
        public Result OnSaveClick()
        {
            Result oRes = Result.Success;
            ValidationType = "Save";
            bool bConstraintSitesRes = true;
            IBuildingApplication oApp = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);

            if (!ValidatePageControls())
                return oRes;

            // If the details tab was not visited, the save is blocked with a message when any
            // shown, effective detail type, at an initial or blank process state, has a condition
            // handler whose key is above 1 and that returns boolean true. A failed call or a
            // non-bool value counts as false.
            if (!IsDetailTabClicked)
            {
                bool bDetailRes = false;
                foreach (IApplicationDetailType dType in oApp.ApplicationType.ApplicationDetailTypes)
                {
                    if (dType.IsShownInStartApplication)
                    {
                        if (dType.AddOnProcessState.IsInitialProcessState || dType.AddOnProcessState.Code.Trim() == "")
                        {
                            if (dType.IsEffective && dType.AddOnConditionFormula.HandlerKey > 1)
                            {
                                bool bCanAdd = false;
                                object oAddOnCalcValue;
                                oRes = Welririx.Core.ServerApplication.InvokeSpecificEvent(dType.AddOnConditionFormula.HandlerKey, CurrentUser.UserInfo, out oAddOnCalcValue, new object[] { oApp });
                                if (oRes.IsSuccess && (oAddOnCalcValue != null) && (oAddOnCalcValue.GetType() == typeof(bool))) { bCanAdd = (bool)oAddOnCalcValue; }

                                if (bCanAdd)
                                {
                                    bDetailRes = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (bDetailRes)
                {
                    oRes = OpenMessageBox("Review details before saving");
                    return oRes;
                }
            }

            object outValue;
            // The agency CustomValidate event must return Success severity, so a warning here also
            // stops the save.
            oRes = Welririx.Core.ServerApplication.InvokeAllAgencyEvents
                ("Welririx.CDR.Building.BuildingApplication", "CustomValidate", CurrentUser, out outValue, new object[] { oApp });
            if (!oRes.IsSuccess || oRes.Severity != ResultSeverity.Success)
            {
                return oRes;
            }

            // Cal the validity child validity event.
            oRes = ValidateChildApplets();
            // Unlike the agency check above, child validation stops only on failure or error
            // severity, so warnings pass.
            if (!oRes.IsSuccess || oRes.Severity == ResultSeverity.Error)
                return oRes;

            bool bAddAssocPropertyRes = false;
            // Stops at the first rejected site. ValidateAssociatedSite has already shown its
            // message, so the successful oRes is returned without saving.
            foreach (IAssociatedProperty oProp in oApp.AssociatedProperties)
            {
                if (!ValidateAssociatedSite(oProp))
                {
                    bAddAssocPropertyRes = true;
                    break;
                }
            }
            if (bAddAssocPropertyRes)
                return oRes;

            oRes = FillLinkedLocation();
            if (oRes.IsSuccess)
                oRes = SetPrimaryApplicant();

            if (!oRes.IsSuccess)
            {
                return oRes;
            }

            // Each check fills its own table. All three run even after a failure, so every problem
            // reaches the errors applet together.
            Hashtable[] constraintSites = new Hashtable[] { new Hashtable(), new Hashtable(), new Hashtable() }; // 0-sites, 1-applicants, 2-job desc
            if (!CheckConstraintOnSiteTab(constraintSites, oApp, ref oRes))
                bConstraintSitesRes = false;
            if (!CheckConstraintOnApplicantTab(constraintSites, oApp, ref oRes))
                bConstraintSitesRes = false;
            if (!CheckConstraintOnJobDecsriptionTab(constraintSites, oApp, ref oRes))
                bConstraintSitesRes = false;

            // The errors applet opens only if oRes is still a success. If a check itself failed,
            // oRes carries that failure and the IsSuccess-guarded stages below are skipped.
            if (!bConstraintSitesRes && oRes.IsSuccess)
            {
                oRes = oRes + CallChildApplet("Welririx.CDR.Building.StartBldgErrorsApplet", null, PrimarySite, constraintSites);
                return oRes;
            }

            if (oRes.IsSuccess)
            {
                // Data miners run at most once per application. The flag is set before they run,
                // so a failing miner is not repeated on the next save, and its failure is shown
                // but not returned.
                if (!(bool)GetStateValue(DATAMINERFLAG) && IsPrimarySiteValid(oApp) && HasStartDetails(oApp))
                {
                    SaveStateValue(DATAMINERFLAG, true);
                    Result oDM = oApp.ProcessesDataMiners("Welririx.CDR.Building.BuildingApplet:BeforeWorkbench", "GIS");
                    if (!oDM.IsSuccess)
                    {
                        this.OpenErrorBox(oDM);
                        oRes = Result.Success;
                    }
                }
            }

            if (oRes.IsSuccess)
            {
                oRes = AddModelHome(oApp);
            }

            TabPageState oTabState = (TabPageState)GetStateValue("TabPageState");
            if (oTabState != null)
            {
                // Start details are added here if the details tab never loaded them, and the
                // details rule is run for that tab.
                if (!oTabState.DetailsIsLoaded)
                {
                    if (HasStartDetails(oApp))
                    {
                        oRes = oRes + oApp.AddStartApplicationDetails();
                        oRes = oRes + CallEventProc(VContext, "Rule_swpDetails", null, new object[] { "tpgApplDetails" });
                    }
                }
            }

            if (oRes.IsSuccess)
            {
                // Plan copies are rebuilt from the page's collection. Each copy and its
                // CommonPlanCopy are copied separately and pointed at this application. With
                // NumberOfPlans at 0 the list stays empty.
                oApp.Application.PlanCopies.Clear();
                if (oApp.NumberOfPlans > 0)
                {
                    IPlanCopyCollection oPlanCollection = (IPlanCopyCollection)CompList.GetByID(m_COMPID_PLANCOPIES);
                    if (oPlanCollection != null)
                    {
                        foreach (IPlanCopy oSrcCopy in oPlanCollection)
                        {
                            IPlanCopy oTgtCopy = ServerApplication.NewComponent<IPlanCopy>();
                            oRes = oRes + oTgtCopy.CopyFrom(oSrcCopy);
                            oRes = oRes + oTgtCopy.CommonPlanCopy.CopyFrom(oSrcCopy.CommonPlanCopy);
                            oTgtCopy.Application = oApp.Application;
                            oRes = oRes + oApp.Application.PlanCopies.Add(oTgtCopy);
                        }
                    }
                }
            }

            if (oRes.IsSuccess)
            {
                // The key is set to 0 immediately before AddApplication, and on success the page
                // moves to the after-save view.
                oApp.Application.ApplicationKey = 0;
                oRes = oApp.AddApplication();
                if (oRes.IsSuccess)
                {
                    string sPath = "/BldgApplicationAfterSave.aspx";
                    AddCurrentPage("BldgApplicationAfterSave.aspx");
                    SetViewPage(PagePath + sPath, false);
                }
                // The listed failure codes get specific messages. The milestone failure is still
                // returned, while for the two numbering codes oRes is replaced by the message box
                // result.
                if (oRes.IsSuccess == false && oRes.Code == 2952996)
                {
                    this.OpenMessageBox("Application Create - Initial Milestone Failed: " + oRes.Description);
                }
                else if (oRes.IsSuccess == false &&
                             (oRes.Code == 2432972 || oRes.Code == 2432971))
                {
                    oRes = this.OpenMessageBox(ServerApplication.Strings.LoadLocalString("AcctGenNumberSetup", this), CmdShowMessageBox.MessageBoxType.OkOnly);
                }
            }

            return oRes;
        }


        #endregion



        /// <summary>
        /// The applicant type dropdown may hold either a string or a BuildingApplicantType value,
        /// and both forms are compared with LicensedContractor. The contact applet's IsLicensed is
        /// set only when that applet exists and the value is one of those two kinds.
        /// </summary>
        public Result OnSelectApplicantType()
        {
            Result oRes = Result.Success;
            bool isLicensedApplicant = false;

            VisualDelegate vd = this.FindChild("Welririx.Resources.ContactControlApplet");
            if (vd != null)
            {
                if (this.GetControlValue(GetDecoratedName("ddbApplicantType")) is string)
                {
                    if ((string)this.GetControlValue(GetDecoratedName("ddbApplicantType")) == BuildingApplicantType.LicensedContractor.ToString())
                    {
                        isLicensedApplicant = true;
                    }
                    this.SetDelegateProperty(vd, "IsLicensed", isLicensedApplicant);
                }
                else if (this.GetControlValue(GetDecoratedName("ddbApplicantType")) is BuildingApplicantType)
                {
                    if ((BuildingApplicantType)this.GetControlValue(GetDecoratedName("ddbApplicantType")) == BuildingApplicantType.LicensedContractor)
                    {
                        isLicensedApplicant = true;
                    }
                    this.SetDelegateProperty(vd, "IsLicensed", isLicensedApplicant);

                }
            }
            return oRes;
        }


        /// <summary>
        /// Compares PrimarySite with lower-case names. The matching site's key must be above 1, and
        /// any other name returns false.
        /// </summary>
        private bool IsPrimarySiteValid(IBuildingApplication oApp)
        {
            bool bRes = false;
            switch (PrimarySite)
            {
                case "address":
                    if (oApp.Address.AddressKey > 1)
                        bRes = true;
                    break;
                case "parcel":
                    if (oApp.Parcel.ParcelKey > 1)
                        bRes = true;
                    break;
                case "property":
                    if (oApp.Property.PropertyKey > 1)
                        bRes = true;
                    break;
                case "asset":
                    if (oApp.Asset.AssetKey > 1)
                        bRes = true;
                    break;
            }

            return bRes;
        }


        /// <summary>
        /// Prefers grid states found by partial control-value name and refreshes whichever exists.
        /// If neither is found, it looks up both controls and refreshes only when both are present.
        /// The result is always Success.
        /// </summary>
        public Result LoadSitesGrids()
        {
            Result oRes = Result.Success;
            IBuildingApplication oBldg = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);


            object gsLinkedSites = this.GetControlValueContaining("grLinkSite");
            object gsAssocProp = this.GetControlValueContaining("grAssocProp");

            if (gsLinkedSites != null || gsAssocProp != null)
            {
                if (gsLinkedSites != null)
                    ((GridState)gsLinkedSites).Refresh(true);
                if (gsAssocProp != null)
                    ((GridState)gsAssocProp).Refresh(true);
            }
            else
            {
                gsLinkedSites = this.FindControl("grLinkSite");
                gsAssocProp = this.FindControl("grAssocProp");
                if (gsLinkedSites != null && gsAssocProp != null)
                {
                    ((Grid)gsLinkedSites).State.Refresh(true);
                    ((Grid)gsAssocProp).State.Refresh(true);
                }
            }


            return oRes;

        }
        #region Methods used for autoFilling linkedLocation table

        /// <summary>
        /// Removes every associated site flagged isLinkedLocation, leaving user-added ones. Items
        /// are gathered into a separate collection first, so the source is not changed while
        /// enumerated. The result comes from the last Remove, and the grids are refreshed even if
        /// the application is missing.
        /// </summary>
        public Result ClearLinkedLocation()
        {
            Result oRes = Result.Success;
            IBuildingApplication oBldg = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            if (oBldg != null)
            {

                IAssociatedPropertyCollection removeColl = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.Building.AssociatedPropertyCollection", CurrentUser);
                foreach (IAssociatedProperty oProp in oBldg.AssociatedProperties)
                {
                    if (oProp.isLinkedLocation)
                    {
                        removeColl.Add(oProp);
                    }
                }
                foreach (IAssociatedProperty oProp in removeColl)
                {
                    oRes = oBldg.AssociatedProperties.Remove(oProp);
                }
            }
            LoadSitesGrids();
            return oRes;
        }


        /// <summary>
        /// Picks the first site whose key is above 1, in the order Address, Property, Parcel,
        /// Asset, and calls the typed overload with it. An address also sets the primary applicant
        /// when that applicant's contact key is 1. With no site, linked locations are cleared and
        /// property owners refreshed.
        /// </summary>
        public Result FillLinkedLocation()
        {
            Result oRes = Result.Success;

            IBuildingApplication oBldg = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);

            if (oBldg != null)
            {
                if (oBldg.Address.AddressKey > 1)
                {
                    oRes = FillLinkedLocation(ApplicationSiteOption.Address, oBldg.Address.AddressKey);
                    if (oRes.IsSuccess)
                    {
                        IApplicant oPrimaryApplicant = CompList.GetById<IApplicant>(m_COMPID_PRIMARYAPPLICANT);
                        if (oPrimaryApplicant != null && oPrimaryApplicant.Contact.ContactKey == 1) 
                            oRes = SetPrimaryApplicant();
                    }
                }
                else if (oBldg.Property.PropertyKey > 1)
                    oRes = FillLinkedLocation(ApplicationSiteOption.PROPERTY, oBldg.Property.PropertyKey);
                else if (oBldg.Parcel.ParcelKey > 1)
                    oRes = FillLinkedLocation(ApplicationSiteOption.Parcel, oBldg.Parcel.ParcelKey);
                else if (oBldg.Asset.AssetKey > 1)
                    oRes = FillLinkedLocation(ApplicationSiteOption.Asset, oBldg.Asset.AssetKey);
                else
                {
                    oRes = ClearLinkedLocation();
                    if (oRes.IsSuccess)
                        oRes = RefreshPropertyOwners();
                }
            }
            return oRes;
        }





        #endregion

    }
}
