/*
 * Holds the building application viewer applet's state, page setup and tab rules. SetDefaultValues
 * registers every component the viewer needs in CompList. InitView(objKey, ...) then loads the
 * application by key and opens the viewer window. The InitialLoad overloads pick the header and
 * tab user controls according to the user's view right, and record the client id prefixes needed
 * to address controls inside them. Most settings live in applet state through GetStateValue and
 * SaveStateValue and are removed again in CleanUpStateSettings. Tab rules fill the tab pane with a
 * user control and then apply the matching access method.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Drawing;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.CDR;
using Label = Welririx.UI.Web.Controls.Label;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Summary description for BldgApplicationViewerApplet
    ///		This contains all the rules that need to be hook up for the Building Application Viewer
    /// </summary>
    public partial class BldgApplicationViewerApplet : ApplicationViewerBaseApplet
    {
        private const string RespAcctHolderGridColumnId = "gcRespAccountHolder";
        private const string PrimaryApplicantGridColumnId = "gcPrimaryApplicant";
        #region My MemberVariables

        /// <summary>
        /// Tab name saved as CurrentTab whenever defaults are set.
        /// </summary>
        private const string m_defaultTabID = "Job Description";
        /// <summary>
        /// Component id under which the viewed building application is registered in CompList;
        /// every access method fetches the application through it.
        /// </summary>
        private const string m_APPL = "BuildingApplication";
        private const string m_TMPL = "TemplateSetup";
        private const string m_COMPID_EventLog = "EventLog";
        /// <summary>
        /// State key read by the relationship editor popups to tell adding a link from updating
        /// one.
        /// </summary>
        private const string m_STATE_IsAddNotUpdate = "IsAddNotUpdate";
        private const int m_nActionAdd = 1;
        private const int m_nActionUpd = 2;
        private const string m_Relationship = "ParentChildRelationship";
        private const string m_STATE_CurrentAppIndex = "CurrentAppIndex";
        /// <summary>
        /// State keys for a pending link deletion. The type and key entries are cleared in
        /// CleanUpStateSettings.
        /// </summary>
        private const string m_STATE_LINKDELETETYPE = "LinkDeleteType";
        private const string m_STATE_LINKDELETEKEY = "LinkDeletedKey";
        private const string m_STATE_LINKDELETECLOSEVIEWFLAG = "DeleteLinkCloseViewFlag";
        /// <summary>
        /// Possible link delete type values, one per kind of link.
        /// </summary>
        private const string m_LINKDELETETYPE_Planning = "PlanningLink";
        private const string m_LINKDELETETYPE_Project = "ProjectLink";
        private const string m_LINKDELETETYPE_Parent = "ParentLink";
        private const string m_LINKDELETETYPE_Child = "ChildLink";
        private const string BldgPlanLinkDeleteConfirmMessageID = "BldgPlanLinkDeleteConfirmDialogTitle";
        private const string BldgProjLinkDeleteConfirmMessageID = "BldgProjLinkDeleteConfirmDialogTitle";
        private const string ParentLinkDeleteConfirmMessageID = "ParentBldgLinkDeleteConfirmDialogTitle";
        private const string ChildLinkDeleteConfirmMessageID = "ChildBldgLinkDeleteConfirmDialogTitle";
        /// <summary>
        /// Related applications grid settings kept in applet state. SetupRelatedApplicationsGrid
        /// writes them and CleanUpStateSettings removes them.
        /// </summary>
        public RelatedApplications RelatedGridSettings
        {
            get{ return (RelatedApplications)GetStateValue("RelatedGridSettings");}
            set{ SaveStateValue("RelatedGridSettings", value );}
        }
        /// <summary>
        /// Builds the related applications grid settings: a title, grid-level add, update and
        /// delete all set to true, and six family entries in a fixed order, each with its own add,
        /// delete and edit flags. A family's flags come from its type-scoped and status-scoped
        /// rights only when the user holds that product's license; otherwise all three flags are
        /// false. The finished object is saved to state in one assignment at the end.
        /// </summary>
        private void SetupRelatedApplicationsGrid()
        {
            string strAppType = "";

            IBuildingApplication bldgApl = (IBuildingApplication)CompList.GetByID(m_APPL);
            if( bldgApl != null)
            {
                strAppType = bldgApl.ApplicationType.ApplicationType;
            }
            if( strAppType != null)
            {
                // nIndex starts at -1 and is incremented before each family, so the entries fill
                // slots 0 through 5 in the order written.
                int nIndex = -1;
                RelatedApplications rawc = new RelatedApplications();
                rawc.GridTitle = "Other Applications";
                // With the code enforcement license, the title becomes 'Other Applications and
                // Cases'.
                if( CurrentUser.HasLicense("CDR Code Enforcement") )
                {
                    rawc.GridTitle += " and Cases";
                }

                rawc.bGridCanAdd = true;
                rawc.bGridCanUpdate = true;
                rawc.bGridCanDelete = true;

                // The array size must match the number of families filled below. A seventh family
                // needs a larger array, or the write to index 6 throws IndexOutOfRangeException.
                rawc.Families = new FamilyStruct[6];
                nIndex++;	// 0
                rawc.Families[nIndex].Family = CDRProductFamily.ComplianceCase;
                if( CurrentUser.HasLicense("CDR Code Enforcement") )
                {
                    rawc.Families[nIndex].bCanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Cases/Add"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Cases/Add/Status/" + bldgApl.BuildingApplicationStatus.Code);
                    rawc.Families[nIndex].bCanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Cases/Delete"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Cases/Delete/Status/" + bldgApl.BuildingApplicationStatus.Code);
                    rawc.Families[nIndex].bCanEdit = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Cases/Update"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Cases/Update/Status/" + bldgApl.BuildingApplicationStatus.Code);
                }
                else // The License doesn't have the license
                {
                    rawc.Families[nIndex].bCanAdd = false;
                    rawc.Families[nIndex].bCanDelete = false;
                    rawc.Families[nIndex].bCanEdit = false;
                }

                nIndex++;	// 1
                rawc.Families[nIndex].Family = CDRProductFamily.Licensing;
                if( CurrentUser.HasLicense("CDR Licensing") )
                {
                    rawc.Families[nIndex].bCanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Licenses/Add"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Licenses/Add/Status/" + bldgApl.BuildingApplicationStatus.Code);
                    rawc.Families[nIndex].bCanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Licenses/Delete"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Licenses/Delete/Status/" + bldgApl.BuildingApplicationStatus.Code);
                    rawc.Families[nIndex].bCanEdit = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Licenses/Update"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Licenses/Update/Status/" + bldgApl.BuildingApplicationStatus.Code);
                }
                else // The License doesn't have the license
                {
                    rawc.Families[nIndex].bCanAdd = false;
                    rawc.Families[nIndex].bCanDelete = false;
                    rawc.Families[nIndex].bCanEdit = false;
                }

                nIndex++;	// 2
                rawc.Families[nIndex].Family = CDRProductFamily.Planning;
                if( CurrentUser.HasLicense("CDR Planning") )
                {
                    rawc.Families[nIndex].bCanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Planning Applications/Add"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Planning Applications/Add/Status/" + bldgApl.BuildingApplicationStatus.Code);
                    rawc.Families[nIndex].bCanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Planning Applications/Delete"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Planning Applications/Delete/Status/" + bldgApl.BuildingApplicationStatus.Code);
                    rawc.Families[nIndex].bCanEdit = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Planning Applications/Update"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Planning Applications/Update/Status/" + bldgApl.BuildingApplicationStatus.Code);
                }
                else // The License doesn't have the license
                {
                    rawc.Families[nIndex].bCanAdd = false;
                    rawc.Families[nIndex].bCanDelete = false;
                    rawc.Families[nIndex].bCanEdit = false;
                }

                nIndex++;	// 3
                rawc.Families[nIndex].Family = CDRProductFamily.Project;
                if( CurrentUser.HasLicense("CDR Project") )
                {
                    rawc.Families[nIndex].bCanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Projects/Add"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Projects/Add/Status/" + bldgApl.BuildingApplicationStatus.Code);
                    rawc.Families[nIndex].bCanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Projects/Delete"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Projects/Delete/Status/" + bldgApl.BuildingApplicationStatus.Code);
                    rawc.Families[nIndex].bCanEdit = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Projects/Update"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Projects/Update/Status/" + bldgApl.BuildingApplicationStatus.Code);
                }
                else // The License doesn't have the license
                {
                    rawc.Families[nIndex].bCanAdd = false;
                    rawc.Families[nIndex].bCanDelete = false;
                    rawc.Families[nIndex].bCanEdit = false;
                }

                nIndex++;	// 4
                rawc.Families[nIndex].Family = CDRProductFamily.TradeLicensing;
                if( CurrentUser.HasLicense("CDR Trade Licensing") )
                {
                    rawc.Families[nIndex].bCanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Trade Licenses/Add"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Trade Licenses/Add/Status/" + bldgApl.BuildingApplicationStatus.Code);
                    rawc.Families[nIndex].bCanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Trade Licenses/Delete"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Trade Licenses/Delete/Status/" + bldgApl.BuildingApplicationStatus.Code);
                    rawc.Families[nIndex].bCanEdit = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Trade Licenses/Update"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Trade Licenses/Update/Status/" + bldgApl.BuildingApplicationStatus.Code);

                }
                else // The License doesn't have the license
                {
                    rawc.Families[nIndex].bCanAdd = false;
                    rawc.Families[nIndex].bCanDelete = false;
                    rawc.Families[nIndex].bCanEdit = false;
                }

                nIndex++;	// 5
                rawc.Families[nIndex].Family = CDRProductFamily.Permits;
                if( CurrentUser.HasLicense("CDR Use") )
                {
                    rawc.Families[nIndex].bCanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Use Applications/Add"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Use Applications/Add/Status/" + bldgApl.BuildingApplicationStatus.Code);
                    rawc.Families[nIndex].bCanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Use Applications/Delete"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Use Applications/Delete/Status/" + bldgApl.BuildingApplicationStatus.Code);
                    rawc.Families[nIndex].bCanEdit = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + strAppType + "/Application/View Application/View Related Records/View Linked Applications/View Use Applications/Update"
                        , "CDR/Building/Status Codes/Application/View Application/View Related Records/View Linked Applications/View Use Applications/Update/Status/" + bldgApl.BuildingApplicationStatus.Code);
                }
                else // The License doesn't have the license
                {
                    rawc.Families[nIndex].bCanAdd = false;
                    rawc.Families[nIndex].bCanDelete = false;
                    rawc.Families[nIndex].bCanEdit = false;
                }
                // Settings are saved only here. When the application type name is null, nothing is
                // saved and whatever was in state before stays.
                RelatedGridSettings = rawc;
            }

        }
        /// <summary>
        /// Mirrors HasViewAccess as computed by the InitialLoad overloads.
        /// </summary>
        public bool WasLastShown
        {
            get{ return  (bool)GetStateValue("WasLastShown");}
            set{ SaveStateValue("WasLastShown", value );}
        }

        /// <summary>
        /// Container prefix of the header user control, set in the information UCC branch of
        /// InitialLoad(id). Reads as the empty string when nothing has been saved.
        /// </summary>
        protected string uccHeaderDecoratedID
        {
            get
            {
                if(GetStateValue("uccHeaderDecoratedID")!= null)
                    return (string)GetStateValue("uccHeaderDecoratedID");
                else
                    return "";
            }
            set{ SaveStateValue("uccHeaderDecoratedID", value);}
        }

        public const string m_COMPID_Application = "Application";
        public const string m_COMPID_BondApplication = "BondApplication";
        private const string m_STATE_ViewDisabled = "ViewDisabled";
        /// <summary>
        /// Reads false until true is saved under the ViewDisabled key.
        /// </summary>
        protected bool ViewDisabled
        {
            get
            {
                return ((GetStateValue(m_STATE_ViewDisabled) != null) && (bool)GetStateValue(m_STATE_ViewDisabled));
            }
            set
            {
                SaveStateValue(m_STATE_ViewDisabled, value);
            }
        }
        
        /// <summary>
        /// Evaluated from the Asset Management server license on every read. It is not stored in
        /// state.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                return CurrentUser.HasPurchasedServerLicense("Asset Management");
            }
        }
        private const string m_CTRLID_NavBarID = "NBApplicationInformationViewer";
        private const string m_CTRLID_Previous = "btnViewPrev";
        private const string m_CTRLID_Next = "btnViewNext";
        /// <summary>
        /// Search page URL that InitView() passes to SetViewPage.
        /// </summary>
        protected override string PageUrl
        {
            get{ return PagePath + "/BuildingInformationViewerSearch.aspx"; }
        }
        const string m_STATE_IsForModelHomes = "IsForModelHomes";
        /// <summary>
        /// Reads 0 when no index has been saved.
        /// </summary>
        protected int CurrentlyViewedApplicationIndex
        {
            get
            {
                if(GetStateValue(m_STATE_CurrentAppIndex)!= null)
                    return (int)GetStateValue(m_STATE_CurrentAppIndex);
                else
                    return 0;
            }
            set{ SaveStateValue(m_STATE_CurrentAppIndex, value);}
        }

        /// <summary>
        /// Falls back to 'GBInformation' when no id has been saved.
        /// </summary>
        protected string GBInformationID
        {
            get
            {
                if(GetStateValue(m_STATE_GBInformationID)!= null)
                    return (string)GetStateValue(m_STATE_GBInformationID);
                else
                    return "GBInformation";
            }
            set{ SaveStateValue(m_STATE_GBInformationID, value);}
        }
        /// <summary>
        /// Returns m_PropertyTabURL, which SetDefaultValues assigns only after the template setup
        /// loads successfully.
        /// </summary>
        protected string PropertyTabURL
        {
            get{ return m_PropertyTabURL;}
        }
        /// <summary>
        /// Session key made of the context's instance id plus '_SOURCE', so each viewer instance
        /// gets its own entry. CleanUpStateSettings removes that entry from the session.
        /// </summary>
        protected string SessionPopupSource
        {
            get{ return ((Welririx.Core.Context)VContext).InstanceId + "_SOURCE";}
        }
        
        /// <summary>
        /// Reads the empty string when unset; the value is cleared in CleanUpStateSettings.
        /// </summary>
        protected string CurrentApType
        {
            get 
            { 
                if (GetStateValue("CurrentApType") == null)
                {
                    return "";
                }
                return (string)GetStateValue("CurrentApType"); 
            }
            set { SaveStateValue("CurrentApType", value); }
        }
        private const string m_COMPID_BaseModel = "BldgBaseModel";
        /// <summary>
        /// Reads false unless true has been saved under the IsForModelHomes key.
        /// </summary>
        protected bool IsForModelHomes
        {
            get
            {
                return ((GetStateValue(m_STATE_IsForModelHomes) != null) && (bool)GetStateValue(m_STATE_IsForModelHomes));
            }
            set
            {
                SaveStateValue(m_STATE_IsForModelHomes, value);
            }
        }
        #endregion
        #region My Methods

        /// <summary>
        /// Disables hyperlinks on DataGridPlus
        /// Walkaround to fix #22227
        /// </summary>
        /// <param name="ctlName">textTemplate to be disabled</param>
        private Result DisableHyperLink(string ctlName)
        {
            // Returns success whether or not the control is found; a missing control is simply
            // ignored.
            Result ret = Result.Success;
            TextTemplate txtTemplate = (TextTemplate)FindControl(ctlName);
            if (txtTemplate != null)
            {
                txtTemplate.ForeColor = Color.Black;
                // Only the template's first label is changed, so the template must hold at least
                // one label. Clearing InfoViewer removes the label's viewer action, and clearing
                // CssClass drops its style class, leaving plain black text.
                txtTemplate.Labels[0].InfoViewer = "";
                txtTemplate.Labels[0].CssClass = "";
            }
            return ret;
        }
        #endregion

        #region Public Methods
        /// <summary>
        ///		For the BuildingApplicationViewerApplet we hook up the rules and states here.
        /// </summary>
        public override Result InitView()
        {
            // Points the applet at the search page and returns that call's result.
            Result ret = SetViewPage(PageUrl);
            return ret;
        }

		/// <summary>
		/// Computes view access from the type-scoped and status-scoped view rights and stores it in
		/// HasViewAccess and WasLastShown. It then sets up controls for the page being shown,
		/// matched by substring of Page.ViewPage. The branches are tried in order, so a page name
		/// that matches several patterns takes the first one.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result ret = Result.Success;
			// Check the Right for this applet's Date
			IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID( m_APPL );
			if (bldgApp != null)
			{
                HasViewAccess = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + bldgApp.ApplicationType.ApplicationType + "/Application/View Application/View Application"
                                    , "CDR/Building/Status Codes/Application/View Application/View/Status/" + bldgApp.BuildingApplicationStatus.Code);
                WasLastShown = HasViewAccess;
            }
            else
            {
                // Without an application there is nothing to view, so both flags are forced to
                // false.
                HasViewAccess = false;
                WasLastShown = false;
            }
            // The nav bar result is passed to Assert instead of being added to ret, so it never
            // appears in the returned result.
            SetNavBarButtonAccess().Assert();
            RegisterSearchGB();

            #region Initline for BldgApplicationViewer.aspx Page
            // Main viewer page: the base initial load and the title come first. Then the header
            // and tab user controls are swapped in, using the full versions with view access and
            // placeholder versions without it.
            if (Page.ViewPage.IndexOf("BldgApplicationViewer.aspx") != -1)
            {
                ret += base.InitialLoad();
                ret += SetViewerTitle(true);

                if (HasViewAccess)
                {   
                    //Set Header and Tabs area
                    ret += SwapView("uccHeader", PagePath + "/BldgApplicationViewerHeader.ascx");
                    ret += SwapView("uccTabPages", PagePath + "/BldgApplicationViewerTabPages.ascx");
                    //Get the DecoratorTabPane
                    Label tempLabel = (Label)FindControl(GetDecoratedName("labelAppStat1"));
                    if (tempLabel != null)
                    {
                        // The tab pane prefix is whatever precedes 'labelAppStat1' in the label's
                        // client id; for example, 'ctl_hdr_labelAppStat1' gives 'ctl_hdr_'. An
                        // index of 0 (no prefix) or -1 (not found) leaves DecoratorTabPane
                        // unchanged.
                        Int32 clientIdIndex = tempLabel.ClientID.IndexOf("labelAppStat1");
                        if (clientIdIndex > 0)
                        {
                            string decoratorTabPane = tempLabel.ClientID.Substring(0, clientIdIndex);
                            DecoratorTabPane = decoratorTabPane;
                        }
                    }

                    // Runs after the header swap, so the header user control is in place when its
                    // text is set.
                    ret += SetHeaderAreaText();
                }
                else
                {
                    ret += SwapView("uccHeader", PagePath + "/BldgApplicationViewerHeaderNo.ascx");
                    ret += SwapView("uccTabPages", PagePath + "/BldgApplicationBlank.ascx");
                }
            }
            #endregion

            #region Initline for BldgApplViewerSOP.aspx pop up page
            else if (Page.ViewPage.IndexOf("BldgApplViewerSOP") != -1)
            {
                // SOP popup: when the page is a BldgApplViewerSOP, the application type's standard
                // operating procedure is copied into the page's procedure control. Otherwise
                // nothing is set and no error is raised.
                IBuildingApplication bldgApl = (IBuildingApplication)CompList.GetByID(m_APPL);
                if (bldgApl != null)
                {
                    BldgApplViewerSOP wmPage = this.Page as BldgApplViewerSOP;
                    if (wmPage != null)
                    {
                        wmPage.spbStdOpProc.Inner = bldgApl.ApplicationType.StandardOperatingProcedure;
                    }
                }
                else
                {
                    // This replaces ret instead of adding to it, so the returned result is this
                    // error alone.
                    ret = new Result(this, 1, ResultSeverity.Error, "Building Application is null in IntialLoad.");
                }
            }
            #endregion
            #region Initline for BldgApplViewerRelationShipEditorChild.aspx and BldgApplViewerRelationShipEditorParent.aspx pop up page
            else if (Page.ViewPage.IndexOf("BldgApplViewerRelationShipEditorParent.aspx") != -1 ||
                Page.ViewPage.IndexOf("BldgApplViewerRelationShipEditorChild.aspx") != -1)
            {
                // Relationship editor popups: the add-or-update flag must already be saved in
                // state before this page loads, because it is unboxed to bool directly.
                bool bIsAddNotUpdate = (bool)GetStateValue(m_STATE_IsAddNotUpdate);
                // When an existing link is being updated, the application number box is disabled;
                // it stays editable when a link is being added.
                if (!bIsAddNotUpdate)
                {
                    ret += EnableControl(GetDecoratedName("ebAppNo"), false);
                }
            }
            #endregion

            return ret;
		}
        const string m_IsAddNotUpdate = "IsAddNotUpdate";
	    const string m_COMPID_PRIMARYAPPLICANT = "PrimaryApplicant";
        private const string m_UCCID_InformationUCC = "uccInformationSwap";
		/// <summary>
		/// Runs for each user control id, and only after the base load for that id succeeds. Ids
		/// are matched by substring, so more than one branch runs when an id contains several of
		/// the names.
		/// </summary>
		protected override Result InitialLoad(string id)
		{
            Result ret = Result.Success;
            ret += base.InitialLoad(id);
            if (ret.IsSuccess)
            {
                #region Init Line for uccHeader
                if (id != null)
                {
                    if (id.IndexOf("uccHeader") != -1 && HasViewAccess)
                    {
                        //Init line for Site Address Browser in header
                        IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);
                        if (bldgApp != null)
                        {
                            // The site browser is picked by priority: parcel, then property, then
                            // asset (asset only with the Asset Management license), else address.
                            // Only keys above 1 count. For example, a parcel key of 1 and a
                            // property key of 7 choose the property browser.
                            if (bldgApp.Parcel.ParcelKey > 1)
                            {
                                ret += SwapView(GetDecoratedName("uccPrimarySiteBrowser"), PagePath + "/BldgApplicationViewerParcelBrowser.ascx");
                            }
                            else if (bldgApp.Property.PropertyKey > 1)
                            {
                                ret += SwapView(GetDecoratedName("uccPrimarySiteBrowser"), PagePath + "/BldgApplicationViewerPropertyBrowser.ascx");
                            }
                            else if (bldgApp.Asset.AssetKey > 1 && HasAsset)
                            {
                                ret += SwapView(GetDecoratedName("uccPrimarySiteBrowser"), PagePath + "/BldgAssetBrowser.ascx");
                            }
                            else
                            {
                                ret += SwapView(GetDecoratedName("uccPrimarySiteBrowser"), PagePath + "/BldgApplicationViewerAddressBrowser.ascx");
                            }

                            //#41963 clear Base Model when parcel/asset changes
                            IModel model = (IModel)CompList.GetByID(m_COMPID_BaseModel);
                            if (model != null)
                                model.Clear();
                        }
                        else
                        {
                            // Overwrites ret with this error; the constraint and reload results
                            // below are still added to it afterwards.
                            ret = new Result(this, 1, ResultSeverity.Error, "Building Application is null in IntialLoad.");
                        }

                        //Updates line for the Tabs on header
                        ret += InitialLoadCheckConstraints("BldgApplicationViewerHeader");

                        // Address and applicant applets are reloaded on every header load, even
                        // when the application was not found.
                        ret += ReloadAddressApplets();

                        ret += ReloadApplicantsApplets();
                    }
                    if (id.IndexOf("uccTabPages") != -1 && HasViewAccess)
                    {
                        //Init Line for Tabs
                        TabPane tabInfo = (TabPane)FindControl(GetDecoratedName("tpApplInfo"));
                        if (tabInfo != null)
                        {
                            // TabDecorator is the client id prefix before 'tpApplInfo'. TabIds is
                            // cleared only when such a prefix exists; otherwise the decorator is
                            // set to empty and the existing tab ids are kept.
                            Int32 clientIdIndex = tabInfo.ClientID.IndexOf("tpApplInfo");
                            if (clientIdIndex > 0)
                            {
                                TabIds.Clear();
                                TabDecorator = tabInfo.ClientID.Substring(0, clientIdIndex);
                            }
                            else
                            {
                                TabDecorator = "";
                            }

                            // Tab access is applied after TabDecorator is settled, whether or not
                            // a prefix was found.
                            SetAccessFromApType(tabInfo);
                        }
                    }
                    // Information UCC: repeats the view access calculation from InitialLoad(),
                    // then swaps the header and tabs using decorated ids. Unlike the main page
                    // branch, nothing is swapped here when view access is missing.
                    if (id.IndexOf(m_UCCID_InformationUCC) != -1)
                    {
                        IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);
                        if (bldgApp != null)
                        {
                            HasViewAccess = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + bldgApp.ApplicationType.ApplicationType + "/Application/View Application/View Application"
                                , "CDR/Building/Status Codes/Application/View Application/View/Status/" + bldgApp.BuildingApplicationStatus.Code);
                            WasLastShown = HasViewAccess;
                        }
                        else
                        {
                            HasViewAccess = false;
                            WasLastShown = false;
                        }
                        SetNavBarButtonAccess().Assert();

                        ret += SetViewerTitle(true);

                        if (HasViewAccess)
                        {
                            //Set Header and Tabs area
                            ret += SwapView(GetDecoratedName("uccHeader"), PagePath + "/BldgApplicationViewerHeader.ascx");
                            ret += SwapView(GetDecoratedName("uccTabPages"), PagePath + "/BldgApplicationViewerTabPages.ascx");
                            // Keeps the part of the decorated header id before 'uccHeader'; for
                            // example, 'info_uccHeader' gives 'info_'.
                            uccHeaderDecoratedID = GetDecoratedName("uccHeader").Substring(0, GetDecoratedName("uccHeader").IndexOf("uccHeader"));

                            //Get the DecoratorTabPane
                            Label tempLabel = (Label)FindControl(GetDecoratedName("labelAppStat1"));
                            if (tempLabel != null)
                            {
                                Int32 clientIdIndex = tempLabel.ClientID.IndexOf("labelAppStat1");
                                if (clientIdIndex > 0)
                                {
                                    string decoratorTabPane = tempLabel.ClientID.Substring(0, clientIdIndex);
                                    DecoratorTabPane = decoratorTabPane;
                                }
                            }

                            ret += SetHeaderAreaText();
                        }
                    }
                }
                #endregion
            }
            return ret;
        }
        private const string m_COMPID_BLDGapp_SearchColl = "BuildingApplicationCollection";
        private const string m_COMPID_BLDGapp_Search = "SearchApplication";
        /// <summary>
        /// Loads the application for the given key and opens the viewer window. The key may arrive
        /// wrapped in an array, as a string or as an int. After unwrapping, a string is parsed with
        /// int.Parse, which throws FormatException on non-numeric text, and any other type must
        /// unbox to int. The returned result is OpenWindow's; load results only decide whether
        /// UseCDRBilling is set.
        /// </summary>
        public Result InitView(object objKey, bool bInitInfoViewer)
        {
            Result ret = Result.Success;
            objKey = UnwrapArray(objKey);
            if (objKey is string)
            {
                objKey = int.Parse((string)objKey);
            }

            if (bInitInfoViewer)
            {
                InitInfoViewer(objKey, m_APPL);
            }

            int intSearchKey = (int)objKey;
            IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);
            // The key is written onto the component already registered under m_APPL, so
            // SetDefaultValues must have run before this.
            bldgApp.BuildingApplicationKey = intSearchKey;
            ret = bldgApp.LoadByKey();
            ret += SetPrimaryApplicant();
            // Parent and child relationships are loaded whatever the application load returned.
            bldgApp.ParentRelationships.LoadByID();
            bldgApp.ChildrenRelationships.LoadByID();
            if (ret.IsSuccess)
            {
                UseCDRBilling = CurrentUser.HasPurchasedServerLicense("CDR Billing");
            }
            // m_PageURL is set in SetDefaultValues only after the template setup loads.
            ret = base.OpenWindow(m_PageURL, 820, 776);
            // Stores the page URL from its first '/' onward; for example,
            // 'Bldg/BldgApplicationViewer.aspx' becomes '/BldgApplicationViewer.aspx'.
            SaveStateValue("CurrentPage", m_PageURL.Substring(m_PageURL.IndexOf("/")));
            return ret;
        }

        public override Result InitView(object objKey)
        {
            // This overload always initialises the info viewer as well.
            return InitView(objKey, true);
        }
		#region Helper Methods For Setting values, Setting required fields
		/// <summary>
		/// Runs only after the base defaults succeed. It resets the validation mode and the current
		/// tab, clears the component list, and registers every component the viewer uses under its
		/// id. The building application component type is registered twice, under m_APPL and under
		/// the search id.
		/// </summary>
		protected override Result SetDefaultValues()
		{
            Result ret = base.SetDefaultValues();
            if (ret.IsSuccess)
            {

                PageValidationMode = PageValidationMode.Default;
                SaveStateValue("CurrentTab", m_defaultTabID);

                SaveStateValue(m_KeyFromPopup, false);

                if ((CompList != null))
                {
                    // Clearing first makes a repeated call start from an empty list before the
                    // adds below.
                    CompList.Clear();
                }
                #region Add all the necessary components
                TabIds = new HybridDictionary();

                CompList.Add("Welririx.Resources.Contact", m_COMPID_PRIMARYAPPLICANT);
                CompList.Add("Welririx.CDR.Building.BuildingApplication", m_APPL);
                CompList.Add("Welririx.CDR.Building.ParentChildRelationship", m_Relationship);
                CompList.Add("Welririx.CDR.Project.ProjectBuildingApplication", m_BuildingApp);
                CompList.Add("Welririx.CDR.Building.BuildingPlanningApplication", m_BldgPlanApp);
                CompList.Add("Welririx.CDR.Building.Log", m_COMPID_EventLog);

                CompList.Add("Welririx.CDR.Building.BuildingApplication", m_COMPID_BLDGapp_Search);
                CompList.Add("Welririx.CDR.Building.BuildingApplicationCollection", m_COMPID_BLDGapp_SearchColl);

				// The template setup is loaded for the Building family. ret is replaced by its
				// load result, and the page and property tab URLs are set only on success.
				ITemplateSetup template = (ITemplateSetup)NewComponent("Welririx.CDR.TemplateSetup", Context.CurrentUser);
				if ( template != null)
				{
					template.PrimaryKey = CDRProductFamily.Building;
					ret = template.LoadByKey();
					if ( ret.IsSuccess)
					{
						m_PageURL = PagePath + "/BldgApplicationViewer.aspx";
						m_PropertyTabURL = PagePath + "/BldgApplViewerTabProperty.ascx";
					}
				}

                CompList.Add("Welririx.CDR.Application", m_COMPID_Application);
                CompList.Add("Welririx.CDR.BondApplication", m_COMPID_BondApplication);

                CompList.Add(NewComponent("Welririx.Resources.Contact"), "Info");
                // The billing account component is registered only with the CDR Billing server
                // license.
                if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                {
                    CompList.Add("Welririx.Billing.Account", "Account");
                }
                CompList.Add("Welririx.CDR.Building.Model", m_COMPID_BaseModel);

                #endregion
            }
            return ret;
		}
		#endregion

        private const string m_MODELCLOSED = "ModelClosed";
        protected override void CleanUpStateSettings()
        {
            // Base cleanup runs first. Then each viewer state key is cleared and the popup source
            // entry is removed from the session.
            base.CleanUpStateSettings();

            ClearStateValue(m_KeyFromPopup);
            ClearStateValue("CurrentApType");
            
            ClearStateValue("CurrentPage");
            ClearStateValue("InOriginalInitialLoad");
            ClearStateValue(m_STATE_IsAddNotUpdate);
            ClearStateValue(m_STATE_GBInformationID);
            ClearStateValue(m_STATE_IsForModelHomes);
            ClearStateValue("RelatedGridSettings");
            ClearStateValue("HasViewAccess");
            ClearStateValue("WasLastShown");
            ClearStateValue("TabDecorator");
            ClearStateValue(m_STATE_ViewDisabled);
            ClearStateValue(m_STATE_IsAddNotUpdate);
            ClearStateValue("uccHeaderDecoratedID");
            ClearStateValue(m_STATE_CurrentAppIndex);
            ClearStateValue(m_MODELCLOSED);
            
            ClearStateValue("PrevSource");
            ClearStateValue(m_STATE_LINKDELETETYPE);
            ClearStateValue(m_STATE_LINKDELETEKEY);
            VContext.Session.Remove(SessionPopupSource);
        }
        #endregion

        #region Need to be implemented by the cusomter
        private const string m_STATE_GBInformationID = "GBInformationID";
        /// <summary>
        /// Rule_swpApplicants is called when clicking on the Aplicants Tab.
        /// </summary>
		public Result Rule_swpApplicants(params object[] keys)
		{
			// keys[0] must be a string: it is the tab id used both to fill the pane and in the
			// AddTabId entry, which records the tab name, that id and this rule's name.
			Result ret = Result.Success;
			this.ClearStateValue("BoolOnParentTab");
			this.SaveStateValue("CurrentTab", "Applicants" );
			ret = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/BldgApplViewerTabApplicants.ascx");
			AddTabId("Applicants", (string)keys[0], "Rule_swpApplicants");
			 // Applicants access is applied only when the tab control was filled successfully.
			 if(  ret.IsSuccess )
			{
			 ret += SetAccessOnApplicantsArea();
			}
			return ret;
		}

        /// <summary>
        /// Rule_swpReviews is called when clicking on the Reviews Tab.
        /// </summary>
        public Result Rule_swpReviews(params object[] keys)
        {
            // Same sequence as the applicants rule, except that reviews access is applied even
            // when filling the tab failed, and its result is added to ret.
            Result ret = Result.Success;
            this.ClearStateValue("BoolOnParentTab");
            this.SaveStateValue("CurrentTab", "Reviews");
            ret = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/BldgApplViewerTabReviews.ascx");
            AddTabId("Reviews", (string)keys[0], "Rule_swpReviews");
            ret += SetAccessOnReviewsArea();
            return ret;
        }
        #endregion
    }
}
