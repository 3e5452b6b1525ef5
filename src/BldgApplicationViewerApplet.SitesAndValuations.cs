/*
 * Serves the building application viewer: it sets parent and child grid titles, deletes links,
 * runs the pickers for applications, sites, valuations and model options, and handles what each
 * picker returns. Most handlers fetch the current building application from CompList by m_APPL and
 * act on it. They then refresh a grid or reload the application. Each picker is opened with
 * CallChildApplet and a callback that runs when it closes. For the application pickers, the
 * session key SessionPopupSource names the control that receives the chosen value. A previous
 * value of that key is held in the "PrevSource" state entry so it can be put back after a nested
 * popup closes.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

using Welririx.CDR;
using Welririx.CDR.Project;
using Welririx.CDR.Building;
using Welririx.CDR.Planning;



namespace Welririx.CDR.Building
{
    /// <summary>
    /// BldgApplicationViewerApplet.
    /// Client code for BuildingApplication objects.
    /// Details for Collection protected methods can be found at <see cref="Welririx.UI.Web.Applet"/>.
    /// </summary>
    public partial class BldgApplicationViewerApplet : Welririx.CDR.ApplicationViewerBaseApplet
    {
        #region Bldg Link Applications Overridden methods

        /// <summary>
        /// This method should be overriden in the applet used for application viewing.
        /// The parent/child grid titles need to be set at this time
        /// </summary>
        /// <returns></returns>
        public Result SetParentChildGridTitles()
        {
            // The result stays Success in every path; when the application or either grid name is
            // missing, no script is rendered.
            Result sr = Result.Success;
            //set the titles of the parent and child grids
            IBuildingApplication bldg = (IBuildingApplication)base.CompList.GetByID(m_APPL);
            // Both titles use the application type's description, for example "Residential" gives
            // "This Residential application has the following applications as parents:".
            if (bldg != null)
            {
                string parentTitle = "This " + bldg.ApplicationType.Description + " application has the following applications as parents:";
                string childTitle = "This " + bldg.ApplicationType.Description + " application has the following applications as children:";
                //getting the titles using the keys in the grid titles
                string parentGrid = base.GetDecoratedName("grParents");
                string childGrid = base.GetDecoratedName("grChildren");

                // Both decorated names are needed because the two scripts are only rendered
                // together.
                if (childGrid != null && parentGrid != null)
                {
                    // The find script binds the grid to a client variable named parentGrid, and
                    // the setTitle call below uses that same name, so the two strings must stay in
                    // step.
                    string FindParentGridTitle = ControlUtils.GetFindControlScript("parentGrid", parentGrid);
                    string FindChildGridTitle = ControlUtils.GetFindControlScript("childGrid", childGrid);

                    // The title text is placed between escaped double quotes inside the client
                    // script.
                    string ParentGridTitle = "parentGrid.setTitle(\"" + parentTitle + "\");";
                    string ChildGridTitle = "childGrid.setTitle(\"" + childTitle + "\");";
                    //render the title script for the grids
                    Page.AddCommand(new CmdRenderScript(FindParentGridTitle + ParentGridTitle));
                    Page.AddCommand(new CmdRenderScript(FindChildGridTitle + ChildGridTitle));
                }
            }
            return sr;
        }


        /// <summary>
        /// Handling the delete parent and child links.
        /// </summary>
        /// <returns></returns>
        public Result OnLinkDeleteConfirmOK()
        {
            // A delete type that matches none of the three constants below does nothing and
            // returns Success.
            Result sr = Result.Success;

            //for the current application, check which type of relationship is getting deleted
            string linkDeleteType = (string)GetStateValue(BldgApplicationViewerApplet.m_STATE_LINKDELETETYPE);

            // The delete type is read from applet state, where it must have been saved before the
            // confirm dialog was answered; each type routes to its own delete routine.
            if (linkDeleteType == BldgApplicationViewerApplet.m_LINKDELETETYPE_Parent)
                sr = DeleteParentBldgLink();
            else if (linkDeleteType == BldgApplicationViewerApplet.m_LINKDELETETYPE_Child)
                sr = DeleteChildBldgLink();
            else if (linkDeleteType == BldgApplicationViewerApplet.m_LINKDELETETYPE_Project)
                sr = DeleteBldgProjLink();

            return sr;
        }



        #endregion

        #region Bldg Application popup handlers 

        /// <summary>
        /// This method brings up the 'Building Application Popup' screen
        /// </summary>
        /// <returns>A Result value containing the state of the function call</returns>
        public Result BldgApplicationsPopup()
        {
            Result sr = Result.Success;
            // A single true argument is passed to the picker; PopupClosed handles the result.
            object[] args = new object[1] { (System.Object)true };
            // The current popup source is saved first, so PopupClosed can restore it after this
            // popup writes its own source into the session.
            this.SaveStateValue("PrevSource", this.VContext.Session[SessionPopupSource]);
            // The session now names the control that raised this event, and PopupClosed writes the
            // selected key into that control.
            this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
            sr = CallChildApplet("Welririx.CDR.Building.BldgApplicationsPopupApplet",
                                                 new EventDelegate(this.PopupClosed),
                                                 args);
            return sr;
        }

        /// <summary>
        /// Opens the same picker as BldgApplicationsPopup but passes a second argument of false;
        /// the session handling and callback are the same.
        /// </summary>
        public Result BldgApplicationsPopupNoExpired()
        {
            Result sr = Result.Success;
            object[] args = new object[2] { (System.Object)true ,(System.Object)false };
            this.SaveStateValue("PrevSource", this.VContext.Session[SessionPopupSource]);
            this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
            sr = CallChildApplet("Welririx.CDR.Building.BldgApplicationsPopupApplet",
                                                 new EventDelegate(this.PopupClosed),
                                                 args);
            return sr;
        }

        /// <summary>
        /// Event is raised when the popup screen closes
        /// </summary>
        /// <param name="info">Array containing applicationKey</param>
        /// <returns>A Result value containing the state of the function call</returns>
        public Result PopupClosed(params object[] info)
        {
            // Only a GridState result is handled; any other close leaves the session source and
            // the saved previous source unchanged.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                // The target control name must be read before the session entry is removed.
                string controlName = (string)this.VContext.Session[SessionPopupSource];
                this.VContext.Session.Remove(SessionPopupSource);
                String PrevSource;
                // A non-blank saved source is written back to the session, so an outer popup still
                // finds its own target control; the saved value is then blanked so it is not
                // restored a second time.
                if (this.GetStateValue("PrevSource") != null)
                {
                    PrevSource = this.GetStateValue("PrevSource").ToString();
                    if (PrevSource.Trim().Length > 0)
                    {
                        this.VContext.Session[SessionPopupSource] = PrevSource;
                    }
                    this.SaveStateValue("PrevSource", "");
                }
                GridState gs = info[0] as GridState;
                if (gs != null)
                {
                    // The selected key is converted to a string and set on the control that opened
                    // the popup, and the result of SetControlValue is returned.
                    return SetControlValue(controlName, Converter.CastToString(gs.SelectedKey));
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Event is raised when the popup screen closes
        /// </summary>
        /// <param name="info">Array containing applicationKey</param>
        /// <returns>A Result value containing the state of the function call</returns>
        public Result ProjectPopupClosed(params object[] info)
        {
            // Handles a project picker closing: the application number is shown in the source
            // control and the project key is set on the project building application component.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                string controlName = (string)this.VContext.Session[SessionPopupSource];
                // No saved previous source is restored here; the session entry is simply removed.
                this.VContext.Session.Remove(SessionPopupSource);

                GridState gs = info[0] as GridState;

                if (gs != null && gs.SelectedRows.Count > 0)
                {
                    // Every cell of every selected row is examined, so when several rows are
                    // selected the values of the last row are the ones left in place.
                    foreach (GridState.GridRow row in gs.SelectedRows)
                    {
                        
                        foreach(GridState.GridCell cell in row.Cells)
                        {
                            if(cell.Column.ID != null)
                            {
                               // Cells are matched by their bound field name, not by column
                               // position.
                               if(cell.Column.Bind.CompareTo("ProjectApplication.ApplicationNumber") == 0)
                               {
                                   this.SetControlValue(controlName, cell.Value.ToString());
                               }
                               else if(cell.Column.Bind.CompareTo("ProjectApplication.ProjectApplicationKey") == 0)
                               {
                                   int projAppKey = int.Parse(cell.Value.ToString());
                                   // Only keys above 1 are written to the component; a smaller key
                                   // still leaves the application number set on the control.
                                   if(projAppKey > 1)
                                   {
                                   // The component is fetched by m_BuildingApp, not m_APPL, so a
                                   // missing component skips the key update without any error.
                                   IProjectBuildingApplication oBldg = (IProjectBuildingApplication)base.CompList.GetByID(m_BuildingApp);
                                   if(oBldg != null)
                                   {
                                       oBldg.ProjectApplication.ProjectApplicationKey = projAppKey;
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
        /// Event is raised when the popup screen closes
        /// </summary>
        /// <param name="info">Array containing applicationKey</param>
        /// <returns>A Result value containing the state of the function call</returns>
        public Result PlanningPopupClosed(params object[] info)
        {
            // Works the same way as ProjectPopupClosed but for planning applications, writing the
            // key to the component held under m_BldgPlanApp.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                string controlName = (string)this.VContext.Session[SessionPopupSource];
                this.VContext.Session.Remove(SessionPopupSource);

                GridState gs = info[0] as GridState;

                // Without selected rows nothing is changed, although the session source has
                // already been removed.
                if (gs != null && gs.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow row in gs.SelectedRows)
                    {

                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            if (cell.Column.ID != null)
                            {
                                if (cell.Column.Bind.CompareTo("PlanningApplication.ApplicationNumber") == 0)
                                {
                                    this.SetControlValue(controlName, cell.Value.ToString());
                                }
                                else if (cell.Column.Bind.CompareTo("PlanningApplication.PlanningApplicationKey") == 0)
                                {
                                    int planAppKey = int.Parse(cell.Value.ToString());
                                    // As with project keys, only planning keys above 1 are
                                    // applied.
                                    if (planAppKey > 1)
                                    {
                                        IBuildingPlanningApplication oBldg = (IBuildingPlanningApplication)base.CompList.GetByID(m_BldgPlanApp);
                                        if (oBldg != null)
                                        {
                                            oBldg.PlanningApplication.PlanningApplicationKey = planAppKey;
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
        /// Server re-show AssociatedSites on BldgApp
        /// </summary>
        /// <param> </param>
        /// <returns>A Result value containing the state of the function call</returns>
        public Result RefreshAssocPropGrid()
        {
            // NoDataFound is returned when the grid control's value is not a GridState, so callers
            // can tell that no refresh took place.
            Result sr = Result.NoDataFound;
            object err = GetControlValueContaining("grAssocProp");
            if (err is GridState)
            {
                ((GridState)err).Refresh(true);
                sr = Result.Success;
            }
            return sr;
        }


        /// <summary>
        /// Server get Associated Sites Collection for BldgApplication
        /// </summary>
        /// <returns>A Result value containing the state of the function call</returns>
        public Result OnFillAssociatedProperties()
        {
            // If the application is not in CompList, sr stays Success and the grid is still
            // refreshed.
            Result sr = Result.Success;
            IBuildingApplication Appl = (IBuildingApplication)base.CompList.GetByID(m_APPL);
            if (Appl != null)
            {
                // Auto loading of the associated properties is turned off and recursive processing
                // of collections is turned on before FillAssociatedProperties runs.
                Appl.AssociatedProperties.AutoLoad = false;
                Appl.ProcessCollectionsRecursively = true;
                if (sr.IsSuccess)
                    sr = Appl.FillAssociatedProperties();
            }
            if (sr.IsSuccess)
            {
                RefreshAssocPropGrid();
            }
            else if (sr.Description.Equals("No primary sites found. Unable to load associated properties.") || sr.Description.Equals("More than one primary site found. Unable to load associated properties."))
            {
                OpenMessageBox(sr.Description);
                sr = Result.Success;
            }
            return sr;
        }

        /// <summary>
        /// Server delete AssociatedSite on BldgApp
        /// </summary>
        /// <returns>A Result value containing the state of the function call</returns>
        public Result OnAssocPropDelete()
        {
            Result sr = Result.Success;
            IBuildingApplication Appl = (IBuildingApplication)base.CompList.GetByID(m_APPL);
            if (Appl != null)
            {
                IAssociatedProperty oProp;
                // The cast to GridState runs before the null check, so a control value of another
                // type throws rather than reaching the message box.
                GridState gvAssocProp = (GridState)GetControlValueContaining("grAssocProp");
                if (gvAssocProp != null)
                {
                    // Each key the user removed from the grid is deleted through a new component
                    // that carries only that key.
                    foreach (int iKey in gvAssocProp.DeletedKeys)
                    {
                        oProp = (IAssociatedProperty)NewComponent("Welririx.CDR.Building.AssociatedProperty");
                        oProp.AssociatedPropertyKey = iKey;
                        // sr is overwritten on each pass, so after the loop it holds the outcome
                        // of the last deletion.
                        sr = oProp.DeleteAssociatedProperty();
                        if (sr.IsSuccess)
                        {
                            // After each successful delete the collection is cleared, pointed at
                            // this application's key and loaded again, so it matches the stored
                            // data.
                            Appl.AssociatedProperties.Clear();
                            Appl.AssociatedProperties.BuildingApplication = Appl.BuildingApplicationKey;
                            Appl.AssociatedProperties.Load();
                        }
                    }
                }
                else
                    OpenMessageBox("Could not get GridState.");
            }
            else
                OpenMessageBox("Could not get Building Application from CompList.");

            // When the application or grid is missing only a message box is shown and sr remains
            // Success, so the location refresh still runs.
            if (sr.IsSuccess)
            {
                sr = RefreshAssociatedLocations();
            }
            return sr;
        }

        /// <summary>
        /// Server to handle location info viewer
        /// </summary>
        /// <param name="obj">Associated Property key to view</param>
        /// <returns>A Result value containing the state of the function call</returns>
        public Result OnLocationInfoViewer(params object[] obj)
        {
            Result sr = Result.Success;
            // obj[0] must be a boxed int; the cast unboxes it and throws for any other type.
            if (obj != null && obj.Length >= 1)
            {
                int assocKey = (int)obj[0];
                IBuildingApplication Appl = (IBuildingApplication)base.CompList.GetByID(m_APPL);
                if (Appl != null)
                {
                    // The first associated property with a matching key decides which viewer
                    // opens; if none matches, Success is returned and nothing opens.
                    foreach (IAssociatedProperty oProp in Appl.AssociatedProperties)
                    {
                        if (oProp.AssociatedPropertyKey == assocKey)
                        {
                            switch (oProp.Type)
                            {
                                case ApplicationSiteOption.ACTION_ADDRESS:
                                    sr = CallChildApplet("Welririx.Property.AddressViewerApplet", null, oProp.Address.AddressKey, true);
                                    break;
                                case ApplicationSiteOption.ACTION_PARCEL:
                                    sr = CallChildApplet("Welririx.Property.ParcelViewerApplet", null, oProp.Parcel.ParcelKey, true);
                                    break;
                                case ApplicationSiteOption.ACTION_PROPERTY:
                                    sr = CallChildApplet("Welririx.Property.PropertyViewerApplet", null, oProp.Property.PropertyKey, true);
                                    break;
                                case ApplicationSiteOption.ACTION_ASSET:
                                    // An asset with both linear offsets at zero or below opens the
                                    // plain asset viewer; any positive offset, for example from 0
                                    // to 150 feet, opens the roadway viewer with the from and to
                                    // feet.
                                    if (oProp.LinearFromFeet <= 0 && oProp.LinearToFeet <= 0)
                                        sr = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, oProp.Asset.AssetKey, true);
                                    else
                                        sr = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, oProp.Asset.AssetKey, oProp.LinearFromFeet, oProp.LinearToFeet, true, true);
                                    break;
                            }
                            // This break leaves the foreach once the matching property has been
                            // handled.
                            break;
                        }
                    }
                }
            }
            return sr;
        }

        /// <summary>
        /// Returns true only when the site is not already linked to the application and is not the
        /// application's own primary location; in every other case a message is shown and false is
        /// returned.
        /// </summary>
        private bool ValidateAssociatedSite(IAssociatedProperty oProp)
        {
            bool bResult = false;
            // These are keys for LoadLocalString, naming the two messages shown on rejection.
            string AssocLinkedSite = "AssocLinked";
            string AssocWithPrimary = "AssocAsPrimary";

            // A missing application makes the method return false without any message.
            IBuildingApplication bldgAppl = (IBuildingApplication)base.CompList.GetByID(m_APPL);

            if (bldgAppl != null)
            {
                Result sr;
               
                sr = bldgAppl.isAssocPropADuplicate(oProp);
                // Only a NoDataFound result from the duplicate check lets validation go on; any
                // other result is taken as the site already being linked.
                if (sr.IsNoDataFound)
                {
                    bool bduplicate = false;
                    // Each site type compares only its own key with the application's primary
                    // location of the same kind.
                    switch (oProp.Type)
                    {
                        case ApplicationSiteOption.ACTION_ADDRESS:
                            if (bldgAppl.Address.AddressKey == oProp.Address.AddressKey)
                            {
                                bduplicate = true;
                            }
                            break;
                        case ApplicationSiteOption.ACTION_PARCEL:
                            if (bldgAppl.Parcel.ParcelKey == oProp.Parcel.ParcelKey)
                            {
                                bduplicate = true;
                            }
                            break;
                        case ApplicationSiteOption.ACTION_PROPERTY:
                            if (bldgAppl.Property.PropertyKey == oProp.Property.PropertyKey)
                            {
                                bduplicate = true;
                            }
                            break;
                        case ApplicationSiteOption.ACTION_ASSET:
                            // An asset counts as the primary location only if asset, floor, room
                            // and all four linear offsets match; offsets are rounded to four
                            // places, so 12.34561 and 12.34559 both become 12.3456 and compare
                            // equal.
                            if(bldgAppl.Asset.AssetKey == oProp.Asset.AssetKey
                                && bldgAppl.BuildingFloor.FloorDetailKey == oProp.BuildingFloor.FloorDetailKey
                                && bldgAppl.BuildingRoom.RoomDetailKey == oProp.BuildingRoom.RoomDetailKey
                                && (Math.Round(bldgAppl.LinearFromFeet,4) == Math.Round(oProp.LinearFromFeet,4)
                                    && Math.Round(bldgAppl.LinearFromMeters, 4) == Math.Round(oProp.LinearFromMeters, 4))
                                    && (Math.Round(bldgAppl.LinearToFeet, 4) == Math.Round(oProp.LinearToFeet, 4)
                                    && Math.Round(bldgAppl.LinearToMeters, 4) == Math.Round(oProp.LinearToMeters, 4)))
                            {
                                bduplicate = true;
                            }
                            break;
                    }
                    if (!bduplicate)
                    {
                        bResult = true;
                    }
                    else
                    {
                        OpenMessageBox(LoadLocalString(AssocWithPrimary));
                    }
                }
                else
                {
                    OpenMessageBox(LoadLocalString(AssocLinkedSite));
                }
            }
            return bResult;
        }
        /// <summary>
        /// Method used to add a change AssociatedProperty
        /// </summary>
        /// <param name="obj">The id of the row selected </param>
        /// <returns>A Result value containing the state of the function call</returns>
        public Result OnAssocPropChange(params object[] obj)
        {
            // Opens the site picker on a copy of the chosen associated property, so edits in the
            // popup do not touch the collection member until OnAssocChangeClosed saves them.
            IBuildingApplication Appl = (IBuildingApplication)base.CompList.GetByID(m_APPL);
            Result sr = Result.Success;

            if (Appl != null)
            {
                IAssociatedProperty oProp = NewComponent<IAssociatedProperty>();
                // obj[0] is read without a length check, so a call with no arguments throws.
                sr = Appl.AssociatedProperties.FindByKey(obj[0], ref oProp);
                IAssociatedProperty oCopy = NewComponent<IAssociatedProperty>();
                // Results are combined with += so a failure in the lookup, copy or popup call
                // shows in the returned result.
                sr += oCopy.CopyFrom(oProp);
                sr += CallChildApplet("Welririx.CDR.Building.BldgAssociatedPropertySelectApplet", OnAssocChangeClosed, oCopy);
            }
            return sr;
        }

        /// <summary>
        /// Method used to add a Change AssociatedProperty
        /// </summary>
        /// <param name="obj">The popup AssociatedSite </param>
        /// <returns>A Result value containing the state of the function call</returns>
        public Result OnAssocChangeClosed(params object[] obj)
        {
            Result sr = Result.Success;
            // An empty argument array means the popup closed without a site, and the method
            // returns Success.
            if (obj.Length != 0)
            {
                IAssociatedProperty assocProp = (IAssociatedProperty)obj[0];
                if (assocProp != null)
                {
                    IBuildingApplication Appl = (IBuildingApplication)base.CompList.GetByID(m_APPL);
                    if (Appl != null)
                    {

                        // A rejected site has already produced its own message box, and sr stays
                        // Success.
                        if (ValidateAssociatedSite(assocProp))
                        {
                            IAssociatedProperty oProp = NewComponent<IAssociatedProperty>();
                            oProp.AssociatedPropertyKey = assocProp.AssociatedPropertyKey;
                            // The stored record is loaded fresh by key and the edited fields are
                            // copied onto it, so fields the popup does not return keep their
                            // stored values.
                            sr = oProp.LoadByKey();
                            // The separate NoDataFound check means a load that finds no row is not
                            // updated even though it counts as success.
                            if (sr.IsSuccess && !sr.IsNoDataFound)
                            {
                                oProp.Type = assocProp.Type;
                                oProp.SiteRelationship = assocProp.SiteRelationship;
                                oProp.SiteStatus = assocProp.SiteStatus;
                                oProp.StartDateTime = assocProp.StartDateTime;
                                oProp.EndDateTime = assocProp.EndDateTime;
                                oProp.Comments = assocProp.Comments;
                                oProp.Address.AddressKey = assocProp.Address.AddressKey;
                                oProp.Asset.AssetKey = assocProp.Asset.AssetKey;
                                oProp.Property.PropertyKey = assocProp.Property.PropertyKey;
                                oProp.Parcel.ParcelKey = assocProp.Parcel.ParcelKey;
                                // Floor and room objects are assigned directly, while the address,
                                // asset, property and parcel entries copy only their keys.
                                oProp.BuildingFloor = assocProp.BuildingFloor;
                                oProp.BuildingRoom = assocProp.BuildingRoom;
                                oProp.LinearFromFeet = assocProp.LinearFromFeet;
                                oProp.LinearToFeet = assocProp.LinearToFeet;
                                oProp.LinearFromMeters = assocProp.LinearFromMeters;
                                oProp.LinearToMeters = assocProp.LinearToMeters;
                                sr = oProp.Update();
                                if (sr.IsSuccess)
                                {
                                    // When the application has exactly one associated site after
                                    // the update, ProcessNextState runs before the reload.
                                    if (Appl.AssociatedSites.Count == 1)
                                    {
                                        sr = Appl.ProcessNextState();
                                    }
                                    if (sr.IsSuccess)
                                    {
                                        // The whole application is reloaded so the viewer shows
                                        // the saved changes.
                                        sr = ReloadApplication();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return sr;
        }



        /// <summary>
        /// Method used to add a new AssociatedProperty
        /// </summary>
        /// <returns>A Result value containing the state of the function call</returns>
        public Result OnAssocPropAdd()
        {
            Result sr = Result.Success;
            // The picker is opened with no site, so it starts empty; OnAssocPopupClosed receives
            // the result.
            sr = CallChildApplet("Welririx.CDR.Building.BldgAssociatedPropertySelectApplet", OnAssocPopupClosed, null);
            return sr;
        }

        /// <summary>
        /// Method used to add a AssociatedProperty
        /// </summary>
        /// <param name="obj">The popup AssociatedSite </param>
        /// <returns>A Result value containing the state of the function call</returns>
        public Result OnAssocPopupClosed(params object[] obj)
        {
            Result sr = Result.Success;
            if (obj.Length != 0)
            {
                IAssociatedProperty assocProp = (IAssociatedProperty)obj[0];
                if (assocProp != null)
                {
                    // A site is only accepted when the key for its chosen type is above 1, for
                    // example an address type needs an address key of 2 or more; otherwise nothing
                    // is added and Success is returned.
                    if (assocProp.Type == ApplicationSiteOption.ACTION_ADDRESS && assocProp.Address.AddressKey > 1 ||
                        assocProp.Type == ApplicationSiteOption.ACTION_ASSET && assocProp.Asset.AssetKey > 1 ||
                        assocProp.Type == ApplicationSiteOption.ACTION_PARCEL && assocProp.Parcel.ParcelKey > 1 ||
                        assocProp.Type == ApplicationSiteOption.ACTION_PROPERTY && assocProp.Property.PropertyKey > 1)
                    {
                        IBuildingApplication Appl = (IBuildingApplication)base.CompList.GetByID(m_APPL);
                        if (Appl != null)
                        {
                            // The new site is tied to the current application and marked as not a
                            // linked location before validation and Add.
                            assocProp.BuildingApplication.BuildingApplicationKey = Appl.BuildingApplicationKey;
                            assocProp.isLinkedLocation = false;
                            if (ValidateAssociatedSite(assocProp))
                            {
                                sr = assocProp.Add();
                                if (sr.IsSuccess)
                                {
                                    // A count of one after the add means this is the application's
                                    // first site, and ProcessNextState runs before the reload.
                                    if (Appl.AssociatedSites.Count == 1)
                                    {
                                        sr = Appl.ProcessNextState();
                                    }
                                    if (sr.IsSuccess)
                                    {
                                        sr = ReloadApplication();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return sr;
        }
        #endregion

        #region Bldg Valuation Methods
        /// <summary>
        /// Opens the valuation editor in add mode, passing 1 as the valuation key together with the
        /// application key; LoadValuation runs when the editor closes.
        /// </summary>
        public Result OnValuationAdd()
        {
            Result sr = Result.Success;
            try
            {
                IBuildingApplication oBldg = (IBuildingApplication)base.CompList.GetByID(m_APPL);
                if (oBldg != null)
                {
                    sr = this.CallChildApplet("Welririx.CDR.Building.BldgValuationApplet", LoadValuation, 1, oBldg.BuildingApplicationKey, "Add");
                }
            }
            catch (Exception e)
            {
                // An exception is shown in an error box and the method still returns Success.
                base.OpenErrorBox(e);
            }
            return sr;
        }

        /// <summary>
        /// Opens the same valuation editor in update mode for the given key; LoadValuation again
        /// recalculates the totals when it closes.
        /// </summary>
        public Result OnValuationUpdate(object key)
        {
            Result sr = Result.Success;
            try
            {
                IBuildingApplication oBldg = (IBuildingApplication)base.CompList.GetByID(m_APPL);
                if (oBldg != null)
                {
                    sr = this.CallChildApplet("Welririx.CDR.Building.BldgValuationApplet", LoadValuation, key, oBldg.BuildingApplicationKey, "Update");
                }
            }
            catch (Exception e)
            {
                base.OpenErrorBox(e);
            }
            return sr;
        }

        /// <summary>
        /// Method used to delete deleted rows in Valuation grid and then reload the valuation data.
        /// </summary>
        /// <param>NONE</param>
        /// <returns>A Result value containing the state of the function call</returns>
        public Result OnValuationDelete()
        {
            // Deletes the valuations removed from the grid and then recalculates the application's
            // totals through LoadValuation.
            Result sr = Result.Success;
            IBuildingApplication oBldg = (IBuildingApplication)base.CompList.GetByID(m_APPL);
            GridState gs = (GridState)base.GetControlValueContaining("GDBldgValuation0");

            // A missing grid or an empty deleted-key list returns an Information result with code
            // 100 before the application is checked.
            if (gs == null || gs.DeletedKeys.Count == 0)
            {
                return new Result(100, ResultSeverity.Information, "Could not find grid or grids deleted keys in control list");
            }

            if (oBldg != null)
            {
                bool bDeleted = false;
                foreach (object key in gs.DeletedKeys)
                {
                int iKey = Int32.Parse(key.ToString());
                // Only keys above 1 are deleted; bDeleted is set for such a key even when the
                // application is not loaded and no delete runs.
                if (iKey > 1)
                {
                    bDeleted = true;
                    if (oBldg.IsLoaded)
                    {
                        IValuation oValuation = (IValuation)ServerApplication.NewComponent("Welririx.CDR.Building.Valuation", null, base.CurrentUser);
                        if (oValuation != null)
                        {
                            oValuation.ValuationKey = iKey;
                            // Delete results are added together, so one failed delete makes sr
                            // unsuccessful and stops the reload below.
                            sr += oValuation.DeleteValuation();
                        }
                    }
                }
                }

                // Totals are recalculated only when at least one key qualified and every delete
                // succeeded.
                if (bDeleted && sr.IsSuccess)
                {
                    sr += this.LoadValuation(true);
                }
            }
            return sr;
        }

        /// <summary>
        /// Reloads the application, rebuilds its valuation totals, saves them and refreshes the
        /// valuation grid; the grid is refreshed even when the application is missing or fails to
        /// load.
        /// </summary>
        public Result LoadValuation(params object[] keys)
        {
            Result oResult = Result.Success;
            IBuildingApplication oBldg = (IBuildingApplication)base.CompList.GetByID(m_APPL);
            if (oBldg != null)
            {
                oResult = oBldg.LoadByKey();
                if (oResult.IsSuccess)
                {
                    // Both totals are reset to zero and then rebuilt from every valuation, so
                    // repeated calls do not add up.
                    oBldg.CalculatedValuation = 0.0m;
                    oBldg.BuildingArea = 0.0;
                    foreach (IValuation oVal in oBldg.Valuations)
                    {
                        oBldg.CalculatedValuation += oVal.CalculatedValuation;
                        // Only valuations whose setup uses square footage add to the building
                        // area; for example values of 1000 with area 200 (square footage) and 500
                        // with area 50 (no square footage) give a valuation of 1500 and an area of
                        // 200.
                        if (oVal.ValuationSetup.UseSquareFootage)
                            oBldg.BuildingArea += oVal.BuildingArea;
                    }
                    // The recalculated totals are saved, and that result replaces the load result.
                    oResult = oBldg.UpdateApplicationValuation();
                }
            }
            GridState gv = (GridState)base.GetControlValueContaining("GDBldgValuation0");
            if (gv != null)
            {
                gv.Refresh(true);
            }
            return oResult;
        }

        #endregion

        #region Valuation App Model Methods

        /// <summary>
        /// Callback for the add model options applet; only a close that returns a value reloads the
        /// base model.
        /// </summary>
        public Result OnAddOptionClosed(params Object[] vals)
        {
            Result sr = Result.Success;
            if (vals.Length > 0)
            {
                // m_MODELCLOSED is true only while LoadBaseModel runs here, and it is set back to
                // false on every path.
                SaveStateValue(m_MODELCLOSED, true);

                IBuildingApplication oAppl = (IBuildingApplication)CompList.GetByID(m_APPL);
                if (oAppl != null)
                    sr += (LoadBaseModel(oAppl));
            }
            SaveStateValue(m_MODELCLOSED, false);
            return sr;
        }

        public Result OnAddModelOption()
        {
            Result sr = Result.Success;
            IBuildingApplication oAppl = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (oAppl != null)
                sr = CallChildApplet("Welririx.CDR.Building.AddModelOptionsApplet", OnAddOptionClosed, oAppl);

            return sr;
        }

        public Result OnDeleteModelOption()
        {
            Result sr = Result.Success;
            // The cast to GridState runs before the null check, so a control value of another type
            // throws.
            GridState gs = (GridState)GetControlValueContaining("gOptions");
            IBuildingApplication Appl = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (gs != null && Appl != null)
            {
                bool found;
                int delKey;
                IModel oModelDel;
                // Each deleted key is matched against the project model key of the application's
                // building models; keys with no match are skipped.
                foreach (Object key in gs.DeletedKeys)
                {
                    found = false;
                    delKey = int.Parse(key.ToString());
                    oModelDel = null;
                    foreach (IModel oModel in Appl.BuildingModels)
                    {
                        if (delKey == oModel.ProjectModel.ProjectModelKey)
                        {
                            oModelDel = oModel;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        // The model is taken out of the application's collection before
                        // RemoveModel runs, and sr holds only the result of the last removal.
                        Appl.BuildingModels.Remove(oModelDel);
                        sr = oModelDel.RemoveModel();
                    }
                }
            }
            // The model reload runs even when the grid or application was missing, with the same
            // flag handling as OnAddOptionClosed.
            SaveStateValue(m_MODELCLOSED, true);
            // The application is fetched from CompList again for the reload.
            IBuildingApplication oBldg = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (oBldg != null)
                sr += (LoadBaseModel(oBldg));
            SaveStateValue(m_MODELCLOSED, false);
            return sr;
        }
        /// <summary>
        /// Returns Success without doing any work.
        /// </summary>
        public Result OnOptionReload()
        {
            Result sr = Result.Success;
            return sr;
        }
        #endregion
    }
}
