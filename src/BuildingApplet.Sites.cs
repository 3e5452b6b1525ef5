/*
 * Links a building application to one location (address, parcel, property or asset) and keeps the
 * site tab in step with it. Each handler gets the same application component from CompList under
 * m_CDRBUILDING. Popup callbacks and ID edit handlers turn the user's choice into a key and pass
 * it to FillLinkedLocation, which writes the key and reloads linked properties, owners and the
 * sites grids. Handlers for address, property and parcel changes also build PrimarySiteKey from
 * PrimarySite and the key; when it differs from LastSiteKey, the DATAMINERFLAG state is reset.
 * Changing the site type clears the other location components and child applets, and the property
 * grid handlers copy added, changed and deleted rows into the application's property collection.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

using Welririx.CDR;

using Welririx.AssetManagement;
using Welririx.AssetManagement.Roadway;
using Welririx.Property;

namespace Welririx.CDR.Building
{
    public partial class BuildingApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
        #region Public Methods
        /// <summary>
        /// Writes the key onto the component that matches the site type, then runs
        /// ClearLinkedLocation, FillLinkedProperties and RefreshPropertyOwners in that order,
        /// stopping at the first failure. LoadSitesGrids runs in every case once the application is
        /// found. Keys of 1 or less are not written, but the rest of the chain still runs on
        /// whatever key the component already holds. For example, key 57 with Parcel sets ParcelKey
        /// to 57 before the refresh, while key 1 leaves ParcelKey unchanged.
        /// </summary>
        public Result FillLinkedLocation(ApplicationSiteOption type, int key)
        {
            Result result = Result.Success;
            IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            if (app != null)
            {
                // Only keys above 1 are assigned, which matches the popup handlers that reset a
                // key to 1 before they check the selection.
                if (key > 1)
                {
                    switch (type)
                    {
                        case ApplicationSiteOption.Address:
                            app.Address.AddressKey = key;
                            break;
                        case ApplicationSiteOption.Parcel:
                            app.Parcel.ParcelKey = key;
                            break;
                        case ApplicationSiteOption.Property:
                            app.Property.PropertyKey = key;
                            break;
                        case ApplicationSiteOption.Asset:
                            app.Asset.AssetKey = key;
                            break;
                    }
                }
                result = ClearLinkedLocation();
                if (result.IsSuccess)
                    result = app.FillLinkedProperties();
                if (result.IsSuccess)
                    result = RefreshPropertyOwners();
                // Uses += instead of assignment, so the grid load's result is combined with an
                // earlier failure rather than replacing it.
                result += LoadSitesGrids();
            }
            return result;
        }

        /// <summary>
        /// Relinks the location only while the asset is the primary site, and only after the child
        /// applets validate without a critical severity.
        /// </summary>
        public Result OnAssetIDChanged()
        {
            Result result = Result.Success;
            result = ValidateChildApplets();
            if (result.IsSuccess && result.Severity != ResultSeverity.Critical)
            {
                if (PrimarySite == "asset")
                {
                    // Calls the parameterless FillLinkedLocation overload, which takes no type or
                    // key from this handler.
                    result = FillLinkedLocation();

                    if (result.IsSuccess)
                        result = LoadSitesGrids();
                }
            }
            return result;
        }

        /// <summary>
        /// Receives the asset search popup's GridState as the first argument and links its selected
        /// key as an asset; any other argument leaves the application untouched.
        /// </summary>
        public Result OnAssetPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            if (val.Length > 0 && val[0] is GridState)
            {
                // Converter.CastToInt converts the selected key, so the boxed value does not have
                // to be an int.
                result = this.FillLinkedLocation(ApplicationSiteOption.Asset, Converter.CastToInt((((GridState)val[0]).SelectedKey)));

                if (result.IsSuccess)
                    result = LoadSitesGrids();
            }
            return result;
        }

        /// <summary>
        /// Clears ApplicantIsLoaded in the tab state so that the applicant data is loaded again
        /// after the new address is linked.
        /// </summary>
        public Result OnAddressPopupClosed(int key)
        {
            Result res = Result.Success;
            TabPageState myState = (TabPageState)GetStateValue("TabPageState");
            if (myState != null)
            {
                myState.ApplicantIsLoaded = false;
            }
            res = this.FillLinkedLocation(ApplicationSiteOption.Address, key);

            if (res.IsSuccess)
                res = LoadSitesGrids();
            // PrimarySiteKey combines the site type and key, for example "address_42". Only a
            // change against LastSiteKey resets DATAMINERFLAG, so choosing the same address again
            // keeps that flag.
            PrimarySiteKey = PrimarySite + "_" + key.ToString();
            if (PrimarySiteKey != LastSiteKey)
            {
                SaveStateValue(DATAMINERFLAG, false);
                LastSiteKey = PrimarySiteKey;
            }
            
            return res;
        }

        public Result OnParcelPopup()
        {
            Result res = Result.Success;

            // Opens the parcel search popup and registers ParcelIDPopupClosed as the callback that
            // receives its selection.
            res = CallChildApplet("Welririx.CDR.ParcelSearchPopupApplet", new EventDelegate(ParcelIDPopupClosed), true);

            return res;
        }

        public Result ParcelIDPopupClosed(params object[] val)
        {
            Result res = Result.Success;
            IBuildingApplication app;

            app = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            // Resets ParcelKey to 1 before reading the selection, so a cancelled or empty popup
            // leaves the key at that value.
            app.Parcel.ParcelKey = 1;

            // A closed popup can pass an argument whose string form is "null". That case is
            // treated like no selection.
            if (val != null && val.Length > 0 && val[0].ToString() != "null")
            {
                // A direct unboxing cast, so SelectedKey must hold a boxed int or the cast throws.
                int nKey = (int)((GridState)val[0]).SelectedKey;
                if (nKey > 1)
                {
                    app.Parcel.ParcelKey = nKey;
                    res = app.Parcel.LoadByKey();
                    // Links the parcel only if LoadByKey both succeeded and found a row. A key
                    // with no data stays assigned but is not linked.
                    if (res.IsSuccess && !res.IsNoDataFound)
                    {
                        res = this.FillLinkedLocation(ApplicationSiteOption.Parcel, nKey);
                        
                        if (res.IsSuccess)
                            res = LoadSitesGrids();
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Opens the viewer applet that matches each associated property whose key equals the int
        /// in obj[0].
        /// </summary>
        public Result OnLocationInfoViewer(params object[] obj)
        {
            Result res = Result.Success;
            if (obj != null && obj.Length >= 1)
            {
                // obj[0] must be a boxed int. Any other type makes this cast throw.
                int keyID = (int)obj[0];
                IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
                if (app != null)
                {
                    // The loop does not stop at the first match, so every matching entry opens a
                    // viewer and the last call's result is returned.
                    foreach (IAssociatedProperty ap in app.AssociatedProperties)
                    {
                        if (ap.AssociatedPropertyKey == keyID)
                        {
                            switch (ap.Type)
                            {
                                case ApplicationSiteOption.Address:
                                    res = CallChildApplet("Welririx.Property.AddressViewerApplet", null, ap.Address.AddressKey, true);
                                    break;
                                case ApplicationSiteOption.Parcel:
                                    res = CallChildApplet("Welririx.Property.ParcelViewerApplet", null, ap.Parcel.ParcelKey, true);
                                    break;
                                case ApplicationSiteOption.Property:
                                    res = CallChildApplet("Welririx.Property.PropertyViewerApplet", null, ap.Property.PropertyKey, true);
                                    break;
                                case ApplicationSiteOption.Asset:
                                    // An asset with neither linear bound above zero opens the
                                    // plain asset viewer. Otherwise the roadway viewer gets the
                                    // from and to feet. For example, 0 to 250 feet goes to the
                                    // roadway viewer.
                                    if (ap.LinearFromFeet <= 0 && ap.LinearToFeet <= 0)
                                        res = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, ap.Asset.AssetKey, true);
                                    else
                                        res = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, ap.Asset.AssetKey, ap.LinearFromFeet, ap.LinearToFeet, true, true);
                                    break;
                            }
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// This method will attempt to get the Primary Key for a given Worklist Delegate.
        /// For example, when a location (address) applet is loaded the worklist delegate will 
        /// have a Primary Key equal to the Address Key.
        /// </summary>
        /// <param name="sMoniker">Moniker for the specific worklist instance</param>
        /// <param name="nPrimaryKey">returned Primary Key, 0 if not found or no data loaded</param>
        /// <returns>Result object</returns>
        private Result GetPrimaryKey(string sMoniker, out int nPrimaryKey)
        {
            int nPK = 0;
            Result result = Result.Success;
            // With no child delegates the loop is skipped and the out value stays 0.
            if (ChildDelegates.Count > 0)
            {
                foreach (VisualDelegate theDelegate in ChildDelegates)
                {
                    // string.CompareTo is a culture-sensitive comparison. Only the first delegate
                    // whose moniker matches is used.
                    if (theDelegate != null && theDelegate.Moniker.CompareTo(sMoniker) == 0)
                    {
                        // A null PrimaryKey property ends the search with 0 instead of trying
                        // later delegates.
                        object oPrimaryKey = GetDelegateProperty(theDelegate, "PrimaryKey");
                        if (oPrimaryKey == null)
                            break; // *** EXIT FOR

                        // Unboxing cast: a non-null PrimaryKey must be a boxed int.
                        nPK = (int)oPrimaryKey;
                        break; // *** EXIT FOR
                    }
                }
            }
            nPrimaryKey = nPK;
            // Always returns Success. Callers detect a missing key only through the 0 out value.
            return result;

        }
        #endregion
        #region Page Event Handlers
        /// <summary>
        /// Cancelling the address edit returns to the home view through OnHomeClick.
        /// </summary>
        public void OnAddressEditCancel()
        {
            this.OnHomeClick();
        }

        public Result OpenStartInstructions()
        {
            Result res = Result.Success;
            try
            {
                // Opens the standard operating procedures page in a 600 by 436 window. The page is
                // recorded as current only if the window opened.
                res = OpenWindow(PagePath + "/BldgStdOperatingProcedures.aspx", 600, 436);
                if (res.IsSuccess)
                    AddCurrentPage("BldgStdOperatingProcedures.aspx");
            }
            catch (Exception ex)
            {
                // An exception is shown in an error box and not rethrown. res then keeps the value
                // it had before the call that threw, which is Success if OpenWindow itself threw.
                OpenErrorBox(ex);
            }
            return res;
        }

        public Result OnApplicationTypeChange()
        {
            Result res = Result.Success;


            // ValidationType is set before ValidatePageControls runs, so that call can see that
            // this is a type change.
            ValidationType = "TypeChange";
            if (!ValidatePageControls())
            {
                // When validation fails, the queued message for the type edit box is made
                // field-level and the type change is not applied.
                res = SetSingleControlValidationMessage(GetDecoratedName("APTypeEditBox"));
                return res;
            }

            IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            if (app != null)
            {
                res = APTypeChanged(app);
            }
            return res;
        }

        /// <summary>
        /// Marks a queued validation message as field-level, but only when exactly one
        /// CmdSetValidationMsg is queued on the page and it targets controlID. With zero or several
        /// messages, nothing changes. It always returns Success.
        /// </summary>
        private Result SetSingleControlValidationMessage(string controlID)
        {
            Result result = Result.Success;
            // Casts every queued command to Command and keeps those of the validation message
            // type. Count and ToList each enumerate this query again.
            IEnumerable<CmdSetValidationMsg> commands = Page.Commands.Items.Cast<Command>().OfType<CmdSetValidationMsg>();
            if (commands.Count() == 1)
            {
                CmdSetValidationMsg cmd = commands.ToList()[0];
                if (cmd.ControlId == controlID)
                {
                    cmd.FieldLevel = true;
                }
            }
            return result;
        }


        /// <summary>
        /// Handles a change of site type in the dropdown. It keeps only the component for the
        /// chosen type, removes location child applets, refreshes owners and reloads the sites tab.
        /// </summary>
        public void OnSelectSiteRule()
        {
            Result res = Result.Success;
            PrimarySite = (string)GetControlValue(GetDecoratedName("ddbSiteType"));

            IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            if (app != null)
            {
                // The linked location is cleared before the components are, so nothing linked to
                // the old site remains when the new type's data loads.
                res = ClearLinkedLocation();


                // Each case clears the three components that do not match the chosen type. A value
                // outside these four cases clears none of them.
                switch (PrimarySite)
                {
                    case "property":
                        app.Address.Clear();
                        app.Parcel.Clear();
                        app.Asset.Clear();
                        break;
                    case "parcel":
                        PrimarySite = "parcel";
                        app.Address.Clear();
                        app.Property.Clear();
                        app.Asset.Clear();
                        break;
                    case "address":
                        app.Asset.Clear();
                        app.Parcel.Clear();
                        app.Property.Clear();
                        break;
                    case "asset":
                        app.Parcel.Clear();
                        app.Address.Clear();
                        app.Property.Clear();
                        break;
                }
                // Floor and room are cleared for every type except asset, so they are kept only
                // while an asset is the site.
                if (!String.Equals(PrimarySite, "asset"))
                {
                    app.BuildingFloor.Clear();
                    app.BuildingRoom.Clear();
                }
                // The full address applet is removed so that the next address view creates a new
                // one.
                VisualDelegate delegateChild = FindChild("Welririx.Property.AddressFullApplet");
                if (delegateChild != null)
                {
                    RemoveChild(delegateChild.AppletID);
                }
                // The asset control applet IDs are collected first, so the removals do not change
                // ChildDelegates while it is being enumerated.
                ArrayList arrAssetListTypes = new ArrayList();
                foreach (VisualDelegate visualDelegate in ChildDelegates)
                {
                    // Contains matches every applet whose ID includes the asset control name, so
                    // more than one can be removed.
                    if (visualDelegate.AppletID.Contains("Welririx.AssetManagement.AssetControl"))
                    {
                        arrAssetListTypes.Add(visualDelegate.AppletID); 
                    }
                }
                foreach (var assetAppletID in arrAssetListTypes)
                {
                    RemoveChild((string)assetAppletID);
                }
                res += RefreshPropertyOwners();

                TabPageState myState = (TabPageState)GetStateValue("TabPageState");
                if (myState != null)
                {
                    // Clears SiteIsLoaded so that OnSelectSitesTab rebuilds the tab for the new
                    // site type.
                    myState.SiteIsLoaded = false;
                }
                res += OnSelectSitesTab();
            }
            else
            {
                OpenMessageBox("Unable to get Application Component from the CompList.");
            }

        }

        /// <summary>
        /// Swaps the site info area to the view for PrimarySite and sets the required flag from the
        /// constraint. Hide shows a blank page and hides the site type dropdown.
        /// </summary>
        private Result SwapInfoControl(CDRConstraintsEnum constraint)
        {
            Result res = Result.Success;
            // Every constraint except Hide shows the dropdown and swaps the view. Required is true
            // only for CDRConstraintsEnum.Required.
            if (constraint != CDRConstraintsEnum.Hide)
            {
                switch (PrimarySite)
                {
                    case "property":
                        res = SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/InfoProperty.ascx");
                        res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"),
                             "Visible", true));
                        res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("hebPropertyID"),
                                               "Required", constraint == CDRConstraintsEnum.Required));
                        break;
                    case "parcel":
                        res = SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/InfoParcel.ascx");
                        res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"),
                             "Visible", true));
                        res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcelID"),
                                                 "Required", constraint == CDRConstraintsEnum.Required));
                        break;
                    case "asset":
                        res = SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/InfoAsset.ascx");
                        res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"),
                             "Visible", true));
                        // The asset view has no Required control attribute, so the required state
                        // is set on the AssetControl object, if it is found.
                        AssetControl assetControl1 = (AssetControl)FindControl(GetDecoratedName("AssetControl1"));
                        if (assetControl1 != null)
                            assetControl1.AssetRequired = constraint == CDRConstraintsEnum.Required;
                        break;
                    // The address view is the fallback for "address" and for any other PrimarySite
                    // value, including null. The full address applet is removed before the view is
                    // swapped in.
                    default:
                        VisualDelegate delegateChild = FindChild("Welririx.Property.AddressFullApplet");
                        if (delegateChild != null)
                        {
                            RemoveChild(delegateChild.AppletID);
                        }
                        res = SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/InfoAddress.ascx");
                        res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"),
                             "Visible", true));
                        AddressControl liaUcc = (AddressControl)FindControl(GetDecoratedName("uccBldgApplicationAddress"));
                        if (liaUcc != null)
                        {
                            liaUcc.Required = constraint == CDRConstraintsEnum.Required;
                        }


                        break;

                }
            }
            else
            {
                res += SwapView(SiteTabDecorator + "ctlInfo", PagePath + "/BldgDetailBlankPage.ascx");
                res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ddbSiteType"),
                             "Visible", false));
            }
            return res;
        }

        /// <summary>
        /// Copies rows added in the properties grid into the application's property collection.
        /// Each new entry is loaded by the property ID typed in its gcPropertyID cell.
        /// </summary>
        public Result OnPropertyAdd()
        {
            Result res = Result.Success;
            IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            if (app != null)
            {
           GridState grdCurrent = (GridState)GetControlValueContaining("gPropertiesGrid");
            if (grdCurrent != null)
            {

                foreach (GridState.GridRow row in grdCurrent.AddedRows)
                {

                    IApplicationProperty ap = null;

                    foreach (GridState.GridCell cell in row.Cells)
                    {
                        if (cell.Column.ID == "gcPropertyID")
                        {
                            IApplicationPropertyCollection listProps = app.Application.ApplicationProperties;
                            ap = (IApplicationProperty)NewComponent("Welririx.CDR.ApplicationProperty");
                            ap.Property.PropertyID = cell.Value.ToString();
                            // The result of LoadByID is not checked, so the entry is added to the
                            // collection even if no property matches the ID.
                            ap.Property.LoadByID();
                            listProps.Add(ap);

                            grdCurrent.Refresh(true);
                            // Only the first gcPropertyID cell of a row is used before moving on
                            // to the next added row.
                            break;
                        }
                    }
                }
                
            }
            }
            return res;
        }

        /// <summary>
        /// Applies edits from the properties grid. In each updated row, the gcPropertyKey cell
        /// picks the existing entry and a later gcPropertyID cell reloads it by the new ID.
        /// </summary>
        public Result OnPropertyChange()
        {
            Result res = Result.Success;
            IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            if (app != null)
            {
                GridState grdCurrent = (GridState)GetControlValueContaining("gPropertiesGrid");
                if (grdCurrent != null)
                {
                    IApplicationProperty ap = null;

                    foreach (GridState.GridRow row in grdCurrent.UpdatedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {

                            // Cells are read in column order, so the key column must come before
                            // the ID column for the entry to be found first. int.Parse throws if
                            // the key cell is not numeric.
                            if (cell.Column.ID == "gcPropertyKey")
                            {
                                foreach (IApplicationProperty apList in app.Application.ApplicationProperties)
                                {
                                    if (apList.Property.PropertyKey == int.Parse(cell.Value.ToString()))
                                    {
                                        ap = apList;
                                        break;
                                    }
                                }
                            }
                            else if (cell.Column.ID == "gcPropertyID")
                            {
                                // If no entry has been matched yet, the ID cell is skipped and the
                                // rest of the row's cells are not read.
                                if (ap == null)
                                    break;
                                ap.Property.PropertyID = cell.Value.ToString();
                                ap.Property.LoadByID();
                                grdCurrent.Refresh(true);
                                break;
                            }
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Removes from the application's property collection each entry whose property key matches
        /// a key that was deleted in the grid.
        /// </summary>
        public Result OnPropertyDelete()
        {
            Result res = Result.Success;
            IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            if (app != null)
            {
                GridState grdCurrent = (GridState)GetControlValueContaining("gPropertiesGrid");
                if (grdCurrent != null)
                {
                    foreach (object deletedObj in grdCurrent.DeletedKeys)
                    {
                        int intDeletedKey;
                        // Each deleted key's string form must parse as an int, or int.Parse
                        // throws.
                        intDeletedKey = int.Parse(deletedObj.ToString());
                        foreach (IApplicationProperty apList in app.Application.ApplicationProperties)
                        {
                            if (apList.Property.PropertyKey == intDeletedKey)
                            {
                                // Exiting right after Remove means the collection is not
                                // enumerated further once it has changed. Only the first entry
                                // with a given key is removed.
                                app.Application.ApplicationProperties.Remove(apList);
                                grdCurrent.Refresh(true);
                                break;
                            }
                        }
                    }
                }
            }
            return res;
        }

        public Result PropertyIDPopupSearch()
        {

            Result res = Result.Success;

            // Opens the property search popup with PropertyIDPopupClosed as the callback for its
            // selection.
            res = CallChildApplet("Welririx.CDR.PropertySearchPopupApplet", new EventDelegate(PropertyIDPopupClosed), true);

            return res;
        }

        public Result PropertyIDPopupClosed(params object[] val)
        {
            Result res = Result.Success;

            IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            // Resets PropertyKey to 1 before reading the selection, as the parcel callback does,
            // so a cancelled popup leaves that value.
            app.Property.PropertyKey = 1;

            if (val != null && val.Length > 0 && val[0].ToString() != "null")
            {
                int nKey = (int)((GridState)val[0]).SelectedKey;
                if (nKey > 1)
                {
                    app.Property.PropertyKey = nKey;
                    // The property is linked only if it loads and a row exists for the selected
                    // key.
                    res = app.Property.LoadByKey();
                    if (res.IsSuccess && !res.IsNoDataFound)
                    {
                        res = this.FillLinkedLocation(ApplicationSiteOption.Property, nKey);
                        
                        if (res.IsSuccess)
                            res = LoadSitesGrids();
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Looks up the typed property ID in a new PropertyInformation component. It links the
        /// property if found, shows a field-level message for an unknown non-blank ID, and clears
        /// the property when the box is blank.
        /// </summary>
        public Result OnPropertyIDChanged()
        {
            Result res = Result.Success;
            String new_pID = (string)GetControlValueContaining("hebPropertyID");
            IPropertyInformation pi = (IPropertyInformation)ServerApplication.NewComponent("Welririx.Property.PropertyInformation", null, base.CurrentUser);
            pi.PropertyID = new_pID;
            res = pi.LoadByID();
            // A failed load skips both branches, and its result is returned without further
            // changes.
            if (res.IsSuccess && !res.IsNoDataFound)
            {
                IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
                app.Property.PropertyKey = 1;
                // Only keys above 1 replace the reset value of 1. FillLinkedLocation applies the
                // same rule.
                if (pi.PropertyKey > 1)
                {
                    app.Property.PropertyKey = pi.PropertyKey;
                }

                res = this.FillLinkedLocation(ApplicationSiteOption.Property, pi.PropertyKey);
                
                if (res.IsSuccess)
                    res = LoadSitesGrids();
                PrimarySiteKey = PrimarySite + "_" + pi.PropertyKey.ToString();
                if (PrimarySiteKey != LastSiteKey)
                {
                    SaveStateValue(DATAMINERFLAG, false);
                    LastSiteKey = PrimarySiteKey;
                }
                
            }
            else if (res.IsSuccess)
            {
                // An unknown but non-blank ID such as "ABC" gives the message "ABC is an invalid
                // value for Property" and returns before anything is cleared or relinked.
                if (new_pID.Trim() != "")
                {
                    SetValidationMessage(GetDecoratedName("hebPropertyID"), new_pID + " is an invalid value for Property");
                    res = SetSingleControlValidationMessage(GetDecoratedName("hebPropertyID"));
                    return res;
                }

                IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
                if (app != null)
                {
                    // A blank ID clears the property component before the relink, so
                    // FillLinkedLocation reloads from the empty state.
                    app.Property.Clear();
                }
                // We get here if the user typed a value for which there is 
                // no actual Property data on the database. We still want to refresh the OwnerAddresses.
                res += FillLinkedLocation(ApplicationSiteOption.Property, pi.PropertyKey);
                // The site key is built from the key held by the lookup component after the
                // unsuccessful load, not from the cleared application property.
                PrimarySiteKey = PrimarySite + "_" + pi.PropertyKey.ToString();
                if (PrimarySiteKey != LastSiteKey)
                {
                    SaveStateValue(DATAMINERFLAG, false);
                    LastSiteKey = PrimarySiteKey;
                }
            }
            return res;
        }
        /// <summary>
        /// Parcel counterpart of OnPropertyIDChanged, with the same steps using a Parcel lookup
        /// component and the ebParcelID edit box.
        /// </summary>
        public Result OnParcelIDChanged()
        {
            Result res = Result.Success;
            String new_pID = (string)GetControlValueContaining("ebParcelID");
            IParcel pi = (IParcel)ServerApplication.NewComponent("Welririx.Property.Parcel", null, base.CurrentUser);
            pi.ParcelID = new_pID;
            res = pi.LoadByID();
            if (res.IsSuccess && !res.IsNoDataFound)
            {
                IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
                // As with properties, the key is reset to 1 and is replaced only by a found key
                // above 1.
                app.Parcel.ParcelKey = 1;
                if (pi.ParcelKey > 1)
                {
                    app.Parcel.ParcelKey = pi.ParcelKey;
                }

                res = this.FillLinkedLocation(ApplicationSiteOption.Parcel, pi.ParcelKey);
                
                if (res.IsSuccess)
                    res = LoadSitesGrids();
                PrimarySiteKey = PrimarySite + "_" + pi.ParcelKey.ToString();
                if (PrimarySiteKey != LastSiteKey)
                {
                    SaveStateValue(DATAMINERFLAG, false);
                    LastSiteKey = PrimarySiteKey;
                }
                
            }
            else if (res.IsSuccess)
            {
                // A non-blank unknown parcel ID stops here with a field-level message, and the
                // parcel is left unchanged.
                if (new_pID.Trim() != "")
                {
                    SetValidationMessage(GetDecoratedName("ebParcelID"), new_pID + " is an invalid value for Parcel");
                    res = SetSingleControlValidationMessage(GetDecoratedName("ebParcelID"));
                    return res;
                }

                IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
                if (app != null)
                {
                    app.Parcel.Clear();
                }
                // We get here if the user typed a value for which there is 
                // no actual Parcel data on the database. We still want to refresh the OwnerAddresses.
                res = FillLinkedLocation(ApplicationSiteOption.Parcel, pi.ParcelKey);
                PrimarySiteKey = PrimarySite + "_" + pi.ParcelKey.ToString();
                if (PrimarySiteKey != LastSiteKey)
                {
                    SaveStateValue(DATAMINERFLAG, false);
                    LastSiteKey = PrimarySiteKey;
                }
            }
            return res;
        }

        #endregion
    }
}
