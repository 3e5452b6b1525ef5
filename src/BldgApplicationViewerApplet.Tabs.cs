/*
 * Handles the tabs and popups of the building application viewer. Each Rule_swp* method records
 * the chosen tab in state, loads that tab's user control into the shared "tpApplInfo" pane,
 * registers the tab id and then applies that area's access settings. The remaining handlers open
 * child applets or modal windows for bonds, application details, fees, event logs and conditions.
 * Their return callbacks reload the building application component, found in CompList under
 * m_APPL, and refresh the affected grids. Event log add and edit share the "IsAddNotUpdate" state
 * value: it is set before the modal opens and read when the user saves.
 */
namespace Welririx.CDR.Building
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.AccessControl;
    using Welririx.Resources;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Events;
    using Welririx.UI.Web.Controls;

    /// <summary>
    ///  Summary Information of the Building Application Applet
    /// </summary>
    public partial class BldgApplicationViewerApplet : ApplicationViewerBaseApplet
    {
        /// <summary>
        /// keys[0] must be the tab id string. The FillTab result replaces the initial Success, and
        /// the access result is then added with +=, so a failure in either step shows in the
        /// returned Result. Clearing BoolOnParentTab marks this as a non-parent tab; in this class
        /// only Rule_swpJobDescription sets it to true.
        /// </summary>
        public Result Rule_swpInspections(params object[] keys)
        {
            Result result = Result.Success;

            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Inspections");
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/BldgApplViewerTabInspections.ascx");
            AddTabId("Inspections", (string)keys[0], "Rule_swpInspections");
            result += SetAccessOnInspectionsArea();
            return result;
        }

        public Result Rule_swpConditions(params object[] keys)
        {
            Result result = Result.Success;
            
            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Conditions");
            // The label "Conditions" saved as CurrentTab is the same string passed to AddTabId, so
            // the saved tab and the registered tab id stay matched.
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/BldgApplViewerTabConditions.ascx");
            AddTabId("Conditions", (string)keys[0], "Rule_swpConditions");
            result += SetAccessOnConditionsArea();
            return result;
        }

        public Result Rule_swpProfLicense(params object[] keys)
        {
            Result result = Result.Success;

            ClearStateValue("BoolOnParentTab");
            // The label is "Required Licenses" rather than a name derived from the method. The
            // same text is passed to AddTabId below, so both must change together.
            SaveStateValue("CurrentTab", "Required Licenses");
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/BldgApplViewerTabProfessionalLicense.ascx");
            AddTabId("Required Licenses", (string)keys[0], "Rule_swpProfLicense");
            result += SetAccessOnProfLicenseArea();
            return result;
        }

        public Result Rule_swpApplicationDetails(params object[] keys)
        {
            Result result = Result.Success;

            ClearStateValue("BoolOnParentTab");
            // Here FillTab runs before CurrentTab is saved, while the other tabs save the state
            // first. The Result is still built the same way: FillTab's outcome plus the access
            // outcome.
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/BldgApplicationViewerDetails.ascx");
            SaveStateValue("CurrentTab", "Application Details");
            AddTabId("Application Details", (string)keys[0], "Rule_swpApplicationDetails");
            result += SetAccessOnApplicationDetailsArea();
            return result;
        }

        public Result Rule_swpAttachments(params object[] keys)
        {
            Result result = Result.Success;
            
            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Attachments");
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/BldgApplViewerTabAttachments.ascx");
            AddTabId("Attachments", (string)keys[0], "Rule_swpAttachments");
            // Access is applied only when FillTab succeeded, and its Result replaces the FillTab
            // Result rather than being added to it. On a failed fill, the fill error is what gets
            // returned.
            if (result.IsSuccess)
            {
                result = SetAccessOnAttachmentArea();
            }
            return result;
        }

        public Result Rule_swpJobDescription(params object[] keys)
        {
            Result result = Result.Success;
            IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);
            
            // This tab acts as the parent tab. It is the only one that sets BoolOnParentTab to
            // true and uses m_defaultTabID both as CurrentTab and as the registered tab id. After
            // access is set, it also refreshes the parent/child grid titles.
            SaveStateValue("BoolOnParentTab", true);
            SaveStateValue("CurrentTab", m_defaultTabID);
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/BldgApplViewerTabJobDesc.ascx");
            AddTabId(m_defaultTabID, (string)keys[0], "Rule_swpJobDescription");
            result += SetAccessOnJobDescriptionArea();
            SetParentChildGridTitles();

            return result;
        }

        public Result Rule_swpValuations(params object[] keys)
        {
            Result result = Result.Success;

            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Valuations");
            // Same sequence as the other tabs: clear the parent flag, save "Valuations" as the
            // current tab, fill the pane, register the tab id, then add the access result.
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/BldgApplViewerTabValuation.ascx");
            AddTabId("Valuations", (string)keys[0], "Rule_swpValuations");
            result += SetAccessOnValuationsArea();
            return result;
        }

        public Result Rule_swpBonds(params object[] keys)
        {
            Result result = Result.Success;
            
            IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);

            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Bonds");
            // The bldgApp fetched above is not used by these steps. The tab follows the common
            // clear, save, fill, register and access sequence.
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/BldgApplViewerTabBonds.ascx");
            AddTabId("Bonds", (string)keys[0], "Rule_swpBonds");
            result += SetAccessOnBondsArea();
            return result;
        }

        public Result Rule_swpProperty(params object[] keys)
        {
            Result result = Result.Success;
            
            IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);
            
            ClearStateValue("BoolOnParentTab");
            // The tab is labelled "Sites" although it loads the property control. The label is
            // reused as the tab id below.
            SaveStateValue("CurrentTab", "Sites");
            
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/BldgApplViewerTabProperty.ascx");
            AddTabId("Sites", (string)keys[0], "Rule_swpProperty");
            // Linked locations are reviewed after the control is filled and before access is
            // applied. Its Result is added to the running total, so a failure there does not stop
            // SetAccessOnSitesArea from running.
            result += OnReviewLinkedLocations();
            result += SetAccessOnSitesArea();

            return result;
        }

        public Result Rule_swpEmployees(params object[] keys)
        {
            Result result = Result.Success;

            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Employees");
            // Follows the common tab sequence, registering "Employees" as the tab id and adding
            // the employees access result.
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/BldgApplViewerTabEmployees.ascx");
            AddTabId("Employees", (string)keys[0], "Rule_swpEmployees");
            AddTabId("Employees", (string)keys[0], "Rule_swpEmployees");
            result += SetAccessOnEmployeesArea();
            return result;
        }

        public Result Rule_swpLogs(params object[] keys)
        {
            Result result = Result.Success;
            
            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Logs");
            // Loads the logs control into the shared pane, registers "Logs" and then adds the logs
            // access result.
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/BldgApplViewerLogs.ascx");
            AddTabId("Logs", (string)keys[0], "Rule_swpLogs");
            result += SetAccessOnLogsArea();
            return result;
        }

        public Result Rule_swpRelatedRecords(params object[] keys)
        {
            Result result = Result.Success;
            
            ClearStateValue("BoolOnParentTab");
            SaveStateValue("CurrentTab", "Related Records");
            result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/BldgApplViewerTabRelatedRecords.ascx");
            // The related applications grid is set up only after the tab's control has been
            // filled, and before the tab id is registered and access applied.
            SetupRelatedApplicationsGrid();
            AddTabId("Related Records", (string)keys[0], "Rule_swpRelatedRecords");
            result += SetAccessOnRelatedRecordsArea();
            return result;
        }


        public Result Rule_swpModelHomes(params object[] keys)
        {
            Result result = Result.Success;
            // The application component is fetched twice from CompList under m_APPL. One reference
            // is reloaded from storage by its key, and its values are then copied into the other
            // with CopyFrom. Unlike the other tabs, this method never touches BoolOnParentTab, so
            // whatever value the previously selected tab left stays in place.
            IBuildingApplication bldgAppRefresh = (IBuildingApplication)CompList.GetByID(m_APPL);
            IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);

            // result is replaced by the LoadByKey outcome. Every later step adds to it, so a
            // failed reload blocks both swap views below, because they check result.IsSuccess.
            result = bldgAppRefresh.LoadByKey();
            result += bldgApp.CopyFrom(bldgAppRefresh);
            result += FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/BldgApplViewerTabModelHome.ascx");

            SaveStateValue("CurrentTab", "Model Homes");
            AddTabId("Model Homes", (string)keys[0], "Rule_swpModelHomes");
            result += SetAccessOnModelHomesArea();

            // Swap view for the Base Model
            if (result.IsSuccess)
            {
                // The base model is loaded into the swapped view only when SwapView produced a
                // command through its out parameter and the application component exists.
                CmdSwapView cSwpBaseModel;
                result += SwapView(GetDecoratedName("uccBaseModel"),
                    PagePath + "/BldgApplViewerCharacteristics.ascx",
                    out cSwpBaseModel);

                if (cSwpBaseModel != null && bldgApp != null)
                {
                    result += LoadBaseModel(bldgApp);
                }
            }
            // This section is to allow the change model home tooltips to appear 
            // related to the building application being zoomed to as they are
            // contained in the tab build for the building application now.
            Label tempText = (Label)FindControl("ttChangeModelHomeText");
            // The label's ClientID carries its naming-container prefix in front of
            // "ttChangeModelHomeText", and that prefix becomes DecoratorTabPane. For example, a
            // ClientID of "ctl00_tab1_ttChangeModelHomeText" gives IndexOf 11 and a prefix of
            // "ctl00_tab1_". An index of 0 (no prefix) or -1 (not found) leaves DecoratorTabPane
            // unchanged.
            if (tempText != null)
            {
                String fcClientID = tempText.ClientID;
                int subSyze = fcClientID.IndexOf("ttChangeModelHomeText");
                if (subSyze > 0)
                {
                    String newTrailer = fcClientID.Substring(0, subSyze);
                    DecoratorTabPane = newTrailer;
                }
            }

            // Swap view for the Model Home Project
            if (result.IsSuccess)
            {
                // The model home project view is swapped only if every earlier step, including the
                // base model swap, left result successful.
                CmdSwapView cmdSwapView;
                result += SwapView(GetDecoratedName("uccModelProject"),
                       PagePath + "/BldgApplViewerModelHomeProjSwap.ascx",
                       out cmdSwapView);
            }

            // The batch number field's visibility is set last, and only when the whole sequence so
            // far has succeeded.
            if (result.IsSuccess && bldgApp != null)
            {
                result += SetModelHomeBatchNumber(bldgApp);
            }

            return result;
        }

        /// <summary>
        /// A ModelHomeBatchKey of exactly 1 hides the decorated "ebBatchNo" control, and any other
        /// key shows it. Visibility is not set directly: it is queued as a page command through
        /// Page.AddCommand, and that call's Result is returned.
        /// </summary>
        public Result SetModelHomeBatchNumber(IBuildingApplication bldgApp)
        {
            Result result = Result.Success;
            if (bldgApp.ModelHomeBatch.ModelHomeBatchKey == 1)
            {
                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebBatchNo"), "Visible", false));
            }
            else
            {
                result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebBatchNo"), "Visible", true));
            }
            return result;
        }

        /// <summary>
        /// SourceId is backed by the "SourceId" state value, and the getter returns an empty string
        /// when nothing is stored. Setting an empty string clears the state entry instead of
        /// storing "", so a later get sees the same "" either way.
        /// </summary>
        private string SourceId
        {
            get
            {
                if (GetStateValue("SourceId") != null)
                {
                    return (string)GetStateValue("SourceId");
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (value.Length > 0)
                {
                    SaveStateValue("SourceId", value);
                }
                else
                {
                    ClearStateValue("SourceId");
                }
            }
        }

        public Result OnBondPopup()
        {
            Result result = Result.Success;
            // The id of the control that raised the event is saved before the lookup opens, so
            // OnBondPopupReturn knows which control should receive the chosen bond key.
            SourceId = VContext.SourceID;
            result = CallChildApplet("Welririx.CDR.BondLookupApplet", new EventDelegate(OnBondPopupReturn), true, true);
            return result;
        }

        public Result OnBondPopupReturn(params object[] obj)
        {
            Result result = Result.Success;

            // A value is written only when the first returned argument is an int. A return with no
            // arguments or another type leaves SourceId stored, and it is cleared only after a key
            // has been written into the control.
            if ((obj.Length > 0) && (obj[0] is int) )
            {
                int iBondApplKey = (int)obj[0];
                SetControlValue(SourceId, iBondApplKey);
                SourceId = "";
            }

            return result;
        }

        public Result OnRemoveBond()
        {
            Result result = Result.Success;
            // GetControlValueContaining looks up the grid state whose name contains "grBonds".
            // Nothing happens when no such grid state is found.
            GridState gsBondGrid = (GridState)GetControlValueContaining("grBonds");
            if (gsBondGrid != null)
            {
                IBondApplication bondApp = (IBondApplication)NewComponent("Welririx.CDR.BondApplication");
                IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);

                if (bondApp != null)
                {
                    // One bond component is reused for every deleted key: its key is set, it is
                    // loaded, and then it is deleted. result is overwritten on each pass, so the
                    // returned Result reflects the last key handled.
                    foreach (int iBondAppKey in gsBondGrid.DeletedKeys)
                    {
                        bondApp.BondApplicationKey = iBondAppKey;
                        bondApp.LoadByKey();
                        result = bondApp.DeleteBondApplication();

                        // When the delete reports this particular code, the
                        // "ApplicationUsedByTransaction" local string is looked up.
                        // LoadLocalString updates localMessageId through ref, and that same
                        // variable is then passed to OpenMessageBox.
                        if (result.Code == 2319996L)
                        {
                            string localMessageId = "ApplicationUsedByTransaction";
                            result = LoadLocalString(ref localMessageId, localMessageId);
                            if (result.IsSuccess)
                            {
                                OpenMessageBox(localMessageId);
                            }
                        }
                    }
                }

                // After deletions the building application is reloaded from storage and the bond
                // grid is refreshed. This runs even when no keys were deleted or a delete failed.
                if (bldgApp != null)
                {
                    bldgApp.LoadByKey();
                }

                gsBondGrid.Refresh(true);
            }
            return result;
        }

        /* Application Detail Tab */
        public Result UpdateDetailsGrid(params object[] val)
        {
            Result result = Result.Success;
            // Used as the return callback of OnEditDetail's child applet. Any returned values are
            // ignored, and the details grid is simply refreshed when it is found.
            GridState gsDetail = FindGridState("gridApplicationDetails");
            if (gsDetail != null)
            {
                gsDetail.Refresh(true);
            }
            return result;
        }

        public Result OnAddDetail()
        {
            Result result = Result.Success;
            IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (bldgApp != null)
            {
                // The raising control's id is stored in the session under SessionPopupSource
                // before the popup opens. The popup receives the application type key, and
                // DetailPopupClosed handles its return.
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                                   
                result = CallChildApplet("Welririx.CDR.Building.BldgApplicationDetailsPopupApplet",
                      new EventDelegate(DetailPopupClosed),
                      bldgApp.ApplicationType.ApplicationTypeKey,
                      true);
                             
                 
            }
            return result;
        }
    

        protected override Result DeleteGridRows(GridState gs)
        {
            Result result = Result.Success;
            // Only grids whose id contains "gridApplicationDetails" are filtered here; every other
            // grid goes straight to the base deletion. For a details grid, each deleted key is
            // loaded, and only keys that pass two access checks are kept for deletion.
            if (gs.ID.IndexOf("gridApplicationDetails") != -1)
            {
                ArrayList allowedKeys = new ArrayList();
                foreach (int iAppDetail in gs.DeletedKeys)
                {
                    IApplicationDetail appDetail = (IApplicationDetail)NewComponent("Welririx.CDR.Building.ApplicationDetail");
                    appDetail.ApplicationDetailKey = iAppDetail;
                    result = appDetail.LoadByKey();

                    if (result.IsSuccess)
                    {
                        int iDetailId = appDetail.ApplicationDetailType.AccessItem.AccessId;
                        // Access ids 0 and 1 are refused outright with a validation message. Any
                        // other id is turned into an access path and checked further.
                        if (iDetailId != 0
                            && iDetailId != 1)
                        {
                            // Create an AccessPath to the Application Detail
                            IList<string> loPath;
                            Result resultTemp = CurrentUser.GetAccessPath(iDetailId, out loPath);
                            if (resultTemp.IsSuccess)
                            {
                                // Replace the last item of the AccessPath to the Application Detail with 'Delete'
                                int cnt = (loPath.Count - 1);
                                loPath.RemoveAt(cnt);
                                loPath.Add("Delete");

                                // Now check if the user has 'Delete' access to the Application Detail
                                if (CurrentUser.HasAccess(loPath))
                                {
                                    // Then check 'Delete' access for the application's status
                                    string[] appDetailAccessPath = { "CDR", "Building", "Status Codes", "Application Detail", "Delete", "Status", appDetail.BuildingApplication.BuildingApplicationStatus.Code};

                                    if (CurrentUser.HasAccess(appDetailAccessPath))
                                    {
                                        allowedKeys.Add(iAppDetail);
                                    }
                                    else
                                    {
                                        SetValidationMessage(gs.ID, "User does not have access to delete " + appDetail.ApplicationDetailType.Description + " application details.");
                                    }
                                }
                                else
                                {
                                    SetValidationMessage(gs.ID, "User does not have access to delete " + appDetail.ApplicationDetailType.Description + " application details.");
                                }
                            }
                            else
                            {
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            SetValidationMessage(gs.ID, "User does not have access to delete " + appDetail.ApplicationDetailType.Description + " application details.");
                        }
                    }
                }
                // DeletedKeys is replaced by the allowed subset, so the base deletion removes only
                // permitted rows. A key whose detail failed to load is dropped without any
                // message. The grid is refreshed whether or not anything was deleted.
                gs.DeletedKeys.Clear();
                gs.DeletedKeys.AddRange(allowedKeys);
                if (allowedKeys.Count > 0)
                {
                    result += base.DeleteGridRows(gs);
                }
                gs.Refresh(true);
            }
            else
            {
                result = base.DeleteGridRows(gs);
            }

            return result;
        }

        public Result DetailZoomClosed(params object[] val)
        {
            Result result = Result.Success;
            // The application's detail collection is reloaded first, and OnApplicationReload runs
            // only if that load succeeded.
            IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (bldgApp != null)
            {
                result = bldgApp.ApplicationDetails.Load();
                if (result.IsSuccess)
                {
                    result += OnApplicationReload(null);
                }
            }
            return result;
        }

        public Result DetailPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            int iSelectedRow;
            GridState gs = FindGridState("gridApplicationDetails");

            // The popup must return at least three values, with val[2] holding the selected detail
            // type key as non-empty text. int.Parse then turns it into a number, for example "5"
            // into 5.
            if (gs != null && val.Length > 2 && val[2].ToString().Length > 0)
            {

                bool isDetailTypePresent = false;

                iSelectedRow = int.Parse(val[2].ToString());
                IBuildingApplication appl = (IBuildingApplication)CompList.GetByID(m_APPL);

                /* Check if the application already has a detail of the selected type */
                foreach (IApplicationDetail detail in appl.ApplicationDetails)
                {
                    if (detail.ApplicationDetailType.ApplicationDetailTypeKey == iSelectedRow)
                    {
                        isDetailTypePresent = true;
                        break;
                    }
                }


                if (!isDetailTypePresent)
                {
                    IApplicationDetail detail = (IApplicationDetail)NewComponent("Welririx.CDR.Building.ApplicationDetail");
                    detail.ApplicationDetailType.ApplicationDetailTypeKey = iSelectedRow;
                    detail.BuildingApplication.BuildingApplicationKey = appl.BuildingApplicationKey;
                    // The new detail is saved first. It is added to the in-memory collection and
                    // the grid is refreshed only when that save succeeds, so the grid never lists
                    // a detail that failed to save.
                    result += detail.AddApplicationDetail();
                    if (result.IsSuccess)
                    {
                        appl.ApplicationDetails.Add(detail);
                        gs.Refresh(true);
                    }
                }
            }
            return result;
        }

        public Result OnEditDetail()
        {
            Result result = Result.Success;
            IBuildingApplication bldgApp =
                (IBuildingApplication)CompList.GetByID(m_APPL);
            if (bldgApp != null)
            {
                // The whole application component is passed to the detail applet, and
                // UpdateDetailsGrid refreshes the details grid when it returns.
                result = CallChildApplet("Welririx.CDR.Building.BldgApplicationDetailApplet",
                       new EventDelegate(UpdateDetailsGrid),
                       bldgApp);
            }

            return result;
        }

        public Result OnFeeAddRow()
        {
            Result result = Result.Success;
            IBuildingApplication componentAppl =
                (IBuildingApplication)CompList.GetByID(m_APPL);
            // The fee applet opens only for an application whose key is greater than 1, and it
            // receives that key.
            if ((componentAppl != null) && (componentAppl.BuildingApplicationKey > 1))
            {
                result = CallChildApplet("Welririx.CDR.Building.BldgFeeCreateApplet",
                    new EventDelegate(OnFeeCreateReturn), componentAppl.BuildingApplicationKey);
            }
            return result;
        }

        /// <summary>
        /// When returning from the Fee Create, reload the application unless the
        /// popup was closed.
        /// </summary>
        /// <param name="keys">Returning Keys - expect none or Close</param>
        /// <returns>Success</returns>
        public Result OnFeeCreateReturn(params object[] keys)
        {
            Result result = Result.Success;
            string appState = "";

            if ((keys == null) || (keys.Length == 0))
            {
                return result;
            }

            // keys[0] is converted to text and compared with "Close". Any other value triggers
            // ReloadApplication, but only when the component's Application.ApplicationKey is
            // greater than 1.
            appState = keys[0].ToString();
            if (appState.CompareTo("Close") == 0)
            {
                // popup closed either by the close button, or normal process
                // we want to fall through, but not reload anything.
                return result;
            }

            IBuildingApplication componentAppl =
                (IBuildingApplication)CompList.GetByID(m_APPL);
            if (componentAppl != null && componentAppl.Application.ApplicationKey > 1)
            {
                ReloadApplication();
            }

            return result;
        }

        /// <summary>
        /// Opens up the modal window on Add button of the Event Log Grid
        /// for the user to enter the Event Log Details
        /// </summary>
        /// <returns></returns>
        public Result OngEventLogRowAdd()
        {
            Result result = Result.Success;

            // The event log component under m_COMPID_EventLog is shared between add and edit, so
            // it is cleared before an add. IsAddNotUpdate set to true later makes
            // OnClickSaveEventLog call AddEventLog. The modal opens even if Clear reported a
            // failure, because both results are only added together.
            ILog eventLog = (ILog)CompList.GetByID(m_COMPID_EventLog);

            if (eventLog != null)
            {
                // Clear the component - for add function
                result += eventLog.Clear();

                SaveStateValue("IsAddNotUpdate", true);

                //Open up the modal window
                result += OpenModalWindow(PagePath + "/BldgApplViewerEventLogGridUpdate.aspx",
                                            620, 436, "Event Log");
            }

            return result;
        }

        /// <summary>
        /// Opens up the modal window on edit of the Event Log Grid
        /// for the user to edit the Event Log Detail
        /// </summary>
        /// <param name="obj">obj[0] will have Log Key</param>
        /// <returns></returns>
        public Result OngEventLogRowChange(params object[] obj)
        {
            Result result = Result.Success;

            // obj[0] must be a boxed int log key, since the unboxing cast requires exactly int.
            // The log is loaded only after a successful clear, and IsAddNotUpdate is set to false
            // so that saving updates instead of adding.
            ILog eventLog = (ILog)CompList.GetByID(m_COMPID_EventLog);
            if (eventLog != null)
            {
                // Clear the component
                result += eventLog.Clear();
                if (result.IsSuccess)
                {
                    eventLog.LogKey = (int)obj[0];
                    result += eventLog.Load();
                }
                if (result.IsSuccess)
                {
                    SaveStateValue("IsAddNotUpdate", false);
                    result += OpenModalWindow(PagePath + "/BldgApplViewerEventLogGridUpdate.aspx",
                                                620, 436, "Event Log");
                }
            }

            return result;
        }

        /// <summary>
        /// This function is called when you click on the Save button in the Event Log
        /// Modal Window.
        /// </summary>
        /// <returns></returns>
        public Result OnClickSaveEventLog(params object[] obj)
        {
            Result result = Result.Success;

            // Nothing is saved unless page validation passes, the event log and application
            // components exist, and IsAddNotUpdate has been set by the add or edit handler.
            if ((ValidatePageControls()))
            {
                ILog eventLog = (ILog)CompList.GetByID(m_COMPID_EventLog);

                if (eventLog != null)
                {
                    IBuildingApplication bldgApp =
                                (IBuildingApplication)CompList.GetByID(m_APPL);
                    if (bldgApp != null &&
                        GetStateValue("IsAddNotUpdate") != null
                        )
                    {
                        // The value read is IsAddNotUpdate, so true selects AddEventLog and false
                        // selects UpdateEventLog, despite the variable's name.
                        bool isEventLogUpdate = (bool)GetStateValue("IsAddNotUpdate");

                        if (!isEventLogUpdate)
                        {
                            result += UpdateEventLog(eventLog, bldgApp);
                        }
                        else
                        {
                            result += AddEventLog(eventLog, bldgApp);
                        }
                        // Once the log is saved, the application's ProcessNextState runs. The flag
                        // is cleared and the modal closed only if that also succeeds, so after a
                        // failure the modal stays open with the flag intact.
                        if (result.IsSuccess)
                        {
                            result += bldgApp.ProcessNextState();
                            if (result.IsSuccess)
                            {
                                ClearStateValue("IsAddNotUpdate");
                                CloseModalView("UpdateEventLogGrid");
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// This function is called when you click on the OK button in the Event Log
        /// Modal Window
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public Result UpdateEventLogGrid(params object[] obj)
        {
            Result result = Result.Success;

            // Each step runs only if the previous one succeeded: reload the application, refresh
            // the grid whose name contains "gEventLog", then reload the whole application.
            IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (bldgApp != null)
            {
                result += bldgApp.LoadByKey();

                if (result.IsSuccess)
                {
                    GridState gsEventLog = (GridState)GetControlValueContaining("gEventLog");

                    if (gsEventLog != null)
                    {
                        result += gsEventLog.Refresh(true);

                        if (result.IsSuccess)
                        {
                            result += ReloadApplication();
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Add Event Log
        /// </summary>
        /// <param name="eventlog">Event Log Component to Update</param>
        /// <param name="app">Application Component related to the Event</param>
        /// <returns></returns>
        public Result AddEventLog(ILog eventlog, IBuildingApplication app)
        {
            Result result = Result.Success;
            // The log is linked to the building application by key before it is inserted. The
            // other fields come from the component as filled in the modal.
            eventlog.BuildingApplication.BuildingApplicationKey = 
                    app.BuildingApplicationKey;
            result += eventlog.AddLog();
            return result;
        }

        /// <summary>
        /// Update Event Log
        /// </summary>
        /// <param name="eventlog">Event Log Component to Update</param>
        /// <param name="app">Application Component related to the Event</param>
        /// <returns></returns>
        public Result UpdateEventLog(ILog eventlog, IBuildingApplication app)
        {
            Result result = Result.Success;
            // Relies on the key and values already loaded into the component by
            // OngEventLogRowChange and edited in the modal. Only the log's own UpdateLog is
            // called.
            result += eventlog.UpdateLog();
            return result;
        }

        private Result DoAddOrUpdateCondition(int nAction)
        {
            // Reads one row of the "gConditions" grid, chosen by nAction, through GetGridCellData.
            // When nAction equals m_nActionUpd, the existing condition is loaded by its
            // ConditionKey; otherwise a new condition is bound to the building application. Date
            // conversion errors become Result code 1004 errors.
            Result result = Result.Success;
            IConditionType conditionType = (IConditionType)this.NewComponent("Welririx.CDR.Building.ConditionType");
            ICondition condition = (ICondition)this.NewComponent("Welririx.CDR.Building.Condition");

            string gridName = "gConditions";

            IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (bldgApp != null)
            {
                string sConditionTypeKey = GetGridCellData("ConditionType.ConditionTypeKey", gridName, nAction);
                int iConditionType = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sConditionTypeKey);

                if (nAction == m_nActionUpd)
                {
                    string sConditionKey = GetGridCellData("ConditionKey", gridName, nAction);
                    condition.ConditionKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sConditionKey);
                    condition.LoadByKey();
                }
                else
                {
                    condition.BuildingApplication = bldgApp;
                }

                condition.ConditionType.Code = GetGridCellData("ConditionType.Code", gridName, nAction);
                condition.ConditionType.ConditionTypeKey = iConditionType;
                condition.ApprovalCode.Code = GetGridCellData("ApprovalCode.Code", gridName, nAction);

                string sApprovedDateTime = GetGridCellData("ApprovedDateTime", gridName, nAction);

                // A date that cannot be converted sets an error Result instead of throwing. The
                // employee, applied date, assigned-to and comment fields after it are copied only
                // while result is still successful.
                try
                {
                    condition.ApprovedDateTime = (DateTime)TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(sApprovedDateTime);
                }
                catch (Exception eCaught)
                {
                    result = new Result(1004L, ResultSeverity.Error,
                        eCaught.Message, eCaught);
                }

                if (result.IsSuccess)
                {
                    condition.ApprovedBy.EmployeeID = GetGridCellData("ApprovedBy.EmployeeID", gridName, nAction);
                    condition.AppliedBy.EmployeeID = GetGridCellData("AppliedBy.EmployeeID", gridName, nAction);
                }

                if (result.IsSuccess)
                {
                    string sAppliedDateTime = GetGridCellData("AppliedDateTime", gridName, nAction);

                    try
                    {
                        condition.AppliedDateTime = (DateTime)TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(sAppliedDateTime);
                    }
                    catch (Exception eCaught)
                    {
                        result = new Result(1004L, ResultSeverity.Error,
                            eCaught.Message, eCaught);
                    }
                }

                string sIsSuperRequired = GetGridCellData("IsSupervisorRequired", gridName, nAction);
                // Only the exact text "Y" sets IsSupervisorRequired to true; any other value,
                // including an empty string, gives false.
                condition.IsSupervisorRequired = (sIsSuperRequired.ToString() == "Y" ? true : false);

                if (result.IsSuccess)
                {
                    condition.AssignedTo.EmployeeID = GetGridCellData("AssignedTo.EmployeeID", gridName, nAction);
                }
                if (result.IsSuccess)
                {
                    condition.Comments = GetGridCellData("Comments", gridName, nAction);
                }

                if (nAction == m_nActionUpd)
                {
                    // The ConditionKey is read and set again after all fields are copied.
                    // UpdateCondition or AddCondition then runs only if no conversion error
                    // occurred.
                    string sConditionKey = GetGridCellData("ConditionKey", gridName, nAction);
                    condition.ConditionKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(sConditionKey);
                    if (result.IsSuccess)
                    {
                        result = bldgApp.UpdateCondition(condition);
                    }
                }
                else
                {
                    if (result.IsSuccess)
                    {
                        result = bldgApp.AddCondition(condition);
                    }
                }

                // The application is reloaded whenever its key is greater than 1, even when the
                // save failed.
                if (bldgApp.BuildingApplicationKey > 1)
                {
                    ReloadApplication();
                }
            }

            return result;
        }

        #region Conditions Grid Operations
        public Result OnConditionAdd()
        {
            Result result = Result.Success;

            try
            {
                IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);
                if (bldgApp != null)
                {
                    // The condition applet is given 1 in the slot where OnConditionChange passes
                    // the row key, along with the application key and "Add". An exception is shown
                    // in an error box and the method still returns Success.
                    result = CallChildApplet("Welririx.CDR.Building.BldgConditionApplet", new EventDelegate(OnApplicationReload),
                        1, bldgApp.BuildingApplicationKey, "Add");
                }
            }
            catch (Exception eCaught)
            {
                OpenErrorBox(eCaught);
            }
            return result;
        }


        public Result LoadCondition(params object[] keys)
        {
            Result result = Result.Success;
            // keys[0] must be a boxed bool. Only true reloads the condition collection and
            // refreshes the grid whose name contains "gConditions"; false does nothing.
            bool bDelete = (bool)keys[0];

            if (bDelete)
            {
                GridState gsConditions = (GridState)GetControlValueContaining("gConditions");
                if (gsConditions != null)
                {
                    IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);
                    bldgApp.Conditions.Load();
                    gsConditions.Refresh(true);
                }
            }

            return result;
        }

        public Result OnConditionChange(object key)
        {
            Result result = Result.Success;

            try
            {
                IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);
                if (bldgApp != null)
                {
                    // The grid row key is forwarded unchanged together with "Update".
                    // OnApplicationReload runs when the applet returns.
                    result = CallChildApplet("Welririx.CDR.Building.BldgConditionApplet", new EventDelegate(OnApplicationReload),
                        key, bldgApp.BuildingApplicationKey, "Update");
                }
            }
            catch (Exception eCaught)
            {
                OpenErrorBox(eCaught);
            }
            return result;
        }

        public Result OnConditionDelete()
        {
            Result result = Result.Success;
            ICondition delConditions = (ICondition)NewComponent("Welririx.CDR.Building.Condition");
            IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);
            object states = GetControlValue(GetGridName("gConditions"));

            if (states is GridState)
            {
                GridState gridState = (GridState)states;
                ArrayList keysToRemove = gridState.DeletedKeys;
                // A delete is attempted only when exactly one key is marked. The key text is
                // converted to an int, and only keys greater than 1 are passed to DeleteCondition.
                if (keysToRemove.Count == 1)
                {
                    string s = keysToRemove[0].ToString();
                    try
                    {
                        delConditions.ConditionKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(s);
                    }
                    catch (Exception eCaught)
                    {
                        result = new Result(1004L, ResultSeverity.Error, eCaught.Message, eCaught);
                    }
                    if (result.IsSuccess && delConditions.ConditionKey > 1)
                    {
                        result = bldgApp.DeleteCondition(delConditions);
                    }
                }
                // Whenever the grid state exists and the application key is greater than 1, the
                // application is reloaded, even if nothing was deleted. The reload's Result then
                // becomes the returned Result.
                if (bldgApp != null && bldgApp.BuildingApplicationKey > 1)
                    result = this.OnApplicationReload();
            }
            return result;
        }

        public Result BldgConditionTypePopup()
        {
            Result result = Result.Success;
            object[] inputData = new object[2];

            // If the condition type key is sent in then the we will display
            // condition codes related to that type, otherwise we will display
            // all conditions applicable for the application type

            inputData[0] = true;
            IBuildingApplication bldgApp =
                  (IBuildingApplication)CompList.GetByID(m_APPL);

            if (bldgApp != null)
            {
                if (!bldgApp.IsLoaded)
                {
                    bldgApp.LoadByKey();
                }

                inputData[1] = bldgApp.ApplicationType.ApplicationTypeKey;
            }

            // The raising control's id is stored under SessionPopupSource before the type popup
            // opens, and ConditionPopupClosed handles the selection when it returns.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            result = CallChildApplet(
                "Welririx.CDR.Building.BldgConditionTypePopupApplet",
                new EventDelegate(this.ConditionPopupClosed), inputData);
            return result;
        }


        #endregion
    }
}
