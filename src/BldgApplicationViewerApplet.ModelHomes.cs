/*
 * Fills the model-homes part of a building application viewer and sets what the current user may
 * do in its review, inspection and detail areas. LoadBaseModel finds the application's base model,
 * shows its characteristics as read-only positioned fields through OutputBaseModel, and then fills
 * the options grid through OutputModelOptions. OnChangeModel opens a child applet, and its
 * callback OnModelClosed reloads the application, marks the model as closed in applet state, swaps
 * the characteristics and model-project views back in and reloads the base model. The SetAccessOn
 * methods each combine an application-type right with a status-code right before enabling a grid,
 * link or container.
 */
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.CDR.Project;
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Welririx.UI.Web.Events;
using Unit = System.Web.UI.WebControls.Unit;

namespace Welririx.CDR.Building
{
    public partial class BldgApplicationViewerApplet : ApplicationViewerBaseApplet
    {
        # region Model Options
        /// <summary>
        /// Rebuilds the options grid from scratch: one hidden key column, the option title, one
        /// column per characteristic and a comments column. Add and delete are allowed only when
        /// the user holds both the application-type right and the status right for updating models.
        /// </summary>
        private Result OutputModelOptions(IModelCollection options, IModel baseModel)
        {
            Result result = Result.Success;
            GridState gState = null;

            // Once OnModelClosed has stored true here, the grid state is read from the stored
            // control value instead of being looked up through the grid control. LoadBaseModel
            // stores false before this runs, so the cast has a value on the first load.
            if ((Boolean)GetStateValue(m_MODELCLOSED))
                gState = (GridState)GetControlValueContaining("gOptions");
            else
                gState = GetGridState("gOptions");
            // Columns and rows are cleared before the early checks so that a grid with no options
            // still ends up empty when it is refreshed.
            gState.ClearData();
            gState.ClearColumns();

            string appType = "";
            var bldgApp = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (bldgApp != null)
            {
                appType = bldgApp.ApplicationType.ApplicationType;
            }

            // The else branch runs only when the application type reports a null type name. An
            // empty string, which is the value when the application component is missing, still
            // takes the access check.
            if (appType != null)
            {
                // CanAdd and CanDelete are tested against the same pair of rights, so a user can
                // either do both or neither.
                gState.CanAdd = CurrentUser.HaveAccRight(
                    @"CDR/Building/Application Types/" + appType + @"/Application/View Application/View Model/Models/Update",
                    @"CDR/Building/Status Codes/Application/View Application/View Model/Models/Update/Status/" + bldgApp.BuildingApplicationStatus.Code);
                gState.CanDelete = CurrentUser.HaveAccRight(
                    @"CDR/Building/Application Types/" + appType + @"/Application/View Application/View Model/Models/Update",
                    @"CDR/Building/Status Codes/Application/View Application/View Model/Models/Update/Status/" + bldgApp.BuildingApplicationStatus.Code);
            }
            else
            {
                gState.CanAdd = false;
                gState.CanDelete = false;
            }
            // With no options on the base model's project model, no columns or rows are added, and
            // the refresh below shows an empty grid.
            if (baseModel.ProjectModel.Options.Count > 0)
            {
                DataTable dt = null;
                dt = new DataTable();
                gState.ClearColumns();
                gState.ClearData();
                // The key column carries the project model key of each option, stays hidden and is
                // the key the grid selects rows by.
                var gColumn = new GridColumn("ModelKey", "ModelKey", null);
                gColumn.HideAlways = true;
                gState.AddColumn(gColumn);
                gState.SetKeyColumn(gColumn);
                gColumn = new GridColumn("ModelOption", "ModelOption", null);
                gState.AddColumn(gColumn);
                // Characteristic column headers come only from the first option's characteristics,
                // so every other option is expected to list the same characteristics in the same
                // order.
                foreach (IProjectModelCharacteristic projModelChar in ((IProjectModel)baseModel.ProjectModel.Options[0]).ProjectModelCharacteristics)
                {
                    var charColumn = new GridColumn(projModelChar.ModelCharacteristicType.CharacteristicTitle,
                        projModelChar.ModelCharacteristicType.CharacteristicTitle, null);
                    gState.AddColumn(charColumn);
                }
                gColumn = new GridColumn("Comments", "Comments", null);
                gState.AddColumn(gColumn);
                // The DataTable columns are added in exactly the order of the grid columns above,
                // because rows are filled by position and not by name.
                dt.Columns.Add("ModelKey");
                dt.Columns.Add("ModelOption");
                foreach (IProjectModelCharacteristic projModelChar in ((IProjectModel)baseModel.ProjectModel.Options[0]).ProjectModelCharacteristics)
                {
                    dt.Columns.Add(projModelChar.ModelCharacteristicType.CharacteristicTitle);
                }
                dt.Columns.Add("Comments");

                {
                    {
                        {
                            // Only models of type Option become rows, so the base model and any
                            // other types in the collection are left out.
                            foreach (IModel mdl in options)
                            {
                                if (mdl.ProjectModel.ModelType == ModelType.Option)
                                {
                                    // For example, if an option has characteristics Area and
                                    // Height, the row is {key, title, Area value, Height value,
                                    // comments}, which is 2 + 3 = 5 cells and matches the five
                                    // table columns.
                                    object[] row = new object[mdl.ProjectModel.ProjectModelCharacteristics.Count + 3]; //+3 is for the key, option and comments columns
                                    int i = 0;
                                    row[i++] = mdl.ProjectModel.ProjectModelKey.ToString(); //The 'ModelKey' column
                                    row[i++] = mdl.ProjectModel.ModelTitle; //The 'ModelOption' column
                                    foreach (IProjectModelCharacteristic modelChar in mdl.ProjectModel.ProjectModelCharacteristics)
                                    {
                                        // Characteristic values are written in the option's own
                                        // collection order, so they line up with the headers only
                                        // while that order matches the first option's.
                                        row[i++] = modelChar.Value.ToString();
                                    }
                                    row[i] = mdl.ProjectModel.Comments;
                                    dt.Rows.Add(row);
                                }
                            }
                            // The rows are added in a single call after the whole table has been
                            // built.
                            gState.AddData(dt);
                        }
                    }
                }
            }
            // Refresh runs on every path, including the one where no options exist, so the cleared
            // grid is always redrawn.
            gState.Refresh(true);
            return result;
        }

