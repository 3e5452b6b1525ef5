using System;
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.CDR;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// This class is used to create the Application Start page for Building. 
    /// The page represents a tabbed order tracking interface.
    /// </summary>
    public partial class BuildingApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
        #region Rule Methods

        /// <summary>
        /// This rule will be called when a row in the Linked App Grid has been double clicked.
        /// There will be a drilldown to display the Building Application.
        /// </summary>
        /// <param name="dKey">the Parameter</param>        
        /// <returns>Success if successful, Fail otherwise</returns>
        public Result OnZoomLinkedApp(System.Object dKey)
        {
            Result e = Result.Success;

            // dKey must be a boxed int. The cast runs before the try, so any other type throws to
            // the caller.
            int selectedKey = (int)dKey;
            short relatedProdFam = 0;
            
            try
            {
                GridState oldState = (GridState)this.GetControlValue(this.GetDecoratedName("gdApplication"));

                // A selected grid row overrides dKey, and its cells supply both the key and the
                // product family. Without a selection nothing opens.
                if (oldState != null && oldState.SelectedRows.Count > 0)
                {
                    selectedKey = (int)oldState.SelectedRows[0].Cells["gcApProdKey"].Value;
                    relatedProdFam = (short)oldState.SelectedRows[0].Cells["gcFamilyEnum"].Value;
                    switch(relatedProdFam)
                    {
                        // Only Building rows open a viewer. Other families are ignored, and keys
                        // at or below DEFAULTKEY open nothing.
                        case (short)CDRProductFamily.CDRPFBuilding:
                            if (selectedKey > BuildingApplication.DEFAULTKEY)
                            {
                                CallChildApplet("Welririx.CDR.Building.BldgApplicationViewerApplet", null, new object[] { selectedKey });
                            }
                            break;
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // Any exception while opening the viewer is returned as a severe result instead of
                // being thrown.
                e = new Result(-1, ResultSeverity.Severe, ex);
            }
            
            return e;
        }

        /// <summary>
        /// Group Add applications
        /// </summary>
        public Result OnGroupAdd()
        {
            Result e = Result.Success;

            IBuildingApplication oBldg = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
            e = oBldg.LoadByKey();
            // htPropKeys and isGroup must already be in state; a missing isGroup fails the bool
            // unboxing.
            if ( (oBldg != null) && (oBldg.BuildingApplicationKey > BuildingApplication.DEFAULTKEY) )
            {
                e = this.CallChildApplet("Welririx.CDR.Building.BldgBulkAddApplet", new EventDelegate(OnGroupAddClosed), 
                    oBldg.BuildingApplicationKey, (Hashtable)GetStateValue("htPropKeys"), (bool)GetStateValue("isGroup"));
            }

            // GroupAddPending stops OnAfterSaveClose from closing the view until OnGroupAddClosed
            // clears it.
            if (e.IsSuccess)
            {
                GroupAddPending = true;
            }
            return e;
        }

        /// <summary>
        /// Bulk Add popup handler.  Based on the selection of Add, or Cancel, action will be taken.   Add
        /// will show the grid with the associated records added.   Cancel will close the popup and not 
        /// change the grid.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public Result OnGroupAddClosed(params object[] obj)
        {
            Result e = Result.Success;
            // The flag is cleared first, so the view can be closed again whatever the popup
            // returned.
            GroupAddPending = false;

            // obj[0] is the product family name and every later element is an int key to link. For
            // example {"Building", 101, 102} adds two links for the Building family. Any other
            // name adds nothing.
            string sProd = obj[0].ToString();

            IApplicationRelatedLinkCollection col = (IApplicationRelatedLinkCollection)this.CompList.GetByID(m_LINKEDAPPS);

            CDRProductFamily prodfam;

            switch (sProd)
            {
                case "Building":
                    prodfam = CDRProductFamily.CDRPFBuilding;
                    break;
                default:
                    prodfam = CDRProductFamily.CDRPFUnknown;
                    break;
            }

            if ((prodfam != CDRProductFamily.CDRPFUnknown) && (col != null))
            {
                for (int i = 1; i < obj.Length; i++)
                {
                    col.Add((int)obj[i], prodfam);
                }
                // The first completed group add swaps in the grid control, and later ones only
                // refresh the grid already shown. The flag is set before the swap, so a failed
                // swap is not retried.
                if (this.BulkAddGridFlag)
                {
                    GridState gridState = (GridState)this.GetControlValue(this.GetDecoratedName("gdApplication"));
                    if (gridState != null)
                    {
                        gridState.Refresh(true);
                    }
                }
                else
                {
                    //Below code: To switch to BldgBulkAddApplications, if Billing Tab is not needed, and BldgBulkAddApplicationsBilling. if Billing Tab is needed.
                    this.BulkAddGridFlag = true;
                    // The billing variant is chosen only when the "CDR Billing" server license is
                    // held.
                    if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                    {
                        e += this.SwapView("uccBulkAddApplications", this.PagePath + "/" + "BldgBulkAddApplicationsBilling.ascx");
                    }
                    else
                    {
                        e += this.SwapView("uccBulkAddApplications", this.PagePath + "/" + "BldgBulkAddApplications.ascx");
                    }
                }
            }

            return e;
        }

        /// <summary>
        /// Rule for validating and saving the application and closing the dialog box.
        /// </summary>
        /// <returns></returns>
        public Result OnAfterSaveClose()
        {
            Result result = Result.Success;

            if (GroupAddPending)
            {
                // Closing is refused while a group add popup is open, and the result is still
                // Success.
                this.OpenMessageBox("Group Add is pending. Complete or close Group Add", CmdShowMessageBox.MessageBoxType.Information);
            }
            else
            {
                this.CloseView();
            }

            return result;
        }

        #endregion Rule Methods

        #region Events
        
        /// <summary>
        /// This is the child Building Application Types applet to perform the popup search.
        /// This method passes a reference of the current building applcation and defines the parameters 
        /// for the search, generic search type, and the action when closed.
        /// </summary>
        public void APTypePopupSearch()
        {
            // Get the reference of the current building application
            IBuildingApplication oBldg = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);

            if (oBldg != null)
            {
                string file = "/Application/Start Application/Start Application";
                this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID; 
                this.CallChildApplet("Welririx.CDR.Building.BldgApplTypePopupApplet", new EventDelegate(APTypePopupClosed), true, file, oBldg.ApplicationType.ApplicationType);
            }
        }

        /// <summary>
        /// Selects the opening tab from the template setup and records it under m_CurrentTab, so
        /// the saved tab always matches the one shown.
        /// </summary>
        private void SetInitialTab(IBuildingApplication oBldg)
        {
            //This method was updated to take the following tab order into account:
            //1. Sites
            //2. Applicants
            //3. Job Description
            //4. Details
            //5. Model Homes - This tab is always last, because it's visibility is a property of the application type.

            ITemplateSetup templateSetupComp = (ITemplateSetup)this.CompList.GetByID(m_TEMPLATESETUP);

            switch (templateSetupComp.StartTab)
            {
                case CDRStartTab.Applicants:
                    this.SetCurrentTab(this.GetDecoratedName("tpApplInfo"), "tpgApplApplicants");
                    this.SaveStateValue(m_CurrentTab, "tpgApplApplicants");
                    break;

                case CDRStartTab.JobDescription:
                    this.SetCurrentTab(this.GetDecoratedName("tpApplInfo"), "tpgApplJobDescription");
                    this.SaveStateValue(m_CurrentTab, "tpgApplJobDescription");
                    break;

                // Details opens only when the type has start details; otherwise neither the shown
                // tab nor the saved state changes.
                case CDRStartTab.Details:
                    if (HasStartDetails(oBldg))
                    {
                        this.SetCurrentTab(this.GetDecoratedName("tpApplInfo"), "tpgApplDetails");
                        this.SaveStateValue(m_CurrentTab, "tpgApplDetails");
                    }
                    break;

                // Sites is also the fallback for any start tab value not listed.
                case CDRStartTab.Sites:
                default:
                    this.SetCurrentTab(this.GetDecoratedName("tpApplInfo"), "tpgApplSites");
                    this.SaveStateValue(m_CurrentTab, "tpgApplSites");
                    break;
            }
        }    

        /// <summary>
        /// Refresh grid and Primary Owner after App Type change.
        /// </summary>
        /// <param name="oBldg"></param>
        /// <returns></returns>
        public Result APTypeChanged(IBuildingApplication oBldg)
        {
            Result r = Result.Success;

            string lastAppType = this.GetStateValue<string>("LastAPType");
            // The last type is saved before any work, so a second call with the same code returns
            // at once and does not clear details or model homes again.
            if (lastAppType == oBldg.ApplicationType.ApplicationType)
            {
                return r; //no action required
            }

            SaveStateValue("LastAPType", oBldg.ApplicationType.ApplicationType);

            string ctrlName = GetDecoratedName("APTypeEditBox");
            // When the decorated name is null, only the saved last type changes; tabs, details and
            // constraints are left as they were.
            if (ctrlName == null)
            {
                ServerApplication.LogEntry(ResultSeverity.Warning, "APTypeEditBox does not exist in ControlValues collection");
            }
            else
            {
                SetControlValue(GetDecoratedName("APTypeEditBox"), oBldg.ApplicationType.ApplicationType);

                bool bModelHomes = false;
                bool bDetails = false;
                bool bEnableOperatingProcsBtn = false;

                r += ValidateChildApplets();

                SaveStateValue(DATAMINERFLAG, false);

                // Model home and detail rows belong to the previous type and are cleared even when
                // the new type has none.
                oBldg.ModelHomeProject.Clear();
                oBldg.ApplicationDetails.Clear();

                // A key at or below DefaultKey means no real type: all three flags stay false,
                // both tabs are hidden and the procedures button is disabled.
                if (oBldg.ApplicationType.ApplicationTypeKey > ApplicationType.DefaultKey)
                {
                    bModelHomes = oBldg.ApplicationType.IsForModelHomes;
                    bDetails = HasStartDetails(oBldg);

                    string operatingProcs = oBldg.ApplicationType.StandardOperatingProcedure;
                    // Procedure text made only of whitespace counts as empty.
                    if (operatingProcs != null && operatingProcs.Trim() != "")
                    {
                        bEnableOperatingProcsBtn = true;
                    }
                }

                r += Page.AddCommand(new CmdSetInternalButtonDisabled("btnStartInfo", !bEnableOperatingProcsBtn));

                object[] eventArgs = { "tpgApplJobDescription" };
                r = VisualApplet.CallEventProc(VContext, "Rule_swpJobDescription", null, eventArgs);

                //Populate the CDR_APPL_DETAIL and CDR_PROJECT_MODEL tables (if applicable)
                if (bDetails)
                {
                    // Detail rows are created before the Details view is swapped in, so the view
                    // is built on the new rows.
                    r = oBldg.AddStartApplicationDetails();

                    eventArgs[0] = "tpgApplDetails";
                    r += VisualApplet.CallEventProc(VContext, "Rule_swpDetails", null, eventArgs);
                }

                if (bModelHomes)
                {
                    eventArgs[0] = "tpgApplModels";
                    r += VisualApplet.CallEventProc(VContext, "Rule_swpModels", null, eventArgs);
                }

                // Tab visibility is set after the views are swapped and before SetActiveTab picks
                // the tab to show.
                r += Page.AddCommand(new CmdShowTab(GetDecoratedName("tpApplInfo"), "Model Homes", bModelHomes));
                r += Page.AddCommand(new CmdShowTab(GetDecoratedName("tpApplInfo"), "Details", bDetails));

                r += SetActiveTab(oBldg);

                // Tab page state is reset only after the active tab has been chosen.
                TabPageState state = (TabPageState)this.GetStateValue("TabPageState");
                state.ResetTabPages();

                //Constraint check - Must clear Applicant tab constraint 
                ApplyConstraintOnApplicantTab(true);
                //Reapply Job description tab constraint, as some fields will become mandatary based on details tabions.
                ApplyConstraintOnSiteTab();
                ApplyConstraintOnJobDecsriptionTab();
            }
            return r;
        }

        /// <summary>
        /// To display the selected App Type
        /// </summary>
        /// <param name="val">value</param>       
        public Result APTypePopupClosed(params object[] val)
        {
            Result result = Result.Success;
            // ValidationType is set on every path, including an empty popup result, before
            // ValidatePageControls runs.
            ValidationType = "TypeChange";
            try
            {
                IBuildingApplication oAPAPP = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);

                if (oAPAPP != null && val != null)
                {
                    if (val.Length > 0)
                    {
                        // Retrieve the GridState object returned from the popup 
                        GridState oState = (GridState)val[0];

                        if (oState != null)
                        {
                            if (oState.SelectedRows.Count > 0)
                            {
                                // Set the new code value                           
                                oAPAPP.ApplicationType.ApplicationType = (string)oState.SelectedRows[0].Cells["ApplicationType.ApplicationType"].Value;

                                if (!ValidatePageControls())
                                {
                                    result = SetSingleControlValidationMessage(GetDecoratedName("APTypeEditBox"));
                                    return result;
                                }

                                result = APTypeChanged(oAPAPP);
                            }
                        }
                    }
                    else
                    {
                        // An empty result array means no popup selection, so the code typed into
                        // the edit box is used instead; APTypeChanged is not run on this path.
                        oAPAPP.ApplicationType.ApplicationType = (string)GetControlValue(GetDecoratedName("APTypeEditBox"));
                    }
                }
            }
            catch (Exception ex)
            {
                result = new Result(-1, ResultSeverity.Severe, ex);
            }

            return result;
        }

        /// <summary>
        /// For popup search on building applications
        /// </summary>
        public Result BldgApplicationsPopup()
        {
            Result r = Result.Success;
            object[] args = new object[1];
            args[0] = true;

            // PopupClosed reads this entry back as the name of the control to fill, then removes
            // it.
            this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID; 
            r = CallChildApplet("Welririx.CDR.Building.BldgApplicationsPopupApplet", new EventDelegate(PopupClosed), args);

            return r;
        }
        /// <summary>
        /// Sets the building application key from the popup
        /// </summary>
        /// <param name="info">collection of information returned from the popup search screen</param>
        public Result PopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                // The entry is read and removed only when a GridState comes back; any other result
                // leaves it in session.
                string sKeyField = (string)this.VContext.Session[this.SessionPopupSource];
                this.VContext.Session.Remove(this.SessionPopupSource);

                GridState grid = info[0] as GridState;
                if (grid != null)
                {
                    if (grid.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridRow row in grid.SelectedRows)
                        {
                            foreach (GridState.GridCell gc in row.Cells)
                            {
                                if (((System.Web.UI.Control)(gc.Column)).ID != null && gc.Column.Bind.CompareTo("BuildingApplication.BuildingApplicationKey") == 0)
                                {
                                    int key = int.Parse((gc.Value).ToString());
                                    if (key > 1)
                                    {
                                        IBuildingApplication oBldg = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
                                    }

                                    break; // We just need the key field
                                }
                            }
                        }
                    }

                    return this.SetControlValue(sKeyField, Converter.CastToString(grid.SelectedKey));
                }
            }

            return Result.Success;
        }

        /// <summary>
        /// Searches for an applicant
        /// </summary>
        /// <param name="nSelectedKey">contact key</param>
        private void GetSelectedGridItem(int nSelectedKey) // Required as reference not passed from grid
        {
            // Keys at or below DEFAULTKEY are ignored. Only the first applicant with a matching
            // key is copied into the edit component, and no match leaves it unchanged.
            if (nSelectedKey > ApplicantBase.DEFAULTKEY)
            {
                IBuildingApplication oBldg = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
                foreach (IApplicant objAppl in oBldg.Applicants)
                {
                    if (objAppl.ApplicantKey == nSelectedKey)
                    {
                        SetApplicantInfo(objAppl);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a transient key for newly added applicants prior to a save
        /// </summary>
        private void MakeKey()
        {
            // To set the applicant key
            IBuildingApplication oBldg = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
            // Keys are positional and transient: the first applicant gets 2, the next 3, and so
            // on, so three applicants end up with 2, 3 and 4. Every applicant's key is
            // overwritten, so a key read before a later add, remove or reorder may no longer point
            // at the same applicant.
            int aNewApplicantKey = 1;
            foreach (IApplicant objAppl in oBldg.Applicants)
            {
                aNewApplicantKey = aNewApplicantKey + 1;
                objAppl.ApplicantKey = aNewApplicantKey;
            }
        }

        /// <summary>
        /// Sets up the applicant grid.
        /// </summary>
        /// <param name="TempTable">grid data</param>
        private void SetupGridData(DataTable TempTable)
        {
            // The primary and responsible account holder columns use the shared ids that
            // LoadApplicantsGrid passes to ShowHideRespAccountHolderGridColumn.
            TempTable.Columns.Add("ColAPLKey", typeof(int));

            // Primary 
            TempTable.Columns.Add(PrimaryApplicantGridColumnId, typeof(bool));

            // Responsible Account Holder
            TempTable.Columns.Add(RespAcctHolderGridColumnId, typeof(bool));

            // ApplicantType
            TempTable.Columns.Add("ColApplicantType", typeof(string));

            // Capacity
            TempTable.Columns.Add("ColCapacity", typeof(string));

            // Contact Name
            TempTable.Columns.Add("ColContact", typeof(string));

            // First Name
            TempTable.Columns.Add("ColFirstName", typeof(string));

            // Last Name
            TempTable.Columns.Add("ColLastName", typeof(string));

            // MI
            TempTable.Columns.Add("ColMI", typeof(string));

            // Contractor Number
            TempTable.Columns.Add("ColContractor", typeof(string));

            // Primary DBA
            TempTable.Columns.Add("ColPrimaryDBA", typeof(string));

            // Foreign Contractor
            TempTable.Columns.Add("ColForeign", typeof(string));

            // Day Phone
            TempTable.Columns.Add("ColDayPhone", typeof(string));

            // Evening Phone
            TempTable.Columns.Add("ColEvePhone", typeof(string));

            // Fax Phone
            TempTable.Columns.Add("ColFax", typeof(string));

            // Pager Phone
            TempTable.Columns.Add("ColPager", typeof(string));

            // PIN Number
            TempTable.Columns.Add("ColPIN", typeof(string));

            // Email
            TempTable.Columns.Add("ColEmail", typeof(string));

            // Mobile
            TempTable.Columns.Add("ColMobile", typeof(string));

            // Address 1
            TempTable.Columns.Add("ColAddress", typeof(string));

            // Address 2
            TempTable.Columns.Add("ColAddress2", typeof(string));

            // City
            TempTable.Columns.Add("ColCity", typeof(string));

            // State
            TempTable.Columns.Add("ColState", typeof(string));

            // Zip Code
            TempTable.Columns.Add("ColZIP", typeof(string));

            // Effective Date
            TempTable.Columns.Add("ColEffective", typeof(DateTime));

            // Expiration Date
            TempTable.Columns.Add("ColExpire", typeof(DateTime));

            // Contact Key
            TempTable.Columns.Add("ColContactKey", typeof(int));
        }

        /// <summary>
        /// Updates the applicant grid.
        /// </summary>
        private Result LoadApplicantsGrid()
        {
            Result r = Result.Success;

            try
            {
                ICommonApplication app = CompList.GetById<ICommonApplication>(m_CDRBUILDING);

                // The application type is loaded first because the column's visibility depends on
                // it. Any exception becomes a severe result instead of being thrown.
                r += app.CommonApplicationType.Load();

                r += ShowHideRespAccountHolderGridColumn("gBldgApplicantGrid", app.CommonApplicationType, PrimaryApplicantGridColumnId, RespAcctHolderGridColumnId);
            }
            catch (Exception ex)
            {
                r = new Result(-1, ResultSeverity.Severe, ex);
            }

            return r;
        }

        ///<summary>
        /// Copies the applicant information from the applicant (APPLICANT) component
        /// into the 'destination applicant' component
        /// </summary>
        /// <param name="anAPPL"></param>
        protected void GetApplicantInfo(IApplicant anAPPL)
        {
            IApplicant objAPL = (IApplicant)this.CompList.GetByID(m_APBLDGAPL);
            // The contact key is set and the contact reloaded after CopyFrom, so the copy always
            // carries the source's contact.
            anAPPL.CopyFrom(objAPL, false, false);
            //Fix for also preserving the contactkey
            anAPPL.Contact.ContactKey = ((IApplicant)objAPL).Contact.ContactKey;
            anAPPL.Contact.LoadByKey();

            // The applicant key is taken only when the edit component holds a key above
            // DEFAULTKEY, so a new entry keeps the key it already had.
            if (((IApplicant)objAPL).ApplicantKey > ApplicantBase.DEFAULTKEY)
            {
                anAPPL.ApplicantKey = ((IApplicant)objAPL).ApplicantKey;
            }
        }
        

        /// <summary>
        /// Copies the applicant information from the source applicant component
        /// into the 'destination applicant' component.
        /// </summary>
        /// <param name="anAPPL"></param>
        protected void SetApplicantInfo(IApplicant anAPPL)
        {
            IApplicant objAPL = (IApplicant)this.CompList.GetByID(m_APBLDGAPL);
            objAPL.CopyFrom(anAPPL, true, false);
            //Fix for also preserving the contactkey
            objAPL.Contact.ContactKey = anAPPL.Contact.ContactKey;
            objAPL.Contact.LoadByKey();
            // Unlike GetApplicantInfo, the key is always copied, even when it is at or below the
            // default.
            objAPL.ApplicantKey = anAPPL.ApplicantKey;
        }

        /// <summary>
        /// Replaces the applicant in the collection that has the same applicant key
        /// with the given applicant.
        /// </summary>
        /// <param name="appl"></param>
        protected void UpdateApplicantList(IApplicant appl)
        {
            IBuildingApplication oBldg = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
            if (oBldg != null)
            {
                foreach (IApplicant oAPL in oBldg.Applicants)
                {
                    if (oAPL.ApplicantKey == appl.ApplicantKey)
                    {
                        // Remove then Add moves the replacement to the end of the collection, so
                        // its next MakeKey number changes. The loop has to stop right after, since
                        // the collection has just been changed under the enumerator. With no
                        // matching key, nothing is added.
                        oBldg.Applicants.Remove(oAPL);
                        oBldg.Applicants.Add(appl);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether click the primary check if another primary applicant exists
        /// </summary>
        /// <param name="bCheckDuplicate">To check or not to check for duplicate applicant</param>
        /// <returns></returns>
        public bool OnPrimaryApplCheck(bool bCheckDuplicate)
        {
            // Returns true when the edited applicant is primary and another applicant with a
            // different key is already primary. With bCheckDuplicate every applicant is reloaded
            // first; without it the check is skipped when the edited applicant is a duplicate.
            bool pRetVal = false;
            IBuildingApplication oBldg = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
            IApplicant objNewAPL = (IApplicant)this.CompList.GetByID(m_APBLDGAPL);
            if (bCheckDuplicate)
            {
                if (oBldg != null)
                {
                    if (objNewAPL != null)
                    {
                        foreach (IApplicant oAPL in oBldg.Applicants)
                        {
                            oAPL.Load();
                        }
                    }
                }

                foreach (IApplicant oAPL in oBldg.Applicants)
                {
                    oAPL.Load();
                    if ((objNewAPL.IsPrimaryApplicant) && (oAPL.IsPrimaryApplicant) && (objNewAPL.ApplicantKey != oAPL.ApplicantKey))
                    {
                        pRetVal = true;
                        break;
                    }
                }
            }
            else
            {
                if ((objNewAPL != null) && (oBldg != null))
                {
                    if ((objNewAPL.IsPrimaryApplicant) && (!CheckDuplicateApplicant(objNewAPL)))
                    {
                        foreach (IApplicant oAPL in oBldg.Applicants)
                        {
                            if ((oAPL.IsPrimaryApplicant) && (oAPL.ApplicantKey != objNewAPL.ApplicantKey))
                            {
                                pRetVal = true;
                                break;
                            }
                        }
                    }
                }
            }

            return pRetVal;
        }

        /// <summary>
        /// Determines whether setting the current applicant as primary will uncheck the prior primary applicant
        /// </summary>
        /// <param name="curAppl">current applicant</param>
        /// <param name="bDuplicate">uncheck non-primary?</param>
        private void UncheckPrimaryAppl(IApplicant curAppl, bool bDuplicate)
        {
            IBuildingApplication oBldg = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
            bool bRowState = this.CheckDuplicateApplicant(curAppl);
            // This reduces to "not a duplicate, or bDuplicate is true". Every applicant in the
            // collection loses the flag, so the chosen one has to be marked primary again
            // afterwards if it is in the collection.
            if ((bRowState == false) || ((bRowState == true) && (bDuplicate != false)))
            {
                if (oBldg != null)
                {
                    foreach (IApplicant oAPL in oBldg.Applicants)
                    {
                        if (oAPL.IsPrimaryApplicant)
                        {
                            oAPL.IsPrimaryApplicant = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether adding the newly entered element to the applicant collection is a duplicate.
        /// A duplicate is determined by the same contact key and the same capacity
        /// </summary>
        /// <param name="objNewAPL"></param>
        /// <returns></returns>
        private bool AddToCollection(IApplicant objNewAPL)
        {
            // Returns true only when the applicant was added. The edit component's data is copied
            // into objNewAPL before the duplicate test. A missing contact returns false without a
            // message.
            bool retVal = true;
            IBuildingApplication oBldg = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
            if (objNewAPL.Contact != null)
            {
                GetApplicantInfo(objNewAPL);

                if (!CheckDuplicateApplicant(objNewAPL))
                {
                    oBldg.Applicants.Add(objNewAPL);
                }
                else
                {
                    this.OpenMessageBox("Duplicate Item Found");
                    retVal = false;
                }
            }
            else
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// An applicant that is a property owner or other contact is a duplicate if an applicant
        /// in the collection has the same capacity and the same non-boilerplate contact key.
        /// </summary>
        /// <param name="curAppl">The applicant to check against the collection</param>
        /// <returns>True if curAppl is a duplicate; false otherwise</returns>
        private bool CheckDuplicateApplicant(IApplicant curAppl)
        {
            bool retVal = false;
            if (curAppl != null)
            {
                IBuildingApplication oBldg = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
                if (oBldg != null)
                {
                    string sNewApplCap, sApplCap;
                    foreach (IApplicant objAppl in oBldg.Applicants)
                    {
                        // Capacity codes are compared after trimming and case-sensitively, so "OWN
                        // " matches "OWN" but "own" does not.
                        sNewApplCap = curAppl.Capacity.Code.Trim();
                        sApplCap = objAppl.Capacity.Code.Trim();

                        // Only property owners and other contacts are ever reported as duplicates;
                        // for any other applicant type this returns false.
                        if (curAppl.ApplicantType == BuildingApplicantType.PropertyOwner
                          || curAppl.ApplicantType == BuildingApplicantType.OtherContact)
                        {
                            // Contacts at or below the boilerplate key never count as duplicates,
                            // so several applicants may share the boilerplate contact. An
                            // applicant that is already in the collection matches itself.
                            if (curAppl.Contact.ContactKey > ContactBase.BOILERPLATEKEY
                                && sApplCap == sNewApplCap
                                && objAppl.Contact.ContactKey == curAppl.Contact.ContactKey)
                            {
                                retVal = true;
                                break;
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Based on the collection of applicants on the current building object find
        /// the selected applicant as primary or select the first available primary applicant.
        /// If a primary applicant not found.  Then populate a new primary applicant
        /// with the Contact Boilerplate (usually - Unknown)
        /// </summary>
        protected Result RefreshPrimaryOwner()
        {
            Result e = Result.Success;

            IBuildingApplication oBldg = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
            if (oBldg != null)
            {
                oBldg.Applicants.DisableAutoPage();
                bool bPrimaryFound = false;
                foreach (IApplicant objAppl in oBldg.Applicants)
                {
                    // The first primary applicant found is registered under the primary id,
                    // replacing any earlier one. Its contact is loaded into the contact applet
                    // when that applet exists.
                    if (objAppl.IsPrimaryApplicant)
                    {
                        if (this.CompList.GetByID(m_COMPID_PRIMARYAPPLICANT) != null)
                        {
                            IApplicant objPrimary = (IApplicant)this.CompList.GetByID(m_COMPID_PRIMARYAPPLICANT);
                            this.CompList.RemoveByID(m_COMPID_PRIMARYAPPLICANT);
                            this.CompList.Add(objAppl, m_COMPID_PRIMARYAPPLICANT);
                        }
                        else
                        {
                            this.CompList.Add(objAppl, m_COMPID_PRIMARYAPPLICANT);
                        }

                        bPrimaryFound = true;

                        VisualDelegate contactApplet = this.FindChild("Welririx.Resources.ContactControlApplet");
                        if (contactApplet == null)
                        {
                            break;
                        }
                        e = CallChildApplet(contactApplet, "LoadContact", objAppl.Contact.ContactKey);
                        break;
                    }
                }

                if (!bPrimaryFound)
                {
                    if (this.CompList.GetByID(m_COMPID_PRIMARYAPPLICANT) != null)
                    {
                        this.CompList.RemoveByID(m_COMPID_PRIMARYAPPLICANT);
                    }

                    // Without a primary, a property owner with the boilerplate contact takes the
                    // primary slot, so that slot is never left empty.
                    IApplicant Applicant = (IApplicant)NewComponent("Welririx.CDR.Building.Applicant");
                    Applicant.ApplicantType = BuildingApplicantType.PropertyOwner;
                    this.CompList.Add(Applicant, m_COMPID_PRIMARYAPPLICANT);
                    VisualDelegate contactApplet = this.FindChild("Welririx.Resources.ContactControlApplet");

                    if (contactApplet != null)
                    {
                        e = CallChildApplet(contactApplet, "LoadContact", ContactBase.BOILERPLATEKEY);
                        // ApplicantType was just set to PropertyOwner, so the default branch is
                        // the one taken here.
                        switch (Applicant.ApplicantType)
                        {
                            case BuildingApplicantType.LicensedContact:
                                this.SetControlValueContaining("ddbApplicantType", "LicensedContact");
                                this.SetDelegateProperty(contactApplet, "IsLicensed", true);
                                break;

                            case BuildingApplicantType.OtherContact:
                                this.SetControlValueContaining("ddbApplicantType", "OtherContact");
                                this.SetDelegateProperty(contactApplet, "IsLicensed", true);
                                break;

                            default:
                                this.SetControlValueContaining("ddbApplicantType", "PropertyOwner");
                                this.SetDelegateProperty(contactApplet, "IsLicensed", false);
                                break;
                        } // end switch applicant type
                    }
                }
                // Keys are renumbered on every call, whether or not a primary was found.
                MakeKey();
            }
            return e;
        }

        /// <summary>
        /// This method repopulates the property owner information on the 
        /// site tab, after primary, parcel or property information changes.
        /// </summary>
        protected Result RefreshPropertyOwners()
        {
            Result e = Result.Success;

            IBuildingApplication oBldg = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);

            // Only the site kind named by PrimarySite is reloaded; any other value reloads
            // neither.
            if (PrimarySite == "parcel")
            {
                oBldg.Parcel.LoadByID();
            }
            else if (PrimarySite == "property")
            {
                oBldg.Property.LoadByID();
            }

            ApplicationSiteOption siteOption = ApplicationSiteOption.Generic;
            int sitekey = ApplicationBase.GENERICKEY;
            
            bool bSitesChanged = false;

            // With no saved site, the sites always count as changed. Otherwise only a different
            // key for the saved site's own option counts, so a saved Generic option never counts
            // as changed.
            if (LastEnteredSite != null)
            {
                if (LastEnteredSite.SiteOption == ApplicationSiteOption.Address)
                {
                    if (LastEnteredSite.Key != oBldg.Address.AddressKey)
                        bSitesChanged = true;
                }
                else if (LastEnteredSite.SiteOption == ApplicationSiteOption.Parcel)
                {
                    if (LastEnteredSite.Key != oBldg.Parcel.ParcelKey)
                        bSitesChanged = true;
                }
                else if (LastEnteredSite.SiteOption == ApplicationSiteOption.Property)
                {
                    if (LastEnteredSite.Key != oBldg.Property.PropertyKey)
                        bSitesChanged = true;
                }
            }
            else
            {
                bSitesChanged = true;
            }

            if (bSitesChanged)
            {
                // Owners are refilled from the saved site's option and key, or from Generic with
                // GENERICKEY when no site is saved.
                if (LastEnteredSite != null)
                {
                    siteOption = LastEnteredSite.SiteOption;
                    sitekey = LastEnteredSite.Key;
                }

                e += SetPrimaryApplicant();

                e += oBldg.FillPrimarySiteCurrentOwners(siteOption, sitekey);
           
                SiteStruct NewSiteState = new SiteStruct();

                ICommonApplicant CurrentPrimaryApplicant = CompList.GetById<ICommonApplicant>(m_COMPID_PRIMARYAPPLICANT);

                if (CurrentPrimaryApplicant != null)
                {
                    ICommonApplicant NewPrimaryApplicant = null;

                    e = ((ICommonApplication)oBldg).GetPrimaryApplicant(ref NewPrimaryApplicant);

                    if (e.IsSuccess && NewPrimaryApplicant != null)
                    {
                        // The new primary keeps the responsible account holder flag of the one it
                        // replaces.
                        NewPrimaryApplicant.IsRespAccountHolder = CurrentPrimaryApplicant.IsRespAccountHolder;
                        VisualDelegate contactApplet = this.FindChild("Welririx.Resources.ContactControlApplet");
                        if (contactApplet != null)
                        {
                            e = CallChildApplet(contactApplet, "LoadContact", NewPrimaryApplicant.Contact.ContactKey);
                        }

                        CompList.RemoveByID(m_COMPID_PRIMARYAPPLICANT);
                        CompList.Add(NewPrimaryApplicant, m_COMPID_PRIMARYAPPLICANT);
                    }
                }

                MakeKey();

                if (oBldg.Address.AddressKey > ApplicationBase.GENERICKEY ||
                    oBldg.Parcel.ParcelKey > ApplicationBase.GENERICKEY ||
                    oBldg.Property.PropertyKey > ApplicationBase.GENERICKEY)
                {
                    // When the new site is recorded, address wins over parcel and parcel wins over
                    // property.
                    if (oBldg.Address.AddressKey > ApplicationBase.DEFAULTKEY)
                    {
                        NewSiteState.SiteOption = ApplicationSiteOption.Address;
                        NewSiteState.Key = oBldg.Address.AddressKey;
                    }
                    else if (oBldg.Parcel.ParcelKey > ApplicationBase.DEFAULTKEY)
                    {
                        NewSiteState.SiteOption = ApplicationSiteOption.Parcel;
                        NewSiteState.Key = oBldg.Parcel.ParcelKey;
                    }
                    else if (oBldg.Property.PropertyKey > ApplicationBase.DEFAULTKEY)
                    {
                        NewSiteState.SiteOption = ApplicationSiteOption.Property;
                        NewSiteState.Key = oBldg.Property.PropertyKey;
                    }
                }

                // Without a site key above DEFAULTKEY the saved site is cleared, so a later call
                // does not compare against a stale site.
                if (NewSiteState.Key > ApplicationBase.DEFAULTKEY)
                {
                    LastEnteredSite = NewSiteState;
                }
                else
                {
                    this.ClearStateValue("LastEnteredSite");
                }
            }
            return e;
        }

        /// <summary>
        /// Removes the applicant, and if necessary the primary applicant, from the child
        /// applet list.
        /// </summary>
        private void RemoveApplicantChildApplets()
        {
            // The form with no argument targets the edited applicant, not the primary.
            RemoveApplicantChildApplets(false);
        }

        /// <summary>
        /// Removes the applicant, and if necessary the primary applicant, from the child
        /// applet list.
        /// </summary>
        private void RemoveApplicantChildApplets(bool bPrimary)
        {
             string applKey = m_APBLDGAPL;

             if (bPrimary)
             {
                 applKey = m_COMPID_PRIMARYAPPLICANT;
             }

             VisualDelegate contactApplet = this.FindChild("Welririx.Resources.ContactControlApplet");
             // The contact applet is removed only when its binding starts with the chosen
             // component id; a contact applet bound to the other applicant stays.
             if (contactApplet != null && contactApplet.Bind.StartsWith(applKey))
             {
                 this.RemoveChild(contactApplet.AppletID);
             }
        }
        #endregion Events
    }
}
