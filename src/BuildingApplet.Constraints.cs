/*
 * Applies per-application-type field constraints (required, unlocked or not displayed) to the
 * building application's Job Description, Applicants and Site tabs, checks them when the user
 * leaves a tab, and clears site, associated-site and applicant data. Every Apply and Check method
 * reads a constraint through GetConstraintSetting, which looks up one Constraint row by control
 * type and the building's ApplicationTypeKey. The Apply methods then show, hide, enable or require
 * controls and child applets. The Check methods append messages to three parallel hashtables and
 * return false on any miss. The Rule_swp handlers load each tab's user control and keep a
 * client-ID prefix, which later calls join to control IDs for SwapView and AddChildAppletEx.
 */
using System;
using System.Data;
using System.Collections;
using System.Linq;
using System.Xml;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

using Welririx.CDR;

namespace Welririx.CDR.Building
{
	public partial class BuildingApplet : Welririx.CDR.CDRStartApplicationAppletBase, Welririx.CDR.ILocationBasedStartProcess
	{
        /// <summary>
        /// Clears the address and asset child applets, and removes them when bRemoveChild is true.
        /// It then empties every site part of the building component, zeroes the linear range and
        /// clears the linked location. When no building component is registered under
        /// m_CDRBUILDING, nothing is cleared and Success is returned.
        /// </summary>
        private Result ClearAllSiteInformation(Boolean bRemoveChild)
        {
            Result result = Result.Success;

            IBuildingApplication oBldg = CompList.GetByID( m_CDRBUILDING ) as IBuildingApplication;
            if ( oBldg != null )
            {
                //reset the location 
                VisualDelegate oCVd = FindChildContaining("Welririx.AssetManagement.AssetControl_");
                if (oCVd != null)
                {
                    // The clear call comes before RemoveChild because the child applet has to
                    // exist to receive it.
                    result = CallChildApplet(oCVd, "ClearAssetControl");
                    if (bRemoveChild) RemoveChild(oCVd.AppletID);
                }

                VisualDelegate oVd = FindChild("Welririx.Property.AddressFullApplet");
                if (oVd != null)
                {
                    result = CallChildApplet(oVd, "ClearAddress");
                    if (bRemoveChild) RemoveChild(oVd.AppletID);
                }
                // These clears act on the business component itself, so the model is emptied even
                // when neither child applet was found.
                oBldg.Address.Clear();
                oBldg.Parcel.Clear();
                oBldg.Property.Clear();
                oBldg.Asset.Clear();
                oBldg.BuildingFloor.Clear();
                oBldg.BuildingRoom.Clear();

                // The from/to linear values are kept in both feet and meters, so both forms are
                // reset to zero.
                oBldg.LinearFromFeet = 0;
                oBldg.LinearFromMeters = 0;
                oBldg.LinearToFeet = 0;
                oBldg.LinearToMeters = 0;

                // The value returned is the outcome of ClearLinkedLocation, which is assigned over
                // the results of the child applet calls.
                result = ClearLinkedLocation();                
            }
            return result;
        }
        
        /// <summary>
        /// Removes every associated property that is not flagged isLinkedLocation, so
        /// linked-location entries stay on the building. With no building component or no matching
        /// entries, it returns Success. Otherwise it returns the result of the last Remove.
        /// </summary>
        private Result ClearAllAssocSites()
        {
            Result result = Result.Success;

            IBuildingApplication oBldg = CompList.GetByID(m_CDRBUILDING) as IBuildingApplication;
            if (oBldg != null)
            {
                // The entries to delete are first copied into a separate collection, so items are
                // never removed from AssociatedProperties while that same collection is being
                // enumerated.
                IAssociatedPropertyCollection aColl = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.Building.AssociatedPropertyCollection", CurrentUser);
                foreach ( IAssociatedProperty oObj in oBldg.AssociatedProperties )
                {
                    if ( oObj.isLinkedLocation == false )
                    {
                        aColl.Add(oObj);
                    }
                }

                foreach (IAssociatedProperty oObj in aColl)
                {
                    result = oBldg.AssociatedProperties.Remove(oObj);
                }
            }
            return result;
        }

        /// <summary>
        /// Removes every applicant from the building component. Like ClearAllAssocSites, it
        /// snapshots the entries into a new collection first so the source is not changed
        /// mid-enumeration. An empty applicant list returns Success.
        /// </summary>
        private Result ClearAllApplicants()
        {
            Result result = Result.Success;

            IBuildingApplication oBldg = CompList.GetByID( m_CDRBUILDING ) as IBuildingApplication;
            if ( oBldg != null )
            {
                IApplicantCollection aColl = (IApplicantCollection)NewComponent("Welririx.CDR.Building.ApplicantCollection", CurrentUser);
                foreach ( IApplicant oObj in oBldg.Applicants )
                {
                    aColl.Add(oObj);
                }

                foreach ( IApplicant oObj in aColl )
                {
                    result = oBldg.Applicants.Remove(oObj);
                }
            }
            return result;
        }
        