        /// <summary>
        /// Looks for the grid in three places in turn: the grid control by its plain name, then a
        /// stored control value whose name contains the grid name, and last the control found under
        /// the decorated name. Any of these may return null, and so may the method.
        /// </summary>
        private GridState GetGridState(string gridName)
        {
            GridState result;
            Grid aGrid = (Grid)FindControl(gridName);
            if (aGrid == null)
            {
                result = (GridState)GetControlValueContaining(gridName);
                if (result == null)
                {
                    // A null decorated name means the grid is not inside a tab decorator, so the
                    // plain name is used instead.
                    var deco = GetDecoratedName(gridName);
                    if (deco == null) // This is the case when outside of a tab decorator
                        deco = gridName;
                    result = (GridState)FindControl(deco);  // Where the grid control was grafted in
                }
            }
            else
                result = aGrid.State;
            return result;
        }
        /// <summary>
        /// Finds the row that follows the currently selected key among the grid's selected rows and
        /// selects it. The key argument is a value parameter, so the caller reads the outcome from
        /// the grid selection and not from this argument.
        /// </summary>
        public Result GetNextGridKey(object gridName, object key)
        {
            Result result = Result.Success;
            GridState gState = null;
            int x = 0;
            Boolean foundSelected = false;
            key = -1;
            // Any exception, such as a failed cast of SelectedKey or a row key that does not parse
            // as a number, is ignored, and the result gathered so far is returned.
            try
            {
                gState = GetGridState((string)gridName);
                if (gState != null)
                {
                    int selectedKey = (int)gState.SelectedKey;
                        // The counter x always equals i, so rows are visited only up to the
                        // second-to-last one. For example, with selected rows keyed 5, 7 and 9 and
                        // 5 selected, row 0 matches and row 1 (key 7) becomes the new selection.
                        for (int i = 0; i < gState.SelectedRows.Count; i++)
                        {
                        if (x != gState.SelectedRows.Count - 1)
                        {
                            GridState.GridRow grdRow = gState.SelectedRows[i];
                            // This branch runs only on the iteration after the match. It selects
                            // that row with the flag set to true and stops the loop.
                            if (foundSelected)
                            {
                                key = grdRow.Cells[gState.PrimaryColumn].Value;
                                result = gState.SelectRowByKey(key, true);
                                break;
                            }
                            // Rows with an empty key are skipped. Otherwise the key must parse as
                            // an integer to be compared with the selected key.
                            string sKey = grdRow.Cells[gState.PrimaryColumn].Value.ToString();
                            if (sKey.Length > 0)
                            {
                                int iKey = int.Parse(sKey);
                                if (selectedKey == iKey)
                                {
                                    foundSelected = true;
                                    result = gState.SelectRowByKey(iKey, false);
                                }
                            }
                        }
                        x++;
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Adds a label and a disabled edit box for each base-model characteristic to the
        /// characteristics user control. They are placed in two columns, with a new row every
        /// second item. If that control is not found, nothing is added.
        /// </summary>
        private Result OutputBaseModel(IProjectModelCharacteristicCollection baseCharacteristics, IModel baseModel)
        {
            Result result = Result.Success;
            int[][] LastPos = new int[baseCharacteristics.Count][];
            int[][] LastLabelPos = new int[baseCharacteristics.Count][];
            EditBox[] ebBaseModelCharacteristic = new EditBox[baseCharacteristics.Count];
            Label[] lblBaseModelCharacteristicTitle = new Label[baseCharacteristics.Count];
            BldgApplViewerCharacteristics uccBaseModel = (BldgApplViewerCharacteristics)FindControl("BaseModelPage");
            if (uccBaseModel != null)
            {
                int i = 0;
                
                foreach (IProjectModelCharacteristic projModelChar in baseCharacteristics)
                {
                    LastPos[i] = new int[2];
                    LastLabelPos[i] = new int[2];
                    // Even indexes go in the left column (label at 10px, box at 178px) and odd
                    // indexes go in the right column (label at 380px, box at 548px).
                    if (i % 2 == 1)
                    {
                        LastPos[i][0] = 380;//left position for odd number - right column
                        LastPos[i][1] = 548;//left position for odd number - right column
                    }
                    else
                    {
                        LastPos[i][0] = 10;//left position for not odd number - left column
                        LastPos[i][1] = 178;//left position for not odd number - left column
                    }
                    // The first row starts with the label 4px down and the box at 0. Odd items
                    // copy the previous item's tops so the pair lines up, and each later even item
                    // moves both tops down 24px.
                    if (i == 0) //Last Pos for label and edit box
                    {
                        LastLabelPos[i][0] = 4; //label always starts away from the top
                        LastLabelPos[i][1] = 0; //edit box doesnt move down (i.e. 0) 
                    }
                    else if (i % 2 == 1)
                    {
                        LastLabelPos[i][0] = LastLabelPos[i - 1][0]; //copy the top of the label from the previous one
                        LastLabelPos[i][1] = LastLabelPos[i - 1][1]; //copy the top of the edit box from the previous one - to make them line up.
                    }
                    else
                    {
                        // For example, item 2 gets label top 4 + 24 = 28 and box top 0 + 24 = 24,
                        // item 3 copies those values, and item 4 moves to 52 and 48.
                        LastLabelPos[i][0] = LastLabelPos[i - 1][0] + 24; //move current label down 24 positions for each incremental row (starting from the second row, since the first row is always 0)
                        LastLabelPos[i][1] = LastLabelPos[i - 1][1] + 24; //move current edit box down 24 positions for each incremental row (starting from the second row, since the first row is always 0)
                    }
                    lblBaseModelCharacteristicTitle[i] = new Label();
                    ebBaseModelCharacteristic[i] = new EditBox();
                    if (lblBaseModelCharacteristicTitle[i] != null && ebBaseModelCharacteristic[i] != null)
                    {
                        lblBaseModelCharacteristicTitle[i].Text = projModelChar.ModelCharacteristicType.CharacteristicTitle;
                        // Label and box IDs are built from the characteristic type key, so two
                        // characteristics of the same type in one collection would produce
                        // duplicate IDs.
                        lblBaseModelCharacteristicTitle[i].ID = "lLabel_" + projModelChar.ModelCharacteristicType.ModelCharacteristicTypeKey.ToString();
                        lblBaseModelCharacteristicTitle[i].Style.Add("LEFT", LastPos[i][0].ToString() + @"px");
                        lblBaseModelCharacteristicTitle[i].Style.Add("TOP", LastLabelPos[i][0].ToString() + @"px");
                        lblBaseModelCharacteristicTitle[i].Style.Add("POSITION", "absolute");
                        lblBaseModelCharacteristicTitle[i].Width = Unit.Pixel(125);
                        lblBaseModelCharacteristicTitle[i].Visible = true;

                        ebBaseModelCharacteristic[i].ID = "ebModel_" + projModelChar.ModelCharacteristicType.ModelCharacteristicTypeKey.ToString();
                        ebBaseModelCharacteristic[i].Text = projModelChar.Value.ToString();
                        ebBaseModelCharacteristic[i].Visible = true;
                        ebBaseModelCharacteristic[i].Top = LastLabelPos[i][1].ToString() + @"px";
                        ebBaseModelCharacteristic[i].Left = LastPos[i][1].ToString() + @"px";
                        ebBaseModelCharacteristic[i].Width = Unit.Pixel(100);
                        ebBaseModelCharacteristic[i].Height = Unit.Pixel(20);
                        // The boxes are for display only. Characteristic values are changed
                        // through the change-model child applet.
                        ebBaseModelCharacteristic[i].Enabled = false;

                    }
                    // The controls are added even when the null check above fails, so each
                    // characteristic always adds a pair of controls to the page.
                    uccBaseModel.Controls.Add(lblBaseModelCharacteristicTitle[i]);
                    uccBaseModel.Controls.Add(ebBaseModelCharacteristic[i]);
                    i++;
                }
            }
            return result;
        }

        /// <summary>
        /// Clears the base model component, then uses the first Base-type model in the
        /// application's building models to fill the base model title, its characteristics and the
        /// options grid. The returned result is the characteristics load result, or success if no
        /// load was attempted.
        /// </summary>
        private Result LoadBaseModel(IBuildingApplication oAPBLDG)
        {
            Result result = Result.Success;
            IModel baseModel = (IModel)CompList.GetByID(m_COMPID_BaseModel);
            if (baseModel != null)
            {
                // The first Base model found replaces only the local reference. The cleared
                // component stays in use whenever the application has no base model.
                baseModel.Clear();
                if (oAPBLDG.BuildingModels.Count > 0)
                {
                    foreach (IModel mdl in (IModelCollection)oAPBLDG.BuildingModels)
                    {
                        if (mdl.ProjectModel.ModelType == ModelType.Base)
                        {
                            baseModel = mdl;
                            break;
                        }
                    }
                    // Seeds the model-closed flag to false the first time, because
                    // OutputModelOptions casts it straight to Boolean.
                    if (GetStateValue(m_MODELCLOSED) == null)
                        SaveStateValue(m_MODELCLOSED, false);
                }
                {
                    {
                        // Characteristics and options are shown only for a project model key
                        // greater than 1 and when the application has building models.
                        if (baseModel.ProjectModel.ProjectModelKey > 1 && oAPBLDG.BuildingModels.Count > 0)
                        {
                            string ctlName = GetDecoratedName("ebBaseModel");
                            SetControlValue(ctlName, baseModel.ProjectModel.ModelTitle);
                            IProjectModelCharacteristicCollection baseCharacteristics = (IProjectModelCharacteristicCollection)NewComponent("Welririx.CDR.Project.ProjectModelCharacteristicCollection");
                            if (baseCharacteristics != null)
                            {
                                baseCharacteristics.Model = baseModel.ProjectModel.ProjectModelKey;
                                result = baseCharacteristics.Load();
                                // A successful load that found no data also skips both outputs, so
                                // the characteristic fields and the options grid stay as they
                                // were.
                                if (result.IsSuccess && (!result.IsNoDataFound))
                                {
                                    OutputBaseModel(baseCharacteristics, baseModel);
                                    OutputModelOptions(oAPBLDG.BuildingModels, baseModel);
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true only when the application exists and its type is marked for model homes. A
        /// null application gives false.
        /// </summary>
        private bool DisplayModelHome(IBuildingApplication oAPBLDG)
        {
            bool result = false;
            if (oAPBLDG != null)
            {
                result = oAPBLDG.ApplicationType.IsForModelHomes;
            }
            return result;
        }
        /// <summary>
        /// Callback for the change-model child applet started by OnChangeModel. It acts only when
        /// the first value is true, and then refreshes the model views from a freshly loaded
        /// application.
        /// </summary>
        public Result OnModelClosed(params object[] vals)
        {
            Result result = Result.Success;
            if (vals != null && vals.Length > 0 && ((bool)vals[0] == true))
            {
                IBuildingApplication oAPBLDG = (IBuildingApplication)CompList.GetByID(m_APPL);
                // Reloads the application so that a model change made in the child applet is
                // visible before the views are rebuilt.
                oAPBLDG.LoadByKey();
                // From now on OutputModelOptions reads the options grid state from the stored
                // control value.
                SaveStateValue(m_MODELCLOSED, true);
                if (result.IsSuccess)
                {
                    CmdSwapView oCmd = null;
                    // LoadBaseModel runs only if this swap returned a command. The base model
                    // title is blanked first when the model-home project key is 1 or less.
                    result += SwapView(DecoratorTabPane + "uccBaseModel", PagePath + "/BldgApplViewerCharacteristics.ascx", out oCmd);

                    if (oCmd != null && oAPBLDG != null)
                    {
                        if (oAPBLDG.ModelHomeProject.ProjectApplicationKey <= 1)
                        {
                            GetDecoratedName(@"ebBaseModel");
                            SetControlValue(GetDecoratedName(@"ebBaseModel"), "");
                        }
                        result = result + LoadBaseModel(oAPBLDG);
                    }
                }

                if (result.IsSuccess)
                {
                    CmdSwapView oCmd = null;
                    // The model-project view is swapped in only when everything before it
                    // succeeded.
                    result += SwapView(DecoratorTabPane + "uccModelProject", PagePath + "/BldgApplViewerModelHomeProjSwap.ascx", out oCmd);
                }
            }
            return result;
        }
        /// <summary>
        /// Opens the change-model child applet for the current application and passes OnModelClosed
        /// as the callback to run when it closes.
        /// </summary>
        public Result OnChangeModel()
        {
            Result result = Result.Success;
            IBuildingApplication oAPBLDG = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (oAPBLDG != null)
            {
                result = CallChildApplet(@"Welririx.CDR.Building.ChangeModelHomeApplet", OnModelClosed, oAPBLDG);
            }
            return result;
        }

        #endregion

               
        /// <summary>
        /// Runs every tab's access rule and then sets the application info tab pane to the
        /// remembered tab, or to the default tab when UseDefaultTab is set. The result keeps only
        /// the last tab rule's outcome plus the tab command.
        /// </summary>
        private Result SetAccessOnNextPrevious()
        {
            Result result = Result.Success;

            // The fees sub-tab is remembered only when the fees tab pane has a decorated name.
            string feeControl = GetDecoratedName("tpApplicationFees");
            if (feeControl != null)
            {
                CurrentFeesSubtab = GetControlValContaining<string>(GetDecoratedName("tpApplicationFees"));
            }

            // Each tab's rule receives that tab's client ID as its only event argument.
            foreach (DictionaryEntry tabId in TabIds)
            {
                object[] eventArgs = { ((TabStruct)tabId.Value).ClientId };
                result = VisualApplet.CallEventProc(VContext, ((TabStruct)tabId.Value).Rule, null, eventArgs);
            }

            string currentTab = GetControlValue<string>(TabDecorator + "tpApplInfo");
            if (UseDefaultTab)
            {
                currentTab = m_defaultTabID;
            }
            // The chosen tab is sent as a page command, so it is applied when the page's commands
            // are processed.
            result = result + Page.AddCommand(new CmdSetCurrentTab(TabDecorator + "tpApplInfo", currentTab));

            return result;
        }

        //Zoom
        public Result AfterDetailZoom()
        {
            // Reached through the Description column's zoom delegate name set in
            // SetAccessOnApplicationDetailsArea. It reloads the application with its collections,
            // then redraws it so a detail added during the zoom appears. The DisplayInfo result is
            // not added to the returned result.
            Result result = Result.Success;
            IBuildingApplication oAPBLDG = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (oAPBLDG != null)
            {
                oAPBLDG.ProcessCollectionsRecursively = true;
                result = oAPBLDG.LoadByKey();
                // show the newly added detail
                DisplayInfo();
            }
            return result;
        }

        /// <summary>
        /// Sets up the application details grid: wires the zoom on the Description column, then
        /// allows add, delete and display only when both the application-type right and the
        /// status-code right are held.
        /// </summary>
        private Result SetAccessOnApplicationDetailsArea()
        {
            Result result = Result.Success;
            // for application details
            string appType = "";
            IBuildingApplication oAPBLDG = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (oAPBLDG != null)
            {
                appType = oAPBLDG.ApplicationType.ApplicationType;
            }

            if (appType != null)
            {
                Grid applDetailsGrid = (Grid)FindControl(GetDecoratedName("gridApplicationDetails"));
                if (applDetailsGrid != null)
                {
                    for (int i = 0; i < applDetailsGrid.Columns.Count; i++)
                    {
                        if (applDetailsGrid.Columns[i].ID == "Description")
                        {
                            // The zoom delegate is the method name as a string, so renaming
                            // AfterDetailZoom requires changing this value too.
                            applDetailsGrid.Columns[i].ZoomDelegate = "AfterDetailZoom";
                        }
                    }
                    // Each permission takes the segment form of HasAccess twice, once for the
                    // application type and once for the current status code. Both must be true.
                    applDetailsGrid.CanAdd =
                        CurrentUser.HasAccess("CDR", "Building", "Application Types",
                            appType, m_COMPID_Application,
                            "View Application", "View Application Details",
                            "Add") &&
                        CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application,
                            "View Application", "View Application Details",
                            "Add", "Status", oAPBLDG.BuildingApplicationStatus.Code);
                    applDetailsGrid.CanDelete =
                        CurrentUser.HasAccess("CDR", "Building", "Application Types",
                            appType, m_COMPID_Application,
                            "View Application", "View Application Details",
                            "Delete") &&
                        CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application,
                            "View Application", "View Application Details",
                            "Delete", "Status", oAPBLDG.BuildingApplicationStatus.Code);

                    // The grid's outer container is shown or hidden as a whole, based on the view
                    // rights.
                    result = result + ShowControl(GetDecoratedName(@"gridApplicationDetails") + @"_Outer",
                        CurrentUser.HasAccess("CDR", "Building", "Application Types",
                            appType, m_COMPID_Application,
                            "View Application", "View Application Details",
                            "View Application Details") &&
                        CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application,
                            "View Application", "View Application Details",
                            "View", "Status", oAPBLDG.BuildingApplicationStatus.Code));

                }
            }
            return result;
        }

        /// <summary>
        /// Disables each plan copy link whose paired type and status rights the user lacks, then
        /// sets up the review results link, review adding and review grid visibility in the same
        /// way.
        /// </summary>
        private Result SetAccessOnReviewsArea()
        {
            Result result = Result.Success;
            string appType = "";
            IBuildingApplication oAPBLDG = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (oAPBLDG != null)
            {
                appType = oAPBLDG.ApplicationType.ApplicationType;
            }

            // Plan Copy
            if (appType != null)
            {
                // Each plan copy action checks one application-type path and one status path. A
                // failed check only disables the hyperlink and leaves it on the page.
                if (!CurrentUser.HaveAccRight(@"CDR/Building/Application Types/" + appType + @"/Application/View Application/View Plan Copy/Applicant Check In/Applicant Check In",
                @"CDR/Building/Status Codes/Application/View Application/View Plan Copy/Applicant Check In/Status/" + oAPBLDG.BuildingApplicationStatus.Code))
                {
                    DisableHyperLink("ttApplicantCheckIn");
                }
                if (!CurrentUser.HaveAccRight(@"CDR/Building/Application Types/" + appType + @"/Application/View Application/View Plan Copy/Applicant Check Out/Applicant Check Out",
              @"CDR/Building/Status Codes/Application/View Application/View Plan Copy/Applicant Check Out/Status/" + oAPBLDG.BuildingApplicationStatus.Code))
                {
                    DisableHyperLink("ttApplicantCheckOut");
                }
                if (!CurrentUser.HaveAccRight(@"CDR/Building/Application Types/" + appType + @"/Application/View Application/View Plan Copy/Outsource Check In/Outsource Check In",
              @"CDR/Building/Status Codes/Application/View Application/View Plan Copy/Outsource Check In/Status/" + oAPBLDG.BuildingApplicationStatus.Code))
                {
                    DisableHyperLink("ttOutsourceCheckIn");
                }
                if (!CurrentUser.HaveAccRight(@"CDR/Building/Application Types/" + appType + @"/Application/View Application/View Plan Copy/Outsource Check Out/Outsource Check Out",
              @"CDR/Building/Status Codes/Application/View Application/View Plan Copy/Outsource Check Out/Status/" + oAPBLDG.BuildingApplicationStatus.Code))
                {
                    DisableHyperLink("ttOutsourceCheckOut");
                }
                if (!CurrentUser.HaveAccRight(@"CDR/Building/Application Types/" + appType + @"/Application/View Application/View Plan Copy/Change Copy Information/Change Copy Information",
              @"CDR/Building/Status Codes/Application/View Application/View Plan Copy/Change Copy Information/Status/" + oAPBLDG.BuildingApplicationStatus.Code))
                {
                    DisableHyperLink("ttChangeCopyInfo");
                }
                if (!CurrentUser.HaveAccRight(@"CDR/Building/Application Types/" + appType + @"/Application/View Application/View Plan Copy/Status/Status",
              @"CDR/Building/Status Codes/Application/View Application/View Plan Copy/Status/View/Status/" + oAPBLDG.BuildingApplicationStatus.Code))
                {
                    DisableHyperLink("ttCopyStatus");
                }
            }

            // for Reviews
            if (appType != null)
            {
                // With both Record Results rights, the link's InfoViewer attribute names the
                // OnRecordReviewResults handler. Without them it is set to an empty string.
                if (CurrentUser.HasAccess("CDR", "Building", "Application Types",
                      appType, m_COMPID_Application,
                     "View Application", "View Reviews",
                     "Record Results") &&
                    CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application,
                        "View Application", "View Reviews",
                        "Record Results", "Status", oAPBLDG.BuildingApplicationStatus.Code))
                {
                    SetControlAttribute(GetDecoratedName("lbRecordReviewResults"), "InfoViewer", "OnRecordReviewResults");
                }
                else
                {
                    SetControlAttribute(GetDecoratedName("lbRecordReviewResults"), "InfoViewer", "");
                }
                Grid gReviews = (Grid)FindControl(GetDecoratedName("gReviews"));
                if (gReviews != null)
                {
                    // Adding reviews and showing the reviews grid use separate rights, so a user
                    // may see reviews without being able to add them.
                    gReviews.CanAdd = CurrentUser.HaveAccRight(
                        @"CDR/Building/Application Types/" + appType + @"/Application/View Application/View Reviews/Add",
                        @"CDR/Building/Status Codes/Application/View Application/View Reviews/Add/Status/" + oAPBLDG.BuildingApplicationStatus.Code);

                    result = result + ShowControl(GetDecoratedName(@"gReviews") + @"_Outer",
                        CurrentUser.HaveAccRight(
                        @"CDR/Building/Application Types/" + appType + @"/Application/View Application/View Reviews/View Reviews",
                        @"CDR/Building/Status Codes/Application/View Application/View Reviews/View/Status/" + oAPBLDG.BuildingApplicationStatus.Code));
                }
            }
            return result;
        }

        /// <summary>
        /// Sets up the inspections area in the same way as the reviews area: the results link
        /// handler, the right to add, and grid visibility, each from an application-type right
        /// paired with a status right.
        /// </summary>
        private Result SetAccessOnInspectionsArea()
        {
            Result result = Result.Success;
            string appType = "";
            IBuildingApplication oAPBLDG = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (oAPBLDG != null)
            {
                appType = oAPBLDG.ApplicationType.ApplicationType;
            }
            // for Inspections
            if (appType != null)
            {
                if (CurrentUser.HasAccess("CDR", "Building", "Application Types",
                     appType, m_COMPID_Application,
                    "View Application", "View Inspections",
                    "Record Results") &&
                   CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application,
                       "View Application", "View Inspections",
                       "Record Results", "Status", oAPBLDG.BuildingApplicationStatus.Code))
                {
                    SetControlAttribute(GetDecoratedName("lbRecordInspectionResults"), "InfoViewer", "OnRecordInspectionResults");
                }
                else
                {
                    SetControlAttribute(GetDecoratedName("lbRecordInspectionResults"), "InfoViewer", "");
                }

                Grid gInspections = (Grid)FindControl(GetDecoratedName("gInspections"));
                if (gInspections != null)
                {
                    // The rights are checked only when the inspections grid is found. The results
                    // link above is set up whether or not the grid exists.
                    gInspections.CanAdd = CurrentUser.HaveAccRight(
                        @"CDR/Building/Application Types/" + appType + @"/Application/View Application/View Inspections/Add",
                        @"CDR/Building/Status Codes/Application/View Application/View Inspections/Add/Status/" + oAPBLDG.BuildingApplicationStatus.Code);
                    result = result + ShowControl(GetDecoratedName(@"gInspections") + @"_Outer", CurrentUser.HaveAccRight(
                        @"CDR/Building/Application Types/" + appType + @"/Application/View Application/View Inspections/View Inspections",
                        @"CDR/Building/Status Codes/Application/View Application/View Inspections/View/Status/" + oAPBLDG.BuildingApplicationStatus.Code));
                   
                }
            }
            return result;
        }
    }
}
