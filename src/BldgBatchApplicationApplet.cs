/*
 * Drives a pop-up dialog that gathers one building application's project links, base model, model
 * options and locations, then expands it into one building application per location and hands them
 * to the parent applet. InitView must run first: it registers the building application and an
 * associated project application under fixed component IDs, builds the base-model and option
 * collections, and opens the window. InitialLoad then preselects grid rows. Popup callbacks and
 * grid events rebuild the two model collections in the shared component list, which the grids read
 * by ID. On save, CreateNewBuildingApplications fills a fresh collection that goes to the parent's
 * AddNewBuildingApplications handler before the view closes. The edit-dialog flag is carried
 * between requests through the state-value overrides.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.CDR.Project;
using Welririx.Property;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// The page for model data entry.
    /// </summary>
    public class BldgBatchApplicationApplet : Welririx.UI.Web.ChildVisualApplet
    {
        #region ControlIDs

        /// <summary>
        /// Control IDs on the remote page, looked up through FindControl,
        /// GetControlValueContaining, SetControlValue and SetValidationMessage; they must match the
        /// IDs in the page markup or the lookups return null.
        /// </summary>
        private const string BaseModelsGridID                 = "BaseModelsGrid";
        private const string LocationsGridID                  = "LocationsGrid";
        private const string ModelOptionsGridID               = "ModelOptionsGrid";
        private const string ModelProjectApplicationEditBoxID = "ModelProjectApplicationEditBox";
        private const string ProjectApplicationEditBoxID      = "ProjectApplicationEditBox";

        #endregion

        #region Component IDs

        /// <summary>
        /// Keys under which components live in CompList; the same IDs are paired with class names
        /// in GetMainBusObjPageCollection, so renaming one here means renaming it there as well.
        /// </summary>
        private const string AssociatedProjectApplicationID = "AssociatedProjectApplication";
        private const string BaseModelsCollectionID         = "BaseModelsCollection";
        private const string BuildingApplicationID          = "BuildingApplication";
        private const string ModelOptionsCollectionID       = "ModelOptionsCollection";

        #endregion

        #region StateValue IDs

        /// <summary>
        /// Key used by SaveStateSettings, RetrieveStateSettings and CleanUpStateSettings to carry
        /// isEditDialog across requests.
        /// </summary>
        private const string IsEditDialogSVID   = "IsEditDialog";

        #endregion

        #region Class Name

        /// <summary>
        /// Fully qualified class names handed to ServerApplication.NewComponent and to the
        /// page-collection items; a wrong name here surfaces only when the component is created.
        /// </summary>
        private const string AddressClass           = "Welririx.Property.Address";
        private const string AddressCollectionClass = "Welririx.Property.AddressCollection";

        private const string BuildingApplicationClass           = "Welririx.CDR.Building.BuildingApplication";
        private const string BuildingApplicationCollectionClass = "Welririx.CDR.Building.BuildingApplicationCollection";
        private const string BuildingModelClass                 = "Welririx.CDR.Building.Model";

        private const string ProjectApplicationClass          = "Welririx.CDR.Project.ProjectApplication";
        private const string ProjectBuildingApplicationClass  = "Welririx.CDR.Project.ProjectBuildingApplication";
        private const string ProjectModelClass                = "Welririx.CDR.Project.ProjectModel";
        private const string ProjectModelCollectionClass      = "Welririx.CDR.Project.ProjectModelCollection";

        #endregion

        #region Moniker

        /// <summary>
        /// Monikers handed to CallChildApplet to open the address entry page, the project
        /// application picker and the model and option viewers.
        /// </summary>
        private const string AddressAppletMoniker           = "Welririx.CDR.Building.BldgBatchAddressPageApplet";
        private const string ApplicationPopupAppletMoniker  = "Welririx.CDR.Project.ProjApplicationsPopupApplet";
        private const string ViewModelAppletMoniker         = "Welririx.CDR.Project.ProjApplicationModelApplet";
        private const string ViewOptionAppletMoniker        = "Welririx.CDR.Project.ProjApplicationOptionApplet";
        #endregion

        /// <summary>
        /// Pixel size handed to OpenWindow in InitView as width then height.
        /// </summary>
        private const int WindowHeight = 820;
        private const int WindowWidth  = 660;

        /// <summary>
        /// Address of the dialog page, built from the base page path and the page name, and used by
        /// InitView when opening the window.
        /// </summary>
        protected override string PageUrl
        {
            get { return base.PagePath + "/" + BldgBatchApplicationApplet.BatchApplicationPage; }
        }

        #region Constant Methods

        private const string BatchApplicationPage                               = "BldgBatchApplicationPage.aspx";  // The remote page
        private const string AddNewBuildingApplicationsMethod                   = "AddNewBuildingApplications"; // The method called when adding new building application
        private const string ProjectModelSubdivisionValidationMessageID         = "ProjectModelSubdivisionValidationMessage";   // The message ID for wrong subdivision validation
        private const string ModelKeyBindString                                 = "ProjectModelKey";    // The bind name of the ProjectModelKey column
        private const string ProjectApplicationKeyBindString                    = "ProjectApplication.ProjectApplicationKey";   // The bind name of the ProjectApplicationKey column
        private const string ProjectApplicationNumberBindString                 = "ProjectApplication.ApplicationNumber";   // The bind name of the ApplicationNumber column
        /// <summary>
        /// Compared with each cell's Column.ID (not its Bind) when reading the chosen option keys
        /// out of the options grid on save.
        /// </summary>
        private const string ModelOptionKeyColumn                               = "optionModelKeyColumn";   // The column Name of the options key in the results grid

        #endregion         

        #region Applet Variables

        /// <summary>
        /// Set by InitView and restored on every later request by RetrieveStateSettings; when true
        /// the locations grid is read-only and the edited application is not added to the saved
        /// collection.
        /// </summary>
        private bool                    isEditDialog = false;
        /// <summary>
        /// Project model keys of the existing base models and options; rebuilt in InitialLoad and
        /// used there only to preselect grid rows.
        /// </summary>
        private System.Collections.ArrayList m_BaseModel = null;
        private System.Collections.ArrayList m_Options = null;

        #endregion

        #region Constructors

        public BldgBatchApplicationApplet()
        {
        }

        #endregion

        #region "Public Methods"

        /// <summary>
        /// Entry point the parent calls before anything else: it puts the associated project
        /// application, the building application and both model collections into CompList, then
        /// opens the window. Later events look these components up by ID, so they fail if this has
        /// not run.
        /// </summary>
        public Result InitView(IBuildingApplication buildingApplication,
                               bool editDialog)
        {
            // Results are added together with the + operator, so the value returned holds the
            // outcome of every step rather than only the last.
            Result result;

            result                   = Result.Success;
            this.isEditDialog         = editDialog;

            // Create buildng application component and set default values.
            if (buildingApplication.AssociatedProjectApplications.Count > 0)
            {
                // When a link exists, its first project application is registered, so the page
                // shows the application already linked; any other links are not shown.
                this.AddComponent((IProjectApplication)((IProjectBuildingApplication)(buildingApplication.AssociatedProjectApplications[0])).ProjectApplication, BldgBatchApplicationApplet.AssociatedProjectApplicationID);
            }
            else
            {
                // With no link, an empty project application is registered so the edit box and the
                // popup callback still find a component under this ID.
                IProjectApplication valuesProjectApplicationComponent = (IProjectApplication)Welririx.Core.ServerApplication.NewComponent(BldgBatchApplicationApplet.ProjectApplicationClass, null, this.CurrentUser);
                this.AddComponent(valuesProjectApplicationComponent, BldgBatchApplicationApplet.AssociatedProjectApplicationID);
            }
            this.AddComponent(buildingApplication, BldgBatchApplicationApplet.BuildingApplicationID);
            // Needs the building application registered just above, because it reads its
            // ModelHomeProject to decide what to load.
            result = result + this.CreateBaseModelsCollection();
            // Passing null registers an empty options collection; InitialLoad or a base model
            // selection fills it later.
            result = result + this.CreateModelOptionsCollection(null);

            // For an edit, the batch's location list is reset to hold just this application's own
            // ModelHomeLocation, so the locations grid shows the one address being edited.
            if (editDialog && buildingApplication != null)
            {
                buildingApplication.ModelHomeBatch.Locations.Clear();

                int count = buildingApplication.ModelHomeBatch.Locations.LocationCount;

                buildingApplication.ModelHomeBatch.Locations.Add(buildingApplication.ModelHomeLocation);
            }

            // Open window.
            result = result + this.OpenWindow(this.PageUrl, BldgBatchApplicationApplet.WindowWidth, BldgBatchApplicationApplet.WindowHeight);
            return result;
        }

        #endregion

        #region "Derived Methods"

        /// <summary>
        /// Runs when the page first loads and preselects grid rows. If the building application
        /// already has models, the base models and options in it are selected. Otherwise the first
        /// base model of the collection is selected and its options are loaded. Nothing is done
        /// unless all three grids are found.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            result = result + base.InitialLoad();

            // Fresh lists each load, so keys from a previous load do not carry over into the row
            // selection.
            m_BaseModel = new System.Collections.ArrayList();
            m_Options = new System.Collections.ArrayList();

            Grid baseModelGrid = (Grid)this.FindControl(BldgBatchApplicationApplet.BaseModelsGridID);
            Grid optionsGrid = (Grid)this.FindControl(BldgBatchApplicationApplet.ModelOptionsGridID);
            Grid locationsGrid = (Grid)this.FindControl(BldgBatchApplicationApplet.LocationsGridID);

            if (baseModelGrid != null && optionsGrid != null && locationsGrid != null)
            {
                GridState baseModelGridState = baseModelGrid.State;
                GridState optionsGridState = optionsGrid.State;

                if (isEditDialog)
                {
                    // An edited application keeps its single location, so adding, editing and
                    // deleting locations is switched off.
                    locationsGrid.CanAdd = false;
                    locationsGrid.CanEdit = false;
                    locationsGrid.CanDelete = false;
                }

                IBuildingApplication application = (IBuildingApplication)CompList.GetByID(BldgBatchApplicationApplet.BuildingApplicationID);

                if (application.BuildingModels.Count > 0)
                {
                    // Each base model's options replace the previous ones, because
                    // CreateModelOptionsCollection clears the collection first; with two base
                    // models, only the options of the later one remain listed.
                    foreach (IModel model in application.BuildingModels)
                    {
                        if (model.ProjectModel.ModelType == Welririx.CDR.Project.ModelType.Model)
                        {
                            m_BaseModel.Add(model.ProjectModel.ProjectModelKey);

                            result = result + this.CreateModelOptionsCollection(model.ProjectModel);
                        }
                    }

                    // A second pass collects option keys, which are preselected in the options
                    // grid after the refresh.
                    foreach (IModel option in application.BuildingModels)
                    {
                        if (option.ProjectModel.ModelType == Welririx.CDR.Project.ModelType.Option)
                        {
                            m_Options.Add(option.ProjectModel.ProjectModelKey);
                        }
                    }

                    // The grids are refreshed before selecting, so the selection works against
                    // rows built from the current collections.
                    baseModelGridState.Refresh(true);
                    optionsGridState.Refresh(true);
                    locationsGrid.State.Refresh(true);

                    SelectRow(baseModelGridState, m_BaseModel);
                    SelectRow(optionsGridState, m_Options);
                }
                else
                {
                    // Set the selected row for base models.
                    IProjectModelCollection baseModelsColl = (IProjectModelCollection)CompList.GetByID(BldgBatchApplicationApplet.BaseModelsCollectionID);

                    // With an empty or missing base-model collection nothing is selected and the
                    // options collection stays as InitView left it.
                    if (baseModelsColl != null && baseModelsColl.Count > 0)
                    {
                        // Selects the first base model and loads its options, so a new batch opens
                        // with a default choice.
                        result = result + baseModelGridState.SelectRowByKey(baseModelsColl[0].ProjectModelKey, true);
                        result = result + this.CreateModelOptionsCollection(baseModelsColl[0]);
                    }

                    //Refresh Model and Option grids
                    baseModelGridState.Refresh(true);
                }
            }

            return result;
        }
        /// <summary>
        /// Runs the base defaults and, only if they succeed, clears every component from CompList
        /// and runs the base defaults a second time against the empty list. A failure from the
        /// first call is returned as is, with nothing cleared.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            result = base.SetDefaultValues();

            if (result.IsSuccess)
                CompList.Clear();

            if (result.IsSuccess)
                result = base.SetDefaultValues();

            return result;
        }

        /// <summary>
        /// Gets the main BusObjPageItem to go to when the action button is clicked.
        /// </summary>
        /// <param name="BusObjColl">Instance of the BusObjPageCollection object</param>
        /// <returns>Returns the BusObjPageCollection object containing page information things like page name, component ID and class name</returns>
        public override Result GetMainBusObjPageCollection(out Welririx.UI.Web.BusObjPageCollection BusObjColl)
        {
            // Maps the remote page to the four components it binds to, each entry giving the class
            // name and the CompList ID.
            BusObjColl = new Welririx.UI.Web.BusObjPageCollection();
            BusObjColl.Add(new Welririx.UI.Web.BusObjPageItem(BatchApplicationPage, BuildingApplicationClass, BuildingApplicationID));
            BusObjColl.Add(new Welririx.UI.Web.BusObjPageItem(BatchApplicationPage, ProjectApplicationClass, AssociatedProjectApplicationID));
            BusObjColl.Add(new Welririx.UI.Web.BusObjPageItem(BatchApplicationPage, ProjectModelCollectionClass, BaseModelsCollectionID));
            BusObjColl.Add(new Welririx.UI.Web.BusObjPageItem(BatchApplicationPage, ProjectModelCollectionClass, ModelOptionsCollectionID));

            return Result.Success;
        }

        /// <summary>
        /// Restores isEditDialog only when the base restore succeeded; the value is cast straight
        /// to bool, so it must have been saved earlier by SaveStateSettings.
        /// </summary>
        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();

            if (result.IsSuccess)
            {
                this.isEditDialog = (bool)this.GetStateValue(BldgBatchApplicationApplet.IsEditDialogSVID);
            }

            return result;
        }

        /// <summary>
        /// Saves the flag after the base state so RetrieveStateSettings can read it back on the
        /// next request.
        /// </summary>
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);

            this.SaveStateValue(BldgBatchApplicationApplet.IsEditDialogSVID,   this.isEditDialog);
        }

        /// <summary>
        /// Removes the saved flag along with the base state when the view's state is discarded.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            this.ClearStateValue(BldgBatchApplicationApplet.IsEditDialogSVID);
        }

        #endregion

        #region Methods to be called from the server

        /// <summary>
        /// Called when the pop up for the assoicated project is clicked
        /// </summary>
        /// <returns></returns>
        public Result OnProjectApplicationPopup()
        {
            Result result = Result.Success;
            
            // Opens the project application picker; OnApplicationPopupClosed receives its grid
            // state when it closes.
            result = this.CallChildApplet(BldgBatchApplicationApplet.ApplicationPopupAppletMoniker, new Welririx.UI.Web.Events.EventDelegate(this.OnApplicationPopupClosed), true);
            
            return result;
        }

        /// <summary>
        /// Called when the project application popup page closes.
        /// </summary>
        /// <param name="obj">Selected rows.</param>
        /// <returns>The result object.</returns>
        public Result OnApplicationPopupClosed(params object[] obj)
        {
            Result result = Result.Success;

            if (obj != null && obj.Length > 0 && obj[0] is GridState)
            {
                GridState appGridState = obj[0] as GridState;

                if (appGridState != null && appGridState.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow selectedRow in appGridState.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in selectedRow.Cells)
                        {
                            if (cell.Column.ID != null)
                            {
                                // Columns are told apart by their Bind path, not by their ID; a
                                // cell with a null ID is skipped.
                                if (cell.Column.Bind.CompareTo(ProjectApplicationKeyBindString) == 0)
                                {
                                    // Int32.Parse throws a FormatException if the cell text is not
                                    // a whole number.
                                    Int32 projectApplicationKey = Int32.Parse(cell.Value.ToString());

                                    // Get the project application
                                    if (projectApplicationKey > 1)
                                    {
                                        // Only keys above 1 are loaded; for any other key the
                                        // component is left as it was, while the number cell can
                                        // still fill the edit box.
                                        IProjectApplication applicationComponent = (IProjectApplication)CompList.GetByID(AssociatedProjectApplicationID);

                                        if (applicationComponent == null)
                                        {
                                            applicationComponent = (IProjectApplication)Welririx.Core.ServerApplication.NewComponent(ProjectApplicationClass, null, CurrentUser);
                                            this.AddComponent(applicationComponent, AssociatedProjectApplicationID);
                                        }

                                        applicationComponent.ProjectApplicationKey = projectApplicationKey;

                                        // LoadByKey fills the component from the key set just
                                        // above; its result is added into the returned result.
                                        result = result + applicationComponent.LoadByKey();
                                    }
                                }
                                else if (cell.Column.Bind.CompareTo(ProjectApplicationNumberBindString) == 0)
                                {
                                    this.SetControlValue(ProjectApplicationEditBoxID, cell.Value.ToString());
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Called when the pop up for the model project is clicked
        /// </summary>
        /// <returns></returns>
        public Result OnModelProjectApplicationPopup()
        {
            Result result = Result.Success;

            // Reads the batch's subdivision code, so ModelHomeBatch and its SubDivisionCode must
            // be set before this popup is opened.
            IBuildingApplication application = (IBuildingApplication)CompList.GetByID(BldgBatchApplicationApplet.BuildingApplicationID);

            // Opens the same picker with two extra values, the last being the batch's subdivision
            // code; OnModelApplicationPopupClosed handles the selection.
            result = this.CallChildApplet(BldgBatchApplicationApplet.ApplicationPopupAppletMoniker, new Welririx.UI.Web.Events.EventDelegate(this.OnModelApplicationPopupClosed), true, true, application.ModelHomeBatch.SubDivisionCode.Code);

            return result;
        }
        /// <summary>
        /// Called when the model pop up page closes.
        /// </summary>
        /// <param name="obj">Selected rows.</param>
        /// <returns>The result object.</returns>
        public Result OnModelApplicationPopupClosed(params object[] obj)
        {
            Result result = Result.Success;

            if (obj != null && obj.Length > 0 && obj[0] is GridState)
            {
                GridState appGridState = obj[0] as GridState;

                if (appGridState != null && appGridState.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow selectedRow in appGridState.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in selectedRow.Cells)
                        {
                            if (cell.Column.ID != null)
                            {
                                if (cell.Column.Bind.CompareTo(ProjectApplicationKeyBindString) == 0)
                                {
                                    Int32 projectApplicationKey = Int32.Parse(cell.Value.ToString());

                                    // Get the project application
                                    if (projectApplicationKey > 1)
                                    {
                                        IBuildingApplication application = (IBuildingApplication)CompList.GetByID(BldgBatchApplicationApplet.BuildingApplicationID);

                                        // The key is written onto the existing ModelHomeProject
                                        // and reloaded, so CreateBaseModelsCollection later reads
                                        // models for this project application.
                                        application.ModelHomeProject.ProjectApplicationKey = projectApplicationKey;

                                        result = result + application.ModelHomeProject.LoadByKey();
                                    }
                                }
                                else if (cell.Column.Bind.CompareTo(ProjectApplicationNumberBindString) == 0)
                                {
                                    this.SetControlValue(ModelProjectApplicationEditBoxID, cell.Value.ToString());
                                }
                            }
                        }
                    }

                    // The grids are rebuilt only when every key load succeeded.
                    if (result.IsSuccess)
                        result = OnModelProjectTextChanged();
                }
            }

            return result;
        }

        /// <summary>
        /// Rebuilds both model collections after the model project application changes. When the
        /// page validates and the edit box is not empty, the base models are reloaded, the first
        /// one is selected, and its options are listed; with no base models the options are
        /// emptied. Otherwise both collections are cleared. Both grids are refreshed at the end.
        /// </summary>
        public Result OnModelProjectTextChanged()
        {
            Result result = Result.Success;

            // This should be a valid Model project application now, so we use the current project application number
            string modelProject = (string)GetControlValue(ModelProjectApplicationEditBoxID);

            //Refresh model and option grids
            GridState baseModelGridState = (GridState)GetControlValueContaining(BldgBatchApplicationApplet.BaseModelsGridID);

            // Validation includes the subdivision check in ValidatePageControls, so a project from
            // a different subdivision leads to the clearing branch.
            if (ValidatePageControls() && modelProject != "")
            {
                result = result + this.CreateBaseModelsCollection();

                // Set the selected row for base models.
                if (baseModelGridState != null)
                {
                    IProjectModelCollection baseModelsColl = (IProjectModelCollection)CompList.GetByID(BldgBatchApplicationApplet.BaseModelsCollectionID);

                    if (baseModelsColl != null && baseModelsColl.Count > 0)
                    {
                        result = result + baseModelGridState.SelectRowByKey(baseModelsColl[0].ProjectModelKey, true);
                        result = result + this.CreateModelOptionsCollection(baseModelsColl[0]);
                    }
                    else
                    {
                        result = result + this.CreateModelOptionsCollection(null);
                    }
                }
            }
            else
            {
                // Clear the Model collection
                IProjectModelCollection baseModelsColl = (IProjectModelCollection)CompList.GetByID(BldgBatchApplicationApplet.BaseModelsCollectionID);
                // Assumes InitView registered both collections; a missing one raises a
                // NullReferenceException here.
                baseModelsColl.Clear();

                // Clear the Model Option collection
                IProjectModelCollection modelOptonsColl = (IProjectModelCollection)CompList.GetByID(BldgBatchApplicationApplet.ModelOptionsCollectionID);
                modelOptonsColl.Clear();
            }

            //Refresh Model and Option grids
            result = result + baseModelGridState.Refresh(true);

            // The options grid is refreshed in both branches, so a cleared or rebuilt options list
            // is always redrawn.
            GridState optionsGridState = (GridState)GetControlValueContaining(BldgBatchApplicationApplet.ModelOptionsGridID);
            result = result + optionsGridState.Refresh(true);

            return result;
        }


        /// <summary>
        /// Runs when a base model row is picked: the model is loaded by its key, and the options
        /// collection is rebuilt from its Options before the options grid is refreshed. Nothing
        /// happens when no row is selected.
        /// </summary>
        public Result OnBaseModelSelected()
        {
            Result result = Result.Success;

            GridState gridState = (GridState)GetControlValueContaining(BldgBatchApplicationApplet.BaseModelsGridID);

            if (gridState != null &&
                gridState.SelectedKey != null)
            {
                // The selected key is unboxed as int, so the base models grid must use integer
                // keys.
                int selectedBaseModelKey = (int)gridState.SelectedKey;
                IProjectModel selectedBaseModel = (IProjectModel)Welririx.Core.ServerApplication.NewComponent(ProjectModelClass,
                                                                                                            null,
                                                                                                            this.CurrentUser);
                selectedBaseModel.ProjectModelKey = selectedBaseModelKey;
                result = result + selectedBaseModel.LoadByKey();

                result = result + this.CreateModelOptionsCollection(selectedBaseModel);

                GridState optionsGridState = (GridState)GetControlValueContaining(BldgBatchApplicationApplet.ModelOptionsGridID);
                result = result + optionsGridState.Refresh(true);
            }

            return result;
        }

        /// <summary>
        /// Called when to delete a location
        /// </summary>
        public Result OnDeleteLocation()
        {
            Result result = Result.Success;

            GridState gridState = (GridState)GetControlValueContaining(BldgBatchApplicationApplet.LocationsGridID);
            if (gridState != null &&
                gridState.DeletedKeys.Count > 0)
            {
                IBuildingApplication buildingApplication = (IBuildingApplication)CompList.GetByID(BldgBatchApplicationApplet.BuildingApplicationID);
                if (buildingApplication != null)
                {
                    // Counts the position of the matching location, so Remove takes a position,
                    // not a key.
                    int i = 0;
                    foreach (ILocation loc in buildingApplication.ModelHomeBatch.Locations)
                    {
                        if (loc.GridKey == (int)gridState.DeletedKeys[0])
                            break;

                        i++;
                    }

                    buildingApplication.ModelHomeBatch.Locations.Remove(i);

                    gridState.Refresh(true);
                }
            }

            return result;
        }

        /// <summary>
        /// Called when a request for a new location is fired
        /// </summary>
        /// <returns></returns>
        public Result OnNewLocation()
        {
            Result result = Result.Success;

            IBuildingApplication buildingApplication = (IBuildingApplication)CompList.GetByID(BldgBatchApplicationApplet.BuildingApplicationID);

            if (buildingApplication != null)
                result = result + this.CallChildApplet(BldgBatchApplicationApplet.AddressAppletMoniker, new Welririx.UI.Web.Events.EventDelegate(this.OnNewLocationClose), this, "Batch Application Location");

            return result;
        }

        /// <summary>
        /// Refreshes the locations grid after the address page closes, so any location added to the
        /// batch by the child page appears.
        /// </summary>
        public Result OnNewLocationClose(params object[] args)
        {
            Result result = Result.Success;

            GridState gridState = (GridState)GetControlValueContaining(BldgBatchApplicationApplet.LocationsGridID);

            if (gridState != null)
            {
                IBuildingApplication buildingApplication = (IBuildingApplication)CompList.GetByID(BldgBatchApplicationApplet.BuildingApplicationID);

                if (buildingApplication != null)
                {
                    IModelHomeBatch modelHomeBatch = buildingApplication.ModelHomeBatch;
                }

                gridState.Refresh(true);
            }

            return result;
        }

        /// <summary>
        /// Called when the save button for the Batch Application is clicked
        /// </summary>
        /// <returns></returns>
        public Result OnBatchApplicationSave()
        {
            Result result = Result.Success;

            if (!this.ValidatePageControls())
            {
                return result;
            }

            // A new, empty collection receives the applications built on save; only this
            // collection is passed to the parent.
            IBuildingApplicationCollection tempBatchApplicationColl = (IBuildingApplicationCollection)Welririx.Core.ServerApplication.NewComponent(BldgBatchApplicationApplet.BuildingApplicationCollectionClass, null, CurrentUser);

            result = result + CreateNewBuildingApplications(tempBatchApplicationColl);

            // Update grid
            result = Welririx.UI.Web.VisualApplet.CallEventProc(new Welririx.UI.Web.VisualContext(base.VContext.InstanceId, base.VContext.Page, null, base.ParentDelegate.AppletID, base.ParentDelegate.Moniker, null, null),
                                                              BldgBatchApplicationApplet.AddNewBuildingApplicationsMethod,
                                                              null,
                                                              tempBatchApplicationColl);

            result = result + base.CloseView();

            return result;
        }

        /// <summary>
        /// Close callback shared by the model and option viewers; nothing needs updating when they
        /// close.
        /// </summary>
        public Result OnModelOptionViewDialogClose(params object[] args)
        {
            Result result = Result.Success;
            return result;
        }
        /// <summary>
        /// Called when the model view is selected
        /// </summary>
        /// <returns></returns>
        new public Result OnModelView()
        {
            Result result = Result.Success;

            GridState modelGridState = (GridState)GetControlValueContaining(BldgBatchApplicationApplet.BaseModelsGridID);
            IBuildingApplication application = (IBuildingApplication)CompList.GetByID(BldgBatchApplicationApplet.BuildingApplicationID);

            if (modelGridState != null && application != null && modelGridState.SelectedKey != null)
            {
                int keyModel = (int)modelGridState.SelectedKey;
                int keyApplication = application.ModelHomeProject.ProjectApplicationKey;
                result = CallChildApplet(BldgBatchApplicationApplet.ViewModelAppletMoniker, new Welririx.UI.Web.Events.EventDelegate(this.OnModelOptionViewDialogClose), false, true, keyApplication, keyModel);
            }

            return result;
        }

        /// <summary>
        /// Called when the options view is selected
        /// </summary>
        /// <returns></returns>
        public Result OnOptionView()
        {
            Result result = Result.Success;

            GridState optionsGridState = (GridState)GetControlValueContaining(BldgBatchApplicationApplet.ModelOptionsGridID);
            // The option component is created before the selection is checked, so it is built even
            // when no row is selected.
            IProjectModel optionModel = (IProjectModel)NewComponent(BldgBatchApplicationApplet.ProjectModelClass);

            if (optionModel != null && optionsGridState != null && optionsGridState.SelectedKey != null)
            {
                optionModel.ProjectModelKey = (int)optionsGridState.SelectedKey;
                // The viewer receives the loaded component itself, and it opens only if the load
                // succeeded.
                result = optionModel.LoadByKey();

                if (result.IsSuccess)
                    result = result + CallChildApplet(BldgBatchApplicationApplet.ViewOptionAppletMoniker, new Welririx.UI.Web.Events.EventDelegate(this.OnModelOptionViewDialogClose), optionModel);
            }

            return result;

        }

        #endregion

        #region "Virtual Methods"

        /// <summary>
        /// Used to validate the controls on the page.
        /// </summary>
        /// <returns>False if validation fails, true otherwise.</returns>
		protected bool ValidatePageControls()
        {
            bool fieldsOk = base.ValidatePageControls();

            if (fieldsOk)
            {
                IBuildingApplication application = (IBuildingApplication)CompList.GetByID(BldgBatchApplicationApplet.BuildingApplicationID);

                if (application.ModelHomeProject.ApplicationNumber != null &&
                    application.ModelHomeProject.ApplicationNumber != "")
                {
                    // Load refreshes ModelHomeProject so the comparison uses its stored
                    // subdivision, not a stale one.
                    application.ModelHomeProject.Load();
                    if (application.ModelHomeProject.SubDivision.Code != application.ModelHomeBatch.SubDivisionCode.Code)
                    {
                        string message = ProjectModelSubdivisionValidationMessageID;
                        // The message ID is passed as the starting text and then replaced by the
                        // localized string for that ID.
                        LoadLocalString(ref message, ProjectModelSubdivisionValidationMessageID);

                        // The localized text holds a {0} placeholder that receives the batch's
                        // subdivision code; e.g. a code of N1 becomes part of the message.
                        message = string.Format(message, application.ModelHomeBatch.SubDivisionCode.Code);

                        SetValidationMessage(ModelProjectApplicationEditBoxID, message);
                        fieldsOk = false;
                    }
                }
            }

            return fieldsOk;
        }


        #endregion

        #region "Private Methods"

        /// <summary>
        /// Creates the base models collection.
        /// </summary>
        /// <returns>The result object.</returns>
        private Result CreateBaseModelsCollection()
        {
            Result result = Result.Success;

            IProjectModelCollection baseModelsColl = (IProjectModelCollection)CompList.GetByID(BaseModelsCollectionID);
            if (baseModelsColl == null)
            {
                baseModelsColl = (IProjectModelCollection)Welririx.Core.ServerApplication.NewComponent(ProjectModelCollectionClass, null, CurrentUser);
                this.AddComponent(baseModelsColl, BaseModelsCollectionID);
            }

            // Cleared before loading, so with no model project key the grid ends up empty rather
            // than keeping old models.
            baseModelsColl.Clear();

            IBuildingApplication application = (IBuildingApplication)CompList.GetByID(BuildingApplicationID);
            if (application != null && application.ModelHomeProject != null
                                   && application.ModelHomeProject.ProjectApplicationKey != NullPrimaryKey)
            {

                baseModelsColl.ProjectApplication = application.ModelHomeProject.ProjectApplicationKey;

                // LoadByModelType(true) loads the project application's models by type into this
                // collection; the grid shows these as base models.
                result = result + baseModelsColl.LoadByModelType(true);
            }

            return result;
        }

        /// <summary>
        /// Creates the model options collection.
        /// </summary>
        /// <param name="selectedBaseModel">The selected base model.</param>
        /// <returns>The result object.</returns>
        private Result CreateModelOptionsCollection(IProjectModel selectedBaseModel)
        {
            Result result = Result.Success;

            IProjectModelCollection modelOptionsColl = (IProjectModelCollection)CompList.GetByID(ModelOptionsCollectionID);
            if (modelOptionsColl == null)
            {
                modelOptionsColl = (IProjectModelCollection)Welririx.Core.ServerApplication.NewComponent(ProjectModelCollectionClass, null, CurrentUser);
                this.AddComponent(modelOptionsColl, ModelOptionsCollectionID);
            }

            modelOptionsColl.Clear();           

            if (selectedBaseModel != null)
            {
                if (selectedBaseModel.Options.Count > 0)
                {
                    foreach (IProjectModel option in selectedBaseModel.Options)
                    {
                        modelOptionsColl.Add(option);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Creates the new building applications collection.
        /// </summary>
        /// <returns>The result object.</returns>

        private Result CreateNewBuildingApplications(IBuildingApplicationCollection newBuildingApplications)
        {
            Result result = Result.Success;

            //First Validate Page Controls
            if (!this.ValidatePageControls())
            {
                // Validation is repeated here; on failure the collection stays empty and success
                // is returned.
                return result;
            }

            IBuildingApplication buildingApplication = (IBuildingApplication)CompList.GetByID(BldgBatchApplicationApplet.BuildingApplicationID);
            
            //Associate selected Project Appliation with Buidling Application.
            IProjectApplication associatedApplication = (IProjectApplication)CompList.GetByID(BldgBatchApplicationApplet.AssociatedProjectApplicationID);
            // An associated application counts as chosen when its number is not empty; the
            // component registered in InitView has its number filled in by the popup.
            if (associatedApplication != null && associatedApplication.ApplicationNumber != "")
            {
                result = result + associatedApplication.Load();
                IProjectBuildingApplication link = (IProjectBuildingApplication)Welririx.Core.ServerApplication.NewComponent(BldgBatchApplicationApplet.ProjectBuildingApplicationClass,
                                                                                                                        null,
                                                                                                                        CurrentUser);
                link.ProjectApplication = associatedApplication;

                // A building holds one project link, so an existing first link is removed before
                // the new one is added.
                if (buildingApplication.AssociatedProjectApplications.Count > 0)
                {
                    //Only one will ever be associated with a building, so remove any other links first.
                    buildingApplication.AssociatedProjectApplications.RemoveAt(0);
                    buildingApplication.AssociatedProjectApplications.Add(link);
                }
                else
                {
                    buildingApplication.AssociatedProjectApplications.Add(link);
                }

            }

            // Reset building model collection.            
            result = result + buildingApplication.BuildingModels.Clear();

            //Add selected base model from drop down list.
            Welririx.UI.Web.Controls.GridState baseModelGridState = (Welririx.UI.Web.Controls.GridState)GetControlValueContaining(BldgBatchApplicationApplet.BaseModelsGridID);

            // -1 marks that no base model row is selected, which skips adding a base model.
            int modelKey = -1;
            if(baseModelGridState.SelectedKey != null)
            {
                modelKey = (int)baseModelGridState.SelectedKey;
            }
            
            if (modelKey != -1)
            {
                // Set selected base model
                IProjectModel subdivisionModel = (IProjectModel)Welririx.Core.ServerApplication.NewComponent(BldgBatchApplicationApplet.ProjectModelClass,
                                                                                                             null,
                                                                                                             this.CurrentUser);
                subdivisionModel.ProjectModelKey = modelKey;
                // The base model is loaded from its key so the building model refers to a full
                // project model.
                result = result + subdivisionModel.LoadByKey();

                if (subdivisionModel != null)
                {
                    IModel model = (IModel)Welririx.Core.ServerApplication.NewComponent(BldgBatchApplicationApplet.BuildingModelClass,
                                                                                      null,
                                                                                      this.CurrentUser);
                    model.ProjectModel = subdivisionModel;
                    buildingApplication.BuildingModels.Add(model);
                }
            }

            //Add selected model options from drop down list.
            GridState modelOptionsState = (GridState)GetControlValueContaining(BldgBatchApplicationApplet.ModelOptionsGridID);
            // Option keys are taken from the cell whose column ID is optionModelKeyColumn in each
            // selected row; the cast requires the cell value to be a boxed int.
            foreach (GridState.GridRow selectedRow in modelOptionsState.SelectedRows)
            {
                foreach (GridState.GridCell cell in selectedRow.Cells)
                {
                    if (cell.Column.ID == ModelOptionKeyColumn)
                    {
                        int optionKey = (int)cell.Value;
                        IProjectModel subdivisionModel = (IProjectModel)Welririx.Core.ServerApplication.NewComponent(BldgBatchApplicationApplet.ProjectModelClass, null, this.CurrentUser);
                        subdivisionModel.ProjectModelKey = optionKey;
                        result = result + subdivisionModel.LoadByKey();

                        if (subdivisionModel != null)
                        {
                            IModel model = (IModel)Welririx.Core.ServerApplication.NewComponent(BldgBatchApplicationApplet.BuildingModelClass,
                                                                                              null,
                                                                                              this.CurrentUser);
                            model.ProjectModel = subdivisionModel;
                            buildingApplication.BuildingModels.Add(model);
                        }
                    }
                }
            }

            // We only want to show one location address, if there is multiple locations, we create a batch application for each of these addresses
            if (buildingApplication.ModelHomeBatch.Locations.LocationCount > 0)
            {
                // The edited application takes the first location's keys, so it stands for that
                // location in the batch.
                this.SetLocationInformation(buildingApplication, buildingApplication.ModelHomeBatch.Locations[0]);
            }

            // Add building application to the data list if it is not an edit dialog
            if (!isEditDialog)
            {
                newBuildingApplications.Add(buildingApplication);
            }

            // For multiple locations, we loop over the locations and have another application created based on the model home and options.
            if (buildingApplication.ModelHomeBatch.Locations.LocationCount > 1)
            {
                foreach (ILocation loc in buildingApplication.ModelHomeBatch.Locations)
                {
                    // The first location is skipped because it is already on the edited
                    // application.
                    if (loc == buildingApplication.ModelHomeBatch.Locations[0]) continue;
                    IBuildingApplication newApp = (IBuildingApplication)Welririx.Core.ServerApplication.NewComponent(BuildingApplicationClass, null, this.CurrentUser);
                    // CopyFrom fills the new application from the edited one; its key is then
                    // overwritten with a temporary one.
                    result = result + newApp.CopyFrom(buildingApplication, false);
                    // Takes the shared counter on BldgGenerateModelHomeBatchApplet and increments
                    // it, so each copy gets a different temporary key; e.g. a counter at 5 gives
                    // the two copies keys 5 and 6.
                    newApp.BuildingApplicationKey = BldgGenerateModelHomeBatchApplet.TempBatchApplicationKey;
                    BldgGenerateModelHomeBatchApplet.TempBatchApplicationKey++;

                    // Sets this location's keys on the copy, overriding the ones copied from the
                    // edited application.
                    SetLocationInformation(newApp, loc);

                    foreach (IProjectBuildingApplication newAppProj in buildingApplication.AssociatedProjectApplications)
                    {
                        newApp.AssociatedProjectApplications.Add(newAppProj);
                    }

                    foreach (IModel mod in buildingApplication.BuildingModels)
                    {
                        // Each copy gets new model components filled from the edited application's
                        // models instead of sharing the same model objects.
                        IModel newModel = (IModel)Welririx.Core.ServerApplication.NewComponent(BldgBatchApplicationApplet.BuildingModelClass, null, this.CurrentUser);
                        newModel.CopyFrom(mod, false);
                        newApp.BuildingModels.Add(newModel);
                    }

                    newBuildingApplications.Add(newApp);

                }
            }
            return result;
        }

        //Helper for selecting models and options from a list of keys
        private Result SelectRow(GridState gridState, System.Collections.ArrayList keysList)
        {
            Result result = Result.Success;

            for (int i = 0; i < keysList.Count; i++)
            {
                gridState.SelectRowByKey(keysList[i], true);
            }

            return result;
        }

        /// <summary>
        /// Sets the location information.
        /// <para></para>
        /// We are looping over all the locations for a batch creation, so we need to manually set the locations information here
        /// and not in the state variables where it normally sets.
        /// </summary>
        /// <param name="buildingApplication">The building application.</param>
        /// <param name="loc">The loc.</param>
        private void SetLocationInformation(IBuildingApplication buildingApplication, ILocation loc)
        {
            // We need to set the top location, since that is what the batch type is targetting for creation
            switch (loc.EnumeratedType)
            {
                case EnumeratedLocType.Address:
                    buildingApplication.Address.AddressKey = loc.Key;
                    buildingApplication.Property.PropertyKey = Welririx.Core.ComponentBase.NullPrimaryKey;
                    buildingApplication.Parcel.ParcelKey = Welririx.Core.ComponentBase.NullPrimaryKey;
                    break;
                case EnumeratedLocType.Parcel:
                    buildingApplication.Address.AddressKey = Welririx.Core.ComponentBase.NullPrimaryKey;
                    buildingApplication.Property.PropertyKey = Welririx.Core.ComponentBase.NullPrimaryKey;
                    buildingApplication.Parcel.ParcelKey = loc.Key;
                    break;
                case EnumeratedLocType.Property:
                    buildingApplication.Address.AddressKey = Welririx.Core.ComponentBase.NullPrimaryKey;
                    buildingApplication.Property.PropertyKey = loc.Key;
                    buildingApplication.Parcel.ParcelKey = Welririx.Core.ComponentBase.NullPrimaryKey;
                    break;
                default:
                    buildingApplication.Address.AddressKey = Welririx.Core.ComponentBase.NullPrimaryKey;
                    buildingApplication.Property.PropertyKey = Welririx.Core.ComponentBase.NullPrimaryKey;
                    buildingApplication.Parcel.ParcelKey = Welririx.Core.ComponentBase.NullPrimaryKey;
                    break;

            }

            // Finally, we set the inner model location
            ILocation model_location = loc.Clone();
            if (model_location != null)
            { 
                buildingApplication.ModelHomeLocation = model_location; 
            }
        }
     
        /// <summary>
        /// Instance copy of the framework's null key, compared against ModelHomeProject's key in
        /// CreateBaseModelsCollection to tell whether a project application has been chosen.
        /// </summary>
        private int NullPrimaryKey = Core.ComponentBase.NullPrimaryKey;
        #endregion

    }
}
