/*
 * Builds and reads the model-home grids of a building application, and holds the applet's
 * page-navigation stack helpers and its Continue dispatch. LoadBaseModelGrid fills the base grid
 * with the model-home project's base models and creates the option grid's columns.
 * OnSelectBaseModel and SetModelBaseSelection then fill the option rows through LoadModelOptions
 * and OutputModelGridData. AddModelHome and GetModelHomeSelections read the selections back into
 * the application's BuildingModels. All of these share the building application fetched from
 * CompList by m_CDRBUILDING, and they look up the grids by the names "gModelHomeBase" and
 * "gModelHomeOptions". Throughout, a model key of 1 or less means no model.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Resources;
using Welririx.UI.Web.Controls;
using Welririx.CDR.Building;
using Welririx.CDR.Project;
using System.Web.UI.WebControls;
using Welririx.UI.Web;

namespace Welririx.CDR.Building
{
    public partial class BuildingApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
        /// <summary>
        /// Restores grid selections from the models already saved on the building application. If
        /// the first saved model belongs to the model-home project, its key is selected in the base
        /// grid, that base's options are loaded, and every saved model that is not of type BASE is
        /// selected in the option grid. Otherwise, when the project has exactly one BASE model, its
        /// options are preloaded so the user sees them without picking a base.
        /// </summary>
        private Result SetModelBaseSelection()
        {
            Result oResult = Result.Success;
            IBuildingApplication oAPBLDG = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);

            if(oAPBLDG != null)
            {
                bool bModelIsBase = false;
                IModel oModel;

                // With no saved models bModelIsBase stays false, so control falls to the
                // project-level branch below.
                if(oAPBLDG.BuildingModels.Count > 0)
                {
                    oModel = (IModel)oAPBLDG.BuildingModels[0];

                    // A model counts as the base only when its project application is the
                    // model-home project itself.
                    bModelIsBase = (oModel.ProjectModel.ProjectApplication.ProjectApplicationKey == oAPBLDG.ModelHomeProject.ProjectApplicationKey);
                }

                if (bModelIsBase)
                {
                    Grid gridBase = (Grid)FindControl(GetDecoratedName("gModelHomeBase"));

                    if (gridBase != null)
                    {
                        // Index 0 is taken as the base because GetModelHomeSelections adds the
                        // base model before any options.
                        gridBase.SelectedKey = ((IModel)oAPBLDG.BuildingModels[0]).ProjectModel.ProjectModelKey;

                        Grid gridOptions = (Grid)FindControl(GetDecoratedName("gModelHomeOptions"));
                       
                        // The option rows must exist before SelectRow runs, since the selection is
                        // matched against row keys in this grid state.
                        LoadModelOptions(gridOptions.State, (int)gridBase.SelectedKey); 

                        ArrayList keys = new ArrayList();
                        
                        // BASE models are skipped so the base itself is never marked as an option.
                        foreach (IModel oMD in oAPBLDG.BuildingModels)
                        {
                            if (oMD.ProjectModel.ModelType.CompareTo(ModelType.BASE) != 0)
                            {
                                keys.Add(oMD.ProjectModel.ProjectModelKey);
                            }
                        }

                        if (keys.Count > 0)
                        {
                            // oResult changes only here; when nothing is selected, Success is
                            // returned.
                            oResult = SelectRow(gridOptions.State, keys);
                        }
                    }
                }
                else
                {                    
                    if (oAPBLDG.ModelHomeProject.Models.Count > 0)
                    {
                        int iNumBase = 0;
                        // Example: models [BASE 40, OPTION 41] give iNumBase 1 and modelKey 40, so
                        // options for 40 load. With [BASE 40, BASE 42], iNumBase is 2 and nothing
                        // is preloaded.
                        int modelKey = 1;

                        foreach (IProjectModel oProjectModel in oAPBLDG.ModelHomeProject.Models)
                        {
                            if (oProjectModel.ModelType.CompareTo(ModelType.BASE) == 0)
                            {
                                modelKey = oProjectModel.ProjectModelKey;
                                iNumBase++;
                            }
                        }

                        if (iNumBase == 1)
                        {

                            Grid gridOptions = (Grid)FindControl(GetDecoratedName("gModelHomeOptions"));
                            if (gridOptions != null)
                            {
                                LoadModelOptions(gridOptions.State, modelKey);
                            }
                        }
                    }
                }
            }
                      
            return oResult;
        }

        /// <summary>
        /// Turns each selected option row into a new Model component and adds it to the building
        /// application. Each new model gets the option's key as both ProjectModelKey and
        /// BuildingModelKey, with no load from the store. The loop stops at the first failed Add
        /// and returns that result, but models added before it remain in the collection.
        /// </summary>
        private Result AddModelHomeOptions(IBuildingApplication oAPBLDG, GridState gridOptions)
        {
            Result oResult = Result.Success;

            if (gridOptions.SelectedRows.Count > 0)
            {
                int modelKey;

                foreach (GridState.GridRow gridRow in gridOptions.SelectedRows)
                {
                    // The hidden cell behind optionKeyColumn holds the option's ProjectModelKey.
                    // It is read as a string, and an empty string skips the row.
                    string val = (string)gridRow.Cells.GetByInternalColumnID("optionKeyColumn").Value; 
                    if (val.Length > 0)
                    {
                        modelKey = int.Parse(val);
                        // Keys of 1 or less are the "no model" value and are not added.
                        if(modelKey > 1)
                        {
                            IModel oMD = (IModel)NewComponent("Welririx.CDR.Building.Model");
                            if (oMD != null)
                            {
                                oMD.ProjectModel.ProjectModelKey = modelKey;
                                oMD.BuildingModelKey = modelKey;
                                oResult = oAPBLDG.BuildingModels.Add(oMD);

                                if (!oResult.IsSuccess)
                                    break;

                            }
                        }
                        
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Rebuilds the application's BuildingModels from the current grid selections. The base
        /// comes from the first selected row's keyColumn cell and is added only when its project
        /// model loads and is found. The options are added only after that, so options without a
        /// found base are never saved.
        /// </summary>
        private Result GetModelHomeSelections(GridState gridBase, GridState gridOptions)
        {
            Result oResult = Result.Success;
            // 1 is the "no model" default used when the base key cell is empty.
            int modelKey = 1;


            //Get the current building application.
            IBuildingApplication oAPBLDG = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);             

            if (oAPBLDG != null)
            {
                // Clearing first means every call replaces the saved models, and an empty base
                // selection leaves the application with none.
                oAPBLDG.BuildingModels.Clear();
                //Clear everything.

                //Determine if any option was selected from the base model.
                if (gridBase.SelectedRows.Count > 0 && gridBase.SelectedRows[0].Cells.GetByInternalColumnID("keyColumn").Value.ToString().Length > 0)
                {
                    // Example: a key cell of "57" gives modelKey 57, which passes the > 1 check
                    // and is loaded by key below.
                    modelKey = int.Parse(gridBase.SelectedRows[0].Cells.GetByInternalColumnID("keyColumn").Value.ToString());
                    if (modelKey > 1)
                    {
                        IModel oMD = (IModel)NewComponent("Welririx.CDR.Building.Model");
                        if (oMD != null)
                        {
                            oMD.ProjectModel.ProjectModelKey = modelKey;
                            oResult = oMD.ProjectModel.LoadByKey();

                            if (oResult.IsSuccess && !oResult.IsNoDataFound)
                            {
                                oMD.BuildingModelKey = oMD.ProjectModel.ProjectModelKey;
                                // The base is added before the options so it sits at index 0,
                                // which SetModelBaseSelection relies on.
                                oAPBLDG.BuildingModels.Add(oMD);

                                //There could be available options in a different model. Base model might not have any.
                                oResult = AddModelHomeOptions(oAPBLDG, gridOptions);               
                            }
                        }
                    }
                }                
            }
            return oResult;
        }

        /// <summary>
        /// Loads the project model with key ModelNumber and builds one row per option: key, title,
        /// each characteristic value as a string, then comments. This layout matches the option
        /// columns that SetOptionsTitles creates: "ProjectModelKey", OptionTitle, characteristic
        /// titles, CommentsTitle. A ModelNumber of 1 or less leaves the row list empty, so the grid
        /// is cleared. A failed load skips output and returns the failure.
        /// </summary>
        private Result LoadModelOptions(GridState gsOptions, int ModelNumber)
        {
            Result result = Result.Success;

            ArrayList values = new ArrayList();

            IProjectModel model = (IProjectModel)NewComponent("Welririx.CDR.Project.ProjectModel");

            if (model != null && ModelNumber > 1)
            {
                model.ProjectModelKey = ModelNumber;
                result = model.LoadByKey();

                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    // Options come from the loaded model, so this list is empty when LoadByKey
                    // finds no data.
                    foreach (IProjectModel oOption in model.Options)
                    {
                        ArrayList row = new ArrayList();

                        if (row != null)
                        {
                            row.Add(oOption.ProjectModelKey);
                            row.Add(oOption.ModelTitle);

                            foreach (IProjectModelCharacteristic oChar in oOption.ProjectModelCharacteristics)
                            {
                                // Example: option 61 titled "A" with characteristic values 3 and 2
                                // yields the row [61, "A", "3", "2", comments].
                                row.Add(oChar.Value.ToString());
                            }

                            row.Add(oOption.Comments);
                            values.Add(row);
                        }
                    }
                }
            }

            if (result.IsSuccess)
            {
                // With bIsBase false and the null arguments, only the option-row branch of the
                // Hashtable overload runs.
                result = OutputModelGridData(gsOptions, (Hashtable)null, null, null, values, false); 
            }

            return result;
        }

                
        /// <summary>
        /// Builds columns and rows for the model-home grids. With bIsBase true, it creates
        /// base-grid columns from TitlesOrder and fills them from ModelTable, then creates the
        /// option grid's columns from OptionsTitles. With bIsBase false, it replaces the rows of
        /// gsOptions with OptionValues. In both grids the first column is hidden and becomes the
        /// key column.
        /// </summary>
        private Result OutputModelGridData(GridState gsOptions, Hashtable ModelTable, ArrayList TitlesOrder, ArrayList OptionsTitles, ArrayList OptionValues, bool bIsBase)
        {
            Result result = Result.Success;            
            bool bFirst = true;

            if (bIsBase)
            {
                Grid gridBase = (Grid)FindControl(GetDecoratedName("gModelHomeBase"));
                Grid gridOptions = (Grid)FindControl(GetDecoratedName("gModelHomeOptions"));

                if (gridBase != null && gridOptions != null)
                {
                    // TitlesOrder fixes the column order, since Hashtable enumeration order is not
                    // defined.
                    foreach (string sTitle in TitlesOrder)
                    {
                        GridColumn oGridColumn = new GridColumn();
                        if(oGridColumn != null)
                        {
                            if (bFirst)
                            {
                                bFirst = false;
                                oGridColumn.HideAlways = true;
                                // The first title ("ProjectModelKey" from LoadBaseModelGrid) is
                                // the key column, so row keys are model keys.
                                gridBase.KeyColumn = sTitle;
                                // This internal ID is how GetModelHomeSelections finds the base
                                // key cell.
                                oGridColumn.InternalColumnID = "keyColumn";
                            }

                            oGridColumn.ID = sTitle;
                            oGridColumn.DisplayName = sTitle;
                            gridBase.Columns.Add(oGridColumn);
                        }
                    }

                    bFirst = true;

                    // The first title's list creates one row per entry and records each row key
                    // here. Later titles fill the same rows by position, so every list must hold
                    // one entry per model in the same order. Example: keys [40, 42] create rows
                    // "40" and "42", and the next list ["Plan A", "Plan B"] puts "Plan A" on row
                    // "40".
                    ArrayList modelKeys = new ArrayList();
                    foreach (string key in TitlesOrder)
                    {
                        ArrayList arrayBase = (ArrayList)ModelTable[key];
                        int index = 0; //to index through the modelKeys
                        foreach (object value in arrayBase)
                        {
                            string modelKey = "";
                            if (bFirst)
                            {
                                modelKey = gridBase.AddRow(value.ToString());                                
                                gridBase.SetCellData(modelKey, key, value);
                                modelKeys.Add(modelKey);

                            }
                            else
                            {
                                gridBase.SetCellData(modelKeys[index].ToString(), key, value);
                            }

                            index++;
                        }
                        bFirst = false;
                    }

                    bFirst = true;

                    if (OptionsTitles != null)
                    {
                        foreach (string sTitle in OptionsTitles)
                        {
                            GridColumn oGridColumn = new GridColumn();
                            if(oGridColumn != null)
                            {
                                if (bFirst)
                                {
                                    bFirst = false;
                                    oGridColumn.HideAlways = true;
                                    gridOptions.KeyColumn = sTitle;
                                    // This internal ID is what AddModelHomeOptions reads to get
                                    // each selected option's key.
                                    oGridColumn.InternalColumnID = "optionKeyColumn";
                                }

                                oGridColumn.ID = sTitle;
                                oGridColumn.DisplayName = sTitle;
                                gridOptions.Columns.Add(oGridColumn);
                            }
                        }
                    }
                }
            }
            else if (gsOptions != null)
            {
                // Old rows are cleared so choosing another base replaces the option list rather
                // than appending to it.
                gsOptions.ClearData();

                foreach (ArrayList values in OptionValues)
                {
                    int i = 0;

                    //Each model option will have a index 0 with the model number.
                    string nRowIndex = gsOptions.AddRow(values[0].ToString());

                    foreach (object value in values)
                    {
                        // Value i goes to column i, so each row's length must not exceed the
                        // grid's column count. The row layout built in LoadModelOptions must
                        // follow the column order.
                        gsOptions.SetCellData(nRowIndex, gsOptions.Columns[i].ID, value);
                        i++;
                    }
                }
                gsOptions.Refresh(true);
            }
            return result;            
        }

        /// <summary>
        /// Same column setup as the Hashtable overload, but without internal column IDs on the key
        /// columns. In base mode its rows come from Values row by row, each value going to the
        /// column whose ID equals Titles[i].
        /// </summary>
        private Result OutputModelGridData(GridState gsOptions, ArrayList Titles, ArrayList OptionsTitles, ArrayList Values, bool bIsBase)
        {
            Result result = Result.Success;
            bool bFirst = true;

            if (bIsBase)
            {
                Grid gridBase = (Grid)FindControl(GetDecoratedName("gModelHomeBase"));
                Grid gridOptions = (Grid)FindControl(GetDecoratedName("gModelHomeOptions"));

                if (gridBase != null && gridOptions != null)
                {
                    foreach (string sTitle in Titles)
                    {
                        GridColumn oGridColumn = new GridColumn();
                        if(oGridColumn != null)
                        {
                            if (bFirst)
                            {
                                bFirst = false;
                                oGridColumn.HideAlways = true;
                                gridBase.KeyColumn = sTitle;                                
                            }

                            oGridColumn.ID = sTitle;
                            oGridColumn.DisplayName = sTitle;
                            gridBase.Columns.Add(oGridColumn);
                        }
                    }

                    bFirst = true;

                    if (OptionsTitles != null)
                    {
                        foreach (string sTitle in OptionsTitles)
                        {
                            GridColumn oGridColumn = new GridColumn();
                            if(oGridColumn != null)
                            {
                                if (bFirst)
                                {
                                    bFirst = false;
                                    oGridColumn.HideAlways = true;
                                    gridOptions.KeyColumn = sTitle;                                    
                                }

                                oGridColumn.ID = sTitle;
                                oGridColumn.DisplayName = sTitle;
                                gridOptions.Columns.Add(oGridColumn);
                            }
                        }
                    }


                    foreach (ArrayList values in Values)
                    {
                        int i = 0;              
                        string nRowIndex = gridBase.AddRow(values[0].ToString());

                        foreach (object value in values)
                        {
                            // Column IDs equal their titles, so Titles[i] names the column for
                            // value i.
                            gridBase.SetCellData(nRowIndex, (string)Titles[i], value);
                            i++;
                        }
                    }
                }
            }
            else if (gsOptions != null)
            {
                gsOptions.ClearData();

                foreach (ArrayList values in Values)
                {
                    int i = 0;
                    
                    //Each model option will have a index 0 with the model number.
                    string nRowIndex = gsOptions.AddRow(values[0].ToString());

                    foreach (object value in values)
                    {
                        gsOptions.SetCellData(nRowIndex, gsOptions.Columns[i].ID, value);
                        i++;
                    }
                }
                gsOptions.Refresh(true);
            }
            return result;            
        }

        /// <summary>
        /// Returns the option-grid column titles for a model: "ProjectModelKey", OptionTitle, each
        /// characteristic title of the model's first option, then CommentsTitle. A model without
        /// options yields an empty list. If the characteristics fail to load or find no data, the
        /// list holds only the key, title and comments titles.
        /// </summary>
        private ArrayList SetOptionsTitles(IProjectModel model)
        {
            ArrayList titles = new ArrayList();
            Result rslt = Result.Success;

            if (titles != null && model.Options.Count > 0)
            {
                titles.Add("ProjectModelKey");
                titles.Add(OptionTitle);

                IProjectModelCharacteristicCollection characteristics = (IProjectModelCharacteristicCollection)NewComponent("Welririx.CDR.Project.ProjectModelCharacteristicCollection");
                if (characteristics != null)
                {
                    // Only the first option's characteristics are used, so all options are
                    // expected to share the same characteristic types.
                    characteristics.Model = ((IProjectModel)model.Options[0]).ProjectModelKey;
                    rslt = characteristics.Load();
                    if (rslt.IsSuccess && !rslt.IsNoDataFound)
                    {
                        foreach (IProjectModelCharacteristic characteristic in characteristics)
                        {
                            titles.Add(characteristic.ModelCharacteristicType.CharacteristicTitle);
                        }
                    }
                }

                titles.Add(CommentsTitle);
            }            

            return titles;
        }

        /// <summary>
        /// Fills the base grid with the model-home project's BASE models and sets up option
        /// columns. It first loads the project, then the BASE models. Column titles are taken from
        /// the first model's characteristics, and modelTable maps each title to one list of values
        /// per model. It then hands everything to OutputModelGridData in base mode.
        /// </summary>
        private Result LoadBaseModelGrid()
        {
            Result oResult = Result.Success;
            ArrayList optionsTitles = null;

            Hashtable modelTable = new Hashtable();
            ArrayList titles = new ArrayList();
            bool bFirst = true;

            IProjectModelCollection oModelCollBase = (IProjectModelCollection)NewComponent("Welririx.CDR.Project.ProjectModelCollection");

            if (oModelCollBase != null)
            {
                IBuildingApplication oAPBLDG = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
                // A project key of 1 or less means no saved model-home project, so the grid is
                // built with no columns or rows.
                if (oAPBLDG != null && oAPBLDG.ModelHomeProject.ProjectApplicationKey > 1)
                {
                    oResult = oAPBLDG.ModelHomeProject.Load();

                    if (oResult.IsSuccess && !oResult.IsNoDataFound)
                    {                    		
					    oModelCollBase.ProjectApplication = oAPBLDG.ModelHomeProject.ProjectApplicationKey;
                        oResult = oModelCollBase.LoadByModelType(true);

                        if (oResult.IsSuccess && !oResult.IsNoDataFound)
                        {
                            if (oModelCollBase.Count > 0)
                            {
                                // The key list is created first so that OutputModelGridData makes
                                // it the hidden key column.
                                modelTable.Add("ProjectModelKey", new ArrayList());
                                modelTable.Add(ModelNumberTitle, new ArrayList());
                                titles.Add("ProjectModelKey");
                                titles.Add(ModelNumberTitle);

                                IProjectModel model;
                                model = (IProjectModel)oModelCollBase[0];

                                foreach (IProjectModelCharacteristic characters in model.ProjectModelCharacteristics)
                                {
                                    // Characteristic titles are Hashtable keys, and Hashtable.Add
                                    // throws if two characteristics share a title.
                                    modelTable.Add(characters.ModelCharacteristicType.CharacteristicTitle, new ArrayList());
                                    titles.Add(characters.ModelCharacteristicType.CharacteristicTitle);
                                }

                                modelTable.Add(CommentsTitle, new ArrayList());
                                titles.Add(CommentsTitle);
                            }
                            foreach (IProjectModel oMD in oModelCollBase)
                            {
                                ArrayList arrayBase = (ArrayList)modelTable["ProjectModelKey"];
                                arrayBase.Add(oMD.ProjectModelKey);

                                arrayBase = (ArrayList)modelTable[ModelNumberTitle];
                                arrayBase.Add(oMD.ModelTitle);

                                IProjectModelCharacteristicCollection oChars = (IProjectModelCharacteristicCollection)NewComponent("Welririx.CDR.Project.ProjectModelCharacteristicCollection");
                                if (oChars != null)
                                {
                                    oChars.Model = oMD.ProjectModelKey;
                                    // oResult is overwritten by each characteristic load, so the
                                    // last model's load result decides whether the grid is output
                                    // below.
                                    oResult = oChars.Load();

                                    if (oResult.IsSuccess && !oResult.IsNoDataFound)
                                    {
                                        foreach (IProjectModelCharacteristic oProjChar in oChars)
                                        {
                                            // Values are placed by characteristic title rather
                                            // than by position, so a different characteristic
                                            // order per model still lines up with the columns.
                                            arrayBase = (ArrayList)modelTable[oProjChar.ModelCharacteristicType.CharacteristicTitle];
                                            arrayBase.Add(oProjChar.Value.ToString());
                                        }
                                    }
                                }   
                                
                                // Option titles are worked out only once, while handling the first
                                // model.
                                if (bFirst)
                                {
                                    optionsTitles = SetOptionsTitles(oMD);

                                    // Setting BaseModel before LoadByKey loads the options
                                    // belonging to this base model.
                                    oMD.Options.BaseModel = oMD.ProjectModelKey;
                                    oMD.Options.LoadByKey();

                                    // When the first base has no options, the other base models
                                    // are searched so the option grid can get columns from one
                                    // that does.
                                    if (oMD.Options.Count == 0)
                                    {
                                        foreach (IProjectModel oMD1 in oModelCollBase)
                                        {
                                            if (oMD1.ProjectModelKey != oMD.ProjectModelKey)
                                            {
                                                // Each other model is loaded by key before its
                                                // options are fetched.
                                                oMD1.LoadByKey();

                                                oMD1.Options.BaseModel = oMD1.ProjectModelKey;
                                                oMD1.Options.LoadByKey();
                                                if (oMD1.Options.Count > 0)
                                                {
                                                    optionsTitles = SetOptionsTitles(oMD1);
                                                          
                                                    // The search stops at the first base model that has
                                                    // options.
                                                    break;
                                                }
                                            }
                                        }
                                        if (optionsTitles == null)
                                        { 
                                            optionsTitles = SetOptionsTitles(oMD);
                                        }
                                    }
                                    else
                                    {
                                        optionsTitles = SetOptionsTitles(oMD);
                                    }
                                    bFirst = false;
                                }

                                arrayBase = (ArrayList)modelTable[CommentsTitle];
                                // Comments go last, matching the CommentsTitle column added after
                                // the characteristics.
                                arrayBase.Add(oMD.Comments);
                            }

                        }

                    }
                }
            }

            if (oResult.IsSuccess)
            {
                // Only the base-mode branch runs here, so the gsOptions and OptionValues arguments
                // are unused.
                oResult = OutputModelGridData(null, modelTable, titles, optionsTitles, null, true);
            }

            return oResult;
        }


        /// <summary>
        /// Returns true only when the building application exists and its type is for model homes.
        /// </summary>
        private bool EnableModelHomeControl()
        {
            bool bEnable = false;

            IBuildingApplication oAPBLDG = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);

            if(oAPBLDG != null && oAPBLDG.ApplicationType.IsForModelHomes)
            {
                bEnable = true;
            }

            return bEnable;
        }

        /// <summary>
        /// Returns true for model-home application types whose project is already saved with a key
        /// above 1. It also returns true when the project has a non-blank application number that
        /// LoadByID resolves to such a key. The caller must pass a non-null application.
        /// </summary>
        private bool DisplayModelHome(IBuildingApplication oAPBLDG)
        {
            bool bEnable = false;

            if(oAPBLDG.ApplicationType.IsForModelHomes)
            {
                if(oAPBLDG.ModelHomeProject.ProjectApplicationKey > 1)
                {
                    bEnable = true;
                }
                //Hasn't been saved do to fool proof process.
                else if(oAPBLDG.ModelHomeProject.ApplicationNumber != null && oAPBLDG.ModelHomeProject.ApplicationNumber.CompareTo(" ") != 0 
                    && oAPBLDG.ModelHomeProject.ApplicationNumber.Length > 0)
                {
                    Result rst = oAPBLDG.ModelHomeProject.LoadByID();

                    if(rst.IsSuccess && oAPBLDG.ModelHomeProject.ProjectApplicationKey > 1)
                    {
                        bEnable = true;
                    }
                }
            }
            return bEnable;
        }

        /// <summary>
        /// Reloads the option grid for the base row selected in the base grid. When nothing is
        /// selected, the key 1 makes LoadModelOptions write an empty list, clearing the options.
        /// </summary>
        public Result OnSelectBaseModel()
        {
            Result rslt = Result.Success;

            GridState gridBase = (GridState)GetControlValueContaining("gModelHomeBase");

            GridState gridOptions = (GridState)GetControlValueContaining("gModelHomeOptions");

            if (gridBase != null && gridOptions != null)
            {
                int modelNumber;

                if (gridBase.SelectedKey == null)
                {
                    modelNumber = 1;   //Clears the options list.
                }
                else
                {
                    // The selected key is the base model's ProjectModelKey from the hidden key
                    // column.
                    modelNumber = int.Parse(gridBase.SelectedKey.ToString());
                }
                rslt = LoadModelOptions(gridOptions, modelNumber);    
            }

            return rslt;
        }
        /// <summary>
        /// For model-home applications whose project has an application key above 1, rebuilds
        /// BuildingModels from the two grids. Otherwise it returns Success and leaves the saved
        /// models as they are.
        /// </summary>
        private Result AddModelHome(IBuildingApplication oBldg)
        {
            Result rslt = Result.Success;

            if (oBldg.ApplicationType.IsForModelHomes && oBldg.ModelHomeProject.Application.ApplicationKey > 1)
            {
                GridState gridBase = (GridState)GetControlValueContaining("gModelHomeBase");

                GridState gridOptions = (GridState)GetControlValueContaining("gModelHomeOptions");

                if (gridBase != null && gridOptions != null && gridBase != null && gridOptions != null)
                {

                    //Takes the base model and options and creates model objects for the building application.
                    rslt = GetModelHomeSelections(gridBase, gridOptions);
                }
            }
            return rslt;
        }

        /// <summary>
        /// The state value m_PAGENAV holds a Stack of page URLs with the current page on top. A
        /// missing or empty stack gives "".
        /// </summary>
        private String GetCurrentPage()
        {
            string sCurrentPage = "";
            Stack stkNav = (Stack)GetStateValue(m_PAGENAV);
            if (stkNav != null && stkNav.Count > 0)
            {
                sCurrentPage = (string)stkNav.Peek();
            }
            return sCurrentPage;
        }

        /// <summary>
        /// Only pushes onto a stack already kept in state; when none is stored, the page is not
        /// recorded.
        /// </summary>
        private void AddCurrentPage(string sCurrentPageUrl)
        {
            Stack stkNav = (Stack)GetStateValue(m_PAGENAV);
            if (stkNav != null)
            {
                stkNav.Push(sCurrentPageUrl);
            }
        }


        /// <summary>
        /// Pops the current page and returns the one beneath it, which becomes the current page.
        /// Example: a stack A, B, C with C on top returns B and leaves A, B. With a single entry,
        /// that entry is removed and "" is returned.
        /// </summary>
        private string GetPreviousPage()
        {
            string sPreviousPage = "";
            Stack stkNav = (Stack)GetStateValue(m_PAGENAV);
            if (stkNav != null && stkNav.Count > 0)
            {
                // Pop the top entry which is current page name.
                stkNav.Pop();
                // Peek to find the previous page.
                if (stkNav.Count > 0)
                    sPreviousPage = (string)stkNav.Peek();
            }
            return sPreviousPage;
        }

        /// <summary>
        /// Clears the building application, the applicant and the primary applicant components when
        /// each is present.
        /// </summary>
        private void ClearAllComponents()
        {
            IBuildingApplication oAPBLDG = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            IApplicant oApplicant = (IApplicant)CompList.GetByID(m_APBLDGAPL);
            IApplicant oPrimaryApplicant = (IApplicant)CompList.GetByID(m_COMPID_PRIMARYAPPLICANT);

            if (oAPBLDG != null)
                oAPBLDG.Clear();

            if (oApplicant != null)
                oApplicant.Clear();

            if (oPrimaryApplicant != null)
            {
                oPrimaryApplicant.Clear();
                // After clearing, the primary applicant's type is set to Building.
                oPrimaryApplicant.ApplicantType = BuildingApplicantType.Building;
            }

        }
        /// <summary>
        /// Finishes work after another applet returns. Data from the address applet sets the
        /// primary site key, and data from the contact applet sets the primary applicant. The
        /// ValidationType then picks the follow-up step, and each step's result is added to rs.
        /// "TypeChange" and any unlisted type add nothing more.
        /// </summary>
        public Result Continue()
        {
            Result rs = Result.Success;
            int nKey;

            if (VContext.SourceID.Contains("Welririx.Property.AddressFullApplet"))
            {
                nKey = 1;
                // The out parameter replaces the initial 1 with the address applet's primary key.
                rs = GetPrimaryKey("Welririx.Property.AddressFullApplet", out nKey);
                // Example: PrimarySite "S" and nKey 12 give the site key "S_12".
                PrimarySiteKey = PrimarySite + "_" + nKey.ToString();

                // DATAMINERFLAG is reset only when a different site is chosen, so choosing the
                // same address again keeps it.
                if (PrimarySiteKey != LastSiteKey)
                {
                    SaveStateValue(DATAMINERFLAG, false);
                    LastSiteKey = PrimarySiteKey;
                }
                rs += OnAddressPopupClosed(nKey);
            }
            else if (VContext.SourceID.Contains("Welririx.Resources.ContactControlApplet"))
            {
                rs = SetPrimaryApplicant();
                MakeKey();
            }
            switch (ValidationType)
            {
                case "TypeChange":
                    {
                        break;
                    }
                case "Save":
                    {
                        rs += VisualApplet.CallEventProc(VContext, "OnSaveClick", null, null);
                        break;
                    }
                case "Tab":
                    {
                        // Moves the "tpApplInfo" tab control to NextTab.
                        rs += SetCurrentTab("tpApplInfo", NextTab);
                        break;
                    }
                case "AddAssocProp":
                    {
                        rs += OnAssocPropAdd();
						break;
                    }
                case "ChangeAssocProp":
                    {
                        rs += OnAssocPropChange(Param);
                        break;
                    }
            }
            return rs;
        }
        /// <summary>
        /// Returns the result of LoadSitesGrids, which always replaces the initial NoDataFound.
        /// </summary>
        public Result RefreshAssocPropGrid()
        {
            Result rs = Result.NoDataFound;
            rs = LoadSitesGrids();
            return rs;
        }
    }
}
