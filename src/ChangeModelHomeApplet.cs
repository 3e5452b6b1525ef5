using System;
using System.Collections;
using System.Data;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR.Building;
using Welririx.CDR.Project;

namespace Welririx.CDR.Building
{
    /// <summary>
    ///     This allows model home information to be updated for the Building Application.
    /// </summary>
    public class ChangeModelHomeApplet : ChildVisualApplet
    {
        #region Constructor

        /// <summary>
        ///     ChangeModelHomeApplet constructor.
        /// </summary>
        public ChangeModelHomeApplet()
        {
        }

        #endregion

        #region Properties & Variables

        private const string BASE_MODEL_NOT_SELECTED = "No Base Model selected.";
        private const string ModelNumberTitle = "Model";
        private const string OptionTitle = "Option";
        private const string CommentsTitle = "Comments";
        /// <summary>
        /// CDRBUILDING holds a fresh copy loaded by application number. It is read to learn the
        /// saved model home, while the caller's object under SAVEBLDGAPP is the one changed and
        /// updated.
        /// </summary>
        private const string CDRBUILDING = "BuildingApplication";
        private const string SAVEBLDGAPP = "SaveBldgApplication";
        private const string WINDOW_TITLE = "Change Model";
        private const string PROJAPP_COMPONENT = "ModelProjectApplication";
        private const string PROJ_OBJ = "Welririx.CDR.Project.ProjectApplication";
        private const string PAGE1_ASPX = "ModelHomePage1.aspx";
        private const string PAGE2_ASPX = "ModelHomePage2.aspx";
        /// <summary>
        /// State key holding PAGE1 or PAGE2. InitialLoad builds the model grids only when it holds
        /// PAGE2.
        /// </summary>
        private const string CURRENT_PAGE = "Page";
        private const string PAGE1 = "Page1";
        private const string PAGE2 = "Page2";

        /// <summary>
        /// This is the key used to store the calling source information in the session variable area.
        /// </summary>
        protected string SessionPopupSource
        {
            // Keyed by instance ID, so two open instances do not share the stored popup source
            // control.
            get { return ((Context) this.VContext).InstanceId + "_SOURCE"; }
        }

        /// <summary>
        ///     Asp.net page with created controls
        /// </summary>
        protected override string PageUrl
        {
            // Always page 1. OnNext and OnPrevious switch pages through SetViewPage instead.
            get { return this.PagePath + "/" + PAGE1_ASPX; }
        }
               

        #region Enums

        /// <summary>
        ///     The custom Result codes for this Applet.
        /// </summary>
        public enum CustomResultCodes
        {
            GridStateIsNull,
            NoBaseModelSelected
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        ///     Called first time applet is called
        /// </summary>
        /// <returns> Result </returns>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;

            // verify that the base model is not undefined and the key is valid and then populate the controls.
            if ((string) GetStateValue( CURRENT_PAGE ) == PAGE2 )
            {
                IBuildingApplication hbldg = (IBuildingApplication) CompList.GetByID( CDRBUILDING );
                if ( hbldg != null )
                {
                   
                    int iModelKey;
                    // The model key comes back as 1 when no base model is found.
                    // SetModelBaseSelection treats that as nothing to select.
                    res = this.LoadBaseModelGrid( out iModelKey);

                    // set the selected row based upon the base model.
                    res = this.SetModelBaseSelection( iModelKey ,true);
                }
            }

            res += base.InitialLoad();

            return res;
        }
        // InitialLoad


        /// <summary>
        ///     Validate user input
        /// </summary>
        /// <returns> Result </returns>
        public override Result OnValidate()
        {
            return base.OnValidate();
        } // OnValidate



        /// <summary>
        ///     Called before the load, need to clear states and/or selections
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Clearing the page flag keeps a stale PAGE2 from carrying into the next opening of
            // this applet.
            base.CleanUpStateSettings();
            ClearStateValue( CURRENT_PAGE );
            ClearStateValue( SessionPopupSource );
        } // Cleanup

        /// <summary>
        ///     Controls what to do when an applet is referenced by closeModalView methods
        /// </summary>
        /// <returns> A Result </returns>
        public override Result DefaultCloseRule()
        {
            return base.DefaultCloseRule();
        } // DefaultCloseRule
        /// <summary>
        /// Opens this Applet to "Add" a new Model Home Project
        /// </summary>
        /// <returns></returns>
        public override Result InitView()
        {
            Result res = Result.Success;

            // Opens with a new, empty application under SAVEBLDGAPP only. CDRBUILDING is not
            // registered on this path.
            IBuildingApplication oAPBLDG = (IBuildingApplication)ServerApplication.NewComponent( "Welririx.CDR.Building.BuildingApplication", null, base.CurrentUser );
            if (oAPBLDG != null )
            {
                CompList.Add( oAPBLDG, SAVEBLDGAPP );
                // initialize page flags.
                SaveStateValue( CURRENT_PAGE, PAGE1 );
                res = base.OpenModalWindow( this.PageUrl, 800, 636, WINDOW_TITLE );
            }

            return res;
        }

