/*
 * Sets up the start-building-application wizard. One InitView overload fills the working building
 * application from an existing application to duplicate it. The other fills it from address,
 * parcel, property, contact and linked-project keys. Both read the working application that
 * SetDefaultValues registers in CompList under m_CDRBUILDING, so SetDefaultValues has to run first
 * for either overload to fill anything. Wizard settings pass between steps as named state values,
 * which SetDefaultValues seeds and CleanUpStateSettings removes. The model-home step reloads the
 * model project from the ebModelProject box, and SelectRow marks grid rows by project model key.
 */
using Welririx.AssetManagement;
using Welririx.CDR;
using Welririx.CDR.Building;
using Welririx.CDR.Planning;
using Welririx.CDR.Project;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Security;
using Welririx.Property;
using Welririx.Resources;
using Welririx.UI.Web.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Welririx.CDR.Building
{
    public partial class BuildingApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
        #region Public Functions
        /// <summary>
        /// Duplicates copyApp into the working application held under m_CDRBUILDING. Plan copies
        /// are copied first, and the rest of the copy runs only if that step succeeded. On failure
        /// the primary site and the start page are still set, so the wizard opens with only the
        /// plan copies, or less, filled in. copiedDetails replaces the detail list when it has
        /// entries, and nEstimateKey above 1 pulls in a stored estimated valuation.
        /// </summary>
        public Result InitView(bool isPopup, IBuildingApplication copyApp, IApplicationDetailCollection copiedDetails, int nEstimateKey, IPlanCopyCollection objCopiedPlanCopies)
        {
            Result result = Result.Success;

            // Stored before anything else so later steps of this call and the page can read the
            // popup mode.
            IsPopup = isPopup;

            //set dataminer flag on load for the first time only
            SaveStateValue(DATAMINERFLAG, false);

            // A fresh tab state resets whichever tab the wizard had open earlier in this session.
            TabPageState tabState = new TabPageState();
            SaveStateValue("TabPageState", tabState);

            IBuildingApplication copy = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            if (copy != null)
            {
                // Plan copies are only copied when both the working collection is registered and
                // the caller passed copies; a null objCopiedPlanCopies skips this step without
                // error.
                IPlanCopyCollection copiedPlanCopies = (IPlanCopyCollection)CompList.GetByID(m_COMPID_PLANCOPIES);
                if (copiedPlanCopies != null && objCopiedPlanCopies != null)
                {
                    foreach (IPlanCopy planCopyCopied in objCopiedPlanCopies)
                    {
                        // Each plan copy is rebuilt as a new component rather than reusing the
                        // caller's object, so edits in the wizard do not touch the source
                        // application's plan copies.
                        IPlanCopy planCopy = (IPlanCopy)NewComponent("Welririx.CDR.PlanCopy");
                        result += planCopy.CopyFrom(planCopyCopied);
                        result += planCopy.CommonPlanCopy.CopyFrom(planCopyCopied.CommonPlanCopy);
                        // The status timestamp is restamped to now, so the duplicate records when
                        // it was created rather than the source copy's date.
                        planCopy.CommonPlanCopy.CopyStatusDateTime = DateTime.Now;
                        // The location timestamp is refreshed only when a location code is present
                        // after trimming; a blank or whitespace code keeps the copied timestamp.
                        if (planCopy.CommonPlanCopy.CurrentLocation.Code.Trim() != "")
                        {
                            planCopy.CommonPlanCopy.CurrentLocationDateTime = DateTime.Now;
                        }

                        // Both keys are cleared so the copies do not carry the identities of the
                        // source plan-copy records.
                        planCopy.PlanCopyKey = 0;
                        planCopy.CommonPlanCopy.CommonPlanCopyKey = 0;                       
                        
                        result += copiedPlanCopies.Add(planCopy);
                        
                    }
                }

                // Everything below copies the remaining fields only when the plan-copy step
                // succeeded.
                if(result.IsSuccess)
                {
                    copy.ApplicationType = copyApp.ApplicationType;
                    copy.Address = copyApp.Address;
                    copy.Parcel = copyApp.Parcel;
                    copy.Property = copyApp.Property;
                    // Asset, floor, room and linear measurements are copied only when this applet
                    // has assets; otherwise the duplicate keeps its own values for them.
                    if (HasAsset)
                    {
                        copy.Asset = copyApp.Asset;
                        copy.BuildingFloor.FloorDetailKey = copyApp.BuildingFloor.FloorDetailKey;
                        copy.BuildingRoom.RoomDetailKey = copyApp.BuildingRoom.RoomDetailKey;
                        copy.LinearFromFeet = copyApp.LinearFromFeet;
                        copy.LinearFromMeters = copyApp.LinearFromMeters;
                        copy.LinearToFeet = copyApp.LinearToFeet;
                        copy.LinearToMeters = copyApp.LinearToMeters;
                    }

                    /////// 11.3-HLD-CDR-Duplicate-Wizard-Duplicate-Button - BEGIN //////
                    copy.GroupKey = copyApp.GroupKey;
                    copy.PropertyConveyance = copyApp.PropertyConveyance;
                    copy.PropertyCraneDerrick = copyApp.PropertyCraneDerrick;
                    copy.PropertyEquipment = copyApp.PropertyEquipment;
                    copy.PropertyFacade = copyApp.PropertyFacade;
                    copy.PropertyMaterial = copyApp.PropertyMaterial;
                    copy.PropertyOccupancyKey = copyApp.PropertyOccupancyKey;
                    copy.PropertyVessel = copyApp.PropertyVessel;
                    copy.WorkType = copyApp.WorkType;
                    copy.OccupancyType = copyApp.OccupancyType;
                    copy.Priority = copyApp.Priority;
                    copy.BuildingArea = copyApp.BuildingArea;
                    copy.NumberOfPages = copyApp.NumberOfPages;
                    copy.NumberOfPlans = copyApp.NumberOfPlans;
                    copy.ApplicationName = copyApp.ApplicationName;
                    copy.DeclaredValuation = copyApp.DeclaredValuation;
                    copy.CalculatedValuation = copyApp.CalculatedValuation;
                    copy.Comments = copyApp.Comments;
                    copy.Location = copyApp.Location;
                    /////// 11.3-HLD-CDR-Duplicate-Wizard-Duplicate-Button - END  //////
                    copy.ModelHomeProject.ApplicationNumber = copyApp.ModelHomeProject.ApplicationNumber;

                    // Activate ECV
                    SaveStateValue("EstimationKey", nEstimateKey);
                    // Estimate keys of 1 or less are treated as no estimate; 1 is also the default
                    // EstimationKey that SetDefaultValues and the other InitView store.
                    if (nEstimateKey > 1)
                    {
                        IEstimatedValuation estimate = (IEstimatedValuation)ServerApplication.NewComponent("Welririx.CDR.Building.EstimatedValuation", null, base.CurrentUser);
                        if (estimate != null)
                        {
                            estimate.EstimatedValuationKey = nEstimateKey;
                            // Assigning here replaces whatever the plan-copy step had accumulated.
                            // The returned result therefore reflects the estimate load and the
                            // steps after it.
                            result = estimate.LoadByKey();
                            // Valuation details are copied only when the load succeeded and found
                            // a row. The estimate name and the copied flag are saved even when no
                            // row is found.
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                estimate.CopyEstimatedValuationDetails(copy);
                            }

                            SaveStateValue("EstimationName", estimate.Name);
                            SaveStateValue("ValuationCopied", true);
                        }
                        else
                        {
                            SaveStateValue("EstimationName", "");
                        }
                    }
                    else
                    {
                        SaveStateValue("EstimationName", "");
                    }

                    //End
                    int iTmp = 1;


                    // Associated sites are rebuilt as new components. Sites flagged as linked
                    // locations are skipped here, and FillLinkedProperties below adds linked sites
                    // back.
                    foreach (IAssociatedProperty addrTmp in copyApp.AssociatedProperties)
                    {
                        IAssociatedProperty assocPropTmp = (IAssociatedProperty)NewComponent("Welririx.CDR.Building.AssociatedProperty");
                        if (assocPropTmp != null && !addrTmp.isLinkedLocation)
                        {
                            // includeSite is false only for an Asset-type site when this applet
                            // has no assets. For example, an Address-type site is always kept, and
                            // an Asset-type site is kept only when HasAsset is true.
                            bool includeSite = !this.HasAsset && addrTmp.Type == ApplicationSiteOption.Asset ? false : true;

                            if (includeSite)
                            {
                                assocPropTmp.Address = addrTmp.Address;

                                assocPropTmp.Property = addrTmp.Property;
                                assocPropTmp.Parcel = addrTmp.Parcel;
                                assocPropTmp.Asset = addrTmp.Asset;
                                assocPropTmp.BuildingFloor.FloorDetailKey = addrTmp.BuildingFloor.FloorDetailKey;
                                assocPropTmp.BuildingRoom.RoomDetailKey = addrTmp.BuildingRoom.RoomDetailKey;

                                assocPropTmp.LinearFromFeet = addrTmp.LinearFromFeet;
                                assocPropTmp.LinearFromMeters = addrTmp.LinearFromMeters;
                                assocPropTmp.LinearToFeet = addrTmp.LinearToFeet;
                                assocPropTmp.LinearToMeters = addrTmp.LinearToMeters;
                                assocPropTmp.SiteRelationship.Code = addrTmp.SiteRelationship.Code;
                                assocPropTmp.SiteStatus.Code = addrTmp.SiteStatus.Code;
                                assocPropTmp.StartDateTime = addrTmp.StartDateTime;
                                assocPropTmp.EndDateTime = addrTmp.EndDateTime;
                                assocPropTmp.Comments = addrTmp.Comments;

                                /////// 11.3-HLD-CDR-Duplicate-Wizard-Duplicate-Button - BEGIN //////
                                assocPropTmp.PropertyGroup = addrTmp.PropertyGroup;
                                assocPropTmp.PropertyOccupancy = addrTmp.PropertyOccupancy;
                                /////// 11.3-HLD-CDR-Duplicate-Wizard-Duplicate-Button - END  //////

                                assocPropTmp.Type = addrTmp.Type;
                                assocPropTmp.isLinkedLocation = addrTmp.isLinkedLocation;
                                // Keys are numbered 1, 2, 3… over the included sites only. For
                                // example, sources A (linked), B, C (Asset type, no assets) and D
                                // give B key 1 and D key 2.
                                assocPropTmp.AssociatedPropertyKey = iTmp++;
                                copy.AssociatedProperties.Add(assocPropTmp);
                            }
                        }
                    }

                    // Run after the non-linked sites are added, so linked properties are rebuilt
                    // on the duplicate rather than copied from the source.
                    result += copy.FillLinkedProperties();

                    // The detail list is emptied first, so the duplicate gets either the caller's
                    // details or the start details, never a mix with earlier ones.
                    copy.ApplicationDetails.Clear();
                    if (copiedDetails != null && copiedDetails.Count > 0)
                    {
                        foreach (IApplicationDetail detailCopied in copiedDetails)
                        {
                            // These are the caller's detail objects added as they are, unlike
                            // applicants and sites, which are rebuilt as new components.
                            copy.ApplicationDetails.Add(detailCopied);
                        }
                    }
                    else if (HasStartDetails(copy))
                    {
                        // Used only when no copied details were supplied and the application type
                        // calls for start details. The assignment replaces the accumulated result.
                        result = copy.AddStartApplicationDetails();
                    }

                    // Building models are carried over only when the source's model-home project
                    // points at an application with a key above 1.
                    if (copyApp.ModelHomeProject.Application.ApplicationKey > 1)
                    {
                        foreach (IModel modelTmp in copyApp.BuildingModels)
                        {
                            copy.BuildingModels.Add(modelTmp);
                        }                        
                    }

                    foreach (IApplicant applPrimary in copyApp.Applicants)
                    {
                        IApplicant applCopy = NewComponent<IApplicant>();
                        if (applCopy != null)
                        {
                            // Each applicant is copied into a fresh component, with false passed
                            // to CopyFrom, before being added to the duplicate.
                            applCopy.CopyFrom(applPrimary, false);
                            copy.Applicants.Add(applCopy);
                        }
                    }

                    ICommonApplicant primaryApplicant = null;
                    // The primary applicant is looked up from the applicants just copied, so it
                    // must come after that loop.
                    result += ((ICommonApplication)copy).GetPrimaryApplicant(ref primaryApplicant);
                    if (primaryApplicant != null)
                    {
                        // The old entry is removed before adding, so m_COMPID_PRIMARYAPPLICANT
                        // refers to the duplicate's primary applicant rather than the default one
                        // from SetDefaultValues.
                        CompList.RemoveByID(m_COMPID_PRIMARYAPPLICANT);
                        CompList.Add(primaryApplicant, m_COMPID_PRIMARYAPPLICANT);
                    }

                    // Attachments are linked by ID and key only. The duplicate points at the same
                    // stored attachments through new link components.
                    foreach (IApplicationAttachment applAttachCopy in ((IApplicationBase)copyApp.Application).ApplicationAttachments)
                    {
                        IApplicationAttachment applicationAttach = (IApplicationAttachment)NewComponent("Welririx.CDR.ApplicationAttachment");
                        if (applicationAttach != null)
                        {
                            applicationAttach.Attachment.AttachmentID = applAttachCopy.Attachment.AttachmentID;
                            applicationAttach.Attachment.AttachmentKey = applAttachCopy.Attachment.AttachmentKey;
                            copy.Application.ApplicationAttachments.Add(applicationAttach);
                        }
                    }

                    // Project links copy only the project application key into a new association
                    // component.
                    foreach (IProjectBuildingApplication association in copyApp.AssociatedProjectApplications)
                    {
                        IProjectBuildingApplication projectAssociation = (IProjectBuildingApplication)NewComponent("Welririx.CDR.Project.ProjectBuildingApplication");
                        if (projectAssociation != null)
                        {
                            projectAssociation.ProjectApplication.ProjectApplicationKey = association.ProjectApplication.ProjectApplicationKey;
                            copy.AssociatedProjectApplications.Add(projectAssociation);
                        }
                    }

                    // Planning links likewise copy only the planning application key.
                    foreach (IBuildingPlanningApplication association in copyApp.AssociatedPlanningApplications)
                    {
                        IBuildingPlanningApplication planningAssociation = (IBuildingPlanningApplication)NewComponent("Welririx.CDR.Building.BuildingPlanningApplication");
                        if (planningAssociation != null)
                        {
                            planningAssociation.PlanningApplication.PlanningApplicationKey = association.PlanningApplication.PlanningApplicationKey;
                            copy.AssociatedPlanningApplications.Add(planningAssociation);
                        }
                    }
                }
            }


            // The primary site is set from the source application even if the copy step above was
            // skipped.
            result += this.SetInitPrimarySite(copyApp);

            result += this.SetViewPage(PagePath + "/StartBuildingApplication.aspx");
            AddCurrentPage("StartBuildingApplication.aspx");
            // APType comes from the duplicate's application type, which was set from
            // copyApp.ApplicationType earlier in this method.
            APType = ((IApplicationTypeBase)copy.ApplicationType).ApplicationType;
            return result;
        }

        /// <summary>
        /// Starts a new application from keys supplied by the caller, such as a launch from an
        /// address, parcel or contact. The estimate key is reset to its default of 1.
        /// </summary>
        public Result InitView(int nAddrKey, int nPrclKey, int nPropKey, int nContactKey, int nLinkedProjKey)
        {
            Result result = Result.Success;

            //set dataminer flag on load for the first time only
            SaveStateValue(DATAMINERFLAG, false);

            TabPageState tabState = new TabPageState();
            SaveStateValue("TabPageState", tabState);

            IBuildingApplication copy = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);

            SaveStateValue("EstimationKey", 1);
            if (copy != null)
            {
                // Address, parcel and property keys are assigned unconditionally, so a key of 0 or
                // 1 is stored as given.
                copy.Address.AddressKey = nAddrKey;
                copy.Parcel.ParcelKey = nPrclKey;
                copy.Property.PropertyKey = nPropKey;

                IApplicant appl = (IApplicant)NewComponent("Welririx.CDR.Building.Applicant");
                if (appl != null)
                {
                    // An applicant is added only for contact keys above 1. With a key of 1 or less
                    // the component is created but not attached.
                    if (nContactKey > 1)
                    {
                        appl.ApplicantType = BuildingApplicantType.Applicant;
                        appl.Contact.ContactKey = nContactKey;
                        copy.Applicants.Add(appl);
                    }
                }

                // A project association is added only for project keys above 1.
                if (nLinkedProjKey > 1)
                {
                    IProjectBuildingApplication association = (IProjectBuildingApplication)NewComponent("Welririx.CDR.Project.ProjectBuildingApplication");
                    if (association != null)
                    {
                        association.ProjectApplication.ProjectApplicationKey = nLinkedProjKey;
                        copy.AssociatedProjectApplications.Add(association);
                    }
                }

            }
            // Unlike the duplicate overload, the primary site is set from the working application
            // itself, which now holds the keys assigned above.
            this.SetInitPrimarySite(copy);

            result = this.SetViewPage(PagePath + "/StartBuildingApplication.aspx");
            AddCurrentPage("StartBuildingApplication.aspx");

            return result;

        }

        #endregion
        #region protected datafunctions
        /// <summary>
        /// Resets the wizard to an empty start. It clears and seeds state values, empties CompList,
        /// then registers the working building application and its companion components under their
        /// IDs. Both InitView overloads and the page read these components later.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            result += base.SetDefaultValues();
            // Points the base class at the IDs and grid used by this applet, so shared applicant
            // handling works on the building application's components.
            base.MainComponent = m_CDRBUILDING;
            base.ApplicantsGrid = "gBldgApplicantGrid";
            base.PrimaryApplicantId = m_COMPID_PRIMARYAPPLICANT;

            this.ValidationType = "";

            TabPageState tabState = new TabPageState();
            SaveStateValue("TabPageState", tabState);

            this.SaveStateValue("LastAPType", string.Empty);
            BulkAddGridFlag = false;
            SaveStateValue("CurrentAPType", "");
            SaveStateValue("EstimationKey", 1);
            SaveStateValue("ValuationCopied", false);
            SaveStateValue("htPropKeys", null);
            SaveStateValue("isGroup", false);
            this.GroupAddPending = false;

            Stack objNav = new Stack();
            if (objNav != null)
                SaveStateValue(m_PAGENAV, objNav);

            // Clearing first means the components registered below replace any left from an
            // earlier use of the applet in this session.
            this.CompList.Clear();

            if (this.CompList.GetByID(m_CDRBUILDING) == null)
            {
                IBuildingApplication appl = (IBuildingApplication)ServerApplication.NewComponent("Welririx.CDR.Building.BuildingApplication", base.CurrentUser);
                if (appl != null)
                {
                    // Collections are processed recursively on both the building application and
                    // its inner application, and auto-loading is turned off on the application and
                    // its applicant collections.
                    appl.ProcessCollectionsRecursively = true;
                    appl.Application.ProcessCollectionsRecursively = true;

                    appl.AutoLoad = false;
                    appl.Applicants.AutoLoad = false;
                    appl.OtherApplicants.AutoLoad = false;
                    // Key 1 is the same value the InitView checks (greater than 1) treat as not a
                    // real key.
                    appl.BuildingApplicationKey = 1;
                    CompList.Add(appl, m_CDRBUILDING);
                }
            }

            // Two separate applicant components are registered. The one under
            // m_COMPID_PRIMARYAPPLICANT is typed as Applicant, and the duplicate InitView replaces
            // it with the copy's primary applicant.
            if (this.CompList.GetByID(m_APBLDGAPL) == null)
            {
                IApplicant appl = (IApplicant)ServerApplication.NewComponent("Welririx.CDR.Building.Applicant", base.CurrentUser);
                if (appl != null)
                {
                    appl.AutoLoad = false;
                    CompList.Add(appl, m_APBLDGAPL);
                }
            }

            if (this.CompList.GetByID(m_COMPID_PRIMARYAPPLICANT) == null)
            {
                IApplicant appl = (IApplicant)ServerApplication.NewComponent("Welririx.CDR.Building.Applicant", base.CurrentUser);
                if (appl != null)
                {
                    appl.AutoLoad = false;
                    appl.ApplicantType = BuildingApplicantType.Applicant;
                    CompList.Add(appl, m_COMPID_PRIMARYAPPLICANT);
                }
            }


            // An empty plan-copy collection is registered here. The duplicate InitView adds the
            // copied plan copies to it.
            if (this.CompList.GetByID(m_COMPID_PLANCOPIES) == null)
            {
                IPlanCopyCollection appl = (IPlanCopyCollection)ServerApplication.NewComponent("Welririx.CDR.PlanCopyCollection", base.CurrentUser);
                if (appl != null)
                {
                    CompList.Add(appl, m_COMPID_PLANCOPIES);
                }
            }


            if (this.CompList.GetByID(m_COMPID_PLANCOPY) == null)
            {
                IPlanCopy appl = (IPlanCopy)ServerApplication.NewComponent("Welririx.CDR.PlanCopy", base.CurrentUser);
                if (appl != null)
                {
                    CompList.Add(appl, m_COMPID_PLANCOPY);
                }
            }

            if (this.CompList.GetByID(m_LINKEDAPPS) == null)
            {
                IApplicationRelatedLinkCollection linkColl = (IApplicationRelatedLinkCollection)NewComponent("Welririx.CDR.ApplicationRelatedLinkCollection");
                if (linkColl != null)
                {
                    CompList.Add(linkColl, m_LINKEDAPPS);
                }
            }

            // Template setup for the Building product family is loaded on every reset and added
            // without an ID check, after CompList has been cleared.
            ITemplateSetup objTemplateSetup = (ITemplateSetup)ServerApplication.NewComponent("Welririx.CDR.TemplateSetup", null, base.CurrentUser);
            if (objTemplateSetup != null)
            {
                objTemplateSetup.PrimaryKey = CDRProductFamily.Building;
                objTemplateSetup.LoadByKey();
                CompList.Add(objTemplateSetup, m_TEMPLATESETUP);
            }

            return result;
        }

        /// <summary>
        /// Adds nothing of its own; it only passes through the base class result.
        /// </summary>
        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();
            return result;
        }

        /// <summary>
        /// Only the base class saves state; this applet's values are written as they change through
        /// SaveStateValue.
        /// </summary>
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        }

        /// <summary>
        /// Removes the state values this wizard uses, including ones seeded in SetDefaultValues and
        /// InitView, after the base cleanup. It also drops the popup source from the session, so a
        /// later run starts without leftovers.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue("IsDetailTabClicked");
            this.ClearStateValue("ModelTabDecorator");
            this.ClearStateValue("SiteTabDecorator");
            this.ClearStateValue("ContactTabDecorator");

            ClearStateValue("TabPageState");
            ClearStateValue("PrimarySiteKey");
            ClearStateValue("LastSiteKey");
            ClearStateValue("NextTab");
            ClearStateValue("ValidateType");
            ClearStateValue("LastEnteredSite");
            ClearStateValue("TabPageState");
            ClearStateValue(DATAMINERFLAG);
            ClearStateValue("Applicant_Options");
            ClearStateValue(m_PAGENAV);
            ClearStateValue("CurrentSwap");

            ClearStateValue("EstimationKey");
            ClearStateValue("ValuationCopied");
            ClearStateValue("PrimarySite");
            ClearStateValue("APType");
            ClearStateValue("PropertyDetailKey");
            ClearStateValue("PropertyDetailID");
            ClearStateValue("PropertyDetailType");
            ClearStateValue("CurrentMode");
            ClearStateValue("DetailCollection");
            ClearStateValue("CurrentAPType");
            ClearStateValue("iAddressKey");
            ClearStateValue("sParcelID");
            ClearStateValue("sPropertyID");
            ClearStateValue("EstimationName");
            ClearStateValue("EditPlanCopyPage");
            ClearStateValue("htPropKeys");
            ClearStateValue("isGroup");
            ClearStateValue("groupAddPending");
            ClearStateValue("PrimarySiteRequired");
            ClearStateValue("PrimarySiteNoShow");
            ClearStateValue("AssocSitesRequired");
            ClearStateValue("AssocSitesDisplayOnly");
            ClearStateValue("ApplicantRequired");
            ClearStateValue(m_BULKADDGRIDFLAG);
            ClearStateValue("CurrentPrimarySwap");
            ClearStateValue("ApplicantConstraint");
            ClearStateValue(m_CurrentTab);
            ClearStateValue("IsPopup");
            ClearStateValue("HasAsset");
            ClearStateValue("Param");
            ClearStateValue("LastAPType");
            
            base.VContext.Session.Remove(SessionPopupSource);
        
        }

        /// <summary>
        /// Rebuilds the model-home project from the ebModelProject box. The project and its models
        /// are cleared first, so a blank or unknown number leaves both empty and shows the blank
        /// view.
        /// </summary>
        private Result LoadModelProject()
        {
            Result result = Result.Success;

            IBuildingApplication bldgAppl = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            if (bldgAppl != null)
            {
                bldgAppl.ModelHomeProject.Clear();
                bldgAppl.BuildingModels.Clear();

                // The decorated control name is tried first. If no value comes back, the value is
                // read directly from the EditBox.
                string strValue = (string)GetControlValue(GetDecoratedName("ebModelProject"));
                if (strValue == null)
                { 
                    EditBox ebProject = (EditBox)FindControl("ebModelProject");
                    if (ebProject != null)
                    {
                        strValue = (string)ebProject.Value;
                    }
                }

                if (strValue.Length > 0)
                {
                    bldgAppl.ModelHomeProject.ApplicationNumber = strValue;

                    // A number that loads without finding a row falls to the else branch and shows
                    // the blank view.
                    result = bldgAppl.ModelHomeProject.Load();
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        // Put up the table
                        result = this.SwapView(ModelTabDecorator + "uccModelSwap", PagePath + "/BldgModelHomeTabGrids.ascx");
                        // The grid load result replaces the swap result, and the base selection is
                        // set only if the grid loaded.
                        result = LoadBaseModelGrid(); //No need to select anything from here: This is model project selection
                        if (result.IsSuccess)
                        {
                            result += SetModelBaseSelection();
                        }
                    }
                    else
                    {
                        result += this.SwapView(ModelTabDecorator + "uccModelSwap", PagePath + "/BldgApplicationBlank.ascx");
                    }
                }
                else
                {
                    result += this.SwapView(ModelTabDecorator + "uccModelSwap", PagePath + "/BldgApplicationBlank.ascx");
                }
            }

            return result;
        }

        /// <summary>
        /// The model project is reloaded only when the page controls validate; otherwise Success is
        /// returned and nothing changes.
        /// </summary>
        public Result OnModelProjectChange()
        {
            Result result = Result.Success;

            if (this.ValidatePageControls())
            {
                result = LoadModelProject();
            }
            return result;

        }

        /// <summary>
        /// Marks grid rows whose ProjectModelKey is in keysList. An empty list selects nothing, and
        /// the method returns Success in every case.
        /// </summary>
        private Result SelectRow(GridState gridState, ArrayList keysList)
        {
            Result result = Result.Success;

            // FindRows searches on the view's sort column, so the sort has to be set to
            // ProjectModelKey before the lookup.
            gridState.Data.Sort = "ProjectModelKey";

            int cnt = 0;

            for (cnt = 0; cnt < keysList.Count; cnt++)
            {
                DataRowView[] dr = gridState.Data.FindRows(keysList[cnt]);
                // Only the first row matching each key is selected.
                gridState.SelectRow(dr[0].Row, true);
            }

            return result;
        }


        #endregion
    }
}
