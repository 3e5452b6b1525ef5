/*
 * Drives the bulk state change search. InitView loads the search user control from the applet's
 * page path, and PerformSearch runs the base search. OnChangeAPState reads the building
 * application keys from the rows selected in the grid and opens the bulk change state child applet
 * with them, or shows a message when nothing is selected.
 */
using System;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.Core.Data;

using Welririx.Search;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for BldgBulkStateChangeSearchApplet.
	/// </summary>
	public class BldgBulkStateChangeSearchApplet : SearchApplet
	{
		/// <summary>
		/// Constructor
		/// </summary>

		public BldgBulkStateChangeSearchApplet()
		{
		}
		
		/// <summary>
		/// Initializes the search control
		/// </summary>
		/// <returns>Result</returns>
	
		public override Result InitView()
		{
			 return base.InitView(this.PagePath + "/BldgBulkStateChangeSearch.ascx");
		}

		public override Result PerformSearch()
		{
			Result result = Result.Success;
			DBOperativeCollection extraWhere = new DBOperativeCollection();
			// Passing an empty collection adds no conditions, so only the criteria the base class
			// builds are used.
			result = base.PerformSearchAddingWhereOps(extraWhere);
			return result;
		}

		#region Methods
		public void OnChangeAPState()
		{
			int[] iBldgApplKeys = null;
			iBldgApplKeys = GetBuildingApplicationKey();
			if (iBldgApplKeys != null)
			{
				CallChildApplet("Welririx.CDR.Building.BldgBulkChangeStateApplet", (EventDelegate)null, iBldgApplKeys);
			}
			else
			{
				base.OpenMessageBox("Select at least one entry from the grid.");
			}

		}
		/// <summary>
		/// Returns array with selected building application keys
		/// </summary>
		/// <returns>Array containing building application keys</returns>
		private int[] GetBuildingApplicationKey()
		{
			int[] iBldgApplKeys = null;
			// The grid's control name comes from the context values; when it is missing the method
			// returns null and the caller shows the selection message.
			string sGridName = this.VContext.ControlValues[Welririx.Search.SearchApplet.EditBoxGridName] as string;
			if (sGridName != null)
			{
				GridState state = GetControlValue(sGridName) as GridState;
				if (state != null && state.SelectedRows.Count > 0)
				{
					// One slot per selected row, filled in selection order; a row without the key
					// column keeps 0, e.g. two selected rows where only the first has the key give
					// {key, 0}.
					iBldgApplKeys = new int[state.SelectedRows.Count];
					int i = 0;
					foreach (GridState.GridRow row in state.SelectedRows)
					{
						foreach (GridState.GridCell cell in row.Cells)
						{
							if (cell.Column.ID != null && cell.Column.Bind.CompareTo("BuildingApplication.BuildingApplicationKey") == 0)
							{
								// int.Parse throws if the cell value is not an integer string;
								// break stops at the first matching cell of the row.
								iBldgApplKeys[i] = int.Parse(cell.Value.ToString());
								break;
							}
						}
						i++;
					}
				}
			}
			return iBldgApplKeys;
		}
		#endregion
	}
}