        /// <summary>
        /// This is used to overload InitView() method to pass the current building application first.
        ///  The boolean flag force_new_dialog to re-initialize the dialog screen for a new entry.
        /// </summary>
        /// <param name="bldgApplication"> the current building application object</param>
        /// <returns>A Success Result object</returns>
        public override Result InitView( object bldgApplication )
        {
            Result res = Result.Success;

            // Create a new project application object and pass the valid project key to it.
            IProjectApplication oProj = (IProjectApplication)ServerApplication.NewComponent( PROJ_OBJ, null, CurrentUser );
            // Create a new BuildingApplication object.
            IBuildingApplication oAPBLDG = (IBuildingApplication)ServerApplication.NewComponent( "Welririx.CDR.Building.BuildingApplication", null, base.CurrentUser );
            if ( oProj != null && oAPBLDG != null )
            {
                // copy the file level, application and model home info
                oProj.ProjectApplicationKey = ( (IBuildingApplicationBase) ( bldgApplication ) ).ModelHomeProject.ProjectApplicationKey;
                oProj.Load();

                // copy the file level, application and model home info
                oAPBLDG.ApplicationNumber = ((IBuildingApplicationBase) (bldgApplication)).ApplicationNumber;
                // If the fresh copy fails to load, nothing is registered, no window opens, and the
                // failing Result is returned.
                res = oAPBLDG.LoadByID();
                if (res.IsSuccess)
                {

                    // The caller's own instance is registered, so OnSave changes the object the
                    // caller passed in.
                    CompList.Add((IBuildingApplication) (bldgApplication), SAVEBLDGAPP);                    
                    CompList.Add(oAPBLDG, CDRBUILDING);
                    // initialize page flags.
                    SaveStateValue(CURRENT_PAGE, PAGE1);
                    res = base.OpenModalWindow(this.PageUrl, 800, 636, WINDOW_TITLE);
                }
            }

            return res;
        }


