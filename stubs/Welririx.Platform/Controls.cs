// Stand-in of the platform's web controls (Welririx.UI.Web.Controls): Mono's WebControls that hold the value the applet
// or the user set, what the page's markup binds them to, and the grid's state.
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	public class Page : System.Web.UI.Page
	{
		public string HeaderTitle { get; set; }
	}

	// What the platform reads and writes on every control: its id, its value and the component path it is bound to.
	public interface IWelririxControl
	{
		string ID { get; set; }
		object Value { get; set; }
		string Bind { get; set; }
	}

	public class WelririxControl : WebControl, IWelririxControl
	{
		public object Value { get; set; }
		public string Bind { get; set; }
	}

	public class EditBox : TextBox, IWelririxControl
	{
		public object Value { get { return Text; } set { Text = Converter.CastToString(value); } }
		public string Bind { get; set; }
	}

	public class TextButton : LinkButton, IWelririxControl
	{
		public object Value { get { return Text; } set { Text = Converter.CastToString(value); } }
		public string Bind { get; set; }
	}

	public class HTMLComments : EditBox { }

	public class CheckBox : WelririxControl
	{
		public CheckBox() { Value = false; }
	}

	public class DropDownBox : WelririxControl
	{
		public DropDownBox() { Value = ""; }
	}

	// A from/to range of a search criterion, typed as from..to.
	public class SearchRange : WelririxControl
	{
		public SearchRange() { Value = ""; }
	}

	public class NavigationBar : WelririxControl { }

	public class GroupBox : WelririxControl { }

	public class DropDownItem : WelririxControl { }

	public class Button : WelririxControl { }

	public class MenuCommand : WelririxControl { }

	public class SearchGridLayout : WelririxControl { }

	public class UserControlContainer : WelririxControl { }

	public class MapDrawer : WelririxControl { }

	public class GridMapCoordinatorControl : WelririxControl { }

	public class AssetControl : WelririxControl { }

	public class Label : WelririxControl { }

	public class GridColumn : WelririxControl { }

	// Commands that a handler gives the page in the browser: set the focus on a control, show a tab.
	public abstract class PageCommand { }

	public class CmdSetFocus : PageCommand
	{
		public CmdSetFocus(string controlId) { }
	}

	public class CmdSetCurrentTab : PageCommand
	{
		public CmdSetCurrentTab(string tabPaneId, string tab) { }
	}

	// A grid holds its GridState; the component its search lists is the grid's Moniker, set by the page's markup.
	public class Grid : WelririxControl
	{
		public Grid() { Value = new GridState(); }

		public GridState State { get { return (GridState)Value; } }

		public string Moniker { get; set; }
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

		// The rows of a table, keyed by its first column; a column's caption is the component path it shows.
		internal void Load(DataTable table)
		{
			Columns.Clear();
			Rows.Clear();
			Select(new string[0]);
			foreach (DataColumn column in table.Columns)
				Columns.Add(new GridColumn { ID = column.ColumnName, Bind = column.Caption });
			foreach (DataRow row in table.Rows)
			{
				GridRow gridRow = new GridRow(row[0]);
				for (int i = 0; i < table.Columns.Count; i++)
					gridRow.Cells.Add(new GridCell((GridColumn)Columns[i], row[i] is DBNull ? null : row[i]));
				Rows.Add(gridRow);
			}
		}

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

			public GridRow this[int index] { get { return (GridRow)List[index]; } }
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

			// The cell of the column bound to that path.
			public GridCell this[string bind] { get { return List.Cast<GridCell>().FirstOrDefault(c => c.Column.Bind == bind); } }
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
