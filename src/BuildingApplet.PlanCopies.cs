/*
 * Handles start-page events of the building applet. It checks a typed planning application number
 * and, when it is valid and unexpired, links it to the building application and can take its
 * address, parcel or property as the site. It builds and rebuilds the agency detail tab from the
 * application's detail types. It also drives a plan copy popup: OnChangeNumberOfPlanCopies sizes
 * the copy collection, OnCopyInfo opens the popup, OnSelectGrid mirrors one selected row into the
 * edit fields, and OnSavePlanCopy copies the ticked fields onto each selected row. The handlers
 * fetch the shared building application, plan copy collection and single edit plan copy from
 * CompList by ID, and merge results with +=.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CDR;
using Welririx.CDR.Building;
using Welririx.CDR.Planning;

using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
    public partial class BuildingApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
        #region Built-in definition - do not remove

        /// <summary>
        /// Reads ebPlanNumber and acts only on a non-blank number that CheckInDatabase does not
        /// flag as invalid. bValidate decides whether problems produce validation messages and a
        /// NoDataFound result. With bValidate false, an expired or invalid number is still not
        /// linked, but the result stays as the load left it. Exceptions are shown in an error box
        /// and not rethrown, so the caller receives the result as it stood when the exception
        /// occurred.
        /// </summary>
        Core.Result CheckPlanningNumber(bool bValidate)
        {
            Core.Result lobjResult = Core.Result.Success;
            IBuildingApplication lobjBuildingApplication = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            bool bExpired = false;
            if (lobjResult.IsSuccess)
            {
                try
                {
                    IPlanningApplication objPlanningApplication = (IPlanningApplication)NewComponent("Welririx.CDR.Planning.PlanningApplication", CurrentUser);
                    objPlanningApplication.ApplicationNumber = (string)GetControlValue("ebPlanNumber");
                    // A single space counts as blank. A blank or missing number goes to the else
                    // branch, which clears any planning application linked by an earlier check.
                    if (objPlanningApplication.ApplicationNumber != null
                        && objPlanningApplication.ApplicationNumber.Length > 0
                        && objPlanningApplication.ApplicationNumber.CompareTo(" ") != 0)
                    {
                        Core.Result objReusltCheck = objPlanningApplication.CheckInDatabase();
                        // Only the CDR_INVALID_PLANNINGAPPL code from CheckInDatabase counts as an
                        // invalid number. Any other code, including other failures, goes on to
                        // LoadByID.
                        if (objReusltCheck.Code != Core.ResultCode.CDR_INVALID_PLANNINGAPPL)
                        {
                            lobjResult = objPlanningApplication.LoadByID();
                            // LoadByID can succeed with the NoDataFound code. That case is handled
                            // by the else-if below, so only a found record reaches the expiry
                            // check.
                            if (lobjResult.IsSuccess && lobjResult.Code != Core.Result.NoDataFound.Code)
                            {
                                DateTime currentDate = System.DateTime.Now;
                                // Parsing 01/01/0001 gives the first day of year 1, the DateTime
                                // default value, so an expiry equal to it means no expiry date was
                                // set.
                                DateTime defaultExpDate = System.DateTime.Parse(@"01/01/0001");
                                // Expiry is inclusive. If the plan expires on 10 March and today
                                // is 10 March, the date comparison is equal and bExpired is set.
                                if (objPlanningApplication.ExpireDateTime.Date != defaultExpDate.Date && currentDate.Date >= objPlanningApplication.ExpireDateTime.Date)
                                {
                                    bExpired = true;
                                    if (bValidate)
                                    {
                                        string lstrMessage = "";
                                        // Uses the localized ExpiredPlanAppl text and falls back
                                        // to the English text only when no localized string is
                                        // found.
                                        Core.Result objGetErrorMessage = LoadLocalString(ref lstrMessage, "ExpiredPlanAppl");
                                        if (objGetErrorMessage.IsNoDataFound)
                                        {
                                            lstrMessage = "Expired Planning Application";
                                        }
                                        SetValidationMessage("ebPlanNumber", lstrMessage);
                                        lobjResult = Core.Result.NoDataFound;
                                    }
                                }
                                // An expired plan is neither linked nor used for the site, whether
                                // or not bValidate is set.
                                if (!bExpired && lobjBuildingApplication != null)
                                {
                                    // Clearing first means this check links exactly one planning
                                    // application, replacing any earlier link. The child below is
                                    // also what the mandatory check before start looks at.
                                    lobjBuildingApplication.AssociatedPlanningApplications.Clear();
                                    // fill the value back to BldPlanningApplChild collection for mandatory checking before start
                                    IBuildingPlanningApplication BldPlanningApplChild = (IBuildingPlanningApplication)NewComponent("Welririx.CDR.Building.BuildingPlanningApplication");
                                    if (BldPlanningApplChild != null)
                                    {
                                        // Only the planning application key is copied onto the
                                        // child, not the loaded record.
                                        BldPlanningApplChild.PlanningApplication.PlanningApplicationKey = objPlanningApplication.PlanningApplicationKey;
                                        lobjBuildingApplication.AssociatedPlanningApplications.Add(BldPlanningApplChild);
                                    }

                                    // The plan's site is used only when the building application
                                    // has no address, parcel or property key above 1. A site the
                                    // user already keyed in is therefore never replaced. The
                                    // preference order is address, then parcel, then property: the
                                    // chosen one is loaded by key and the other two are cleared.
                                    if (lobjBuildingApplication.Address.AddressKey <= 1 && lobjBuildingApplication.Parcel.ParcelKey <= 1 && lobjBuildingApplication.Property.PropertyKey <= 1)
                                    {
                                        // no address found, check to see if parcel/property was linked to the plan
                                        // return back valid address / parcel / property only if the valid address / parcel / property was not already keyed in the start page
                                        if (objPlanningApplication.Address.AddressKey > 1)
                                        {
                                            this.PrimarySite = "address";
                                            lobjBuildingApplication.Address.AddressKey = objPlanningApplication.Address.AddressKey;
                                            lobjResult = lobjBuildingApplication.Address.LoadByKey();
                                            lobjBuildingApplication.Parcel.Clear();
                                            lobjBuildingApplication.Property.Clear();
                                            if (lobjResult.IsSuccess)
                                            {
                                                // Only the address branch fills the linked locations
                                                // and reloads the site grids. Each step runs only
                                                // when the step before it succeeded. The parcel and
                                                // property branches just load the key.
                                                lobjResult = FillLinkedLocation(ApplicationSiteOption.optAddress, objPlanningApplication.Address.AddressKey);
                                                if (lobjResult.IsSuccess)
                                                    lobjResult = LoadSitesGrids();
                                            }
                                        }
                                        else if (objPlanningApplication.Parcel.ParcelKey > 1)
                                        {
                                            this.PrimarySite = "parcel";
                                            lobjBuildingApplication.Parcel.ParcelKey = objPlanningApplication.Parcel.ParcelKey;
                                            lobjResult = lobjBuildingApplication.Parcel.LoadByKey();
                                            lobjBuildingApplication.Address.Clear();
                                            lobjBuildingApplication.Property.Clear();
                                        }
                                        else if (objPlanningApplication.Property.PropertyKey > 1)
                                        {
                                            this.PrimarySite = "property";
                                            lobjBuildingApplication.Property.PropertyKey = objPlanningApplication.Property.PropertyKey;
                                            lobjResult = lobjBuildingApplication.Property.LoadByKey();
                                            lobjBuildingApplication.Address.Clear();
                                            lobjBuildingApplication.Parcel.Clear();
                                        }
                                    }
                                }
                            }
                            else if (lobjResult.IsSuccess && lobjResult.Code == Core.Result.NoDataFound.Code) //valid, no record found in DB
                            {
                                // A successful load that finds no record sets an empty validation
                                // message on the plan number, which replaces any message shown
                                // earlier.
                                if (bValidate)
                                {
                                    string strMessage = "";
                                    SetValidationMessage(GetDecoratedName("ebPlanNumber"), strMessage);
                                }
                            }
                        }
                        else//not valid
                        {
                            // An invalid number gets a fixed English message. The NoDataFound
                            // result is set only when validating.
                            if (bValidate)
                            {
                                SetValidationMessage(GetDecoratedName("ebPlanNumber"), "Invalid Planning Number");
                                lobjResult = Core.Result.NoDataFound;
                            }
                        }
                    }
                    else
                    {
                        lobjBuildingApplication.AssociatedPlanningApplications.Clear();
                    }

                    // The single-control validation step for the plan number runs only when every
                    // earlier step succeeded, and its result is merged into the return value.
                    if (lobjResult.IsSuccess)
                        lobjResult += SetSingleControlValidationMessage(GetDecoratedName("ebPlanNumber"));
                }
                catch (Exception Ex)
                {
                    OpenErrorBox(Ex);
                }
            }
            return lobjResult;
        }

        /// <summary>
        /// Load Agency Detail after user select the process name.
        /// </summary>
        /// <returns></returns>
        public Result AddAgencyDetailRecords()
        {
            Result lobjResult = Result.Success;

            AgencyPageExtensionColl objApc = null;
            // Class names and their details are added to two parallel lists in the same order, so
            // the nth page extension returned can be paired with the nth detail.
            ArrayList objStringColl = new ArrayList();
            ArrayList objAppDetailOutput = new ArrayList();
            IBuildingApplication lobjBuildingApplication = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            if (lobjBuildingApplication != null)
            {
                bool blnHasRecord = false;
                objAppDetailOutput = new ArrayList();
                IApplicationDetailCollection objAppDetailOutputColl;
                // Details are visited in display order, so the extension pages appear in that
                // order.
                lobjResult = lobjBuildingApplication.ApplicationDetails.GetSortedListByDisplayOrder(out objAppDetailOutputColl);
                if (lobjResult.IsSuccess && objAppDetailOutputColl != null)
                {
                    foreach (IApplicationDetail objAppDetail in objAppDetailOutputColl)
                    {
                        // A detail gets a page extension only when its type is shown on the start
                        // page and has a non-empty class name. All other details are skipped.
                        if (objAppDetail.ApplicationDetailType.IsShownInStartApplication && objAppDetail.ApplicationDetailType.ClassName.Length > 0)
                        {
                            objStringColl.Add(objAppDetail.ApplicationDetailType.ClassName);
                            objAppDetailOutput.Add(objAppDetail);
                            blnHasRecord = true;
                        }
                    }

                    if (blnHasRecord)
                    {
                        // The loop below pairs extensions with details by position, so it relies
                        // on GetPageExtensionCollection returning one extension per class name in
                        // list order.
                        lobjResult = ServerApplication.GetPageExtensionCollection(objStringColl, out objApc);
                        if (objApc != null && lobjResult.IsSuccess)
                        {
                            int iIndex = 0;
                            foreach (AgencyPageExtension objAgencyPageExtension in objApc)
                            {
                                objAgencyPageExtension.ParentComponent = (IComponent)objAppDetailOutput[iIndex++];
                            }
                            CmdSwapAgencyView objCmdSwapAgencyView;
                            // The extensions, each now bound to its detail, are swapped into the
                            // uccDetailSwap control. The swap result is added to the existing
                            // result rather than replacing it.
                            lobjResult += ServerControlUtils.SwapPageExtension(objApc, VContext, GetDecoratedName("uccDetailSwap"), out objCmdSwapAgencyView);
                        }
                    }
                }
            }
            else
            {
                // Without the building application in the component list nothing is loaded, and an
                // error result is returned instead.
                lobjResult = new Result(this, ResultCode.CDR_MISSING_COMPONENTLIST, ResultSeverity.Error, "Building application missing from component list");
            }
            return lobjResult;
        }

        /// <summary>
        /// Reload Agency Tab after choosing SwapRule and fill up the Agency Details tab accordingly
        /// </summary>
        /// <returns></returns>
        public Result ReloadAgencyDetailRecords(bool bFirstLoadedFromRuleSwp)
        {
            // Works in three passes against the application type's current detail types. It picks
            // the types that should appear, adds a detail for each new one, and removes details
            // whose type no longer qualifies. The tab is rebuilt only when a detail was added or
            // removed, or when bFirstLoadedFromRuleSwp is set.
            Result lobjResult = Result.Success;

            IBuildingApplication lobjBuildingApplication = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            if (lobjBuildingApplication != null)
            {
                // get change in DT config
                AgencyPageExtensionColl objApc = null;
                ArrayList objStringColl = new ArrayList();
                ArrayList objAppDetailOutput = new ArrayList();
                bool blnHasRecord = false;

                IApplicationDetailTypeCollection objnewAppDetailTypeColl = (IApplicationDetailTypeCollection)NewComponent("Welririx.CDR.Building.ApplicationDetailTypeCollection");
                object objAppearCriteria = null;

                // A type qualifies when it is shown on the start page, its add-on process state is
                // initial or has a blank code, and it is effective. It must also either have no
                // condition formula (handler key not above 1) or have a formula that returns true.
                foreach (IApplicationDetailType objAppDetailType in lobjBuildingApplication.ApplicationType.ApplicationDetailTypes)
                {
                    if (objAppDetailType.IsShownInStartApplication)
                    {
                        //Check if the DT is add on agency detail.
                        if (objAppDetailType.AddOnProcessState.IsInitialProcessState || objAppDetailType.AddOnProcessState.Code.Trim() == "")
                        {
                            if (objAppDetailType.IsEffective)
                            {
                                if (objAppDetailType.AddOnConditionFormula.HandlerKey > 1)
                                {
                                    bool blnIsValid = false;
                                    // The handler receives the building application and writes its
                                    // answer into objAppearCriteria. Anything other than a boxed
                                    // bool, including null, leaves the type out. lobjResult keeps
                                    // only the outcome of the most recent handler call, and that
                                    // outcome decides whether the later passes run.
                                    lobjResult = ServerApplication.InvokeSpecificEvent(objAppDetailType.AddOnConditionFormula.HandlerKey,
                                        CurrentUser.UserInfo, ref objAppearCriteria, new object[] { lobjBuildingApplication });

                                    if (lobjResult.IsSuccess && objAppearCriteria != null && objAppearCriteria.GetType() == typeof(System.Boolean))
                                    {
                                        blnIsValid = (bool)objAppearCriteria;
                                    }

                                    if (blnIsValid)
                                    {
                                        objnewAppDetailTypeColl.Add(objAppDetailType);
                                    }
                                }
                                else
                                {
                                    objnewAppDetailTypeColl.Add(objAppDetailType);
                                }
                            }
                        }
                    }
                }

                if (lobjResult.IsSuccess)
                {
                    //Create the newly added app details.
                    bool bEditAgency = false;
                    // bDetailExists stays true only when no existing detail carries this type key,
                    // and only then is a new detail created with its building application and type
                    // key set. The first failed Add stops the loop and leaves bEditAgency as it
                    // was.
                    foreach (IApplicationDetailType objAppDetailType in objnewAppDetailTypeColl)
                    {
                        bool bDetailExists = true;
                        foreach (IApplicationDetail objAppDetail in lobjBuildingApplication.ApplicationDetails)
                        {
                            if (objAppDetail.ApplicationDetailType.ApplicationDetailTypeKey == objAppDetailType.ApplicationDetailTypeKey)
                            {
                                bDetailExists = false;
                                break;
                            }
                        }

                        if (bDetailExists)
                        {
                            //New detail, create the application detail.
                            IApplicationDetail objAppDetail = (IApplicationDetail)NewComponent("Welririx.CDR.Building.ApplicationDetail");

                            if (objAppDetail != null)
                            {
                                objAppDetail.BuildingApplication = lobjBuildingApplication;
                                objAppDetail.ApplicationDetailType.ApplicationDetailTypeKey = objAppDetailType.ApplicationDetailTypeKey;
                                if (lobjResult.IsSuccess)
                                {
                                    lobjResult = lobjBuildingApplication.ApplicationDetails.Add(objAppDetail);
                                }
                                if (lobjResult.HasFailed)
                                {
                                    break;
                                }
                                else
                                {
                                    bEditAgency = true;
                                }
                            }
                        }
                    }

                    // The counter is incremented before it is assigned, so the first detail gets
                    // key 2, the second gets 3, and so on. This pass is skipped on the first load
                    // from a rule swap.
                    if (!bFirstLoadedFromRuleSwp)
                    {
                        // renumber the application detail keys in ascending sequence
                        int i = 1;
                        foreach (IApplicationDetail objApplDetail in lobjBuildingApplication.ApplicationDetails)
                        {
                            i++;
                            objApplDetail.ApplicationDetailKey = i;
                        }
                    }

                    // These DT are no longer in the configuration, delete from ApplicationDetail table
                    ArrayList arrToBeRemoveAppDetail = new ArrayList();
                    // A detail is marked for removal when its type key matches none of the
                    // qualifying types. Keys are collected first and removed in the next loop so
                    // that the collection is not changed while it is being enumerated here.
                    foreach (IApplicationDetail objAppDetail in lobjBuildingApplication.ApplicationDetails)
                    {
                        bool bDetailShouldBeInStartApp = true;
                        foreach (IApplicationDetailType appDetType in objnewAppDetailTypeColl)
                        {
                            if (objAppDetail.ApplicationDetailType.ApplicationDetailTypeKey == appDetType.ApplicationDetailTypeKey)
                            {
                                bDetailShouldBeInStartApp = false;
                                break;
                            }
                        }

                        if (bDetailShouldBeInStartApp) // it should not be in collection
                        {
                            bEditAgency = true;
                            arrToBeRemoveAppDetail.Add(objAppDetail.ApplicationDetailKey);
                        }
                    }

                    // loop again for removing
                    foreach (object objItem in arrToBeRemoveAppDetail)
                    {
                        // Keys are stored boxed in the ArrayList. Only int entries are removed by
                        // key; anything else is ignored.
                        if (objItem is int)
                        {
                            int iAppDetKey = Converter.CastToInt(objItem);
                            lobjBuildingApplication.ApplicationDetails.RemoveByKey(iAppDetKey);
                        }
                    }

                    //Reload Agency Detail tab
                    if (bEditAgency || bFirstLoadedFromRuleSwp) // if the rule swap was not change from the first loaded, dont reload the tab
                    {
                        // On the first load from a rule swap the tab is not refilled, and only the
                        // page extensions are rebuilt. Otherwise the details tab is reloaded from
                        // StartBldgDetailsTab.ascx before the extensions are swapped in.
                        if (!bFirstLoadedFromRuleSwp)
                        {
                            lobjResult = FillTab(GetDecoratedName("tpApplInfo"), "tpgApplDetails", PagePath + @"/StartBldgDetailsTab.ascx");
                        }

                        objAppDetailOutput = new ArrayList();
                        IApplicationDetailCollection objAppDetailOutputColl;
                        // Uses the same pairing as AddAgencyDetailRecords: class names and details
                        // are listed in display order, then matched to the returned extensions by
                        // position. This assignment replaces the FillTab result.
                        lobjResult = lobjBuildingApplication.ApplicationDetails.GetSortedListByDisplayOrder(out objAppDetailOutputColl);
                        if (lobjResult.IsSuccess && objAppDetailOutputColl != null) //only if valid component found in the list
                        {
                            foreach (IApplicationDetail objAppDetail in objAppDetailOutputColl)
                            {
                                if (objAppDetail.ApplicationDetailType.IsShownInStartApplication && objAppDetail.ApplicationDetailType.ClassName.Length > 0)
                                {
                                    objStringColl.Add(objAppDetail.ApplicationDetailType.ClassName);
                                    objAppDetailOutput.Add(objAppDetail);
                                    blnHasRecord = true;
                                }
                            }

                            if (blnHasRecord)
                            {
                                lobjResult = ServerApplication.GetPageExtensionCollection(objStringColl, out objApc);
                                if (objApc != null && lobjResult.IsSuccess)
                                {
                                    int iIndex = 0;
                                    foreach (AgencyPageExtension objAgencyPageExtension in objApc)
                                    {
                                        objAgencyPageExtension.ParentComponent = (IComponent)objAppDetailOutput[iIndex++];
                                    }
                                    CmdSwapAgencyView objCmdSwapAgencyView;
                                    lobjResult += ServerControlUtils.SwapPageExtension(objApc, VContext, GetDecoratedName("uccDetailSwap"), out objCmdSwapAgencyView);
                                }
                            }
                        }

                    }
                }
            }
            else
            {
                lobjResult = new Result(this, ResultCode.CDR_MISSING_COMPONENTLIST, ResultSeverity.Error, "Building application missing from component list");
            }
            return lobjResult;
        }

        /// <summary>
        /// Handle Copy Info button click event - Show edit screen
        /// </summary>
        /// <returns></returns>
        public Result OnCopyInfo()
        {
            Result objResult = Result.Success;

            // The popup opens only when the NoOfPlanEditBox control holds a count above 0.
            // Otherwise the method returns Success without doing anything.
            if (Converter.CastToInt(GetControlValueContaining("NoOfPlanEditBox")) > 0)
            {
                objResult += OpenModalWindow(PagePath + @"/" + m_PLANCOPY_POPUPPAGE, 780, 431, WINDOW_TITLE);
                if (objResult.IsSuccess)
                {
                    AddCurrentPage(m_PLANCOPY_POPUPPAGE);
                    // Once the popup is open, the page is registered, the shared edit plan copy is
                    // cleared so no earlier entries carry over into it, and EditPlanCopyPage is
                    // saved as true in the page state.
                    IPlanCopy planCopy = (IPlanCopy)CompList.GetByID(m_COMPID_PLANCOPY);
                    if (planCopy != null)
                    {
                        objResult += planCopy.Clear();
                    }
                    this.SaveStateValue("EditPlanCopyPage", true);
                }
            }
            return objResult;
        }

        public Result OnChangeNumberOfPlanCopies()
        {
            // Resizes the plan copy collection to the building application's NumberOfPlans. A
            // count equal to IntDefault clears the collection, a smaller count trims copies from
            // the end, and a larger count appends new copies. A negative count changes nothing.
            Result objResult = Result.Success;

            IPlanCopyCollection planCopiesColl = (IPlanCopyCollection)CompList.GetByID(m_COMPID_PLANCOPIES);
            if (planCopiesColl != null)
            {
                // Get No Of Plan Copy
                IBuildingApplication buildingAppl = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
                if (buildingAppl != null)
                {
                    int noOfPlanCopies = buildingAppl.NumberOfPlans;
                    int PlanCopyCollectionCount = NullDefault.IntDefault;
                    
                    PlanCopyCollectionCount = planCopiesColl.Count;

                    //Logic to empty grid
                    if (noOfPlanCopies >= 0)
                    {
                        if (noOfPlanCopies == NullDefault.IntDefault)
                        {
                            // empty i.e no Plan Copy
                            objResult += planCopiesColl.Clear();
                            if (objResult.IsSuccess)
                            {
                                // The plan copy template link is hidden when no copies remain, and
                                // shown after a successful trim or fill.
                                objResult += DisableHyperLink(GetDecoratedName(strPlanCopyTemplateId));
                            }
                        }
                        else if (PlanCopyCollectionCount > noOfPlanCopies)
                        {
                            // Removes from the highest index down to noOfPlanCopies, so the lower
                            // indexes stay valid while removing. With 5 copies and NumberOfPlans
                            // 3, index 4 is removed, then index 3. The first failure stops the
                            // removal.
                            for (int i = PlanCopyCollectionCount - 1; i >= noOfPlanCopies; i--)
                            {
                                objResult += planCopiesColl.Remove(planCopiesColl[i]);
                                if (objResult.HasFailed)
                                {
                                    break;
                                }
                            }
                            if (objResult.IsSuccess)
                            {
                                objResult += EnableHyperLink(GetDecoratedName(strPlanCopyTemplateId));
                            }
                        }
                        else
                        {
                            // Logic to fill grid with PlanCopy records

                            int iGridCounter = NullDefault.IntDefault; // grid's copy number starts from 1

                            // Numbering continues from the current count, so new copies follow the
                            // existing ones without reusing a number.
                            if (PlanCopyCollectionCount != NullDefault.IntDefault)
                            {
                                iGridCounter = PlanCopyCollectionCount;
                            }
                            else
                            {
                                iGridCounter = 0;
                            }

                            // With 2 existing copies (a count different from IntDefault) and
                            // NumberOfPlans 5, i runs from 2 to 4 and the new copies get
                            // CopyNumber 3, 4 and 5. A failed Add stops the loop and leaves the
                            // link unchanged.
                            for (int i = PlanCopyCollectionCount; i < noOfPlanCopies; i++)
                            {
                                IPlanCopy newPlanCopy = (IPlanCopy)ServerApplication.NewComponent("Welririx.CDR.PlanCopy", null, CurrentUser);

                                iGridCounter++;

                                newPlanCopy.CommonPlanCopy.CopyNumber = iGridCounter;

                                // Each new copy starts In Review with key 0 and a status time of
                                // now.
                                newPlanCopy.CommonPlanCopy.CopyStatus = CopyStatus.InReview;
                                newPlanCopy.CommonPlanCopy.CommonPlanCopyKey = 0;
                                newPlanCopy.CommonPlanCopy.CopyStatusDateTime = System.DateTime.Now;
                                objResult += planCopiesColl.Add(newPlanCopy);
                                if (objResult.HasFailed)
                                {
                                    break;
                                }
                            }

                            if (objResult.IsSuccess)
                            {
                                objResult += EnableHyperLink(GetDecoratedName(strPlanCopyTemplateId));
                            }
                        }
                    }
                }
            }
            return objResult;
        }

        public Result OnClosePlanCopy()
        {
            Result objResult = Result.Success;

            objResult += CloseWindow();

            return objResult;
        }


        private Result ValidatePlanCopy(out bool bValid)
        {
            // bValid starts true and each failed check sets it to false. The returned result
            // reflects only the location load, not whether the input is valid, so callers must
            // check bValid.
            bValid = true;

            Result objResult = Result.Success;

            IPlanCopyCollection PlanCopies = (IPlanCopyCollection)CompList.GetByID(m_COMPID_PLANCOPIES);

            IPlanCopy planCopy = (IPlanCopy)CompList.GetByID(m_COMPID_PLANCOPY);

            // if cbLocation.Checked validate that
            //cbLocationDate (HPRequired true)
            //cbLocation (If IsSinglePlan. then this location not be in use if available)
            if (PlanCopies != null && planCopy != null && (bool)GetControlValue("cbLocation"))
            {
                // A location date equal to DateTimeDefault means no date was entered.
                if (planCopy.CommonPlanCopy.CurrentLocationDateTime == NullDefault.DateTimeDefault)
                {
                    SetValidationMessage(GetDecoratedName("ebLocationDate"), "Required Field");
                    bValid = false;
                }

                // The edit copy's location is loaded to learn whether it may hold only a single
                // plan. The single-plan checks run only when it is found.
                objResult = planCopy.CommonPlanCopy.CurrentLocation.LoadByKey();
                if (objResult.IsSuccess && !objResult.IsNoDataFound && planCopy.CommonPlanCopy.CurrentLocation.IsSinglePlan)
                {
                    bool PlanIsSingle = false;
                    // Codes are compared after trimming and uppercasing, so " ab" and "AB" match.
                    // PlanIsSingle becomes true when any copy in the collection already uses the
                    // chosen location.
                    foreach (IPlanCopy pcopy in PlanCopies)
                    {
                        if (pcopy.CommonPlanCopy.CurrentLocation.Code.Trim().ToUpper() == planCopy.CommonPlanCopy.CurrentLocation.Code.Trim().ToUpper())
                        {
                            PlanIsSingle = true;
                            break;
                        }
                    }

                    GridState paneGridState = (GridState)GetControlValue("gPlanCopy");
                    if (paneGridState != null)
                    {
                        // For a single-plan location the check fails when a copy already has the
                        // code, when more than one grid row is selected (the location would go to
                        // several copies), or when IsLocationInUse reports that it is in use.
                        if (PlanIsSingle || paneGridState.SelectedRows.Count > 1 || planCopy.CommonPlanCopy.IsLocationInUse())
                        {
                            SetValidationMessage(GetDecoratedName("ebLocation"), "Location is in use");
                            bValid = false;
                        }
                    }
                }
            }
            return objResult;
        }

        public Result OnSavePlanCopyClose()
        {
            // Validation runs here and again inside OnSavePlanCopy. The popup is closed only after
            // the save succeeds. When validation fails the window stays open and the result is the
            // one from ValidatePlanCopy.
            Result objResult = Result.Success;

            bool bValid = true;
            objResult = ValidatePlanCopy(out bValid);

            //finds and replaces that need to be done for all the copies selcted in the grid
            if (bValid && ValidatePageControls())
            {
                objResult = OnSavePlanCopy();
                if (objResult.IsSuccess)
                {
                    objResult = OnClosePlanCopy();
                }
            }

            return objResult;
        }

        public Result OnSavePlanCopy()
        {
            Result objResult = Result.Success;

            bool bValid = true;
            objResult = ValidatePlanCopy(out bValid);

            //finds and replaces that need to be done for all the copies selcted in the grid
            if (bValid && ValidatePageControls())
            {
                // Each selected row's CopyNumber cell is parsed with int.Parse, which throws on
                // non-numeric text, and is then used to find the matching copy. The first failed
                // update stops the loop, and the grid is refreshed only when every update
                // succeeded.
                GridState paneGridState = (GridState)GetControlValue("gPlanCopy");
                if (paneGridState != null)
                {
                    foreach (GridState.GridRow copyItem in paneGridState.SelectedRows)
                    {
                        int iCopyNum = int.Parse(copyItem.Cells["CommonPlanCopy.CopyNumber"].Value.ToString());
                        objResult += FindAndUpdateCopy(iCopyNum);
                        if (objResult.HasFailed) break;
                    }

                    if (objResult.IsSuccess)
                    {
                        objResult += paneGridState.Refresh(true);
                    }
                }
            }
            return objResult;
        }

        public Result OnSelectGrid()
        {
            Result lobjResult = Result.Success;
            GridState paneGridState = (GridState)GetControlValue("gPlanCopy");
            if (paneGridState != null)
            {
                // The edit fields take a row's values only when exactly one row is selected. With
                // zero or several rows selected, they are blanked.
                if (paneGridState.SelectedRows.Count == 1)
                {
                    SetControlValue("ebCopyId", paneGridState.SelectedRows[0].Cells["CommonPlanCopy.CopyId"].Value);
                    SetControlValue("ebVersion", paneGridState.SelectedRows[0].Cells["CommonPlanCopy.Version"].Value);
                    SetControlValue("ebLocation", paneGridState.SelectedRows[0].Cells["CommonPlanCopy.CurrentLocation"].Value);
                    SetControlValue("ebType", paneGridState.SelectedRows[0].Cells["CommonPlanCopy.PlanCopyType"].Value);
                    SetControlValue("ebLocationDate", paneGridState.SelectedRows[0].Cells["CommonPlanCopy.CurrentLocationDateTime"].Value);
                }
                else
                {
                    ClearControlValues();
                }
            }
            return lobjResult;
        }

        /// <summary>
        /// For every copy whose CopyNumber equals CopyKey, copies from the shared edit copy only
        /// the fields whose checkbox is ticked. Any exception, including a bool cast of a null
        /// checkbox value, becomes an APPLICATION_ERROR result instead of propagating.
        /// </summary>
        private Result FindAndUpdateCopy(int CopyKey)
        {
            Result lobjResult = Result.Success;
            IPlanCopyCollection PlanCopies = (IPlanCopyCollection)CompList.GetByID(m_COMPID_PLANCOPIES);
            IPlanCopy planCopy = (IPlanCopy)CompList.GetByID(m_COMPID_PLANCOPY);
            if (PlanCopies != null && planCopy != null)
            {
                try
                {
                    foreach (IPlanCopy pcopy in PlanCopies)
                    {
                        if (pcopy.CommonPlanCopy.CopyNumber == CopyKey)
                        {
                            //if this checkbox is selected, put the value into the grid
                            if ((bool)GetControlValue("cbCopyId"))
                            {
                                pcopy.CommonPlanCopy.CopyId = planCopy.CommonPlanCopy.CopyId;
                            }
                            if ((bool)GetControlValue("cbLocation"))
                            {
                                pcopy.CommonPlanCopy.CurrentLocation.Code = planCopy.CommonPlanCopy.CurrentLocation.Code;
                                // The location date is copied only when the new code is non-blank
                                // after trimming. Clearing the location resets the date to
                                // DateTimeDefault, so no date is left without a location.
                                if (!string.IsNullOrEmpty(pcopy.CommonPlanCopy.CurrentLocation.Code.Trim()))
                                {
                                    pcopy.CommonPlanCopy.CurrentLocationDateTime = planCopy.CommonPlanCopy.CurrentLocationDateTime;
                                }
                                else
                                {
                                    pcopy.CommonPlanCopy.CurrentLocationDateTime = NullDefault.DateTimeDefault;
                                }
                            }
                            if ((bool)GetControlValue("cbVersion"))
                            {
                                pcopy.CommonPlanCopy.Version = planCopy.CommonPlanCopy.Version;
                            }
                            if ((bool)GetControlValue("cbType"))
                            {
                                pcopy.CommonPlanCopy.PlanCopyType.Code = planCopy.CommonPlanCopy.PlanCopyType.Code;
                            }
                        }
                    }
                }
                catch (Exception Ex)
                {
                    lobjResult += new Result((int)ResultCode.APPLICATION_ERROR, ResultSeverity.Error, Ex.Message, Ex);
                }
            }
            return lobjResult;
        }

        private Result DisableHyperLink(string ctlName)
        {
            Result lobjResult = Result.Success;

            // Hides the control by queuing a page command that sets its Visible attribute to
            // false. The command's result is merged into the return value.
            lobjResult += Page.AddCommand(new CmdSetControlAttribute(ctlName, "Visible", false));

            return lobjResult;
        }

        private Result EnableHyperLink(string ctlName)
        {
            Result lobjResult = Result.Success;

            // Mirror of DisableHyperLink: it queues a command that sets Visible to true.
            lobjResult += Page.AddCommand(new CmdSetControlAttribute(ctlName, "Visible", true));

            return lobjResult;
        }

        private void ClearControlValues()
        {
            // ebCopyNo is blanked as well, although OnSelectGrid never fills it. The date field is
            // reset to DateTimeDefault rather than to empty text.
            SetControlValue("ebCopyId", "");
            SetControlValue("ebVersion", "");
            SetControlValue("ebLocation", "");
            SetControlValue("ebType", "");
            SetControlValue("ebCopyNo", "");
            SetControlValue("ebLocationDate", NullDefault.DateTimeDefault);
        }

        private Result ClearAllSiteInformation()
        {
            // The parameterless form passes false to the overload.
            return ClearAllSiteInformation(false);
        }

        #endregion Built-in definition - do not remove

    }
}