        /// <summary>
        /// Obtain the selected model and options.  Call the appropriate methods for creating new objects.
        ///  First, try to remove the existing models if any, the remove fails if any of the models have been used in a SD or CCI.
        ///  Second, ensure that the project has no selected options.  The container object is reset.
        ///  Third., check each model, remove the model options and if the current model object is the one selected, actually add it to the
        /// viculum.  
        /// </summary>
        /// <param name="oBldg">The Building Application Object</param>
        /// <returns>Success if all components are loaded</returns>
        private Result GetSelectedModels( IBuildingApplication oBldg)
        {
            Result res = Result.Success;

            // first, get the selected base model object.
            GridState gridBase = (GridState) GetControlValue( "gModelHomeBase" );
            GridState gridOptions = (GridState) GetControlValue( "gModelHomeOptions" );
            if (gridBase != null)
            {
                // Existing models are removed first. If that fails, the method returns before the
                // project key or the model list is touched.
                res = oBldg.BuildingModels.RemoveModels();
                if (!res.IsSuccess)
                    return res;
                // A key of 1 stands for no model home project until a selected base model supplies
                // one.
                oBldg.ModelHomeProject.ProjectApplicationKey = 1;
                // call clear.
                oBldg.BuildingModels.Clear();
                if (gridBase != null && gridOptions != null)
                {
                    // With no base model selected, the else branch keeps the model home project of
                    // the CDRBUILDING copy instead of rebuilding models.
                    if (gridBase.SelectedKey != null)
                    {
                        string strKey = gridBase.SelectedKey.ToString();
                        if (strKey.Length > 0)
                        {
                            // create a new model object.
                            IModel oBaseModel =
                                (IModel)
                                ServerApplication.NewComponent( "Welririx.CDR.Building.Model", null,
                                                                            base.CurrentUser );
                            oBaseModel.BuildingApplication = (IBuildingApplication) oBldg;
                            // The selected key must parse as an int. A non-numeric key throws a
                            // FormatException that is not caught here.
                            oBaseModel.ProjectModel.ProjectModelKey = int.Parse( strKey );
                            // update the building application object with the selected model home project
                            oBldg.ModelHomeProject = oBaseModel.ProjectModel.ProjectApplication;
                            // add the base model to the collection.
                            res = oBldg.BuildingModels.Add(oBaseModel);

                            // step one repeat
                            foreach (GridState.GridRow row in (System.Collections.CollectionBase) gridOptions.SelectedRows)
                            {
                                // optionKeyColumn is the internal ID that OutputModelGridData
                                // gives the hidden first column of the options grid, which holds
                                // each option's project model key.
                                strKey = row.Cells.GetByInternalColumnID( "optionKeyColumn" ).Value.ToString();
                                if (strKey.Length > 0)
                                {
                                    // create a new model object.
                                    IModel oProjectOption =
                                        (IModel)
                                        ServerApplication.NewComponent( "Welririx.CDR.Building.Model", null,
                                                                        base.CurrentUser );
                                    oProjectOption.BuildingApplication = oBldg;
                                    oProjectOption.ProjectModel.ProjectModelKey = int.Parse( strKey );
                                    res = oBldg.BuildingModels.Add(oProjectOption);
                                }
                            }
                        }

                        // the base model must be added as one of them.
                        res = oBldg.BuildingModels.AddModels();
                        res = oBldg.UpdateApplication();
                    }
                    else
                    {
                        // since the model home info is already set, just verify that the building and project
                        // have the same model home project.
                        IBuildingApplication oldBldg = (IBuildingApplication) CompList.GetByID( CDRBUILDING );
                        if (oldBldg != null)
                        {
                            if (( oldBldg.ModelHomeProject.ProjectApplicationKey != oBldg.ModelHomeProject.ProjectApplicationKey ) )
                            {
                                oBldg.ModelHomeProject = oldBldg.ModelHomeProject;                                
                                res = oBldg.UpdateApplication();
                            }
                        }
                    }
                }
            }
            
            return res;
        }
        /// <summary>
        /// Remove the model home project
        /// </summary>
        /// <returns></returns>
        private Result RemoveModelProject( IBuildingApplication oBldg )
        {
            // Clearing the number and setting key 1 before Load resets the model home project to
            // none. The models are then removed and the application updated, with all three
            // results combined.
            Result res = Result.Success;
            //after removal of the model project.
            oBldg.ModelHomeProject.ApplicationNumber = "";
            oBldg.ModelHomeProject.ProjectApplicationKey = 1;
            res = oBldg.ModelHomeProject.Load();
            res += oBldg.BuildingModels.RemoveModels();
            res += oBldg.UpdateApplication();
            return res;
        }
        /// <summary>
        ///     The popup is launched to search for model home projects.
        /// </summary>
        /// <returns>Success or Error</returns>
        public Result OnModelProjectPopup()
        {
            Result res = Result.Success;
         
            var args = new object[4] { true, (string)GetControlValue( VContext.SourceID ), true, false }; 

            // The ID of the control that raised the popup is kept in session, so
            // ModelProjectPopupClosed knows which control receives the chosen application number.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // call applet.
            res = CallChildApplet( "Welririx.CDR.Project.ProjApplicationsPopupApplet", new EventDelegate( ModelProjectPopupClosed ), args);
            return res;
        }

        /// <summary>
        ///     The popup window closed so get the results
        /// </summary>
        /// <param name="info">The popup applet results</param>
        /// <returns>Success or Error</returns>
        public Result ModelProjectPopupClosed(params object[] info)
        {
            Result res = Result.Success;

            //verify the return type is not empty or null, and is of type GridState.
            if ( info != null && info.Length > 0 && info[0] is GridState )
            {
                // obtain the stored export control, make a copy and clean up the session to prevent memory leaks,
                string strControl = (string)VContext.Session[SessionPopupSource];
                // The session entry is removed only on this path. A close that returns no
                // GridState leaves it in place.
                VContext.Session.Remove(SessionPopupSource);

                GridState temp = info[0] as GridState;
                if (temp != null && temp.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow row in temp.SelectedRows) {
                        // set the source control with the data
                        foreach ( GridState.GridCell cell in row.Cells ) {
                            // Only the cell bound to the project application number is copied.
                            // With several selected rows each write replaces the last, so the last
                            // row wins.
                            if ( cell.Column.ID != null && cell.Column.Bind.CompareTo( "ProjectApplication.ApplicationNumber" ) == 0 ) {
                                SetControlValue( strControl, cell.Value.ToString() );
                                break;
                            }
                        }
                    }
                }
            }