        /// <summary>
        /// Looks up how one control is constrained for the current application type. It loads a
        /// Constraint whose control type equals ctl and whose ApplicationTypeKey equals the
        /// building's key, and puts its Setting into the out parameter. The returned Result is the
        /// Load outcome, or Success when no lookup was attempted.
        /// </summary>
        private Result GetConstraintSetting(CDRConstraintControlEnum ctl, out CDRConstraintsEnum setting)
        {
            Result result = Result.Success;
            // The out value defaults to the enum's zero value. It stays there when there is no
            // building, the type key is 1 or less, or no row matches, so callers must handle that
            // value in their switches.
            setting = (CDRConstraintsEnum)0;

            IBuildingApplication oBldg = CompList.GetByID(m_CDRBUILDING) as IBuildingApplication;
            IConstraint oConst = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Building.Constraint", null, CurrentUser);

            // The Constraint.ApplicationTypeKey.ApplicationTypeKey denotes that the applet paging should not rely 
            // base configuration but rather on rows in the Constraint.ApplicationTypeKey table. 
            // This simulates entering information on the Constraint.ApplicationTypeKey.ApplicationTypeKey -> Constraint subpage 
            // (resulting in inserting records in the table).
            // ApplicationTypeKey 1 refers to the base configuration, and as such does NOT invoke paging using 
            // the Constraint.ApplicationTypeKey.ApplicationTypeKey table
            if ( oConst != null && oBldg != null && oBldg.ApplicationType.ApplicationTypeKey > 1 )
            {
                // Both criteria must match, so a row for key 3 and PrimarySite never applies to
                // key 4 or to any other control.
                DBOperativeCollection dc = new DBOperativeCollection();
                dc.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, ctl));
                dc.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.ApplicationTypeKey.ApplicationTypeKey", ComparisonOperator.EqualsTo, oBldg.ApplicationType.ApplicationTypeKey));

                result = oConst.Load(dc);
                // Setting is only copied when a row was actually found. A successful load with no
                // data leaves the zero default in place.
                if ( result.IsSuccess && result.IsNoDataFound == false )
                {
                    setting = oConst.Setting;
                }
            }

