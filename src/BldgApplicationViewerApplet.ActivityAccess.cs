/*
 * Works out which parts of the viewer's conditions, professional license, fees, bonds and
 * valuations areas the current user may see and change, for the building application registered in
 * CompList under m_APPL. Each area method fetches that application itself, reads its type name and
 * current status code, builds right paths from them, and writes the answers onto grids (CanAdd,
 * CanEdit, CanDelete, Visible) and onto link attributes. None of these methods keeps state between
 * calls. Within the conditions area, the conditions grid's CanEdit must be set before the approve
 * label is wired. GetConstraint separately resolves a milestone's constraint setting for one
 * control type.
 */
using System;
using System.Linq;
using Welririx.Core;
using Welririx.CDR;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
    public partial class BldgApplicationViewerApplet: ApplicationViewerBaseApplet
    {
        /// <summary>
        /// Sets add, edit, delete and view rights on the planning conditions grid and on the
        /// general conditions grid. It also sets the viewer action on the status and approve
        /// labels, and moves the conditions grid when the planning grid is not viewable. r is never
        /// changed, so the method returns success on every path that does not throw. Controls that
        /// cannot be found are skipped rather than reported.
        /// </summary>
        private Welririx.Core.Result SetAccessOnConditionsArea()
        {
            Welririx.Core.Result r = Result.Success;
            string apptype = "";
            // hasRights becomes true only when the planning conditions grid exists and the user
            // may view it. It stays false when that grid is not found on the page.
            bool hasRights = false;
                // The application is looked up afresh from the component list on each call. When
                // it is absent, apptype stays the empty string rather than null.
                IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);
                if (app != null)
                    apptype = ((IBuildingApplicationBase)app).ApplicationType.ApplicationType;
                    
                // Only a null application type name skips the whole area; an empty name still
                // enters the block.
                if (apptype != null)
                {
                    //RWebICC3_100_9815 
                    // Add check for plan cond bulk status change rights.  Bug 9325
                    bool blPlanReviewBulkStatus = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype +
                    "/Application/View Application/View Conditions/View Planning Conditions/Bulk Status Change");                    
                    // GetDecoratedName gives the id with its container prefix. Only that prefix is
                    // kept below, so the sibling status label in the same container can be
                    // addressed by name.
                    string gridDecName = GetDecoratedName("gPlanConds");
                    //set info viewer 
                    if(gridDecName != null)
                    {
                            // Keeps everything up to and including the last underscore. For
                            // example, 'tabs_pane_gPlanConds' becomes 'tabs_pane_', to which
                            // 'lbPlCondStatus' is appended. With no underscore, the index is -1 +
                            // 1 = 0 and the prefix is the empty string.
                            gridDecName = gridDecName.Substring(0, gridDecName.LastIndexOf("_")+1);
                        // Without the bulk status right, the status label's InfoViewer is cleared
                        // so that no viewer action is attached to it. With the right, the label is
                        // wired to ChangePlCondStatus.
                        if(!blPlanReviewBulkStatus)
                            SetControlAttribute(gridDecName + "lbPlCondStatus", "InfoViewer", "");
                        else
                            SetControlAttribute(gridDecName + "lbPlCondStatus", "InfoViewer", "ChangePlCondStatus");
                    }

                    // The same decorated id is looked up as a control. Rights are applied to the
                    // grid only if it is present on the page.
                    Welririx.UI.Web.Controls.Grid planCondGrid =
                        (Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("gPlanConds"));
                    
                    if (planCondGrid != null)
                    {
                        // Each HaveAccRight call gets two paths: one under the application type
                        // and the operation, and one under the operation ending with the
                        // application's current status code. Because the second path embeds the
                        // status code, the same user can get a different answer for the same
                        // application once its status changes.
                        planCondGrid.CanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Conditions/View Planning Conditions/Add", 
                            "CDR/Building/Status Codes/Application/View Application/View Conditions/View Planning Conditions/Add/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                        planCondGrid.CanEdit = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Conditions/View Planning Conditions/Update", 
                            "CDR/Building/Status Codes/Application/View Application/View Conditions/View Planning Conditions/Update/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                        planCondGrid.CanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Conditions/View Planning Conditions/Delete", 
                            "CDR/Building/Status Codes/Application/View Application/View Conditions/View Planning Conditions/Delete/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                        //hide the grid
                       bool hasAccessToView = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Conditions/View Planning Conditions/View Planning Conditions", 
                      "CDR/Building/Status Codes/Application/View Application/View Conditions/View Planning Conditions/View/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                      
                      // Visibility and hasRights come from the same view check. This way, the
                      // repositioning below tracks exactly whether the planning grid is shown.
                      planCondGrid.Visible = hasAccessToView;            
                      hasRights = hasAccessToView;
                    }
                   
                    // The approve label is fetched only to test that it exists; its attribute is
                    // then set through its decorated id.
                    Label approveBtn = (Label)FindControl(GetDecoratedName("lbApprove")); 
                    // planCondGrid is reused for the general conditions grid. From here on, it no
                    // longer refers to the planning grid.
                    planCondGrid = (Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("gConditions"));
                       
                    if (planCondGrid != null)
                    {
                      planCondGrid.CanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Conditions/View Conditions/Add", 
                            "CDR/Building/Status Codes/Application/View Application/View Conditions/View Conditions/Add/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                      planCondGrid.CanEdit = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Conditions/View Conditions/Update", 
                            "CDR/Building/Status Codes/Application/View Application/View Conditions/View Conditions/Update/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                      // This block depends on the CanEdit assignment just above, because the
                      // approve action follows the conditions grid's edit right. When editing is
                      // denied, the approve label gets an empty InfoViewer; otherwise it is wired
                      // to OnMultiCondApprv.
                      if(approveBtn != null)
                      {
                          if(!planCondGrid.CanEdit)
                            SetControlAttribute(GetDecoratedName("lbApprove"), "InfoViewer", "");
                          else
                            SetControlAttribute(GetDecoratedName("lbApprove"), "InfoViewer", "OnMultiCondApprv");                          
                      }
                      
                      planCondGrid.CanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Conditions/View Conditions/Delete", 
                            "CDR/Building/Status Codes/Application/View Application/View Conditions/View Conditions/Delete/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                      //hide the grid
                       bool hasAccessToView = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Conditions/View Conditions/View Conditions", 
                      "CDR/Building/Status Codes/Application/View Application/View Conditions/View Conditions/View/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                      
                      // Unlike the planning grid, this grid's view right does not feed hasRights.
                      // Hiding the conditions grid therefore never triggers the repositioning
                      // below.
                      planCondGrid.Visible = hasAccessToView;
                    }
                    //pf 126706  Move Add Condition button when Planning Condition grid isn't displayed
                    if (!hasRights)
                    {
                        // The conditions grid is fetched again and given a fixed absolute position
                        // style. This replaces its normal placement whenever the planning grid is
                        // hidden or was not found.
                        planCondGrid = (Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("gConditions"));
                        planCondGrid.Attributes.Add("style", "LEFT: 0px; TOP: 365px; POSITION: absolute;");
                    }
               }
            
            return r;
        }

        /// <summary>
        /// Applies add, update, delete and view rights to the required licenses grid, and view
        /// rights only to the associated (contractor) licenses grid. It then moves the associated
        /// grid when the required grid is not viewable. Like the conditions method, it returns
        /// success on every path that does not throw, and it skips grids that are not found.
        /// </summary>
        private Welririx.Core.Result SetAccessOnProfLicenseArea()
        {
            Welririx.Core.Result r = Result.Success;
            string apptype = "";
            // hasRights reflects only the required licenses grid's view right, not the associated
            // grid's.
            bool hasRights = false;                
                IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);
                if (app != null)
                    apptype = ((IBuildingApplicationBase)app).ApplicationType.ApplicationType;
                
                if(apptype != null)
                {
                    Welririx.UI.Web.Controls.Grid profLicenseGrid = (Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("gRequiredLicenses"));
                    if (profLicenseGrid != null)
                    {
                        // Add, update and delete each pass a type-scoped path and a status-scoped
                        // path. The status path ends with the application's current status code.
                        profLicenseGrid.CanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Professional Licenses/View Required Licenses/Add", 
                            "CDR/Building/Status Codes/Application/View Application/View Professional Licenses/View Required Licenses/Add/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                        profLicenseGrid.CanEdit = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Professional Licenses/View Required Licenses/Update", 
                            "CDR/Building/Status Codes/Application/View Application/View Professional Licenses/View Required Licenses/Update/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                        profLicenseGrid.CanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Professional Licenses/View Required Licenses/Delete", 
                            "CDR/Building/Status Codes/Application/View Application/View Professional Licenses/View Required Licenses/Delete/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                      
                      //hide the grid
                       bool hasAccessToView = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Professional Licenses/View Required Licenses/View Required Licenses", 
                      "CDR/Building/Status Codes/Application/View Application/View Professional Licenses/View Required Licenses/View/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                      
                      profLicenseGrid.Visible = hasAccessToView;
                      hasRights = hasAccessToView;
                    }

                    //associated licenses    
                    profLicenseGrid = (Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("gContractorLicenses"));
                    // The associated licenses grid gets only a visibility check. Its add, edit and
                    // delete flags are left as the grid already has them.
                    if (profLicenseGrid != null)
                    {
                        //hide the grid
                        bool hasAccessToView = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Professional Licenses/View Associated Licenses/View Associated Licenses", 
                        "CDR/Building/Status Codes/Application/View Application/View Professional Licenses/View Associated Licenses/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                      
                        profLicenseGrid.Visible = hasAccessToView;
                    }
                    
                    //pf 126706  Move Contractor Licenses when Required Licenses isn't displayed
                    if(!hasRights)
                    {
                        // When the required licenses grid is hidden or missing, the contractor
                        // licenses grid is fetched again and pinned with a fixed absolute position
                        // style.
                        profLicenseGrid = (Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("gContractorLicenses"));
                        profLicenseGrid.Attributes.Add("style","LEFT: 8px;TOP: 10px;POSITION: absolute;");
                    }
                }
            
            return r;
        }
        //RWebICC3_100_10001
        //Sets access on the editable and viewable fee area.
        protected override Welririx.Core.Result SetAccessOnFeesArea()
        {
            // Every fee action below is allowed only when both HasAccess calls pass, joined with
            // &&. One call walks segments under the application type and the Application component
            // id; the other walks segments under the status codes, ending with the current status
            // code. A user therefore needs the right for the application's type and also for its
            // present status.
            Welririx.Core.Result r = Result.Success;
            string apptype = "";
            // hasAccess is reassigned for each link in turn. Each value is used only by the
            // SetControlAttribute call that directly follows it.
            bool hasAccess;
            IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (app != null)
                apptype = ((IBuildingApplicationBase)app).ApplicationType.ApplicationType;

            if (apptype != null)
            {
                //pay fees
                hasAccess = CurrentUser.HasAccess("CDR", "Building", "Application Types", apptype, m_COMPID_Application, "View Application", "View Fees", "Pay Fees") &&
                    CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Fees", "Pay Fees", "Status", ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                // The combined flag goes to SetControlAttribute along with the InfoViewerEnabled
                // attribute and the InfoViewerEnable value, so the link's enabled state follows
                // both checks. Fee controls in this method are looked up by their plain ids, not
                // through GetDecoratedName.
                SetControlAttribute("labelActFeesPayFeesLink", "InfoViewerEnabled", "InfoViewerEnable", hasAccess);

                //refund fees
                hasAccess = CurrentUser.HasAccess("CDR", "Building", "Application Types", apptype, m_COMPID_Application, "View Application", "View Fees", "Refund Fees") &&
                    CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Fees", "Refund Fees", "Status", ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                SetControlAttribute("labelActFeesRefundFeeLink", "InfoViewerEnabled", "InfoViewerEnable", hasAccess);                

                //Sync the fee line grid
                Welririx.UI.Web.Controls.Grid allFees = (Welririx.UI.Web.Controls.Grid)FindControl("gAllFees");
                // The fee line grid gets only add and edit flags; CanDelete is left as it was. The
                // type-scoped add segment is 'Add', while the status-scoped one is 'Add Fees'.
                if (allFees != null)
                {
                    allFees.CanAdd = CurrentUser.HasAccess("CDR", "Building", "Application Types", apptype, m_COMPID_Application, "View Application", "View Fees", "Add") &&
                        CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Fees", "Add Fees", "Status", ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                    allFees.CanEdit = CurrentUser.HasAccess("CDR", "Building", "Application Types", apptype, m_COMPID_Application, "View Application", "View Fees", "Adjust Fees") &&
                        CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Fees", "Adjust Fees", "Status", ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);

                }

                //refund overpayment
                hasAccess = CurrentUser.HasAccess("CDR", "Building", "Application Types", apptype, m_COMPID_Application, "View Application", "View Fees", "Refund Overpayment") &&
                    CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Fees", "Refund Overpayment", "Status", ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                SetControlAttribute("labelActFeesRefundOverpaymentLink", "InfoViewerEnabled", "InfoViewerEnable", hasAccess);
                
                //transfer overpayment
                hasAccess =CurrentUser.HasAccess("CDR", "Building", "Application Types", apptype, m_COMPID_Application, "View Application", "View Fees", "Transfer Overpayment") &&
                    CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Fees", "Transfer Overpayment", "Status", ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                SetControlAttribute("labelActFeesTransferOverpaymentLink", "InfoViewerEnabled", "InfoViewerEnable", hasAccess);

                //recalculate fees
                hasAccess = CurrentUser.HasAccess("CDR", "Building", "Application Types", apptype, m_COMPID_Application, "View Application", "View Fees", "Recalculate Fees") &&
                    CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Fees", "Recalculate Fees", "Status", ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                SetControlAttribute("labelMaintRecalcFeeLink", "InfoViewerEnabled", "InfoViewerEnable", hasAccess);

                //waive fees
                hasAccess = CurrentUser.HasAccess("CDR", "Building", "Application Types", apptype, m_COMPID_Application, "View Application", "View Fees", "Waive Fees") &&
                    CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Fees", "Waive Fees", "Status", ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                SetControlAttribute("labelMaintWaiveFeeLink", "InfoViewerEnabled", "InfoViewerEnable", hasAccess);

                //refund deposits
                hasAccess = CurrentUser.HasAccess("CDR", "Building", "Application Types", apptype, m_COMPID_Application, "View Application", "View Fees", "Refund Deposits") &&
                    CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Fees", "Refund Deposits", "Status", ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                SetControlAttribute("labelActFeesRefundDepositsLink", "InfoViewerEnabled", "InfoViewerEnable", hasAccess);

                //clear deposits
                hasAccess = CurrentUser.HasAccess("CDR", "Building", "Application Types", apptype, m_COMPID_Application, "View Application", "View Fees", "Clear Deposits") &&
                    CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Fees", "Clear Deposits", "Status", ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                SetControlAttribute("labelActFeesClearDepositsLink", "InfoViewerEnabled", "InfoViewerEnable", hasAccess);

                //reverse payment
                hasAccess = CurrentUser.HasAccess("CDR", "Building", "Application Types", apptype, m_COMPID_Application, "View Application", "View Fees", "Reverse Payment") &&
                    CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Fees", "Reverse Payment", "Status", ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                SetControlAttribute("labelReverseLastPaymentLink", "InfoViewerEnabled", "InfoViewerEnable", hasAccess);                
                
                //void payment
                hasAccess = CurrentUser.HasAccess("CDR", "Building", "Application Types", apptype, m_COMPID_Application, "View Application", "View Fees", "Void Payment") &&
                    CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Fees", "Void Payment", "Status", ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                SetControlAttribute("labelVoidLastPaymentLink", "InfoViewerEnabled", "InfoViewerEnable", hasAccess);

                //get the product template setup 
                ITemplateSetup setup;
                if (r.IsSuccess)
                {
                    // A new template setup component is created and loaded for the Building
                    // product family. Its load result is added to r, so a failed load makes the
                    // whole method return an unsuccessful result.
                    setup = (ITemplateSetup)ServerApplication.NewComponent("Welririx.CDR.TemplateSetup", null, CurrentUser);
                    if (setup != null)
                    {
                        setup.PrimaryKey = CDRProductFamily.Building;
                        r += setup.LoadByKey();
                        // Only a successful load that found a row is used. When automatic
                        // confirmation is on, the confirm payment link is hidden through a page
                        // command rather than through SetControlAttribute.
                        if (r.IsSuccess && r.IsNoDataFound == false)
                        {
                            if (((ITemplateSetupBase)setup).IsAutomaticConfirmationOn)
                            {
                                r += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("labelConfirmPaymentLink"), "Visible", false));
                            }
                        }
                    }
                }

                //confirm payment
                hasAccess = CurrentUser.HasAccess("CDR", "Building", "Application Types", apptype, m_COMPID_Application, "View Application", "View Fees", "Confirm Payment") &&
                    CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Fees", "Confirm Payment", "Status", ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                // Visible and InfoViewerEnabled are separate attributes. This call sets the
                // enabled state only and does not undo the hiding done above.
                SetControlAttribute("labelConfirmPaymentLink", "InfoViewerEnabled", "InfoViewerEnable", hasAccess);
            
                //**transactions grid
                bool isVisible = false;
                // Each of the three fee grids below starts from isVisible = false. A grid becomes
                // visible only when both its type-scoped and status-scoped view rights pass. A
                // grid that is not found is left untouched.
                Welririx.UI.Web.Controls.Grid grid = (Welririx.UI.Web.Controls.Grid)FindControl("gFeeTransactions");
                if (grid != null)
                {
                    // For each of the three grids, the type-scoped path repeats the view segment
                    // twice, while the status-scoped path names it once.
                    if (CurrentUser.HasAccess("CDR", "Building", "Application Types", apptype, m_COMPID_Application, "View Application", "View Fees", "View Fee Transactions", "View Fee Transactions") &&
                        CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Fees", "View Fee Transactions", "Status", ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code))
                        isVisible = true;
                    grid.Visible = isVisible;
                }
                //**deposits grid
                isVisible = false;                
                grid = (Welririx.UI.Web.Controls.Grid)FindControl("gDepositAccts");
                if (grid != null)
                {
                    if (CurrentUser.HasAccess("CDR", "Building", "Application Types", apptype, m_COMPID_Application, "View Application", "View Fees", "View Fee Deposits", "View Fee Deposits") &&
                        CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Fees", "View Fee Deposits", "Status", ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code))
                        isVisible = true;
                    grid.Visible = isVisible;

                }
                //**payments grid
                isVisible = false;                
                grid = (Welririx.UI.Web.Controls.Grid)FindControl("gFeePayments");
                if (grid != null)
                {
                    if (CurrentUser.HasAccess("CDR", "Building", "Application Types", apptype, m_COMPID_Application, "View Application", "View Fees", "View Fee Payments", "View Fee Payments") &&
                        CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Fees", "View Fee Payments", "Status", ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code))
                        isVisible = true;
                    grid.Visible = isVisible;
                }
                // This return and the one after it yield the same r. The outer return is reached
                // only when the application type name is null.
                return r;
            }
            return r;
        }

        /// <summary>
        /// Sets add and delete rights on the bonds grid and shows or hides the grid's outer
        /// wrapper. No edit flag is set here. ShowControl's result is added to r, which is the only
        /// way this method can report failure.
        /// </summary>
        private Welririx.Core.Result SetAccessOnBondsArea()
        {
        
            Welririx.Core.Result r = Result.Success;

            string apptype = "";
                IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);
                if (app != null)
                    apptype = ((IBuildingApplicationBase)app).ApplicationType.ApplicationType;
            
                if(apptype != null)
                {
                    Welririx.UI.Web.Controls.Grid bondGrid =(Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("grBonds"));
                    // Visibility is toggled on the decorated id plus '_Outer', so the wrapper
                    // around the grid is shown or hidden rather than the grid control itself.
                    if (bondGrid != null)
                    {
                        bondGrid.CanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Bonds/Add", 
                            "CDR/Building/Status Codes/Application/View Application/View Bonds/Add/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                        bondGrid.CanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Bonds/Delete", 
                            "CDR/Building/Status Codes/Application/View Application/View Bonds/Delete/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                        //hide the grid
                        r += ShowControl(GetDecoratedName("grBonds") + "_Outer", CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Bonds/View Bonds", 
                      "CDR/Building/Status Codes/Application/View Application/View Bonds/View/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code));
                    }
                }
                
            return r;
        }

        /// <summary>
        /// Follows the bonds method for the valuations grid, adding the update right as CanEdit.
        /// Visibility again goes through the '_Outer' wrapper, and ShowControl's result is
        /// accumulated into r.
        /// </summary>
        private Welririx.Core.Result SetAccessOnValuationsArea()
        {
            Welririx.Core.Result r = Result.Success;

            string apptype = "";
                IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);
                if (app != null)
                    apptype = ((IBuildingApplicationBase)app).ApplicationType.ApplicationType;
            
                if (apptype != null)
                {
                    Welririx.UI.Web.Controls.Grid valuationsGrid = (Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName("GDBldgValuation0"));
                    if (valuationsGrid != null)
                    {
                        valuationsGrid.CanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Valuations/Add", 
                            "CDR/Building/Status Codes/Application/View Application/View Valuations/Add/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                        valuationsGrid.CanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Valuations/Delete", 
                            "CDR/Building/Status Codes/Application/View Application/View Valuations/Delete/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                        valuationsGrid.CanEdit = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Valuations/Update", 
                            "CDR/Building/Status Codes/Application/View Application/View Valuations/Update/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code);
                      //hide the grid
                       r += ShowControl(GetDecoratedName("GDBldgValuation0") + "_Outer", CurrentUser.HaveAccRight("CDR/Building/Application Types/" + apptype + "/Application/View Application/View Valuations/View Valuations", 
                      "CDR/Building/Status Codes/Application/View Application/View Valuations/View/Status/" + ((Welririx.Core.Business.IComponentCode)((IBuildingApplicationBase)app).BuildingApplicationStatus).Code));
                    }
                }
                
            return r;
        }

        /// <summary>
        /// Gets the constraint.
        /// </summary>
        /// <param name="milestoneKey">The milestone key.</param>
        /// <param name="control">The control.</param>
        private CDRConstraintsEnum GetConstraint(int milestoneKey, CDRConstraintControlEnum control)
        {
            // Required is the fallback: it is returned when no constraint for the requested
            // control exists in the milestone's collection.
            CDRConstraintsEnum setting = CDRConstraintsEnum.Required;
            // The milestone's constraint collection is cast item by item to IConstraint, and the
            // first item whose control type equals the requested control is taken; any later match
            // for the same control is ignored. Example: if the collection holds constraints for
            // two other controls only, constraint is null and the method returns Required.
            IConstraint constraint = GetConstraints<IConstraintCollection>(milestoneKey).Cast<IConstraint>().FirstOrDefault(x => x.ConstraintControlType == control);
            if (constraint != null)
            {
                setting = constraint.Setting;
            }

            return setting;
        }
    }
}
