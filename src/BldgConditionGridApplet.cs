/*
 * Backs the conditions grid of one building application: it registers a building application
 * component, loads it from the integer key given to InitView or InitViewEx, and saves added,
 * changed or deleted grid rows as conditions through that component. Grid client IDs collected in
 * InitViewEx and InitialLoad go into m_GridNamesList, which is stored in applet state between
 * requests and searched by GetGridID to turn the short name "gConditions" into a full control ID.
 * SetDefaultValues must run before the other handlers, because they all fetch the component by the
 * m_Bldg ID it registers. Adding, changing and choosing a condition type open child applets whose
 * close callbacks (LoadCondition, PopupClosed) refresh the grid or write the chosen key back. Grid
 * add, edit, delete and view rights come from the parent delegate's access path and the
 * application's status code.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using System.Web.UI;

namespace Welririx.CDR.Building
{
	public class BldgConditionGridApplet : ContainedVisualApplet
	{
		/// <summary>
		/// ID under which the building application component is registered in CompList and fetched
		/// by every handler.
		/// </summary>
		private const string m_Bldg = "BuildingApplication";
		/// <summary>
		/// GetGridCellData reads AddedRows for this value and UpdatedRows for any other value.
		/// </summary>
		private const int m_nActionAdd = 1;
		private const int m_nActionUpd = 2;
		/// <summary>
		/// State key under which m_GridNamesList is kept between requests.
		/// </summary>
		private const string m_GridNames = "GridNames";
		/// <summary>
		/// Client IDs of grids found on this applet; the list is null until SetDefaultValues or
		/// RetrieveStateSettings sets it.
		/// </summary>
		private ArrayList m_GridNamesList;
		/// <summary>
		/// State key for the flag that tells CheckBeforeAddOrUpdate which condition type key wins
		/// when two keys disagree.
		/// </summary>
		private string m_KeyFromPopup = "KeyFromPopup";
		/// <summary>
		/// Stores the grid name list next to the base state so that RetrieveStateSettings can
		/// restore it on the next request.
		/// </summary>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
			SaveStateValue(m_GridNames,m_GridNamesList);
		}

		protected override string PageUrl
		{
			get{ return (PagePath +"/BldgConditionGrid.ascx"); }
		}
		/// <summary>
		/// Session key unique to this applet instance; BldgConditionTypePopup writes the source
		/// control ID under it, and PopupClosed reads and removes it.
		/// </summary>
		protected string SessionPopupSource
		{
			get {return (((Context)VContext).InstanceId + "_SOURCE");}
		}

		public BldgConditionGridApplet()
		{
		}

		/// <summary>
		/// Registers the building application component that every handler fetches by m_Bldg, and
		/// resets the popup flag and the grid name list.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			// Set the return variable for the PopupSelector to false by default
			this.SaveStateValue( m_KeyFromPopup, false);
			// A fresh empty list gives InitViewEx and InitialLoad somewhere to add grid IDs.
			m_GridNamesList = new ArrayList();
			if (result.IsSuccess)
			{
				// Clearing first leaves the building application as the only component that this
				// method registers.
				if(CompList != null)
					CompList.Clear();
				CompList.Add( "Welririx.CDR.Building.BuildingApplication", m_Bldg);
			}
			return (result);
		}
		/// <summary>
		/// Removes the three state values this applet owns, including the ExtCond flag written by
		/// InitViewEx.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue( m_GridNames );
			ClearStateValue( m_KeyFromPopup );
			ClearStateValue( "ExtCond" );
		}

		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			// Yields null when nothing was saved; every Add site checks for null before using the
			// list.
			m_GridNamesList = (ArrayList)GetStateValue(m_GridNames);
			return result;
		}
		/// <summary>
		/// When the key is an int above 1, the parent application is loaded before base
		/// initialisation. Any other non-null key runs only the base initialisation, and a null key
		/// returns Success without calling the base.
		/// </summary>
		public override Result InitView(object key)
		{
			Result result = Result.Success;

			if (result.IsSuccess)
			{
				// load the parent before load the grid if there is a key passed in
				if (key != null)
				{
					if ( (key is int ) && ((int)key >1))
					{
						IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_Bldg);
						bldgApp.Clear();
						bldgApp.BuildingApplicationKey = (int)key;
						result = bldgApp.LoadByKey();
					}
					// The base result replaces the LoadByKey result from the line above.
					result = base.InitView(key);
				}
			}
			return result;
		}
		/// <summary>
		/// Runs the base initialisation first and continues only if it succeeds: it records the
		/// grids in the container, then loads the parent application as InitView does.
		/// </summary>
		public override Result InitViewEx(object key, UserControlContainer ucc)
		{
            Result result = Result.Success;
			result = base.InitViewEx(key, ucc);
			
			if (result.IsSuccess)
			{
				// when reloading an applet with contained applet the controls aren't loaded until page_load time so find out if there are or are supposed to be extended conditions from the controls available here
				if (ucc.Controls.Count > 0)
				{
					// Any child control at all sets the flag; InitialLoad reads it and stretches
					// the grid to the bottom and right edges.
					SaveStateValue("ExtCond",true);

					// Only the container's direct children and their immediate children are
					// searched, so a grid nested deeper is not recorded here.
					foreach (Control c1 in ucc.Controls)
					{
						foreach (Control c2 in c1.Controls)
						{
							if (c2 != null)
							{
								Grid gridData = c2 as Grid;
								if ((gridData != null) && (m_GridNamesList != null) && 
									(gridData.ClientID.Length>0))
									m_GridNamesList.Add( gridData.ClientID.ToString());
							}
						}
					}
				}

				// load the parent if there is a key passed in
				if (key != null)
				{
					// Example: key 57 clears the component, sets key 57 and loads it. Keys of 1 or
					// 0, or a key that is not an int, skip the load and keep the base result.
					if ( (key is int ) && ((int) key > 1))
					{
						IBuildingApplication bldgApp = (IBuildingApplication) CompList.GetByID(m_Bldg);
						bldgApp.Clear();
						bldgApp.BuildingApplicationKey = (int)key;
						result = bldgApp.LoadByKey();
					}
				}
			} 
			return result;
		}
		/// <summary>
		/// After the base load, this sets grid sizing from ExtCond, applies access rights when the
		/// parent applet ID names an inspection or review result recorder, and records the grid's
		/// client ID.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			String appletId = ParentDelegate.AppletID;
			
			Grid gridData = (Grid)FindControl("gConditions");
			if (gridData != null)
			{
				// if there are extended conditions change the sizing behavior of the grid
				if (GetStateValue("ExtCond") != null && ((bool)GetStateValue("ExtCond") == true))
				{
					gridData.FollowsBottomEdge = true;
					gridData.FollowsRightEdge = true;
				}
				// The match ignores case and allows text around the name, so
				// "bldgInspectionRecordResult2" also matches.
				if(appletId.ToUpper().IndexOf("BLDGINSPECTIONRECORDRESULT") != -1)
				{
					result += SetAccessIdsFromRevType();
				}
				else if(appletId.ToUpper().IndexOf("BLDGREVIEWRECORDRESULT") != -1)
				{
					result += SetAccessIdsFromRevType();
				}
				// Save the Grid Names
				if ( (m_GridNamesList != null) && (gridData.ClientID.Length>0))
					m_GridNamesList.Add( gridData.ClientID.ToString());
			}
			return result;
		}
		public override Result OnValidate()
		{
			Result result = Result.Success;
			result = base.OnValidate();
			return result;
		}
		/// <summary>
		/// Fills in approval and applied audit fields before a condition is saved and syncs its
		/// condition type with the type that matches the application type. It returns false only
		/// when type validation finds no data, after showing a message.
		/// </summary>
		private bool CheckBeforeAddOrUpdate(ICondition BldgCond, int nAction)
		{
			bool result = true;
			Result res = Result.Success;
			IConditionType ConditionType = (IConditionType)NewComponent("Welririx.CDR.Building.ConditionType");
			
			// If an approval code is entered set the date/time and approved by fields automatically
			if (BldgCond.ApprovalCode!=null && BldgCond.ApprovalCode.Code.Length > 0 && BldgCond.ApprovalCode.Code.CompareTo(" ") !=0)
			{
				// On update, approval is stamped only when the code is new or changed. Stored "A"
				// with new "B" stamps; stored "" with new "A" stamps; stored "A" with new "A"
				// keeps the existing approval fields.
				if (nAction == m_nActionUpd)
				{   
					ICondition OldBldgCond = (ICondition)NewComponent("Welririx.CDR.Building.Condition");
					if (OldBldgCond != null)
					{
						OldBldgCond.ConditionKey = BldgCond.ConditionKey;
						OldBldgCond.LoadByKey();
						if ((OldBldgCond.ApprovalCode.Code.Length > 0 && OldBldgCond.ApprovalCode.Code.CompareTo(BldgCond.ApprovalCode.Code) !=0) ||
							(OldBldgCond.ApprovalCode.Code.Length == 0 && BldgCond.ApprovalCode.Code.Length > 0) )
						{
							{
								BldgCond.ApprovedDateTime = ServerApplication.GetDateNow();
								BldgCond.ApprovedBy.EmployeeID = CurrentUser.Employee.EmployeeID;
								BldgCond.IsApproved = true;
							}
						}
					}
				}
				else if (BldgCond.ApprovalCode.Code.Length > 0)
				{
					BldgCond.ApprovedDateTime = ServerApplication.GetDateNow();
					BldgCond.ApprovedBy.EmployeeID = CurrentUser.Employee.EmployeeID;
					BldgCond.IsApproved = true;
				}
			}
			// Applied fields are set only on add, so on update they keep the values they already
			// had.
			if (nAction == m_nActionAdd )
			{
				BldgCond.AppliedBy.EmployeeID = CurrentUser.Employee.EmployeeID;
				BldgCond.AppliedDateTime = ServerApplication.GetDateNow();
				BldgCond.IsComputerGenerated = false;
			}
			// Reset first; it becomes true only when the condition type loads and requires
			// supervisor approval.
			BldgCond.IsSupervisorRequired = false;
			if (ConditionType != null)
			{
				// Validation looks the type up by application type plus code and leaves the
				// matched key in ConditionTypeKey.
				ConditionType.ApplicationType = BldgCond.BuildingApplication.ApplicationType;
				ConditionType.Code = BldgCond.ConditionType.Code;
				res = ConditionType.ValidateConditionType();
				if (res.IsSuccess)
				{
					// When the keys disagree, the key matched from the code wins unless the popup
					// flag is set; in that case the condition's own key wins and is used for
					// LoadByKey.
					if (ConditionType.ConditionTypeKey != BldgCond.ConditionType.ConditionTypeKey)
					{
						// The flag is always present here, since SetDefaultValues saves it as
						// false.
						bool fromPopup = (bool)GetStateValue(m_KeyFromPopup);
						if (!fromPopup)
						{
							BldgCond.ConditionType.ConditionTypeKey = ConditionType.ConditionTypeKey;
							SaveStateValue( m_KeyFromPopup,false);
						}
						else
						{
							ConditionType.ConditionTypeKey = BldgCond.ConditionType.ConditionTypeKey;
						}
					}
					res = ConditionType.LoadByKey();
					if (res.Code != 100)
						BldgCond.IsSupervisorRequired = ConditionType.IsSupervisorApprovalRequired;
				}
				else if (res.IsNoDataFound)
				{
					OpenMessageBox("Condition Type is not defined for the specified Application Type");
					result = false;
				}
			}
			return result;
		}
		/// <summary>
		/// This function is for the addition or update grid event.
		/// </summary>
		private Result DoAddOrUpdateCondition(int nAction)
		{
			Result result = Result.Success;
			NewComponent("Welririx.CDR.Building.ConditionType");
			ICondition BldgCond = (ICondition)NewComponent("Welririx.CDR.Building.Condition");
			string strGridID = "gConditions";
			IBuildingApplication BldgApplication = (IBuildingApplication) CompList.GetByID(m_Bldg);

			if (BldgApplication != null)
			{
				// Populate Condition, for ADD, update and delete
				string strConditionTypeKey = GetGridCellData("ConditionType.ConditionTypeKey", strGridID, nAction);
				int nConditionTypeKey= (int) TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(strConditionTypeKey);
				if (nAction == m_nActionUpd)
				{
					// Populate key
					string strConditionKey = GetGridCellData("ConditionKey", strGridID, nAction);
					// On update, the stored condition is loaded first, so fields not copied from
					// the grid keep their stored values.
					BldgCond.ConditionKey = (int) TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(strConditionKey);
					BldgCond.LoadByKey();

				}
				else
				{
					// populate key
					BldgCond.BuildingApplication = BldgApplication;
				}
				// Populate value
				string strConditionTypeCode = GetGridCellData("ConditionType.Code", strGridID, nAction);
				BldgCond.ConditionType.Code = strConditionTypeCode;
				BldgCond.ConditionType.ConditionTypeKey = nConditionTypeKey;
				// code approval code string if there is one and then the date and employee ids
				BldgCond.ApprovalCode.Code = GetGridCellData("ApprovalCode.Code", strGridID, nAction);
				if (nAction == m_nActionUpd)
				{
					string strApprovedDateTime = GetGridCellData("ApprovedDateTime", strGridID, nAction);
					// A date that fails to convert becomes a Result carrying the exception instead
					// of propagating; later steps check IsSuccess.
					try
					{ 
						BldgCond.ApprovedDateTime = (DateTime) TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(strApprovedDateTime);
					}
					catch (Exception ePE)
					{
						result = new Result( 1004L,ResultSeverity.Information, ePE.Message, ePE);
					}
					if (result.IsSuccess)
					{
						BldgCond.ApprovedBy.EmployeeID = GetGridCellData("ApprovedBy.EmployeeID", strGridID, nAction);
						BldgCond.AppliedBy.EmployeeID = GetGridCellData("AppliedBy.EmployeeID", strGridID, nAction);
					}
					if (result.IsSuccess)
					{
						string strAppliedDateTime = GetGridCellData("AppliedDateTime", strGridID, nAction);
						try
						{ 
							BldgCond.AppliedDateTime = (DateTime) TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(strAppliedDateTime);
						}
						catch (Exception ePE)
						{
							result = new Result( 1004L,ResultSeverity.Information, ePE.Message, ePE);
						}
					}
					string strIsSuperRequired = GetGridCellData("IsSupervisorRequired", strGridID, nAction);
					// Only an exact "Y" means that a supervisor is required; "y", "Yes" or "" give
					// false.
					int nIsSuperReq = (strIsSuperRequired.ToString() == "Y") ? 1:0;
					BldgCond.IsSupervisorRequired = (nIsSuperReq!=0)? true:false;
				}
				// populate assigned to employee
				if (result.IsSuccess)
				{
					BldgCond.AssignedTo.EmployeeID = GetGridCellData("AssignedTo.EmployeeID", strGridID, nAction);
				}
				// populate comments 
				if (result.IsSuccess)
				{
					BldgCond.Comments = GetGridCellData("Comments", strGridID, nAction);
				}
				if (nAction == m_nActionUpd)
				{
					string strConditionKey = GetGridCellData("ConditionKey", strGridID, nAction);
					BldgCond.ConditionKey = (int) TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(strConditionKey);
					if (result.IsSuccess)
						result = BldgApplication.UpdateCondition(BldgCond);
				}
				else if (result.IsSuccess)
					result = BldgApplication.AddCondition(BldgCond);

				// The grid is refreshed and the application reloaded only for application keys
				// above 1, the same threshold used for loading elsewhere in this class.
				if (BldgApplication.BuildingApplicationKey > 1)
				{
					string gridName = GetGridID(strGridID);
					GridState grid = (GridState)GetControlValue(gridName);
					if (grid != null) grid.Refresh(true);
					BldgApplication.LoadByKey();
				}
			}
			return result;
		}
		///    Condition Add process
		public Result OnConditionAdd()
		{
			Result result = Result.Success;
			try
			{
				IBuildingApplication BldgApplication = (IBuildingApplication)CompList.GetByID(m_Bldg);
				if (BldgApplication != null)
				{
					result = CallChildApplet("Welririx.CDR.Building.BldgConditionApplet", 
						new EventDelegate(LoadCondition), 
						new object[] {m_nActionAdd, BldgApplication.BuildingApplicationKey, "Add"});
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}
		/// <summary>
		/// Close callback of the condition applet: it reloads the application's Conditions
		/// collection, then refreshes the grid so that it shows them, and ignores the keys passed
		/// in.
		/// </summary>
		public Result LoadCondition(params object[] keys)
		{
			Result result = Result.Success;
			GridState BldgCondGrid = (GridState)GetControlValueContaining("gConditions");
			
			if (BldgCondGrid != null)
			{
				// refresh the grid
				IBuildingApplication BldgApplication = (IBuildingApplication)CompList.GetByID(m_Bldg);
				BldgApplication.Conditions.Load();
				BldgCondGrid.Refresh(true);
			}
			return result;
		}
		///    Condition Update  process
		public Result OnConditionChange(object key)
		{
			Result result = Result.Success;
			try
			{
				IBuildingApplication BldgApplication = (IBuildingApplication)CompList.GetByID(m_Bldg);
				if (BldgApplication != null)
				{
					result = CallChildApplet("Welririx.CDR.Building.BldgConditionApplet", 
						new EventDelegate(LoadCondition), 
						new object[] {key, BldgApplication.BuildingApplicationKey, "Update"});
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}
		/// <summary>
		/// Deletes only when the grid reports exactly one deleted key; zero keys or several keys
		/// skip the delete but still refresh the grid.
		/// </summary>
		public Result OnConditionDelete()
		{
			Result result = Result.Success;
			ICondition BldgCond = (ICondition)NewComponent("Welririx.CDR.Building.Condition");
			IBuildingApplication BldgApplication = (IBuildingApplication) CompList.GetByID(m_Bldg);
			string gridName = GetGridID("gConditions");
			object gridState;

			if (gridName != null)
			{
				gridState = GetControlValue(gridName);
				if( gridState is GridState)
				{
					ArrayList DeletedKeys = ((GridState)gridState).DeletedKeys;

					if (DeletedKeys.Count == 1)
					{
						string strConditionKey = DeletedKeys[0].ToString();
						try
						{ 
							BldgCond.ConditionKey = (int) TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(strConditionKey);
						}
						catch (Exception e)
						{
							result = new Result( 1004L,ResultSeverity.Information, e.Message, e);
						}
						if (result.IsSuccess)
						{
							// Keys of 1 or lower are never sent to DeleteCondition.
							if (BldgCond.ConditionKey > 1)
							{
								result = BldgApplication.DeleteCondition(BldgCond);
							}
						}
					}
					if ((BldgApplication != null) && (BldgApplication.BuildingApplicationKey > 1))
					{
						GridState grid = (GridState)GetControlValue(gridName);
						if (grid != null) grid.Refresh(true);
						BldgApplication.LoadByKey();
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Opens the condition type popup, passing true and the application type key, and loads the
		/// application first if needed so that the type key is set. If no application is
		/// registered, args[1] stays null.
		/// </summary>
		public Result BldgConditionTypePopup()
		{
			Result result = Result.Success;

			object[] args = new object[2];
			
			args[0] = true;
			IBuildingApplication BldgApplication = (IBuildingApplication) CompList.GetByID(m_Bldg);
			if (BldgApplication != null)
			{
				if (!BldgApplication.IsLoaded)
				{
					BldgApplication.LoadByKey();
				}
				args[1] = BldgApplication.ApplicationType.ApplicationTypeKey;
			}
			// Remembers which control opened the popup so that PopupClosed can write the selected
			// key back into it.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Building.BldgConditionTypePopupApplet",
				new EventDelegate(PopupClosed), args);
			return result;
		}

		/// <summary>
		/// Close callback of the popup. Acts only when info[0] is a GridState and the session still
		/// holds the source; otherwise it returns Success and changes nothing.
		/// </summary>
		public Result PopupClosed( params object[] info)
		{
			GridState grid = FindGridState( "gConditions");
			// Check if the key was returned by the datagrid from an lookup value selection
			if ((info != null) && (info.Length > 0) && (info[0] is GridState) && (VContext.Session[SessionPopupSource] != null))
			{
				string source = (string)VContext.Session[SessionPopupSource];
				// Removing the entry means a second callback for the same popup does nothing.
				VContext.Session.Remove( SessionPopupSource);
					
				GridState selected = info[0] as GridState;
				if ((selected != null) && (selected.SelectedRows.Count>0))
				{
					foreach( GridState.GridRow row in selected.SelectedRows)
					{
						foreach(GridState.GridCell cell in row.Cells)
						{
							// The break leaves only the cell loop, so a later selected row can
							// overwrite the value set by an earlier one.
							if (cell.Column.ID != null && cell.Column.Bind.CompareTo("ConditionType.ConditionTypeKey") == 0)
							{
								// int.Parse throws when the cell value is not numeric.
								int key = int.Parse( cell.Value.ToString());
								if ( key > 1)
								{
									if (grid != null)
										grid.SetCellValue( "_EDITOR_RECORD_", grid.Columns[10], key);
									break;
								}
							}
						}
					}
				}
				// Separately writes the selected key, as a string, into the control that opened
				// the popup.
				if (selected.SelectedKey != null)
					return SetControlValue( source, Converter.CastToString( selected.SelectedKey));
			}
			
			return Result.Success;
		}
		/// <summary>
		/// Returns the text of the cell bound to sBind in the single added or updated row. It
		/// returns "" when the grid name is empty, no grid state is found, the row count is not
		/// exactly one, or no column has that binding.
		/// </summary>
		private string GetGridCellData(String sBind, String sGridName, int nActionFlag)
		{
			String strReturn = "";
			String strGridName = "";
			if ((sGridName != null) &&(sGridName.Length >0))
			{
				strGridName = GetGridID(sGridName);
				if (strGridName != null)
				{
					GridState gridState = GetControlValue(strGridName) as GridState;
					if (gridState != null)
					{
						GridState.GridRowCollection gridUpdRows = null;
						if (nActionFlag == m_nActionAdd) // For ADD
						{
							gridUpdRows = gridState.AddedRows;
						}
						else
						{
							gridUpdRows = gridState.UpdatedRows; // For UPDATE
						}
						if (gridUpdRows.Count == 1)
						{
							foreach(GridState.GridCell cell in gridUpdRows[0].Cells)
							{
								if ((cell.Column.ID != null) && (cell.Column.Bind.CompareTo(sBind) == 0))
								{	
									strReturn = cell.Value.ToString();
									break;
								}
							}
						}
					}
				}
			}
			return strReturn;
		}
		/// <summary>
		/// Returns the first stored name that ends with sGridID, for example "ctl0_gConditions" for
		/// "gConditions". With no match it returns the last name in the list, and "" when the list
		/// is empty.
		/// </summary>
		private string GetGridID(string sGridID)
		{
			String strReturn = "";
			foreach( object obj in m_GridNamesList)
			{
				strReturn = (string)obj;
				if (strReturn.EndsWith(sGridID))
					break;
			}
			return strReturn;
		}
		/// <summary>
		/// Unlike GetGridID, a key matches when it equals sGridID or contains "_" plus sGridID
		/// anywhere; the first GridState value found is returned, or null if there is none.
		/// </summary>
		private GridState FindGridState(string sGridID)
		{
			string ending = "_" + sGridID;
			foreach( DictionaryEntry entry in VContext.ControlValues)
			{
				if ( entry.Key.ToString() == sGridID || entry.Key.ToString().IndexOf(ending) != -1 )
				{
					if (entry.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
					{
						return (GridState)entry.Value;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Sets the grid's add, edit and delete rights and its visibility from the parent's
		/// BaseAccessPath and AccessType. Each check pairs a path-based right with a status-based
		/// right built from the application status code. An unknown AccessType leaves both prefixes
		/// as "", so the checks use the bare right names.
		/// </summary>
		private Result SetAccessIdsFromRevType()
		{
			Result result = Result.Success;
			string accessType;
			if(ParentDelegate != null)
			{
				IBuildingApplication BldgApplication = (IBuildingApplication) CompList.GetByID(m_Bldg);
				string strBaseAccessPath = (string)GetDelegateProperty(ParentDelegate,"BaseAccessPath");
				string strAccessType = (string)GetDelegateProperty(ParentDelegate, "AccessType");
				string strAccessId ="";
				string strAccessId2 = "";
				if(strBaseAccessPath!=null && strAccessType!= null && BldgApplication!=null)
				{
					Grid gridControl = (Grid)FindControl(GetDecoratedName("gConditions"));
					if(gridControl != null)
					{
						switch(strAccessType)
						{
							case "InfoViewer":
								strAccessId = strBaseAccessPath + "View Activities/ViewConditions/";
								strAccessId2 = "CDR/Building/Status Codes/Application/View Application/View Activities/View Conditions/";
								break;
							case "RecordResult":
								accessType = "";
								// Example: a base path containing "/Inspection/" gives "Record
								// Inspection Results"; any other path gives "Record Review
								// Results".
								if(strBaseAccessPath.IndexOf("/Inspection/")>-1)
									accessType = "Inspection";
								else
									accessType = "Review";
								strAccessId = strBaseAccessPath + "View Conditions/View Conditions/";
								strAccessId2 = "CDR/Building/Status Codes/" + accessType + "/Record " + accessType + " Results/View Conditions/View Conditions/";
								break;
							case "InspectionViewer":
								strAccessId = strBaseAccessPath + "View Conditions/View Conditions/";
								strAccessId2 = "CDR/Building/Status Codes/Inspection/Record Inspection Results/View Conditions/View Conditions/";
								break;
							case "ReviewViewer":
								strAccessId = strBaseAccessPath + "View Conditions/View Conditions/";
								strAccessId2 = "CDR/Building/Status Codes/Review/Record Review Results/View Conditions/View Conditions/";
								break;
						}
						// Example: with AccessType "InfoViewer", the second right is the fixed
						// View Conditions prefix plus "Add/Status/" and the status code.
						gridControl.CanAdd = CurrentUser.HaveAccRight(strAccessId + "Add", strAccessId2 + "Add/Status/" + BldgApplication.BuildingApplicationStatus.Code);
						gridControl.CanEdit = CurrentUser.HaveAccRight(strAccessId + "Update", strAccessId2 + "Update/Status/" + BldgApplication.BuildingApplicationStatus.Code);
						gridControl.CanDelete = CurrentUser.HaveAccRight(strAccessId + "Delete", strAccessId2 + "Delete/Status/" + BldgApplication.BuildingApplicationStatus.Code);
						result += ShowControl(GetDecoratedName("gConditions"), CurrentUser.HaveAccRight(strAccessId + "View Conditions", strAccessId2 + "View/Status/" + BldgApplication.BuildingApplicationStatus.Code));
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Applies the same rights as SetAccessIdsFromRevType, but to the grid's state object and
		/// its "_Outer" wrapper. Here InspectionViewer and ReviewViewer, like RecordResult, derive
		/// Inspection or Review from the base path instead of using fixed prefixes.
		/// </summary>
		protected override Result LoadPrimaryComponent()
		{
			IBuildingApplication BldgApplication = (IBuildingApplication)CompList.GetByID(m_Bldg);
			Result result = base.LoadPrimaryComponent();
			if(ParentDelegate != null && BldgApplication != null)
			{
				string accessType;
				string strBaseAccessPath = (string)GetDelegateProperty(ParentDelegate,"BaseAccessPath");
				string strAccessType = (string)GetDelegateProperty(ParentDelegate, "AccessType");
				string strAccessId ="";
				string strAccessId2 = "";
				if(strBaseAccessPath!=null && strAccessType!= null)
				{
					GridState gridControl = (GridState)GetControlValueContaining("gConditions");
					if(gridControl != null)
					{
						switch(strAccessType)
						{
							case "InfoViewer":
								strAccessId = strBaseAccessPath + "View Activities/ViewConditions/";
								strAccessId2 = "CDR/Building/Status Codes/Application/View Application/View Activities/View Conditions/";
								break;
							case "RecordResult":
							case "InspectionViewer":
							case "ReviewViewer":
								accessType = "";
								if(strBaseAccessPath.IndexOf("/Inspection/")>-1)
									accessType = "Inspection";
								else
									accessType = "Review";
								strAccessId = strBaseAccessPath + "View Conditions/View Conditions/";
								strAccessId2 = "CDR/Building/Status Codes/" + accessType + "/Record " + accessType + " Results/View Conditions/View Conditions/";
								break;
						}
						gridControl.CanAdd = CurrentUser.HaveAccRight(strAccessId + "Add", strAccessId2 + "Add/Status/" + BldgApplication.BuildingApplicationStatus.Code);
						gridControl.CanEdit = CurrentUser.HaveAccRight(strAccessId + "Update", strAccessId2 + "Update/Status/" + BldgApplication.BuildingApplicationStatus.Code);
						gridControl.CanDelete = CurrentUser.HaveAccRight(strAccessId + "Delete", strAccessId2 + "Delete/Status/" + BldgApplication.BuildingApplicationStatus.Code);
						result += ShowControl(GetDecoratedName("gConditions") + "_Outer", CurrentUser.HaveAccRight(strAccessId + "View Conditions", strAccessId2 + "View/Status/" + BldgApplication.BuildingApplicationStatus.Code));
					}
				}
			}
			return result;
		}
	}
}