            return result;
        }

        /// <summary>
        /// Apply configured constraints to Applicants tab on page load and tab swapping
        /// </summary>
        /// <param name="hasTypeChanged">True if application type is changed from one to another, false otherwise</param>
        /// <returns>Result</returns>
        private Result ApplyConstraintOnApplicantTab(Boolean hasTypeChanged = false)
        {
            // Sets up the primary applicant contact applet for the configured constraint, then
            // wires the responsible-account-holder checkbox, the applicant type and the applicants
            // grid. The last two steps run even if the constraint lookup failed.
            Result result = Result.Success;
            String contactApplet = "Welririx.Resources.ContactControlApplet";
            String applicantKey = "PrimaryApplicant.Contact.ContactKey";

            CDRConstraintsEnum setting = (CDRConstraintsEnum)0;
            // A failed lookup skips only the child applet setup below. The later steps still run.
            result = GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.PrimaryApplicant, out setting);

            if ( result.IsSuccess )
            {
                VisualDelegate oVd = FindChild(contactApplet);

                // When the contact applet is not loaded yet, it is created in the swap container
                // with a required flag of true or false. When the control is NotDisplayed, the
                // container gets the blank page and no applet is created.
                if ( oVd == null )
                {
                    switch ( setting )
                    {
                        case CDRConstraintsEnum.Required:
                            // The first constructor argument is the required flag: true here,
                            // false in the default branch.
                            result = AddChildAppletEx(null, contactApplet, ContactTabDecorator + "uccApplicantSwap",
                                    applicantKey, new object[] { true, false });
                            break;

                        case CDRConstraintsEnum.NotDisplayed:
                            result += SwapView(ContactTabDecorator + "uccApplicantSwap", PagePath + "/BldgApplicationBlank.ascx");
                            break;

                        default:
                            result = AddChildAppletEx(null, contactApplet, ContactTabDecorator + "uccApplicantSwap",
                                    applicantKey, new object[] { false, false });
                            break;
                    }
                }
                else
                {
                    // When the applet already exists it is reconfigured rather than recreated.
                    // Required and default only toggle SetRequired.
                    switch ( setting )
                    {
                        case CDRConstraintsEnum.Required:
                            result += CallChildApplet(oVd, "SetRequired", true);
                            break;

                        case CDRConstraintsEnum.NotDisplayed:
                            // Before the blank page hides it, the contact is reloaded with key 0.
                            // The old contact is then no longer held by the applet.
                            result = CallChildApplet(oVd, "LoadContact", 0);
                            result += SwapView(ContactTabDecorator + "uccApplicantSwap", PagePath + "/BldgApplicationBlank.ascx");
                            break;

                        default:
                            result += CallChildApplet(oVd, "SetRequired", false);
                            break;
                    }
                }
            }

            // Both the application and the primary applicant component must be present. The
            // applicant is linked to the application before the checkbox is set, because the
            // checkbox logic is passed both.
            ICommonApplication oApp = CompList.GetById<ICommonApplication>(m_CDRBUILDING);
            ICommonApplicant oAppl = CompList.GetById<ICommonApplicant>(m_COMPID_PRIMARYAPPLICANT);

            if ( (oApp != null) && (oAppl != null) )
            {
                oAppl.CommonApplication = oApp;
                result += SetRespAccountHolderCheckBoxProperties(oApp.CommonApplicationType, oAppl, RespAcctHolderCBCtrlId, hasTypeChanged);
            }
            else
            {
                // A missing component adds an error to the result but does not stop the applicant
                // type and grid steps below.
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "BuildingApplication and/or Primay Applicant component is null in OnSelectApplicantsTab()");
            }

            result += OnSelectApplicantType();
            result += LoadApplicantsGrid();

            return result;
        }

        /// <summary>
        /// Maps a constraint to one edit box. Required makes it required, enabled and visible.
        /// Unlocked makes it visible but disabled and not required, and empties its value.
        /// NotDisplayed hides it and empties its value. Any other setting, including the zero
        /// default, leaves the control unchanged.
        /// </summary>
        private Result SetEditBoxConstraint(String ctlId, CDRConstraintsEnum setting)
        {
            Result result = Result.Success;
            switch ( setting )
            {
                case CDRConstraintsEnum.Required:
                    SetControlAttribute(ctlId, "Required", true);
                    EnableControl(ctlId, true);
                    SetControlAttribute(ctlId, "Visible", true);
                    break;
                case CDRConstraintsEnum.Unlocked:
                    SetControlAttribute(ctlId, "Required", false);
                    EnableControl(ctlId, false);
                    SetControlAttribute(ctlId, "Visible", true);
                    result += SetControlValue(ctlId, "");
                    break;
                case CDRConstraintsEnum.NotDisplayed:
                    SetControlAttribute(ctlId, "Visible", false);
                    result += SetControlValue(ctlId, "");
                    break;
            }
            return result;
        }

        /// <summary>
        /// Set restrictions based on on Type.
        /// </summary>
        /// <param name="oBldg">Building Application object</param>
        /// <param name="nEstimate">Estimation Key</param>
        /// <returns>Result</returns>
        public Result SetEstimationControls(IBuildingApplication oBldg, Int32 nEstimate)
        {
            // Switches the estimate-related boxes between estimate-driven and
            // square-footage-driven entry. Nothing changes unless ApplicationTypeKey is above 1.
            // oBldg must not be null, since it is dereferenced right away. The method always
            // returns Success.
            Result result = Result.Success;

            // The ApplicationType can be zero only when the issue
            // page is loaded.
            if ( oBldg.ApplicationType.ApplicationTypeKey > 1 )
            {

                // When the type itself uses estimation, the calculated value and square footage
                // are locked and only the estimate name can be edited, whatever nEstimate is.
                if ( oBldg.ApplicationType.UseEstimation )
                {
                    // If it is a preconfigured estimation type then 
                    // it will always be calculated
                    EnableControl(GetDecoratedName("ebCalculatedVal"), false);

                    EnableControl(GetDecoratedName("ebEstimateName"), true);
                    EnableControl(GetDecoratedName("SquareFtEditBox"), false);
                }
                else
                {
                    // Without type-level estimation, an estimation key above 1 means an estimate
                    // has been picked. For example, nEstimate 5 enables the name and locks square
                    // footage, while 0 or 1 does the reverse.
                    if ( nEstimate > 1 )
                    {
                        EnableControl(GetDecoratedName("ebEstimateName"), true);
                        EnableControl(GetDecoratedName("SquareFtEditBox"), false);
                    }
                    else
                    {
                        // Description is added for page load to be smooth, otherwise 
                        // description text box gets enabled once the page is loaded
                        EnableControl(GetDecoratedName("ebEstimateName"), false);
                        EnableControl(GetDecoratedName("SquareFtEditBox"), true);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Applies each Job Description field's constraint to its edit box, handles the comments
        /// editor on its own, and then reapplies the estimation controls. Because
        /// SetEstimationControls runs last, its enable/disable of ebEstimateName, SquareFtEditBox
        /// and ebCalculatedVal overrides the enabled state the constraint step set for those boxes.
        /// </summary>
        private Result ApplyConstraintOnJobDecsriptionTab()
        {
            Result result = Result.Success;
            CDRConstraintsEnum setting = (CDRConstraintsEnum)0;

            // The first lookup assigns result and every later one is combined into it with +=. One
            // setting variable is reused for all fields.
            result = GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.EstimationName, out setting);
            result += SetEditBoxConstraint(GetDecoratedName("ebEstimateName"), setting);

            result += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.WorkTypeCode, out setting);
            result += SetEditBoxConstraint(GetDecoratedName("WorkTypeEditBox"), setting);

            result += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.OccupancyTypeCode, out setting);
            result += SetEditBoxConstraint(GetDecoratedName("OccupancyTypeEditBox"), setting);

            result += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.BuildingArea, out setting);
            result += SetEditBoxConstraint(GetDecoratedName("SquareFtEditBox"), setting);

            result += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.ApplicationName, out setting);
            result += SetEditBoxConstraint(GetDecoratedName("APNameEditBox"), setting);

            result += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.PriorityCode, out setting);
            result += SetEditBoxConstraint(GetDecoratedName("PriorityEditBox"), setting);

            result += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.NumOfPlans, out setting);
            result += SetEditBoxConstraint(GetDecoratedName("NoOfPlanEditBox"), setting);

            result += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.NumOfPages, out setting);
            result += SetEditBoxConstraint(GetDecoratedName("NoOfPgEditBox"), setting);

            result += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.DeclaredValuation, out setting);
            result += SetEditBoxConstraint(GetDecoratedName("DeclaredValEditBox"), setting);

            result += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.CalculatedValuation, out setting);
            result += SetEditBoxConstraint(GetDecoratedName("ebCalculatedVal"), setting);

            result += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.Comment, out setting);
            // The comments editor is handled separately from SetEditBoxConstraint because its
            // NotDisplayed case hides the whole gbComments group, and its clearing acts on the
            // building's Comments property rather than on the control value.
            IBuildingApplication oBldg = CompList.GetByID(m_CDRBUILDING) as IBuildingApplication;
            if ( oBldg != null )
            {
                switch ( setting )
                {
                    case CDRConstraintsEnum.Required:
                        result += SetControlAttribute(GetDecoratedName("HTMLDescOfWork"), "Required", true);
                        result += SetControlAttribute(GetDecoratedName("HTMLDescOfWork"), "Enabled", true);
                        result += SetControlAttribute(GetDecoratedName("HTMLDescOfWork"), "Visible", true);
                        break;

                    // Unlocked leaves the editor visible but disabled, and empties the stored
                    // comments so the disabled field carries no text.
                    case CDRConstraintsEnum.Unlocked:
                        result += SetControlAttribute(GetDecoratedName("HTMLDescOfWork"), "Required", false);
                        result += SetControlAttribute(GetDecoratedName("HTMLDescOfWork"), "Enabled", false);
                        result += SetControlAttribute(GetDecoratedName("HTMLDescOfWork"), "Visible", true);
                        oBldg.Comments = "";
                        break;

                    case CDRConstraintsEnum.NotDisplayed:
                        result += SetControlAttribute(GetDecoratedName("gbComments"), "Visible", false);
                        oBldg.Comments = "";
                        break;

                    // The default branch, which also covers the zero value from a missing
                    // constraint row, leaves the editor optional and editable.
                    default:
                        result += SetControlAttribute(GetDecoratedName("HTMLDescOfWork"), "Required", false);
                        result += SetControlAttribute(GetDecoratedName("HTMLDescOfWork"), "Enabled", true);
                        result += SetControlAttribute(GetDecoratedName("HTMLDescOfWork"), "Visible", true);
                        break;
                }
            }
           
            IBuildingApplication oBldgApp = CompList.GetByID(m_CDRBUILDING) as IBuildingApplication;
            // The unboxing cast needs the EstimationKey state value to hold a boxed Int32. Any
            // other stored value, including null, makes the cast throw.
            Int32 nEstimate = (Int32)GetStateValue("EstimationKey");
            if ( oBldgApp != null )
            {
                result += SetEstimationControls(oBldgApp, nEstimate);
            }

            return result;
        }

        private Result ApplyConstraintOnSiteTab()
        {
            // Here, the following steps are performed to set the constraint for 
            // primary site
            // 1) Get Constraint setting for Primary site
            // 2) If 'Required', then Address applet displayed should be enabled
            // 3) If 'NotDisplayed', then display 'Blank page'
            // 4) In 'Unlocked' case, just remove "required" attribute from "Address Applet"
           
            Result result = Result.Success;

            // check if primary site type (Address/Asset) is chosen in configuration,
            if ( GetDecoratedName("ddbSiteType") != null )
            {
               // The site type drop-down is set to the current PrimarySite value before the
               // constraint is read, so the applet's selection is shown on the tab.
               result = SetControlValue(GetDecoratedName("ddbSiteType"), PrimarySite);
            }

            // Get the constraint setting for site tab
            CDRConstraintsEnum setting = (CDRConstraintsEnum)0;
            
            // This assignment replaces the result from setting the drop-down value above.
            result = GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.PrimarySite, out setting);
            if ( result.IsSuccess )
            {
                // In Required and default, the address applet's required flag is toggled when the
                // applet is loaded. Otherwise SwapInfoControl is given the setting to load the
                // info control.
                switch ( setting )
                {
                    case CDRConstraintsEnum.Required:
                        VisualDelegate oVd = FindChild("Welririx.Property.AddressFullApplet");
                        if ( oVd != null )
                        {
                            result += CallChildApplet(oVd, "SetRequired", true);
                        }

                        else
                        {
                            SwapInfoControl(setting);
                        }

                        // enable the address/asset drop down
                        result = Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"), "Visible", true));
                        break;

                    case CDRConstraintsEnum.NotDisplayed:

                        // For NotDisplayed, every site detail is cleared and the address and asset
                        // child applets are removed before the blank page replaces the info area.
                        result += ClearAllSiteInformation(true);

                        // SiteTabDecorator is the prefix saved by Rule_swpSites, so that handler
                        // must have run for this ID to match the container.
                        result += SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/BldgDetailBlankPage.ascx");

                        // And change the primary site drop down visible to false
                        result = Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"), "Visible", false));

                        break;
                    default:
                        VisualDelegate oVd1 = FindChild("Welririx.Property.AddressFullApplet");
                        if ( oVd1 != null )
                        {
                            result += CallChildApplet(oVd1, "SetRequired", false);
                        }
                        else
                        {
                            SwapInfoControl(setting);
                        }
                        break;
                }
            }

            // Associated sites use a separate setting. NotDisplayed makes the grid read-only,
            // Required and Unlocked allow add, edit and delete, and any other value leaves the
            // grid's flags as they are.
            CDRConstraintsEnum setting2 = (CDRConstraintsEnum)0;
            result = GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.AssociatedSites, out setting2);
            // The grid's saved GridState is used first. Only when no state exists yet is the Grid
            // control itself found and changed.
            GridState gr = (GridState)GetControlValue(GetDecoratedName("grAssocProp"));
            if ( result.IsSuccess )
            {
                if ( gr != null )
                {
                    switch ( setting2 )
                    {
                        case CDRConstraintsEnum.NotDisplayed:
                            gr.CanAdd = false;
                            gr.CanEdit = false;
                            gr.CanDelete = false;
                            break;

                        case CDRConstraintsEnum.Required:
                        case CDRConstraintsEnum.Unlocked:
                            gr.CanAdd = true;
                            gr.CanEdit = true;
                            gr.CanDelete = true;
                            break;
                    }

                    // Refresh with GRID-only option
                    result = gr.Refresh(true);
                }
                else
                {
                    // This branch sets the flags on the control directly and does not refresh it,
                    // unlike the GridState branch above.
                    Grid objGrid = FindControl<Grid>(GetDecoratedName("grAssocProp"));
                    if ( objGrid != null )
                    {
                        switch ( setting2 )
                        {
                            case CDRConstraintsEnum.NotDisplayed:
                                objGrid.CanAdd = false;
                                objGrid.CanEdit = false;
                                objGrid.CanDelete = false;
                                break;

                            case CDRConstraintsEnum.Required:
                            case CDRConstraintsEnum.Unlocked:
                                objGrid.CanAdd = true;
                                objGrid.CanEdit = true;
                                objGrid.CanDelete = true;
                                break;
                        }
                    }
                }
            }

             // The sites grids are reloaded on every call, whatever the constraint lookups
             // returned.
             result += LoadSitesGrids();

            return result;
        }
        
        /// <summary>
        /// Add each error types to the corresponding hashtable
        /// </summary>
        /// <param name="ValidationErrorList">Array of hashtables, ValidationErrorList[0] stores eValidationErrors , ValidationErrorList[1] stores message</param>
        /// <param name="ndx">Location in each hashtables</param>
        /// <param name="error">Origin of the Failure - should be of type eValidationErrors</param>
        /// <param name="msg">Validation error Description</param>
        private void AddToValidationList(Hashtable[] ValidationErrorList, Int32 ndx, eValidationErrors error, String msg, String desc)
        {
            // The three hashtables are parallel and keyed by the same ndx: slot 0 holds the error
            // kind, slot 1 the message and slot 2 the description. Hashtable.Add throws on a
            // duplicate key, so each ndx must be new in all three.
            ValidationErrorList[0].Add(ndx, error);
            ValidationErrorList[1].Add(ndx, msg);
            ValidationErrorList[2].Add(ndx, desc);
        }

        /// <summary>
        /// Checks each Job Description field whose constraint is Required and adds one
        /// ConstraintError per missing value. It returns false if any were added. Text fields count
        /// as missing when empty, and numeric fields when zero or negative. Lookup results build up
        /// in res for the caller.
        /// </summary>
        private Boolean CheckConstraintOnJobDecsriptionTab(Hashtable[] ValidationErrorList, IBuildingApplication oBldg, ref Result res)
        {
            Boolean flag = true;
            CDRConstraintsEnum setting = (CDRConstraintsEnum)0;
            // Appending starts at the current entry count. For example, with two earlier errors
            // the first new one goes in at key 2 and the next at key 3.
            int ndx = ValidationErrorList[0].Count;
            res += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.EstimationName, out setting);
            if ( res.IsSuccess && setting == CDRConstraintsEnum.Required )
            {
                string strJobEstName = Convert.ToString(GetControlValue(GetDecoratedName("ebEstimateName")));
                // The estimate name is read from the control, while every other field below is
                // read from the building component.
                if ( strJobEstName.Length <= 0 ) // Job Estimation Name is required but non-specified
                {
                    string strJET = "";
                    Result result = LoadLocalString (ref strJET, "InvldJobEstName");
                    // The message comes from the applet's local strings. An English fallback is
                    // used only when the string key is not found.
                    if ( result.IsNoDataFound ) strJET = "Job Estimation Name is required";
                    AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, strJET, "");
                    flag = false;
                }
            }

            //Work Type Validation
            res += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.WorkTypeCode, out setting);
            if ( res.IsSuccess && setting == CDRConstraintsEnum.Required )
            {
                if ( oBldg.WorkType.Code.Length <= 0 ) // Tab has a required Work Type, but Work Type is empty
                {
                    string msg = "Work Type is required";
                    if ( ValidationErrorList != null)
                    {
                        AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                        flag = false;
                    }
                }
            }

            // Occupancy Type Validation
            res += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.OccupancyTypeCode, out setting);
            if ( res.IsSuccess && setting == CDRConstraintsEnum.Required )
            {
                if ( oBldg.OccupancyType.Code.Length <= 0 ) // Tab has a required Occupancy Type, but Occupancy Type is empty
                {
                    string msg = "Occupancy Type is required";
                    if ( ValidationErrorList != null)
                    {
                        AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                        flag = false;
                    }
                }
            }
            // Square Footage Validation
            res += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.BuildingArea, out setting);
            if ( res.IsSuccess && setting == CDRConstraintsEnum.Required )
            {
                // Square footage counts as missing when BuildingArea is not greater than zero, so
                // 0 fails and 0.5 passes.
                if ( ! ( oBldg.BuildingArea > 0 ) ) // Tab has a required Square Footage Type, but Sq Ft is not greater than zero
                {
                    string msg = "Square Footage is required";
                    if ( ValidationErrorList != null )
                    {
                        AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                        flag = false;
                    }
                }
            }
            // Application Name Validation
            res += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.ApplicationName, out setting);
            if ( res.IsSuccess && setting == CDRConstraintsEnum.Required )
            {
                if ( oBldg.ApplicationName.Length <= 0) // Tab has a required Application Name, but Application Name is empty
                {
                    string msg = "Application Name is required";
                    if ( ValidationErrorList != null )
                    {
                        AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                        flag = false;
                    }
                }
            }

            // Priority Validation
            res += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.PriorityCode, out setting);
            if ( res.IsSuccess && setting == CDRConstraintsEnum.Required )
            {
                if ( oBldg.Priority.Code.Length <= 0 ) // Tab has a required Priority, but Priority is empty
                {
                    string msg = "Priority is required";
                    if ( ValidationErrorList != null )
                    {
                        AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                        flag = false;
                    }
                }
            }

            // Number of Plans
            res += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.NumOfPlans, out setting);
            if ( res.IsSuccess && setting == CDRConstraintsEnum.Required )
            {
                if ( oBldg.NumberOfPlans <= 0 ) // Tab has a required Number of Plans, but Number of Plans is empty
                {
                    string msg = "Number of Plans is required";
                    if ( ValidationErrorList != null )
                    {
                        AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                        flag = false;
                    }
                }
            }

            //Number of Pages
            res += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.NumOfPages, out setting);
            if ( res.IsSuccess && setting == CDRConstraintsEnum.Required )
            {
                if ( oBldg.NumberOfPages <= 0 ) // Tab has a required Number of Pages, but Number of Pages is empty
                {
                    string msg = "Number of Pages is required";
                    if ( ValidationErrorList != null )
                    {
                        AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                        flag = false;
                    }
                }
            }

            // Declared Valuation Validation
            res += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.DeclaredValuation, out setting);
            if ( res.IsSuccess && setting == CDRConstraintsEnum.Required )
            {
                if ( oBldg.DeclaredValuation <= 0 ) // Tab has a required Declared Valuation, but Declared Valuation is empty
                {
                    string msg = "Declared Valuation is required";
                    if ( ValidationErrorList != null )
                    {
                        AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                        flag = false;
                    }
                }
            }

            // Calculated Valuation
            res += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.CalculatedValuation, out setting);
            if ( res.IsSuccess && setting == CDRConstraintsEnum.Required )
            {
                if ( oBldg.CalculatedValuation <= 0 ) // Tab has a required Calculated Valuation, but Calculated Valuation is empty
                {
                    string msg = "Calculated Valuation is required";
                    if ( ValidationErrorList != null )
                    {
                        AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                        flag = false;
                    }
                }
            }

            // Comments
            res += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.Comment, out setting);
            if ( res.IsSuccess && setting == CDRConstraintsEnum.Required )
            {
                if ( oBldg.Comments.Length <= 0) // Tab has a required Comments, but Comments is empty
                {
                    string msg = "Comments are required";
                    if ( ValidationErrorList != null )
                    {
                        AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, msg, "");
                        flag = false;
                    }
                }
            }
            // True only when every required field checked above had a value.
            return flag;
        }

        /// <summary>
        /// Checks the responsible account holder, only when the CDR Billing license is purchased,
        /// and the Required primary applicant constraint. It returns false if either check adds an
        /// error.
        /// </summary>
        private Boolean CheckConstraintOnApplicantTab(Hashtable[] ValidationErrorList, IBuildingApplication oBldg, ref Result res)
        {
            Boolean flag = true;
            CDRConstraintsEnum setting = (CDRConstraintsEnum)0;
            int ndx = ValidationErrorList[0].Count;

            // Validation for resp acct holder 
            if ( CurrentUser.HasPurchasedServerLicense("CDR Billing") )
            {
                IApplicant applicant = null;
                // Finds the first applicant flagged as responsible account holder. An empty
                // applicant list also gives null and so also reports the error.
                applicant = oBldg.Applicants.Cast<IApplicant>()
                .FirstOrDefault(x => x.IsRespAccountHolder);

                if ( applicant == null )
                {
                    string str = LoadLocalString("AccountHolderRequired", this.GetType().BaseType);
                    AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.ConstraintError, str, "");
                    flag = false;
                }
            }


            res += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.PrimaryApplicant, out setting);
            if ( res.IsSuccess && setting == CDRConstraintsEnum.Required )
            {
                // Any applicant at all satisfies the Required setting. The check uses the count
                // only and does not look for a primary flag.
                if ( oBldg.Applicants.Count <= 0) // Tab has a required Applicant, but Applicant is empty
                {
                  string respAcctHolderName = "";
                  Result result = LoadLocalString (ref respAcctHolderName, "ReqdApplicant");
                   if ( result.IsNoDataFound )
                   {
                       respAcctHolderName = "Applicant is required";
                   }
                    // This is the last entry this method can add, so ndx is not advanced
                    // afterwards.
                    AddToValidationList(ValidationErrorList, ndx, eValidationErrors.ConstraintError, respAcctHolderName, "");
                    flag = false;
                }
            }
            
            return flag;
        }
        
        /// <summary>
        /// Checks the primary site and associated sites constraints and adds PrimarySiteError or
        /// AssociatedSiteError entries. It returns false when either required item is missing.
        /// </summary>
        private Boolean CheckConstraintOnSiteTab(Hashtable[] ValidationErrorList, IBuildingApplication oBldg, ref Result res)
        {
            Boolean flag = true;
            CDRConstraintsEnum setting = (CDRConstraintsEnum)0, setting2 = (CDRConstraintsEnum)0;
            int ndx = ValidationErrorList[0].Count;

            // Primary Site Validation
            res += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.PrimarySite, out setting);
            if ( res.IsSuccess && setting == CDRConstraintsEnum.Required ) 
            {

                // A key of 1 or less is treated as unset, and the site is missing only when all
                // four keys are unset. For example, AddressKey 0, ParcelKey 1, AssetKey 0 and
                // PropertyKey 7 pass because of the property.
                if ( oBldg.Address.AddressKey <= 1 && oBldg.Parcel.ParcelKey <= 1 && oBldg.Asset.AssetKey <= 1 &&
                    ( oBldg.Property.PropertyKey <= 1 ) )
                {
                    string reqdPS = "";
                    Result result = LoadLocalString (ref reqdPS, "ReqdPrimarySite");
                    if ( result.IsNoDataFound )
                        reqdPS = "Primary Site is required";
                    AddToValidationList(ValidationErrorList, ndx++, eValidationErrors.PrimarySiteError, reqdPS, "");
                    flag = false;
                }
            }
            // Associated Site Validation
            res += GetConstraintSetting((CDRConstraintControlEnum)CDRConstraintControl.AssociatedSites, out setting2);
            if ( res.IsSuccess && setting2 == CDRConstraintsEnum.Required )
            {
                if ( oBldg.AssociatedSites.Count <= 0) // Tab has a required Associated Site, but Associated Site is empty
                {
                    string reqdAs = "";
                    Result result = LoadLocalString (ref reqdAs, "ReqdAssocSite");
                    if ( result.IsNoDataFound ) reqdAs = "Associated Site is required";
                    // As the last possible entry here, this one uses ndx without advancing it.
                    AddToValidationList(ValidationErrorList, ndx, eValidationErrors.AssociatedSiteError, reqdAs, "");
                    flag = false;
                }
            }
            return flag;
        }

        
        // Rule that loads Sites Tab with constraints
        public Result Rule_swpSites(params Object[] keys)
        {
            // Handler that loads the Site tab's user control into the tab page and fills the site
            // type drop-down. The keys argument must have a string as its first element, since
            // keys[0] is cast and used as the tab ID.
            Result result = Result.Success;

            IBuildingApplication oBldg = CompList.GetByID(m_CDRBUILDING) as IBuildingApplication;
            
            result = FillTab(GetDecoratedName("tpApplInfo"), (String)keys[0], PagePath + "/StartBldgSiteTab.ascx");

            // The decorator prefix is worked out only once. It is the part of ctlInfo's client ID
            // before "ctlInfo", so "pg_tp_ctlInfo" gives "pg_tp_". Later SwapView calls add
            // "ctlInfo" back to it.
            if ( SiteTabDecorator == null )
            {
                UserControlContainer ctlInfo = (UserControlContainer)FindControl("ctlInfo");
                if ( ctlInfo != null )
                {
                    SiteTabDecorator = ctlInfo.ClientID.Substring(0, ctlInfo.ClientID.IndexOf("ctlInfo"));
                }
            }

            // if asset tab is configured to be displayed
            if ( HasAsset )
            {
                // When assets are configured, an asset entry with value "asset" is added to the
                // drop-down. This matches the "asset" value tested for PrimarySite in
                // OnValidateTabPage.
                DropDownBox dDB = (DropDownBox)FindControl("ddbSiteType");
                DropDownItem ddi = new DropDownItem();
                if ( dDB != null && ddi != null )
                {
                    ddi.ID = "ddiAsset";
                    ddi.Value = "asset";
                    ddi.Text = "Asset";
                    ddi.Image = "";

                    dDB.AddItem(ddi);
                }
            }

            // The stored PrimarySite is selected after the items are added, so an "asset"
            // selection finds its entry.
            SetControlValue("ddbSiteType", PrimarySite);

            return result;
        }

        /// <summary>
        /// Handler that loads the Applicants tab's user control and keeps the prefix of the
        /// applicant swap container's client ID. ApplyConstraintOnApplicantTab adds
        /// "uccApplicantSwap" to that prefix to address the same container.
        /// </summary>
        public Result Rule_swpApplicants(params Object[] keys)
        {
            Result result = Result.Success;

            result += FillTab(GetDecoratedName("tpApplInfo"), (String) keys[0], PagePath + "/StartBldgApplicantsTab.ascx");
 
            if ( ContactTabDecorator == null )
            {
                UserControlContainer uccAppl = (UserControlContainer) FindControl("uccApplicantSwap");
                if ( uccAppl != null )
                {
                    ContactTabDecorator = uccAppl.ClientID.Substring(0, uccAppl.ClientID.IndexOf("uccApplicantSwap"));
                }
            }

            return result;
        }
      
        /// <summary>
        /// Runs when the user asks to move to another tab, with ids[0] as the target tab. With no
        /// ids it returns Success and does nothing.
        /// </summary>
        public Result OnValidateTabPage(params Object[] ids)
        {
            Result result = Result.Success;

            if ( ids.Length > 0 )
            {
                ValidationType = "Tab";
                NextTab = (String)ids[ 0 ];

                // Child applet validation comes first. Any failure or warning returns right away,
                // so the tab does not change and the linked-location steps below are skipped.
                result = ValidateChildApplets();
                if ( result.IsSuccess == false
                    || result.Severity == ResultSeverity.Warning )
                {
                    return result;
                }

                IBuildingApplication oBldg = CompList.GetByID(m_CDRBUILDING) as IBuildingApplication;
                if ( oBldg != null ) 
                {
                   // For an address or asset primary site, the linked location is refilled from
                   // the building's address key and the site grids are reloaded only when that
                   // fill succeeds.
                   if ( ( PrimarySite == "address" || PrimarySite == "asset" ) )
                    {
                        result = FillLinkedLocation(ApplicationSiteOption.Address, oBldg.Address.AddressKey);
                        if ( result.IsSuccess )
                        {
                            result = this.LoadSitesGrids();
                        }

                        // The key joins the site type and address key, for example "address_42".
                        // When it differs from LastSiteKey, the DATAMINERFLAG state is reset to
                        // false and the new key is remembered, so the reset happens only once for
                        // each change of site.
                        PrimarySiteKey = PrimarySite + "_" + oBldg.Address.AddressKey.ToString();

                        if ( PrimarySiteKey != LastSiteKey )
                        {
                            SaveStateValue(DATAMINERFLAG, false);
                            LastSiteKey = PrimarySiteKey;
                        }
                    }

                }

                // The tab is switched only when the page controls pass validation. Otherwise the
                // user stays on the current tab.
                if ( ValidatePageControls() )
                {
                    result += SetCurrentTab("tpApplInfo", (String)ids[ 0 ]);
                }
            }

            return result;
        }
    }
}
