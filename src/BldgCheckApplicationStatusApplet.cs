using System;
using System.Data;
using System.Collections;
using System.Drawing;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Security;
using Welririx.Core.Business;

//Used by security constant

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Child applet that shows the status-check grids for a building application. The application
	/// component is registered under m_Bldg, and every method looks it up by that ID.
	/// </summary>
	public class BldgCheckApplicationStatusApplet : ChildVisualApplet
	{
		#region constants

		/// <summary>
		/// Used both as the vertical gap between stacked grids and as a 100-unit width for several
		/// sub-grid columns.
		/// </summary>
		private const int m_GridSpacing = 100;
		private const string m_GridTop = "GridTop";
		private const string m_CurrentMilestone = "CurrentMS";

		private const string m_Bldg = "BuildingApplication";
		private const string m_ShowGrid = "ShowGrid";
		private const string m_ShowAllFlag = "ShowAll";
		
		#endregion

		#region properties
        
		/// <summary>
		/// Show all regardless which milestone the user is at
		/// </summary>
		public bool ShowAllFlag
		{
			get
			{
				// The unboxing cast needs a value saved earlier. The InitialLoad overloads and
				// OnShowAllChecked set it from the checkbox.
				return (bool)GetStateValue(m_ShowAllFlag);
			}
			set
			{
				SaveStateValue(m_ShowAllFlag, value);
			}
		}

		public int GridTop
		{
			// Reading this property has a side effect: it returns the stored top and saves that
			// value plus m_GridSpacing. Each read claims the next vertical slot. With a start of
			// 0, three reads return 0, 100 and 200, and 400 is left stored.
			get
			{
				int topValue;
				topValue = (int)GetStateValue(m_GridTop);

				SaveStateValue(m_GridTop, topValue + m_GridSpacing);

				return topValue;
			}
			set
			{
				SaveStateValue(m_GridTop, value);
			}
		}

		#endregion

		#region object

		/// <summary>
		/// Constructor
		/// </summary>
		public BldgCheckApplicationStatusApplet()
		{
		}

		#endregion

		#region Overrides
		/// <summary>
		/// Clean up entityApplet state settings.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			// These four keys are the applet's own state. They must be cleared together so a
			// reused applet does not keep stale flags, milestone or grid position.
			ClearStateValue(m_ShowGrid);
			ClearStateValue(m_CurrentMilestone);
			ClearStateValue(m_GridTop);
			ClearStateValue(m_ShowAllFlag);
		}


		/// <summary>
		/// Sets the default values of the controls on the page.  This method
		/// is only called once - during the init method
		/// </summary>
		/// <returns></returns>
		protected override Result SetDefaultValues() 
		{
			Result result = Result.Success;

			try 
			{
				result = base.SetDefaultValues();

				if (CompList != null) 
				{
					CompList.Clear();
				}
			
				// The ID m_Bldg must match the one returned by GetMainBusObjPageCollection,
				// because all later lookups use it.
				CompList.Add(NewComponent("Welririx.CDR.Building.BuildingApplication", Context.CurrentUser), m_Bldg);
			} 
			catch(Exception exc) 
			{
				OpenErrorBox(exc);
			}
			return result;
		}

		/// <summary>
		/// Returns the following values, which are used by an entity applet:
		/// 1. PageType. 2. MainComponent.  3. ID of the main component. This
		/// is the id that is used to retrieve the main component from the collection.
		/// </summary>
		/// <param name="BusObjColl"></param>
		/// <returns></returns>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl) 
		{
			BusObjColl = new BusObjPageCollection();
			// The component ID here must stay equal to the one used in SetDefaultValues.
			BusObjColl.Add(new BusObjPageItem((PagePath + "/BldgCheckApplicationStatus.aspx"), "Welririx.CDR.Building.BuildingApplication", m_Bldg));
			return Result.Success;
		}

		/// <summary>
		/// Performed on initial load
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		protected override Result InitialLoad(string id) 
		{
			Result result = Result.Success;

			//send to base applet			
			result = base.InitialLoad(id);

			// Grid loading happens only when the status-grids user control initializes, and only
			// if the base load succeeded.
			if (id == "uccStatusGrids" && result.IsSuccess)
			{
				// Resets the stacking position so the first grid loaded in this pass sits at the
				// top.
				GridTop = 0;

				if (result.IsSuccess)
				{
					IBuildingApplication Bldg = (IBuildingApplication)CompList.GetByID(m_Bldg);
					if (Bldg != null)
					{
						ShowAllFlag = (bool)GetControlValue("cbShowAll");
						// Records the milestone in effect when the grids were built. The zoom
						// delegates compare against it to decide between a partial refresh and a
						// full rebuild.
						SaveStateValue(m_CurrentMilestone, Bldg.ProcessState.ProcessStateKey);

						// ShowGrids must run before LoadStatusGrid, since the loaders read the
						// show flags it saves.
						result = ShowGrids(Bldg);

						if (result.IsSuccess)
						{
							result = LoadStatusGrid(ShowAllFlag, BuildingGridFlags.All);
						}
					}
				}
			}

			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			result += base.InitialLoad();

			IBuildingApplication Bldg = (IBuildingApplication)CompList.GetByID(m_Bldg);

			// The next process state is computed before the grids view is swapped in.
			result += Bldg.ProcessNextState();

			ShowAllFlag = (bool)GetControlValue("cbShowAll");

			result += SwapView("uccStatusGrids", (PagePath + "/BldgStatusGrids.ascx"));

			return result;
		}
		#endregion

		/// <summary>
		/// The entity applet is able to handle initializing itself, using the type and
		/// primary key.  Simply pass in these two values after assigning the entity
		/// applet to a modal form, aspx.  After it is initialized, then the call on the
		/// aspx, made to OpenWindow, will occur.
		/// </summary>
		/// <param name="bModal">
		///   whether you are opening up a modal dialog (bModal = true) 
		///   or a pageview (bModal = false)
		/// </param>
		/// <param name="objKey">Primary Key of the record to zoom to</param>
		/// <returns>success or failure</returns>
		public Result InitView(bool bModal, object objKey) 
		{
			Result result = Result.Success;

			try 
			{
				IBuildingApplication bldgApplication = (IBuildingApplication)CompList.GetByID(m_Bldg);
				// objKey must be a boxed int; any other type throws here and is reported through
				// the error box.
				bldgApplication.BuildingApplicationKey = (int)objKey;

				result = bldgApplication.LoadByKey();

				if (result.IsSuccess)
				{
					if (bModal) 
					{
						// A modal dialog of 800 by 636.
						result = OpenWindow(PagePath + "/BldgCheckApplicationStatus.aspx", 800, 636);
					} 
					else 
					{
						SetViewPage(PagePath + "/BldgCheckApplicationStatus.aspx");
					}
				}
				else
				{
					// A failed load is turned into an exception so it is reported through the same
					// error box as other failures.
					throw new Exception(result.Description);
				}
			} 
			catch(Exception exc) 
			{
				OpenErrorBox(exc);
			}
			return result;
		}
		
		/// <summary>
		/// Loads the required fields grid.
		/// </summary>
		/// <param name="dtStatus"></param>
		/// <returns></returns>
		public Result LoadRequiredFieldsStatusGrid(DataTable dtStatus)
		{
			Result result = Result.Success;

			DataTable dtChild = new DataTable();
			DataTable dtMaster = new DataTable();

			result += InitilizeDatatable(ref dtMaster, ref dtChild, "Required");

			foreach(DataRow row in dtStatus.Rows)
			{
				if(row[4].ToString() == "Required")
				{
					// The first and fourth values both come from column 3. Index 7 of the new row
					// (source column 7) is the key later passed to SetCellForeground.
					dtMaster.Rows.Add(new object[]{row[3], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[10]});
				}//if
			}//foreach

			Grid grid = (Grid)FindControl("gRequiredStatus");

			if (grid != null && dtMaster.Rows.Count == 0) 
			{
				GroupBox box = (GroupBox)FindControl("gbStatus");
				if (box != null) 
				{
					box.Controls.Remove(grid);
				}
			} 
			else if (dtMaster.Rows.Count > 0) 
			{
				if (grid != null) 
				{
					SetGridTop(grid);
					grid.AddData(dtMaster);
					//color the fontcolor to red for the status
					for(int i =0; i<dtMaster.Rows.Count; i++)
					{
						// Every required-field row is coloured red; there is no status test here.
						grid.State.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusRF", Color.Red);
					}//for
				} 
				else 
				{

					GridState gridState = (GridState)GetControlValueContaining("gRequiredStatus");
					if (gridState != null) 
					{
						gridState.AddData(dtMaster);
						gridState.Refresh(true);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Loads the Planning Condition grid
		/// </summary>
		/// <param name="dtStatus"></param>
		/// <returns></returns>
		public Result LoadPlanningConditionStatusGrid(DataTable dtStatus)
		{
			Result result = Result.Success;

			DataTable dtChild = new DataTable();
			DataTable dtMaster = new DataTable();

			result += InitilizeDatatable(ref dtMaster, ref dtChild, "Planning Condition");

			foreach(DataRow row in dtStatus.Rows)
			{
				if(row[4].ToString() == "Planning Condition")
				{
					// Positions 6 to 9 are filled with constants, so gcProcessStateKeyPC is 1 for
					// every row. Colouring below therefore addresses rows by gcKey (index 5)
					// instead of index 7.
					dtMaster.Rows.Add(new object[]{row[3], row[1], row[2], row[0], row[4], row[5], "", "1", "", "", row[6]});
				}//if
			}//foreach

			Grid grid = (Grid)FindControl("gPlanCondStatus");

			if (grid != null && dtMaster.Rows.Count == 0) 
			{
				GroupBox box = (GroupBox)FindControl("gbStatus");
				if (box != null) 
				{
					box.Controls.Remove(grid);
				}
			} 
			else if (dtMaster.Rows.Count > 0) 
			{
				if (grid != null) 
				{
					SetGridTop(grid);
					grid.AddData(dtMaster);
					//color the fontcolor to red for the status
					for(int i =0; i<dtMaster.Rows.Count; i++)
					{
						if(dtMaster.Rows[i].ItemArray[3].ToString() == "Failed")
						{ 
							// Index 3 holds source column 0 here, which is the value tested for
							// "Failed".
							grid.State.SetCellForeground(dtMaster.Rows[i].ItemArray[5].ToString(), "gcStatusPC", Color.Red);
						}
					}//for
				} 
				else 
				{

					GridState gridState = (GridState)GetControlValueContaining("gPlanCondStatus");

					if (gridState != null) 
					{
						gridState.AddData(dtMaster);
						gridState.Refresh(true);
					}
				}
			}

			return result;
		}
		/// <summary>
		/// Allows the user to zoom into a plan condition in the status grid
		/// </summary>
		/// <param name="objs"></param>
		/// <returns></returns>
		public Result OnZoomPlanningCondition(params object[] obj)
		{
			Result result = Result.Success;

			//get the BldgApplication from the complist
			IBuildingApplication bldg = (IBuildingApplication)CompList.GetByID(m_Bldg);

			// obj[0] must be an integer string; int.Parse throws otherwise, and the exception is
			// not caught here.
			if (bldg != null) 
			{
				//Zoom into the planning condition detail for the Work Admin to Waive
				int processState = int.Parse(obj[0].ToString());
				result = CallChildApplet("Welririx.CDR.Planning.PlanConditionEditorBLDGApplet", new EventDelegate(ZoomPlanCondDelegate), true, false, processState, bldg.BuildingApplicationKey, bldg);
			}
			return result;
		}
		/// <summary>
		/// Reopens the status applet in the correct location
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public Result ZoomPlanCondDelegate (params object[] obj)
		{
			Result result = Result.Success;

			int bldgAppKey = 1;
			// get the BldgApplication from the collection
			IBuildingApplication bldgApplication = (IBuildingApplication)CompList.GetByID(m_Bldg);

			if (bldgApplication != null) 
			{
				// The key is read before Clear and written back after it, so the reload targets
				// the same application with its collections loaded recursively.
				bldgAppKey = bldgApplication.BuildingApplicationKey;
				bldgApplication.Clear();
				bldgApplication.ProcessCollectionsRecursively = true;
				bldgApplication.BuildingApplicationKey = bldgAppKey;

				result = bldgApplication.LoadByKey();

				// A reload that finds no data leaves the grids unchanged.
				if (result.IsSuccess && !result.IsNoDataFound)
				{
					//Refresh the grid - make sure that this will be refreshed at the right location
					int currentMilestone = (int)GetStateValue(m_CurrentMilestone);

					// If the milestone has not moved, only the affected grid is reloaded.
					// Otherwise the set of grids may differ, so the whole view is swapped and the
					// header fields are refreshed.
					if (currentMilestone == bldgApplication.ProcessState.ProcessStateKey)
					{
						result = LoadStatusGrid(ShowAllFlag, BuildingGridFlags.PlanningConditions);
					}
					else
					{
						result += SwapView("uccStatusGrids", (PagePath + "/BldgStatusGrids.ascx"));
						SetControlValue(GetDecoratedName("ebStatus"), bldgApplication.BuildingApplicationStatus.Code);
						SetControlValue(GetDecoratedName("ebProcessState"), bldgApplication.ProcessState.Code);
						SetControlValue(GetDecoratedName("hcComments"), bldgApplication.ProcessState.Comments);
					}
				}
			}
			return result;
		}
		#region MiscellaneousStatusGrid
		/// <summary>
		/// Loads the Miscellaneous Status grid.
		/// </summary>
		/// <param name="dtStatus"></param>
		/// <param name="bShowGrid"></param>
		/// <returns></returns>
		public Result LoadMiscellaneousStatusGrid(DataTable dtStatus, bool bShowGrid)
		{
			Result result = Result.Success;

			DataTable dtChild = new DataTable();
			DataTable dtMaster = new DataTable();

			result += InitilizeDatatable(ref dtMaster, ref dtChild, "Formula");


			foreach(DataRow row in dtStatus.Rows)
			{
				if(row[4].ToString() == "Formula")
				{
					/* gcStatus, gcTitle, gcItemDescription, gcItemStatus, gcType, gcKey, gcDPDesc, gcProcessStateKey, 
					 * gcAssigned, gcDuedate, gcSop, gcItemType
					*/
					dtMaster.Rows.Add(new object[]{row[3], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[10]});
				}//if
			}//foreach


			Grid grid = (Grid)FindControl("gMiscStatus");

			// For the grids that take bShowGrid, removal depends only on that flag. A shown grid
			// with no master rows stays on the page untouched.
			if (grid != null && !bShowGrid) 
			{
				GroupBox box = (GroupBox)FindControl("gbStatus");
				if (box != null) 
				{
					box.Controls.Remove(grid);
				}
			} 
			else if (dtMaster.Rows.Count > 0) 
			{
				if (bShowGrid) 
				{
					if (grid != null) 
					{
						SetGridTop(grid);
						grid.AddData(dtMaster);

						//color the fontcolor to red for the status
						for(int i =0; i<dtMaster.Rows.Count; i++)
						{
							// This is a substring test, so any status containing "Pending" is
							// coloured red.
							if (dtMaster.Rows[i].ItemArray[3].ToString().IndexOf("Pending") != -1)
							{
								grid.State.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusM", Color.Red);
							}
						}//for
								
					} 
					else 
					{

						GridState gridState = (GridState)GetControlValueContaining("gMiscStatus");
						if (gridState != null) 
						{
							gridState.AddData(dtMaster);
							gridState.Refresh(true);
						}
					}
				}
			}

			return result;
		}
		#endregion

		#region OpenCaseStatusGrid
		/// <summary>
		/// Loads the Open Cases Status grid.
		/// </summary>
		/// <param name="dtStatus"></param>
		/// <param name="bShowGrid"></param>
		/// <returns></returns>
		public Result LoadOpenCaseStatusGrid(DataTable dtStatus, bool bShowGrid)
		{
			Result result = Result.Success;

			DataTable dtChild = new DataTable();
			DataTable dtMaster = new DataTable();

			result += InitilizeDatatable(ref dtMaster, ref dtChild, "Open Case");


			foreach(DataRow row in dtStatus.Rows)
			{
				// Rows of this type with a column-5 value other than "0" become sub-grid rows.
				// Rows with exactly "0" become master rows. Child rows are shown only when at
				// least one master row exists, because the grid is loaded only when dtMaster has
				// rows.
				if(row[4].ToString() == "Open Case" && row[5].ToString() != "0")
				{
					/* gcStatus, gcTitle, gcItemDescription, gcItemStatus, gcType, gcKey, gcDPDesc, gcProcessStateKey
					* gcAssigned, gcDuedate, gcSop, gcItemType
					*/
					dtChild.Rows.Add(new object[]{row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], IsMinDate(row[9].ToString()), row[10]});
				}//if
				else if(row[4].ToString() == "Open Case")
				{
					dtMaster.Rows.Add(new object[]{row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[10]});
				}
			}//foreach


			Grid grid = (Grid)FindControl("gOpenCaseStatus");
			if (grid != null && !bShowGrid) 
			{
				GroupBox box = (GroupBox)FindControl("gbStatus");
				if (box != null) 
				{
					box.Controls.Remove(grid);
				}
			} 
			else if (dtMaster.Rows.Count > 0) 
			{
				// When the Grid control is not found in this request, the stored GridState is used
				// instead. If neither exists, nothing is loaded or coloured.
				if (bShowGrid) 
				{
					object gridObject = null;
					GridState state = null;

					if (grid != null) 
					{
						SetGridTop(grid);
						state = grid.State;
						gridObject = grid;
					}
								
					else 
					{
						state = (GridState)GetControlValueContaining("gOpenCaseStatus");
						gridObject = state;
					}

					if (gridObject != null) 
					{
						result += LoadOpenCaseSubGrids(gridObject, dtMaster, dtChild);
						for(int i =0; i<dtMaster.Rows.Count; i++)
						{					
							// Master status cells are red unless the status is exactly
							// "Successful". The comparison is case-sensitive.
							if (dtMaster.Rows[i].ItemArray[0].ToString() != "Successful")
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
									"gcStatusOC", Color.Red);
							}
							else
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusOC", Color.Black);
							}
						}//for

						state.Refresh(true);
					}
				}
			}

			return result;
		}




		/// <summary>
		/// Loads the child grid of the open case tab
		/// </summary>
		/// <param name="oGrid"></param>
		/// <param name="dtMaster"></param>
		/// <param name="dtChild"></param>
		/// <returns></returns>
		public Result LoadOpenCaseSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild) 
		{
			Result result = Result.Success;
			Grid grid = oGrid as Grid;

			if(dtMaster.Rows.Count > 0)
			{
				if (grid != null) 
				{
					grid.AddData(dtMaster);
					//Bind the sub-grid to the column crid card column
					if ( dtChild.Rows.Count > 0 ) 
					{
						GridSubColumnBind sub = new GridSubColumnBind();

						grid.Columns.Add(sub);
						// Child rows attach to master rows through the shared gcProcessStateKey
						// column. The hidden column of the same name below carries the value on
						// the child side.
						sub.PrimaryColumn = "gcProcessStateKeyOC"; // the master row data column
						grid.SubDataSource = dtChild;

						GridColumn indicatorColumn = new GridColumn("gcKeyOC", "Number", "gcKeyOC");
						indicatorColumn.DataType = DataType.Number;
						indicatorColumn.HideAlways = true;
						sub.Columns.Add(indicatorColumn);

						//Need to do this due to the styling of the grid
						GridColumn gc1 = new GridColumn("gcItemDescriptionOC", "Number", "gcItemDescriptionOC");
						gc1.Width = 500;
						gc1.ZoomColumn = "gcKeyOC";
						gc1.ZoomDelegate = "ZoomOpenCaseDelegate";
						gc1.Zoom = "Welririx.CDR.CodeEnforcement.CaseViewerApplet";
						sub.Columns.Add(gc1);

						GridColumn gc2 = new GridColumn("gcItemStatusOC", "Status", "gcItemStatusOC");
						gc2.Width = 400;
						sub.Columns.Add(gc2);
						
						GridColumn hiddenPSkey = new GridColumn("gcProcessStateKeyOC", "gcProcessStateKey", "gcProcessStateKeyOC");
						hiddenPSkey.HideAlways = true;
						sub.Columns.Add(hiddenPSkey);

						//add hidden styles
						sub.AddStyleColumn();
					}//if

					//Color the font to red for failed
					foreach(DataRow row in dtChild.Rows)
					{
						// Child rows are black only for exactly "Successful"; every other status,
						// including empty, is red.
						grid.SetRowForeground(row, (row["gcStatusOC"].ToString() == "Successful") ? Color.Black : Color.Red);
					}
				} 
				else 
				{
					// On the GridState path only the data and SubDataSource are replaced. No
					// sub-grid columns are defined here.
					GridState gridState = oGrid as GridState;
					if (gridState != null) 
					{
						gridState.AddData(dtMaster);
				
						gridState.SubDataSource = dtChild;
						gridState.Refresh(true);

						//Color the font to red for failed
						foreach(DataRow row in dtChild.Rows)
						{
							gridState.SetRowForeground(row, (row["gcStatusOC"].ToString() == "Successful") ? Color.Black : Color.Red);
						}
					}
				}
			}
			return result;
		}
		public Result ZoomOpenCaseDelegate()
		{
			Result result = Result.Success;

			int bldgAppKey = 1;
			// get the BldgApplication from the collection
			IBuildingApplication bldgApplication = (IBuildingApplication)CompList.GetByID(m_Bldg);

			if (bldgApplication != null) 
			{
				// The key is saved before Clear and restored before the reload, as in the other
				// zoom delegates.
				bldgAppKey = bldgApplication.BuildingApplicationKey;
				bldgApplication.Clear();
				bldgApplication.ProcessCollectionsRecursively = true;
				bldgApplication.BuildingApplicationKey = bldgAppKey;
				result = bldgApplication.LoadByKey();

				if (result.IsSuccess && !result.IsNoDataFound)
				{
					//Refresh the grid - make sure that this will be refreshed at the right location
					int currentMilestone = (int)GetStateValue(m_CurrentMilestone);

					if (currentMilestone == bldgApplication.ProcessState.ProcessStateKey)
					{
						// Only the open-case grid is reloaded. The other grids keep their
						// positions and data.
						result = LoadStatusGrid(ShowAllFlag, BuildingGridFlags.OpenCases);
					}
					else
					{
						result += SwapView("uccStatusGrids", (PagePath + "/BldgStatusGrids.ascx"));
						SetControlValue(GetDecoratedName("ebStatus"), bldgApplication.BuildingApplicationStatus.Code);
						SetControlValue(GetDecoratedName("ebProcessState"), bldgApplication.ProcessState.Code);
						SetControlValue(GetDecoratedName("hcComments"), bldgApplication.ProcessState.Comments);
					}
				}
			}
			return result;
		}
		#endregion

		#region ConditionStatusGrid
		/// <summary>
		/// Loads the Condition Status grid.
		/// </summary>
		/// <param name="dtStatus"></param>
		/// <param name="bShowGrid"></param>
		/// <returns></returns>
		public Result LoadConditionStatusGrid(DataTable dtStatus, bool bShowGrid)
		{
			Result result = Result.Success;

			DataTable dtChild = new DataTable();
			DataTable dtMaster = new DataTable();

			result += InitilizeDatatable(ref dtMaster, ref dtChild, "Condition");



			foreach(DataRow row in dtStatus.Rows)
			{
				if(row[4].ToString() == "Condition" && row[5].ToString() != "0")
				{
					/* gcStatus, gcTitle, gcItemDescription, gcItemStatus, gcType, gcKey, gcDPDesc, gcProcessStateKey, 
					 * gcAssigned, gcDuedate, gcSop, gcItemType
					*/
					dtChild.Rows.Add(new object[]{row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[10]});
				}//if
				else if(row[4].ToString() == "Condition")
				{
					dtMaster.Rows.Add(new object[]{row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[10]});
				}

			}//foreach

					
			Grid grid = (Grid)FindControl("gCondStatus");
			if (grid != null && !bShowGrid) 
			{
				GroupBox box = (GroupBox)FindControl("gbStatus");
				
				if (box != null) 
				{
					box.Controls.Remove(grid);
				}
			} 
			else if (dtMaster.Rows.Count > 0) 
			{
				if (bShowGrid) 
				{
					object gridObject = null;
					GridState state = null;

					if (grid != null) 
					{
						SetGridTop(grid);
						state = grid.State;
						gridObject = grid;
					}
								
					else 
					{
						state = (GridState)GetControlValueContaining("gCondStatus");
						gridObject = state;
					}

					if (gridObject != null) 
					{
						result += LoadConditionSubGrids(gridObject, dtMaster, dtChild);
						//color the fontcolor to red for the status
						for(int i =0; i<dtMaster.Rows.Count; i++)
						{					
							if (dtMaster.Rows[i].ItemArray[0].ToString() != "Successful")
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
									"gcStatusC", Color.Red);
							}
							else
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusC", Color.Black);
							}
						}//for
								
						state.Refresh(true);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Loads the child grid of the condition tab
		/// </summary>
		/// <param name="oGrid"></param>
		/// <param name="dtMaster"></param>
		/// <param name="dtChild"></param>
		/// <returns></returns>
		public Result LoadConditionSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild) 
		{
			Result result = Result.Success;
			Grid grid = oGrid as Grid;

			if(dtMaster.Rows.Count > 0)
			{
				if (grid != null) 
				{
					grid.AddData(dtMaster);

					//Bind the sub-grid to the column crid card column
					if ( dtChild.Rows.Count > 0 ) 
					{
						GridSubColumnBind sub = new GridSubColumnBind();

						grid.Columns.Add(sub);
						sub.PrimaryColumn = "gcProcessStateKeyC"; // the master row data column
						//hide the row
						sub.HideAlways = true;
						grid.SubDataSource = dtChild;

						GridColumn indicatorColumn = new GridColumn("gcKeyC", "Number", "gcKeyC");
						indicatorColumn.HideAlways = true;
						indicatorColumn.ZoomColumn = "gcKeyC";
						indicatorColumn.DataType = DataType.Number;
						sub.Columns.Add(indicatorColumn);

						//Need to do this due to the styling of the grid
						GridColumn gc1 = new GridColumn("gcTypeC", "Type", "gcTypeC");
						gc1.HideAlways = true;
						gc1.Width = m_GridSpacing;
						sub.Columns.Add(gc1);
						
						GridColumn gc2 = new GridColumn("gcItemDescriptionC", "Description", "gcItemDescriptionC");
						gc2.Width = 400;
						gc2.UseHTMLEditor = true;
						sub.Columns.Add(gc2);

						GridColumn hiddenStatus = new GridColumn("gcStatusC", "Status","gcStatusC");
						hiddenStatus.HideAlways = true;
						sub.Columns.Add(hiddenStatus);

						GridColumn gc3 = new GridColumn("gcItemStatusC", "Status","gcItemStatusC");
						gc3.Width = 400;
						sub.Columns.Add(gc3);
						
						GridColumn hiddenPSkey = new GridColumn("gcProcessStateKeyC", "gcProcessStateKeyFee", "gcProcessStateKeyC");
						hiddenPSkey.HideAlways = true;
						sub.Columns.Add(hiddenPSkey);

						//add hidden styles
						sub.AddStyleColumn();
					}//if

					//Color the font to red for failed
					foreach(DataRow row in dtChild.Rows)
					{
						grid.SetRowForeground(row, (row["gcStatusC"].ToString() == "Successful") ? Color.Black : Color.Red);
					}
				} 
				else 
				{
					GridState gridState = oGrid as GridState;
					if (gridState != null) 
					{
						gridState.AddData(dtMaster);
				
						gridState.SubDataSource = dtChild;
						gridState.Refresh(true);

						//Color the font to red for failed
						foreach(DataRow row in dtChild.Rows)
						{
							gridState.SetRowForeground(row, (row["gcStatusC"].ToString() == "Successful") ? Color.Black : Color.Red);
						}
					}
				}
			}
			return result;
		}

		#endregion

		#region ProfessionalLicense
		/// <summary>
		/// Loads the Required License Status grid.
		/// </summary>
		/// <param name="dtStatus"></param>
		/// <param name="bShowGrid"></param>
		/// <returns></returns>
		public Result LoadLicenseStatusGrid(DataTable dtStatus, bool bShowGrid)
		{
			Result result = Result.Success;

			DataTable dtChild = new DataTable();
			DataTable dtMaster = new DataTable();

			result += InitilizeDatatable(ref dtMaster, ref dtChild, "Required License");


			foreach(DataRow row in dtStatus.Rows)
			{
				if(row[4].ToString() == "Required License" && row[5].ToString() != "0")
				{
					/* gcStatus, gcTitle, gcItemDescription, gcItemStatus, gcType, gcKey, gcDPDesc, gcProcessStateKey, 
					 * gcAssigned, gcDuedate, gcSop, gcItemType
					*/
					dtChild.Rows.Add(new object[]{row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[10]});
				}//if
				else if(row[4].ToString() == "Required License")
				{
					dtMaster.Rows.Add(new object[]{row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[10]});
				}
			}//foreach
			
			Grid grid = (Grid)FindControl("gLicenseStatus");
			if (grid != null && !bShowGrid) 
			{
				GroupBox box = (GroupBox)FindControl("gbStatus");
				if (box != null) 
				{
					box.Controls.Remove(grid);
				}
			} 
			else if (dtMaster.Rows.Count > 0) 
			{
				if (bShowGrid) 
				{
					object gridObject = null;
					GridState state = null;

					if (grid != null) 
					{
						SetGridTop(grid);
						state = grid.State;
						gridObject = grid;
					}
								
					else 
					{
						state = (GridState)GetControlValueContaining("gLicenseStatus");
						gridObject = state;
					}

					if (gridObject != null) 
					{
						result += LoadLicenseSubGrids(gridObject, dtMaster, dtChild);
						//color the fontcolor to red for the status
						for(int i =0; i<dtMaster.Rows.Count; i++)
						{					
							if (dtMaster.Rows[i].ItemArray[0].ToString() != "Successful")
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
									"gcStatusPF", Color.Red);
							}
							else
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusPF", Color.Black);
							}
						}//for
								
						state.Refresh(true);
					}
				}
			}

			return result;
		}

		public Result LoadLicenseSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild) 
		{
			Result result = Result.Success;
			Grid grid = oGrid as Grid;

			if(dtMaster.Rows.Count > 0)
			{
				if (grid != null) 
				{
					grid.AddData(dtMaster);

					//Bind the sub-grid to the column crid card column
					if ( dtChild.Rows.Count > 0 ) 
					{
						GridSubColumnBind sub = new GridSubColumnBind();

						grid.Columns.Add(sub);
						sub.PrimaryColumn = "gcProcessStateKeyPF"; // the master row data column
						//hide the row
						sub.HideAlways = true;
						grid.SubDataSource = dtChild;

						GridColumn indicatorColumn = new GridColumn("gcKeyPF", "Number", "gcKeyPF");
						indicatorColumn.HideAlways = true;
						indicatorColumn.ZoomColumn = "gcKeyPF";
						indicatorColumn.DataType = DataType.Number;
						sub.Columns.Add(indicatorColumn);

						//Need to do this due to the styling of the grid
						GridColumn gc1 = new GridColumn("gcItemDescriptionPF", "Required License","gcItemDescriptionPF");
						gc1.Width = 700;
						// This assignment overrides the 700 set just above, so the column ends up
						// 400px wide.
						gc1.Width = Unit.Parse("400px");
						sub.Columns.Add(gc1);
						
						GridColumn gc2 = new GridColumn("gcItemStatusPF", "Status","gcItemStatusPF");
						gc2.Width = 400;
						sub.Columns.Add(gc2);
						
						GridColumn hiddenPSkey = new GridColumn("gcProcessStateKeyPF", "gcProcessStateKey", "gcProcessStateKeyPF");
						hiddenPSkey.HideAlways = true;
						sub.Columns.Add(hiddenPSkey);

						//add hidden styles
						sub.AddStyleColumn();
					}//if

					//Color the font to red for failed
					foreach(DataRow row in dtChild.Rows)
					{
						grid.SetRowForeground(row, (row["gcStatusPF"].ToString() == "Successful") ? Color.Black : Color.Red);
					}
				} 
				else 
				{
					GridState gridState = oGrid as GridState;
					if (gridState != null) 
					{
						gridState.AddData(dtMaster);
				
						gridState.SubDataSource = dtChild;
						gridState.Refresh(true);

						//Color the font to red for failed
						foreach(DataRow row in dtChild.Rows)
						{
							gridState.SetRowForeground(row, (row["gcStatusPF"].ToString() == "Successful") ? Color.Black : Color.Red);
						}
					}
				}
			}
			return result;
		}
		#endregion

		#region FeeStatusGrid
		/// <summary>
		/// Loads the Fee Status grid.
		/// </summary>
		/// <param name="dtStatus"></param>
		/// <param name="bShowGrid"></param>
		/// <returns></returns>
		public Result LoadFeeStatusGrid(DataTable dtStatus, bool bShowGrid)
		{
			Result result = Result.Success;

			DataTable dtChild = new DataTable();
			DataTable dtMaster = new DataTable();

			result += InitilizeDatatable(ref dtMaster, ref dtChild, "Fee");


			foreach(DataRow row in dtStatus.Rows)
			{
				if(row[4].ToString() == "Fee" && row[5].ToString() != "0")
				{
					/* gcStatus, gcTitle, gcItemDescription, gcItemStatus, gcType, gcKey, gcDPDesc, gcProcessStateKey, 
					 * gcAssigned, gcDuedate, gcSop, gcItemType
					*/
					dtChild.Rows.Add(new object[]{row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[10]});
				}//if
				else if(row[4].ToString() == "Fee")
				{
					dtMaster.Rows.Add(new object[]{row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[10]});
				}
			}//foreach





			Grid grid = (Grid)FindControl("gFeeStatus");
			if (grid != null && !bShowGrid) 
			{
				GroupBox box = (GroupBox)FindControl("gbStatus");
				if (box != null) 
				{
					box.Controls.Remove(grid);
				}
			} 
			else if (dtMaster.Rows.Count > 0) 
			{
				if (bShowGrid) 
				{
					object gridObject = null;
					GridState state = null;

					if (grid != null) 
					{
						SetGridTop(grid);
						state = grid.State;
						gridObject = grid;
					}
								
					else 
					{
						state = (GridState)GetControlValueContaining("gFeeStatus");
						gridObject = state;
					}

					if (gridObject != null) 
					{
						result += LoadFeeSubGrids(gridObject, dtMaster, dtChild);
						//color the fontcolor to red for the status
						for(int i =0; i<dtMaster.Rows.Count; i++)
						{					
							if (dtMaster.Rows[i].ItemArray[0].ToString() != "Successful")
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
									"gcStatusFee", Color.Red);
							}
							else
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusFee", Color.Black);
							}
						}//for
								
						state.Refresh(true);
					}//if
				}
			}

			return result;
		}

		/// <summary>
		/// Loads the child grid of the fee tab
		/// </summary>
		/// <param name="oGrid"></param>
		/// <param name="dtMaster"></param>
		/// <param name="dtChild"></param>
		/// <returns></returns>
		public Result LoadFeeSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild) 
		{
			Result result = Result.Success;
			Grid grid = oGrid as Grid;

			if(dtMaster.Rows.Count > 0)
			{
				if (grid != null) 
				{
					grid.AddData(dtMaster);

					//Bind the sub-grid to the column crid card column
					if ( dtChild.Rows.Count > 0 ) 
					{
						GridSubColumnBind sub = new GridSubColumnBind();

						grid.Columns.Add(sub);
						sub.PrimaryColumn = "gcProcessStateKeyFee"; // the master row data column
						//hide the row
						sub.HideAlways = true;
						grid.SubDataSource = dtChild;

						GridColumn indicatorColumn = new GridColumn("gcKeyFee", "Number", "gcKeyFee");
						indicatorColumn.HideAlways = true;
						indicatorColumn.ZoomColumn = "gcKeyFee";
						indicatorColumn.DataType = DataType.Number;
						sub.Columns.Add(indicatorColumn);

						//Need to do this due to the styling of the grid
						GridColumn gc1 = new GridColumn("gcItemDescriptionFee", "Description", "gcItemDescriptionFee");
						gc1.Width = 700;
						gc1.Width = Unit.Parse("400px");
						sub.Columns.Add(gc1);
						
						GridColumn gc2 = new GridColumn("gcItemStatusFee", "Status","gcItemStatusFee");
						gc2.Width = 400;
						sub.Columns.Add(gc2);
						
						GridColumn hiddenPSkey = new GridColumn("gcProcessStateKeyFee", "gcProcessStateKeyFee", "gcProcessStateKeyFee");
						hiddenPSkey.HideAlways = true;
						sub.Columns.Add(hiddenPSkey);

						//add hidden styles
						sub.AddStyleColumn();
					}//if

					//Color the font to red for failed
					foreach(DataRow row in dtChild.Rows)
					{
						//Passed and Successful fee statuses are shown in black, all others in red
						grid.SetRowForeground(row, (row["gcStatusFee"].ToString() == "Successful" ||
							row["gcStatusFee"].ToString() == "Passed"
							) ? Color.Black : Color.Red);
					}
				} 
				else 
				{
					GridState gridState = oGrid as GridState;
					if (gridState != null) 
					{
						gridState.AddData(dtMaster);
				
						gridState.SubDataSource = dtChild;
						gridState.Refresh(true);

						//Color the font to red for failed
						foreach(DataRow row in dtChild.Rows)
						{
							//Passed and Successful fee statuses are shown in black, all others in red
							gridState.SetRowForeground(row, (row["gcStatusFee"].ToString() == "Successful" ||
								row["gcStatusFee"].ToString() == "Passed"
								) ? Color.Black : Color.Red);
						}
					}
				}
			}
			return result;
		}
		#endregion

		#region ReviewStatusGrid
		/// <summary>
		/// Loads the Review Status grid.
		/// </summary>
		/// <param name="dtStatus"></param>
		/// <param name="bShowGrid"></param>
		/// <returns></returns>
		public Result LoadReviewStatusGrid(DataTable dtStatus, bool bShowGrid)
		{
			Result result = Result.Success;

			DataTable dtChild = new DataTable();
			DataTable dtMaster = new DataTable();

			result += InitilizeDatatable(ref dtMaster, ref dtChild, "Review");


			foreach(DataRow row in dtStatus.Rows)
			{
				// Review and inspection rows read up to column 13 of the status table, so the
				// source must supply at least 14 columns here. Their master rows take 12 values,
				// one more than other types, to keep the sub-type.
				if(row[4].ToString() == "Review" && row[5].ToString() != "0")
				{
					/* gcStatus, gcTitle, gcItemDescription, gcItemStatus, gcType, gcKey, gcDPDesc, gcProcessStateKey, 
					 * gcAssigned, gcDuedate, gcSop, gcItemType
					*/
					dtChild.Rows.Add(new object[]{row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], IsMinDate(row[9].ToString()), row[10], row[11], row[12], row[13]});
				}//if
				else if(row[4].ToString() == "Review")
				{
					//For review the item subType is needed so the zoom delegate will be available
					dtMaster.Rows.Add(new object[]{row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[10], row[11]});
				}
			}//foreach


			Grid grid = (Grid)FindControl("grevStatus");
			if (grid != null && !bShowGrid) 
			{
				GroupBox box = (GroupBox)FindControl("gbStatus");
				if (box != null) 
				{
					box.Controls.Remove(grid);
				}
			} 
			else if (dtMaster.Rows.Count > 0) 
			{
				if (bShowGrid) 
				{
					object gridObject = null;
					GridState state = null;

					if (grid != null) 
					{
						SetGridTop(grid);
						state = grid.State;
						gridObject = grid;
					}
								
					else 
					{
						state = (GridState)GetControlValueContaining("grevStatus");
						gridObject = state;
					}

					if (gridObject != null) 
					{
						result += LoadReviewSubGrids(gridObject, dtMaster, dtChild);
						//color the fontcolor to red for the status
						for(int i =0; i<dtMaster.Rows.Count; i++)
						{					
							if (dtMaster.Rows[i].ItemArray[0].ToString() != "Successful")
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
									"gcStatusR", Color.Red);
							}
							else
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusR", Color.Black);
							}
						}//for
								
						state.Refresh(true);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Loads the child grid of the review tab
		/// </summary>
		/// <param name="oGrid"></param>
		/// <param name="dtMaster"></param>
		/// <param name="dtChild"></param>
		/// <returns></returns>
		public Result LoadReviewSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild) 
		{
			Result result = Result.Success;
			Grid grid = oGrid as Grid;

			if(dtMaster.Rows.Count > 0)
			{
				if (grid != null) 
				{
					grid.AddData(dtMaster);
					// The whole review grid defaults to red text. Only the child rows below get an
					// explicit black or red.
					grid.ForeColor = Color.Red;

					//Bind the sub-grid to the column card card column
					if ( dtChild.Rows.Count > 0 ) 
					{
						GridSubColumnBind sub = new GridSubColumnBind();

						grid.Columns.Add(sub);
						sub.PrimaryColumn = "gcProcessStateKeyR"; // the master row data column
						grid.SubDataSource = dtChild;

						GridColumn indicatorColumn = new GridColumn("gcKeyR", "Number", "gcKeyR");
						indicatorColumn.ZoomColumn = "gcKeyR";
						indicatorColumn.ZoomDelegate = "ZoomReviewDelegate";
						indicatorColumn.Zoom = "Welririx.CDR.Building.BldgReviewViewerApplet";
						indicatorColumn.DataType = DataType.Number;
						sub.Columns.Add(indicatorColumn);

						//Need to do this due to the styling of the grid
						GridColumn gc1 = new GridColumn("gcItemTypeR", "Type", "gcItemTypeR");
						gc1.Width = m_GridSpacing;
						sub.Columns.Add(gc1);

						GridColumn gc2 = new GridColumn("gcSeriesNumR", "#", "gcSeriesNumR");
						gc2.Width = 30;
						sub.Columns.Add(gc2);

						GridColumn gc3 = new GridColumn("gcItemDescriptionR", "Description", "gcItemDescriptionR");
						gc3.Width = 200;
						gc3.UseHTMLEditor = true;
						sub.Columns.Add(gc3);

						GridColumn gc4 = new GridColumn("gcAssignedToR", "Assigned To","gcAssignedToR");
						gc4.Width = m_GridSpacing;
						sub.Columns.Add(gc4);

						GridColumn gc5 = new GridColumn("gcDueDateR", "Due Date","gcDueDateR");
						sub.Columns.Add(gc5);

						GridColumn gc6 = new GridColumn("gcItemStatusR", "Status", "gcItemStatusR");
						gc6.Width = m_GridSpacing;
						sub.Columns.Add(gc6);
						
						GridColumn hiddenPSkey = new GridColumn("gcProcessStateKeyR", "gcProcessStateKeyR", "gcProcessStateKeyR");
						hiddenPSkey.HideAlways = true;
						sub.Columns.Add(hiddenPSkey);

						//add hidden styles
						sub.AddStyleColumn();
					}//if

					//Color the font to red for failed
					foreach(DataRow row in dtChild.Rows)
					{
						//Passed and Successful review statuses are shown in black, all others in red
						grid.SetRowForeground(row, (row["gcStatusR"].ToString() == "Successful" ||
							row["gcStatusR"].ToString() == "Passed"
							) ? Color.Black : Color.Red);
					}
				} 
				else 
				{
					GridState gridState = oGrid as GridState;
					if (gridState != null) 
					{
						gridState.AddData(dtMaster);
				
						gridState.SubDataSource = dtChild;
						gridState.Refresh(true);

						//Color the font to red for failed
						foreach(DataRow row in dtChild.Rows)
						{
							//Passed and Successful review statuses are shown in black, all others in red
							gridState.SetRowForeground(row, (row["gcStatusR"].ToString() == "Successful" ||
								 row["gcStatusR"].ToString() == "Passed"
								) ? Color.Black : Color.Red);
						}
					}
				}
			}
			return result;
		}



		/// <summary>
		/// Zoom delegate for the Review view from the status grid
		/// </summary>
		/// <returns></returns>
		public Result ZoomReviewDelegate()
		{
			Result result = Result.Success;

			int bldgAppKey = 1;
			// get the BldgApplication from the collection
			IBuildingApplication bldgApplication = (IBuildingApplication)CompList.GetByID(m_Bldg);

			if (bldgApplication != null) 
			{
				bldgAppKey = bldgApplication.BuildingApplicationKey;
				bldgApplication.Clear();
				bldgApplication.ProcessCollectionsRecursively = true;
				bldgApplication.BuildingApplicationKey = bldgAppKey;
				result = bldgApplication.LoadByKey();

				if (result.IsSuccess && !result.IsNoDataFound)
				{
					//Refresh the grid - make sure that this will be refreshed at the right location
					int currentMilestone = (int)GetStateValue(m_CurrentMilestone);

					if (currentMilestone == bldgApplication.ProcessState.ProcessStateKey)
					{
						// Only the review grid is reloaded.
						result = LoadStatusGrid(ShowAllFlag, BuildingGridFlags.Reviews);
					}
					else
					{
						result += SwapView("uccStatusGrids", (PagePath + "/BldgStatusGrids.ascx"));
						SetControlValue(GetDecoratedName("ebStatus"), bldgApplication.BuildingApplicationStatus.Code);
						SetControlValue(GetDecoratedName("ebProcessState"), bldgApplication.ProcessState.Code);
						SetControlValue(GetDecoratedName("hcComments"), bldgApplication.ProcessState.Comments);
					}
				}
			}

			return result;
		}
		#endregion

		#region InspectionStatusGrid
		/// <summary>
		/// Loads the Inspection Status grid.
		/// </summary>
		/// <param name="dtStatus"></param>
		/// <param name="bShowGrid"></param>
		/// <returns></returns>
		public Result LoadInspectionStatusGrid(DataTable dtStatus, bool bShowGrid)
		{
			Result result = Result.Success;

			DataTable dtChild = new DataTable();
			DataTable dtMaster = new DataTable();

			result += InitilizeDatatable(ref dtMaster, ref dtChild, "Inspection");
			foreach(DataRow row in dtStatus.Rows)
			{
				//Doing child grids for subtypes, and pass and fail records for all types
				if(row[4].ToString() == "Inspection" && row[5].ToString() != "0")
				{
					/* gcStatus, gcTitle, gcItemDescription, gcItemStatus, gcType, gcKey, gcDPDesc, gcProcessStateKey, 
					 * gcAssigned, gcDuedate, gcSop, gcItemType
					*/
					dtChild.Rows.Add(new object[]{row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], IsMinDate(row[9].ToString()), row[10], row[11], row[12], row[13]});
				}//if
				else if(row[4].ToString() == "Inspection")
				{
					//For Inspection the item subType is needed so the zoom delegate will be available
					dtMaster.Rows.Add(new object[]{row[0], row[1], row[2], row[3], row[4], row[5], row[6], row[7], row[8], row[9], row[10], row[11]});
				}
			}//foreach

			UserControlContainer container = (UserControlContainer)FindControl("uccStatusGrids");
		
			Grid grid = (Grid)FindControl("gInspStatus");
			if (grid != null && !bShowGrid) 
			{
				GroupBox box = (GroupBox)FindControl("gbStatus");
				if (box != null) 
				{
					box.Controls.Remove(grid);
				}
			} 
			else if (dtMaster.Rows.Count > 0) 
			{
				if (bShowGrid) 
				{
					object gridObject = null;
					GridState state = null;

					if (grid != null) 
					{
						SetGridTop(grid);
						state = grid.State;
						gridObject = grid;					
					}
								
					else 
					{
						state = (GridState)GetControlValueContaining("gInspStatus");
						gridObject = state;
					}

					if (gridObject != null) 
					{
						result += LoadInspectionsSubGrids(gridObject, dtMaster, dtChild);
						//color the fontcolor to red for the status
						for(int i =0; i<dtMaster.Rows.Count; i++)
						{					
							if (dtMaster.Rows[i].ItemArray[0].ToString() != "Successful")
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(),
									"gcStatusI", Color.Red);
							}
							else
							{
								state.SetCellForeground(dtMaster.Rows[i].ItemArray[7].ToString(), "gcStatusI", Color.Black);
							}
						}//for
								
						state.Refresh(true);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Loads the child grid of the Inspection tab
		/// </summary>
		/// <param name="oGrid"></param>
		/// <param name="dtMaster"></param>
		/// <param name="dtChild"></param>
		/// <returns></returns>
		public Result LoadInspectionsSubGrids(object oGrid, DataTable dtMaster, DataTable dtChild) 
		{
			Result result = Result.Success;
			Grid grid = oGrid as Grid;

			if(dtMaster.Rows.Count > 0)
			{
				if (grid != null) 
				{
					grid.AddData(dtMaster);

					//Bind the sub-grid to the column Inspection card column
					if ( dtChild.Rows.Count > 0 ) 
					{
						GridSubColumnBind sub = new GridSubColumnBind();

						grid.Columns.Add(sub);
						sub.PrimaryColumn = "gcProcessStateKeyI"; // the master row data column
						grid.SubDataSource = dtChild;

						GridColumn indicatorColumn = new GridColumn("gcKeyI", "Number", "gcKeyI");
						indicatorColumn.ZoomColumn = "gcKeyI";
						indicatorColumn.ZoomDelegate = "ZoomInspectionDelegate";
						indicatorColumn.Zoom = "Welririx.CDR.Building.BldgInspectionViewerApplet";
						indicatorColumn.DataType = DataType.Number;
						sub.Columns.Add(indicatorColumn);

						//Need to do this due to the styling of the grid
						GridColumn gc1 = new GridColumn("gcItemTypeI", "Type", "gcItemTypeI");
						gc1.Width = m_GridSpacing;
						sub.Columns.Add(gc1);
						
						GridColumn gc2 = new GridColumn("gcSeriesNumI", "#", "gcSeriesNumI");
						gc2.Width = 30;
						sub.Columns.Add(gc2);

						GridColumn gc3 = new GridColumn("gcItemDescriptionI", "Description", "gcItemDescriptionI");
						gc3.Width = 200;
						gc3.UseHTMLEditor = true;
						sub.Columns.Add(gc3);
						
						GridColumn gc4 = new GridColumn("gcAssignedToI", "Assigned To","gcAssignedToI");
						gc4.Width = m_GridSpacing;
						sub.Columns.Add(gc4);

						GridColumn gc5 = new GridColumn("gcDueDateI", "Scheduled","gcDueDateI");
						sub.Columns.Add(gc5);

						// Only the inspection child table carries this partial flag, in the last
						// of its 14 columns.
						GridColumn gc6 = new GridColumn("gcIsPartialI", "Partial","gcIsPartialI");
						gc6.Width = 50;
						sub.Columns.Add(gc6);

						GridColumn gc7 = new GridColumn("gcItemStatusI", "Status", "gcItemStatusI");
						gc7.Width = m_GridSpacing;
						sub.Columns.Add(gc7);
						
						GridColumn hiddenPSkey = new GridColumn("gcProcessStateKeyI", "gcProcessStateKeyI", "gcProcessStateKeyI");
						hiddenPSkey.HideAlways = true;
						sub.Columns.Add(hiddenPSkey);

						//add hidden styles
						sub.AddStyleColumn();
					}//if

					//Color the font to red for failed
					foreach(DataRow row in dtChild.Rows)
					{
						//Passed and Successful inspection statuses are shown in black, all others in red
						grid.SetRowForeground(row, (row["gcStatusI"].ToString() == "Successful" ||
							row["gcStatusI"].ToString() == "Passed"
							) ? Color.Black : Color.Red);
					}
				} 
				else 
				{
					GridState gridState = oGrid as GridState;
					if (gridState != null) 
					{
						gridState.AddData(dtMaster);
				
						gridState.SubDataSource = dtChild;
						gridState.Refresh(true);

						//Color the font to red for failed
						foreach(DataRow row in dtChild.Rows)
						{
							//Passed and Successful inspection statuses are shown in black, all others in red
							gridState.SetRowForeground(row, (row["gcStatusI"].ToString() == "Successful" ||
								row["gcStatusI"].ToString() == "Passed"
								) ? Color.Black : Color.Red);
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Zoom delegate for the inspection view from the status grid
		/// </summary>
		/// <returns></returns>
		public Result ZoomInspectionDelegate()
		{
			Result result = Result.Success;

			int bldgAppKey = 1;
			// get the BldgApplication from the collection
			IBuildingApplication bldgApplication = (IBuildingApplication)CompList.GetByID(m_Bldg);

			if (bldgApplication != null) 
			{
				bldgAppKey = bldgApplication.BuildingApplicationKey;
				bldgApplication.Clear();
				bldgApplication.ProcessCollectionsRecursively = true;
				bldgApplication.BuildingApplicationKey = bldgAppKey;
				result = bldgApplication.LoadByKey();

				if (result.IsSuccess && !result.IsNoDataFound)
				{
					//Refresh the grid - make sure that this will be refreshed at the right location
					int currentMilestone = (int)GetStateValue(m_CurrentMilestone);

					if (currentMilestone == bldgApplication.ProcessState.ProcessStateKey)
					{
						// Only the inspection grid is reloaded.
						result = LoadStatusGrid(ShowAllFlag, BuildingGridFlags.Inspections);
					}
					else
					{
						result += SwapView("uccStatusGrids", (PagePath + "/BldgStatusGrids.ascx"));
						SetControlValue(GetDecoratedName("ebStatus"), bldgApplication.BuildingApplicationStatus.Code);
						SetControlValue(GetDecoratedName("ebProcessState"), bldgApplication.ProcessState.Code);
						SetControlValue(GetDecoratedName("hcComments"), bldgApplication.ProcessState.Comments);
					}
				}
			}

			return result;
		}
		#endregion

		#region General
		/// <summary> 
		/// The status grid has a checkbox that refreshes the status grid when the checkbox
		/// click event has fired
		/// </summary>
		public Result OnShowAllChecked ()
		{
			Result result = Result.Success;

			// The flag is saved before the view swap so the rebuilt grids use the new checkbox
			// value.
			ShowAllFlag = (bool)GetControlValue("cbShowAll");
			result += SwapView("uccStatusGrids", (PagePath + "/BldgStatusGrids.ascx"));

			return result;
		}

		/// <summary>
		/// Determine which grids will be shown
		/// </summary>
		/// <param name="oBldg"></param>
		/// <returns></returns>
		private Result ShowGrids(IBuildingApplication oBldg)
		{
			Result result = Result.Success;

			ShowBuildingGrid showGrid = new ShowBuildingGrid ();
			// RequiredFields and PlanningConditions are never set true here. Their loaders take no
			// show flag, so those two grids appear whenever they have rows.
			showGrid.Conditions = false;
			showGrid.Fees = false;
			showGrid.Inspections = false;
			showGrid.Miscellaneous = false;
			showGrid.OpenCases = false;
			showGrid.PlanningConditions = false;
			showGrid.ProfesionalLicenses = false;
			showGrid.RequiredFields = false;
			showGrid.Reviews = false;

			// With no valid current milestone, only the miscellaneous grid is enabled, and no
			// status checks are loaded.
			if (!oBldg.IsCurrentMilestoneValid()) 
			{   // if there is no current milestone display only the miscellaneous tab
				showGrid.Miscellaneous = true;
			} 
			else 
			{
				IProcessStateStatusCheckCollection processStateStatusCheckCol;
				processStateStatusCheckCol = (IProcessStateStatusCheckCollection)ServerApplication.NewComponent(
					"Welririx.CDR.Building.ProcessStateStatusCheckCollection", null, this.CurrentUser);
			
				if (processStateStatusCheckCol != null) 
				{
					processStateStatusCheckCol.ProcessState = oBldg.ProcessState.ProcessStateKey;
					result = processStateStatusCheckCol.Load();

					//Do not continue if there is an error!
					if (result.IsSuccess && result != Result.NoDataFound) 
					{
						foreach (IProcessStateStatusCheck psSC in processStateStatusCheckCol) 
						{
							// Only effective checks enable a grid. Several checks of the same type
							// just set the same flag again.
							if (psSC.IsEffective) 
							{
								if ((BuildingCheckType)psSC.CheckType == BuildingCheckType.OpenCases)
								{
									showGrid.OpenCases = true;
								}

								// Both ConditionA and ConditionC checks turn on the single
								// conditions grid.
								if ((BuildingCheckType)psSC.CheckType == BuildingCheckType.ConditionA ||
									(BuildingCheckType)psSC.CheckType == BuildingCheckType.ConditionC)
								{
									showGrid.Conditions = true;
								}
							
								if ((BuildingCheckType)psSC.CheckType == BuildingCheckType.FeeA)
								{
									showGrid.Fees = true;
								}
							
								if ((BuildingCheckType)psSC.CheckType == BuildingCheckType.Inspection)
								{
									showGrid.Inspections = true;
								}
								
								if ((BuildingCheckType)psSC.CheckType == BuildingCheckType.Review)
								{
									showGrid.Reviews = true;
								}

								if ((BuildingCheckType)psSC.CheckType == BuildingCheckType.ProfLicense)
								{
									showGrid.ProfesionalLicenses = true;
								}

								if ((BuildingCheckType)psSC.CheckType == BuildingCheckType.Miscellaneous)
								{
									showGrid.Miscellaneous = true;
								}
							}//psCheck.IsEffective
						}//foreach
					}//if
				}//if
			}
			// The struct is saved even when the check load fails or finds nothing. In that case
			// every grid flag stays false.
			SaveStateValue(m_ShowGrid, showGrid);

			return result;
		}

		public enum CustomResultCodes
		{
			GridStateIsNull = 0,
			ComponentFromCompListIsNull = 1
		}

		#region Getting status from Status Collection

		/// <summary>
		/// Keeps statusCodes distinct with a linear, case-sensitive scan. The list must hold only
		/// strings, or the cast throws.
		/// </summary>
		private void CheckBeforeAdd(ArrayList statusCodes, string newCode)
		{
			bool isNew = true;

			foreach (object code in statusCodes)
			{
				if ((string)code == newCode)
				{
					isNew = false;
				}
			}

			if (isNew)
			{
				statusCodes.Add(newCode);
			}
		}
		
		/// <summary>
		/// Returns an empty list unless the user has the Code Enforcement license, the status-code
		/// component was created, and the process state key is above 1. Duplicate case statuses
		/// across checks are added once.
		/// </summary>
		protected ArrayList GetStatusCheckStatusCodes(IBuildingApplication objAppl)
		{
			Result result = Result.Success;
			// sc, just as in ceAppHeaderApplet
			ArrayList statusCodes = new ArrayList();

			if (CurrentUser.HasLicense("CDR Code Enforcement"))
			{
				IStatusCodeCollection psc = (IStatusCodeCollection)NewComponent("Welririx.CDR.CodeEnforcement.StatusCodeCollection", CurrentUser);
				if (psc != null)
				{
					if (objAppl.ProcessState.ProcessStateKey > 1)
					{
						/* The code below fetches distinct status codes based on the logic in ceAppHeaderApplet
						 * 1. For the ProcessState check all ProcessStateStatusChecks 
						 * 2. Check .Case Status Check 
						 */

						foreach (IProcessStateStatusCheck processStateStatusCheck in objAppl.ProcessState.ProcessStateStatusChecks)
						{
							foreach (IProcessStateCaseStatusCheck psCaseStatus in processStateStatusCheck.ProcessStateCaseStatusChecks)
							{
								CheckBeforeAdd(statusCodes, psCaseStatus.CaseInfoStatus);
							}
						}
					}
				}

				return statusCodes;
			}
			return statusCodes;
		}

		#endregion

		/// <summary>
		/// Refresh the status grid - Creates a list of all of the status check grids that are selected based
		/// on the Current Milestone. 
		/// </summary>
		/// <param name="bShowAll">Show status of all grids</param>
		/// <returns></returns>
		private Result LoadStatusGrid(bool bShowAll, BuildingGridFlags flags)
		{
			Result result = Result.Success;

			IBuildingApplication Bldg = (IBuildingApplication)CompList.GetByID(m_Bldg);

			if (Bldg != null) 
			{
				DataTable dtChild = new DataTable();

				// dtChild is filled through the ref argument. A null or empty result loads no grid
				// and leaves the previous grid contents as they were.
				Bldg.CheckApplicationStatus(bShowAll, ref dtChild, GetStatusCheckStatusCodes(Bldg));

				// Returns success when there are no status rows.
				if (dtChild != null && dtChild.Rows.Count > 0) 
				{
					result = LoadGridWithStyle(dtChild, bShowAll, flags);
				}
			}

			return result;
		}
		/// <summary>
		/// Decorate the Status grid - this handles the background color of the title and also the
		/// font color of the pass/fail records.
		/// if (bColorTitleBackGround = true) - show the color of the grid that has a horizontal click box
		/// else color the status grids without the horizontal click box
		/// </summary>
		/// <param name="dtChild"></param>
		/// <param name="strStatusType"></param>
		/// <returns></returns>
		private Result LoadGridWithStyle(DataTable dtStatus, bool bColorTitleBackGround, BuildingGridFlags flags)
		{
			Result result = Result.Success;
			// The unboxing cast needs the value that ShowGrids saved under m_ShowGrid, so
			// ShowGrids has to run before any load reaches this method.
			ShowBuildingGrid showGrid = (ShowBuildingGrid)GetStateValue(m_ShowGrid);

			// The call order here sets the on-screen order. It runs inspections, reviews, fees,
			// conditions, open cases, licenses, required fields, planning conditions, then
			// miscellaneous. If only inspections and fees are shown, they sit at 0 and 100.
			if (flags == BuildingGridFlags.Inspections || flags == BuildingGridFlags.All) 
			{
				// Each loader's result replaces the previous one, so the value returned is that of
				// the last loader run.
				result = LoadInspectionStatusGrid(dtStatus, showGrid.Inspections);
			}
			if (flags == BuildingGridFlags.Reviews || flags == BuildingGridFlags.All)
			{
				result = LoadReviewStatusGrid(dtStatus, showGrid.Reviews);
			}

			if (flags == BuildingGridFlags.Fees || flags == BuildingGridFlags.All)
			{
				result = LoadFeeStatusGrid(dtStatus, showGrid.Fees);
			}

			if (flags == BuildingGridFlags.Conditions || flags == BuildingGridFlags.All)
			{
				result = LoadConditionStatusGrid(dtStatus, showGrid.Conditions);
			}


			// Without the Code Enforcement license the open-case grid is removed from the group
			// box, whatever flags or showGrid.OpenCases say.
			if (CurrentUser.HasLicense("CDR Code Enforcement"))
			{
				if (flags == BuildingGridFlags.OpenCases || flags == BuildingGridFlags.All)
				{
					result = LoadOpenCaseStatusGrid(dtStatus, showGrid.OpenCases);
				}
			}
			else
			{
				Grid gridOpenCaseStatus = (Grid)FindControl("gOpenCaseStatus");
				if (gridOpenCaseStatus != null) 
				{
					GroupBox box = (GroupBox)FindControl("gbStatus");
					if (box != null) 
					{
						box.Controls.Remove(gridOpenCaseStatus);
					}
				}
			}


			if (flags == BuildingGridFlags.ProfessionalLicenses || flags == BuildingGridFlags.All)
			{
				result = LoadLicenseStatusGrid(dtStatus, showGrid.ProfesionalLicenses);
			}
			
			if (flags == BuildingGridFlags.RequiredFields || flags == BuildingGridFlags.All)
			{
				result = LoadRequiredFieldsStatusGrid(dtStatus);
			}

			if (flags == BuildingGridFlags.PlanningConditions || flags == BuildingGridFlags.All)
			{
				result = LoadPlanningConditionStatusGrid(dtStatus);
			}
			
			if (flags == BuildingGridFlags.Miscellaneous || flags == BuildingGridFlags.All)
			{
				result = LoadMiscellaneousStatusGrid(dtStatus, showGrid.Miscellaneous);

			}

			return result;
		}


		public Result DecorateGrid(DataTable dtChild)
		{
			Result result = Result.Success;

			//Only display the background color of the review section
			//because the review section contains the horizontal color bar
			bool bDisplayColorBackground = true;

			Grid gridReview = (Grid)FindControl("grevStatus");

			int autoKeyCounter = 0;
			if (gridReview != null)
			{
				string site;

				foreach(DataRow row in dtChild.Rows)
				{
					site = "";
					// The row key is "_AUTOKEY_" plus the row's position in dtChild, for example
					// "_AUTOKEY_2" for the third row. This relies on the grid keying its rows in
					// the same order. The key is never empty, so the test below always passes.
					site = "_AUTOKEY_" + autoKeyCounter.ToString();

					if (site != null && site.Length > 0)
					{
						//Only decorate the Review portion of the grid to have a horizontal colorbar as a background
						if (row[1].ToString() == "Y")
						{ 
							// Rows flagged "Y" in column 1 get the background colour and row
							// style. Other rows are only turned red when column 0 is "Failed".
							if(bDisplayColorBackground) {
								result = gridReview.SetRowBackground(site, Color.FromArgb(240, 238, 230));}
						
							if (result.IsSuccess)
							{    
								result = gridReview.SetRowStyle(site, true, false, false);
							}
						}//if(row[1].ToString() == "Y")
						else
						{ 
							//Do not decorate the status grids with a horizontal color bar
							//but do decorate the fail records

							if (row[0].ToString() == "Failed") 
							{
								result = gridReview.SetRowForeground(site, Color.Red);
							}
						}//else

						//If pending, set the status column to red
						if(result.IsSuccess && row[3].ToString().IndexOf("Pending") != -1)
						{
							// This runs only while result is still successful, and result carries
							// over between rows, so one failed call skips the pending check on
							// later rows too.
							result = gridReview.SetCellForeground(site, "gcItemStatus", Color.Red);
						}
					}//if
					autoKeyCounter++;
				}//foreach

			}//if
			return result;
		}

		/// <summary>
		/// Builds empty master and child tables whose column names carry a suffix per status type,
		/// for example "gcStatus" + "R" gives "gcStatusR" for reviews. The grid column names used
		/// later (gcStatusOC, gcProcessStateKeyI, ...) depend on this mapping. An unlisted type
		/// gets no suffix.
		/// </summary>
		public Result InitilizeDatatable(ref DataTable dtMaster, ref DataTable dtChild, string StatusType)
		{
			string strType = "";

			//0 gcStatus, 1 gcType, 2 gcTitle, 3 gcItemDescription, 4 gcItemStatus, 5 gcKey, 6 gcDueDate,
			//7 gcDPDesc, 8 gcProcessStateKey, 9 gcAssignedTo, 10 gcSOP, 11 gcItemSubType, 12 gcSeriesNum, 13 gcIsPartial

			switch (StatusType) 
			{
				case "Review":
					strType = "R";
					break;
				case "Inspection":
					strType = "I";
					break;
				case "Fee":
					strType = "Fee";
					break;
				case "Condition":
					strType = "C";
					break;
				case "Open Case":
					strType = "OC";
					break;
				case "Required":
					strType = "RF";
					break;
				case "Required License":
					strType = "PF";
					break;
				case "Planning Condition":
					strType = "PC";
					break;
				case "Formula":
					strType = "M";
					break;
			}


			Result result = Result.Success;
			DataTable dtMasterTable = new DataTable();
			DataTable dtChildTable = new DataTable();

			// Master tables have 12 columns. Child tables add gcSeriesNum and gcIsPartial for 14.
			// Rows added with fewer values leave the trailing columns at their defaults.
			dtMasterTable.Columns.Add("gcStatus" + strType, typeof(string));
			dtMasterTable.Columns.Add("gcTitle" + strType, typeof(string));
			dtMasterTable.Columns.Add("gcItemDescription" + strType, typeof(string));
			dtMasterTable.Columns.Add("gcItemStatus" + strType, typeof(string));
			dtMasterTable.Columns.Add("gcType" + strType, typeof(string));
			dtMasterTable.Columns.Add("gcKey" + strType, typeof(int));
			dtMasterTable.Columns.Add("gcDPDesc" + strType, typeof(string));
			dtMasterTable.Columns.Add("gcProcessStateKey" + strType, typeof(int));
			dtMasterTable.Columns.Add("gcAssignedTo" + strType, typeof(string));
			dtMasterTable.Columns.Add("gcDueDate" + strType, typeof(string));
			dtMasterTable.Columns.Add("gcSop" + strType, typeof(string));
			dtMasterTable.Columns.Add("gcItemType" + strType, typeof(string));

			// The ref arguments are replaced by fresh copies, so any tables the caller passed in
			// are discarded.
			dtMaster = dtMasterTable.Copy();

			//For the child tables these values are also needed, as well as series number
			dtChildTable.Columns.Add("gcStatus" + strType, typeof(string));
			dtChildTable.Columns.Add("gcTitle" + strType, typeof(string));
			dtChildTable.Columns.Add("gcItemDescription" + strType, typeof(string));
			dtChildTable.Columns.Add("gcItemStatus" + strType, typeof(string));
			dtChildTable.Columns.Add("gcType" + strType, typeof(string));
			dtChildTable.Columns.Add("gcKey" + strType, typeof(int));
			dtChildTable.Columns.Add("gcDPDesc" + strType, typeof(string));
			dtChildTable.Columns.Add("gcProcessStateKey" + strType, typeof(int));
			dtChildTable.Columns.Add("gcAssignedTo" + strType, typeof(string));
			dtChildTable.Columns.Add("gcDueDate" + strType, typeof(string));
			dtChildTable.Columns.Add("gcSop" + strType, typeof(string));
			dtChildTable.Columns.Add("gcItemType" + strType, typeof(string));
			dtChildTable.Columns.Add("gcSeriesNum" + strType, typeof(string));
			dtChildTable.Columns.Add("gcIsPartial" + strType, typeof(string));

			dtChild = dtChildTable.Copy();

			return result;
		}

		/// <summary>
		/// Returns "" for an empty string and for any string found inside
		/// DateTime.MinValue.ToString(). Under an en-US culture, "1/1/0001" and even "1" are
		/// blanked. The check depends on the current culture's date format.
		/// </summary>
		private string IsMinDate(string date)
		{
			string _date = "";

			 // The text depends on the current culture, so the comparison in IsMinDate follows it.
			 string mindate = DateTime.MinValue.ToString();
		
			int len = date.Length;

			if (len >0 && mindate.IndexOf(date) == -1) 
			{
				_date = date;
			}
			return _date;
		} 

		private void SetGridTop(Grid grid)
		{
			// This is the only place GridTop is read. Grids stack in the order they are loaded,
			// 100 apart, and a grid that is removed or has no rows takes no slot.
			grid.Style["Top"] = GridTop.ToString();
		}
		#endregion

		#region Private variables

		/// <summary>
		/// This is a filter that determines which grids will be shown
		/// </summary>
		public enum BuildingGridFlags
		{
			Conditions				= 0x0001,
			Fees					= 0x0002,
			Inspections				= 0x0004,
			Miscellaneous			= 0x0008,
			OpenCases				= 0x0010,
			PlanningConditions		= 0x0020,
			ProfessionalLicenses	= 0x0040,
			RequiredFields			= 0x0080,
			Reviews					= 0x0100,

			/// <summary>
			/// The loaders compare flags with ==, not bitwise, so only a single member or All
			/// selects anything. A combined value such as Fees | Reviews matches no branch. All is
			/// 8191, and it is tested explicitly rather than by masking.
			/// </summary>
			All						= 0x1FFF // 8192 - 1
		}

		/// <summary>
		/// Grids that are displayed
		/// </summary>
		public struct ShowBuildingGrid
		{
			public bool Conditions;
			public bool Fees;
			public bool Inspections;
			public bool Miscellaneous;
			public bool OpenCases;
			public bool PlanningConditions;
			public bool ProfesionalLicenses;
			public bool RequiredFields;
			public bool Reviews;
		}
		#endregion
	}
}
