// Stand-in of the platform's web controls (Welririx.UI.Web.Controls): Mono's WebControls that hold the value the applet
// or the user set, what the page's markup binds them to, and the grid's state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	// The page in the browser, as the handlers command it (focus, tabs): the host shows none of these, but a tab filled
	// with a user control loads its controls into the applet's page, and a validation message is shown.
	public class Page : System.Web.UI.Page
	{
		public string HeaderTitle { get; set; }
		// The applet that owns the page, and the page's file.
		public string Applet { get; set; }
		public string ViewPage { get; internal set; } = "";

		internal Welririx.UI.Web.VisualApplet Owner { get; set; }

		// The commands the handlers gave the page.
		private readonly CommandCollection m_commands = new CommandCollection();
		public CommandCollection Commands { get { return m_commands; } }

		public Result AddCommand(Command command)
		{
			m_commands.Items.Add(command);
			if (command is CmdFillTab) ((CmdFillTab)command).Preload = Owner.FillTab;
			if (command is CmdSetValidationMsg) Owner.SetValidationMessage(((CmdSetValidationMsg)command).ControlId, ((CmdSetValidationMsg)command).Message);
			if (command is CmdSetControlValue) Owner.SetControlValue(((CmdSetControlValue)command).ControlId, ((CmdSetControlValue)command).Value);
			if (command is CmdShowTab) Owner.ShowTab((CmdShowTab)command);
			if (command is CmdSetControlAttribute) Owner.SetControlAttribute(((CmdSetControlAttribute)command).ControlId, ((CmdSetControlAttribute)command).Attribute, ((CmdSetControlAttribute)command).Value);
			return Result.Success;
		}
	}

	// A page that shows a record, naming the applet that owns it.
	public class InfoViewerPage : Page
	{
		public bool HasHeader { get; set; }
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

	// An edit box of numbers (DataType Number, set by the markup) gives its value as a number.
	public class EditBox : TextBox, IWelririxControl
	{
		public DataType DataType { get; set; }
		// an empty date shows as an empty box
		public object Value { get { return DataType == DataType.Number ? (object)Converter.CastToInt(Text) : Text; } set { Text = Converter.CastToString(Welririx.Core.Business.BusinessComponent.NullDate(value)); } }
		public string Bind { get; set; }
		public bool Required { get; set; }
		// Where the box stands on the page ("12px").
		public string Top { get; set; }
		public string Left { get; set; }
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

		public bool Required { get; set; }
		public bool IsVisible { get { return Visible; } set { Visible = value; } }
		public string DefaultValue { set { Value = value; } }

		public void AddItem(DropDownItem item) { Controls.Add(item); }
	}

	// A from/to range of a search criterion, typed as from..to.
	public class SearchRange : WelririxControl
	{
		public SearchRange() { Value = ""; }
		// The from and to boxes: the host types the range into the control itself.
		public ArrayList Items { get { return new ArrayList(); } }
	}

	public class NavigationBar : WelririxControl { }

	// A control removed from a group box is no longer shown.
	public class GroupBox : WelririxControl
	{
		public string GroupBoxTitle { get { return Converter.CastToString(Value); } set { Value = value; } }

		protected override ControlCollection CreateControlCollection() { return new GroupControls(this); }

		private class GroupControls : ControlCollection
		{
			public GroupControls(System.Web.UI.Control owner) : base(owner) { }

			public override void Remove(System.Web.UI.Control value)
			{
				value.Visible = false;
				base.Remove(value);
			}
		}
	}

	public class DropDownItem : WelririxControl
	{
		public string Text { get; set; }
		public string Image { get; set; }
	}

	public class Button : WelririxControl { }

	public class MenuCommand : WelririxControl { }

	public class SearchGridLayout : WelririxControl { }

	public class UserControlContainer : WelririxControl
	{
		public string AppletId { get; set; }
		public string AppletMoniker { get; set; }
	}

	public class MapDrawer : WelririxControl { }

	public class GridMapCoordinatorControl : WelririxControl { }

	public class AssetControl : WelririxControl
	{
		public bool AssetControlEnabled { get; set; }
		public bool AssetRequired { get; set; }
	}

	public class Label : WelririxControl
	{
		public string Text { get { return Converter.CastToString(Value); } set { Value = value; } }
		// The viewer a click on the label opens, and the right it needs.
		public string InfoViewer { get; set; }
		public int ZoomAccessId { get; set; }
	}

	// A text made of labels (declared by the markup's Label tags inside it).
	public class TextTemplate : WelririxControl
	{
		public TextTemplate() { Labels = new List<Label>(); }
		public List<Label> Labels { get; private set; }
	}

	// A pane of tabs (declared by the markup's TabPage tags), and the tab it shows.
	public class TabPane : WelririxControl
	{
		public TabPane() { Pages = new List<TabPage>(); }

		public List<TabPage> Pages { get; private set; }
		public TabPage Current { get; set; }
	}

	public class TabPage : WelririxControl
	{
		public TabPage() { }
		public TabPage(string id) { ID = id; }

		public string Title { get; set; }
		// The tab's id, icon, and the applet method that fills it.
		public string TabId { get; set; }
		public string Icon { get; set; }
		public string AppletId { get; set; }
		public string Method { get; set; }
		public string Moniker { get; set; }
	}

	// A box that shows a text of the server's (its Inner HTML).
	public class SubProcessBox : WelririxControl
	{
		public string Inner { get { return Converter.CastToString(Value); } set { Value = value; } }
	}

	// The attachments of a record, and the rights (0 granted, -1 refused) to see, add and delete them.
	public class AttachmentsCtl : WelririxControl
	{
		public int ViewAccessId { get; set; }
		public int AddAccessId { get; set; }
		public int DeleteAccessId { get; set; }
	}

	// A container whose user control binds to another component than its page's.
	public class UCCBindOverride : WelririxControl { }

	public class GroupArea : WelririxControl { }

	public enum DataType { Text, Number }

	public class GridColumn : WelririxControl
	{
		public GridColumn() { }

		public GridColumn(string id, string caption, string bind)
		{
			ID = id;
			Bind = bind;
			DisplayName = caption;
		}

		public GridColumn(string id, string caption) : this(id, caption, id) { }

		// The column's header, and the id the applet finds its cells by.
		public string DisplayName { get; set; }
		public string InternalColumnID { get; set; }

		public bool HideAlways { get; set; }
		public bool UseHTMLEditor { get; set; }
		public DataType DataType { get; set; }
		// The applet that a click on the column's cell opens, on the key of the ZoomColumn, and the method called back.
		public string Zoom { get; set; }
		public string ZoomColumn { get; set; }
		public string ZoomDelegate { get; set; }
	}

	// The column of a master grid that holds the rows of its sub-grid: those whose PrimaryColumn holds the master row's.
	public class GridSubColumnBind : GridColumn
	{
		public GridSubColumnBind() { Columns = new ArrayList(); }

		public string PrimaryColumn { get; set; }
		public ArrayList Columns { get; private set; }

		// The hidden columns that carry each row's style.
		public void AddStyleColumn() { }
	}

	// Commands that a handler gives the page in the browser: set the focus on a control, show a tab.
	// The scripts the page runs in the browser.
	public static class ControlUtils
	{
		// A script that finds the control of that id and names it by the variable.
		public static string GetFindControlScript(string variable, string controlId)
		{
			return "var " + variable + " = document.getElementById(\"" + controlId + "\");";
		}
	}

	public abstract class Command { }

	public class CommandCollection
	{
		public CommandCollection() { Items = new ArrayList(); }
		public ArrayList Items { get; private set; }
	}

	public abstract class PageCommand : Command { }

	public class CmdSetFocus : PageCommand
	{
		public CmdSetFocus(string controlId) { }
	}

	// Fills a tab with a user control: its controls become the applet's page.
	public class CmdFillTab : PageCommand
	{
		public CmdFillTab(string sourceId, string tabId, string url, bool modal, string title)
		{
			TabId = tabId;
			Url = url;
		}

		internal string TabId { get; private set; }
		internal string Url { get; private set; }
		internal Func<CmdFillTab, Result> Preload { get; set; }

		public Result PreloadChildControls() { return Preload(this); }
	}

	// Takes the entry with that text out of a drop-down's choices; the host shows no choices.
	public class CmdRemoveDropDownSelection : PageCommand
	{
		public CmdRemoveDropDownSelection(string dropDownId, string text) { }
	}

	// Sets an attribute of a control (visible, enabled, required, checked): the control's property of that name.
	public class CmdSetControlAttribute : PageCommand
	{
		public CmdSetControlAttribute(string controlId, string attribute, object value)
		{
			ControlId = controlId;
			Attribute = attribute;
			Value = value;
		}

		internal string ControlId { get; private set; }
		internal string Attribute { get; private set; }
		internal object Value { get; private set; }
	}

	// Puts a validation message on a control.
	public class CmdSetValidationMsg : PageCommand
	{
		public CmdSetValidationMsg(string controlId, string message)
		{
			ControlId = controlId;
			Message = message;
		}

		public string ControlId { get; private set; }
		internal string Message { get; private set; }
		// A message of the field rather than of the page.
		public bool FieldLevel { get; set; }
	}

	// The swap of a container's user control, as the browser gets it.
	public class CmdSwapView : PageCommand
	{
	}

	public class CmdSetInternalButtonDisabled : PageCommand
	{
		public CmdSetInternalButtonDisabled(string buttonId, bool disabled) { }
		public CmdSetInternalButtonDisabled(string navigationBarId, string buttonId, bool disabled) { }
	}

	// A message box: its kind and the buttons it answers with.
	public class CmdShowMessageBox : PageCommand
	{
		public enum MessageBoxType { OK, YesNo, Question, Information, Stop, mbYesNo = YesNo, OkOnly = OK }
		public enum MessageBoxButton { OK, Yes, No, mbNo = No }
	}

	// Shows or hides the tab of that title.
	public class CmdShowTab : PageCommand
	{
		public CmdShowTab(string tabPaneId, string title, bool show)
		{
			TabPaneId = tabPaneId;
			Title = title;
			Show = show;
		}

		internal string TabPaneId { get; private set; }
		internal string Title { get; private set; }
		internal bool Show { get; private set; }
	}

	// Sets a control's value in the browser.
	public class CmdSetControlValue : PageCommand
	{
		public CmdSetControlValue(string controlId, object value)
		{
			ControlId = controlId;
			Value = value;
		}

		internal string ControlId { get; private set; }
		internal object Value { get; private set; }
	}

	// Sets the title of a group box.
	public class CmdSetGroupTitle : CmdSetControlValue
	{
		public CmdSetGroupTitle(string groupBoxId, string title) : base(groupBoxId, title) { }
	}

	// Shows or hides an item of an action button's menu.
	public class CmdSetActionButtonCommandsVisibility : PageCommand
	{
		public CmdSetActionButtonCommandsVisibility(string buttonId, bool action, string commandId, bool visible) { }
	}

	// Runs a script in the browser; the host runs none.
	public class CmdRenderScript : PageCommand
	{
		public CmdRenderScript(string script) { }
	}

	// Sets an attribute of an action button of the page's header.
	public class CmdSetActionButtonAttribute : PageCommand
	{
		public CmdSetActionButtonAttribute(string buttonId, bool action, string attribute, string value) { }
	}

	public class CmdSetCurrentTab : PageCommand
	{
		public CmdSetCurrentTab(string tabPaneId, string tab) { }
	}

	// A grid holds its GridState; the component its search lists is the grid's Moniker, and the column that keys its
	// rows its KeyColumn (else its first), both set by the page's markup.
	public class Grid : WelririxControl
	{
		public Grid() { Value = new GridState(); }

		// The grid's state knows the grid's id.
		public override string ID { get { return base.ID; } set { base.ID = value; State.ID = value; } }

		public GridState State { get { return (GridState)Value; } }

		public string Moniker { get; set; }
		public bool CanAdd { get { return State.CanAdd; } set { State.CanAdd = value; } }
		public bool CanDelete { get { return State.CanDelete; } set { State.CanDelete = value; } }
		public bool CanEdit { get { return State.CanEdit; } set { State.CanEdit = value; } }
		// How the grid sizes in the browser; the host shows every row.
		public bool FollowsBottomEdge { get; set; }
		public bool FollowsRightEdge { get; set; }
		// Of the bound collection's items, those whose property holds the value ("isLinkedLocation=True"); set by the markup.
		public string Filter { get; set; }
		// Rows keyed by their key column rather than their place: the stand-in's rows always are.
		public bool UseBindForId { get; set; }
		public string KeyColumn { get { return State.KeyColumn; } set { State.KeyColumn = value; } }
		public GridColumnCollection Columns { get { return State.Columns; } }
		public object SelectedKey { get { return State.SelectedKey; } set { State.SelectRowByKey(value, true); } }
		public string AddRow(string key) { return State.AddRow(key); }
		public void SetCellData(string rowId, string columnId, object value) { State.SetCellData(rowId, columnId, value); }
		public DataTable SubDataSource { set { State.SubDataSource = value; } }

		public Result AddData(DataTable table) { return State.AddData(table); }

		public void SetRowForeground(DataRow row, Color color) { State.SetRowForeground(row, color); }

		public Result SetRowForeground(string key, Color color) { return State.Style(key, null, row => row.Foreground = color); }

		// The host shows no backgrounds and fonts: these only find the row.
		public Result SetRowBackground(string key, Color color) { return State.Style(key, null, row => { }); }

		public Result SetRowStyle(string key, bool bold, bool italic, bool underline) { return State.Style(key, null, row => { }); }

		public Result SetCellForeground(string key, string columnId, Color color) { return State.SetCellForeground(key, columnId, color); }
	}

	public class GridColumnCollection : ArrayList
	{
		public new GridColumn this[int index] { get { return (GridColumn)base[index]; } set { base[index] = value; } }
	}

	public class GridState
	{
		public GridState()
		{
			Columns = new GridColumnCollection();
			Rows = new GridRowCollection();
			SelectedRows = new GridRowCollection();
			DeletedKeys = new ArrayList();
			AddedRows = new GridRowCollection();
			UpdatedRows = new GridRowCollection();
		}

		public GridColumnCollection Columns { get; private set; }
		public GridRowCollection Rows { get; private set; }
		public GridRowCollection SelectedRows { get; private set; }
		public object SelectedKey { get; internal set; }
		// The keys of the rows the user deleted; the rows the user added or changed in the grid's editor (the host edits
		// no grid row: there are none).
		public ArrayList DeletedKeys { get; private set; }
		public GridRowCollection AddedRows { get; private set; }
		public GridRowCollection UpdatedRows { get; private set; }
		// What the grid lets the user do with its rows.
		public bool CanAdd { get; set; }
		public bool CanDelete { get; set; }
		public bool CanEdit { get; set; }
		internal string KeyColumn { get; set; }
		// The id of the column that keys the rows.
		public Result ClearSelections()
		{
			Select(new string[0]);
			return Result.Success;
		}

		public string PrimaryColumn { get { return KeyColumn ?? (Columns.Count > 0 ? ((GridColumn)Columns[0]).ID : null); } }
		public string ID { get; internal set; }

		// The columns that the markup declares in the grid, by the paths they show (a component's path shows its code);
		// where there are none, all are shown.
		internal List<GridColumn> Declared = new List<GridColumn>();

		// The rows of a table, keyed by the key column; a column's caption is the component path it shows.
		internal void Load(DataTable table, List<Welririx.Core.Business.BusinessComponent> items = null)
		{
			if (Declared.Count > 0)
			{
				DataTable shown = new DataTable();
				var columns = new List<DataColumn>();
				foreach (GridColumn declared in Declared)
				{
					DataColumn column = table.Columns.Cast<DataColumn>().FirstOrDefault(c => c.Caption == declared.Bind || c.Caption == declared.Bind + ".Code");
					// a path through a part of the items that is not one of their fields (CommonPlanCopy.CopyNumber), or to an
					// enum, whose value the cell holds
					if (items != null && items.Count > 0 && items.Count == table.Rows.Count
						&& (column == null || Welririx.Core.Business.BusinessComponent.GetPath(items[0], declared.Bind) is Enum))
					{
						column = table.Columns.Add(declared.Bind + "#", typeof(object));
						column.Caption = declared.Bind;
						for (int i = 0; i < items.Count; i++)
						{
							object value = Welririx.Core.Business.BusinessComponent.GetPath(items[i], declared.Bind);
							if (value is Welririx.Core.Business.BusinessComponent) value = value.GetType().GetProperty("Code") != null ? value.GetType().GetProperty("Code").GetValue(value) : value.ToString();
							table.Rows[i][column] = Welririx.Core.Business.BusinessComponent.NullDate(value) ?? DBNull.Value;
						}
					}
					if (column == null) continue;
					columns.Add(column);
					shown.Columns.Add(declared.ID, column.DataType).Caption = declared.Bind;
				}
				foreach (DataRow row in table.Rows)
					shown.Rows.Add(columns.Select(c => row[c]).ToArray());
				table = shown;
			}
			m_data = null;
			// a column the applet added keeps what it set on it
			List<GridColumn> added = Columns.Cast<GridColumn>().ToList();
			Columns.Clear();
			Rows.Clear();
			Select(new string[0]);
			foreach (DataColumn column in table.Columns)
				Columns.Add(added.FirstOrDefault(c => c.ID == column.ColumnName) ?? new GridColumn { ID = column.ColumnName, Bind = column.Caption });
			foreach (DataRow row in table.Rows)
				Rows.Add(NewRow(row, Columns));
		}

		private GridRow NewRow(DataRow row, IList columns)
		{
			int key = KeyColumn != null && row.Table.Columns.Contains(KeyColumn) ? row.Table.Columns.IndexOf(KeyColumn) : 0;
			GridRow gridRow = new GridRow(row[key]) { Source = row };
			for (int i = 0; i < row.Table.Columns.Count; i++)
				gridRow.Cells.Add(new GridCell(i < columns.Count ? (GridColumn)columns[i] : new GridColumn(row.Table.Columns[i].ColumnName, "", row.Table.Columns[i].ColumnName), row[i] is DBNull ? null : row[i]));
			return gridRow;
		}

		// The grid's data is the table's rows.
		public Result AddData(DataTable table)
		{
			Load(table);
			return Result.Success;
		}

		// The rows of the sub-grid: each under the master row whose primary column holds the same value.
		public DataTable SubDataSource
		{
			set
			{
				GridSubColumnBind sub = Columns.OfType<GridSubColumnBind>().First();
				foreach (GridRow master in Rows)
				{
					master.Children.Clear();
					foreach (DataRow row in value.Rows)
						if (Equals(Convert.ToString(row[sub.PrimaryColumn]), Convert.ToString(master.Source[sub.PrimaryColumn])))
							master.Children.Add(NewRow(row, new ArrayList()));
				}
			}
		}

		// The page shows the grid's state as it is at each show.
		public Result Refresh(bool reload) { return Result.Success; }

		public void ClearData()
		{
			m_data = null;
			Rows.Clear();
			Select(new string[0]);
		}

		// A new row of that key; its id is the key.
		public string AddRow(string key)
		{
			Rows.Add(new GridRow(key));
			m_data = null;
			return key;
		}

		public void ClearColumns() { Columns.Clear(); }

		public void AddColumn(GridColumn column) { Columns.Add(column); }

		// The column whose cells key the rows.
		public void SetKeyColumn(GridColumn column) { KeyColumn = column.ID; }

		// Selects the row of that key (or unselects it), also where the grid lists it only when it shows again.
		public Result SelectRowByKey(object key, bool select)
		{
			GridRow row = Rows.Cast<GridRow>().FirstOrDefault(r => Convert.ToString(r.Key) == Convert.ToString(key)) ?? new GridRow(key);
			if (!select) return Unselect(row);
			if (!SelectedRows.Cast<GridRow>().Any(r => Convert.ToString(r.Key) == Convert.ToString(key))) SelectedRows.Add(row);
			if (SelectedKey == null) SelectedKey = row.Key;
			return Result.Success;
		}

		private Result Unselect(GridRow row)
		{
			string[] keys = SelectedRows.Cast<GridRow>().Select(r => Convert.ToString(r.Key)).Where(k => k != Convert.ToString(row.Key)).ToArray();
			Select(keys);
			return Result.Success;
		}

		// The grid's rows as a view of a table, its columns named by their ids.
		private DataView m_data;
		public DataView Data
		{
			get
			{
				if (m_data != null) return m_data;
				DataTable table = new DataTable();
				foreach (GridColumn column in Columns) table.Columns.Add(column.ID, typeof(string));
				foreach (GridRow row in Rows)
					table.Rows.Add(Columns.Cast<GridColumn>().Select(c => row.Cells[c.ID] == null ? null : Convert.ToString(row.Cells[c.ID].Value)).ToArray());
				return m_data = new DataView(table);
			}
		}

		// Selects (or unselects) the row of the grid's data.
		public void SelectRow(DataRow row, bool select)
		{
			SelectRowByKey(Rows[row.Table.Rows.IndexOf(row)].Key, select);
		}

		// The cell of the row of that id in the column of that id (as the browser's grid holds it: text), the column
		// added where the grid has none.
		public void SetCellData(string rowId, string columnId, object value)
		{
			m_data = null;
			GridColumn column = Columns.Cast<GridColumn>().FirstOrDefault(c => c.ID == columnId);
			if (column == null) Columns.Add(column = new GridColumn(columnId, columnId, columnId));
			foreach (GridRow row in Rows.Cast<GridRow>().Where(r => Convert.ToString(r.Key) == rowId))
			{
				row.Cells.Remove(columnId);
				row.Cells.Add(new GridCell(column, value == null ? null : Convert.ToString(value)));
			}
		}

		// The cell of the row of that id in that column.
		public void SetCellValue(string rowId, GridColumn column, object value) { SetCellData(rowId, column.ID, value); }

		// The user marks the rows with these keys deleted.
		internal void Delete(string[] keys)
		{
			DeletedKeys.Clear();
			foreach (GridRow row in Rows)
				if (keys.Contains(Convert.ToString(row.Key))) DeletedKeys.Add(row.Key);
		}

		public void SetRowForeground(DataRow row, Color color)
		{
			foreach (GridRow gridRow in Rows.Cast<GridRow>().SelectMany(r => new[] { r }.Concat(r.Children.Cast<GridRow>())).Where(r => r.Source == row))
				gridRow.Foreground = color;
		}

		public Result SetCellForeground(string key, string columnId, Color color)
		{
			return Style(key, columnId, row => row.Cells.Cast<GridCell>().First(c => c.Column.ID == columnId).Foreground = color);
		}

		// Styles the (master) rows of that key.
		internal Result Style(string key, string columnId, Action<GridRow> style)
		{
			GridRow[] rows = Rows.Cast<GridRow>().Where(r => Convert.ToString(r.Key) == key && (columnId == null || r.Cells.Cast<GridCell>().Any(c => c.Column.ID == columnId))).ToArray();
			foreach (GridRow row in rows) style(row);
			return rows.Length == 0 ? Result.NoDataFound : Result.Success;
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
				Children = new GridRowCollection();
			}

			public object Key { get; private set; }
			public GridCellCollection Cells { get; private set; }
			public GridRowCollection Children { get; private set; }
			public Color Foreground { get; internal set; }
			internal DataRow Source { get; set; }
		}

		public class GridCellCollection : CollectionBase
		{
			internal void Add(GridCell cell) { List.Add(cell); }

			internal void Remove(string columnId)
			{
				GridCell cell = List.Cast<GridCell>().FirstOrDefault(c => c.Column.ID == columnId);
				if (cell != null) List.Remove(cell);
			}

			// The cell of the column bound to that path, or of that id.
			public GridCell this[string bind] { get { return List.Cast<GridCell>().FirstOrDefault(c => c.Column.Bind == bind || c.Column.ID == bind); } }

			// The cell of the column that the applet knows by that id.
			public GridCell GetByInternalColumnID(string id) { return List.Cast<GridCell>().FirstOrDefault(c => c.Column.InternalColumnID == id || c.Column.ID == id || c.Column.Bind == id); }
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
			public Color Foreground { get; internal set; }
		}
	}

	// The address module's control for an address on another module's page.
	public class AddressControlBase : WelririxControl
	{
		public enum ControlType { Edit, Display }

		public ControlType Type { get; set; }
		public bool Required { get; set; }
	}
}

namespace Welririx.Property
{
	// The address control holds the address module's applet, which answers for the address in it (its key).
	public class AddressControl : Welririx.UI.Web.Controls.AddressControlBase
	{
		private Welririx.UI.Web.VisualDelegate m_applet;

		internal Welririx.UI.Web.VisualDelegate Applet(RunContext run)
		{
			if (m_applet == null)
			{
				AddressFullApplet applet = (AddressFullApplet)Welririx.UI.Web.VisualApplet.Create(typeof(AddressFullApplet).FullName, run);
				applet.Control = this;
				m_applet = new Welririx.UI.Web.VisualDelegate(applet);
			}
			return m_applet;
		}
	}
}