            return res;
        }
        /// <summary>
        /// This is the handler for the Next button.
        /// </summary>
        /// <returns></returns>
        public Result OnNext()
        {
            Result res = Result.Success;
            // set the page flag to PAGE2, and then call SetViewpage with the correct page location.
            SaveStateValue( CURRENT_PAGE, PAGE2 );
            string sPage = this.PagePath + "/" + PAGE2_ASPX;
            SetViewPage( sPage, false );
            return res;
        }

        /// <summary>
        /// This is the handler for the Previous button.
        /// </summary>
        /// <returns></returns>
        public Result OnPrevious()
        {
            Result res = Result.Success;
            // set the page flag to PAGE1, and then call SetViewpage with the correct page location.
            SaveStateValue( CURRENT_PAGE, PAGE1 );
            string sPage = this.PagePath + "/" + PAGE1_ASPX;
            SetViewPage( sPage, false );
            return res;
        }
        /// <summary>
        /// Handle the OK button, need to notify that the Building Application has changed. So set the "changed flag".
        /// Also update a few fields in the building application.
        /// Set to the last added field.
        /// </summary>
        /// <returns>The result of the processing</returns>
        public Result OnSave()
        {
            Result res = Result.Success;

            IBuildingApplication currentBldg = (IBuildingApplication) CompList.GetByID(SAVEBLDGAPP);
            IBuildingApplication oldBldg = (IBuildingApplication) CompList.GetByID(CDRBUILDING);
            // Both components must be present. If either is missing, nothing is saved, the window
            // stays open, and Success is returned.
            if (currentBldg != null && oldBldg != null)
            {
                // Verify if the project number is valid or if the Project object has changed.
                if ( oldBldg.ModelHomeProject.ApplicationNumber.Length == 0)
                {
                    res = RemoveModelProject(currentBldg);
                }
                else
                {
                    // Get each of the selected models, and reclaculate the range, in case the serial numbers were set.
                    res = GetSelectedModels(currentBldg);
                }

                // close this page

                if (res.IsSuccess)
                {
                    // The window closes only on success and hands the caller a single true. On
                    // failure it stays open and the failing Result is returned.
                    object[] info = new object[1]{true};
                    this.CloseModalView( true, info );
                }
            }
            return res;
        }

        /// <summary>
        /// This is used to select rows in a grid, using a given key and a set of keys to match.
        /// </summary>
        /// <param name="gridState"></param>
        /// <param name="keysList"></param>
        /// <returns></returns>
        private Result SelectRow( GridState gridState, ArrayList keysList )
        {
            Result res = Result.Success;
            // sort the data
            gridState.Data.Sort = "ProjectModelKey";
            
            for (int i = 0; i < keysList.Count; i++)
            {
                DataRowView[] rows = gridState.Data.FindRows(keysList[i]);
                if (rows.Length > 0)
                    gridState.SelectRow( rows[0].Row, true );
            }
            return res;
        }
        /// <summary>
        /// This is called from the InitialLoad() method when the page is changed from 1 to 2.
        /// This will set the selection in the grid when the
        /// base model is defined or has been selected.
        /// </summary>
        /// <param name="dModelKey">the key to the base model object</param>
        /// <param name="bSelectRows">flag for the row to be selected</param>
        /// <returns>a valid result object</returns>
        private Result SetModelBaseSelection(int dModelKey,bool bSelectRows)
        {
            Result res = Result.Success;

            IBuildingApplication oBldg = (IBuildingApplication)CompList.GetByID(CDRBUILDING);
            if (oBldg != null)
            {
                // An application with no building models gets no selection, so both grids keep
                // their loaded rows unselected.
                if (oBldg.BuildingModels.Count > 0)
                {
                    Grid grid = (Grid)FindControl(this.GetDecoratedName("gModelHomeBase"));
                    // NOTE: 1 is an invalid key.
                    if (grid != null && dModelKey > 1)
                    {
                        ArrayList values = new ArrayList();
                        values.Add(dModelKey);

                        SelectRow( grid.State, values );
                        // SelectedKey is set as well as the row, because GetSelectedModels and
                        // OnSelectBaseModel read the key rather than the selected rows.
                        grid.SelectedKey = dModelKey;

                        Grid gridO = (Grid)FindControl(this.GetDecoratedName("gModelHomeOptions"));
                        // The options grid is reloaded for this base model and its stored options
                        // are selected.
                        LoadModelOptions( gridO.State, dModelKey, bSelectRows);
                    }
                }
            }
            return res;
        }
        /// <summary>
        ///  Select additonal model home options.
        /// </summary>
        /// <param name="oAPBLDG">the Building Application Object</param>
        /// <param name="gridOptions">the gridOptions grid with the selected rows</param>
        /// <returns></returns>
        private Result AddModelHomeOptions( IBuildingApplication oAPBLDG, GridState gridOptions )
        {
            Result res = Result.Success;
            if (gridOptions.SelectedRows.Count > 0)
            {                 
                // Now get each of the model home options.
                foreach (GridState.GridRow row in gridOptions.SelectedRows)
                {                    
                    // The cell value must be a string. Another type throws an
                    // InvalidCastException, and keys of 1 or less are skipped below.
                    string strKey = ( string )row.Cells.GetByInternalColumnID( "optionKeyColumn" ).Value;
                    if (strKey.Length > 0)
                    {
                        int iKey = int.Parse(strKey);
                        if (iKey > 1)
                        {
                            IModel oPMOption =
                                (IModel)
                                ServerApplication.NewComponent( "Welririx.CDR.Building.Model", null, base.CurrentUser );
                            if (oPMOption != null )
                            {
                                
                                oPMOption.ProjectModel.ProjectModelKey = iKey;
                                // The building model key is set equal to the project model key.
                                oPMOption.BuildingModelKey = iKey;
                                // add the model object to the building model collection
                                res = oAPBLDG.BuildingModels.Add(oPMOption);

                                // Exit with a failure
                                if (!res.IsSuccess)
                                    break;
                            }
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// This is used to re-inialize the building application object with the selected
        /// base model and any selected models for the Building Application object.
        /// </summary>
        /// <param name="gridBase">The grid object for the base model</param>
        /// <param name="gridOptions">The grid object for the options model</param>
        /// <returns>a valid result</returns>
        private Result GetModelHomeSelections(GridState gridBase, GridState gridOptions)
        {
            Result res = Result.Success;
            // Stays 1, meaning no base model, unless the first selected row carries a key above 1.
            int iKey = 1;
            IBuildingApplication oBldg = (IBuildingApplication)CompList.GetByID(CDRBUILDING);
            if (oBldg != null)
            {
                // first, clear the list of models for the building application
                // the only building model objects that we are interested in are
                // the object from the model home project.
                oBldg.BuildingModels.Clear();
                // If the base mode was selected from the grid then get the row key
                if (gridBase.SelectedRows.Count > 0)
                {
                    // Reads only the first selected row, taken from the hidden keyColumn that
                    // OutputModelGridData sets on the base grid.
                    object dKey = gridBase.SelectedRows[0].Cells.GetByInternalColumnID( "keyColumn" ).Value;
                    if ( dKey.ToString().Length > 0)
                    {
                        iKey = int.Parse(dKey.ToString());
                        if (iKey > 1)
                        {
                            IModel oBaseModel = (IModel)ServerApplication.NewComponent( "Welririx.CDR.Building.Model", null, base.CurrentUser );
                            if (oBaseModel != null)
                            {

                                oBaseModel.ProjectModel.ProjectModelKey = iKey;
                                res = oBaseModel.ProjectModel.LoadByKey();

                                // Options are added only after the base model loads with data.
                                // Otherwise the model list stays empty after the Clear above.
                                if (res.IsSuccess && !res.IsNoDataFound)
                                {
                                    // set the foreign keys, the base model is the same as the model key
                                    oBaseModel.BuildingModelKey = oBaseModel.ProjectModel.ProjectModelKey;
                                    // add the model object to the building model collection
                                    oBldg.BuildingModels.Add(oBaseModel);

                                    // add any selected options.
                                    res = AddModelHomeOptions( oBldg, gridOptions );
                                }
                            }
                        }
                    }
                }
            }
            return res;
        }                        
        /// <summary>
        /// This is used to populate the model options in the grid for a selected model.
        /// </summary>
        /// <param name="ModelNumber"></param>
        /// <returns></returns>
        private Result LoadModelOptions(GridState gsOptions, int ModelNumber, bool bSelectRows)
        {
            Result res = Result.Success;

            ArrayList Values = new ArrayList();
            ArrayList OptionsTitles = new ArrayList();
            IProjectModel oModel =
                (IProjectModel)ServerApplication.NewComponent( "Welririx.CDR.Project.ProjectModel", null, base.CurrentUser);
            // A key of 1 or less leaves the options grid exactly as it was.
            if (oModel != null && ModelNumber > 1)
            {
                oModel.ProjectModelKey = ModelNumber;
                res = oModel.LoadByKey();

                if (res.IsSuccess && !res.IsNoDataFound)
                {
                    // if there are any valid options then fill the options grid.
                    if (oModel.Options.Count > 0)
                    {
                        foreach (IProjectModel model in oModel.Options)
                        {
                            // Row layout is key, title, one value per characteristic, then
                            // comments. With 2 characteristics that is 5 values, matching the 5
                            // titles from SetOptionsTitles. Titles come from the first option
                            // only, so every option is assumed to have the same characteristics.
                            ArrayList row = new ArrayList();
                            row.Add(model.ProjectModelKey);
                            row.Add(model.ModelTitle);
                            foreach (IProjectModelCharacteristic mc in model.ProjectModelCharacteristics)
                            {
                                row.Add(mc.Value.ToString());
                            }
                            row.Add(model.Comments);
                            Values.Add(row);
                        }

                        OptionsTitles = SetOptionsTitles(oModel);

                        res = OutputModelGridData(gsOptions, null, OptionsTitles, Values, false, bSelectRows);
                    }
                    else
                    {
                        // no options, so clear the grid
                        gsOptions.ClearData();
                        gsOptions.Refresh(true);
                    }
                }
            }
            return res;
        }                  

        /// <summary>
        /// This method is used to update the column titles for the options grid
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private ArrayList SetOptionsTitles( IProjectModel model )
        {
            ArrayList OptionsTitles = new ArrayList();
            Result res = Result.Success;

            // No options gives an empty title list.
            if ( OptionsTitles != null && model.Options.Count > 0)
            {
                // The first title becomes the hidden key column in OutputModelGridData, so it must
                // stay first.
                OptionsTitles.Add( "ProjectModelKey" );
                OptionsTitles.Add( OptionTitle );
                
                IProjectModelCharacteristicCollection oCC =
                    (IProjectModelCharacteristicCollection)
                    ServerApplication.NewComponent( "Welririx.CDR.Project.ProjectModelCharacteristicCollection", null, base.CurrentUser );
                if (oCC != null)
                {
                    oCC.Model = ((IProjectModel) ((IComponentCollection) model.Options)[0]).ProjectModelKey;
                    res = oCC.Load();
                    // When the first option's characteristics load no data, the titles are only
                    // ProjectModelKey, Option and Comments.
                    if (res.IsSuccess && !res.IsNoDataFound)
                    {
                        foreach (IProjectModelCharacteristic mc in oCC)
                        {
                            OptionsTitles.Add( mc.ModelCharacteristicType.CharacteristicTitle );
                        }
                    }
                }
                OptionsTitles.Add( CommentsTitle );
            }

            return OptionsTitles;
        }

        /// <summary>
        /// This is called from InitialLoad, to load the base model.
        /// </summary>
        /// <param name="dModelKey"></param>
        /// <returns></returns>
        private Result LoadBaseModelGrid( out int dModelKey )
        {
            Result res = Result.Success;
            ArrayList Titles = new ArrayList();
            ArrayList Values = new ArrayList();
            ArrayList OptionsTitles = null;
            // this is used to obtain the column titles only.
            bool bProcess = true;
            // 1 means no base model found, and it is returned as-is when no project or model
            // matches.
            dModelKey = 1;            
            // Get the Building Application.
            IBuildingApplication oBldg = (IBuildingApplication)CompList.GetByID(CDRBUILDING);
            if (oBldg != null)
            {
                IProjectModelCollection oPMC =
                    (IProjectModelCollection)
                    ServerApplication.NewComponent( "Welririx.CDR.Project.ProjectModelCollection", null, base.CurrentUser );
                if (oPMC != null)
                {
                    // Create a new project application object.
                    IProjectApplication oProj =
                        (IProjectApplication)ServerApplication.NewComponent( PROJ_OBJ, null,
                                                                        base.CurrentUser );
                    if (oProj != null)
                    {
                        oProj.ApplicationNumber = oBldg.ModelHomeProject.ApplicationNumber;
                        oProj.LoadByID();

                        // Whether the project was found is judged by its key, not by the LoadByID
                        // result. A key of 1 or less loads no models.
                        if (oProj.ProjectApplicationKey > 1)
                        {
                            oPMC.ProjectApplication = oProj.ProjectApplicationKey;
                            res = oPMC.LoadByModelType(true);
                            if (res.IsSuccess && !res.IsNoDataFound)
                            {
                                // if more than one object, get the base model.
                                if (oPMC.Count == 1)
                                {
                                    // the only object returned is the base model so use it.
                                    dModelKey = ((IProjectModel) ((IComponentCollection) oPMC)[0]).ProjectModelKey;
                                }
                                else
                                {
                                    // if the base model title is empty or a space, take the first model.
                                    if (oBldg.BaseModel.Length == 0 || oBldg.BaseModel.CompareTo(" ") == 0)
                                    {
                                        // take the first model
                                        dModelKey = ((IProjectModel) ((IComponentCollection) oPMC)[0]).ProjectModelKey;
                                    }
                                    else
                                    {
                                        // get the base model from this collection;
                                        foreach (IProjectModel model in oPMC)
                                        {
                                            // if the title matches the base model title, select the key.
                                            if (model.ModelTitle.CompareTo(oBldg.BaseModel) == 0)
                                            {
                                                dModelKey = int.Parse(model.PrimaryKey.ToString());
                                                break;
                                            }
                                        }
                                    }
                                }

                                // read all of the models, the IProjectModelCharacteristicCollection of the project
                                // model, use this to get the values for the defined characteristics. This will 
                                // probably be needed for the details view and Report.
                                Titles.Add("ProjectModelKey");
                                Titles.Add(ModelNumberTitle);
                                foreach (IProjectModel model in oPMC)
                                {
                                    ArrayList Row = new ArrayList();
                                    if (Row != null)
                                    {
                                        Row.Add(model.ProjectModelKey);
                                        Row.Add(model.ModelTitle);
                                        // create an instance of the IProjectModelCharacteristicCollection
                                        IProjectModelCharacteristicCollection oCC =
                                            (IProjectModelCharacteristicCollection)
                                            ServerApplication.NewComponent( "Welririx.CDR.Project.ProjectModelCharacteristicCollection", null, base.CurrentUser );

                                        if (oCC != null)
                                        {
                                            oCC.Model = model.ProjectModelKey;
                                            res = oCC.Load();

                                            if (res.IsSuccess && !res.IsNoDataFound)
                                            {
                                                // instead of writing a query to get the column titles, obtain them from this
                                                // Collection. However, they should only be added once.
                                                foreach (IProjectModelCharacteristic mc in oCC)
                                                {
                                                    // Column titles are taken once, from the first model
                                                    // whose characteristics load data. With 3
                                                    // characteristics the titles are ProjectModelKey,
                                                    // Model, the 3 characteristic titles and Comments: 6
                                                    // in all, matching each 6-value row.
                                                    if (bProcess)
                                                    {
                                                        Titles.Add(
                                                            mc.ModelCharacteristicType.CharacteristicTitle);
                                                    }
                                                    Row.Add(mc.Value.ToString());
                                                }

                                                if (bProcess)
                                                {
                                                    Titles.Add(CommentsTitle);
                                                    // obtain the options titles from the first model option!
                                                    model.Options.BaseModel = dModelKey;
                                                    model.Options.LoadByKey();

                                                    // The columns are constant so we only need the column titles.
                                                    OptionsTitles = SetOptionsTitles(model);

                                                    bProcess = false;
                                                }
                                            }
                                        }

                                        Row.Add(model.Comments);
                                        Values.Add(Row);
                                    }
                                }
                            }
                        }
                    }
                } // test the properties of the IProjectModelCollection object.
            } // test the IBuilding Application object

            if (res.IsSuccess)
            {
                // Stored options are preselected only when the application has model options
                // recorded.
                bool bSelectRows = (oBldg.ModelOptions.Length > 0);
                res = OutputModelGridData( null, Titles, OptionsTitles, Values, true, bSelectRows );
            }
            
            return res;
        } // LoadBaseGrid


        /// <summary>
        /// This is used to output the model grid data for the required grids
        /// </summary>
        /// <param name="Titles">the report titles</param>
        /// <param name="Values">the report values</param>
        /// <returns></returns>
        private Result OutputModelGridData(GridState gsOptions, ArrayList Titles, ArrayList OptionsTitles, ArrayList Values, bool bIsBase, bool bSelectRows)
        {
            Result res = Result.Success;
            bool bProcess = true;
            //
            // add the correct number of columns and data
            //
            if (bIsBase)
            {
                // create the column header.
                Grid grid = (Grid) FindControl(this.GetDecoratedName("gModelHomeBase"));
                Grid gridOptions = (Grid) FindControl(this.GetDecoratedName("gModelHomeOptions"));
                if (grid != null && gridOptions != null)
                {
                    if (Titles.Count > 0)
                    {
                        foreach (string title in Titles)
                        {
                            var col = new GridColumn();
                            if (col != null)
                            {
                                // The first title of each grid becomes a hidden key column. The
                                // internal IDs keyColumn and optionKeyColumn are what the
                                // selection readers look up.
                                if (bProcess)
                                {
                                    bProcess = false;
                                    col.HideAlways = true;
                                    col.InternalColumnID = "keyColumn";
                                    grid.KeyColumn = title;
                                }
                                col.ID = title;
                                col.DisplayName = title;
                                grid.Columns.Add(col);
                            }
                        }
                        bProcess = true;
                        // Null option titles add no option columns.
                        foreach (string title in OptionsTitles ?? new ArrayList())
                        {
                            var col = new GridColumn();
                            if (col != null)
                            {
                                if (bProcess)
                                {
                                    bProcess = false;
                                    col.HideAlways = true;
                                    col.InternalColumnID = "optionKeyColumn";
                                    gridOptions.KeyColumn = title;
                                }
                                col.ID = title;
                                col.DisplayName = title;
                                gridOptions.Columns.Add(col);
                            }
                        }

                        // add the rows and ensure that the key is set.
                        foreach (ArrayList list in Values)
                        {
                            int iIndex = 0;
                            // Each row is keyed by its first value, the project model key.
                            String key = grid.AddRow(list[0].ToString());
                            foreach (object value in list)
                            {
                                // The nth value goes under the nth title, so each row must have no
                                // more values than Titles has entries.
                                grid.SetCellData(key, (string) Titles[iIndex], value);
                                iIndex++;
                            }
                        }
                    }
                    else
                    {
                        // if no data to print then clear the grid.
                        grid.State.ClearData();
                        gridOptions.State.ClearData();
                    }
                }
            }
            else
            {
                // if there is some valid data, then configure the grid and columns.
                if (gsOptions != null)
                {
                    gsOptions.ClearData();

                    if (Values.Count > 0)
                    {
                        ArrayList row = (ArrayList) Values[0];
                        // Columns are added only when the first row has more values than the grid
                        // has columns. For example, 5 values against 0 columns adds 5. A later
                        // base model with 5 values reuses them.
                        if (row.Count > gsOptions.Columns.Count)
                        {
                            bProcess = true;
                            foreach (string title in OptionsTitles)
                            {
                                var col = new GridColumn();
                                if (col != null)
                                {
                                    if (bProcess)
                                    {
                                        bProcess = false;
                                        col.HideAlways = true;
                                        gsOptions.SetKeyColumn(col);
                                    }
                                    col.ID = title;
                                    col.DisplayName = title;
                                    gsOptions.AddColumn(col);
                                }
                            }
                        }
                    }

                    // add the rows and ensure that the key is set.
                    foreach (ArrayList list in Values)
                    {
                        int iIndex = 0;
                        String key = gsOptions.AddRow(list[0].ToString());
                        foreach (object value in list)
                        {
                            // Cells are matched to columns by position, in the same order the
                            // titles were added.
                            gsOptions.SetCellData(key, gsOptions.Columns[iIndex].ID, value);
                            iIndex++;
                        }
                    }

                    // if the grid key has been defined, select the row.
                    // Select the Type and category row if defined
                    var gridKeyValues = new ArrayList();
                    IBuildingApplication oldBldg = (IBuildingApplication) CompList.GetByID(CDRBUILDING);
                    if (bSelectRows && oldBldg != null)
                    {
                        foreach ( IModel model in oldBldg.BuildingModels ) {
                            // Every building model whose title differs from the base model title
                            // counts as a chosen option and is selected.
                            if (model.ProjectModel.ModelTitle.CompareTo(oldBldg.BaseModel) != 0)
                            {
                                // get the key
                                gridKeyValues.Add( model.ProjectModel.ProjectModelKey );                            }
                        }

                        if (oldBldg.BuildingModels.Count > 0)
                        {
                            SelectRow( gsOptions, gridKeyValues );
                        }
                    }

                    gsOptions.Refresh(true);
                }// if
            }// if not base grid.

            return res;
        }
        /// <summary>
        /// This is called when the user selects a base model row in the grid.
        /// </summary>
        /// <returns>the method results</returns>
        public Result OnSelectBaseModel()
        {
            Result res = Result.Success;
            // get the gridbase and gridoption controls.
            GridState gridBase = (GridState) GetControlValueContaining("gModelHomeBase");
            GridState gridOption = (GridState) GetControlValueContaining("gModelHomeOptions");
            if (gridBase != null && gridOption != null && gridBase.SelectedKey != null)
            {
                int iKey = int.Parse(gridBase.SelectedKey.ToString());
                // Picking a different base model shows its options unselected. Stored choices are
                // preselected only when page 2 loads.
                res = LoadModelOptions(gridOption, iKey, false);
            }
            return res;
        }
        #endregion
    }
}
