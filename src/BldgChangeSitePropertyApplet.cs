/*
 * Drives the page for changing the primary site (address, parcel, property or asset) and the
 * associated sites of one building application, plus two modal pages for billing account change
 * options and supervisor approval. InitView loads the application into the component list and
 * opens the page. InitialLoad then works out the primary site from the site keys, applies access
 * rights and site constraints, and swaps in the matching info control. Event handlers edit the
 * in-memory application and refresh the grids, and save writes everything in transactions. Shared
 * state, including a Stack of page names whose top marks the current page, lives in the applet
 * state store.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Xml;
using System.Xml.Serialization;

using Welririx.CDR;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.AccessControl;
using Welririx.Property;
using Welririx.AssetManagement;

using XmlNode = System.Xml.XmlNode;
using Welririx.CDR.Building;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Overrides the setup, state cleanup, initial load and ChangeAccount hooks of
    /// CDRChangeSiteAppletBase. Almost every handler reads the building application from CompList
    /// under m_APBLDG and changes it in memory until a save path writes it.
    /// </summary>
    public class BldgChangeSitePropertyApplet : CDRChangeSiteAppletBase
    {
        /// <summary>
        /// Session key made from the applet instance id plus "_SOURCE", so each open instance keeps
        /// its own entry. BldgApplicationsPopup writes the calling control's id under it, and
        /// PopupClosed reads it back and removes it.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return this.VContext.InstanceId + "_SOURCE";
            }
        }

        #region Business Object
        /// <summary>
        /// CompList id of the building application component. SetDefaultValues adds it, and nearly
        /// every method fetches it by this id.
        /// </summary>
        private const string m_APBLDG = "BuildingApplication";
        /// <summary>
        /// CompList id of the supervisor approval component. SetDefaultValues adds it when it is
        /// absent, ChangeAccount clears it, and the approval check and billing transfer read it.
        /// </summary>
        private const string m_SUPOVR = "SupervisorApproval";
        /// <summary>
        /// State key of the Stack of page names. AddCurrentPage pushes onto it, GetCurrentPage
        /// peeks at it and GetPreviousPage pops from it.
        /// </summary>
        private const string m_PAGENAV = "PageNav";
        /// <summary>
        /// License name passed to HasPurchasedServerLicense when HasAsset is first worked out.
        /// </summary>
        private const string m_Asset = "Asset Management";
        #endregion
        #region Class Property
        /// <summary>
        /// Holds "address", "parcel", "property", "asset" or "blank". SwapInfoControl picks the
        /// info view from it and writes it back into ddbSiteType. The save handler uses it to
        /// decide whether the address child's key becomes the application's address key.
        /// </summary>
        protected string PrimarySite
        {
            get
            {
                return (string)GetStateValue("PrimarySite");
            }
            set
            {
                SaveStateValue("PrimarySite", value);
            }
        }
        /// <summary>
        /// The getter checks for null before unboxing, so a flag that was never stored reads as
        /// false. InitialLoadCheckConstraints sets it from the site constraint, and
        /// InitialLoad(string) then marks the site controls as required.
        /// </summary>
        protected bool PrimarySiteRequired //Constraint
        {
            get
            {
                return GetStateValue("PrimarySiteRequired") != null && (bool)GetStateValue("PrimarySiteRequired");
            }
            set
            {
                SaveStateValue("PrimarySiteRequired", value);
            }
        }
        /// <summary>
        /// Set from the associated-sites constraint in InitialLoadCheckConstraints, both to true
        /// for Required and to false for NotRequired or Allowed. A missing value reads as false.
        /// </summary>
        protected bool AssociatedSiteRequired //Constraint
        {
            get
            {
                return GetStateValue("AssociatedSiteRequired") != null && (bool)GetStateValue("AssociatedSiteRequired");
            }
            set
            {
                SaveStateValue("AssociatedSiteRequired", value);
            }
        }
        /// <summary>
        /// Set when the site constraint is DisplayOnly. InitialLoad(string) then turns the address
        /// control into a display view and disables the asset, parcel and property inputs, unless
        /// PrimarySiteRequired is also set, which takes precedence there.
        /// </summary>
        protected bool PrimarySiteDisplayOnly //Constraint
        {
            get
            {
                return GetStateValue("PrimarySiteDisplayOnly") != null && (bool)GetStateValue("PrimarySiteDisplayOnly");
            }
            set
            {
                SaveStateValue("PrimarySiteDisplayOnly", value);
            }
        }
        /// <summary>
        /// Worked out lazily and cached in state. It is true only when the Asset Management
        /// template setup has ShowAsset and the current user holds the asset license. InitialLoad
        /// can force it to true when the stored primary site is an asset, and CleanUpStateSettings
        /// removes it so that it is worked out again next time.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                if (GetStateValue("HasAsset") == null)
                {
                    Result mResult = Result.Success;
                    // Loads the setup record of the Asset Management product family by key, so
                    // that its ShowAsset flag can be read.
                    ITemplateSetup oLicense = NewComponent<ITemplateSetup>();
                    oLicense.CDRProductFamily = CDRProductFamily.AssetManagement;
                    oLicense.LoadByKey();
                    bool ret = oLicense.ShowAsset == true && CurrentUser.HasPurchasedServerLicense(m_Asset) == true;
                    SaveStateValue("HasAsset", ret);
                    return ret;
                }
                else
                {
                    return (bool)GetStateValue("HasAsset");
                }
            }
            set
            {
                SaveStateValue("HasAsset", value);
            }
        }
        /// <summary>
        /// Reads as false until something stores it. InitialLoad stores true only when the primary
        /// site is an asset and HasAsset was false. Afterwards the asset control is locked, and
        /// OnSelectSiteRule restores the OriginalAsset values whenever "asset" is chosen again.
        /// </summary>
        protected bool DisableAssetControl
        {
            get
            {
                if (GetStateValue<bool?>("DisableAssetControl") == null)
                {
                    return false;
                }

                return GetStateValue<bool>("DisableAssetControl");
            }
            set
            {
                SaveStateValue("DisableAssetControl", value);
            }
        }
        /// <summary>
        /// On the first read an empty associated property component is created and stored in state,
        /// and later reads return what state holds. InitialLoad fills it with the application's
        /// asset key, linear positions, floor and room, and OnSelectSiteRule copies them back.
        /// </summary>
        protected IAssociatedProperty OriginalAsset
        {
            get
            {
                if (GetStateValue("OriginalAsset") == null)
                {
                    Result mResult = Result.Success;
                    IAssociatedProperty oAssocProp = NewComponent<IAssociatedProperty>();
                    SaveStateValue("OriginalAsset", oAssocProp);
                    return oAssocProp;
                }
                else
                {
                    return GetStateValue("OriginalAsset") as IAssociatedProperty;
                }
            }
        }
        #endregion

        #region Base Logic
        /// <summary>
        /// Called by the base class when the account must change. The supervisor component is
        /// cleared and the transfer type is reset to its default value, so that a choice from an
        /// earlier attempt does not carry over. The option page then opens as a 450 by 425 modal,
        /// and its name is pushed so that InitialLoad recognises it.
        /// </summary>
        protected override void ChangeAccount() //From CDRChangeSiteAppletBase
        {           
            ISupervisorApproval supApl = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);
            // Clear the previously typed supervisor password.
            if (supApl != null)
            {
                ((IReadOnlyComponent)supApl).Clear();
            }
            ChangeAccountTransferType = default(BillingAccountChangeTransferType);

            string title = "Account Change Options";
            // The title starts as the English text and is passed by ref to LoadLocalString under
            // the resource key BldgBillAcctChngOptionPageTitle.
            LoadLocalString(ref title, "BldgBillAcctChngOptionPageTitle");

            OpenModalWindow(PagePath + "/BldgBillAcctChngOptionPage.aspx", 450, 425, title);
            AddCurrentPage("BldgBillAcctChngOptionPage.aspx");
        }

        /// <summary>
        /// Walks ChildDelegates for the first delegate whose Moniker compares equal to sMoniker and
        /// reads its "PrimaryKey" property. The result is 1 when there are no children, no match or
        /// a null property, and the returned Result is always Success. For example, an address
        /// child whose PrimaryKey is 57 gives 57. A boxed value that is not an int makes the cast
        /// throw.
        /// </summary>
        private Result GetPrimaryKey(String sMoniker, out int nPrimaryKey)
        {
            int nKey = 1;
            Result res = Result.Success;
            if (ChildDelegates.Count > 0)
            {
                object oPrim;
                foreach (VisualDelegate oDel in ChildDelegates)
                {
                    if (oDel != null)
                    {
                        if (oDel.Moniker.CompareTo(sMoniker) == 0)
                        {
                            oPrim = GetDelegateProperty(oDel, "PrimaryKey");
                            if (oPrim == null)
                            {
                                break;
                            }

                            nKey = (int)oPrim;
                            break;
                        }
                    }
                }
            }
            nPrimaryKey = nKey;
            return res;
        }
        
        /// <summary>
        /// Prepares a fresh session. It names the main component, stores an empty page stack before
        /// base.SetDefaultValues runs, empties CompList, adds a new BuildingApplication for the
        /// current user and adds a supervisor approval component when none is found. Any exception
        /// goes to OpenErrorBox, and the base result is returned.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result res = Result.Success;
            Stack oPageNav;
            try
            {
                MainComponent = m_APBLDG;
                oPageNav = new Stack();
                if (oPageNav != null)
                {
                    SaveStateValue(m_PAGENAV, oPageNav);
                }
                res = base.SetDefaultValues();
                if (CompList != null)
                {
                    // Drops components left from earlier use, so the application added next is the
                    // only one under m_APBLDG.
                    CompList.Clear();
                }
                CompList.Add(this.NewComponent("Welririx.CDR.Building.BuildingApplication", this.Context.CurrentUser), m_APBLDG);
                // After the Clear above the lookup finds nothing, so the approval component is
                // created here through ServerApplication and added only when creation returns
                // non-null.
                if (CompList.GetByID(m_SUPOVR) == null)
                {
                    ISupervisorApproval supApl;
                    supApl = (ISupervisorApproval)ServerApplication.NewComponent("Welririx.CDR.Building.SupervisorApproval", null, this.CurrentUser);
                    if (supApl != null)
                    {
                        CompList.Add(supApl, m_SUPOVR);
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return res;
        }
        /// <summary>
        /// Removes every state value this class stores, including the cached HasAsset and
        /// OriginalAsset, so that a reused instance works them out again.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("PrimarySite");
            ClearStateValue("PrimarySiteRequired");
            ClearStateValue("AssociatedSiteRequired");
            ClearStateValue("PrimarySiteDisplayOnly");
            ClearStateValue(m_PAGENAV);
            ClearStateValue("HasAsset");
            ClearStateValue("DisableAssetControl");
            ClearStateValue("OriginalAsset");
        }

        /// <summary>
        /// objKey must be a boxed int holding the building application key. A successful load opens
        /// the main page at 985 by 836 and pushes its name. A failed load is turned into an
        /// exception whose description OpenErrorBox shows, and the failed load result is still
        /// returned. A bad cast is also caught, and in that case res is still Success.
        /// </summary>
        public override Result InitView(object objKey)
        {
            int nBuildingApplicationKey;
            Result res = Result.Success;
            try
            {
                nBuildingApplicationKey = (int)objKey;
                IBuildingApplication apblds;
                apblds = (IBuildingApplication)CompList.GetByID(m_APBLDG);
                apblds.BuildingApplicationKey = nBuildingApplicationKey;
                res = apblds.LoadByKey();
                if (res.IsSuccess)
                {
                    res = OpenWindow(PagePath + "/BldgChangeSiteProperty.aspx", 985, 836);
                    AddCurrentPage("BldgChangeSiteProperty.aspx");
                }
                else
                {
                    throw new Exception(res.Description);
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return res;
        }

        /// <summary>
        /// Applies constraint flags to controls, and only when the main page is on top of the
        /// stack. Required makes the address, asset, parcel and property inputs required.
        /// DisplayOnly makes them read-only instead. Controls are found by decorated names, and any
        /// control that is missing is skipped.
        /// </summary>
        protected override Result InitialLoad(string id)
        {
            Result res = Result.Success;
            res = base.InitialLoad(id);

            string CurrentPage = GetCurrentPage();

            if (CurrentPage.CompareTo("BldgChangeSiteProperty.aspx") == 0)
            {
                if (this.PrimarySiteRequired)
                {
                    Welririx.Property.AddressControl uccAddress = (Welririx.Property.AddressControl)FindControl(GetDecoratedName("uccBldgApplicationAddress"));
                    if (uccAddress != null)
                    {
                        uccAddress.Required = true;
                    }

                    AssetControl assetControl = (AssetControl)FindControl(GetDecoratedName("AssetControl1"));
                    if (assetControl != null)
                    {
                        assetControl.AssetRequired = true;
                    }

                    EditBox eb = (EditBox)FindControl(GetDecoratedName("ebParcelID"));
                    if (eb != null)
                    {
                        eb.Required = true;
                    }

                    eb = (EditBox)FindControl(GetDecoratedName("hebPropertyID"));
                    if (eb != null)
                    {
                        eb.Required = true;
                    }
                }
                else if (this.PrimarySiteDisplayOnly)
                {
                    Welririx.Property.AddressControl ucAddr = (Welririx.Property.AddressControl)FindControl(GetDecoratedName("uccBldgApplicationAddress"));
                    if (ucAddr != null)
                    {
                        ucAddr.Type = Welririx.UI.Web.Controls.AddressControlBase.ControlType.Display;
                    }

                    AssetControl assetControl = (AssetControl)FindControl(GetDecoratedName("AssetControl1"));
                    if (assetControl != null)
                    {
                        assetControl.AssetControlEnabled = false;
                    }

                    EditBox eb = (EditBox)FindControl(GetDecoratedName("ebParcelID"));
                    if (eb != null)
                    {
                        eb.Enabled = false;
                    }

                    eb = (EditBox)FindControl(GetDecoratedName("hebPropertyID"));
                    if (eb != null)
                    {
                        eb.Enabled = false;
                    }
                }

                // Hardcode the asset control to be disabled if the primary site is an asset.
                if (res.IsSuccess && this.DisableAssetControl == true)
                {
                    AssetControl assetControl = (AssetControl)FindControl(GetDecoratedName("AssetControl1"));
                    if (assetControl != null)
                    {
                        assetControl.AssetControlEnabled = false;
                    }

                    // The label is looked up by its plain id, unlike the decorated lookups above.
                    Label lblDisable = (Label)FindControl("lbAssetDisable");
                    if (lblDisable != null)
                    {
                        lblDisable.Text = LoadLocalString("AssetIsCurrentlyDisabled");
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Branches on the page name at the top of the stack: the main site page, the account
        /// change option page or the supervisor approval page.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result res = base.InitialLoad();
            string CurrentPage = GetCurrentPage();
            if (CurrentPage.CompareTo("BldgChangeSiteProperty.aspx") == 0)
            {
                IBuildingApplication apblds;                
                apblds = (IBuildingApplication)CompList.GetByID(m_APBLDG);
                if (apblds != null)
                {
                    int nCounter;
                    nCounter = 0;
                    // Each of the four site keys counts as set when it is neither 0 nor 1, and the
                    // later checks overwrite PrimarySite, so the last match wins. For example,
                    // with parcel key 12 and asset key 40 the counter reaches 2 and PrimarySite
                    // ends at "asset", and the multi-site branch below then resets it to
                    // "address".
                    this.PrimarySite = "address";
                    if (apblds.Address.AddressKey != 0 && 
                        apblds.Address.AddressKey != 1)
                    { 
                        nCounter++;
                        this.PrimarySite = "address";
                    }
                    if (apblds.Parcel.ParcelKey != 0 &&
                        apblds.Parcel.ParcelKey != 1)
                    {
                        nCounter++;
                        this.PrimarySite = "parcel";
                    }
                    if (apblds.Property.PropertyKey != 0 &&
                        apblds.Property.PropertyKey != 1)
                    {
                        nCounter++;
                        this.PrimarySite = "property";
                    }
                    if (apblds.Asset.AssetKey != 0 &&
                        apblds.Asset.AssetKey != 1)
                    {
                        nCounter++;
                        this.PrimarySite = "asset";

                        // Takes a snapshot of the stored asset position, so that switching the
                        // site type away from asset and back can restore it while the asset
                        // control is locked.
                        this.OriginalAsset.Asset.AssetKey = apblds.Asset.AssetKey;
                        this.OriginalAsset.LinearFromFeet = apblds.LinearFromFeet;
                        this.OriginalAsset.LinearFromMeters = apblds.LinearFromMeters;
                        this.OriginalAsset.LinearToFeet = apblds.LinearToFeet;
                        this.OriginalAsset.LinearToMeters = apblds.LinearToMeters;
                        this.OriginalAsset.BuildingFloor.FloorDetailKey = apblds.BuildingFloor.FloorDetailKey;
                        this.OriginalAsset.BuildingRoom.RoomDetailKey = apblds.BuildingRoom.RoomDetailKey;

                        // If the primary site is an asset, we should enable the Asset section,
                        // and disable Asset control so the user cannot change its linear information.
                        if (this.HasAsset == false)
                        {
                            // Forcing HasAsset makes the asset entry appear in the drop-down below
                            // even without the license. DisableAssetControl is set only in this
                            // case, so licensed users keep an editable asset control.
                            this.HasAsset = true;

                            this.DisableAssetControl = true;
                        }
                    }

                    // The asset item is added at run time with the value "asset", which is the
                    // string OnSelectSiteRule and SwapInfoControl compare against.
                    if (this.HasAsset)
                    {
                        DropDownBox siteType = (DropDownBox)FindControl("ddbSiteType");
                        DropDownItem siteAsset = new DropDownItem();
                        if (siteType != null && siteAsset != null)
                        {
                            siteAsset.ID = "ddiAsset";
                            siteAsset.Value = "asset";
                            siteAsset.Text = "Asset";
                            siteAsset.Image = "";
                            siteType.AddItem(siteAsset);
                        }
                    }
                    // With two or more site keys set, the user is told, the address, parcel and
                    // property are cleared and PrimarySite goes back to "address".
                    if (nCounter > 1)
                    {
                        OpenMessageBox("This application has more than one primary location set. Clearing all primary locations. Set a new primary location.");
                        apblds.Address.Clear();
                        apblds.Parcel.Clear();
                        apblds.Property.Clear();
                        this.PrimarySite = "address";
                    }
                }

                // Runs the access rights first, then the grid refresh and the constraints, then
                // the info view swap. SwapInfoControl comes last because a NotVisible constraint
                // can change PrimarySite to "blank". The results are combined with +.
                IBuildingApplication oApp = (IBuildingApplication)this.CompList.GetByID(m_APBLDG);
                if (oApp != null)
                {
                    res = res + SetAccess();

                    res = res + LoadSitesGrids();

                    // We only want to run constraints if we are pass the pending status
                    // because we can usually assume the constraints will be blank when
                    // the record is pending.
                    if (oApp.ProcessState.ProcessStateKey > 1)
                    {
                        res = res + InitialLoadCheckConstraints();
                    }

                    res = res + this.SwapInfoControl();
                }
            }
            else if (CurrentPage.CompareTo("BldgBillAcctChngOptionPage.aspx") == 0)
            {
                // The English prompt is the starting value for LoadLocalString, and the resulting
                // text goes into Label12 of the option page.
                string strPromptMsg = "Changing the primary site will also change the associated account.  ";
                LoadLocalString(ref strPromptMsg, "BillAcctChangePromptMessage");
                this.SetControlValue("Label12", strPromptMsg);
            }
            else if (CurrentPage.CompareTo("BldgPrimaryChkBillAcctChng.aspx") == 0)
            {
                // If the transfer does not require supervisor approval, hide the Supervisor approval sections.
                if (!this.TransferRequiresApproval())
                {
                    // Hiding the approval group also hides and disables the user name and password
                    // boxes, and turns off Required on the user name so it is no longer marked as
                    // mandatory.
                    GroupBox gbSupApproval = (GroupBox)FindControl("gbSupApproval");
                    if (gbSupApproval != null)
                    {
                        gbSupApproval.Visible = false;

                        EditBox eb = (EditBox)FindControl("ebsupusername");

                        if (eb != null)
                        {
                            eb.Visible = false;
                            eb.Required = false;
                            eb.Enabled = false;
                        }
                        eb = (EditBox)FindControl("ebSupPassword");
                        if (eb != null)
                        {
                            eb.Visible = false;
                            eb.Enabled = false;
                        }
                    }

                    // Moves the comments group to the Top and Left of the hidden approval group,
                    // so that it takes over that space.
                    GroupBox gbComments = (GroupBox)FindControl("gbComments");
                    if (gbComments != null)
                    {
                        gbComments.Style["Top"] = gbSupApproval.Style["Top"];
                        gbComments.Style["Left"] = gbSupApproval.Style["Left"];
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Pushes onto the page stack in state. Nothing happens when no stack is stored, as before
        /// SetDefaultValues or after cleanup.
        /// </summary>
        private void AddCurrentPage(string sCurrentPageUrl)
        {
            Stack oPageNav;
            oPageNav = (Stack)GetStateValue(m_PAGENAV);
            if (oPageNav != null)
            {
                oPageNav.Push(sCurrentPageUrl);
            }
        }
        /// <summary>
        /// Pops the current page and returns the new top without removing it. The stack needs at
        /// least two entries, or Stack.Pop or Peek throws InvalidOperationException. With "B" on
        /// top of "A", B is removed and "A" is returned. It returns "" when no stack is stored.
        /// </summary>
        private string GetPreviousPage()
        {
            string sCurrentPageUrl = "";
            Stack oPageNav;
            oPageNav = (Stack)GetStateValue(m_PAGENAV);
            if (oPageNav != null)
            {
                oPageNav.Pop();
                sCurrentPageUrl = (string)oPageNav.Peek();
            }
            return sCurrentPageUrl;
        }
        /// <summary>
        /// Returns the top entry without removing it, or "" when no stack is stored. An empty stack
        /// makes Peek throw, so a page name must have been pushed before InitialLoad asks.
        /// </summary>
        private string  GetCurrentPage()
        {
            string sCurrentPageUrl="";
            Stack oPageNav;
            oPageNav = (Stack)GetStateValue(m_PAGENAV);
            if (oPageNav != null)
            {
                sCurrentPageUrl = (string)oPageNav.Peek();
            }
            return sCurrentPageUrl;
        }

        /// <summary>
        /// Refreshes the grid held in the "gAddressesGrid" control value. Otherwise it walks every
        /// control value in VContext and refreshes each one that is a GridState. Either way it
        /// returns Result.NoDataFound.
        /// </summary>
        public Result RefreshCurrentGrid()
        {
            Result res = Result.NoDataFound;

            GridState grid;
            object oGrid = this.GetControlValue("gAddressesGrid");

            if (oGrid is GridState)
            {
                grid = (GridState)oGrid;
                grid.Refresh(true);
            }
            else
            {
                IDictionaryEnumerator oEnum = this.VContext.ControlValues.GetEnumerator();
                if (oEnum != null)
                {
                    while (oEnum.MoveNext())
                    {
                        if (oEnum.Value is GridState)
                        {
                            grid = oEnum.Value as GridState;
                            grid.Refresh(true);
                        }
                    }
                }
            }

            return res;
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Discards every component, including unsaved site edits, and closes the view with false.
        /// </summary>
        public void OnBldgChangeSitePropertyCancel()
        {
            CompList.Clear();
            this.CloseView(false);
        }

        public Result OnBldgChangeSitePropertySave()
        {
            Result res = Result.Success;
            IBuildingApplication oAPBLDG;

            oAPBLDG = (IBuildingApplication)CompList.GetByID(m_APBLDG);

            //All pages controls and viewstates are not null or empty string. Done at base class.
            if (ValidatePageControls() && res.IsSuccess)
            {
                // The child applets must validate with success and Info severity. Any other
                // severity ends the save here and returns that result.
                res = ValidateChildApplets();
                if (res.IsSuccess && res.Severity == ResultSeverity.Info)
                {
                    if (oAPBLDG != null)
                    {
                        //Check if there's a duplicate site.
                        bool bNotDuplicate = true;

                        // Checks each associated site against the primary site of the same type.
                        // Assets match only when the key, floor, room and all four linear values
                        // agree after Math.Round to 4 places, which uses banker's rounding. For
                        // example, 10.00004 and 10.0 both round to 10.0 and therefore match.
                        foreach (IAssociatedProperty oOldAssocProp in oAPBLDG.AssociatedProperties)
                        {
                            switch (oOldAssocProp.Type)
                            {
                                case ApplicationSiteOption.Address:
                                    if (oOldAssocProp.Address.AddressKey == oAPBLDG.Address.AddressKey)
                                    {
                                        bNotDuplicate = false;
                                    }
                                    break;
                                case ApplicationSiteOption.Parcel:
                                    if (oOldAssocProp.Parcel.ParcelKey == oAPBLDG.Parcel.ParcelKey)
                                    {
                                        bNotDuplicate = false;
                                    }
                                    break;
                                case ApplicationSiteOption.Property:
                                    if (oOldAssocProp.Property.PropertyKey == oAPBLDG.Property.PropertyKey)
                                    {
                                        bNotDuplicate = false;
                                    }
                                    break;
                                case ApplicationSiteOption.Asset:
                                    if (oOldAssocProp.Asset.AssetKey == oAPBLDG.Asset.AssetKey &&
                                        oOldAssocProp.BuildingFloor.FloorDetailKey == oAPBLDG.BuildingFloor.FloorDetailKey &&
                                        oOldAssocProp.BuildingRoom.RoomDetailKey == oAPBLDG.BuildingRoom.RoomDetailKey &&
                                        Math.Round(oOldAssocProp.LinearFromFeet, 4) == Math.Round(oAPBLDG.LinearFromFeet, 4) &&
                                        Math.Round(oOldAssocProp.LinearFromMeters, 4) == Math.Round(oAPBLDG.LinearFromMeters, 4) &&
                                        Math.Round(oOldAssocProp.LinearToFeet, 4) == Math.Round(oAPBLDG.LinearToFeet, 4) &&
                                        Math.Round(oOldAssocProp.LinearToMeters, 4) == Math.Round(oAPBLDG.LinearToMeters, 4))
                                    {
                                        bNotDuplicate = false;
                                    }
                                    break;
                            }
                        }

                        if (!bNotDuplicate)
                        {
                            // Rejects the save with error code 2290974, and nothing is written.
                            res = new Result(2290974, ResultSeverity.Error, "The primary site and the associated site cannot be the same.");
                        }
                        else
                        {
                            //Check the validity of the address.
                            if (res.IsSuccess)
                            {
                                // CheckAddress returns the address child's OnValidate result. Any
                                // severity other than Info makes the save return Success right
                                // away, without filling locations or saving.
                                res = CheckAddress();
                                if (res.Severity != ResultSeverity.Info)
                                {
                                    return Result.Success;
                                }
                            }
                            //Propose the address to the link sites grid.
                            if (res.IsSuccess)
                            {
                                // Rebuilds the linked sites from whichever primary key is set. Any
                                // failure is replaced with error code 2290973.
                                res = FillLinkedLocation();
                            }
                            if (!res.IsSuccess)
                            {
                                res = new Result(2290973, ResultSeverity.Error, "Unable to fill linked sites from the address provided.");
                            }
                            if (res.IsSuccess)
                            {
                                // For an address primary site the key is taken from the address
                                // child applet (1 when it is absent), the linked locations are
                                // rebuilt and the grids are refreshed. Location is captured before
                                // and written back after, so the value present before the rebuild
                                // is the one that gets saved.
                                int nPrimaryKey = 1;

                                if (this.PrimarySite.Equals("address"))
                                {
                                    string strLocation = oAPBLDG.Location;

                                    GetPrimaryKey("Welririx.Property.AddressFullApplet", out nPrimaryKey);
                                    oAPBLDG.Address.AddressKey = nPrimaryKey;
                                    res = FillLinkedLocation(ApplicationSiteOption.Address, nPrimaryKey);
                                    res = res + LoadSitesGrids();

                                    oAPBLDG.Location = strLocation;
                                }
                                else
                                {
                                    // Any other primary site clears the address and sets its key
                                    // to 1, the value the code uses as "no address".
                                    res = oAPBLDG.Address.Clear();
                                    oAPBLDG.Address.AddressKey = 1;
                                }

                                if (res.IsSuccess)
                                {
                                    // Perform a supervisor/account transfer type check.
                                    if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                                    {
                                        // Only when the result is a success with a code other than
                                        // 2290988 are the sites saved and the account key updated.
                                        // A 2290988 result saves nothing here and is returned as
                                        // is.
                                        res = HasAccountChanged(oAPBLDG, (short)oAPBLDG.ApplicationType.AccountTypeConfiguration);
                                        if (res.IsSuccess && res.Code != 2290988)
                                        {
                                            // Save the sites first.
                                            res = ProcessSiteUpdate(oAPBLDG, true);

                                            // Then update the account key.
                                            if (res.IsSuccess)
                                            {
                                                res = UpdateAccountKey(oAPBLDG as ICommonApplication);
                                            }
                                        }
                                    }
                                    // Just process the site update.
                                    else
                                    {
                                        res = ProcessSiteUpdate(oAPBLDG, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Loads the stored associated sites of this application and opens the "Update Sites"
        /// transaction on that collection. It deletes stored rows whose key no longer appears in
        /// memory, runs UpdateApplication, then commits, or refreshes the grids and rolls back. For
        /// example, with stored keys {3,4,5} and in-memory keys {3,5,9}, row 4 is deleted and the
        /// update writes 3, 5 and 9.
        /// </summary>
        private Result ProcessSiteUpdate(IBuildingApplication oAPBLDG, bool bCloseView)
        {
            Result res = Result.Success;

            IAssociatedPropertyCollection oOldAssocPropColl;
            oOldAssocPropColl = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.Building.AssociatedPropertyCollection");
            if (oOldAssocPropColl != null)
            {
                oOldAssocPropColl.BuildingApplication = oAPBLDG.BuildingApplicationKey;
                res = oOldAssocPropColl.Load();
                if (res.IsSuccess)
                {
                    // The same transaction name must be passed to every CommitTransaction and
                    // RollBackTransaction call below.
                    oOldAssocPropColl.BeginTransaction("Update Sites");

                    IAssociatedProperty oOldProp;

                    foreach (IAssociatedProperty oProp in oOldAssocPropColl)
                    {
                        // bInList stays true only when no in-memory entry has this stored key, and
                        // that marks the stored row for deletion.
                        bool bInList = true;
                        foreach (IAssociatedProperty oNewProp in oAPBLDG.AssociatedProperties)
                        {
                            if (oProp.AssociatedPropertyKey == oNewProp.AssociatedPropertyKey)
                            {
                                bInList = false;
                                break;
                            }
                        }
                        if (bInList)
                        {
                            oOldProp = (IAssociatedProperty)NewComponent("Welririx.CDR.Building.AssociatedProperty");
                            if (oOldProp != null)
                            {
                                oOldProp.AssociatedPropertyKey = oProp.AssociatedPropertyKey;
                                // Each deleted row is loaded fresh by key, and the results are
                                // added into res. A single failed load or delete therefore makes
                                // res fail, which leads to the rollback below, although later rows
                                // are still visited.
                                res = res + oOldProp.LoadByKey();
                                if (res.IsSuccess)
                                {
                                    res = res + oOldProp.DeleteAssociatedProperty();
                                }
                            }
                            else
                            {
                                // If the component cannot be created, only a message is shown. res
                                // is unchanged, so the update still goes ahead.
                                OpenMessageBox("Cannot create AssociatedProperty component.");
                            }
                        }
                    }

                    //update AssociatedProperty
                    if (res.IsSuccess)
                    {
                        if (res.IsSuccess)
                        {
                            oAPBLDG.ProcessCollectionsRecursively = true;
                            // ProcessCollectionsRecursively is switched on just before
                            // UpdateApplication, so the update runs with it set.
                            res = oAPBLDG.UpdateApplication();
                            if (res.IsSuccess)
                            {
                                // The commit happens only after both the deletions and
                                // UpdateApplication have succeeded.
                                oOldAssocPropColl.CommitTransaction("Update Sites");

                                int nKey;
                                string sAppNum;
                                nKey = oAPBLDG.BuildingApplicationKey;
                                sAppNum = oAPBLDG.ApplicationNumber;

                                if (bCloseView)
                                {
                                    // Closes with a success message that includes the application
                                    // number, passing the application key and the viewer applet
                                    // name so that the application viewer is shown next.
                                    this.CloseView(nKey, null, true, true, nKey, "Successfully changed sites for Application #", sAppNum, "", "Welririx.CDR.Building.BldgApplicationViewerApplet", nKey);
                                }
                            }
                            else
                            {
                                // Refreshes the grids so that they show the in-memory state before
                                // the rollback.
                                LoadSitesGrids();
                                oOldAssocPropColl.RollBackTransaction("Update Sites");
                            }
                        }
                        else
                        {
                            LoadSitesGrids();
                            oOldAssocPropColl.RollBackTransaction("Update Sites");
                        }
                    }
                    else
                    {
                        LoadSitesGrids();
                        oOldAssocPropColl.RollBackTransaction("Update Sites");
                    }
                }
                else
                {
                    oOldAssocPropColl.RollBackTransaction("Update Sites");
                }
            }
            else
            {
                // If the collection cannot be created, the user sees a message and the returned
                // result is still Success.
                OpenMessageBox("Cannot create AssociatedProperty collection component.");
            }

            return res;
        }

        /// <summary>
        /// Opens the application type popup, handing it the source path, and sets APTypePopupClosed
        /// as the callback.
        /// </summary>
        public void APTypePopupSearch()
        {
            // The source is where the second search applet will be delegated to from the BPMFieldApplet.
            String source = "/Application/Start Application/Start Application";

            CallChildApplet("Welririx.CDR.Building.BldgApplTypePopupApplet", new EventDelegate(APTypePopupClosed), true, source);
        }

        /// <summary>
        /// Walks the cells of the selected rows. A cell bound to ApplicationType.ApplicationTypeKey
        /// is parsed as an int and applied when it is above 1. A cell bound to
        /// ApplicationType.ApplicationType writes its text into the control named by
        /// VContext.SourceID. Int32.Parse throws on text that is not a number, and the method
        /// otherwise returns Success.
        /// </summary>
        public Result APTypePopupClosed(params object[] val)
        {
            int nApplType;

            if ((val != null) && (val.Length > 0))
            {
                if (val[0] is GridState)
                {
                    GridState oGrid;
                    oGrid = val[0] as GridState;
                    if (oGrid != null)
                    {
                        if (oGrid.SelectedRows.Count > 0)
                        {
                            foreach (GridState.GridRow oRow in oGrid.SelectedRows)
                            {
                                foreach (GridState.GridCell oCell in oRow.Cells)
                                {
                                    // Cells whose column has no ID are skipped before their Bind
                                    // is read.
                                    if (oCell.Column.ID != null)
                                    {
                                        if (oCell.Column.Bind.CompareTo("ApplicationType.ApplicationTypeKey") == 0)
                                        {
                                            //Set ApplicationTypeKey 
                                            nApplType = Int32.Parse(oCell.Value.ToString());

                                            if (nApplType > 1)
                                            {
                                                IBuildingApplication oAPBLD;
                                                oAPBLD = (IBuildingApplication)CompList.GetByID(m_APBLDG);
                                                if (oAPBLD != null)
                                                {
                                                    oAPBLD.ApplicationType.ApplicationTypeKey = nApplType;
                                                }
                                            }
                                        }
                                        else if (oCell.Column.Bind.CompareTo("ApplicationType.ApplicationType") == 0)
                                        {
                                            SetControlValue(VContext.SourceID, oCell.Value.ToString());
                                        }
                                    }            
                                }
                            }
                        }
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// The calling control's id must be in session before the popup opens, because PopupClosed
        /// writes the chosen key back into that control.
        /// </summary>
        public Result BldgApplicationsPopup()
        {
            Result res = Result.Success;

            object[] oParameters = {true};

            VContext.Session[SessionPopupSource] = VContext.SourceID;

            res = CallChildApplet("Welririx.CDR.Building.BldgApplicationsPopupApplet", new EventDelegate(PopupClosed), oParameters);

            return res;
        }

        /// <summary>
        /// Acts only on a GridState when a source id is stored. The session entry is removed at
        /// once, so a repeated callback finds nothing. The inner loop parses the cell bound to the
        /// application key (which throws on text that is not a number) and stops at the first such
        /// cell in each row. The selected key is then written as a string into the source control.
        /// </summary>
        public Result PopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                string sSource = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);

                GridState grid = info[0] as GridState;
                if (grid.SelectedKey != null)
                {
                    foreach (GridState.GridRow GridRow in grid.SelectedRows)
                    {
                        foreach (GridState.GridCell GridCell in GridRow.Cells)
                        {
                            if (GridCell.Column.ID != null && GridCell.Column.Bind.CompareTo("BuildingApplication.BuildingApplicationKey") == 0)
                            {
                                int nBuildingAppKey = 0;
                                nBuildingAppKey = Int32.Parse(GridCell.Value.ToString());
                                if (nBuildingAppKey > 1)
                                {
                                    IBuildingApplication oAPBLD;
                                    oAPBLD = (IBuildingApplication)CompList.GetByID(m_APBLDG);
                                    if (oAPBLD != null)
                                    {}
                                }
                                break;
                            }
                        }
                    }
                    return SetControlValue(sSource, Converter.CastToString(grid.SelectedKey));
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Refreshes the linked sites grid and the associated sites grid
        /// </summary>
        public Result LoadSitesGrids()
        {
            Result res = Result.Success;
            GridState grid;
            GridState grid2;

            // Each grid is looked up with GetControlValueContaining and refreshed only when a
            // value is found. The cast throws if the value is not a GridState, and the method
            // always returns Success.
            grid = (GridState)GetControlValueContaining("grLinkSite");
            grid2 = (GridState)GetControlValueContaining("grAssocProp");
            if(grid!=null)
                grid.Refresh(true);
            if(grid2!=null)
                grid2.Refresh(true);

            return res;
        }

        /// <summary>
        /// Linked entries are first gathered into a separate collection and removed afterwards, so
        /// that AssociatedProperties is not changed while it is being enumerated. res holds the
        /// last Remove result, or Success when nothing is removed. The grids are refreshed even
        /// when the application is missing.
        /// </summary>
        public Result ClearLinkedLocation()
        {
            Result res = Result.Success;
            IBuildingApplication oAPBLDG;

            oAPBLDG = (IBuildingApplication)CompList.GetByID(m_APBLDG);
            if (oAPBLDG != null)
            {
                IAssociatedPropertyCollection oToRemove;
                oToRemove = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.Building.AssociatedPropertyCollection", CurrentUser);
                foreach (IAssociatedProperty oProp in oAPBLDG.AssociatedProperties)
                {
                    if (oProp.isLinkedLocation == true)
                    {
                        oToRemove.Add(oProp);
                    }
                }
                foreach (IAssociatedProperty oProp in oToRemove)
                {
                    res = oAPBLDG.AssociatedProperties.Remove(oProp);
                }
            }
            LoadSitesGrids();
            return res;
        }

        /// <summary>
        /// Chooses the first key above 1, in the order address, property, parcel, asset, and
        /// rebuilds the linked locations from it. When none is set, the linked locations are
        /// cleared. For example, with an address key of 1, a property key of 0 and a parcel key of
        /// 77, the parcel with key 77 is used.
        /// </summary>
        private Result FillLinkedLocation()
        {
            Result res = Result.Success;

            IBuildingApplication oAPBLDG = (IBuildingApplication)this.CompList.GetByID(m_APBLDG);

            if ( oAPBLDG != null )
            {
                if ( oAPBLDG.Address.AddressKey > 1 )
                {
                    res = FillLinkedLocation(ApplicationSiteOption.Address, oAPBLDG.Address.AddressKey);
                }
                else if ( oAPBLDG.Property.PropertyKey > 1 )
                {
                    res = FillLinkedLocation(ApplicationSiteOption.Property, oAPBLDG.Property.PropertyKey);
                }
                else if ( oAPBLDG.Parcel.ParcelKey > 1 )
                {
                    res = FillLinkedLocation(ApplicationSiteOption.Parcel, oAPBLDG.Parcel.ParcelKey);
                }
                else if ( oAPBLDG.Asset.AssetKey > 1 )
                {
                    res = FillLinkedLocation(ApplicationSiteOption.Asset, oAPBLDG.Asset.AssetKey);
                }
                else
                {
                    res = ClearLinkedLocation();
                }
            }

            return res;
        }

        /// <summary>
        /// A key above 1 is written into the site key for the given type, and a key of 1 or less
        /// leaves the site keys unchanged. In both cases the linked entries are cleared and
        /// FillLinkedProperties rebuilds them. Grids are not refreshed here, so callers follow with
        /// LoadSitesGrids.
        /// </summary>
        public Result FillLinkedLocation(ApplicationSiteOption type, int key)
        {
            Result res = Result.Success;
            IBuildingApplication oAPBLDG;

            oAPBLDG = (IBuildingApplication)CompList.GetByID(m_APBLDG);
            if (oAPBLDG != null)
            {
                #region Fill Site Primary Key
                if (key > 1)
                {
                    switch (type)
                    {
                        case ApplicationSiteOption.Address:
                            oAPBLDG.Address.AddressKey = key;
                            break;
                        case ApplicationSiteOption.Parcel:
                            oAPBLDG.Parcel.ParcelKey = key;
                            break;
                        case ApplicationSiteOption.Property:
                            oAPBLDG.Property.PropertyKey = key;
                            break;
                        case ApplicationSiteOption.Asset:
                            oAPBLDG.Asset.AssetKey = key;
                            break;
                    }
                }
                #endregion
                #region  Fill All Other Properties
                res = ClearLinkedLocation();
                if (res.IsSuccess)
                {
                    res = oAPBLDG.FillLinkedProperties();
                }
                #endregion
            }
            return res;
        }

        /// <summary>
        /// Returns the result of the address child's OnValidate, or Success when no address child
        /// applet exists.
        /// </summary>
        private Result CheckAddress()
        {
            Result res = Result.Success;

            VisualDelegate bpmfAddr = this.FindChild("Welririx.Property.AddressFullApplet");
            if (bpmfAddr != null)
            {
                return CallChildApplet(bpmfAddr, "OnValidate");
            }

            return res;
        }

        /// <summary>
        /// Turns each component picked on the map into a new associated site, typed by the first
        /// interface it matches in the order address, parcel, property, asset. Assets count only
        /// when HasAsset is set. Each one goes through OnAssocPopupClosed, whose type and key test
        /// and validation decide whether it is added. The method returns Success.
        /// </summary>
        public Result OnSelectFromMapDrawer(ComponentList complist)
        {
            Result res = Result.Success;
            IDictionaryEnumerator oEnum = (IDictionaryEnumerator)complist.GetEnumerator();
            if (oEnum != null)
            {
                while (oEnum.MoveNext())
                {
                    object[] obj = new object[1];
                    IComponent oComponent = oEnum.Value as IComponent;
                    IAssociatedProperty oAssocProp = NewComponent<IAssociatedProperty>();
                    if (oComponent != null)
                    {
                        if (oComponent is IAddress)
                        {
                            oAssocProp.Address.AddressKey = ((IAddress)oComponent).AddressKey;
                            oAssocProp.Type = ApplicationSiteOption.Address;
                        }
                        else if (oComponent is IParcel)
                        {
                            oAssocProp.Parcel.ParcelKey = ((IParcel)oComponent).ParcelKey;
                            oAssocProp.Type = ApplicationSiteOption.Parcel;
                        }
                        else if (oComponent is IPropertyInformation)
                        {
                            oAssocProp.Property.PropertyKey = ((IPropertyInformation)oComponent).PropertyKey;
                            oAssocProp.Type = ApplicationSiteOption.Property;
                        }
                        else if (oComponent is IBaseAsset && this.HasAsset)
                        {
                            oAssocProp.Asset.AssetKey = ((IBaseAsset)oComponent).AssetKey;
                            oAssocProp.Type = ApplicationSiteOption.Asset;
                        }
                        obj[0] = oAssocProp;
                        OnAssocPopupClosed(obj);
                    }
                    else
                    {
                        OpenMessageBox("Unable to get Component from the CompList.");
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// For each component chosen for removal on the map, it marks the associated sites of the
        /// same type and key. Assets match by key alone, so every entry on that asset is marked
        /// whatever its floor, room or linear range. The removals and the grid refresh run after
        /// each enumerated component.
        /// </summary>
        public Result OnRemoveFromMapDrawer(ComponentList complist)
        {
            Result res = Result.Success;
            IBuildingApplication oAPBLDG = (IBuildingApplication)this.CompList.GetByID(m_APBLDG);
            IDictionaryEnumerator oEnum = (IDictionaryEnumerator)complist.GetEnumerator();

            IAssociatedPropertyCollection oToRemove;
            oToRemove = (IAssociatedPropertyCollection)NewComponent("Welririx.CDR.Building.AssociatedPropertyCollection");

            if (oEnum != null)
            {
                while (oEnum.MoveNext())
                {
                    IComponent oComponent = oEnum.Value as IComponent;
                    if (oComponent != null)
                    {
                        foreach (IAssociatedProperty oProp in oAPBLDG.AssociatedProperties)
                        {
                            switch (oProp.Type)
                            {
                                case ApplicationSiteOption.Address:
                                    if (oComponent is IAddress &&
                                        oProp.Address.AddressKey == ((IAddress)oComponent).AddressKey)
                                    {
                                        oToRemove.Add(oProp);
                                    }
                                    break;
                                case ApplicationSiteOption.Parcel:
                                    if (oComponent is IParcel &&
                                        oProp.Parcel.ParcelKey == ((IParcel)oComponent).ParcelKey)
                                    {
                                        oToRemove.Add(oProp);
                                    }
                                    break;
                                case ApplicationSiteOption.Property:
                                    if (oComponent is IPropertyInformation &&
                                        oProp.Property.PropertyKey == ((IPropertyInformation)oComponent).PropertyKey)
                                    {
                                        oToRemove.Add(oProp);
                                    }
                                    break;
                                case ApplicationSiteOption.Asset:
                                    if (oComponent is IBaseAsset &&
                                        oProp.Asset.AssetKey == ((IBaseAsset)oComponent).AssetKey)
                                    {
                                        oToRemove.Add(oProp);
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        OpenMessageBox("Unable to get BuildingApplication from the CompList.");
                    }
                    foreach (IAssociatedProperty oProp in oToRemove)
                    {
                        oAPBLDG.AssociatedProperties.Remove(oProp);
                    }
                    res = RefreshAssocPropGrid();
                }
            }
            return res;
        }

        /// <summary>
        /// Writes the coordinates and calls Update at once, so they are stored outside the save
        /// handler and its transactions. It returns Success whatever Update reports.
        /// </summary>
        public Result OnMapDrawerSetLocationXY(double X, double Y)
        {
            Result res = Result.Success;
            IBuildingApplication oAPBLDG = (IBuildingApplication)this.CompList.GetByID(m_APBLDG);
            if (oAPBLDG != null)
            {
                oAPBLDG.XCoordinate = X;
                oAPBLDG.YCoordinate = Y;
                oAPBLDG.Update();
            }

            return res;
        }

        /// <summary>
        /// Needs a loaded component with an int primary key above 1. The site key and drop-down are
        /// set first, and OnSelectSiteRule then reads the drop-down and clears the other site
        /// types, so only the chosen key remains for FillLinkedLocation. An asset without HasAsset
        /// changes nothing, but the rule still runs with the current drop-down value.
        /// </summary>
        public Result OnMapDrawerSetLocation(IComponent SelectedComp)
        {
            Result res = Result.Success;
            IBuildingApplication oAPBLDG = (IBuildingApplication)this.CompList.GetByID(m_APBLDG);
            if (oAPBLDG == null)
            {
                OpenMessageBox("Unable to get Application from the CompList.");
                return res;
            }
            if (SelectedComp != null && SelectedComp.IsLoaded && SelectedComp.PrimaryKey is int && Converter.CastToInt(SelectedComp.PrimaryKey) > 1)
            {
                if (SelectedComp is IAddress)
                {
                    SetControlValue("ddbSiteType", "address");
                    oAPBLDG.Address.AddressKey = ((IAddress)SelectedComp).AddressKey;
                }
                else if (SelectedComp is IBaseAsset)
                {
                    if (this.HasAsset)
                    {
                        SetControlValue("ddbSiteType", "asset");
                        oAPBLDG.Asset.AssetKey = ((IBaseAsset)SelectedComp).AssetKey;
                    }
                }
                else if (SelectedComp is IParcel)
                {
                    SetControlValue("ddbSiteType", "parcel");
                    oAPBLDG.Parcel.ParcelKey = ((IParcel)SelectedComp).ParcelKey;
                }
                else if (SelectedComp is IPropertyInformation)
                {
                    SetControlValue("ddbSiteType", "property");
                    oAPBLDG.Property.PropertyKey = ((IPropertyInformation)SelectedComp).PropertyKey;
                }

                this.OnSelectSiteRule();
                FillLinkedLocation();
                LoadSitesGrids();

            }
            return res;
        }

        /// <summary>
        /// Opens the property search popup with PropertyIDPopupClosed as the callback.
        /// </summary>
        public Result PropertyIDPopupSearch()
        {
            Result res = Result.Success;
            object[] oParameters = { true };

            res = CallChildApplet("Welririx.CDR.PropertySearchPopupApplet", new EventDelegate(PropertyIDPopupClosed), oParameters);
            return res;
        }

        public Result PropertyIDPopupClosed(params object[] val)
        {
            Result res = Result.Success;

            IBuildingApplication oAPBLD;
            oAPBLD = (IBuildingApplication)CompList.GetByID(m_APBLDG);
            // Resets the property key to 1 first, so a popup closed without a usable choice leaves
            // no property selected. An argument whose string form is "null" is treated the same
            // way.
            oAPBLD.Property.PropertyKey = 1;

            if (val != null && val.Length > 0 && val[0].ToString() != "null")
            {
                int nPropertyKey;
                // SelectedKey must be a boxed int, or the cast throws.
                nPropertyKey = (int)((GridState)val[0]).SelectedKey;
                if (nPropertyKey > 1)
                {
                    // Set the Site Key
                    oAPBLD.Property.PropertyKey = nPropertyKey;

                    // Loads the property (used to autofill below)
                    res = oAPBLD.Property.LoadByKey();

                    // If the property returns successfully, we need to fill the site information
                    if (res.IsSuccess && !res.IsNoDataFound)
                    {
                        res = FillLinkedLocation(ApplicationSiteOption.Property, nPropertyKey);

                        if (res.IsSuccess)
                        {
                            res = LoadSitesGrids();
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Either adds or subtracts the site rule validations function to the delegate depending on the site chosen.
        /// </summary>
        public void OnSelectSiteRule()
        {
            // Reads the site type chosen in ddbSiteType and clears the linked locations first.
            // "address" removes the asset child applets, and every other type clears the address
            // child applet. The chosen type then clears the other site keys, the floor, the room
            // and the linear values, and SwapInfoControl runs last. An unknown value only clears
            // the address child before the swap.
            string strSiteRule = (string)GetControlValue("ddbSiteType");
            IBuildingApplication oAPBLD;
            oAPBLD = (IBuildingApplication)CompList.GetByID(m_APBLDG);
            if (oAPBLD != null)
            {
                this.ClearLinkedLocation();

                if (strSiteRule == "address")
                {
                    ClearChildAsset();
                    this.PrimarySite = "address";
                    oAPBLD.Parcel.Clear();
                    oAPBLD.Property.Clear();
                    oAPBLD.Asset.Clear();
                    oAPBLD.BuildingFloor.Clear();
                    oAPBLD.BuildingRoom.Clear();

                    oAPBLD.LinearFromFeet = 0;
                    oAPBLD.LinearFromMeters = 0;
                    oAPBLD.LinearToFeet = 0;
                    oAPBLD.LinearToMeters = 0;
                }
                else
                {
                    ClearChildAddress();
                    if (strSiteRule == "parcel")
                    {
                        ClearChildAsset();
                        this.PrimarySite = "parcel";
                        oAPBLD.Address.Clear();
                        oAPBLD.Property.Clear();
                        oAPBLD.Asset.Clear();
                        oAPBLD.BuildingFloor.Clear();
                        oAPBLD.BuildingRoom.Clear();

                        oAPBLD.LinearFromFeet = 0;
                        oAPBLD.LinearFromMeters = 0;
                        oAPBLD.LinearToFeet = 0;
                        oAPBLD.LinearToMeters = 0;
                    }
                    else if (strSiteRule == "property")
                    {
                        ClearChildAsset();
                        this.PrimarySite = "property";
                        oAPBLD.Parcel.Clear();
                        oAPBLD.Address.Clear();
                        oAPBLD.Asset.Clear();
                        oAPBLD.BuildingFloor.Clear();
                        oAPBLD.BuildingRoom.Clear();

                        oAPBLD.LinearFromFeet = 0;
                        oAPBLD.LinearFromMeters = 0;
                        oAPBLD.LinearToFeet = 0;
                        oAPBLD.LinearToMeters = 0;
                    }
                    else if (strSiteRule == "asset")
                    {
                        // The asset branch keeps the current asset key, floor, room and linear
                        // values, unlike the other branches, so an asset chosen earlier survives
                        // switching back to "asset".
                        this.PrimarySite = "asset";

                        oAPBLD.Parcel.Clear();
                        oAPBLD.Address.Clear();
                        oAPBLD.Property.Clear();

                        // When the asset control is locked, the OriginalAsset snapshot is restored
                        // and the linked locations and grids are rebuilt from it, because the user
                        // cannot enter these values.
                        if (this.DisableAssetControl)
                        {
                            oAPBLD.Asset.AssetKey = this.OriginalAsset.Asset.AssetKey;
                            oAPBLD.LinearFromFeet = this.OriginalAsset.LinearFromFeet;
                            oAPBLD.LinearFromMeters = this.OriginalAsset.LinearFromMeters;
                            oAPBLD.LinearToFeet = this.OriginalAsset.LinearToFeet;
                            oAPBLD.LinearToMeters = this.OriginalAsset.LinearToMeters;
                            oAPBLD.BuildingFloor.FloorDetailKey = this.OriginalAsset.BuildingFloor.FloorDetailKey;
                            oAPBLD.BuildingRoom.RoomDetailKey = this.OriginalAsset.BuildingRoom.RoomDetailKey;

                            FillLinkedLocation();
                            LoadSitesGrids();
                        }
                    }
                }
                this.SwapInfoControl();
            }
            else
            {
                OpenMessageBox("Unable to get BuildingApplication from the CompList.");
            }
        }

        /// <summary>
        /// Calls ClearAddress on the address child with the argument false, or returns Success when
        /// no such child exists.
        /// </summary>
        private Result ClearChildAddress()
        {
            Result res = Result.Success;

            VisualDelegate bpmfAddr = this.FindChild("Welririx.Property.AddressFullApplet");
            if (bpmfAddr != null)
            {
                return CallChildApplet(bpmfAddr, "ClearAddress", new object[] { false });
            }

            return res;
        }

        /// <summary>
        /// The ids of matching children (AppletID containing
        /// "Welririx.AssetManagement.AssetControl") are collected first and removed afterwards, so
        /// that ChildDelegates is not changed while it is being enumerated.
        /// </summary>
        private void ClearChildAsset()
        {
            ArrayList remove = new ArrayList();
            foreach (VisualDelegate oDelegate in this.ChildDelegates)
            {
                if (oDelegate.AppletID.Contains("Welririx.AssetManagement.AssetControl"))
                {
                    remove.Add(oDelegate.AppletID);
                }
            }

            foreach (string appletId in remove)
            {
                this.RemoveChild(appletId);
            }
        }

        /// <summary>
        /// Maps PrimarySite to the user control shown in ctlInfo. Any other value leaves ctlInfo
        /// unchanged and res at Success. The value, including "blank", is always written back into
        /// ddbSiteType.
        /// </summary>
        private Result SwapInfoControl()
        {
            Result res = Result.Success;

            if (this.PrimarySite == "property")
            {
                res = this.SwapView("ctlInfo", Utilities.UrlCombine(this.PagePath, "InfoProperty.ascx"));
            }
            else if (this.PrimarySite == "address")
            {
                res = this.SwapView("ctlInfo", Utilities.UrlCombine(this.PagePath, "InfoAddress.ascx"));
            }
            else if (this.PrimarySite == "asset")
            {
                res = this.SwapView("ctlInfo", Utilities.UrlCombine(this.PagePath, "InfoAsset.ascx"));
            }
            else if (this.PrimarySite == "parcel")
            {
                res = this.SwapView("ctlInfo", Utilities.UrlCombine(this.PagePath, "InfoParcel.ascx"));
            }
            else if (this.PrimarySite == "blank")
            {
                res += this.SwapView("ctlInfo", Utilities.UrlCombine(this.PagePath, "BldgDetailBlankPage.ascx"));
            }

            this.SetControlValue("ddbSiteType", this.PrimarySite);
            return res;
        }

        /// <summary>
        /// Forwards to OnAssocPropAdd and returns its result.
        /// </summary>
        public Result Continue()
        {
            Result res = Result.Success;

            res = res + OnAssocPropAdd();
            return res;
        }

        /// <summary>
        /// Refreshes both the linked and the associated site grids through LoadSitesGrids.
        /// </summary>
        public Result RefreshAssocPropGrid()
        {
            return LoadSitesGrids();
        }

        /// <summary>
        /// Every key listed in the grid's DeletedKeys is removed from the in-memory collection, and
        /// each key is cast to int. The grid is refreshed in every case, and the method returns
        /// Success.
        /// </summary>
        public Result OnAssocPropDelete()
        {
            Result res = Result.Success;
            IBuildingApplication oAPBLD;
            oAPBLD = (IBuildingApplication)CompList.GetByID(m_APBLDG);

            if (oAPBLD != null)
            {
                GridState oAssocPropGrid = (GridState)GetControlValueContaining("grAssocProp");
                if (oAssocPropGrid != null)
                {
                    foreach (int oKey in oAssocPropGrid.DeletedKeys)
                    {
                        oAPBLD.AssociatedProperties.RemoveByKey(oKey);
                    }

                }
                else
                {
                    OpenMessageBox("Could not get GridState.");
                }
            }
            else
            {
                OpenMessageBox("Could not get Building Application from CompList.");
            }
            this.RefreshAssocPropGrid();

            return res;
        }

        /// <summary>
        /// Passes only when isAssocPropADuplicate reports NoDataFound and the site is not the
        /// primary site itself, using the same per-type test as the save handler, with rounding to
        /// 4 places for assets. Each failure shows a localised message. It returns false without a
        /// message when the application is missing.
        /// </summary>
        private bool ValidateAssociatedSite(IAssociatedProperty oProp)
        {
            Result res = Result.Success;
            bool pass = false;

            String sDupMsg = "AssocLinked";
            String sSamePrim = "AssocAsPrimary";

            IBuildingApplication oAPBLD;
            oAPBLD = (IBuildingApplication)CompList.GetByID(m_APBLDG);
            if (oAPBLD != null)
            {
                if (oAPBLD.isAssocPropADuplicate(oProp).IsNoDataFound)
                {
                    bool duplicate = false;
                    //check address
                    switch (oProp.Type)
                    {
                        case ApplicationSiteOption.Address:
                            if (oAPBLD.Address.AddressKey == oProp.Address.AddressKey)
                            {
                                duplicate = true;
                            }
                            break;
                        case ApplicationSiteOption.Parcel:
                            if (oAPBLD.Parcel.ParcelKey == oProp.Parcel.ParcelKey)
                            {
                                duplicate = true;
                            }
                            break;
                        case ApplicationSiteOption.Property:
                            if (oAPBLD.Property.PropertyKey == oProp.Property.PropertyKey)
                            {
                                duplicate = true;
                            }
                            break;
                        case ApplicationSiteOption.Asset:
                            if (oAPBLD.Asset.AssetKey == oProp.Asset.AssetKey &&
                                oAPBLD.BuildingFloor.FloorDetailKey == oProp.BuildingFloor.FloorDetailKey &&
                                oAPBLD.BuildingRoom.RoomDetailKey == oProp.BuildingRoom.RoomDetailKey &&
                                Math.Round(oAPBLD.LinearFromFeet, 4) == Math.Round(oProp.LinearFromFeet, 4) &&
                                Math.Round(oAPBLD.LinearFromMeters, 4) == Math.Round(oProp.LinearFromMeters, 4) &&
                                Math.Round(oAPBLD.LinearToFeet, 4) == Math.Round(oProp.LinearToFeet, 4) &&
                                Math.Round(oAPBLD.LinearToMeters, 4) == Math.Round(oProp.LinearToMeters, 4))
                            {
                                duplicate = true;
                            }
                            break;
                    }

                    if (!duplicate)
                    {
                        pass = true;
                    }
                    else
                    {
                        OpenMessageBox(LoadLocalString(sSamePrim));
                    }
                }
                else
                {
                    OpenMessageBox(LoadLocalString(sDupMsg));
                }
            }
            return pass;
        }
            /// <summary>
            /// updates an AssocProp, right now there's no way validate an update to isLinkedLocation variable from the AssextSelectApplet
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
        public Result OnAssocPropChange(params object[] obj)
        {
            // Validates the child applets, then finds the entry with the key in obj[0] and copies
            // it into a new detached component. The select applet edits only that copy, so the
            // list is unchanged until OnAssocChangeClosed accepts the result.
            IBuildingApplication oAPBLD;
            oAPBLD = (IBuildingApplication)CompList.GetByID(m_APBLDG);
            Result res = Result.Success;

            res = ValidateChildApplets();
            if (res.IsSuccess && oAPBLD != null)
            {
                IAssociatedProperty oAssocProp = NewComponent<IAssociatedProperty>();
                res = oAPBLD.AssociatedProperties.FindByKey(obj[0], ref oAssocProp);
                IAssociatedProperty oLastValue = NewComponent<IAssociatedProperty>();
                ///save old AssociacedProperty so that we can use the information to repopulate the child applet
                res = res + oLastValue.CopyFrom(oAssocProp);
                res = res + CallChildApplet("Welririx.CDR.Building.BldgAssociatedPropertySelectApplet", new EventDelegate(OnAssocChangeClosed), oLastValue);
            }
            return res;
        }
        /// <summary>
        /// A little different from OnAssocPopupClosed, as here we need to find the component to remove, while there
        /// we have a seperate component that doesn't exist inside the componentlist
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public Result OnAssocChangeClosed(params object[] obj)
        {
            // Validates the edited copy, then finds the list entry with the same key and copies
            // the editable values into it. AssociatedPropertyKey and isLinkedLocation of the list
            // entry are left as they are. BuildingFloor and BuildingRoom are assigned as objects,
            // while the other sites copy only their keys.
            Result res = Result.Success;
            if (obj.Length != 0)
            {
                IAssociatedProperty oNewAssocProp;
                oNewAssocProp = (IAssociatedProperty)obj[0];
                if (oNewAssocProp != null)
                {
                    IBuildingApplication oAPBLD;
                    oAPBLD = (IBuildingApplication)CompList.GetByID(m_APBLDG);

                    if (oAPBLD != null)
                    {
                        if (ValidateAssociatedSite(oNewAssocProp))
                        {
                            IAssociatedProperty oOldAssocProp = NewComponent<IAssociatedProperty>();
                            res = oAPBLD.AssociatedProperties.FindByKey(oNewAssocProp.AssociatedPropertyKey, ref oOldAssocProp);
                            ///Update the information in the component that's inside the componentlist,
                            ///copying only the values that can change and leaving its own key untouched.
                            oOldAssocProp.Type = oNewAssocProp.Type;
                            oOldAssocProp.SiteRelationship = oNewAssocProp.SiteRelationship;
                            oOldAssocProp.SiteStatus = oNewAssocProp.SiteStatus;
                            oOldAssocProp.StartDateTime = oNewAssocProp.StartDateTime;
                            oOldAssocProp.EndDateTime = oNewAssocProp.EndDateTime;
                            oOldAssocProp.Comments = oNewAssocProp.Comments;
                            oOldAssocProp.Address.AddressKey = oNewAssocProp.Address.AddressKey;
                            oOldAssocProp.Asset.AssetKey = oNewAssocProp.Asset.AssetKey;
                            oOldAssocProp.Property.PropertyKey = oNewAssocProp.Property.PropertyKey;
                            oOldAssocProp.Parcel.ParcelKey = oNewAssocProp.Parcel.ParcelKey;
                            oOldAssocProp.BuildingFloor = oNewAssocProp.BuildingFloor;
                            oOldAssocProp.BuildingRoom = oNewAssocProp.BuildingRoom;
                            oOldAssocProp.LinearFromFeet = oNewAssocProp.LinearFromFeet;
                            oOldAssocProp.LinearToFeet = oNewAssocProp.LinearToFeet;
                            oOldAssocProp.LinearFromMeters = oNewAssocProp.LinearFromMeters;
                            oOldAssocProp.LinearToMeters = oNewAssocProp.LinearToMeters;
                            res = res + RefreshAssocPropGrid();
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Child validation must succeed with a severity other than Warning. The select applet then
        /// opens with null, so it starts empty, and OnAssocPopupClosed handles the result.
        /// </summary>
        public Result OnAssocPropAdd()
        {
            Result res = Result.Success;
            res = ValidateChildApplets();

            if (res.IsSuccess && res.Severity != ResultSeverity.Warning)
            {
                res = CallChildApplet("Welririx.CDR.Building.BldgAssociatedPropertySelectApplet", new EventDelegate(OnAssocPopupClosed),null);
            }

            return res;
        }

        /// <summary>
        /// Accepts the entry only when the key for its Type is above 1. For example, a Parcel entry
        /// with ParcelKey 1 is ignored. It then takes NextAvailableKey, is marked as not linked,
        /// and is added only if ValidateAssociatedSite passes.
        /// </summary>
        public Result OnAssocPopupClosed(params object[] obj)
        {
            Result res = Result.Success;

            if (obj.Length != 0)
            {
                IAssociatedProperty oAssocProp = (IAssociatedProperty)obj[0];
                if (oAssocProp != null)
                {
                    //Insert the Associated Site
                    if ((oAssocProp.Type == ApplicationSiteOption.Address && oAssocProp.Address.AddressKey > 1) ||
                        (oAssocProp.Type == ApplicationSiteOption.Asset && oAssocProp.Asset.AssetKey > 1 ) ||
                        (oAssocProp.Type == ApplicationSiteOption.Parcel && oAssocProp.Parcel.ParcelKey > 1  ) ||
                        (oAssocProp.Type == ApplicationSiteOption.Property && oAssocProp.Property.PropertyKey > 1 ))
                    {
                        IBuildingApplication oAPBLD;
                        oAPBLD = (IBuildingApplication)CompList.GetByID(m_APBLDG);
                        if (oAPBLD != null)
                        {
                            //Get new AssociatedPropertyKey
                            oAssocProp.AssociatedPropertyKey = oAPBLD.AssociatedProperties.NextAvailableKey;
                            oAssocProp.isLinkedLocation = false;

                            //Check the data model constrains
                            if (ValidateAssociatedSite(oAssocProp))
                            {
                                oAPBLD.AssociatedProperties.Add(oAssocProp);
                                res = this.RefreshAssocPropGrid();
                            }
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Opens the system popup for the BuildingApplication.Parcel.ParcelID field, with
        /// OnParcelPopupClosed as the callback.
        /// </summary>
        public Result OnParcelPopup()
        {
            Result res = Result.Success;
            res = this.SystemPopupSearch("Welririx.CDR.Building.BuildingApplication", "BuildingApplication.Parcel.ParcelID", new EventDelegate(OnParcelPopupClosed));
            return res;
        }

        public Result OnParcelPopupClosed(params object[] obj)
        {
            Result res = Result.Success;
            int nParcelKey = 1;

            if (obj != null && obj.Length > 0 && obj[0] is GridState)
            {
                GridState oGrid;
                oGrid = obj[0] as GridState;
                if (oGrid != null)
                {
                    // SelectedKey must be a boxed int. SystemPopupClosed runs before the linked
                    // locations are rebuilt from that parcel key.
                    nParcelKey = (int)oGrid.SelectedKey;
                }
                this.SystemPopupClosed(obj);
                res = FillLinkedLocation(ApplicationSiteOption.Parcel, nParcelKey);
                if (res.IsSuccess)
                {
                    res = LoadSitesGrids();
                }
            }

            return res;
        }

        public Result OnPropertyIDChanged()
        {
            Result res = Result.Success;
            // Looks up the property by the typed id. When it is found, its key (kept at 1 unless
            // above 1) becomes the primary property and the linked locations are rebuilt. When the
            // lookup fails or finds nothing, the property key goes back to 1 and the linked
            // locations are cleared. For example, an id that matches no property takes the
            // clearing path.
            string strPropID = (string)GetControlValueContaining("hebPropertyID");
            IPropertyInformation oProperty = (IPropertyInformation)ServerApplication.NewComponent("Welririx.Property.PropertyInformation", null, this.CurrentUser);
            oProperty.PropertyID = strPropID;
            res = oProperty.LoadByID();
            if (res.IsSuccess && !res.IsNoDataFound)
            {
                IBuildingApplication oAPBLD;
                oAPBLD = (IBuildingApplication)CompList.GetByID(m_APBLDG);
                oAPBLD.Property.PropertyKey = 1;
                if (oProperty.PropertyKey > 1)
                {
                    // Set the Site Key
                    oAPBLD.Property.PropertyKey = oProperty.PropertyKey;
                }

                res = FillLinkedLocation(ApplicationSiteOption.Property, oProperty.PropertyKey);

                if (res.IsSuccess)
                {
                    res = this.LoadSitesGrids();
                }
            }
            else
            {
                //clear property primary site first
                IBuildingApplication oApp = (IBuildingApplication)CompList.GetByID(m_APBLDG);
                if (oApp != null)
                {
                    oApp.Property.PropertyKey = 1;
                }

                // Clear the linked location grid.
                res = this.ClearLinkedLocation();
                res = res + this.LoadSitesGrids();
            }

            return res;
        }

        public Result OnParcelIDChanged()
        {
            Result res = Result.Success;
            // Works the same way as the property id handler, but for ebParcelID and the parcel
            // key.
            string strParcelID = (string)GetControlValueContaining("ebParcelID");
            IParcel oParcel = (IParcel)ServerApplication.NewComponent("Welririx.Property.Parcel", null, this.CurrentUser);
            oParcel.ParcelID = strParcelID;
            res = oParcel.LoadByID();
            if (res.IsSuccess && !res.IsNoDataFound)
            {
                IBuildingApplication oAPBLD;
                oAPBLD = (IBuildingApplication)CompList.GetByID(m_APBLDG);
                oAPBLD.Parcel.ParcelKey = 1;
                if (oParcel.ParcelKey > 1)
                {
                    oAPBLD.Parcel.ParcelKey = oParcel.ParcelKey;
                }

                res = FillLinkedLocation(ApplicationSiteOption.Parcel, oParcel.ParcelKey);

                if (res.IsSuccess)
                {
                    res = this.LoadSitesGrids();
                }
            }
            else
            {
                IBuildingApplication oApp = (IBuildingApplication)CompList.GetByID(m_APBLDG);
                if (oApp != null)
                {
                    oApp.Parcel.ParcelKey = 1;
                }

                res = ClearLinkedLocation();
                res = res + LoadSitesGrids();
            }

            return res;
        }

        public Result OnAssetIDChanged()
        {
            Result res = Result.Success;

            // The child applets must validate with a severity other than Warning. The linked
            // locations are rebuilt only when the primary site is an asset, so an asset id changed
            // while another type is primary does not touch them.
            res = this.ValidateChildApplets();
            if (res.IsSuccess && res.Severity != ResultSeverity.Warning)
            {
                // Only allow the recalculation of the fill linked locations
                // if the primary site is an asset.
                if (this.PrimarySite == "asset")
                {
                    res = this.FillLinkedLocation();

                    // Refresh the location grid.
                    if (res.IsSuccess)
                    {
                        res = this.LoadSitesGrids();
                    }
                }
            }

            return res;
        }

        public Result OnAssetPopupClosed(params object[] val)
        {
            Result result = Result.Success;

            if (val.Length > 0 && val[0] is GridState)
            {
                // The selected key is converted with Converter.CastToInt, and the linked locations
                // and grids are rebuilt from that asset.
                result = this.FillLinkedLocation(ApplicationSiteOption.Asset, Converter.CastToInt(((GridState)val[0]).SelectedKey));
                if (result.IsSuccess)
                {
                    result = this.LoadSitesGrids();
                }
            }

            return result;
        }

        public Result OnAddressPopupClosed(int key)
        {
            Result res = Result.Success;

            // The address key passed in is used directly, and a key of 1 or less leaves the site
            // keys unchanged.
            res = this.FillLinkedLocation(ApplicationSiteOption.Address, key);

            if (res.IsSuccess)
            {
                res = this.LoadSitesGrids();
            }

            return res;
        }

        public Result OnLocationInfoViewer(params object[] obj)
        {
            Result res = Result.Success;
            if(obj != null && obj.Length >= 1)
            {
                // obj[0] must be a boxed int holding the grid key. The first associated site with
                // that key opens the viewer for its type. For an asset, both linear from and to at
                // or below 0 open the asset viewer, otherwise the roadway viewer. For example,
                // from 0 and to 150 opens the roadway viewer. It returns Success when nothing
                // matches.
                int nGridKey=(int)obj[0];
                IBuildingApplication oAPBLD;
                oAPBLD = (IBuildingApplication)CompList.GetByID(m_APBLDG);
                if (oAPBLD != null)
                {
                    foreach (IAssociatedProperty oAssocProp in oAPBLD.AssociatedProperties)
                    {
                        if (oAssocProp.AssociatedPropertyKey == nGridKey)
                        {
                            switch (oAssocProp.Type)
                            {
                                case ApplicationSiteOption.Address:
                                    res = this.CallChildApplet("Welririx.Property.AddressViewerApplet", null, oAssocProp.Address.AddressKey, true);
                                    break;
                                case ApplicationSiteOption.Asset:
                                    if(oAssocProp.LinearFromFeet <= 0 && oAssocProp.LinearToFeet <= 0)
                                    {
                                        res = this.CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, oAssocProp.Asset.AssetKey, true);
                                    }
                                    else
                                    {
                                        res = this.CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, oAssocProp.Asset.AssetKey, oAssocProp.LinearFromFeet, oAssocProp.LinearToFeet, true, true);
                                    }
                                    break;
                                case ApplicationSiteOption.Parcel:
                                    res = this.CallChildApplet("Welririx.Property.ParcelViewerApplet", null, oAssocProp.Parcel.ParcelKey, true);
                                    break;
                                case ApplicationSiteOption.Property:
                                    res = this.CallChildApplet("Welririx.Property.PropertyViewerApplet", null, oAssocProp.Property.PropertyKey, true);
                                    break;
                            }
                            break;
                        }
                    }
                }

            }
            return res;
        }

        #region All Other Methods
        /// <summary>
        /// Sets Access control to the grid
        /// </summary>
        /// <returns></returns>
        protected Result SetAccess()
        {
            // Builds the rights paths from the application type name and the status code. Each
            // grid right passes one path under Application Types and one under Status Codes to
            // HaveAccRight. The map button needs both HasAccess checks to pass.
            Result res = Result.Success;

            IBuildingApplication oApp = (IBuildingApplication)this.CompList.GetByID(m_APBLDG);
            if (oApp != null)
            {
                string sApTypeString = oApp.ApplicationType.ApplicationType;

                Grid oAssocApplGrid = (Grid)FindControl(GetDecoratedName("grAssocProp"));
                if (oAssocApplGrid != null)
                {
                    oAssocApplGrid.CanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + sApTypeString + "/Application/View Application/Action Menu/Change Sites/Associated Sites/Add", "CDR/Building/Status Codes/Application/View Application/Action Menu/Change Sites/Associated Sites/Add/Status/" + oApp.BuildingApplicationStatus.Code);
                    oAssocApplGrid.CanDelete = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + sApTypeString + "/Application/View Application/Action Menu/Change Sites/Associated Sites/Delete", "CDR/Building/Status Codes/Application/View Application/Action Menu/Change Sites/Associated Sites/Delete/Status/" + oApp.BuildingApplicationStatus.Code);
                    oAssocApplGrid.CanEdit = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + sApTypeString + "/Application/View Application/Action Menu/Change Sites/Associated Sites/Update", "CDR/Building/Status Codes/Application/View Application/Action Menu/Change Sites/Associated Sites/Update/Status/" + oApp.BuildingApplicationStatus.Code);
                    oAssocApplGrid.Visible = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + sApTypeString + "/Application/View Application/Action Menu/Change Sites/Associated Sites/View", "CDR/Building/Status Codes/Application/View Application/Action Menu/Change Sites/Associated Sites/View/Status/" + oApp.BuildingApplicationStatus.Code);
                }

                bool bHasMapViewPermission = this.CurrentUser.HasAccess("CDR",
                                                                       "Building",
                                                                       "Application Types",
                                                                       oApp.ApplicationType.ApplicationType,
                                                                       "Application",
                                                                       "View Application",
                                                                       "Action Menu",
                                                                       "Change Sites",
                                                                       "View Map"
                    )
                                             &&
                                             this.CurrentUser.HasAccess("CDR",
                                                                        "Building",
                                                                        "Status Codes",
                                                                        "Application",
                                                                        "View Application",
                                                                        "Action Menu",
                                                                        "Change Sites",
                                                                        "View Map",
                                                                        "View",
                                                                        "Status",
                                                                        oApp.BuildingApplicationStatus.Code
                    );
                // Queues a command that disables btnMapDrawer whenever the map view permission is
                // missing.
                res = res + this.Page.AddCommand(new CmdSetInternalButtonDisabled("btnMapDrawer", !bHasMapViewPermission));
            }

            return res;
        }

        /// <summary>
        /// Checks for the ApplicationProcessState, if it's the first one, then it won't do anything
        /// otherwise it will CheckConstraints and see it the sites will be disabled.
        /// </summary>
        /// <returns></returns>
        private Result InitialLoadCheckConstraints()
        {
            // Loads the Site constraint, and then the AssociatedSites constraint, for the
            // application's current process state. Required, DisplayOnly and NotVisible change the
            // flags and controls, while NotRequired and Allowed reset the required flag. The Site
            // switch runs only when both the linked grid and the drop-down are found.
            Result res = Result.Success;
            IBuildingApplication oAPBLD = (IBuildingApplication)this.CompList.GetByID(m_APBLDG);
            if (oAPBLD != null)
            {
                // The same test as in InitialLoad, so process state keys of 0 or 1 skip all
                // constraint loading.
                if (oAPBLD.ProcessState.ProcessStateKey > 1)
                {
                    //Check Site Binding
                    IConstraint oConstraint;
                    oConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Building.Constraint", null, this.CurrentUser);
                    if (oConstraint != null)
                    {
                        DBOperativeCollection oOperativeCollection = new DBOperativeCollection();
                        oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.ConstraintControlType", ComparisonOperator.Equal, CDRConstraintControlEnum.Site));
                        oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, oAPBLD.ProcessState.ProcessStateKey));
                        res = oConstraint.Load(oOperativeCollection);
                        if (res.IsSuccess && !res.IsNoDataFound)
                        {
                            if (oConstraint.Setting != CDRConstraintsEnum.NotRequired && oConstraint.Setting != CDRConstraintsEnum.Allowed)
                            {
                                Grid oLinkedSitesGrid = (Grid)FindControl("grLinkSite");
                                DropDownBox oSiteType = (DropDownBox)this.FindControl(GetDecoratedName("ddbSiteType"));
                                if (oLinkedSitesGrid != null && oSiteType != null)
                                {
                                    switch (oConstraint.Setting)
                                    {
                                        case CDRConstraintsEnum.Required:
                                            this.PrimarySiteRequired = true;
                                            oSiteType.Required = true;
                                            break;
                                        case CDRConstraintsEnum.DisplayOnly:
                                            this.PrimarySiteDisplayOnly = true;
                                            oSiteType.Enabled = false;
                                            break;
                                        case CDRConstraintsEnum.NotVisible:
                                            oSiteType.IsVisible = false;
                                            // NotVisible sets PrimarySite to "blank", and because
                                            // InitialLoad calls SwapInfoControl afterwards, the
                                            // blank detail view is shown.
                                            PrimarySite = "blank";
                                            oLinkedSitesGrid.Visible = false;
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                this.PrimarySiteRequired = false;

                            }
                        }

                        oOperativeCollection = new DBOperativeCollection();
                        // Clears the component and starts a new operative list before the second
                        // Load, so the site constraint's values and filters do not carry over.
                        res = res + oConstraint.Clear();
                        oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.ConstraintControlType", ComparisonOperator.Equal,CDRConstraintControlEnum.AssociatedSites));
                        oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.Equal, oAPBLD.ProcessState.ProcessStateKey));
                        // res still holds the first load's result, so a failed site constraint
                        // load also skips the associated sites switch below.
                        res = res + oConstraint.Load(oOperativeCollection);
                        if (res.IsSuccess && !res.IsNoDataFound)
                        {
                            if (oConstraint.Setting != CDRConstraintsEnum.NotRequired && oConstraint.Setting != CDRConstraintsEnum.Allowed)
                            {
                                Grid oAssocSitesGrid = (Grid)FindControl("grAssocProp");
                                if (oAssocSitesGrid != null)
                                {
                                    switch (oConstraint.Setting)
                                    {
                                        case CDRConstraintsEnum.Required:
                                            this.AssociatedSiteRequired = true;
                                            break;
                                        case CDRConstraintsEnum.DisplayOnly:
                                            oAssocSitesGrid.Enabled = false;
                                            break;
                                        case CDRConstraintsEnum.NotVisible:
                                            oAssocSitesGrid.Visible = false;
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                this.AssociatedSiteRequired = false;
                            }
                        }
                    }
                }
            }

            return res;

        }
#endregion

        #endregion

        #region Supervisor Password Approval
        /// <summary>
        /// Opens the billing account change approval prompt
        /// </summary>
        public void OpenChangeBillAccountApproval()
        {
            // Opens the approval page as a 650 by 616 modal and pushes its name, so InitialLoad
            // can hide the approval section when the transfer needs no approval.
            string title = "Change Associated Account";
            LoadLocalString(ref title, "BldgPrimaryChkBillAcctChngTitle");
            
            OpenModalWindow(this.PagePath + "/BldgPrimaryChkBillAcctChng.aspx", 650, 616, title);
            AddCurrentPage("BldgPrimaryChkBillAcctChng.aspx");                            
        }

        /// <summary>
        /// Checks if the user name is supervisor and password is correct, to allow the billing account change
        /// </summary>
        /// <returns>bool - True (bContinue) if success, False otherwise </returns>
        private bool HasBillingAccountChangeBeenApproved()
        {
            // Runs its checks in order: page validation, a supervisor user name, loading that
            // user, IsSupervisor, the password comparison, then the change billing account right.
            // Each failure sets a field message or opens a box and returns false. A failed
            // ComparePassword call returns false without a message.
            bool bContinue = true;
            Result res = Result.Success;
            ISupervisorApproval oSupApl = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);

            // Validate the username and password to be not empty.
            if (ValidatePageControls())
            {
                if (oSupApl != null)
                {
                    // An empty name and a single space are both rejected here.
                    if (oSupApl.Supervisor.UserName.Length > 0 && oSupApl.Supervisor.UserName.CompareTo(" ") != 0)
                    {
                        res = oSupApl.Supervisor.Load();

                        if (res.IsSuccess && !res.IsNoDataFound)
                        {
                            if (!oSupApl.Supervisor.Employee.IsSupervisor)
                            {
                                string strError = "This user name does not belong to a supervisor";
                                LoadLocalString(ref strError, "BillAcctChangeApprovalInvalidSupervisor");
                                SetValidationMessage("ebSupUserName", strError);
                                bContinue = false;
                            }
                            else
                            {
                                IAccessUser supUser = (IAccessUser)ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, this.CurrentUser);
                                if (supUser != null)
                                {
                                    string strPassword = "";
                                    strPassword = (string)GetControlValue(("ebSupPassword"));
                                    supUser.UserName = oSupApl.Supervisor.UserName;
                                    supUser.Load();

                                    bool bLoginSuccessful = true;
                                    res = res + supUser.ComparePassword(strPassword, ref bLoginSuccessful);
                                    if (res.IsSuccess)
                                    {
                                        // Password is correct.
                                        if (bLoginSuccessful)
                                        {
                                            if (!supUser.HaveAccRight("CDR/Building/Supervisor Approval/CDR Billing/Change Billing Account"))
                                            {
                                                string strError = "This user does not have sufficient privileges to change the associated Billing Account.";
                                                LoadLocalString(ref strError, "BillAcctChangeApprovalNoPermission");
                                                OpenMessageBox(strError, CmdShowMessageBox.MessageBoxType.OK);
                                                bContinue = false;
                                            }
                                        }
                                        // Password is incorrect.
                                        else
                                        {
                                            string strError = "Invalid Password";
                                            LoadLocalString(ref strError, "BillAcctChangeApprovalInvalidPassword");
                                            SetValidationMessage("ebSupPassword", strError);
                                            bContinue = false;
                                        }
                                    }
                                    else
                                    {
                                        bContinue = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            string strError = "User name is required";
                            LoadLocalString(ref strError, "BillAcctChangeApprovalUserNameRequired");
                            SetValidationMessage("ebSupUserName", strError);
                            bContinue = false;
                        }
                    }
                    else
                    {
                        string strError = "User name is required";
                        LoadLocalString(ref strError, "BillAcctChangeApprovalUserNameRequired");
                        SetValidationMessage("ebSupUserName", strError);
                        bContinue = false;
                    }
                }
                else
                {
                    bContinue = false;
                }
            }
            else
            {
                bContinue = false;
            }

            return bContinue;
        }

        /// <summary>
        /// Occurs when an address is selected and the new billing account has been approved
        /// </summary>
        public void OnPrimaryCheckAndBillingAccountChangeOk()
        {
            // Closes the modal with OpenFinalBillingAccountChangePrompt when approval passed or
            // was not needed. Otherwise the page stays open with its validation messages.
            bool bContinue = false;

            // If transfer requires supervisor approval, open the final prompt once the password is approved.
            if (this.TransferRequiresApproval())
            {
                // Check if the supervisor has been approved.
                bContinue = this.HasBillingAccountChangeBeenApproved();
            }
            // Otherwise if the transfer does not require the approval, also open up the prompt since it was already
            // approved by the user.
            else
            {
                bContinue = true;
            }

            if (bContinue)
            {
                this.CloseModalView("OpenFinalBillingAccountChangePrompt");
            }

            // otherwise, no closed view, continue on them not closing the page
        }

        /// <summary>
        /// Occurs when the user has clicked cancel for the billing account supervisor approval page.
        /// </summary>
        public void OnPrimaryCheckAndBillingAccountChangeCancel()
        {
            // Closes the approval page with false, and nothing is saved.
            Result res = Result.Success;

            // Close the page.
            this.CloseView(false);
        }

        /// <summary>
        /// Open the message box to commence the final billing account change.
        /// </summary>
        public void OpenFinalBillingAccountChangePrompt()
        {
            // The prompt text depends on the transfer type, and any other value leaves it empty.
            // The unpaid balance case replaces its English text with the LoadLocalString return
            // value.
            string strPromptMessage = "";

            switch (this.ChangeAccountTransferType)
            {
                case BillingAccountChangeTransferType.All:
                    {
                        strPromptMessage = "You are about to change the account associated with this application. In addition, all fee transactions will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
                        LoadLocalString(ref strPromptMessage, "BillAcctChangeWithTransferConfirmPromptMsg");
                        break;
                    }
                case BillingAccountChangeTransferType.None:
                    {
                        strPromptMessage = "You are about to change the account associated with this application. No fee transactions will be moved from the current account to the new account. Are you sure you want to continue?";
                        LoadLocalString(ref strPromptMessage, "BillAcctChangeConfirmPromptMsg");
                        break;
                    }
                case BillingAccountChangeTransferType.UnpaidBalance:
                    {
                        strPromptMessage = "You are about to change the account associated with this application. In addition, unpaid fee balances will be moved from the current account to the new account. This action cannot be undone. Are you sure you want to continue?";
                        strPromptMessage = this.LoadLocalString("BillAcctChangeMoveUnpdBalConfirmPromptMsg");
                        break;
                    }
            }

            // Shows the prompt with a Yes button, and OnFinalBillingAccountChangePrompt receives
            // the reply.
            this.OpenMessageBox(strPromptMessage, CmdShowMessageBox.MessageBoxType.OK, new EventDelegate(OnFinalBillingAccountChangePrompt), CmdShowMessageBox.MessageBoxButton.Yes);
        }

        /// <summary>
        /// Perform the actual transfer.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public Result OnFinalBillingAccountChangePrompt(params object[] obj)
        {
            // Acts only when the first argument's text is "Ok". The site update, which does not
            // close the view and opens its own "Update Sites" transaction, and the billing
            // transfer both run inside the application's "BldgChangePrimarySiteAccount"
            // transaction, which commits only if both succeed. Exceptions go to OpenErrorBox.
            Result res = Result.Success;
            IBuildingApplication oAPBLDG = (IBuildingApplication)this.CompList.GetByID(m_APBLDG);
            ISupervisorApproval oSupApl = (ISupervisorApproval)this.CompList.GetByID(m_SUPOVR);

            // No action occurs when they cancel.
            if (obj.Length > 0 && obj[0].ToString().Equals("Ok"))
            {
                try
                {
                    if (res.IsSuccess && oAPBLDG != null)
                    {
                        string sTransaction = "BldgChangePrimarySiteAccount";
                        res = oAPBLDG.BeginTransaction(sTransaction);
                        if (res.IsSuccess)
                        {
                            // Process the site update.
                            res = res + ProcessSiteUpdate(oAPBLDG, false);
                            if (res.IsSuccess == true)
                            {
                                // Process the billing account transfer as directed.
                                res = res + oAPBLDG.ProcessBillingAccountTransfer(oSupApl, this.ChangeAccountTransferType);
                            }

                            if (res.IsSuccess)
                            {
                                res = res + oAPBLDG.CommitTransaction(sTransaction);
                            }
                            else
                            {
                                res = res + oAPBLDG.RollBackTransaction(sTransaction);
                            }

                            if (res.IsSuccess)
                            {
                                string strPageUrl;
                                // Pops the approval page and pushes the entry below it again. For
                                // example, "B" on top of "A" becomes "A" on top of "A" before the
                                // view closes with the success message.
                                strPageUrl = GetPreviousPage();
                                if (strPageUrl.Length > 0)
                                {
                                    AddCurrentPage(strPageUrl);
                                }
                                this.CloseView(
                                oAPBLDG.BuildingApplicationKey,
                                null,
                                true,
                                true,
                                oAPBLDG.BuildingApplicationKey,
                                "Successfully changed sites for Application #",
                                oAPBLDG.ApplicationNumber,
                                "",
                                "Welririx.CDR.Building.BldgApplicationViewerApplet",
                                oAPBLDG.BuildingApplicationKey);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    OpenErrorBox(ex);
                }
            }

            return res;
        }
        #endregion
    }

}
