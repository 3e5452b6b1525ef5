/*
 * Drives the screens for changing the applicants on one building application, or on several at
 * once, including the billing account handover that a responsible account holder change can set
 * off. Components are kept in CompList under fixed ids ("BuildingApplication", "Applicant",
 * "SupervisorApproval", "FailedApplications"). Progress is tracked in state values: the PageNav
 * page stack, ChangeMode ("Single" or "Multiple"), MultiKeys, CurrentSwap, Finish and ChangeType.
 * SetDefaultValues must run first to register the components. Then one InitView overload opens a
 * page and sets the mode, and InitialLoad sets up controls for whichever page PageNav says is
 * current. Save handlers branch on ChangeMode, and modal pages hand control back by passing a
 * callback method name to CloseModalView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.AccessControl;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.Resources;

using Welririx.CDR;


namespace Welririx.CDR.Building
{
    /// <summary>
    /// Applet for building applications, built on the shared change-applicants base. Its public On…
    /// methods are event handlers bound to page controls or named as callbacks. The private helpers
    /// do the per-application work for single and multiple changes.
    /// </summary>
    public class BldgChangeApplicantsApplet : CDRChangeApplicantsAppletBase
    {
        /// <summary>
        /// Id under which the building application component is stored in CompList. It is also
        /// assigned to ApplicationComponentId. Several helpers look the application up again by
        /// this id, so whatever component sits under it is the application they act on.
        /// </summary>
        private const string m_APBLDG = "BuildingApplication";
        /// <summary>
        /// State key for the page navigation Stack. AddCurrentPage records page names against it,
        /// GetCurrentPage drives the branches in InitialLoad, and GetPreviousPage drives the
        /// "Previous" handlers.
        /// </summary>
        private const string PageNav = "BldgChangeApplicantsPageNav";

        //Resp Account Holder checkbox control id & grid column  id
        private const string RespAcctHolderCbCtrlId = "cbRespAccountHolder";
        /// <summary>
        /// The check box id is handed to SetRespAccountHolderCheckBoxProperties on the edit pages.
        /// The grid column id is used to show or hide that column on the applicants grid.
        /// </summary>
        private const string RespAcctHolderGridColumnId = "gcRespAccountHolder";
        /// <summary>
        /// Passed alongside the responsible account holder column id so that both grid columns are
        /// handled together by ShowHideRespAccountHolderGridColumn.
        /// </summary>
        private const string PrimaryApplicantGridColumnId = "gcPrimaryApplicant";

        /// <summary>
        /// Runs the inherited cleanup first, then clears every state key this class writes, so a
        /// later use of the applet does not pick up a stale mode, key list or navigation stack.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("Finish");
            ClearStateValue("CurrentSwap");
            ClearStateValue("UpdatingContractor");
            ClearStateValue("UpdatingContractor");
            ClearStateValue("parentPage");
            ClearStateValue(PageNav);
            ClearStateValue("MultiKeys");
            ClearStateValue("ChangeMode");

            //clear change type
            ClearStateValue("ChangeType");
        }

        /// <summary>
        /// Builds the starting state. It sets the component ids, stores an empty navigation stack,
        /// and registers the application plus the applicant, supervisor approval and
        /// failed-application components. Other methods fetch all of these by id.
        /// </summary>
        protected override Welririx.Core.Result SetDefaultValues()
        {
            Welririx.Core.Result objResult = Welririx.Core.Result.Success;
            try
            {
                // Inherited defaults are merged into the result before this class adds its own
                // components.
                objResult += base.SetDefaultValues();

                // These inherited id properties get the same keys under which the components are
                // registered below, so both lookups resolve to the same objects.
                this.ApplicationComponentId = m_APBLDG;
                this.ApplicantComponentId = "Applicant";

                // A new empty Stack is stored under PageNav; each later AddCurrentPage call
                // records a page name against this key.
                Stack objStack = new Stack();
                if (objStack != null)
                {
                    this.SaveStateValue(PageNav, objStack);
                }

                this.SaveStateValue("UpdatingContractor", "");

                // The building application is created and added every time under m_APBLDG. The
                // optional components below are added only when no component with that id exists
                // yet.
                this.CompList.Add((Welririx.Core.Business.IComponent) this.NewComponent("Welririx.CDR.Building.BuildingApplication", this.Context.CurrentUser), m_APBLDG);

                // Creation is guarded: when NewComponent returns null the id stays unregistered,
                // so later GetByID calls for "Applicant" can return null and the handlers check
                // for that.
                if (this.CompList.GetByID("Applicant") == null)
                {
                    IApplicant objApplicant = (IApplicant)ServerApplication.NewComponent("Welririx.CDR.Building.Applicant", null, CurrentUser);
                    if (objApplicant != null)
                    {
                        this.CompList.Add((Welririx.Core.Business.IComponent) objApplicant, "Applicant");
                    }
                }

                if (this.CompList.GetByID("SupervisorApproval") == null)
                {
                    ISupervisorApproval objSupervisorApproval = (ISupervisorApproval)ServerApplication.NewComponent("Welririx.CDR.Building.SupervisorApproval", null, CurrentUser);
                    if (objSupervisorApproval != null)
                    {
                        this.CompList.Add((Welririx.Core.Business.IComponent) objSupervisorApproval, "SupervisorApproval");
                    }
                }

                // The failed-application collection gathers applications that a multi-application
                // change could not update. ShowFailedApplications then lists them, and
                // OnChangeMultipleApplicants clears the collection before each run.
                if (this.CompList.GetByID("FailedApplications") == null)
                {
                    IBuildingApplicationCollection objBldgCollection = (IBuildingApplicationCollection)ServerApplication.NewComponent("Welririx.CDR.Building.BuildingApplicationCollection", null, CurrentUser);
                    if (objBldgCollection != null)
                    {
                        this.CompList.Add((Welririx.Core.Business.IComponent) objBldgCollection, "FailedApplications");
                    }
                }

            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return objResult;
        }

        /// <summary>
        /// Opens the account change options page as a modal window. Other handlers call it when an
        /// applicant change needs a billing account decision before anything is saved.
        /// </summary>
        public override Welririx.Core.Result ChangeAccount()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            // resTitle holds the fallback English title; LoadLocalString gets it by reference
            // together with the resource key for the localized title.
            string resTitle = "Account Change Options";
            LoadLocalString(ref resTitle, "BldgBillAcctChngOptionPageTitle");

            // The page is pushed onto the navigation stack before the window opens, so
            // GetCurrentPage names it while it is displayed.
            AddCurrentPage(PageNav, "BldgBillAcctChngOptionPage.aspx");
            iResult = OpenModalWindow(PagePath + "/BldgBillAcctChngOptionPage.aspx", 450, 425, resTitle);
            return iResult;
        }

        /// <summary>
        /// Confirmation from the applicant check page is handled by the inherited handler.
        /// </summary>
        public override Welririx.Core.Result OnCheckApplicantOk()
        {
            return CheckApplicantOkHandler();
        }

        /// <summary>
        /// Cancel on the applicant check page goes to the inherited overload, which receives the
        /// current applicant component.
        /// </summary>
        public override Welririx.Core.Result OnCheckApplicantCancel()
        {
            return OnCheckApplicantCancel(CompList.GetById<ICommonApplicant>("Applicant"));
        }
        
        /// <summary>
        /// Sets up controls for the page that is now current. On the applicants grid page it
        /// reloads the application and applies access rights and milestone constraints. On the two
        /// edit pages it rebuilds the contact child applet and sets the responsible account holder
        /// check box. On the billing account approval page it hides the supervisor fields when no
        /// approval is needed.
        /// </summary>
        protected override Welririx.Core.Result InitialLoad()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            iResult += base.InitialLoad();

            // Queues a page command that removes the "---" entry from the applicant type
            // drop-down. The name is decorated first so it matches the control as rendered.
            iResult += Page.AddCommand(new CmdRemoveDropDownSelection(GetDecoratedName("ddbApplicantType"), "---"));

            // Page-specific setup runs only when the inherited load and the queued command both
            // succeeded.
            if (iResult.IsSuccess)
            {
                string strCurrentPage = GetCurrentPage(PageNav);
                if (strCurrentPage == "BldgChangeApplicants.aspx")
                {
                    string objKey = ((Welririx.UI.Web.Applet)this).GetStateValue("parentPage").ToString();
                    Grid objGrid = (Grid)this.FindControl("gChangeApplicants");
                    IBuildingApplication objBldgApp = (IBuildingApplication)this.CompList.GetByID(m_APBLDG);
                    if (objBldgApp != null)
                    {
                        // The application is reloaded only when its key is above 1, so the grid
                        // and the rights checks below use its current stored type, status and
                        // applicants.
                        if (objBldgApp.BuildingApplicationKey > 1)
                        {
                            iResult = objBldgApp.LoadByKey();
                        }
                    }
                    if (objGrid != null)
                    {
                        string strAppTypeName = objBldgApp.ApplicationType.ApplicationType;
                        // Add, delete and update rights each pass two access paths: one built from
                        // the application type name and one from the status code. For type name T
                        // and status S the Add check uses ".../Application Types/T/.../Change
                        // Applicants/Add" together with ".../Change Applicants/Add/Status/S".
                        objGrid.CanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppTypeName + @"/Application/View Application/Action Menu/Change Applicants/Add", @"CDR/Building/Status Codes/Application/View Application/Action Menu/Change Applicants/Add/Status/" + objBldgApp.BuildingApplicationStatus.Code);
                        objGrid.CanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppTypeName + @"/Application/View Application/Action Menu/Change Applicants/Delete", @"CDR/Building/Status Codes/Application/View Application/Action Menu/Change Applicants/Delete/Status/" + objBldgApp.BuildingApplicationStatus.Code);
                        objGrid.CanEdit = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppTypeName + @"/Application/View Application/Action Menu/Change Applicants/Update", @"CDR/Building/Status Codes/Application/View Application/Action Menu/Change Applicants/Update/Status/" + objBldgApp.BuildingApplicationStatus.Code);

                        // When the application sits at a real process state, the View constraint
                        // defined for that milestone can override the access right for showing or
                        // editing the grid.
                        if (objBldgApp.ProcessState.ProcessStateKey > 1)    // > Default/No Process State
                        {
                            IConstraint Constraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Building.Constraint", null, CurrentUser);
                            if (Constraint != null)
                            {
                                //Check constraints
                                Welririx.Core.Data.DBOperativeCollection op = new
                                    Welririx.Core.Data.DBOperativeCollection();
                                // The constraint is filtered on the View control type and on the
                                // milestone's process state key matching the application's current
                                // one.
                                op.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.View));
                                op.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, objBldgApp.ProcessState.ProcessStateKey));

                                iResult = Constraint.Load(op);
                                // Constraint settings apply only when a matching constraint row
                                // was found. With no match, this branch leaves Visible and Enabled
                                // as they were.
                                if (iResult.IsSuccess && !iResult.IsNoDataFound)
                                {
                                    // PreventVisibility hides the grid whatever the user's rights.
                                    // Any other setting falls back to the "View Applicants" access
                                    // right for visibility.
                                    if (Constraint.Setting == CDRConstraintsEnum.PreventVisibility)
                                    {
                                        objGrid.Visible = false;
                                    }
                                    else
                                    {
                                        objGrid.Visible = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppTypeName + @"/Application/View Application/View Applicants/View Applicants", @"CDR/Building/Status Codes/Application/View Application/View Applicants/View/Status/" + objBldgApp.BuildingApplicationStatus.Code);
                                    }

                                    // PreventUpdate leaves the grid visible (subject to rights)
                                    // but disabled. Setting holds one value, so at most one of the
                                    // two constraint effects applies.
                                    if (Constraint.Setting == CDRConstraintsEnum.PreventUpdate)
                                    {
                                        objGrid.Enabled = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With no process state, no constraint is consulted and visibility
                            // depends only on the "View Applicants" access right.
                            objGrid.Visible = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppTypeName + @"/Application/View Application/View Applicants/View Applicants", @"CDR/Building/Status Codes/Application/View Application/View Applicants/View/Status/" + objBldgApp.BuildingApplicationStatus.Code);
                        }
                    }                    

                    //Resposnible Account Holder checkbox column
                    if (HasCDRBillingLicense)
                    {
                        // With a billing license, the responsible account holder and primary
                        // applicant grid columns are shown or hidden according to the
                        // application's type.
                        var objBldg = CompList.GetById<ICommonApplication>(m_APBLDG);
                        iResult += ShowHideRespAccountHolderGridColumn(objGrid.State, objBldg.CommonApplicationType, PrimaryApplicantGridColumnId, RespAcctHolderGridColumnId);
                    }
                }
                else
                {
                    // Both edit pages host the contact control child applet in the
                    // "uccApplicantSwap" slot. Any existing instance is removed first so that only
                    // one child of that name stays attached.
                    if (strCurrentPage == "BldgApplicantEdit.aspx" || strCurrentPage == "BldgChangeMultiApplicant.aspx")
                    {
                        IApplicant objApp = (IApplicant)this.CompList.GetByID("Applicant");
                        if (objApp != null)
                        {
                            string vdName = "";
                            string paramName = "";

                            vdName = "Welririx.Resources.ContactControlApplet";
                            paramName = "Applicant.Contact.ContactKey";


                            VisualDelegate vd = FindChild(vdName);
                            if (vd != null)
                            {
                                RemoveChild(vd.AppletID);
                            }

                            // The child is bound to the applicant's contact key and gets the two
                            // flag values given in the object array.
                            iResult = AddChildAppletEx(null, vdName, "uccApplicantSwap",
                                        paramName, new object[]{true, false});

                            // Recording "BldgOwner.ascx" as the current swap stops
                            // OnApplicantTypeSelect from rebuilding the child. That method
                            // rebuilds only while CurrentSwap is "BldgContractor.ascx".
                            this.SaveStateValue("CurrentSwap", "BldgOwner.ascx");

                            // Marks the applet as changed after the child applet has been rebuilt.
                            this.IsClean = false;

                            // On the multi-application page the change type defaults to "Add" in
                            // two places: the drop-down default and the ChangeType state value,
                            // which OnBldgApplicantEditSave overwrites with the selected value on
                            // save.
                            if(strCurrentPage == "BldgChangeMultiApplicant.aspx")
                            {
                                // set change type "Add"
                                DropDownBox ddb = (DropDownBox)this.FindControl("ddbChangeType");
                                if(ddb != null)
                                {
                                    ddb.DefaultValue = "Add";
                                    this.SaveStateValue("ChangeType", "Add");
                                }

                                //Disbable Reponsible Account Holder for certain Issuance/building types
                                iResult += SetRespAccountHolderCheckBoxProperties(objApp.CommonApplication.CommonApplicationType, RespAcctHolderCbCtrlId);
                            }
                            else
                            {
                                //Disbable Reponsible Account Holder for certain Issuance/building types
                                ICommonApplication objIssuance = CompList.GetById<ICommonApplication>(m_APBLDG);
                                if (objIssuance != null)
                                {
                                    // In single mode the type comes from the application component
                                    // stored under m_APBLDG.
                                    iResult += SetRespAccountHolderCheckBoxProperties(objIssuance.CommonApplicationType, RespAcctHolderCbCtrlId);
                                }
                                else
                                {
                                    // Without the application component, an Error result with the
                                    // NULLComponent code is merged into the result instead of
                                    // throwing.
                                    iResult += new Welririx.Core.Result((int)CDRChangeApplicantsAppletBase.ResultCodesApplet.NULLComponent, ResultSeverity.Error, "IBuildingApplication component is null in InitialLoad()");
                                }
                            }
                        }
                    }
                    else if (strCurrentPage == "BldgPrimaryChkBillAcctChng.aspx")
                    {
                        // When the account transfer needs no approval, the supervisor group and
                        // its user name and password boxes are hidden. The user name box is also
                        // made not required, so page validation does not demand it.
                        if (!TransferRequiresApproval())
                        {
                            var gb = (GroupBox)FindControl("gbSupApproval");
                            if(gb != null)
                            {
                                gb.Visible = false;

                                var editbox = (EditBox)FindControl("ebsupusername");
                                if(editbox != null)
                                {
                                    editbox.Visible = false;
                                    editbox.Required = false;
                                    editbox.Enabled = false;
                                }

                                editbox = (EditBox)FindControl("ebSupPassword");
                                if (editbox != null)
                                {
                                    editbox.Visible = false;
                                    editbox.Enabled = false;
                                }
                            }

                            // The comments group is moved to the supervisor group's top and left
                            // style values so that it fills the space left by the hidden group.
                            gb = (GroupBox)FindControl("gbComments");
                            if (gb != null)
                            {
                                gb.Style["Top"] = ((GroupBox)FindControl("gbSupApproval")).Style["Top"];
                                gb.Style["Left"] = ((GroupBox)FindControl("gbSupApproval")).Style["Left"];
                            }                            
                        }
                    }
                }
            }

            return iResult;
        }

        /// <summary>
        /// Entry point for a single-application change. objKey must be a boxed int, or the cast
        /// throws and the error box is shown. The application is loaded before the grid page opens,
        /// and ChangeMode becomes "Single".
        /// </summary>
        public Welririx.Core.Result InitView(object objKey, string page)
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            try
            {
                int nKey = (int)objKey;
                IBuildingApplication objBldgApp = (IBuildingApplication)this.CompList.GetByID(m_APBLDG);
                objBldgApp.BuildingApplicationKey = nKey;
                // On a failed load the description is rethrown as an exception. The catch then
                // shows it, parentPage is not saved, and the failed load result is returned.
                iResult = objBldgApp.LoadByKey();
                if (iResult.IsSuccess)
                {
                    // The window opens first; after that the grid page is recorded as current and
                    // the mode is set. OnBldgApplicantEditSave and
                    // OpenFinalBillingAccountChangePrompt branch on this mode.
                    iResult = this.OpenWindow(PagePath + "/BldgChangeApplicants.aspx", 800, 636);
                    AddCurrentPage(PageNav, "BldgChangeApplicants.aspx");
                    this.SaveStateValue("ChangeMode", "Single");
                }
                else
                {
                    throw new Exception(iResult.Description);
                }
                this.SaveStateValue("parentPage", page);
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return iResult;
        }

        /// <summary>
        /// Entry point for changing applicants on several applications. The keys are stored as
        /// MultiKeys for the later per-application loops, and ChangeMode becomes "Multiple". The
        /// state values are set whatever OpenWindow returns.
        /// </summary>
        public Welririx.Core.Result InitView(ArrayList oKeys)
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            iResult = this.OpenWindow(PagePath + "/BldgChangeMultiApplicant.aspx", 800, 636);

            IApplicant objApp = (IApplicant)this.CompList.GetByID("Applicant");
            if (objApp != null)
            {
                // The applicant starts as a contractor. CurrentSwap "BldgContractor.ascx" lets
                // OnApplicantTypeSelect attach the contact child.
                objApp.ApplicantType = BuildingApplicantType.Contractor;
                this.SaveStateValue("CurrentSwap", "BldgContractor.ascx");
                // The applicant's application type is set to an optional responsible account
                // holder. InitialLoad later uses this type to set up the check box on the multi
                // page.
                objApp.BuildingApplication.ApplicationType.RespAccountHolder = CDRRespAccountHolder.Optional;
            }

            AddCurrentPage(PageNav, "BldgChangeMultiApplicant.aspx");
            this.SaveStateValue("MultiKeys", oKeys);
            this.SaveStateValue("ChangeMode", "Multiple");

            return iResult;
        }

        /// <summary>
        /// "Yes" on the responsible account holder prompt is handled by the inherited handler.
        /// </summary>
        public Welririx.Core.Result OnRespAccountCheckYesClick()
        {
            return RespAccountCheckYesClickHandler();
        }

        /// <summary>
        /// "No" on the responsible account holder prompt runs the inherited handler for the current
        /// applicant. Only when that succeeds is the view closed and cancelled. An exception
        /// becomes an EXCEPTION result instead of an error box.
        /// </summary>
        public Welririx.Core.Result OnRespAccountCheckNoClick()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            try
            {
                iResult = OnRespAccountCheckNoClick(CompList.GetById<ICommonApplicant>("Applicant"));

                if (iResult.IsSuccess)
                {
                    iResult = CloseAndCancel();
                }
            }
            catch (Exception e)
            {
                iResult = new Welririx.Core.Result(ResultCodes.EXCEPTION, ResultSeverity.Error, e);
            }

            return iResult;
        }
        
        /// <summary>
        /// Callback named by several CloseModalView calls. It reloads the application and refreshes
        /// the applicants grid state. With no application component it returns Success and
        /// refreshes nothing.
        /// </summary>
        public Welririx.Core.Result OnApplicantGridReload()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;
            IBuildingApplication objBldg = (IBuildingApplication)this.CompList.GetByID(m_APBLDG);

            if (objBldg != null)
            {
                iResult = objBldg.LoadByKey();
                GridState objGridState = (GridState)this.GetControlValueContaining("gChangeApplicants");
                if (objGridState != null)
                {
                    //Need to pass true as a parameter otherwise it doesn't refresh all the cells properly
                    //though the grid refreshes correctly   
                    objGridState.Refresh(true);
                }
            }

            return iResult;
        }

        /// <summary>
        /// "Yes" on the primary applicant prompt is handled by the inherited handler.
        /// </summary>
        public Welririx.Core.Result OnPrimaryCheckYesClick()
        {
            return PrimaryCheckYesClickHandler();
        }

        /// <summary>
        /// "No" on the primary applicant prompt follows the same pattern as the account holder
        /// "No": inherited handler first, then close and cancel only on success, with exceptions
        /// turned into a result.
        /// </summary>
        public Welririx.Core.Result OnPrimaryCheckNoClick()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            try
            {
                iResult = OnPrimaryCheckNoClick(CompList.GetById<ICommonApplicant>("Applicant"));

                if (iResult.IsSuccess)
                {
                    iResult = CloseAndCancel();
                }
            }
            catch (Exception e)
            {
                iResult = new Welririx.Core.Result(ResultCodes.EXCEPTION, ResultSeverity.Error, e);
            }

            return iResult;
        }

        /// <summary>
        /// Cancel on the primary check page closes the modal and passes false.
        /// </summary>
        public Welririx.Core.Result OnBldgPrimaryCheckCancelClick()
        {
            return CloseModalView(false);
        }

        /// <summary>
        /// Delegates to the inherited CheckContinue overload with the applicant's contact. Nothing
        /// is checked when no applicant component exists.
        /// </summary>
        protected override Welririx.Core.Result CheckContinue()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            try
            {
                var applicant = (IApplicant)CompList.GetByID("Applicant");
                if (applicant != null)
                {
                    iResult += CheckContinue(applicant.Contact);
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return iResult;
        }

        /// <summary>
        /// Save handler for the multi-application page. It maps the change type text to an action,
        /// resets the failed-application list, then takes the shared save path, which sends
        /// Multiple mode to ChangeApplicantInfoForApplications.
        /// </summary>
        public Welririx.Core.Result OnChangeMultipleApplicants()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;
            ICommonApplicant objApplicant = CompList.GetById<ICommonApplicant>("Applicant");
            ArrayList appKeys = GetStateValue<ArrayList>("MultiKeys");

            // The action is reset first. A null or unrecognized drop-down value leaves it None,
            // which ChangeApplicantInfoForApplications passes over without changes.
            ApplicantChangeAction = CDRApplicantChangeAction.None;

            string strChangeType = GetControlValue<string>("ddbChangeType");

            if (strChangeType != null)
            {
                switch (strChangeType)
                {
                    case "Add":
                        ApplicantChangeAction = CDRApplicantChangeAction.Add;
                        break;
                    case "Remove":
                        ApplicantChangeAction = CDRApplicantChangeAction.Remove;
                        break;
                    case "Replace":
                        ApplicantChangeAction = CDRApplicantChangeAction.Replace;
                        // A Replace makes the selected applicant primary.
                        // UpdateMultipleApplications relies on this when it forces the responsible
                        // account holder flag on types that require one.
                        objApplicant.IsPrimary = true; 
                        break;
                }
            }

            // The collection is re-created if absent and always cleared, so the failed list shown
            // afterwards holds only this run's failures.
            var objBldgCollection = CompList.GetById<IBuildingApplicationCollection>("FailedApplications");
            if (objBldgCollection == null)
            {
                objBldgCollection = (IBuildingApplicationCollection)NewComponent<IBuildingApplicationCollection>();
                CompList.Add((Welririx.Core.Business.IComponent)objBldgCollection, "FailedApplications");
            }
            objBldgCollection.Clear();

            iResult = OnBldgApplicantEditSave();

            return iResult;
        }

        /// <summary>
        /// Shared save for the edit pages. Controls are validated, the change type is saved and the
        /// contact child is validated first (see the comment below). Only a plain success, meaning
        /// Severity Default, goes on to the mode-specific save. If page validation fails or no mode
        /// is stored, nothing is saved and the current result is returned.
        /// </summary>
        public Welririx.Core.Result OnBldgApplicantEditSave()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;
            IApplicant objApplicant = (IApplicant)this.CompList.GetByID("Applicant");
            if (ValidatePageControls())
            {
                //Save change type
                string selectedChangeType = (string)GetControlValue("ddbChangeType");
                if (selectedChangeType != null)
                {
                    SaveStateValue("ChangeType", selectedChangeType);
                }

                //PageControl changes on this page does not get updated in Applet's backing store because
                //there is a child applet, contact control applet, on this page.
                //PageControl changes were being overwritten with outdated model objects pulled from the contact control child applet.
                //Therefore, we need to call the contact control applet first by using CallContactOnClose().
                //CallContactOnClose() prepares child applet data sources before updating the model objects in AddOrUpdateContactLinkInformation().
                iResult = CallContactOnClose();
                // A success with Information or Warning severity also stops here, so the user can
                // respond to the contact validation before anything is written.
                if (iResult.IsSuccess && iResult.Severity == ResultSeverity.Default)
                {
                    try
                    {
                        string strMode = (string)GetStateValue("ChangeMode");
                        if (strMode != null)
                        {
                            if (strMode.CompareTo("Single") == 0)
                            {
                                // In single mode, CheckBeforeAddOrUpdate can open a confirmation
                                // window and return the PromptUser code. The save then waits for
                                // that window's handlers instead of running now.
                                iResult = CheckBeforeAddOrUpdate();
                                if (iResult.IsSuccess)
                                {
                                    // Finish is set false so that OnApplicantInfoSave, when a
                                    // confirmation page calls it later, returns to the grid rather
                                    // than closing the whole applet.
                                    this.SaveStateValue("Finish", false);
                                    if (iResult.Code != (int)ResultCodesApplet.PromptUser)
                                    {
                                        // With no prompt, the applicant and account key are saved
                                        // at once and the modal closes, asking the opener to run
                                        // OnApplicantGridReload.
                                        iResult = AddOrUpdateApplicantInfo();
                                        if (iResult.IsSuccess)
                                            iResult = CloseModalView("OnApplicantGridReload");
                                    }
                                }
                            }
                            else
                            {
                                // Any stored mode other than "Single" is treated as a
                                // multi-application change.
                                iResult = ChangeApplicantInfoForApplications();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        OpenErrorBox(e);
                    }
                }
            }

            return iResult;
        }

        /// <summary>
        /// Closes the applicant modal, passing false.
        /// </summary>
        public Welririx.Core.Result OnApplicantModalClose()
        {
            return CloseView(false);
        }

        /// <summary>
        /// Rebuilds the contact child applet after the applicant type changes. This happens only
        /// while CurrentSwap is "BldgContractor.ascx", and afterwards CurrentSwap is set to
        /// "BldgOwner.ascx" so later selections do not rebuild it again. Contractor and owner types
        /// bind the child to the applicant's contact key.
        /// </summary>
        public Welririx.Core.Result OnApplicantTypeSelect()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;
            IApplicant objApp = (IApplicant)this.CompList.GetByID("Applicant");
            if (objApp != null)
            {
                string vdName = "";
                string paramName = "";
                if (objApp.ApplicantType == BuildingApplicantType.Contractor || objApp.ApplicantType == BuildingApplicantType.Owner)
                {
                    vdName = "Welririx.Resources.ContactControlApplet";
                    paramName = "Applicant.Contact.ContactKey";
                }

                string strSwap = (string)this.GetStateValue("CurrentSwap");
                if (strSwap.CompareTo("BldgContractor.ascx") == 0)
                {
                    VisualDelegate vd = this.FindChild(vdName);
                    if (vd != null)
                    {
                        RemoveChild(vd.AppletID);
                    }
                    iResult = AddChildAppletEx(null, vdName, "uccApplicantSwap",
                                                paramName, new object[]{true, false});

                    this.SaveStateValue("CurrentSwap", "BldgOwner.ascx");
                }
            }
            return iResult;
        }

        /// <summary>
        /// Returns to the applicants grid page and records it as current. OnApplicantCancel and
        /// OnApplicantInfoSave reach this path.
        /// </summary>
        public void OnApplicantOptionCancel()
        {
            this.SetViewPage(PagePath + "/BldgChangeApplicants.aspx");
            AddCurrentPage(PageNav, "BldgChangeApplicants.aspx");
        }

        public void OnApplicantCancel()
        {
            OnApplicantOptionCancel();
        }

        /// <summary>
        /// Steps back to the previous page on the navigation stack and records it as current again.
        /// An empty previous page name leaves the view where it is.
        /// </summary>
        public void OnPropertyOwnerEditPrevious()
        {
            string strPage = "";
            string strPath = "";
            strPage = GetPreviousPage(PageNav);
            if (strPage.Length > 0)
            {
                strPath = PagePath + "/" + strPage;
                this.SetViewPage(strPath);
                AddCurrentPage(PageNav, strPage);
            }
        }

        /// <summary>
        /// Saves the contact link for the applicant, then updates the account key on whatever
        /// application is registered under m_APBLDG. The account update is skipped when the first
        /// step fails. UpdateMultipleApplications relies on that lookup by swapping the application
        /// in per key.
        /// </summary>
        public Welririx.Core.Result AddOrUpdateApplicantInfo()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            iResult = AddOrUpdateContactLinkInformation();
            if (iResult.IsSuccess)
            {
                ICommonApplication objBldg = CompList.GetById<ICommonApplication>(m_APBLDG);
                iResult = UpdateAccountKey(objBldg);
            }

            return iResult;
        }

        /// <summary>
        /// Called from confirmation pages. It reads Finish, which must already be stored as a bool;
        /// the save paths set it to false. It can clear the applicant's primary flag before saving,
        /// then chooses where to go next.
        /// </summary>
        public Welririx.Core.Result OnApplicantInfoSave(bool bFromPrimaryCheck, bool bUnSetPrimaryFlag)
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            bool bFinish = (bool)GetStateValue("Finish");

            if (bUnSetPrimaryFlag)
            {
                IApplicant objApp = (IApplicant)this.CompList.GetByID("Applicant");
                if(objApp != null)
                {
                    objApp.IsPrimaryApplicant = false;
                }
            }

            // The save result is merged, and navigation happens only when the merged result is
            // successful and its severity is neither Error nor Validation.
            iResult += AddOrUpdateApplicantInfo();

            if (iResult.IsSuccess && iResult.Severity != ResultSeverity.Error && iResult.Severity != ResultSeverity.Validation)
            {
                // When not called from the primary check: Finish true ends the applet through
                // OnBldgChangeApplicantsFinish, and Finish false returns to the grid page.
                if (!bFromPrimaryCheck)
                {
                    if (bFinish)
                    {
                        OnBldgChangeApplicantsFinish();
                    }
                    else
                    {
                        this.OnApplicantCancel();
                    }
                }
                else
                {
                    //Go back to Change Applicant Grid
                    CloseModalView("OnApplicantGridReload");
                }
            }
            return iResult;
        }

        /// <summary>
        /// Same navigation as OnPropertyOwnerEditPrevious: steps back to the previous page on the
        /// stack, and an empty name means no change.
        /// </summary>
        public void OnOtherBldgApplicantEditPrevious()
        {
            string strPage = "";
            string strPath = "";
            strPage = GetPreviousPage(PageNav);
            if (strPage.Length > 0)
            {
                strPath = PagePath + "/" + strPage;
                this.SetViewPage(strPath);
                AddCurrentPage(PageNav, strPage);
            }
        }

        /// <summary>
        /// Starts adding an applicant by replacing the "Applicant" component with a new one tied to
        /// the current application, so the edit page starts blank. It then opens the edit page with
        /// query parameters that depend on whether the application has an address above key 1.
        /// </summary>
        public void OnAddApplicant()
        {
            IApplicant objApp = (IApplicant)this.CompList.GetByID("Applicant");
            if (objApp != null)
            {
                objApp.Clear();
            }
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;
            try
            {
                IBuildingApplication objBldgApp = (IBuildingApplication)this.CompList.GetByID(m_APBLDG);
                objApp = (IApplicant)this.CompList.GetByID("Applicant");

                if (objBldgApp != null && objApp != null)
                {
                    // The old applicant is removed from CompList before the new one is added under
                    // the same id, so later GetByID("Applicant") calls return the new object.
                    CompList.Remove(objApp, "Applicant");

                    objApp = (IApplicant)ServerApplication.NewComponent("Welririx.CDR.Building.Applicant", null, CurrentUser);
                    if (objApp != null)
                    {
                        objApp.BuildingApplication = objBldgApp;
                        this.CompList.Add(objApp, "Applicant");
                    }

                    // With an address, the page gets bDisable=0 and an OwnerName parameter, and
                    // the applicant defaults to Owner. Without one it gets
                    // "/BldgApplicantEdit.aspx?bDisable=1" and defaults to Contractor.
                    if (objBldgApp.Address.AddressKey > 1)
                    {
                        string strDisable = "0";
                        string ownerName = "";
                        if (objApp.Contact.ContactKey > 1)
                        {
                            // The owner name joins first and last name with no separator, as the
                            // page receives it in the query string.
                            ownerName = objApp.Contact.Identity.FirstName +
                                objApp.Contact.Identity.LastName;
                        }

                        string strExtraParams = "/BldgApplicantEdit.aspx?bDisable=" + strDisable + "&OwnerName=" + ownerName;
                        this.OpenModalWindow(PagePath + strExtraParams, 800, 636, "Building Applicant");
                        AddCurrentPage(PageNav, "BldgApplicantEdit.aspx");

                        objApp.ApplicantType = BuildingApplicantType.Owner;
                        // In both branches CurrentSwap is set to "BldgContractor.ascx", so
                        // OnApplicantTypeSelect will attach the contact child on this page.
                        this.SaveStateValue("CurrentSwap", "BldgContractor.ascx");
                    }
                    else
                    {
                        string strDisable = "1";
                        string strExtraParams = "/BldgApplicantEdit.aspx?bDisable=" + strDisable;
                        this.OpenModalWindow(PagePath + strExtraParams, 800, 636, "Building Applicant");
                        AddCurrentPage(PageNav, "BldgApplicantEdit.aspx");

                        objApp.ApplicantType = BuildingApplicantType.Contractor;
                        this.SaveStateValue("CurrentSwap", "BldgContractor.ascx");
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
        }

        /// <summary>
        /// key must be a boxed int. A key above 1 loads that applicant and resets CurrentSwap so
        /// the contact child can be rebuilt. Any other key opens the edit page on the applicant as
        /// it currently stands.
        /// </summary>
        public void OnUpdateApplicant(object key)
        {
            IApplicant objApp = (IApplicant)this.CompList.GetByID("Applicant");

            if (objApp != null)
            {
                if ((int)key > 1)
                {
                    objApp.ApplicantKey = (int)key;
                    objApp.LoadByKey();

                    this.SaveStateValue("CurrentSwap", "BldgContractor.ascx");
                }

                string strExtraParams = "/BldgApplicantEdit.aspx";
                this.OpenModalWindow(PagePath + strExtraParams, 800, 636, "Building Applicant");
                AddCurrentPage(PageNav, "BldgApplicantEdit.aspx");
            }
        }

        /// <summary>
        /// Deletes the applicants marked in the grid through the inherited DeleteApplicants, using
        /// the application's applicant collection.
        /// </summary>
        public Welririx.Core.Result OnDeleteApplicant()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            var objApp = CompList.GetById<IBuildingApplication>(m_APBLDG);
            iResult = DeleteApplicants(objApp.Applicants, "gChangeApplicants");

            if (iResult.IsSuccess == false)
            {
                // Only Validation-severity failures turn into a message box built from the
                // application's validation message, and the box's result replaces the one
                // returned. Other failures are returned unchanged.
                if (iResult != null && iResult.Severity == ResultSeverity.Validation)
                {
                    iResult = OpenMessageBox(GetValidationMessage(objApp as ICommonApplication, iResult));
                }
            }

            return iResult;
        }

        /// <summary>
        /// Drops every component and the navigation stack, then closes without returning anything
        /// to the caller.
        /// </summary>
        public void OnBldgChangeApplicantsCancel()
        {
            this.CompList.Clear();
            this.SaveStateValue(PageNav, null);
            this.CloseView();
        }

        public void OnBldgChangeApplicantsFinish()
        {
            // The application is read before CompList is cleared so its key is still available.
            // With a parent delegate and a key above 1, that key is returned through CloseView.
            IBuildingApplication objApp = (IBuildingApplication)this.CompList.GetByID(m_APBLDG);
            this.CompList.Clear();
            this.SaveStateValue(PageNav, null);
            if (this.ParentDelegate != null && objApp.BuildingApplicationKey > 1)
            {
                this.CloseView(objApp.BuildingApplicationKey);
            }
            else
            {
                this.CloseView();
            }
        }

        /// <summary>
        /// Tells the contact child applet whether the applicant is a licensed professional by
        /// setting its IsLicensed property. Nothing is set when the child or the applicant is
        /// absent.
        /// </summary>
        public Welririx.Core.Result OnSelectApplicantType()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;
            bool bLicensed = false;
            IApplicant objApp = (IApplicant)this.CompList.GetByID("Applicant");
            VisualDelegate objVD = this.FindChild("Welririx.Resources.ContactControlApplet");
            if (objVD != null && objApp != null)
            {

                if (objApp.ApplicantType == BuildingApplicantType.LicensedProfessional)
                {
                    bLicensed = true;
                }

                this.SetDelegateProperty(objVD, "IsLicensed", bLicensed);
            }

            return iResult;
        }

        /// <summary>
        /// Runs ValidateContact only when an applicant component exists; otherwise it returns
        /// Success.
        /// </summary>
        private Welririx.Core.Result CallContactOnClose()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            IApplicant objApp = (IApplicant)CompList.GetByID("Applicant");
            if (objApp != null)
            {
                iResult += ValidateContact();
            }

            return iResult;
        }

        /// <summary>
        /// Loads the applicant selected in the grid into the "Applicant" component when the
        /// selected key is above 1. With no grid state or no selection it shows a message and
        /// returns NoDataFound.
        /// </summary>
        private Welririx.Core.Result GetApplicantDataFromGrid()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            Welririx.UI.Web.Controls.GridState objGrid = this.GetControlValue("gChangeApplicants") as Welririx.UI.Web.Controls.GridState;
            if ((objGrid != null) && (objGrid.SelectedKey != null))
            {
                int nKey = 0;
                nKey = (int)objGrid.SelectedKey;

                IApplicant objApp = (IApplicant)this.CompList.GetByID("Applicant");

                if (objApp != null && nKey > 1)
                {
                    objApp.ApplicantKey = nKey;
                    iResult = objApp.LoadByKey();
                }
            }
            else
            {
                this.OpenMessageBox("Select an entry from the grid.");
                iResult = Welririx.Core.Result.NoDataFound;
            }

            return iResult;
        }

        /// <summary>
        /// Deletes the applicant whose key is the first of the grid's deleted keys, then removes it
        /// from the application's collection.
        /// </summary>
        private Welririx.Core.Result DeleteApplicantDataFromGrid()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            Welririx.UI.Web.Controls.GridState objGrid = this.GetControlValue("gChangeApplicants") as Welririx.UI.Web.Controls.GridState;
            if ((objGrid != null) && (objGrid.DeletedKeys != null))
            {
                int nKey = 0;
                nKey = (int)objGrid.DeletedKeys[0];

                if (nKey > 1)
                {
                    IBuildingApplication objBldgApp = (IBuildingApplication)this.CompList.GetByID(m_APBLDG);

                    if (objBldgApp != null)
                    {
                        foreach (IApplicant objApp in objBldgApp.Applicants)
                        {
                            if (objApp.ApplicantKey == nKey)
                            {
                                // When the delete fails, the applicant stays in the collection and
                                // the failed result is returned.
                                iResult = objApp.DeleteApplicant();
                                if (!iResult.IsSuccess)
                                {
                                    break;
                                }
                                objBldgApp.Applicants.Remove(objApp);
                                // The loop ends right after Remove, so enumeration does not
                                // continue over the collection it has just changed.
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                this.OpenMessageBox("Select an entry from the grid.");
                iResult = Welririx.Core.Result.NoDataFound;
            }

            return iResult;
        }

        /// <summary>
        /// Closes and sends back an action to reload the applicant grid
        /// </summary>
        public Welririx.Core.Result OnCloseAndReload(bool isModal)
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            iResult = AddOrUpdateApplicantInfo();
            if (iResult.IsSuccess)
            {
                if (isModal)
                {
                    iResult = CloseModalView("OnApplicantGridReload");
                }
                else
                {
                    iResult = CloseView("OnApplicantGridReload");
                }
            }

            return iResult;
        }

        /// <summary>
        /// Checks run before a single-application save. The outcome is a PromptUser result when a
        /// confirmation window has been opened, a billing prompt when the account must change, or
        /// Success to let the caller save at once.
        /// </summary>
        protected override Welririx.Core.Result CheckBeforeAddOrUpdate()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            ICommonApplicant objAppl = CompList.GetById<ICommonApplicant>("Applicant");
            ICommonApplication objBldg = CompList.GetById<ICommonApplication>(m_APBLDG);

            // The confirmation URL is reset on each call; further down, a non-empty URL is what
            // makes this method open a window.
            _ChangeApplicantURL = "";

            if (ValidatePageControls())
            {
                //*******************************************************************************8
                //Validate child contact control applet
                //The WEB-INF/etc/config/config.xml has the following entry, so that Welririx can identify the child applets:
                // <ChildApplet path="CDR.Contacts" />
                iResult = ValidateChildApplets();

                // A failed or Information-level child validation is reported as PromptUser. The
                // caller then treats it as "do not save yet".
                if (!iResult.IsSuccess || iResult.Severity == ResultSeverity.Information)
                {
                    return new Result(ResultCodesApplet.PromptUser, ResultSeverity.Information, "ValidateChildApplet failed");
                }
                //*******************************************************************************8

                if(iResult.IsSuccess)
                {
                    // The application is reloaded so the applicant rules are checked against its
                    // stored applicants.
                    iResult = objBldg.LoadByKey();
                }

                if (iResult.IsSuccess)
                {
                    // The change is validated as a Replace. Its success code selects which
                    // confirmation, if any, is needed.
                    iResult = CDRUtils.ValidateApplicants(objBldg, objBldg.CommonApplicationType, objAppl, CDRApplicantChangeAction.Replace);

                    if (iResult.IsSuccess)
                    {
                        string viewTitle = string.Empty;

                        switch (iResult.Code)
                        {
                            case (long)ResultCodesApplet.AccountSwitchBilling:
                                _ChangeApplicantURL = PagePath + "/BldgPrimaryCheck.aspx";
                                viewTitle = GetConfirmApplicantChangeWindowTitle(ResultCodesApplet.AccountSwitchBilling);
                                break;

                            case (long)ResultCodesApplet.ChangeAccountHolderCheck:
                                // The regex swaps the last path segment for the shared page. For
                                // example, PagePath "/Apps/Building" becomes
                                // "/Apps/CDRCommonApplet/RespAccountHolderCheck.aspx".
                                _ChangeApplicantURL = Regex.Replace(PagePath, "([^/]+)$", "CDRCommonApplet/RespAccountHolderCheck.aspx"); //This file resides in CDRCommonApplet          
                                viewTitle = GetConfirmApplicantChangeWindowTitle(ResultCodesApplet.ChangeAccountHolderCheck);
                                break;

                            case (long)ResultCodesApplet.ChangeApplicantCheck:
                                _ChangeApplicantURL = Regex.Replace(PagePath, "([^/]+)$", "CDRCommonApplet/ChangeApplicantCheck.aspx"); //This file resides in CDRCommonApplet
                                viewTitle = GetConfirmApplicantChangeWindowTitle(ResultCodesApplet.ChangeApplicantCheck);
                                break;

                            case (long)ResultCodesApplet.ChangeAccountHolderBillingCheck:
                                // With a billing license, the account options page opens and
                                // PromptUser is returned. Without one, the result keeps this
                                // check's own code, which is not PromptUser, so the caller goes on
                                // to save.
                                if (HasCDRBillingLicense)
                                {
                                    iResult = ChangeAccount();
                                    if (iResult.IsSuccess)
                                    {
                                        iResult = new Result(ResultCodesApplet.PromptUser, ResultSeverity.Information, "Prompt User");
                                    }
                                }
                                break;

                            default:
                                // Any other success code needs no confirmation and is normalized
                                // to plain Success.
                                iResult = Result.Success;
                                break;
                        }

                        if (_ChangeApplicantURL.Length > 0)
                        {
                            // The confirmation page is recorded as current and opened at 600 by
                            // 236. A successful open is reported as PromptUser.
                            AddCurrentPage(PageNav, _ChangeApplicantURL);
                            iResult = OpenModalWindow(_ChangeApplicantURL, 600, 236, viewTitle);

                            if (iResult.IsSuccess)
                            {
                                iResult = new Result(ResultCodesApplet.PromptUser, ResultSeverity.Information, "Displaying Change Applicant confirmation message box.");
                            }
                        }
                    }
                }
            }

            return iResult;
        }

        /// <summary>
        /// When the application's current primary applicant is a different record (key above 1)
        /// from the one being edited, this clears its primary flag and saves it. A ValidationFailed
        /// warning from that save is turned into a user message.
        /// </summary>
        private Welririx.Core.Result ClearPrimaryApplicant()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;
            IBuildingApplication objBldg;
            IApplicant objApp;
            IApplicant objPrimaryApp = null;

            objBldg = (IBuildingApplication)this.CompList.GetByID(m_APBLDG);
            objApp = (IApplicant)this.CompList.GetByID("Applicant");

            if (objBldg != null && objApp != null)
            {
                iResult = objBldg.Applicants.GetPrimaryApplicant(out objPrimaryApp);
                if (iResult.IsSuccess && objPrimaryApp.ApplicantKey > 1 && objPrimaryApp.ApplicantKey != objApp.ApplicantKey)
                {
                    objPrimaryApp.IsPrimaryApplicant = false;
                    iResult = objPrimaryApp.UpdateApplicant();
                    // The message is built from markers in the result description. With both
                    // "AutoFill" and "NextState" it reads "Associated license auto-fill and next
                    // milestone progression failed.", and with only "NextState" it reads "Next
                    // milestone progression failed."
                    if (iResult.Code == BuildingApplicationResult.ValidationFailed &&
                        iResult.Severity == ResultSeverity.Warning)
                    {
                        string strMsg = "";
                        //Notify user AutoFill license or next state failed
                        if (iResult.Description.IndexOf("AutoFill") > -1)
                        {
                            // Auto-fill failure is reported only when no other applicant on the
                            // application uses the same contact with a different capacity code.
                            bool bUsedInOtherApplicant = false;
                            foreach (IApplicant objOtherApp in objBldg.Applicants)
                            {
                                if (objOtherApp.Contact.ContactKey == objApp.Contact.ContactKey && objOtherApp.Capacity.Code != objApp.Capacity.Code)
                                {
                                    bUsedInOtherApplicant = true;
                                    break;
                                }
                            }
                            if (!bUsedInOtherApplicant)
                            {
                                strMsg += "Associated license auto-fill";
                            }
                        }
                        if (iResult.Description.IndexOf("NextState") > -1)
                        {
                            if (strMsg.Length > 0)
                            {
                                strMsg += " and n";
                            }
                            else
                            {
                                strMsg += "N";
                            }
                            strMsg += "ext milestone progression";
                        }
                        if (strMsg.Length > 0)
                        {
                            strMsg += " failed.";
                            OpenMessageBox(strMsg);
                        }
                    }
                }
            }

            return iResult;
        }


        /// <summary>
        /// Change Applicant for Application
        /// </summary>
        private Welririx.Core.Result ChangeApplicantInfoForApplications()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            ICommonApplicant objCommonApplicant = (ICommonApplicant)this.CompList.GetByID("Applicant");
            IBuildingApplicationCollection objBldgCollection = CompList.GetById<IBuildingApplicationCollection>("FailedApplications");
            if (objCommonApplicant != null && objBldgCollection != null)
            {
                ArrayList appKeys = GetStateValue<ArrayList>("MultiKeys");
                switch (ApplicantChangeAction)
                {
                    case CDRApplicantChangeAction.Add:
                        // For Add and Replace, a PromptUser result from IsApprovalNeeded sends the
                        // user to the account options page. The updates then continue through the
                        // billing prompt callbacks instead of running here.
                        iResult = IsApprovalNeeded<IBuildingApplication>(objCommonApplicant, appKeys, ApplicantChangeAction);

                        if (iResult.IsSuccess)
                        {
                            if (iResult.Code == (int)ResultCodesApplet.PromptUser)
                            {
                                iResult = ChangeAccount();
                            }
                            else
                            {
                                iResult = UpdateMultipleApplications(objBldgCollection);
                                if (objBldgCollection.Count > 0)
                                {
                                    iResult = ShowFailedApplications();
                                }
                                else
                                {
                                    CloseView(true, "Save");
                                }
                            }
                        }
                        break;

                    case CDRApplicantChangeAction.Remove:
                        // Remove runs the inherited RemoveApplicants, which fills the failed
                        // collection, and then reports or closes in the same way.
                        iResult = RemoveApplicants<IBuildingApplication>(objCommonApplicant, appKeys, objBldgCollection);
                        if (objBldgCollection.Count > 0)
                        {
                            iResult = ShowFailedApplications();
                        }
                        else
                        {
                            CloseView(true, "Save");
                        }
                        break;

                    case CDRApplicantChangeAction.Replace:
                        //CurrentApplicant.IsPrimaryApplicant is set toTrue in OnChangeMultipleApplicant

                        //If applicant is responsible acct holder then account needs to change too
                        //need to get approval for switching Primary applicant on all applications
                        iResult = IsApprovalNeeded<IBuildingApplication>(objCommonApplicant, appKeys, ApplicantChangeAction);

                        if (iResult.IsSuccess)
                        {
                            if (iResult.Code == (int)ResultCodesApplet.PromptUser)
                            {
                                iResult = ChangeAccount();
                            }
                            else
                            {
                                iResult = UpdateMultipleApplications(objBldgCollection);
                                if (objBldgCollection.Count > 0)
                                {
                                    iResult = ShowFailedApplications();
                                }
                                else
                                {
                                    CloseView(true, "Save");
                                }
                            }
                        }

                        break;

                    default:
                        break;
                }
            }

            return iResult;
        }

        /// <summary>
        /// Records and opens the failed applications page. The window's open result is not checked,
        /// and Success is returned.
        /// </summary>
        private Welririx.Core.Result ShowFailedApplications()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;
            string resTitle = "Failed Applications";
            LoadLocalString(ref resTitle, "BldgChangeApplicantsFailedApplicationsTitle");

            AddCurrentPage(PageNav, "BldgChangeApplicantsFailedApplications.aspx");
            OpenModalWindow(PagePath + "/BldgChangeApplicantsFailedApplications.aspx", 650, 616, resTitle);

            return iResult;
        }

        /// <summary>
        /// Applies the selected applicant to each application in MultiKeys. Each application that
        /// fails to load, to validate or to save is added to failedApplications. The result
        /// returned is the last application's.
        /// </summary>
        private Welririx.Core.Result UpdateMultipleApplications(IComponentCollection failedApplications)
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;
            ArrayList appKeys = GetStateValue<ArrayList>("MultiKeys");

            const string approvalComponent = "SupervisorApproval";
            ISupervisorApproval objSApproval = (ISupervisorApproval)CompList.GetByID(approvalComponent);

            var objBldg = CompList.GetById<IBuildingApplication>(m_APBLDG) as ICommonApplication;
            if (objBldg == null)
            {
                CompList.Add(m_APBLDG);
            }

            //Make a copy of applicant & RespAccHolderFlag
            ICommonApplicant selectedApplicant = CompList.GetById<ICommonApplicant>("Applicant");
            // The user's responsible account holder choice is kept before the loop, because the
            // loop overwrites the applicant's flag for each application.
            bool newRespAccountHolderFlg = selectedApplicant.IsRespAccountHolder;

            foreach (object key in appKeys)
            {
                // Each key gets a freshly loaded application registered under m_APBLDG.
                // AddOrUpdateApplicantInfo and OnFinalBillingAccountChangePrompt look the
                // application up by that id, so they act on this one.
                CompList.RemoveByID(m_APBLDG);
                objBldg = NewComponent<IBuildingApplication>() as ICommonApplication;
                CompList.Add(objBldg, m_APBLDG);

                objBldg.PrimaryKey = key;
                iResult = objBldg.LoadByKey();

                //Applicant condition & Responsible Account holder status must be validated for all NonForm tracking issuance types as well
                if (iResult.IsSuccess && !iResult.IsNoDataFound)
                {
                    iResult = ValidateApplicant(objBldg, selectedApplicant);
                }

                if (iResult.IsSuccess && !iResult.IsNoDataFound)
                {
                    selectedApplicant.CommonApplication = objBldg;
                    selectedApplicant.PrimaryKey = 1;
                    //Update the Responsible Account Holder based on Account Type & IsPrimary Applicant. We want to set responsibleAccountHolder to 
                    //true when a user removes responsible account check box and change the primary applicant on another application so that we do not accidentally 
                    //overwrite the passed in information from web service (in this case we want to honor web service responsible act holder flage)
                    selectedApplicant.IsRespAccountHolder = objBldg.CommonApplicationType.RespAccountHolder == CDRRespAccountHolder.Required 
                        && selectedApplicant.IsPrimary 
                        ? true : newRespAccountHolderFlg; //Override Resp Acct Holder only for those Issuances that require a billing account

                    if (iResult.IsSuccess)
                    {
                        //Determine if Accouting Type Changes
                        if (HasCDRBillingLicense && selectedApplicant.IsRespAccountHolder)
                        {
                            if (selectedApplicant.IsRespAccountHolder)
                            {
                                iResult = CDRUtils.SetRespAccountHolder(objBldg, selectedApplicant, objBldg.CommonApplicationType.AccountType);
                            }
                            if (iResult.IsSuccess)
                            {
                                // An application without fees has its account changed and saved
                                // directly. One with fees goes through the transfer path with
                                // ("Ok", true). The second argument keeps that handler from
                                // closing and reloading the view.
                                if (objBldg.Application.Fees.Count == 0)
                                {
                                    iResult = ChangeAccountAndUpdate(objBldg, selectedApplicant);
                                }
                                else
                                {
                                    iResult = OnFinalBillingAccountChangePrompt("Ok", true);

                                    if (iResult.IsSuccess)
                                    {
                                        objSApproval.SupervisorApprovalKey = 1;
                                    }
                                }
                            }
                        }
                        else
                        {
                            iResult = AddOrUpdateApplicantInfo();
                        }
                    }

                    if (!iResult.IsSuccess)
                    {
                        // A failed update adds the application to the failed list, and the loop
                        // moves on to the next key.
                        failedApplications.Add(objBldg);
                    }
                }
                else
                {
                    failedApplications.Add(objBldg);
                }
            }

            return iResult;
        }

        /// <summary>
        /// remove display only BL Accounts from list and return
        /// message box of display only accounts
        /// </summary>
        private Welririx.Core.Result RemoveDisplayOnlyApplications(ref ArrayList oApplications)
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;
            ArrayList arrDisplayOnlyK = new ArrayList();
            string strAccountIDs = "";

            for (int i = 0; i < oApplications.Count; i++)
            {
                // Each key is loaded into the shared application component under m_APBLDG, which
                // overwrites its key.
                IBuildingApplication objBldgApp = (IBuildingApplication)CompList.GetByID(m_APBLDG);
                if (objBldgApp != null)
                {
                    objBldgApp.BuildingApplicationKey = Welririx.Core.Converter.CastToInt(oApplications[i]);
                    iResult = objBldgApp.LoadByKey();
                    if (iResult.IsSuccess && !iResult.IsNoDataFound && objBldgApp.ProcessState.ProcessStateKey > 1)  // > Default/No Process State
                    {
                        IConstraint Constraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Building.Constraint", null, CurrentUser);
                        if (Constraint != null)
                        {
                            //Check constraints
                            Welririx.Core.Data.DBOperativeCollection op = new
                                Welririx.Core.Data.DBOperativeCollection();
                            op.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.View));
                            op.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, objBldgApp.ProcessState.ProcessStateKey));

                            iResult = Constraint.Load(op);
                            if (iResult.IsSuccess && !iResult.IsNoDataFound)
                            {
                                if (Constraint.Setting == CDRConstraintsEnum.PreventUpdate ||
                                    Constraint.Setting == CDRConstraintsEnum.PreventVisibility)
                                {
                                    arrDisplayOnlyK.Add(objBldgApp.BuildingApplicationKey);
                                    strAccountIDs += objBldgApp.ApplicationNumber;
                                    strAccountIDs += "\n";
                                }
                            }
                        }
                    }
                }
            }
            // Matched keys are removed only after the indexed loop, so removal does not shift
            // entries the loop has not reached yet.
            foreach (int key in arrDisplayOnlyK)
            {
                oApplications.Remove(key);
            }
            if (arrDisplayOnlyK.Count > 0)
            {
                OpenMessageBox("Constraints doesn't allow the following application(s) to be updated: \n" + strAccountIDs);
            }
            return iResult;
        }

        /// <summary>
        /// Records the billing account approval page and opens it as a modal. InitialLoad hides the
        /// supervisor fields on that page when the transfer needs no approval.
        /// </summary>
        public void OpenChangeBillAccountApproval()
        {
            this.AddCurrentPage(PageNav, "BldgPrimaryChkBillAcctChng.aspx");
            string resTitle = "Change Associated Account";
            LoadLocalString(ref resTitle, "BldgPrimaryChkBillAcctChngTitle");

            AddCurrentPage(PageNav, "BldgPrimaryChkBillAcctChng.aspx");
            OpenModalWindow(PagePath + @"/BldgPrimaryChkBillAcctChng.aspx", 650, 616, resTitle);
        }

        /// <summary>
        /// Returns true only after every check has passed. Page controls must be valid and the
        /// approval component present. The user name must be non-empty and not a single space, and
        /// must load as an employee who is a supervisor. The password must match, and the user must
        /// have the change billing account right. Most failed checks set a validation message on
        /// the user name or password box; a missing right is shown in a message box.
        /// </summary>
        private bool HasBillingAccountChangeBeenApproved()
        {
            bool bSuccess = true;
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            const string approvalComponent = "SupervisorApproval";

            ISupervisorApproval supervisor = (ISupervisorApproval)CompList.GetByID(approvalComponent);

            if (ValidatePageControls())
            {
                if (supervisor != null)
                {
                    //check the supervisor username string. if not empty, load it
                    //Otherwise, we are bypassing this step
                    if ((supervisor.Supervisor.UserName.Length > 0) && (supervisor.Supervisor.UserName.CompareTo(" ")) != 0)
                    {
                        // The supervisor is loaded from the user name held on the approval
                        // component. A failed load or no data is reported as a missing user name.
                        iResult = supervisor.Supervisor.Load();


                        if (iResult.IsSuccess && !iResult.IsNoDataFound)
                        {

                            if (!(supervisor.Supervisor.Employee.IsSupervisor))
                            {
                                string resMsg = "This user name does not belong to a supervisor";
                                LoadLocalString(ref resMsg, "BillAcctChangeApprovalInvalidSupervisor");
                                SetValidationMessage("ebSupUserName", resMsg);
                                bSuccess = false;
                            }
                            else
                            {
                                //verify password and supervisor properties
                                //account,manager,supervisor,permission,password
                                IAccessUser objSup =
                                    (IAccessUser)ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, CurrentUser);
                                if (objSup != null)
                                {
                                    string strPass = "";
                                    strPass = (string)GetControlValue("ebSupPassword");

                                    // A separate access user is loaded by the same user name so
                                    // that its password and rights can be checked.
                                    objSup.UserName = supervisor.Supervisor.UserName;

                                    objSup.Load();

                                    bool bMatch = true;

                                    // bMatch starts true and is set by ComparePassword through the
                                    // ref argument.
                                    iResult += objSup.ComparePassword(strPass, ref bMatch);

                                    if (iResult.IsSuccess)
                                    {
                                        if (bMatch)
                                        {
                                            //check supervisor's process right
                                            if (!objSup.HaveAccRight("CDR/Building/Supervisor Approval/CDR Billing/Change Billing Account"))
                                            {
                                                string resMsg = "This user does not have sufficient privileges to change the associated Billing Account";
                                                LoadLocalString(ref resMsg, "BillAcctChangeApprovalNoPermission");
                                                OpenMessageBox(resMsg, CmdShowMessageBox.MessageBoxType.mbYesNo);
                                                bSuccess = false;
                                            }
                                        }
                                        else
                                        {
                                            string resMsg = "Invalid Password";
                                            LoadLocalString(ref resMsg, "BillAcctChangeApprovalInvalidPassword");
                                            SetValidationMessage("ebSupPassword", resMsg);
                                            bSuccess = false;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            string resMsg = "User name is required";
                            LoadLocalString(ref resMsg, "BillAcctChangeApprovalUserNameRequired");
                            SetValidationMessage("ebSupUserName", resMsg);
                            bSuccess = false;
                        }
                    }
                    else
                    {
                        string resMsg = "User name is required";
                        LoadLocalString(ref resMsg, "BillAcctChangeApprovalUserNameRequired");
                        SetValidationMessage("ebSupUserName", resMsg);
                        bSuccess = false;
                    }
                }
                else
                {
                    bSuccess = false;
                }
            }
            else
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// OK on the approval page. When approval is required the supervisor credentials are
        /// checked, otherwise the page passes at once. Only on a pass does the modal close and ask
        /// the opener to run OpenFinalBillingAccountChangePrompt.
        /// </summary>
        public void OnPrimaryCheckAndBillingAccountChangeOk()
        {
            bool bOk = false;

            //Validate Billing Account Change Password
            if (TransferRequiresApproval())
            {
                bOk = HasBillingAccountChangeBeenApproved();
            }
            else //Billing Account Change approval not required
            {
                bOk = true;
            }

            //Changed to Close Modal view so that Change Applicant on the pop-up
            //(Primary Check Page) closes, but reopens Change applicant Page w/modified status
            if (bOk)
            {
                CloseModalView("OpenFinalBillingAccountChangePrompt");
            }
        }

        /// <summary>
        /// Cancel on the approval page closes and cancels.
        /// </summary>
        public void OnPrimaryCheckAndBillingAccountChangeCancel()
        {
            CloseAndCancel();
        }

        /// <summary>
        /// Shows the last Yes/No confirmation before the account transfer. "No" is the default
        /// button. The localized text depends on the stored mode and on the transfer type, and an
        /// unlisted transfer type leaves the message empty. The answer goes to the single or the
        /// multiple handler according to the mode.
        /// </summary>
        public void OpenFinalBillingAccountChangePrompt()
        {
            string message = "";

            //Determine mode (Single or Multiple)
            var mode = (string)GetStateValue("ChangeMode");
            if (mode != null)
            {
                if (mode.CompareTo("Single") == 0)
                {
                    switch (ChangeAccountTransferType)
                    {
                        case BillingAccountChangeTransferType.MoveTransactions:
                            message = this.LoadLocalString("SingleBillAcctChangeWithTransferConfirmPromptMsg");
                            break;

                        case BillingAccountChangeTransferType.NoTransactions:
                            message = this.LoadLocalString("SingleBillAcctChangeConfirmPromptMsg");
                            break;

                        case BillingAccountChangeTransferType.MoveUnpaidBalanceAmounts:
                            message = this.LoadLocalString("SingleBillAcctChangeMoveUnpdBalConfirmPromptMsg");
                            break;
   
                        default:
                            break;
                    }

                    OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.mbYesNo, new EventDelegate(OnFinalBillingAccountChangePrompt), CmdShowMessageBox.MessageBoxButton.mbNo);
                }
                else
                {
                    switch (ChangeAccountTransferType)
                    {
                        case BillingAccountChangeTransferType.MoveTransactions:
                            message = this.LoadLocalString("MultipleBillAcctChangeWithTransferConfirmPromptMsg");
                            break;

                        case BillingAccountChangeTransferType.NoTransactions:
                            message = this.LoadLocalString("MultipleBillAcctChangeConfirmPromptMsg");
                            break;

                        case BillingAccountChangeTransferType.MoveUnpaidBalanceAmounts:
                            message = this.LoadLocalString("MultipleBillAcctChangeMoveUnpdBalConfirmPromptMsg");
                            break;
   
                        default:
                            break;
                    }
                    
                    OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.mbYesNo, new EventDelegate(OnFinalBillingAccountChangePromptMultiple), CmdShowMessageBox.MessageBoxButton.mbNo);
                }
            }
        }

        /// <summary>
        /// Carries out the billing account transfer for the application under m_APBLDG, but only
        /// when the first argument reads "Ok". That is the button a message box passes, or the
        /// value UpdateMultipleApplications passes directly.
        /// </summary>
        public Welririx.Core.Result OnFinalBillingAccountChangePrompt(params object[] obj)
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            IBuildingApplication objApp = CompList.GetById<IBuildingApplication>(m_APBLDG);
            IApplicant objAppl = (IApplicant)CompList.GetByID("Applicant");
            var objSA = (ISupervisorApproval)CompList.GetByID("SupervisorApproval");

            // Perform billing account change
            if (obj.Length > 0)
            {
                if (obj[0].ToString().Equals("Ok")) // First param will be MsgBoxButton.mbOk if an message prompt triggered this event
                {
                    try
                    {
                        if (iResult.IsSuccess && objApp != null && objAppl != null)
                        {
                            string strObjectName = "BldgChangePrimaryApplicantAccount";
                            // The contact link update and the account transfer run inside one
                            // named transaction. They are committed together on success and rolled
                            // back together on failure.
                            iResult = objApp.BeginTransaction(strObjectName);

                            if (iResult.IsSuccess)
                            {
                                this.SaveStateValue("Finish", false);

                                iResult = AddOrUpdateContactLinkInformation();
                                if (iResult.IsSuccess)
                                {
                                    //Updating Account, Fees and RespAccountHolder if all processes are successful
                                    iResult = objApp.ProcessBillingAccountTransfer(objSA, ChangeAccountTransferType);                                    
                                }

                                if (iResult.IsSuccess)
                                {
                                    iResult = objApp.CommitTransaction(strObjectName);
                                }
                                else
                                {
                                    // After a rollback the modal closes and asks the opener to run
                                    // HandleUnpaidFees, passing the validation message for the
                                    // failure.
                                    iResult += objApp.RollBackTransaction(strObjectName);
                                    //Need to re-open change applicants view with Unpaid Fees Datagrid
                                    CloseModalView("HandleUnpaidFees", GetValidationMessage((ICommonApplication)objApp, iResult));
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        OpenErrorBox(e);
                    }

                    //Close and Reload from the Change Applicants with Unpaid Fees Datagrid
                    if (iResult.IsSuccess && obj.Length == 1)
                    {
                        CloseModalView("OnApplicantGridReload");
                    }
                }
            }

            return iResult;
        }

        /// <summary>
        /// "Ok" runs the multi-application update into "FailedApplications". Any other answer skips
        /// the update. In both cases the failed list is then shown when non-empty, or the view
        /// closes with "Save".
        /// </summary>
        public Welririx.Core.Result OnFinalBillingAccountChangePromptMultiple(params object[] obj)
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;
            IBuildingApplicationCollection objFailedApplications = CompList.GetById<IBuildingApplicationCollection>("FailedApplications");

            // Perform billing account change
            if (obj.Length > 0)
            {
                if (obj[0].ToString().Equals("Ok")) // First param will be MsgBoxButton.mbOk if an message prompt triggered this event
                {
                    iResult = UpdateMultipleApplications(objFailedApplications);
                }
            }

            if (objFailedApplications.Count > 0)
            {
                iResult = ShowFailedApplications();
            }
            else
            {
                CloseView(true, "Save");
            }

            return iResult;
        }

        /// <summary>
        /// Another multi-add path. It clears the failed list and drops constrained applications
        /// from MultiKeys. It then loads the rest into a new collection and adds the applicant to
        /// all of them through AddApplicantToAll. Failures open the failed applications page;
        /// otherwise the view closes with "Save".
        /// </summary>
        private Welririx.Core.Result AddApplicantInfoForApplications()
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            IBuildingApplicationCollection objApps = (IBuildingApplicationCollection)this.NewComponent("Welririx.CDR.Building.BuildingApplicationCollection");
            IBuildingApplicationCollection objFailedApps = (IBuildingApplicationCollection)this.CompList.GetByID("FailedApplications");
            IApplicant objApp = (IApplicant)this.CompList.GetByID("Applicant");
            ISupervisorApproval objSA = (ISupervisorApproval)this.CompList.GetByID("SupervisorApproval");
            bool bGoBack = true;
            ArrayList arrMK = new ArrayList();
            if (arrMK != null && objApps != null && objFailedApps != null && objApp != null && objSA != null)
            {
                // clear failed list
                objFailedApps.Clear();

                // get multi applications
                arrMK = (ArrayList)this.GetStateValue("MultiKeys");
                if (arrMK.Count > 0)
                {
                    // remove Display only accounts in ArrayList and Return Message with these accounts to display
                    iResult = RemoveDisplayOnlyApplications(ref arrMK);

                    // make sure we still have accounts to process
                    if (iResult.IsSuccess && arrMK.Count > 0)
                    {
                        IBuildingApplication objApplication;
                        // foreach casts each stored key to int, so MultiKeys must hold boxed ints
                        // for this loop.
                        foreach (int key in arrMK)
                        {
                            objApplication = (IBuildingApplication)this.NewComponent("Welririx.CDR.Building.BuildingApplication");
                            if (objApplication != null)
                            {
                                objApplication.BuildingApplicationKey = key;
                                objApplication.LoadByKey();
                                objApps.Add(objApplication);
                            }
                        }

                        if (objApps.Count > 0)
                        {
                            //Add primary applicant info to all applications
                            objApps.AddApplicantToAll(objApp, objSA, ChangeAccountTransferType, ref objFailedApps);
                        }

                        if (objFailedApps.Count > 0)
                        {
                            this.CompList.Add(objFailedApps, "FailedApplications");
                            bGoBack = false;
                            string resTitle = "Failed Applications";
                            LoadLocalString(ref resTitle, "BldgChangeApplicantsFailedApplicationsTitle");

                            this.AddCurrentPage(PageNav, "BldgChangeApplicantsFailedApplications.aspx");
                            this.OpenModalWindow(PagePath + "/BldgChangeApplicantsFailedApplications.aspx", 650, 616,
                                resTitle);
                        }
                    }
                }
            }
            // The view closes with "Save" in every case except when failures were listed,
            // including when a required component was absent or no keys remained.
            if (bGoBack)
            {
                this.CloseView(true, "Save");
            }

            return iResult;
        }

        /// <summary>
        /// Final step of the close chain: closes the applet view, passing true.
        /// </summary>
        public void OnCloseMultipleApplications()
        {
            this.CloseView(true);
        }

        /// <summary>
        /// Closing the failed applications page closes its modal and asks the opener to run
        /// OnCloseMultipleApplications.
        /// </summary>
        public void OnCloseFailedApplications()
        {
            this.CloseModalView("OnCloseMultipleApplications");
        }

        /// <summary>
        /// OK on the "cannot delete primary applicant" message closes the modal through the same
        /// OnCloseMultipleApplications callback. Other answers leave it open.
        /// </summary>
        public Welririx.Core.Result OnCantDeletePrimaryApplicantMessageOK(params object[] obj)
        {
            Welririx.Core.Result iResult = Welririx.Core.Result.Success;

            if (obj.Length > 0)
            {
                if (obj[0].ToString().Equals("Ok")) // First param will be MsgBoxButton.mbOk if an message prompt triggered this event
                {
                    this.CloseModalView("OnCloseMultipleApplications");
                }
            }
            return iResult;
        }
    }
}
