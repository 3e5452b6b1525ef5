/*
 * Applies per-user and per-state access rules to the areas of a building application viewer. Each
 * method first looks up the current application in CompList by m_APPL and does nothing when it is
 * not found. Some methods read a constraint for the application's process state from GetConstraint
 * and hide a control or mark it required. Others build access-right paths from the application
 * type and status code, ask CurrentUser about them, and set visibility or grid add, delete and
 * edit flags. Every method starts its Result at Success; the navbar method stops at the first
 * failed step, while the area methods add ShowControl results with +=.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.CDR;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Applet class to be associated with Application component
    /// </summary>
    public partial class BldgApplicationViewerApplet : Welririx.CDR.ApplicationViewerBaseApplet
    {
        /// <summary>
        /// Sets the component Access over Job Description Area
        /// </summary>        
        private Result SetAccessOnJobDescriptionArea()
        {
            // Nothing below changes this value, so the method always reports success and its only
            // effect is on the controls it finds.
            Result myResult = Result.Success;

            IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);

            // Constraints apply only past process state key 1; at key 1 or below, or with no
            // application, every field keeps the visibility and required setting from its markup.
            if (app != null && app.ProcessState.ProcessStateKey > 1)
            {
                //If Not Intake then use Constraint                        
                //Work Type
                CDRConstraintsEnum constraint = GetConstraint(app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.WorkTypeRef);
                // Each field follows the same pattern. C_HIDE hides the code box and, where there
                // is one, its description box. C_MANDATORY marks only the code box as required.
                // Any other constraint value leaves the field as it is.
                if (constraint == CDRConstraintsEnum.C_HIDE)
                {
                    // A null FindControl result is skipped, so a field that is absent from this
                    // applet's markup is ignored rather than failing the whole method.
                    EditBox oWorkType = (EditBox)FindControl(GetDecoratedName("ebWorkType"));
                    if (oWorkType != null)
                        oWorkType.Visible = false;

                    EditBox oWorkTypeDesc = (EditBox)FindControl(GetDecoratedName("ebWorkTypeDesc"));
                    if (oWorkTypeDesc != null)
                        oWorkTypeDesc.Visible = false;

                }
                else if (constraint == CDRConstraintsEnum.C_MANDATORY)
                {
                    // Only the code box is made required; the read-only description box next to it
                    // is never given the required flag.
                    EditBox oWorkType = (EditBox)FindControl(GetDecoratedName("ebWorkType"));
                    if (oWorkType != null)
                        oWorkType.Required = true;
                }
                //Occupancy Type
                constraint = GetConstraint(app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.OccupancyTypeRef);
                if (constraint == CDRConstraintsEnum.C_HIDE)
                {
                    EditBox oOccupancyType = (EditBox)FindControl(GetDecoratedName("ebOccupancyType"));
                    if (oOccupancyType != null)
                        oOccupancyType.Visible = false;

                    EditBox oOccupancyTypeDesc = (EditBox)FindControl(GetDecoratedName("ebOccupancyTypeDesc"));
                    if (oOccupancyTypeDesc != null)
                        oOccupancyTypeDesc.Visible = false;
                }
                else if (constraint == CDRConstraintsEnum.C_MANDATORY)
                {
                    EditBox oOccupancyType = (EditBox)FindControl(GetDecoratedName("ebOccupancyType"));
                    if (oOccupancyType != null)
                        oOccupancyType.Required = true;
                }
                //Building Area
                constraint = GetConstraint(app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.BuildingArea);
                if (constraint == CDRConstraintsEnum.C_HIDE)
                {
                    EditBox oBuildingArea = (EditBox)FindControl(GetDecoratedName("ebBuildingArea"));
                    if (oBuildingArea != null)
                        oBuildingArea.Visible = false;
                }
                else if (constraint == CDRConstraintsEnum.C_MANDATORY)
                {
                    EditBox oBuildingArea = (EditBox)FindControl(GetDecoratedName("ebBuildingArea"));
                    if (oBuildingArea != null)
                        oBuildingArea.Required = true;
                }
                //Desired Job Description
                constraint = GetConstraint(app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.DesiredJobDescription);
                if (constraint == CDRConstraintsEnum.C_HIDE)
                {
                    // The desired job description constraint is applied to the ebApplicationName
                    // box, so hiding or requiring it affects that control.
                    EditBox oJobDescription = (EditBox)FindControl(GetDecoratedName("ebApplicationName"));
                    if (oJobDescription != null)
                        oJobDescription.Visible = false;
                }
                else if (constraint == CDRConstraintsEnum.C_MANDATORY)
                {
                    EditBox oJobDescription = (EditBox)FindControl(GetDecoratedName("ebApplicationName"));
                    if (oJobDescription != null)
                        oJobDescription.Required = true;
                }
                //Priority
                constraint = GetConstraint(app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.PriorityRef);
                if (constraint == CDRConstraintsEnum.C_HIDE)
                {
                    EditBox oPriority = (EditBox)FindControl(GetDecoratedName("ebPriority"));
                    if (oPriority != null)
                        oPriority.Visible = false;

                    EditBox oPriorityDesc = (EditBox)FindControl(GetDecoratedName("ebPriorityDesc"));
                    if (oPriorityDesc != null)
                        oPriorityDesc.Visible = false;
                }
                else if (constraint == CDRConstraintsEnum.C_MANDATORY)
                {
                    EditBox oPriority = (EditBox)FindControl(GetDecoratedName("ebPriority"));
                    if (oPriority != null)
                        oPriority.Required = true;
                }
                //Number of Plans
                constraint = GetConstraint(app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.NumberOfPlans);
                if (constraint == CDRConstraintsEnum.C_HIDE)
                {
                    EditBox oNoPlans = (EditBox)FindControl(GetDecoratedName("ebNoOfPlans"));
                    if (oNoPlans != null)
                        oNoPlans.Visible = false;
                }
                else if (constraint == CDRConstraintsEnum.C_MANDATORY)
                {
                    EditBox oNoPlans = (EditBox)FindControl(GetDecoratedName("ebNoOfPlans"));
                    if (oNoPlans != null)
                        oNoPlans.Required = true;
                }
                //Number of Pages
                constraint = GetConstraint(app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.NumberOfPages);
                if (constraint == CDRConstraintsEnum.C_HIDE)
                {
                    EditBox oNoPages = (EditBox)FindControl(GetDecoratedName("ebNoOfPages"));
                    if (oNoPages != null)
                        oNoPages.Visible = false;
                }
                else if (constraint == CDRConstraintsEnum.C_MANDATORY)
                {
                    EditBox oNoPages = (EditBox)FindControl(GetDecoratedName("ebNoOfPages"));
                    if (oNoPages != null)
                        oNoPages.Required = true;
                }
                //Declared Value
                constraint = GetConstraint(app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.DeclaredValuation);
                if (constraint == CDRConstraintsEnum.C_HIDE)
                {
                    EditBox oDeclaredVal = (EditBox)FindControl(GetDecoratedName("ebDeclaredValuation"));
                    if (oDeclaredVal != null)
                        oDeclaredVal.Visible = false;
                }
                else if (constraint == CDRConstraintsEnum.C_MANDATORY)
                {
                    EditBox oDeclaredVal = (EditBox)FindControl(GetDecoratedName("ebDeclaredValuation"));
                    if (oDeclaredVal != null)
                        oDeclaredVal.Required = true;
                }
                //Calculated Value
                constraint = GetConstraint(app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.CalculatedValuation);
                if (constraint == CDRConstraintsEnum.C_HIDE)
                {
                    EditBox oCalculatedVal = (EditBox)FindControl(GetDecoratedName("ebCalculatedValuation"));
                    if (oCalculatedVal != null)
                        oCalculatedVal.Visible = false;
                }
                else if (constraint == CDRConstraintsEnum.C_MANDATORY)
                {
                    EditBox oCalculatedVal = (EditBox)FindControl(GetDecoratedName("ebCalculatedValuation"));
                    if (oCalculatedVal != null)
                        oCalculatedVal.Required = true;
                }
                //Comments
                constraint = GetConstraint(app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.Comment);
                if (constraint == CDRConstraintsEnum.C_HIDE)
                {
                    HTMLComments oComment = (HTMLComments)FindControl(GetDecoratedName("ebComments"));
                    Welririx.UI.Web.Controls.Label oCommentLabel = (Welririx.UI.Web.Controls.Label)FindControl(GetDecoratedName("lblComments"));
                    // The editor and its label are hidden together, and only when both are found;
                    // if either one is missing, neither is hidden.
                    if (oComment != null && oCommentLabel != null)
                    {
                        oComment.Visible = false;
                        oCommentLabel.Visible = false;
                    }
                }
                else if (constraint == CDRConstraintsEnum.C_MANDATORY)
                {
                    // A mandatory constraint sets Required on the comment editor only; its label
                    // is left unchanged.
                    HTMLComments oComment = (HTMLComments)FindControl(GetDecoratedName("ebComments"));
                    if (oComment != null)
                        oComment.Required = true;
                }
            }
            return myResult;
        }

        /// <summary>
        /// Turns the user's attachment rights into access ids on the attachments control. Each of
        /// view, delete and add is granted only when both the application-type right and the
        /// status-code right hold.
        /// </summary>
        private Result SetAccessOnAttachmentArea()
        {
            Result myResult = Result.Success;
            // When no application is found, both strings stay empty, and the blank check below
            // then skips the attachments control entirely.
            string strAppType = "";
            string strStatusCode = "";

            IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (app != null)
            {
                strAppType = ((IApplicationTypeBase)(app.ApplicationType)).ApplicationType;
                strStatusCode = ((IComponentCode)(app.BuildingApplicationStatus)).Code;
            }
            // Both the application type and the status code must be non-blank, and whitespace-only
            // values count as blank after Trim. Without both, no rights can be built and the
            // control keeps its current access ids.
            if (!string.IsNullOrEmpty(strAppType.Trim())
                && !string.IsNullOrEmpty(strStatusCode.Trim()))
            {
                AttachmentsCtl oAttach = (AttachmentsCtl)FindControl(GetDecoratedName("AttachmentsCtl1"));
                if (oAttach != null)
                {
                    // HasAccess takes the path as separate segments. In the type path the right
                    // name closes the path, and for view it repeats the area name. In the status
                    // path the action comes before "Status" and the status code.
                    bool bVisible = CurrentUser.HasAccess("CDR", "Building", "Application Types", strAppType, m_COMPID_Application, "View Application", "View Attachments", "View Attachments");
                    // The non-short-circuit & always runs both HasAccess calls, but the result
                    // equals && on bools: both rights must be true.
                    bVisible = bVisible & CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Attachments", "View", "Status", strStatusCode);
                    bool bDelete = CurrentUser.HasAccess("CDR", "Building", "Application Types", strAppType, m_COMPID_Application, "View Application", "View Attachments", "Delete");
                    bDelete = bDelete & CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Attachments", "Delete", "Status", strStatusCode);
                    bool bAdd = CurrentUser.HasAccess("CDR", "Building", "Application Types", strAppType, m_COMPID_Application, "View Application", "View Attachments", "Add");
                    bAdd = bAdd & CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Attachments", "Add", "Status", strStatusCode);

                    // An id of 0 grants the action and -1 withholds it. For example, a user
                    // holding the type view right but not the status view right gets bVisible
                    // false, so ViewAccessId becomes -1.
                    oAttach.ViewAccessId = bVisible ? 0 : -1;
                    oAttach.DeleteAccessId = bDelete ? 0 : -1;
                    oAttach.AddAccessId = bAdd ? 0 : -1;
                }
            }
            return myResult;
        }

        /// <summary>
        /// Sets the component Access over Applicants Area
        /// </summary>        
        private Result SetAccessOnApplicantsArea()
        {
            // The result changes only through the += of the ShowControl and column-helper results
            // below.
            Result myResult = Result.Success;
            string strAppType = "";

            IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);
            Grid objApplGrid = (Grid)FindControl(GetDecoratedName("gApplicants"));

            if (app != null)
            {
                strAppType = ((IApplicationTypeBase)(app.ApplicationType)).ApplicationType;
            }

            // The grid itself must be found as well as the application, because its State is
            // needed for the column step.
            if ((app != null) && (strAppType != null) && (objApplGrid != null))
            {
                //View
                myResult += ShowControl(GetDecoratedName("gApplicants") + "_Outer",
                    CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType
                    + "/" + m_COMPID_Application + "/View Application/View Applicants/View Applicants",
                    @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Applicants/View/Status/" + app.BuildingApplicationStatus.Code));

                // Column visibility for the primary applicant and responsible account holder
                // columns is left to ShowHideRespAccountHolderGridColumn. It receives the grid
                // state and the CommonApplicationType read through the ICommonApplication view of
                // the application.
                myResult += ShowHideRespAccountHolderGridColumn(objApplGrid.State,
                    (app as
                        Welririx.CDR.ICommonApplication).CommonApplicationType,
                        PrimaryApplicantGridColumnId,
                        RespAcctHolderGridColumnId);

            }

            return myResult;
        }

        /// <summary>
        /// Sets the component Access over Sites Area
        /// </summary>        
        private Result SetAccessOnSitesArea()
        {
            // Both site grids share this result, which nothing in the method changes.
            Result myResult = Result.Success;
            string strAppType = "";
            bool bShowCtl = false;

            IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (app != null)
            {
                //Get application type
                strAppType = ((IApplicationTypeBase)(app.ApplicationType)).ApplicationType;
            }

            if (app != null && strAppType != null)
            {
                // Both constraints are read up front: nAssocLinkConstraint governs the
                // associated-sites grid and nLinkConstraint the linked-sites grid.
                CDRConstraintsEnum nAssocLinkConstraint = GetConstraint(app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.PropertyTypeSite);
                CDRConstraintsEnum nLinkConstraint = GetConstraint(app.ProcessState.ProcessStateKey, CDRConstraintControlEnum.LinkedSite);

                // True when the process state key is above 1, the same threshold the job
                // description area uses. Both constraints below take effect only when it is true.
                bool bIsAppInitial = app.ProcessState.ProcessStateKey > 1;

                //Show Control
                if (myResult.IsSuccess)
                {
                    // The status code is read once and used for every status-path right in both
                    // grids.
                    string strStateCode = app.BuildingApplicationStatus.Code;
                    Grid objGrid = (Grid)FindControl(GetDecoratedName("grAssocProp"));
                    if (objGrid != null)
                    {
                        // Visibility needs both the application-type view right and the
                        // status-code view right for associated sites.
                        bShowCtl = CurrentUser.HasAccess("CDR", "Building", "Application Types", strAppType, m_COMPID_Application, "View Application", "View Site Property", "View Associated Sites", "View Associated Sites");
                        bShowCtl = bShowCtl & CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Site Property", "View Associated Sites", "View", "Status", strStateCode);
                        bool bAdd = CurrentUser.HasAccess("CDR", "Building", "Application Types", strAppType,  m_COMPID_Application, "View Application", "View Site Property", "View Associated Sites", "Add");
                        bAdd = bAdd & CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Site Property", "View Associated Sites", "Add", "Status", strStateCode);
                        bool bDelete = CurrentUser.HasAccess("CDR", "Building", "Application Types", strAppType, m_COMPID_Application, "View Application", "View Site Property", "View Associated Sites", "Delete");
                        bDelete = bDelete & CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Site Property", "View Associated Sites", "Delete", "Status", strStateCode);
                        bool bEdit = CurrentUser.HasAccess("CDR", "Building", "Application Types", strAppType, m_COMPID_Application, "View Application", "View Site Property", "View Associated Sites", "Update");
                        bEdit = bEdit & CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Site Property", "View Associated Sites", "Update", "Status", strStateCode);

                        // Add, delete and edit are set from rights alone, even when the grid is
                        // then hidden or disabled by a constraint.
                        objGrid.CanAdd = bAdd;
                        objGrid.CanDelete = bDelete;
                        objGrid.CanEdit = bEdit;

                        // A hide constraint overrides the rights. For example, at key 2 with
                        // C_HIDE the grid is hidden even for a user with both view rights. At key
                        // 1 with C_HIDE the constraint is ignored and visibility follows bShowCtl.
                        if (bIsAppInitial && nAssocLinkConstraint == CDRConstraintsEnum.C_HIDE)
                        {
                            objGrid.Visible = false;
                        }
                        else
                        {
                            objGrid.Visible = bShowCtl;
                        }

                        // C_DISABLE only disables the grid and leaves its visibility as set above.
                        // No branch sets Enabled to true, so otherwise the grid keeps whatever
                        // Enabled value it already had.
                        if (bIsAppInitial && nAssocLinkConstraint == CDRConstraintsEnum.C_DISABLE)
                        {
                            objGrid.Enabled = false;
                        }
                    }

                    // The linked-sites grid gets only a visibility decision; its add, delete and
                    // edit flags are not touched here.
                    objGrid = (Grid)FindControl(GetDecoratedName("grLinkSite"));
                    if (objGrid != null)
                    {
                        // bShowCtl is overwritten here, so the associated-sites result does not
                        // carry over into this grid.
                        bShowCtl = CurrentUser.HasAccess("CDR", "Building", "Application Types", strAppType, m_COMPID_Application, "View Application", "View Site Property", "View Linked Sites", "View Linked Sites");
                        bShowCtl = bShowCtl & CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Site Property", "View Linked Sites", "View", "Status", strStateCode);

                        if (bIsAppInitial && nLinkConstraint == CDRConstraintsEnum.C_HIDE)
                        {
                            objGrid.Visible = false;
                        }
                        else
                        {
                            objGrid.Visible = bShowCtl;
                        }
                    }
                }
            }

            return myResult;
        }

        /// <summary>
        /// Sets the component Access over Employees Area
        /// </summary> 
        private Result SetAccessOnEmployeesArea()
        {
            // The result changes only through the += of ShowControl below.
            Result myResult = Result.Success;
            string strAppType = "";

            IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (app != null)
            {
                //Get application type
                strAppType = ((IApplicationTypeBase)(app.ApplicationType)).ApplicationType;
            }

            if (app != null && strAppType != null)
            {
                //Employee
                //Set Grid Rights
                Grid objEmpGrid = (Grid)FindControl(GetDecoratedName("gEmployees"));
                // All employee settings, including visibility, are applied only when the grid
                // control is found.
                if (objEmpGrid != null)
                {
                    // HaveAccRight takes a slash-joined application-type path and a status-code
                    // path ending in "/Status/" plus the current status code.
                    objEmpGrid.CanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Employees/Add",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Employees/Add/Status/" + app.BuildingApplicationStatus.Code);
                    objEmpGrid.CanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Employees/Delete",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Employees/Delete/Status/" + app.BuildingApplicationStatus.Code);
                    objEmpGrid.CanEdit = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Employees/Update",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Employees/Update/Status/" + app.BuildingApplicationStatus.Code);
                    //Show Control
                    myResult += ShowControl(GetDecoratedName("gEmployees") + "_Outer",
                        CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Employees/View Employees",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Employees/View/Status/" + app.BuildingApplicationStatus.Code));
                }
            }

            return myResult;
        }

        /// <summary>
        /// Sets the component Access over Related Records Area
        /// </summary>        
        private Result SetAccessOnRelatedRecordsArea()
        {
            // This result is never changed, so the method always reports success.
            Result myResult = Result.Success;
            string strAppType = "";
            bool bVisible;
            // The flags record whether parents, children and linked applications were made
            // visible. A control that is not found leaves its flag false, so it counts as hidden
            // when the layout is adjusted at the end.
            bool bParent = false, bChild = false, bAppGroup = false;

            IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (app != null)
            {
                //Get App Type
                strAppType = ((IApplicationTypeBase)(app.ApplicationType)).ApplicationType;
            }

            if (app != null && strAppType != null)
            {
                //Parents
                Grid objGrid = (Grid)FindControl(GetDecoratedName("grParents"));
                if (objGrid != null)
                {
                    // Parents and children each get add, delete and edit from the type path plus
                    // the status path for the same action.
                    objGrid.CanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Related Records/View Parents/Add",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Related Records/View Parents/Add/Status/" + app.BuildingApplicationStatus.Code);
                    objGrid.CanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Related Records/View Parents/Delete",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Related Records/View Parents/Delete/Status/" + app.BuildingApplicationStatus.Code);
                    objGrid.CanEdit = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Related Records/View Parents/Update",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Related Records/View Parents/Update/Status/" + app.BuildingApplicationStatus.Code);
                    // The status path uses "View" where the type path repeats the area name "View
                    // Parents".
                    bVisible = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Related Records/View Parents/View Parents",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Related Records/View Parents/View/Status/" + app.BuildingApplicationStatus.Code);

                    objGrid.Visible = bVisible;
                    bParent = bVisible;
                }

                //Children
                objGrid = (Grid)FindControl(GetDecoratedName("grChildren"));
                if (objGrid != null)
                {
                    objGrid.CanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Related Records/View Children/Add",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Related Records/View Children/Add/Status/" + app.BuildingApplicationStatus.Code);
                    objGrid.CanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Related Records/View Children/Delete",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Related Records/View Children/Delete/Status/" + app.BuildingApplicationStatus.Code);
                    objGrid.CanEdit = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Related Records/View Children/Update",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Related Records/View Children/Update/Status/" + app.BuildingApplicationStatus.Code);
                    bVisible = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Related Records/View Children/View Children",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Related Records/View Children/View/Status/" + app.BuildingApplicationStatus.Code);

                    objGrid.Visible = bVisible;
                    bChild = bVisible;
                }

                //Linked Application
                UserControlContainer ucc = (UserControlContainer)FindControl(GetDecoratedName("uccRelatedApplications"));
                if (ucc != null)
                {
                    bVisible = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Related Records/View Linked Applications/View Linked Applications",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Related Records/View Linked Applications/View/Status/" + app.BuildingApplicationStatus.Code);
                    ucc.Visible = bVisible;
                    bAppGroup = bVisible;
                }

                //App Groups
                objGrid = (Grid)FindControl(GetDecoratedName("gApplicationGroups"));
                if (objGrid != null)
                {
                    // Group visibility is not recorded in a flag because no layout rule depends on
                    // it; the groups grid is the last control in this area.
                    objGrid.Visible = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Related Records/View Groups/View Groups",
                         @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Related Records/View Groups/View/Status/" + app.BuildingApplicationStatus.Code);
                }

                //position the End Grid (attributes)
                if (!bParent && !bChild && !bAppGroup)
                {
                    // Moves the first control that remains to the top-left of the area. If
                    // parents, children and linked applications are all hidden, the groups grid
                    // moves. If only parents and children are hidden, the linked container moves.
                    // If only parents are hidden, the children grid moves. When parents are
                    // visible, nothing moves.
                    objGrid = (Grid)FindControl(GetDecoratedName("gApplicationGroups"));
                    objGrid.Attributes.Add("style", "LEFT: 8px;TOP: 10px;POSITION: absolute;");
                }
                else if (!bParent && !bChild)
                {
                    UserControlContainer ucc1 = (UserControlContainer)FindControl(GetDecoratedName("uccRelatedApplications"));
                    ucc1.Attributes.Add("style", "LEFT: 8px;TOP: 10px;POSITION: absolute;");
                }
                else if (!bParent)
                {
                    // For example, with parents hidden and children visible, the children grid
                    // gets absolute position LEFT 8px, TOP 10px.
                    objGrid = (Grid)FindControl(GetDecoratedName("grChildren"));
                    objGrid.Attributes.Add("style", "LEFT: 8px;TOP: 10px;POSITION: absolute;");
                }
            }

            return myResult;
        }

        /// <summary>
        /// Sets the component Access over Logs Area
        /// </summary>        
        private Result SetAccessOnLogsArea()
        {
            // This result is never changed, so the method always reports success.
            Result myResult = Result.Success;
            string strAppType = "";
            bool bVisible;
            // Records whether the event log grid was made visible; it stays false when that grid
            // is not found.
            bool bEvent = false;

            IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (app != null)
            {
                //Get application type
                strAppType = ((IApplicationTypeBase)(app.ApplicationType)).ApplicationType;
            }

            if (app != null && strAppType != null)
            {
                //Event Log
                Grid objGrid = (Grid)FindControl(GetDecoratedName("gEventLog"));
                if (objGrid != null)
                {
                    // The event log grid gets add, delete and edit from the type path plus the
                    // status path for the same action. The status log grid below gets visibility
                    // only.
                    objGrid.CanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Logs/View Event Log/Add",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Logs/View Event Log/Add/Status/" + app.BuildingApplicationStatus.Code);
                    objGrid.CanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Logs/View Event Log/Delete",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Logs/View Event Log/Delete/Status/" + app.BuildingApplicationStatus.Code);
                    objGrid.CanEdit = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Logs/View Event Log/Update",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Logs/View Event Log/Update/Status/" + app.BuildingApplicationStatus.Code);
                    bVisible = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Logs/View Event Log/View Event Log",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Logs/View Event Log/View/Status/" + app.BuildingApplicationStatus.Code);

                    objGrid.Visible = bVisible;
                    bEvent = bVisible;
                }

                objGrid = (Grid)FindControl(GetDecoratedName("gStatus"));

                if (objGrid != null)
                {
                    bVisible = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Logs/View Status Log/View Status Log",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Logs/View Status Log/View/Status/" + app.BuildingApplicationStatus.Code);
                    // Status log visibility does not affect the repositioning below; only the
                    // event log flag does.
                    objGrid.Visible = bVisible;
                }

                //position the End Grid (attributes)
                if (!bEvent)
                {
                    // When the event log is hidden or missing, the status log grid is pinned to
                    // LEFT 8px, TOP 10px so it takes the event log's place at the top.
                    objGrid = (Grid)FindControl(GetDecoratedName("gStatus"));
                    objGrid.Attributes.Add("style", "LEFT: 8px;TOP: 10px;POSITION: absolute;");
                }
            }

            return myResult;
        }

        /// <summary>
        /// Sets the component Access over Model Homes Area
        /// </summary>        
        private Result SetAccessOnModelHomesArea()
        {
            // This result is never changed, so the method always reports success.
            Result myResult = Result.Success;
            string strAppType = "";
            bool bVisible;

            IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (app != null)
            {
                //Get Application Type 
                strAppType = ((IApplicationTypeBase)(app.ApplicationType)).ApplicationType;
            }

            if (app != null && strAppType != null)
            {
                if (strAppType != null)
                {
                    // Only the models update right is checked. Without it, the change-model
                    // hyperlink is disabled through DisableHyperLink. With it, nothing is changed
                    // and the link keeps its existing state.
                    bVisible = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/" + m_COMPID_Application + "/View Application/View Model/Models/Update",
                        @"CDR/Building/Status Codes/" + m_COMPID_Application + "/View Application/View Model/Models/Update/Status/" + app.BuildingApplicationStatus.Code);
                    if (!bVisible)
                    {
                        DisableHyperLink("ttChangeModel");
                    }
                }
            }

            return myResult;
        }

        /// <summary>
        /// Sets the component Access over Buttons on the NavBar
        /// </summary>        
        private Result SetNavBarButtonAccess()
        {
            // The starting Success is replaced by the first setter's result. Each later button
            // setter runs only if every earlier one succeeded, so the first failure stops the
            // chain and is returned.
            Result myResult = Result.Success;
            myResult = SetAccessActionButtonItems();
            if (myResult.IsSuccess)
            {
                myResult = SetAccessMapDrawerButton();
            }
            if (myResult.IsSuccess)
            {
                myResult = SetSOPButton();
            }
            if (myResult.IsSuccess)
            {
                myResult = SetCheckStatusButton();
            }
            if (myResult.IsSuccess)
            {
                myResult = SetReportButton();
            }
            return myResult;
        }

        /// <summary>
        /// Sets the component Access   using application type for its current Process State
        /// </summary>        
        protected override Result SetAccessFromApType(TabPane tp)
        {
            // With no application found, no tab access is set and Success is returned.
            Result myResult = Result.Success;
            IBuildingApplication oApp = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (oApp != null)
            {
                string strAppType = ((IApplicationTypeBase)(oApp.ApplicationType)).ApplicationType;

                // CurrentApType is assigned before SetAccessOnTabPanes is called, so anything that
                // reads it during that call sees this application's type.
                CurrentApType = strAppType;
                myResult += SetAccessOnTabPanes(tp);
            }
            return myResult;
        }


        /// <summary>
        /// Add specific access for the tab swapping (Planning Conds)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private Result SetAccessOnTabSwap(string id)
        {
            // This result is never changed, so the method always reports success whether or not
            // the right is held.
            Result oResult = Result.Success;

            IBuildingApplication oApp = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (oApp != null)
            {
                string strAppType = ((IApplicationTypeBase)(oApp.ApplicationType)).ApplicationType;

                // Only an application-type path is given here, with no status-code path, so the
                // bulk change right does not depend on the status.
                bool bBulkStatusChangeRight = CurrentUser.HaveAccRight("CDR/Building/Application Types/" +
                    strAppType +
                    "/" + m_COMPID_Application + "/View Application/View Planning Conditions/Bulk Status Change");

                // The decorated grid name only supplies the naming prefix used to address the
                // sibling status control.
                string strControlId = GetDecoratedName("gPlanConds");

                if (strControlId != null)
                {
                    // Keeps everything up to and including the last underscore, so the status
                    // control is addressed in the same naming container. For example,
                    // "ctl00_gPlanConds" becomes "ctl00_", then "ctl00_lbPlCondStatus". With no
                    // underscore, LastIndexOf gives -1, the length is 0 and the id becomes plain
                    // "lbPlCondStatus".
                    strControlId = strControlId.Substring(0, strControlId.LastIndexOf("_") + 1);
                    // Without the bulk status change right, the InfoViewer attribute is set to an
                    // empty value instead of the "ChangePlCondStatus" value given to users who
                    // hold the right.
                    if (!bBulkStatusChangeRight)
                    {
                        SetControlAttribute(strControlId + "lbPlCondStatus", "InfoViewer", "");
                    }
                    else
                    {
                        SetControlAttribute(strControlId + "lbPlCondStatus", "InfoViewer", "ChangePlCondStatus");
                    }
                }

            }


            return oResult;
        }
    }
}
