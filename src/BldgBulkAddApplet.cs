/*
 * Creates many building applications from one source application, each placed on one of a list of
 * user-picked sites, given the source's sites, or given no primary site, and can add them all to
 * an application group. InitView loads the source and opens the page, and SetDefaultValues and
 * InitialLoad register the shared components in CompList and set up the controls. Site events fill
 * the NewSiteProperties collection from a picker or the map drawer, and checkbox events record
 * copy options in a PageValues object kept in state. OnCreateApplicationGroup reads those options
 * and loops, filling one reused application object on each pass, saving it and clearing it before
 * the next. With the billing license it can first send the user to an applicant edit page, whose
 * save path sets bIsDefaultApplicantSelected before coming back. All data that must last between
 * events is kept in state values, which CleanUpStateSettings clears.
 */
using System;
using System.Collections;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Applet behind both BldgBulkAdd.aspx and BldgApplicantEdit.aspx. The CurrentPage state value
    /// tells InitialLoad which of the two pages is being built, so every change of page must set it
    /// first.
    /// </summary>
    public class BldgBulkAddApplet : BaseApplicationGroupAddApplet
    {
        /// <summary>
        /// State keys and CompList ids shared by the methods below. m_APBLDG, m_NEWPROPS,
        /// m_COPYPROP, m_Applicant and AppTypeCompCompListId name components that SetDefaultValues
        /// registers and the other methods fetch by id. AppTypeCompListId is a state key that holds
        /// an application type name.
        /// </summary>
        const string m_Asset = "Asset Management";
        const string m_APBLDG = "BuildingApplication";
        const string m_NEWPROPS = "NewSiteProperties";
        const string m_COPYPROP = "CopySiteProperties";
        const string m_PAGEVALUES = "PageValues";
        const string m_CurrPage = "CurrentPage";
        const string m_Applicant = "Applicant";
        private const string AppTypeCompCompListId = "ApplicationTypeComponent";
        private const string AppTypeCompListId = "AppType";
        private const string PrimaryApplicantEditWindowTitle = "PrimaryApplicantWindowTitle";
        private const string RespAccountHolderApplicantEditWindowTitle = "RespAccountHolderWindowTitle";

        /// <summary>
        /// Copy options chosen with the checkboxes. SetDefaultValues stores a fresh PageValues
        /// here, SetCheckBoxValue sets its flags, and OnCreateApplicationGroup, AddressData and
        /// SetAccount read them.
        /// </summary>
        PageValues GroupAddSettings
        {
            set { SaveStateValue(m_PAGEVALUES, value); }
            get { return ((PageValues)GetStateValue(m_PAGEVALUES)); }
        }

        /// <summary>
        /// Number of picked sites, shown in ebNumberToCreate. The getter unboxes without a null
        /// check, so it relies on SetDefaultValues having stored 0 first. The add, delete and
        /// duplicate handlers set it again from the collection's Count.
        /// </summary>
        int PropertiesCount
        {
            set { SaveStateValue("PropertiesCount", value); }
            get { return (int)GetStateValue("PropertiesCount"); }
        }

        /// <summary>
        /// Name of the current .aspx page. It is set to BldgBulkAdd.aspx on open and after the
        /// applicant modal, and to BldgApplicantEdit.aspx when OnCreateApplicationGroup sends the
        /// user to the applicant page.
        /// </summary>
        string CurrentPage
        {
            set { SaveStateValue(m_CurrPage, value); }
            get { return ((string)GetStateValue(m_CurrPage)); }
        }

        /// <summary>
        /// True once the applicant edit page has been saved, and false when the value is unset.
        /// While it is true, OnCreateApplicationGroup skips the applicant page and adds the chosen
        /// applicant to each new application. Under the billing license the flag is reset at the
        /// end of that method.
        /// </summary>
        bool bIsDefaultApplicantSelected
        {
            set { SaveStateValue("bIsDefaultApplicantSelected", value); }
            get { return (GetStateValue("bIsDefaultApplicantSelected") != null && (bool)GetStateValue("bIsDefaultApplicantSelected")); }
        }
        
        /// <summary>
        /// Getter with a side effect: each read stores and returns the next number. The first read
        /// stores 0 and later reads return 1, 2, 3 and so on, so reading it twice uses up two
        /// numbers. OnSitePopupClosed uses it for AssociatedPropertyKey.
        /// </summary>
        private int NextKey
        {
            get
            {
                if (GetStateValue<int?>("NextKey") != null)
                {
                    var nextKey = GetStateValue<int>("NextKey") + 1;
                    SaveStateValue("NextKey", nextKey);
                    return nextKey;
                }
                else
                {
                    SaveStateValue("NextKey", 0);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Worked out on the first read and cached in state. It is true only when the
        /// asset-management template setup has ShowAsset set and the user holds the purchased
        /// server license named by m_Asset. Later reads return the cached value until
        /// CleanUpStateSettings clears it or the setter overwrites it.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                if (GetStateValue("HasAsset") == null)
                {
                    Result result = Result.Success;
                    var assetTemplateSetup = this.NewComponent<ITemplateSetup>();
                    assetTemplateSetup.CDRProductFamily = CDRProductFamily.cdrAssetManagement;
                    assetTemplateSetup.LoadByKey();
                    // Both conditions are needed. A template that shows assets does not count
                    // without the license, and the license does not count without the template.
                    var hasAsset = assetTemplateSetup.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);
                    SaveStateValue("HasAsset", hasAsset);
                    return hasAsset;
                }
                else
                {
                    return (bool)GetStateValue("HasAsset");
                }
            }
            set { SaveStateValue("HasAsset", value); }
        }

        public BldgBulkAddApplet()
            : base()
        {
        }

        /// <summary>
        /// Entry point that takes the source application key. The key must box an int, because it
        /// is cast to int here and read back as an int by OnCreateApplicationGroup. The source's
        /// type name is saved as SourceAppType so that OnApTypeChanged can compare the user's
        /// choice against it.
        /// </summary>
        public override Result InitView(object bldgKey)
        {
            Result result = Result.Success;
            this.SaveStateValue("SourceBldgKey", bldgKey);
            // The source is loaded into the shared m_APBLDG component, the same one that
            // OnCreateApplicationGroup reloads from the stored key.
            IBuildingApplication oSourceBldgApp = (IBuildingApplication)CompList.GetByID(m_APBLDG);
            oSourceBldgApp.BuildingApplicationKey = (int)bldgKey;
            oSourceBldgApp.LoadByKey();
            this.SaveStateValue("SourceAppType", oSourceBldgApp.ApplicationType.ApplicationType);

            if (oSourceBldgApp != null)
            {
                // Puts the source's own primary site into CopySiteProperties, kept apart from the
                // sites the user picks.
                AddSourceProperty(oSourceBldgApp);
            }

            string sTitle = "Building Application";
            // A failed string lookup is merged into result, which keeps the window from opening
            // below.
            result += this.LoadLocalString(ref sTitle, "BulkAddTitle");

            // CurrentPage is set before the window opens, so InitialLoad builds the bulk-add
            // layout and not the applicant page.
            this.CurrentPage = "BldgBulkAdd.aspx";
            if (result.IsSuccess)
                result = OpenWindow(this.PagePath + "/BldgBulkAdd.aspx", 800, 636);

            return (result);
        }

        /// <summary>
        /// Overload for selections made from a group. htPropKeys maps each ApplicationSiteOption to
        /// an ArrayList of int keys, and every pair is added to NewSiteProperties before the normal
        /// InitView runs. When isGroup is false or the table is null, it behaves like the
        /// single-key overload.
        /// </summary>
        public Result InitView(int bldgKey, Hashtable htPropKeys, bool isGroup)
        {
            Result result = Result.Success;

            //Check if the clicks were from th applicationgroup login
            if (isGroup == true && htPropKeys != null)
            {
                IDictionaryEnumerator enumerator = htPropKeys.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    result = this.AddNewProperties((ArrayList)enumerator.Value, (ApplicationSiteOption)enumerator.Key);
                }
            }

            // The int is boxed to object here, so the call goes to the object overload, whose
            // (int) cast expects exactly this type.
            result += this.InitView(bldgKey);


            return (result);
        }

        /// <summary>
        /// Enables the map drawer button only when an application with a key above 1 is loaded and
        /// the user passes both access paths. In every other case the button is disabled, including
        /// when no application is loaded.
        /// </summary>
        private Result SetAccess()
        {
            Result result = Result.Success;
            bool mapButtonEnabled = false;

            IBuildingApplication iBuildingApp = (IBuildingApplication)CompList.GetByID(m_APBLDG);
            if ((iBuildingApp != null) && (iBuildingApp.BuildingApplicationKey > 1))
            {
                // The first path includes the application type name. The second path, below, ends
                // with the application's current status code, so access can differ by both type
                // and status.
                string[] proplist = { "CDR",
                                         "Building",
                                         "Application Types",
                                         iBuildingApp.ApplicationType.ApplicationType,
                                         "Application",
                                         "View Application",
                                         "Action Menu",
                                         "Group Add",
                                         "View Map",};

                string[] propListTwo = { "CDR",
                                            "Building",
                                            "Status Codes",
                                            "Application",
                                            "View Application",
                                            "Action Menu",
                                            "Group Add",
                                            "View Map",
                                            "View",
                                            "Status",
                                            iBuildingApp.BuildingApplicationStatus.Code};
                if (CurrentUser.HasAccess(proplist) && CurrentUser.HasAccess(propListTwo))
                {
                    mapButtonEnabled = true;
                }
                else
                {
                    mapButtonEnabled = false;
                }
            }
            // The command takes a disabled flag, which is why the enabled value is negated.
            result += Page.AddCommand(new CmdSetInternalButtonDisabled("btnMapDrawer", !mapButtonEnabled));

            return result;
        }

        /// <summary>
        /// Builds one AssociatedProperty for each key of the given site type, adds it to
        /// NewSiteProperties and counts each successful add in PropertiesCount. Each key is
        /// numbered Count + 1 at the time, so an empty collection receives 1, 2 and 3 for three
        /// keys. An option outside the three handled cases leaves the property's type and site
        /// unset but still adds it.
        /// </summary>
        private Result AddNewProperties(ArrayList alKeys, ApplicationSiteOption pType)
        {
            Result result = Result.Success;
            IAssociatedPropertyCollection siteProps = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
            foreach (int key in alKeys)
            {
                IAssociatedProperty siteProp = (IAssociatedProperty)NewComponent("Welririx.CDR.Building.AssociatedProperty");
                // Count is read again on each pass, so the numbering follows whatever the
                // collection already holds.
                siteProp.AssociatedPropertyKey = siteProps.Count + 1;
                switch (pType)
                {
                    case ApplicationSiteOption.cdrAsscParcel:
                        siteProp.Parcel.ParcelKey = key;
                        siteProp.Type = ApplicationSiteOption.cdrAsscParcel;
                        break;
                    case ApplicationSiteOption.cdrAsscAddress:
                        siteProp.Address.AddressKey = key;
                        siteProp.Type = ApplicationSiteOption.cdrAsscAddress;
                        break;
                    case ApplicationSiteOption.cdrAsscPropInfo:
                        siteProp.Property.PropertyKey = key;
                        siteProp.Type = ApplicationSiteOption.cdrAsscPropInfo;
                        break;
                }
                result = siteProps.Add(siteProp);
                if (result.IsSuccess)
                {
                    PropertiesCount++;
                }
            }
            return (result);
        }

        /// <summary>
        /// Copies the source's primary site into CopySiteProperties. It takes the first of address,
        /// parcel, property and asset whose key is above 1, so an address always wins over a
        /// parcel. Only the asset case also carries the floor, the room and the four linear from/to
        /// values. When no key is above 1, nothing is added and Success is returned.
        /// </summary>
        private Result AddSourceProperty(IBuildingApplication SourceApp)
        {
            Result result = Result.Success;
            IAssociatedPropertyCollection copyProps = (IAssociatedPropertyCollection)CompList.GetByID(m_COPYPROP);
            IAssociatedProperty copyProp = (IAssociatedProperty)NewComponent("Welririx.CDR.Building.AssociatedProperty");
            if (SourceApp.Address.AddressKey > 1)
            {
                copyProp.Type = ApplicationSiteOption.cdrAsscAddress;
                copyProp.Address.AddressKey = SourceApp.Address.AddressKey;
                result = copyProps.Add(copyProp);
            }

            else if (SourceApp.Parcel.ParcelKey > 1)
            {
                copyProp.Type = ApplicationSiteOption.cdrAsscParcel;
                copyProp.Parcel.ParcelKey = SourceApp.Parcel.ParcelKey;
                result = copyProps.Add(copyProp);
            }

            else if (SourceApp.Property.PropertyKey > 1)
            {
                copyProp.Type = ApplicationSiteOption.cdrAsscPropInfo;
                copyProp.Property.PropertyKey = SourceApp.Property.PropertyKey;
                result = copyProps.Add(copyProp);
            }

            else if (SourceApp.Asset.AssetKey > 1)
            {
                copyProp.Type = ApplicationSiteOption.cdrAsscAsset;
                copyProp.Asset.AssetKey = SourceApp.Asset.AssetKey;
                copyProp.BuildingFloor.FloorDetailKey = SourceApp.BuildingFloor.FloorDetailKey;
                copyProp.BuildingRoom.RoomDetailKey = SourceApp.BuildingRoom.RoomDetailKey;
                copyProp.LinearFromFeet = SourceApp.LinearFromFeet;
                copyProp.LinearFromMeters = SourceApp.LinearFromMeters;
                copyProp.LinearToFeet = SourceApp.LinearToFeet;
                copyProp.LinearToMeters = SourceApp.LinearToMeters;
                result = copyProps.Add(copyProp);
            }
            return (result);

        }

        /// <summary>
        /// Runs after the base load and branches on CurrentPage. The applicant edit page sets up
        /// the application type and the contact child applet. The bulk-add page loads the type,
        /// hides checkboxes for products the user has no license for, picks the site mode and sets
        /// access to the map button.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            bool contactSelected = false, isFirstContact = true;

            result += base.InitialLoad();

            if (CurrentPage == "BldgApplicantEdit.aspx")
            {
                var applicationTypeComponent = this.CompList.GetById<IApplicationType>(AppTypeCompCompListId);
                if (applicationTypeComponent != null)
                {
                    // The type name is worked out once: on the first load it is taken from the
                    // building application and saved under AppTypeCompListId, and later loads
                    // reuse it from state.
                    if (string.IsNullOrEmpty(GetStateValue<string>(AppTypeCompListId)))
                    {
                        var bldgApp = this.CompList.GetById<IBuildingApplication>(m_APBLDG);
                        if (bldgApp != null)
                        {
                            applicationTypeComponent.ApplicationType = bldgApp.ApplicationType.ApplicationType;
                            this.SaveStateValue(AppTypeCompListId, applicationTypeComponent.ApplicationType);
                        }
                    }
                    else
                        applicationTypeComponent.ApplicationType = GetStateValue<string>(AppTypeCompListId);

                    result += applicationTypeComponent.LoadByID();

                    // contactSelected and isFirstContact come back by ref, and isFirstContact
                    // decides IsPrimaryApplicant just below.
                    result += this.GetSetPrimaryApplicantCheckBoxProperties(applicationTypeComponent.RespAccountHolder, "PrimaryApplCheckBox", ref contactSelected, ref isFirstContact);
                }

                IApplicant oApplicant = (IApplicant)CompList.GetByID(m_Applicant);
                // The applicant is made a Contractor before the contact control is attached to it.
                oApplicant.ApplicantType = BuildingApplicantType.Contractor;
                // Without the billing license the applicant is always primary. With it, the
                // applicant is primary only when the helper reported a first contact.
                oApplicant.IsPrimaryApplicant = HasCDRBillingLicense ? isFirstContact : true;
                var childAppletPath = "Welririx.Resources.ContactControlApplet";
                var propertyPath = "Applicant.Contact.ContactKey";
                // Hosts the contact control in uccApplicantSwap and binds it to
                // Applicant.Contact.ContactKey, the path that CallContactOnClose later reads back.
                result = AddChildAppletEx(null, childAppletPath, "uccApplicantSwap", propertyPath, new object[] { true, false });

                // Remove the ApplicantType Edit box in dropdown options.
                result += Page.AddCommand(new CmdRemoveDropDownSelection(GetDecoratedName("ddbApplicantType"), "---"));
            }
            else
            {
                // On the bulk-add page the type component is loaded by the building application's
                // type key, not by name. If either component is missing, the type stays unloaded.
                ICommonApplicationType oApType = CompList.GetById<ICommonApplicationType>(AppTypeCompCompListId);
                ICommonApplication oApp = CompList.GetById<ICommonApplication>(m_APBLDG);
                if (oApType != null && oApp != null)
                {
                    oApType.PrimaryKey = oApp.CommonApplicationType.PrimaryKey;
                    result = oApType.LoadByKey();
                }

                CheckBox checkBox;

                // Each related-product checkbox is hidden when the user lacks the matching
                // license. The flags these boxes set decide which related links
                // OnCreateApplicationGroup copies.
                if (!CurrentUser.HasLicense("CDR Planning"))
                {
                    checkBox = ((CheckBox)this.FindControl(GetDecoratedName("cbPlanning")));
                    if (checkBox != null)
                        checkBox.Visible = false;
                }

                if (!CurrentUser.HasLicense("CDR Project"))
                {
                    checkBox = ((CheckBox)this.FindControl(GetDecoratedName("cbProject")));
                    if (checkBox != null)
                        checkBox.Visible = false;
                }

                if (!CurrentUser.HasLicense("CDR Code Enforcement"))
                {
                    checkBox = ((CheckBox)this.FindControl(GetDecoratedName("cbCase")));
                    if (checkBox != null)
                        checkBox.Visible = false;
                }

                if (!CurrentUser.HasLicense("CDR Licensing"))
                {
                    checkBox = ((CheckBox)this.FindControl(GetDecoratedName("cbLicense")));
                    if (checkBox != null)
                        checkBox.Visible = false;
                }

                if (!CurrentUser.HasLicense("CDR Use"))
                {
                    checkBox = ((CheckBox)this.FindControl(GetDecoratedName("cbUse")));
                    if (checkBox != null)
                        checkBox.Visible = false;
                }

                if (!CurrentUser.HasLicense("CDR Trade License"))
                {
                    checkBox = ((CheckBox)this.FindControl(GetDecoratedName("cbTradeLicense")));
                    if (checkBox != null)
                        checkBox.Visible = false;
                }

                // Sites that are already present, for example from the group overload of InitView,
                // switch the dropdown to EnterPrimarySites. OnSelectSiteRule then sets up the
                // controls and the view for whichever mode is selected.
                IAssociatedPropertyCollection siteProps = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
                if (siteProps.Count > 0)
                {
                    this.SetControlValue(GetDecoratedName("ddbSite"), "EnterPrimarySites");
                }
                result += OnSelectSiteRule();

                // SetAccess runs only when every earlier step succeeded, and its result replaces
                // the earlier one.
                if (result.IsSuccess)
                    result = SetAccess();
            }


            return (result);
        }

        /// <summary>
        /// Clears every state key this applet writes, after the base cleanup, so that a later bulk
        /// add starts with no source, no sites, no options and no cached license flag.
        /// AppTypeCompCompListId is also cleared as a state key, besides being a CompList id.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            this.ClearStateValue("SourceBldgKey");
            this.ClearStateValue("ApTypeKey");
            this.ClearStateValue("ApGroupKey");
            this.ClearStateValue("PropertiesCount");
            this.ClearStateValue("DuplicateProperty");
            this.ClearStateValue("SourceAppType");
            this.ClearStateValue(m_PAGEVALUES);
            this.ClearStateValue("CurrentSwap");
            this.ClearStateValue(m_CurrPage);
            this.ClearStateValue("bIsDefaultApplicantSelected");
            this.ClearStateValue("NextKey");
            this.ClearStateValue("HasAsset");
            this.ClearStateValue(AppTypeCompCompListId);
            this.ClearStateValue(AppTypeCompListId);
        }

        /// <summary>
        /// Once the base defaults succeed, seeds state and CompList for a new run. PropertiesCount
        /// gets 0, and a BuildingApplication, two empty site collections, an Applicant and an
        /// ApplicationType are registered under their ids. The other methods fetch these by id and
        /// expect them to be there.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result oResult = Result.Success;

            oResult = base.SetDefaultValues();
            if (oResult.IsSuccess)
            {
                this.PropertiesCount = 0;
                if (this.CompList != null)
                {
                    this.CompList.Add(this.NewComponent("Welririx.CDR.Building.BuildingApplication", this.Context.CurrentUser), m_APBLDG);
                    this.CompList.Add(NewComponent("Welririx.CDR.Building.AssociatedPropertyCollection", this.Context.CurrentUser), m_NEWPROPS);
                    this.CompList.Add(NewComponent("Welririx.CDR.Building.AssociatedPropertyCollection", this.Context.CurrentUser), m_COPYPROP);
                    IApplicant applCont = (IApplicant)this.NewComponent("Welririx.CDR.Building.Applicant", this.Context.CurrentUser);
                    if (applCont != null)
                    {
                        // The contractor swap view is recorded only when an Applicant component
                        // can be created.
                        this.SaveStateValue("CurrentSwap", "BldgContractor.ascx");
                        this.CompList.Add(this.NewComponent("Welririx.CDR.Building.Applicant", this.Context.CurrentUser), m_Applicant);
                    }

                    this.CompList.Add(this.NewComponent<IApplicationType>(), AppTypeCompCompListId);
                }
            }

            // GroupAddSettings is reset even when the base defaults fail, so later reads of its
            // flags find an object.
            var pageValues = new PageValues();

            GroupAddSettings = pageValues;

            return oResult;
        }

        /// <summary>
        /// Returns false, after showing the NoAvilableSite message, only when the chosen child type
        /// marks the asset constraint as required, a site in use has an asset key above 1, and
        /// HasAsset is false. Example: a required type, a picked site with asset key 57 and no
        /// asset license give false. With the same type and HasAsset true, the result is true.
        /// </summary>
        private bool ValidateAsset(IBuildingApplication source, string childAppType, string copySiteMethod, IAssociatedPropertyCollection siteList)
        {
            bool isValid = true;
            Result result = Result.Success;

            var applicationType = NewComponent<IApplicationType>();
            applicationType.ApplicationType = childAppType;
            applicationType.LoadByID();

            if (applicationType.GetConstraintSetting(CDRConstraintControlEnum.cdrAsset) == CDRConstraintsEnum.cdrRequired)
            {
                bool hasValue = false;

                // In EnterPrimarySites mode the picked list is scanned and stops at the first
                // asset. In any other mode except None, only the source's asset is checked. In
                // None mode no asset counts.
                if (copySiteMethod == "EnterPrimarySites")
                {
                    foreach (IAssociatedProperty site in siteList)
                    {
                        if(site.Asset.AssetKey > 1)
                        {
                            hasValue = true;
                            break;
                        }
                    }
                }
                else if(copySiteMethod != "None")
                {
                    if (source.Asset.AssetKey > 1)
                    {
                        hasValue = true;
                    }
                }

                if (hasValue && !HasAsset)
                {
                    isValid = false;
                    this.OpenMessageBox(this.LoadLocalString("NoAvilableSite"));
                }
            }


            return isValid;
        }

        /// <summary>
        /// Main create handler. It works out how many applications to create, checks the inputs,
        /// may first send the user to the applicant page, and then on each pass fills oNewBldgApp
        /// from the source according to the PageValues flags. Each application is saved with
        /// AddApplication, linked, and moved to its next state. The created keys are collected
        /// after the literal Building and handed to CloseView on success.
        /// </summary>
        public override Result OnCreateApplicationGroup()
        {
            Result result = Result.Success;
            PageValues pageSettings = this.GroupAddSettings;
            int iNumToCreate = 0;
            ArrayList CreatedKeys = new ArrayList();
            CreatedKeys.Add("Building");


            IAssociatedPropertyCollection siteList = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
            string selMethod = (string)this.GetControlValue("ddbSite");
            // In EnterPrimarySites mode the count is the number of picked sites, so the loop index
            // later matches siteList one to one. Other modes take the number typed in
            // ebNumberToCreate, which the cast expects to be an int.
            if (selMethod == "EnterPrimarySites")
            {
                iNumToCreate = siteList.Count;
            }
            else
            {
                iNumToCreate = (int)this.GetControlValue("ebNumberToCreate");
            }


            // A count of zero or less stops here with the AddressParcelRequired message, and
            // nothing is created.
            if (iNumToCreate < 1)
            {
                DisplayMessage("AddressParcelRequired");
            }
            else
            {
                if (ValidatePageControls())
                {
                    int iNewGroupKey = 1;
                    // The source key saved by InitView is used to reload the source into the
                    // shared m_APBLDG component.
                    int iSourceKey = (int)GetStateValue("SourceBldgKey");
                    string sAppType = (string)GetControlValue("APTypeEditBox");
                    string sAppGroupName = (string)GetControlValue("ebApGroupName");
                    IBuildingApplication oSourceBldgApp = (IBuildingApplication)CompList.GetByID(m_APBLDG);
                    oSourceBldgApp.BuildingApplicationKey = iSourceKey;
                    oSourceBldgApp.LoadByKey();
                    var applicationType = this.CompList.GetById<IApplicationType>(AppTypeCompCompListId);
                    // Billing detour. When applicants are not being copied, or
                    // NeedPrimaryApplicant returns code 2290980, and no default applicant has been
                    // chosen yet, the applicant edit page opens in a modal. This call then returns
                    // without creating anything. Saving that page sets bIsDefaultApplicantSelected
                    // and closes the modal, naming this method.
                    if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                    {
                        if (!pageSettings.bApplicants || NeedPrimaryApplicant((ICommonApplication)oSourceBldgApp, (ICommonApplicationType)applicationType).Code == 2290980L)
                        {
                            if (!bIsDefaultApplicantSelected)
                            {
                                CurrentPage = "BldgApplicantEdit.aspx";
                                result = OpenModalWindow(this.PagePath + "/BldgApplicantEdit.aspx", 800, 636, GetEditApplicantWindowTitle());
                                return result;

                            }
                        }
                    }

                    if (iNumToCreate > 0)
                    {
                        // A single application object is created and reused for every pass. Clear
                        // at the end of each pass readies it for the next one.
                        IBuildingApplication oNewBldgApp = (IBuildingApplication)NewComponent("Welririx.CDR.Building.BuildingApplication", Context.CurrentUser);
                        // An unknown type name stops the handler with a validation message on
                        // APTypeEditBox, while result is still Success.
                        if (ValidateApplicationType(sAppType))
                        {
                            oNewBldgApp.ApplicationType.ApplicationType = sAppType;
                            result = oNewBldgApp.ApplicationType.Load();
                        }
                        else
                        {
                            Page.AddCommand(new CmdSetValidationMsg("APTypeEditBox", "Invalid Application Type"));
                            return result;
                        }

                        // Check sites against child application
                        if (!ValidateAsset(oSourceBldgApp, sAppType, selMethod, siteList))
                        {
                            return result;
                        }

                        


                        // With group creation on, the name must match an existing Building group.
                        // ValidateGroupName puts that group's key into iNewGroupKey, and the key
                        // later decides whether each new application joins the group.
                        if (pageSettings.bCreateAsGroup)
                        {
                            if (!ValidateGroupName(sAppGroupName, out iNewGroupKey))
                            {
                                Page.AddCommand(new CmdSetValidationMsg("ebApGroupName", "Invalid Application Group Name"));
                                return (result);
                            }
                        }

                        if ((result.IsSuccess) && (pageSettings.bCreateAsGroup) && (result.IsSuccess))
                        {
                            // The source itself is linked into the group first. CreateGroup does
                            // not add the link again if it already exists.
                            result = CreateGroup(oSourceBldgApp, sAppGroupName);
                        }

                        // The source's child and parent keys are gathered once, before the loop.
                        // Every pass hands the same two lists to GroupAddParentChildLinks.
                        ArrayList alSourceChildLinkedApps = new ArrayList();
                        foreach (IParentChildRelationship oParentChild in oSourceBldgApp.ChildrenRelationships)
                        {
                            alSourceChildLinkedApps.Add(oParentChild.ChildApplication.BuildingApplicationKey);
                        }

                        ArrayList alSourceParentLinkedApps = new ArrayList();
                        foreach (IParentChildRelationship oParentChild in oSourceBldgApp.ParentRelationships)
                        {
                            alSourceParentLinkedApps.Add(oParentChild.ParentApplication.BuildingApplicationKey);
                        }

                        // iNumToCreate is at least 1 here, so the != test ends after exactly
                        // iNumToCreate passes. Each pass checks result first, so after a failure
                        // the remaining passes do nothing.
                        for (int i = 0; i != iNumToCreate; i++)
                        {
                            if (result.IsSuccess)
                            {
                                // Initiate nested collections in order to add them later.
                                oNewBldgApp.ProcessCollectionsRecursively = true;
                                oNewBldgApp.Application.ProcessCollectionsRecursively = true;
                                if (pageSettings.bApplicationData)
                                {
                                    // Application data can override the System and Source application types.
                                    result = ApplicationData(ref oNewBldgApp, oSourceBldgApp);

                                    // Reset ApplicationType from user input back again.
                                    oNewBldgApp.ApplicationType.ApplicationType = sAppType;
                                    result = oNewBldgApp.ApplicationType.Load();
                                }
                                if (result.IsSuccess)
                                {
                                    // Agency data is added with +=, so its outcome is merged with
                                    // the type reload before it.
                                    result += CreateAgencyApplicationData(oNewBldgApp, oSourceBldgApp, pageSettings.bApplicationData);
                                }

                                if (pageSettings.bApplicants)
                                {
                                    if (result.IsSuccess)
                                    {
                                        // Copying the source's applicants and adding the default
                                        // applicant below do not depend on each other, and both
                                        // can apply to the same application.
                                        oNewBldgApp.Applicants.CopyFrom(oSourceBldgApp.Applicants, false);
                                    }
                                }

                                if (bIsDefaultApplicantSelected)
                                {
                                    // The applicant chosen on the edit page is copied into a new
                                    // component on every pass, so each application gets its own
                                    // Applicant object. The copy takes the type name stored in
                                    // state and is made the responsible account holder under the
                                    // type's RespAccountHolder setting before it is added.
                                    IApplicant oApplicant = (IApplicant)CompList.GetByID(m_Applicant);
                                    IApplicant newApplicant = NewComponent<IApplicant>();
                                    newApplicant.CopyFrom(oApplicant);
                                    newApplicant.BuildingApplication.ApplicationType.ApplicationType = GetStateValue<string>(AppTypeCompListId);
                                    newApplicant.BuildingApplication.ApplicationType.LoadByID();
                                    newApplicant.IsRespAccountHolder = true;
                                    result = CDRUtils.SetRespAccountHolder(oNewBldgApp, newApplicant, (short)applicationType.RespAccountHolder);
                                    if(result.IsSuccess)
                                        result = oNewBldgApp.Applicants.Add(newApplicant);
                                }

                                if (result.IsSuccess)
                                {
                                    // Site handling depends on the mode. EnterPrimarySites takes
                                    // the site picked for pass i and fills its current owners.
                                    // CopyPrimarySite copies the source's sites in full. Any other
                                    // mode copies only associated properties, and only when
                                    // cbAssociated is ticked.
                                    if (selMethod == "EnterPrimarySites")
                                    {
                                        result = AddressData(ref oNewBldgApp, (IAssociatedProperty)siteList[i], oSourceBldgApp);
                                        result += oNewBldgApp.FillPrimarySiteCurrentOwners();
                                    }

                                    else if (selMethod == "CopyPrimarySite")
                                    {
                                        // With the billing license and the cdrAcctID2Acct account
                                        // configuration, a source with no address, parcel or
                                        // property key above 1 ends the handler with
                                        // CopyPrimarySiteEmpty before this pass saves anything.
                                        if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing") && oNewBldgApp.ApplicationType.AccountTypeConfiguration == CDRAccountTypeConfiguration.cdrAcctID2Acct)
                                        {

                                            if (oSourceBldgApp.Address.AddressKey <= 1 &&
                                               oSourceBldgApp.Parcel.ParcelKey <= 1 &&
                                               oSourceBldgApp.Property.PropertyKey <= 1)
                                            {
                                                this.DisplayMessage("CopyPrimarySiteEmpty");
                                                return result;
                                            }
                                        }
                                        result = AddressData(ref oNewBldgApp, oSourceBldgApp, false);
                                    }
                                    else
                                    {
                                        if (pageSettings.bCopySites)
                                        {
                                            result = AddressData(ref oNewBldgApp, oSourceBldgApp,true );
                                        }


                                        // The same billing configuration stops the handler in the
                                        // no-site mode with NonePrimarySiteRequired. This happens
                                        // after the optional copy of associated properties but
                                        // before anything is saved.
                                        if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing") && oNewBldgApp.ApplicationType.AccountTypeConfiguration == CDRAccountTypeConfiguration.cdrAcctID2Acct)
                                        {
                                            this.DisplayMessage("NonePrimarySiteRequired");
                                            return result;
                                        }
                                    }
                                }

                                // do valuations here before the start details to avoide data conflicts in the dbase.
                                if (pageSettings.bValuations && result.IsSuccess)
                                {
                                    // Each source valuation is copied into a new Valuation
                                    // component. The area and the three valuation figures are then
                                    // copied directly.
                                    foreach (IValuation oVal in oSourceBldgApp.Valuations)
                                    {
                                        IValuation oNewVal = (IValuation)NewComponent("Welririx.CDR.Building.Valuation", Context.CurrentUser);
                                        if (oNewVal != null)
                                        {
                                            oNewVal.CopyFrom(oVal, false);
                                            oNewBldgApp.Valuations.Add(oNewVal);
                                        }
                                    }
                                    oNewBldgApp.BuildingArea = oSourceBldgApp.BuildingArea;
                                    oNewBldgApp.DeclaredValuation = oSourceBldgApp.DeclaredValuation;
                                    oNewBldgApp.CalculatedValuation = oSourceBldgApp.CalculatedValuation;
                                    oNewBldgApp.ActualValuation = oSourceBldgApp.ActualValuation;
                                }

                                // Planning conditions are merged into result with +=, so a failure
                                // here stops the type reload and all later steps of the pass.
                                if (pageSettings.bPlanningConditions)
                                {
                                    result += oNewBldgApp.GroupAppPlanningConditions(oSourceBldgApp);
                                }

                                // Reset ApplicationType from user input back again.
                                oNewBldgApp.ApplicationType.ApplicationType = sAppType;
                                if(result.IsSuccess)
                                    result = oNewBldgApp.ApplicationType.Load();

                                if (result.IsSuccess)
                                {
                                    // Start details are copied before the save. bDetails is passed
                                    // in so the helper decides how much to copy.
                                    result += CopyStartDetails<IApplicationDetailTypeCollection>(oNewBldgApp.ApplicationDetails, oSourceBldgApp.ApplicationDetails, pageSettings.bDetails);
                                }

                                oNewBldgApp.Application.Account = 1;
                                if (result.IsSuccess)
                                {
                                    if (pageSettings.bAttachments)
                                    {
                                        result += oNewBldgApp.Application.GroupAddAttachments(oSourceBldgApp.Application);

                                    }

                                    if (pageSettings.bBonds)
                                    {
                                        result += oNewBldgApp.Application.GroupAddBonds(oSourceBldgApp.Application);

                                    }
                                    if (pageSettings.bPlanCopies)
                                    {
                                        result += oNewBldgApp.GroupAddPlanCopies(oSourceBldgApp);
                                    }
                                }

                                if (result.IsSuccess)
                                {
                                    // AddApplication saves the new application. Every later step
                                    // links the saved record or moves it to its next state.
                                    result = oNewBldgApp.AddApplication();

                                }

                                // Full detail values are copied after the save only when the new
                                // type's key equals the source's. OnApTypeChanged disables
                                // cbDetails when the type name differs.
                                if (result.IsSuccess && pageSettings.bDetails &&
                                    oNewBldgApp.ApplicationType.ApplicationTypeKey == oSourceBldgApp.ApplicationType.ApplicationTypeKey)
                                {
                                    result = CopyDetails(oNewBldgApp.ApplicationDetails, oSourceBldgApp.ApplicationDetails);
                                }

                                if (result.IsSuccess)
                                {
                                    // Copies the source's related links. The query finds links
                                    // where the source is Application1, or where it is
                                    // Application2, the two conditions joined by Or.
                                    IApplicationRelatedLinkCollection relatedLinks = (IApplicationRelatedLinkCollection)NewComponent("Welririx.CDR.ApplicationRelatedLinkCollection");
                                    if (relatedLinks != null)
                                    {
                                        DBOperativeCollection app1List = new DBOperativeCollection();
                                        DBOperativeCollection app2List = new DBOperativeCollection();
                                        app1List.Add(new IDOperativeByCommonID("CDR","ApplicationRelatedLink.Application1", ComparisonOperator.EqualsTo, oSourceBldgApp.Application.ApplicationKey));
                                        app2List.Add(new IDOperativeByCommonID("CDR", "ApplicationRelatedLink.Application2", ComparisonOperator.EqualsTo, oSourceBldgApp.Application.ApplicationKey));
                                        app1List.Add(new IDOpNestCollection(app2List, Concatinator.Or , Concatinator.Or)); 
                                        result = relatedLinks.Load(app1List);
                                        // Links are copied only when the load succeeded and
                                        // returned data.
                                        if (result.IsSuccess & !result.IsNoDataFound)
                                        {
                                            foreach (IApplicationRelatedLink relation in relatedLinks)
                                            {
                                                IApplicationRelatedLink newRlink = (IApplicationRelatedLink)NewComponent("Welririx.CDR.ApplicationRelatedLink");
                                                if (newRlink != null)
                                                {
                                                    // The new application always becomes Application1,
                                                    // and Application2 is whichever end of the old link
                                                    // was not the source. Example: a link (source 500,
                                                    // planning 812) and a link (812, 500) both become
                                                    // (new, 812).
                                                    newRlink.Application1.ApplicationKey = oNewBldgApp.Application.ApplicationKey;
                                                    if (relation.Application1.ApplicationKey == oSourceBldgApp.Application.ApplicationKey)
                                                    {
                                                        newRlink.Application2.ApplicationKey = relation.Application2.ApplicationKey;
                                                    }
                                                    else
                                                    {
                                                        newRlink.Application2.ApplicationKey = relation.Application1.ApplicationKey;
                                                    }
                                                    // A link is recreated only when the product family
                                                    // of the other application has its checkbox ticked.
                                                    // Links to any other family are not copied.
                                                    switch (newRlink.Application2.CDRProductFamily)
                                                    {
                                                        case CDRProductFamily.cdrPlanning:
                                                            if (pageSettings.bPlanning)
                                                            {
                                                                result += newRlink.AddLink();
                                                            }
                                                            break;
                                                        case CDRProductFamily.cdrEnforcement:
                                                            if (pageSettings.bCase)
                                                            {
                                                                result += newRlink.AddLink();
                                                            }
                                                            break;
                                                        case CDRProductFamily.cdrProject:
                                                            if (pageSettings.bProject)
                                                            {
                                                                result += newRlink.AddLink();
                                                            }
                                                            break;
                                                        case CDRProductFamily.cdrLicense:
                                                            if (pageSettings.bLicense)
                                                            {
                                                                result += newRlink.AddLink();
                                                            }
                                                            break;
                                                        case CDRProductFamily.cdrUse:
                                                            if (pageSettings.bUse)
                                                            {
                                                                result += newRlink.AddLink();
                                                            }
                                                            break;
                                                        case CDRProductFamily.cdrTradeLicense:
                                                            if (pageSettings.bTradeLicense)
                                                            {
                                                                result += newRlink.AddLink();
                                                            }
                                                            break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                if (pageSettings.bLinkToSource && result.IsSuccess)
                                {
                                    // Links the source as the parent of the new application, with
                                    // the capacity taken from ebCapacity.
                                    result = CopyBuildingLink(ref oNewBldgApp, oSourceBldgApp);
                                }

                                // If checked: create parent-child and parent-parent links.
                                if (pageSettings.bParentChild && result.IsSuccess)
                                {
                                    // The parent and child lists gathered before the loop are used
                                    // here, so every new application receives the source's parents
                                    // and children.
                                    result = oNewBldgApp.GroupAddParentChildLinks(alSourceParentLinkedApps, alSourceChildLinkedApps);

                                }

                                // iNewGroupKey above 1 means ValidateGroupName found the group
                                // before the loop.
                                if (result.IsSuccess && pageSettings.bCreateAsGroup && iNewGroupKey > 1)
                                {
                                    result = CreateGroup(oNewBldgApp, sAppGroupName);
                                }

                                if (result.IsSuccess == true)
                                {
                                    // ProcessNextState runs only after every save and link step
                                    // has succeeded.
                                    result = oNewBldgApp.ProcessNextState();
                                }

                                // Create an array for the app keys created so we can navigate to that application instead of
                                // just the application that is the source of the group add
                                if (result.IsSuccess)
                                {
                                    // The key is recorded before Clear wipes the component for the
                                    // next pass.
                                    CreatedKeys.Add(oNewBldgApp.BuildingApplicationKey);
                                    result = oNewBldgApp.Clear();
                                    if (result.IsSuccess)
                                    {
                                        result += oNewBldgApp.ClearAgencyChildren();
                                    }
                                }
                            }
                        }

                        // The success message and CloseView run only when every pass succeeded.
                        // CloseView receives Building followed by the new keys.
                        if (result.IsSuccess)
                        {
                            this.OpenMessageBox("Successfully created " + iNumToCreate.ToString() + " " + sAppType + " application(s).");
                            result += this.CloseView(CreatedKeys.ToArray());
                        }
                    }
                }
            }

            // User errors from the steps above are handled here. The early returns inside the loop
            // leave before reaching this line.
            result = this.HandleUserErrors(result);

            // With the billing license, the contractor component and the default-applicant flag
            // are reset, so the next create goes through the applicant check again.
            if (HasCDRBillingLicense)
            {
                var contractor = CompList.GetById<ICommonApplicant>(m_Applicant);
                contractor.Clear();

                bIsDefaultApplicantSelected = false;
            }

            return (result);
        }

        /// <summary>
        /// Makes the source the parent and the new application the child of a new relationship. The
        /// capacity code is read from ebCapacity and loaded before the relationship is added. It is
        /// reached only after AddApplication has succeeded for this pass.
        /// </summary>
        private Result CopyBuildingLink(ref IBuildingApplication NewApp, IBuildingApplication SourceApp)
        {
            Result result = Result.Success;
            IParentChildRelationship relationShip = (IParentChildRelationship)NewComponent("Welririx.CDR.Building.ParentChildRelationship");
            if (relationShip != null)
            {
                relationShip.ParentApplication.BuildingApplicationKey = SourceApp.BuildingApplicationKey;
                relationShip.ChildApplication.BuildingApplicationKey = NewApp.BuildingApplicationKey;
                relationShip.Capacity.Code = (string)GetControlValue("ebCapacity");
                relationShip.Capacity.Load();
                result = relationShip.AddParentChildRelationship();
            }
            return (result);
        }

        /// <summary>
        /// Looks the group up again by name and links the given application to it. Nothing is added
        /// when the name does not resolve or the link already exists, and in both cases the result
        /// stays Success.
        /// </summary>
        private Result CreateGroup(IBuildingApplication NewApp, string sGroupName)
        {
            Result result = Result.Success;
            int iUniqueKey = 1;
            if (ValidateGroupName(sGroupName, out iUniqueKey))
            {
                IApplicationGroupLink oAppLink = (IApplicationGroupLink)NewComponent("Welririx.CDR.ApplicationGroupLink", Context.CurrentUser);
                if (oAppLink != null)
                {
                    oAppLink.Application.ApplicationKey = NewApp.Application.ApplicationKey;
                    oAppLink.ApplicationGroup.ApplicationGroupKey = iUniqueKey;
                    bool bDuplicate = oAppLink.CheckForDuplicate();
                    if (!bDuplicate)
                    {
                        result += oAppLink.AddApplicationGroupLink();
                    }
                }
            }
            return (result);
        }

        /// <summary>
        /// Opens the group picker, filled in with the typed group name. A name made of a single
        /// space is sent as empty.
        /// </summary>
        public Result OnGroupNamePopup()
        {
            Result result = Result.Success;
            string sTmpVal = "";
            if (sTmpVal != null)
            {
                sTmpVal = GetControlValue("ebApGroupName").ToString();
                if (sTmpVal.CompareTo(" ") == 0)
                    sTmpVal = "";
            }
            result = this.CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet", new EventDelegate(this.OnGroupNamePopupClose)
            , new object[] { true, CDRProductFamily.Building, sTmpVal });
            return (result);
        }

        /// <summary>
        /// Handles the group picker's return. For each selected row it saves the group key under
        /// ApGroupKey, only when the key is above 1, and copies the group name into ebApGroupName.
        /// Cells with no column ID are skipped, and int.Parse throws on a key cell that is not
        /// numeric.
        /// </summary>
        public Result OnGroupNamePopupClose(params object[] val)
        {
            Result result = Result.Success;

            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState oState = val[0] as GridState;

                if (oState != null && oState.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow row in oState.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            if (cell.Column.ID != null)
                            {
                                if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                                {
                                    int iAppGroupKey = int.Parse(cell.Value.ToString());
                                    if (iAppGroupKey > 1)
                                    {
                                        this.SaveStateValue("ApGroupKey", iAppGroupKey);
                                    }
                                }

                                else if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
                                {
                                    this.SetControlValue("ebApGroupName", cell.Value.ToString());
                                }
                            }
                        }
                    }
                }
            }

            return (result);
        }

        /// <summary>
        /// Sets up ebNumberToCreate and the uccAddressParcel view for the dropdown mode.
        /// EnterPrimarySites shows the number of picked sites, or a blank box for 0, makes the box
        /// not required and disabled, and shows the editable site grid. CopyPrimarySite and all
        /// other modes make the box required and enabled, and show a read-only site view or a blank
        /// view.
        /// </summary>
        public Result OnSelectSiteRule()
        {
            Result result = Result.Success;
            string selMethod = (string)this.GetControlValue("ddbSite");
            if (selMethod == "EnterPrimarySites")
            {
                if (PropertiesCount == 0)
                {
                    result = SetControlValue(GetDecoratedName("ebNumberToCreate"), "");
                }
                else
                {
                    result = SetControlValue(GetDecoratedName("ebNumberToCreate"), PropertiesCount.ToString());
                }
                result += Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("ebNumberToCreate"), "Required", "false"));
                result += Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("ebNumberToCreate"), "enabled", false));
                CmdSwapView dontCare;
                result += this.SwapView("uccAddressParcel", this.PagePath + "/BldgBulkAddAddressParcel.ascx", out dontCare);
            }
            else if (selMethod == "CopyPrimarySite")
            {
                result += Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("ebNumberToCreate"), "Required", "true"));
                result += Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("ebNumberToCreate"), "enabled", true));
                result += this.SwapView("uccAddressParcel", this.PagePath + "/BldgBulkAddAddressParcelReadOnly.ascx");
            }
            else
            {
                result += Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("ebNumberToCreate"), "Required", "true"));
                result += Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("ebNumberToCreate"), "enabled", true));
                result += this.SwapView("uccAddressParcel", this.PagePath + "/BldgApplicationBlank.ascx");
            }
            return (result);
        }

        /// <summary>
        /// Removes the grid's deleted keys from NewSiteProperties, sets PropertiesCount and the
        /// count box again, and refreshes the grid. When the collection or the grid state is
        /// missing, a message opens instead, but the refresh still runs and its result is returned.
        /// </summary>
        public Result OnSitePropDelete()
        {
            Result result = Result.Success;
            IAssociatedPropertyCollection siteProps = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
            // get the keys to remove
            if (siteProps != null)
            {
                GridState gspAddressProperties = (GridState)this.GetControlValueContaining("grAddressProperties");
                if (gspAddressProperties != null)
                {
                    foreach (int key in gspAddressProperties.DeletedKeys)
                    {
                        siteProps.RemoveByKey(key);
                    }
                    PropertiesCount = siteProps.Count;
                    this.SetControlValue(GetDecoratedName("ebNumberToCreate"), this.PropertiesCount);
                }
                else
                {
                    this.OpenMessageBox("Could not get GridState.");
                }
            }
            else
            {
                this.OpenMessageBox("Could not get associated properties collection from CompList.");
            }
            result = RefreshAddressPropGrid();

            return (result);
        }

        /// <summary>
        /// Sitepropadd
        /// </summary>
        public Result OnSitePropAdd()
        {
            // The picked property comes back through OnSitePopupClosed.
            Result result = Result.Success;
            result = this.CallChildApplet("Welririx.CDR.Building.BldgAssociatedPropertySelectApplet", new EventDelegate(this.OnSitePopupClosed)
            , new object[] { true });
            return (result);
        }

        /// <summary>
        /// Callback for the duplicate-site message box. It adds the property saved under
        /// DuplicateProperty only when obj[0] is the string Ok, then sets the count again and
        /// refreshes the grid. Any other answer leaves the list unchanged.
        /// </summary>
        public Result AddDuplicateProp(params object[] obj)
        {
            Result result = Result.Success;
            string msgBoxResult = (string)obj[0];
            if (msgBoxResult == "Ok")
            {
                IAssociatedPropertyCollection siteProps = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
                if (siteProps != null)
                {
                    result = siteProps.Add((IAssociatedProperty)this.GetStateValue("DuplicateProperty"));
                    PropertiesCount = siteProps.Count;
                    this.SetControlValue(GetDecoratedName("ebNumberToCreate"), PropertiesCount);
                    result += RefreshAddressPropGrid();
                }
            }

            return (result);
        }

        /// <summary>
        /// Accepts a property only when the key that matches its type is above 1. A new site is
        /// added straight away. A duplicate, as found by isPropADuplicate, is held in state while
        /// the user is asked, and AddDuplicateProp finishes the add. In both cases the count and
        /// the grid are refreshed before any answer arrives.
        /// </summary>
        public Result OnSitePopupClosed(params object[] obj)
        {
            Result result = Result.Success;
            if (obj.Length > 0)
            {
                IAssociatedProperty oProp = (IAssociatedProperty)obj[0];
                if (oProp != null)
                {
                    //Need to prevent commap component to load the data.
                    oProp.AutoLoad = false;
                    // Every property that arrives uses up a NextKey value, including ones that are
                    // rejected below, so keys stay unique within the run even after deletes.
                    oProp.AssociatedPropertyKey = NextKey;
                    var props = CompList.GetById<IAssociatedPropertyCollection>(m_NEWPROPS);
                    if ((oProp.Type == ApplicationSiteOption.cdrAsscAddress && oProp.Address.AddressKey > 1) ||
                        (oProp.Type == ApplicationSiteOption.cdrAsscAsset && oProp.Asset.AssetKey > 1) ||
                        (oProp.Type == ApplicationSiteOption.cdrAsscParcel && oProp.Parcel.ParcelKey > 1) ||
                        (oProp.Type == ApplicationSiteOption.cdrAsscPropInfo && oProp.Property.PropertyKey > 1))
                    {
                        // isPropADuplicate returns NoDataFound when there is no match, so this
                        // branch is the case where the site is new.
                        if (isPropADuplicate(oProp, props).IsNoDataFound)
                        {
                            props.Add(oProp);
                        }
                        else
                        {

                            // The duplicate is kept in state because the answer arrives later, in
                            // the AddDuplicateProp callback.
                            this.SaveStateValue("DuplicateProperty", oProp);
                            result = this.OpenMessageBox(this.LoadLocalString("DuplicateSiteContinue"), CmdShowMessageBox.MessageBoxType.YesNo
                                , new EventDelegate(AddDuplicateProp), CmdShowMessageBox.MessageBoxButton.Yes, CmdShowMessageBox.MessageBoxButton.No);
                        }
                        PropertiesCount = props.Count;
                        this.SetControlValue(GetDecoratedName("ebNumberToCreate"), PropertiesCount);

                        result = RefreshAddressPropGrid();
                    }
                }
            }
            return result;
        }

        public Result OnClose()
        {
            Result result = Result.Success;

            // Close the browser window by passing "true", send null data.
            result = this.CloseView(true, null);

            return (result);
        }

        /// <summary>
        /// A match search: it returns Success when siteProps already holds a property of the same
        /// type with the same key, and NoDataFound otherwise, including for an empty collection.
        /// Asset entries must also share the floor, the room and all four linear values after
        /// rounding to 4 decimals. For example, 10.00004 and 10.00001 both round to 10.0000 and
        /// match, while 10.0001 and 10.0002 do not.
        /// </summary>
        public Result isPropADuplicate(IAssociatedProperty oProp, IAssociatedPropertyCollection siteProps)
        {
            foreach (IAssociatedProperty prop in siteProps)
            {
                if (prop.Type == oProp.Type)
                {
                    switch (oProp.Type)
                    {
                        case ApplicationSiteOption.cdrAsscAddress:
                            if (oProp.Address.AddressKey == prop.Address.AddressKey)
                            {
                                return Result.Success;
                            }
                            break;
                        case ApplicationSiteOption.cdrAsscParcel:
                            if (oProp.Parcel.ParcelKey == prop.Parcel.ParcelKey)
                            {
                                return Result.Success;
                            }
                            break;
                        case ApplicationSiteOption.cdrAsscPropInfo:
                            if (oProp.Property.PropertyKey == prop.Property.PropertyKey)
                            {
                                return Result.Success;
                            }
                            break;
                        case ApplicationSiteOption.cdrAsscAsset:
                            if (oProp.Asset.AssetKey == prop.Asset.AssetKey &&
                                oProp.BuildingFloor.FloorDetailKey == prop.BuildingFloor.FloorDetailKey &&
                                oProp.BuildingRoom.RoomDetailKey == prop.BuildingRoom.RoomDetailKey &&
                                Math.Round(oProp.LinearFromFeet, 4) == Math.Round(prop.LinearFromFeet, 4) &&
                                Math.Round(oProp.LinearFromMeters, 4) == Math.Round(prop.LinearFromMeters, 4) &&
                                Math.Round(oProp.LinearToFeet, 4) == Math.Round(prop.LinearToFeet, 4) &&
                                Math.Round(oProp.LinearToMeters, 4) == Math.Round(prop.LinearToMeters, 4))
                            {
                                return Result.Success;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return Result.NoDataFound;
        }

        /// <summary>
        /// Returns NoDataFound when no grAddressProperties grid state is found, and Success after
        /// the grid has been refreshed.
        /// </summary>
        public Result RefreshAddressPropGrid()
        {
            Result result = Result.NoDataFound;
            object val = this.GetControlValueContaining("grAddressProperties");
            if (val is GridState)
            {
                ((GridState)val).Refresh(true);
                result = Result.Success;
            }
            return (result);
        }

        public Result APTypePopupSearch()
        {
            Result result = Result.Success;

            // The picked type comes back through APTypePopupClosed.
            result = this.CallChildApplet("Welririx.CDR.Building.BldgApplTypePopupApplet", new EventDelegate(this.APTypePopupClosed)
                             , new object[] { true });
            return (result);
        }

        /// <summary>
        /// Writes the picked key as the type name on the CompList type component, then applies the
        /// detail rule through OnApTypeChanged. Any exception, such as one from a missing
        /// component, becomes an error Result with code -1 instead of escaping.
        /// </summary>
        public Result APTypePopupClosed(params object[] val)
        {
            Result result = Result.Success;

            try
            {
                if (val != null && val.Length > 0 && val[0] is GridState)
                {
                    GridState gsApplType = val[0] as GridState;
                    var applTypeComp = CompList.GetById<ICommonApplicationType>(AppTypeCompCompListId);
                    applTypeComp.ApplicationType = Converter.CastToString(gsApplType.SelectedKey);
                    result = OnApTypeChanged();
                }
            }
            catch (Exception ex)
            {
                result = new Result(-1, ResultSeverity.Error, ex);
            }

            return (result);
        }

        /// <summary>
        /// Loads the type by name. When it loads and differs from SourceAppType, the name is saved
        /// to state and cbDetails is unticked and disabled. Otherwise cbDetails is enabled. This
        /// matches OnCreateApplicationGroup, which copies full details only when the type key
        /// matches the source's.
        /// </summary>
        public Result OnApTypeChanged()
        {
            Result result = Result.Success;

            var oApType = CompList.GetById<ICommonApplicationType>(AppTypeCompCompListId);
            if (oApType != null)
            {
                result = oApType.LoadByID();
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    if (oApType.ApplicationType != (string)GetStateValue("SourceAppType"))
                    {
                        SaveStateValue(AppTypeCompListId, oApType.ApplicationType);
                        result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("cbDetails"), "checked", false));
                        result = EnableControl("cbDetails", false);
                    }
                    else
                    {
                        result = EnableControl("cbDetails", true);
                    }
                }
                else
                {
                    result = EnableControl("cbDetails", true);
                }
            }

            return result;
        }

        /// <summary>
        /// Tells the contact child applet whether the applicant needs license fields. IsLicensed is
        /// true only for ContractorAndOwner, and nothing is sent when the child applet or the
        /// applicant is missing.
        /// </summary>
        public Result OnSelectApplicantType()
        {
            Result result = Result.Success;
            bool isLicensed = false;

            IApplicant oApplicant = (IApplicant)CompList.GetByID(m_Applicant);
            var contact = FindChild("Welririx.Resources.ContactControlApplet");
            if (contact != null && oApplicant != null)
            {
                if (oApplicant.ApplicantType == BuildingApplicantType.ContractorAndOwner)
                {
                    isLicensed = true;
                }
                this.SetDelegateProperty(contact, "IsLicensed", isLicensed);
            }

            return (result);
        }

        /// <summary>
        /// Maps a checkbox ID to its PageValues flag. Unknown IDs are ignored, and so is a null
        /// GroupAddSettings. Some names differ from their flags: cbAssociated sets bCopySites and
        /// cbCreateLink sets bLinkToSource.
        /// </summary>
        private void SetCheckBoxValue(string srcId, bool bChecked)
        {

            PageValues pageSettings = this.GroupAddSettings;
            if (pageSettings != null)
            {
                switch (srcId)
                {
                    case ("cbCreateAsGroup"):
                        pageSettings.bCreateAsGroup = bChecked;
                        break;
                    case ("cbCreateLink"):
                        pageSettings.bLinkToSource = bChecked;
                        break;
                    case ("cbApData"):
                        pageSettings.bApplicationData = bChecked;
                        break;
                    case ("cbApplicants"):
                        pageSettings.bApplicants = bChecked;
                        break;
                    case ("cbAttachments"):
                        pageSettings.bAttachments = bChecked;
                        break;
                    case ("cbBonds"):
                        pageSettings.bBonds = bChecked;
                        break;
                    case ("cbDetails"):
                        pageSettings.bDetails = bChecked;
                        break;
                    case ("cbPlanCond"):
                        pageSettings.bPlanningConditions = bChecked;
                        break;
                    case ("cbParentChild"):
                        pageSettings.bParentChild = bChecked;
                        break;
                    case ("cbPlanning"):
                        pageSettings.bPlanning = bChecked;
                        break;
                    case ("cbProject"):
                        pageSettings.bProject = bChecked;
                        break;
                    case ("cbCase"):
                        pageSettings.bCase = bChecked;
                        break;
                    case ("cbValuations"):
                        pageSettings.bValuations = bChecked;
                        break;
                    case ("cbPlanCopies"):
                        pageSettings.bPlanCopies = bChecked;
                        break;
                    case ("cbAssociated"):
                        pageSettings.bCopySites = bChecked;
                        break;
                    case ("cbLicense"):
                        pageSettings.bLicense = bChecked;
                        break;
                    case ("cbUse"):
                        pageSettings.bUse = bChecked;
                        break;
                    case ("cbTradeLicense"):
                        pageSettings.bTradeLicense = bChecked;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Event for any ticked checkbox, where the source control's ID selects the flag. Ticking
        /// cbCreateLink also enables the capacity box that CopyBuildingLink reads.
        /// </summary>
        public Result OnSelectCheckBox()
        {
            Result result = Result.Success;
            SetCheckBoxValue(this.VContext.SourceID, true);

            if (this.VContext.SourceID == "cbCreateLink")
            {
                result += Page.AddCommand(new CmdSetControlAttribute("ebCapacity", "enabled", true));
            }
            return (result);
        }

        /// <summary>
        /// Counterpart of OnSelectCheckBox. Unticking cbCreateLink disables and empties ebCapacity,
        /// so no capacity is left over from earlier input.
        /// </summary>
        public Result OnDeSelectCheckBox()
        {
            Result result = Result.Success;
            SetCheckBoxValue(this.VContext.SourceID, false);

            if (this.VContext.SourceID == "cbCreateLink")
            {
                result += Page.AddCommand(new CmdSetControlAttribute("ebCapacity", "enabled", false));
                SetControlValue("ebCapacity", "");
            }
            return (result);
        }

        /// <summary>
        /// Shows a localized message by its ID. Nothing is shown when ServerApplication.Strings is
        /// null, or when the lookup fails or returns no text. The lookup's result is returned.
        /// </summary>
        private Result DisplayMessage(string sMsgID)
        {
            Result result = Result.Success;
            string sMessage = null;
            if (ServerApplication.Strings != null)
            {
                result = this.LoadLocalString(ref sMessage, sMsgID);
            }
            if (result.IsSuccess && sMessage != null && sMessage.Length > 0)
            {
                this.OpenMessageBox(sMessage);
            }

            return (result);
        }

        /// <summary>
        /// Copies the location and the sites from the source. bCopySites comes from the page
        /// options. bAssociatedPropertiesOnly is false for CopyPrimarySite and true for the no-site
        /// mode.
        /// </summary>
        private Result AddressData(ref IBuildingApplication NewApp, IBuildingApplication SourceApp, bool bAssociatedPropertiesOnly)
        {
            Result result = Result.Success;
            PageValues pageSettings = this.GroupAddSettings;

            NewApp.Location = SourceApp.Location;
            result = SourceApp.CopySites(NewApp, pageSettings.bCopySites,bAssociatedPropertiesOnly);

            return (result);
        }

        /// <summary>
        /// Gives the new application one picked site. The source's address, property, parcel and
        /// asset keys are first set to 1, its floor and room cleared and its linear values zeroed.
        /// The site that matches siteProp.Type is then set on NewApp, and CopySites runs from the
        /// source. The source object is changed in memory, so later passes and later steps see it
        /// without its primary site.
        /// </summary>
        private Result AddressData(ref IBuildingApplication NewApp, IAssociatedProperty siteProp, IBuildingApplication oSourceApp)
        {
            Result result = Result.Success;
            PageValues pageSettings = this.GroupAddSettings;
            oSourceApp.Address.AddressKey = 1;
            oSourceApp.Property.PropertyKey = 1;
            oSourceApp.Parcel.ParcelKey = 1;
            oSourceApp.Asset.AssetKey = 1;
            oSourceApp.BuildingFloor.Clear();
            oSourceApp.BuildingRoom.Clear();
            oSourceApp.LinearFromFeet = 0;
            oSourceApp.LinearFromMeters = 0;
            oSourceApp.LinearToFeet = 0;
            oSourceApp.LinearToMeters = 0;

            switch (siteProp.Type)
            {
                case ApplicationSiteOption.cdrAsscAddress:
                    NewApp.Address.AddressKey = siteProp.Address.AddressKey;
                    break;
                case ApplicationSiteOption.cdrAsscPropInfo:
                    NewApp.Property.PropertyKey = siteProp.Property.PropertyKey;
                    break;
                case ApplicationSiteOption.cdrAsscParcel:
                    NewApp.Parcel.ParcelKey = siteProp.Parcel.ParcelKey;
                    break;
                case ApplicationSiteOption.cdrAsscAsset:
                    NewApp.Asset.AssetKey = siteProp.Asset.AssetKey;
                    NewApp.BuildingFloor.FloorDetailKey = siteProp.BuildingFloor.FloorDetailKey;
                    NewApp.BuildingRoom.RoomDetailKey = siteProp.BuildingRoom.RoomDetailKey;
                    NewApp.LinearFromFeet = siteProp.LinearFromFeet;
                    NewApp.LinearFromMeters = siteProp.LinearFromMeters;
                    NewApp.LinearToFeet = siteProp.LinearToFeet;
                    NewApp.LinearToMeters = siteProp.LinearToMeters;
                    break;
                default:
                    break;
            }
            NewApp.Location = oSourceApp.Location;
            result = oSourceApp.CopySites(NewApp, pageSettings.bCopySites);
            return (result);
        }

        /// <summary>
        /// Copies the general fields, but copies the work type and occupancy type only where the
        /// filter-code rules allow them for the new type. The work type must be non-blank and pass
        /// the new type's work-type filter.
        /// </summary>
        private Result ApplicationData(ref IBuildingApplication NewApp, IBuildingApplication SourceApp)
        {
            Result result = Result.Success;
            NewApp.NumberOfPages = SourceApp.NumberOfPages;
            NewApp.NumberOfPlans = SourceApp.NumberOfPlans;
            NewApp.ApplicationName = SourceApp.ApplicationName;
            NewApp.BuildingArea = SourceApp.BuildingArea;
            NewApp.Priority.Code = SourceApp.Priority.Code;
            if (SourceApp.WorkType.Code.Trim() != "" &&
                CDRUtils.ValidateFilterCode(CDRProductFamily.Building,
                                            CDRFilterCodeGroupType.cdrFilterTypeWorkType,
                                            NewApp.ApplicationType.ApplicationType,
                                            SourceApp.WorkType.Code,
                                            this.CurrentUser))
            {
                NewApp.WorkType.Code = SourceApp.WorkType.Code;
            }

            // The occupancy check depends on what is set. With both a work type and a type name,
            // all three are checked together. With a work type but a blank type name, the work
            // type to occupancy filter is used. With no work type, the type to occupancy filter is
            // used.
            if (SourceApp.OccupancyType.Code.Trim() != "")
            {
                if (NewApp.WorkType.Code.Trim() != "")
                {
                    if (NewApp.ApplicationType.ApplicationType.Trim() != "")
                    {
                        if (CDRUtils.ValidateAppTypeWorkTypeOccTypeFilterCode(CDRProductFamily.Building,
                                                                              NewApp.ApplicationType.ApplicationType,
                                                                              NewApp.WorkType.Code,
                                                                              SourceApp.OccupancyType.Code,
                                                                              this.CurrentUser))
                        {
                            NewApp.OccupancyType.Code = SourceApp.OccupancyType.Code;
                        }
                    }
                    else if (CDRUtils.ValidateFilterCode(CDRProductFamily.Building,
                                                         CDRFilterCodeGroupType.cdrFilterTypeWorkTypeToOccType,
                                                         NewApp.WorkType.Code,
                                                         SourceApp.OccupancyType.Code,
                                                         this.CurrentUser))
                    {
                        NewApp.OccupancyType.Code = SourceApp.OccupancyType.Code;
                    }

                }
                else if (CDRUtils.ValidateFilterCode(CDRProductFamily.Building,
                                                     CDRFilterCodeGroupType.cdrFilterTypeAppTypeToOccType,
                                                     NewApp.ApplicationType.ApplicationType,
                                                     SourceApp.OccupancyType.Code,
                                                     this.CurrentUser))
                {
                    NewApp.OccupancyType.Code = SourceApp.OccupancyType.Code;
                }

            }
            NewApp.Comments = SourceApp.Comments;

            return (result);

        }

        /// <summary>
        /// Returns true only when a type with this name loads with data. A load failure, no data,
        /// or a failed component creation all give false.
        /// </summary>
        private bool ValidateApplicationType(string sAppType)
        {
            Result result = Result.Success;
            bool bReturns = false;
            IApplicationType oAppType = (IApplicationType)NewComponent("Welririx.CDR.Building.ApplicationType", CurrentUser);
            if (oAppType != null)
            {
                oAppType.ApplicationType = sAppType;
                result = oAppType.Load();
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    bReturns = true;
                }
                else
                {
                    bReturns = false;
                }
            }

            return (bReturns);
        }

        /// <summary>
        /// Looks up a Building-family group by name. It returns false only when the load reports no
        /// data, and otherwise returns true with the group's key. The key is 0 whenever the result
        /// is false.
        /// </summary>
        private bool ValidateGroupName(string sGroupName, out int iAppGroupKey)
        {
            Result result = Result.Success;
            bool bReturns = false;
            IApplicationGroup iAppGroup = (IApplicationGroup)NewComponent("Welririx.CDR.ApplicationGroup", Context.CurrentUser);
            iAppGroupKey = 0;
            if (iAppGroup != null)
            {
                iAppGroup.ApplicationGroupName = sGroupName;
                iAppGroup.CDRProductFamily = CDRProductFamily.Building;
                result = iAppGroup.Load();
                if (result.IsNoDataFound)
                {
                    bReturns = false;
                }
                else
                {
                    iAppGroupKey = iAppGroup.ApplicationGroupKey;
                    bReturns = true;
                }
            }
            return (bReturns);
        }

        /// <summary>
        /// on selecting from mapdrawer
        /// </summary>
        public Result OnGroupSelectFromMapDrawer(ComponentList complist)
        {
            Result result = Result.Success;
            // Each map component becomes a new AssociatedProperty of the matching type (address,
            // parcel, property information or asset) and is passed through OnSitePopupClosed,
            // which applies the key and duplicate checks. The dropdown is switched to
            // EnterPrimarySites first when needed, so the picked sites set the count.
            IDictionaryEnumerator values = (IDictionaryEnumerator)complist.GetEnumerator();
            if (values != null)
            {
                while (values.MoveNext())
                {
                    object[] obj = new object[1];
                    IComponent component = values.Value as IComponent;
                    IAssociatedProperty siteProp = this.NewComponent<IAssociatedProperty>();
                    if (component != null)
                    {
                        if (component is Welririx.Property.IAddress)
                        {
                            siteProp.Address.AddressKey = ((Welririx.Property.IAddress)component).AddressKey;
                            siteProp.Type = ApplicationSiteOption.cdrAsscAddress;
                        }
                        else if (component is Welririx.Property.IParcel)
                        {
                            siteProp.Parcel.ParcelKey = ((Welririx.Property.IParcel)component).ParcelKey;
                            siteProp.Type = ApplicationSiteOption.cdrAsscParcel;

                        }
                        else if (component is Welririx.Property.IPropertyInformation)
                        {
                            siteProp.Property.PropertyKey = ((Welririx.Property.IPropertyInformation)component).PropertyKey;
                            siteProp.Type = ApplicationSiteOption.cdrAsscPropInfo;
                        }
                        else if (component is Welririx.AssetManagement.IBaseAsset)
                        {
                            siteProp.Asset.AssetKey = ((Welririx.AssetManagement.IBaseAsset)component).AssetKey;
                            siteProp.Type = ApplicationSiteOption.cdrAsscAsset;
                        }

                        obj[0] = siteProp;

                        if (complist.Count > 0)
                        {
                            string selMethod = this.GetControlValContaining<string>(GetDecoratedName("ddbSite"));
                            if (selMethod != "EnterPrimarySites")
                            {
                                result += this.SetControlValue(GetDecoratedName("ddbSite"), "EnterPrimarySites");
                                result += OnSelectSiteRule();
                            }
                        }

                        OnSitePopupClosed(obj);
                    }
                    else
                    {
                        this.OpenMessageBox("Unable to get Component from the CompList.");
                    }
                }
            }

            return (result);
        }

        /// <summary>
        /// on removing button from the map drawer
        /// </summary>
        public Result OnGroupRemoveFromMapDrawer(ComponentList complist)
        {
            Result result = Result.Success;
            // For each map component, picked sites of the same type and key are gathered into
            // toDeleteSiteProps and removed only after the scan, so the foreach over siteProps
            // does not see its own collection change. The grid is refreshed after each component.
            IAssociatedPropertyCollection siteProps = (IAssociatedPropertyCollection)CompList.GetByID(m_NEWPROPS);
            IDictionaryEnumerator values = (IDictionaryEnumerator)complist.GetEnumerator();
            IAssociatedPropertyCollection toDeleteSiteProps = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.Building.AssociatedPropertyCollection");
            if (values != null)
            {
                while (values.MoveNext())
                {
                    IComponent component = values.Value as IComponent;
                    if (component != null)
                    {
                        foreach (IAssociatedProperty prop in siteProps)
                        {
                            switch (prop.Type)
                            {
                                case ApplicationSiteOption.cdrAsscAddress:
                                    if (component is Welririx.Property.IAddress && prop.Address.AddressKey == ((Welririx.Property.IAddress)component).AddressKey)
                                    {
                                        toDeleteSiteProps.Add(prop);
                                    }
                                    break;
                                case ApplicationSiteOption.cdrAsscParcel:
                                    if (component is Welririx.Property.IParcel && prop.Parcel.ParcelKey == ((Welririx.Property.IParcel)component).ParcelKey)
                                    {
                                        toDeleteSiteProps.Add(prop);
                                    }
                                    break;
                                case ApplicationSiteOption.cdrAsscPropInfo:
                                    if (component is Welririx.Property.IPropertyInformation && prop.Property.PropertyKey == ((Welririx.Property.IPropertyInformation)component).PropertyKey)
                                    {
                                        toDeleteSiteProps.Add(prop);
                                    }
                                    break;
                                case ApplicationSiteOption.cdrAsscAsset:
                                    if (component is Welririx.AssetManagement.IBaseAsset && prop.Asset.AssetKey == ((Welririx.AssetManagement.IBaseAsset)component).AssetKey)
                                    {
                                        toDeleteSiteProps.Add(prop);
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        this.OpenMessageBox("Unable to get BuildingApplication from the CompList.");
                    }
                    foreach (IAssociatedProperty prop in toDeleteSiteProps)
                    {
                        siteProps.Remove(prop);
                    }
                    result = RefreshAddressPropGrid();
                }
            }
            return (result);
        }

        /// <summary>
        /// Chooses an account for a new application. When applicants are copied or a default
        /// applicant was chosen, the source's account is reused if its identity key is above 1, and
        /// otherwise CreateLocationAccount supplies the key. Without either, owners of the new
        /// application's site are added as Contractor applicants first. Only a key above 1 is
        /// written to the application.
        /// </summary>
        private Result SetAccount(IBuildingApplication oNewBldgApp, IBuildingApplication oSourceBldgApp)
        {
            Result result = Result.Success;
            int iAccountKey = 1;
            PageValues pageSettings = this.GroupAddSettings;

            if (pageSettings.bApplicants || bIsDefaultApplicantSelected)
            {
                Welririx.Billing.IAccount oAccount = (Welririx.Billing.IAccount)ServerApplication.NewComponent("Welririx.Billing.Account", (IComponent)null, CurrentUser.UserInfo);
                oAccount.AccountKey = oSourceBldgApp.Application.Account;
                result += oAccount.LoadByKey();
                if (result.IsSuccess)
                {
                    if (oAccount.Identity.IdentityKey > 1)
                    {
                        iAccountKey = oAccount.AccountKey;
                    }
                    else
                    {
                        result += CreateLocationAccount(oNewBldgApp, out iAccountKey);
                    }
                }
            }
            else
            {
                ArrayList alContacts;
                int nPrimaryOwner = 0;
                result += GetContactList(oNewBldgApp, out alContacts, out nPrimaryOwner);
                if (alContacts != null && alContacts.Count > 0)
                {
                    bool bIsPrimary = true;
                    // Sorting puts repeated contact keys next to each other, so the
                    // iLastContactKey check skips the repeats. Example: contacts 57, 40, 40 with
                    // no primary owner sort to 40, 40, 57. The first 40 becomes primary, the
                    // second 40 is skipped, and 57 is not primary.
                    alContacts.Sort();
                    int iLastContactKey = 0;
                    if (nPrimaryOwner > 1)
                    {
                        bIsPrimary = false;
                    }

                    foreach (int iContactKey in alContacts)
                    {
                        IApplicant oApplicant = (IApplicant)ServerApplication.NewComponent("Welririx.CDR.Building.Applicant", (IComponent)null, CurrentUser.UserInfo);
                        if (iContactKey != iLastContactKey)
                        {
                            Welririx.Resources.IContact oContact = (Welririx.Resources.IContact)ServerApplication.NewComponent("Welririx.Resources.Contact", (IComponent)null, CurrentUser.UserInfo);
                            if (oContact != null && oApplicant != null)
                            {
                                // When a primary owner key above 1 is known, only that contact is
                                // marked primary. Otherwise the first contact added is the primary
                                // one.
                                if (nPrimaryOwner > 1 && nPrimaryOwner == iContactKey)
                                {
                                    bIsPrimary = true;
                                }
                                oContact.ContactKey = iContactKey;
                                result += oContact.LoadByKey();
                                if (!result.IsNoDataFound)
                                {
                                    oApplicant.Contact.ContactKey = oContact.ContactKey;
                                    oApplicant.ApplicantType = BuildingApplicantType.Contractor;
                                    oApplicant.EffectiveDate = ServerApplication.GetDateToday();
                                    oApplicant.IsPrimaryApplicant = bIsPrimary;
                                }
                            }

                            if (result.IsSuccess)
                            {
                                oNewBldgApp.Applicants.Add(oApplicant);
                                bIsPrimary = false;
                                iLastContactKey = iContactKey;
                            }
                        }
                    }
                    result += CreateLocationAccount(oNewBldgApp, out iAccountKey);
                }
            }

            if (iAccountKey > 1)
            {
                oNewBldgApp.Application.Account = iAccountKey;
            }
            return (result);
        }

        private Result CreateLocationAccount(IBuildingApplication oNewBldgApp, out int iAccountKey)
        {
            Result result = Result.Success;
            iAccountKey = 1;
            return (result);
        }

        /// <summary>
        /// Chooses where owners come from by the new application's first site key above 1: address,
        /// then parcel, then property. When none is above 1, alContacts stays null and
        /// nPrimaryOwner stays 0.
        /// </summary>
        private Result GetContactList(IBuildingApplication oNewBldgApp, out ArrayList alContacts, out int nPrimaryOwner)
        {
            Result result = Result.Success;
            alContacts = null;
            nPrimaryOwner = 0;
            if (oNewBldgApp.Address.AddressKey > 1)
            {
                result += GetAddressContactList(oNewBldgApp.Address.AddressKey, out alContacts, out nPrimaryOwner);
            }
            else if (oNewBldgApp.Parcel.ParcelKey > 1)
            {
                result += GetParcelContactList(oNewBldgApp.Parcel.ParcelKey, out alContacts, out nPrimaryOwner);
            }
            else if (oNewBldgApp.Property.PropertyKey > 1)
            {
                result += GetPropertyContactList(oNewBldgApp.Property.PropertyKey, out alContacts, out nPrimaryOwner);
            }
            return (result);
        }

        /// <summary>
        /// Gathers the address's current owners. When there are none, the owners of every linked
        /// parcel with a key above 1 are appended instead, and the smallest primary owner key among
        /// those parcels becomes nPrimaryOwner. Example: parcels reporting primary owners 305 and
        /// 120 give 120. A list of direct address owners never sets a primary owner.
        /// </summary>
        private Result GetAddressContactList(int iAddressKey, out ArrayList alContacts, out int nPrimaryOwner)
        {
            Result result = Result.Success;
            ArrayList alPrimaryOwners = new ArrayList();
            int iParcelPrimaryOwner = 0;
            alContacts = new ArrayList();

            Welririx.Property.IAddressContactLinkCollection addressContacts = (Welririx.Property.IAddressContactLinkCollection)ServerApplication.NewComponent("Welririx.Property.AddressContactLinkCollection", (IComponent)null, CurrentUser.UserInfo);
            if (addressContacts != null)
            {
                addressContacts.GetCurrentOwners(alContacts, iAddressKey);
            }

            nPrimaryOwner = 0;
            if (alContacts.Count == 0)
            {
                Welririx.Property.IAddress oAddress = (Welririx.Property.IAddress)ServerApplication.NewComponent("Welririx.Property.Address", (IComponent)null, CurrentUser.UserInfo);
                oAddress.AddressKey = iAddressKey;
                oAddress.LoadByKey();
                foreach (Welririx.Property.IAddressParcelLink parcelLink in oAddress.AddressParcelLinks)
                {
                    if (parcelLink.Parcel.ParcelKey > 1)
                    {
                        Welririx.Property.IParcelContactLinkCollection parcelContacts = (Welririx.Property.IParcelContactLinkCollection)ServerApplication.NewComponent("Welririx.Property.ParcelContactLinkCollection", (IComponent)null, CurrentUser.UserInfo);
                        if (parcelContacts != null)
                        {
                            iParcelPrimaryOwner = 0;
                            parcelContacts.GetCurrentOwners(alContacts, parcelLink.Parcel.ParcelKey, ref iParcelPrimaryOwner);
                            if (iParcelPrimaryOwner > 1)
                            {
                                alPrimaryOwners.Add(iParcelPrimaryOwner);
                            }
                        }
                    }
                }
            }

            if (alPrimaryOwners.Count > 0)
            {
                alPrimaryOwners.Sort();
                nPrimaryOwner = (int)alPrimaryOwners[0];
            }
            return (result);
        }

        /// <summary>
        /// Gathers the parcel's owners together with its primary owner. When there are none, the
        /// owners of each linked address are gathered instead, without a primary owner.
        /// </summary>
        private Result GetParcelContactList(int iParcelKey, out ArrayList alContacts, out int nPrimaryOwner)
        {
            Result result = Result.Success;
            alContacts = new ArrayList();
            nPrimaryOwner = 0;

            Welririx.Property.IParcelContactLinkCollection parcelContacts = (Welririx.Property.IParcelContactLinkCollection)ServerApplication.NewComponent("Welririx.Property.ParcelContactLinkCollection", (IComponent)null, CurrentUser.UserInfo);
            if (parcelContacts != null)
            {
                parcelContacts.GetCurrentOwners(alContacts, iParcelKey, ref nPrimaryOwner);
            }

            if (alContacts.Count == 0)
            {
                Welririx.Property.IParcel oParcel = (Welririx.Property.IParcel)ServerApplication.NewComponent("Welririx.Property.Parcel", (IComponent)null, CurrentUser.UserInfo);
                oParcel.ParcelKey = iParcelKey;
                oParcel.LoadByKey();
                foreach (Welririx.Property.IAddressParcelLink addressLink in oParcel.AddressParcelLinks)
                {
                    if (addressLink.Address.AddressKey > 1)
                    {
                        Welririx.Property.IAddressContactLinkCollection addressContacts = (Welririx.Property.IAddressContactLinkCollection)ServerApplication.NewComponent("Welririx.Property.AddressContactLinkCollection", (IComponent)null, CurrentUser.UserInfo);
                        if (addressContacts != null)
                        {
                            addressContacts.GetCurrentOwners(alContacts, addressLink.Address.AddressKey);
                        }
                    }
                }
            }
            return (result);
        }

        /// <summary>
        /// Gathers the owners and the primary owner of the property information, with no fallback
        /// when the list is empty.
        /// </summary>
        private Result GetPropertyContactList(int iPropertyKey, out ArrayList alContacts, out int nPrimaryOwner)
        {
            Result result = Result.Success;
            alContacts = new ArrayList();
            nPrimaryOwner = 0;

            Welririx.Property.IPropertyInformationContactCollection propertyContacts = (Welririx.Property.IPropertyInformationContactCollection)ServerApplication.NewComponent("Welririx.Property.PropertyInformationContactCollection", (IComponent)null, CurrentUser.UserInfo);
            if (propertyContacts != null)
            {
                propertyContacts.GetCurrentOwners(alContacts, iPropertyKey, ref nPrimaryOwner);
            }
            return (result);
        }

        /// <summary>
        /// Cancel path of the applicant modal. It restores the bulk-add page and the contractor
        /// swap view in state, leaves bIsDefaultApplicantSelected as it is, and closes the view.
        /// </summary>
        public Result OnApplicantModalClose()
        {
            CurrentPage = "BldgBulkAdd.aspx";
            SaveStateValue("CurrentSwap", "BldgContractor.ascx");
            return CloseView(false);
        }

        /// <summary>
        /// Continuing on the applicant page hands off to OnBldgApplicantEditSave.
        /// </summary>
        protected override Result CheckContinue()
        {
            var result = Result.Success;
            result = OnBldgApplicantEditSave();
            return result;
        }

        /// <summary>
        /// Marks the default applicant as chosen first. If the page then validates and the contact
        /// child loads without an error or a warning, it switches CurrentPage back to the bulk-add
        /// page and closes the modal, naming OnCreateApplicationGroup, which now skips the
        /// applicant detour.
        /// </summary>
        public Result OnBldgApplicantEditSave()
        {
            Result result = Result.Success;
            bIsDefaultApplicantSelected = true;
            if (ValidatePageControls())
            {
                result = CallContactOnClose();
                if (result.IsSuccess && result.Severity != ResultSeverity.Warning)
                {
                    CurrentPage = "BldgBulkAdd.aspx";
                    result = CloseModalView("OnCreateApplicationGroup");
                }            
            }
            return result;
        }
        
        
        /// <summary>
        /// Once the child applets validate, it registers the applicant under m_Applicant again
        /// (remove, then add) and asks the contact child to LoadContact with the applicant's
        /// contact key. When the contact child is missing, the validation result is returned
        /// unchanged.
        /// </summary>
        private Result CallContactOnClose()
        {
            Result result = Result.Success;

            IApplicant oApplicant = (IApplicant)CompList.GetByID(m_Applicant);
            result = ValidateChildApplets();
            if (oApplicant != null && result.IsSuccess)
            {
                var contact = FindChild("Welririx.Resources.ContactControlApplet");
                if (contact != null)
                {
                    CompList.RemoveByID(m_Applicant);
                    CompList.Add(oApplicant, m_Applicant);
                    result = CallChildApplet(contact, "LoadContact", oApplicant.Contact.ContactKey);
                }
            }

            return result;
        }

    }
}
