// Stand-in of the platform's web controls (Welririx.UI.Web.Controls): Mono's WebControls that hold the value the applet
// or the user set, and the grid's state.
using System;
using System.Collections;
using System.Data;
using System.Web.UI.WebControls;

namespace Welririx.UI.Web.Controls
{
	public class Page : System.Web.UI.Page
	{
		public string HeaderTitle { get; set; }
	}

	public class WelririxControl : WebControl
	{
		public object Value { get; set; }
	}

	public class EditBox : WelririxControl
	{
		public EditBox() { Value = ""; }
	}

	public class HTMLComments : EditBox { }

	public class NavigationBar : WelririxControl { }

	public class GroupBox : WelririxControl { }

	public class DropDownItem : WelririxControl { }

	public class Button : WelririxControl { }

	public class SearchGridLayout : WelririxControl { }

	public class GridColumn : WelririxControl
	{
		public string Bind { get; set; }
	}

	// A grid holds its GridState; its rows are keyed by its first column.
	public class Grid : WelririxControl
	{
		public Grid() { Value = new GridState(); }

		public GridState State { get { return (GridState)Value; } }

		internal void LoadTable(DataTable table)
		{
			GridState state = new GridState();
			foreach (DataColumn column in table.Columns)
				state.Columns.Add(new GridColumn { ID = column.ColumnName, Bind = column.ColumnName });
			foreach (DataRow row in table.Rows)
			{
				GridState.GridRow gridRow = new GridState.GridRow(row[0]);
				for (int i = 0; i < table.Columns.Count; i++)
					gridRow.Cells.Add(new GridState.GridCell((GridColumn)state.Columns[i], row[i] is DBNull ? null : row[i]));
				state.Rows.Add(gridRow);
			}
			Value = state;
		}
	}

	public class GridState
	{
		public GridState()
		{
			Columns = new ArrayList();
			Rows = new GridRowCollection();
			SelectedRows = new GridRowCollection();
		}

		public ArrayList Columns { get; private set; }
		public GridRowCollection Rows { get; private set; }
		public GridRowCollection SelectedRows { get; private set; }
		public object SelectedKey { get; private set; }

		// The user selects the rows with these keys; the first is the selected key.
		internal void Select(string[] keys)
		{
			SelectedRows.Clear();
			SelectedKey = null;
			foreach (string key in keys)
				foreach (GridRow row in Rows)
					if (Convert.ToString(row.Key) == key)
					{
						SelectedRows.Add(row);
						if (SelectedKey == null) SelectedKey = row.Key;
					}
		}

		public class GridRowCollection : CollectionBase
		{
			internal void Add(GridRow row) { List.Add(row); }
		}

		public class GridRow
		{
			internal GridRow(object key)
			{
				Key = key;
				Cells = new GridCellCollection();
			}

			public object Key { get; private set; }
			public GridCellCollection Cells { get; private set; }
		}

		public class GridCellCollection : CollectionBase
		{
			internal void Add(GridCell cell) { List.Add(cell); }
		}

		public class GridCell
		{
			internal GridCell(GridColumn column, object value)
			{
				Column = column;
				Value = value;
			}

			public GridColumn Column { get; private set; }
			public object Value { get; private set; }
		}
	}
}
