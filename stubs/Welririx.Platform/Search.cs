// Stand-in of the platform's search applet (Welririx.Search): a page with criteria and a grid of what the search found.
using System;
using System.Collections;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Search
{
	public abstract class SearchApplet : VisualApplet
	{
		// The id under which the page posts the name of its search grid.
		public const string EditBoxGridName = "searchEditBoxGridName";

		private bool m_searchOnOpen;
		private DBOperativeCollection m_openWheres;

		public bool SearchPerformToWindow { get; set; }
		public string DefaultTitle { get; set; }

		// Each record is listed once: the store's search gives distinct rows.
		public bool UseDistinctSelect { get; set; }

		public virtual Result InitView() { return InitView(false, PageUrl); }

		protected Result InitView(string url) { return InitView(false, false, url, null); }

		protected Result InitView(bool modal, string url) { return InitView(modal, false, url, null); }

		protected Result InitView(bool modal, string url, DBOperativeCollection wheres) { return InitView(modal, true, url, wheres); }

		protected Result InitView(bool modal, bool search, string url) { return InitView(modal, search, url, null); }

		// Opens the search page; with search set, the search runs on the given criteria once the page is loaded.
		protected Result InitView(bool modal, bool search, string url, DBOperativeCollection wheres)
		{
			m_searchOnOpen = search;
			m_openWheres = wheres;
			return OpenWindow(url, 0, 0);
		}

		protected internal override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			if (m_searchOnOpen) result += PerformSearch(m_openWheres, false);
			return result;
		}

		// The bound fields of a search page are its criteria: they keep what is typed.
		internal override void FillBoundControls(Func<IWelririxControl, bool> which = null) { }

		internal override Result PostBoundControls() { return Result.Success; }

		internal override Hashtable ControlValues()
		{
			Hashtable values = base.ControlValues();
			Grid grid = Controls.OfType<Grid>().FirstOrDefault();
			if (grid != null) values[EditBoxGridName] = grid.ID;
			return values;
		}

		// Searches the components of the applet's main page (else of its grid's moniker): those that match what is set on
		// the component, the criteria typed into the page's bound fields and the given criteria; the grid shows them.
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			return Search(new ArrayList { wheres ?? new DBOperativeCollection() }, null);
		}

		protected Result PerformSearch(DBOperativeCollection wheres, bool substitute, SqlBuilder tables)
		{
			return Search(new ArrayList { wheres }, tables);
		}

		// The union of the searches on each collection of criteria.
		protected Result PerformSearch(ArrayList wheresList, SqlBuilder tables, UnionType union)
		{
			return Search(wheresList, tables);
		}

		protected Result PerformSearchAddingWhereOps(DBOperativeCollection wheres)
		{
			return PerformSearch(wheres, false);
		}

		private Result Search(ArrayList wheresList, SqlBuilder tables)
		{
			BusObjPageCollection pages;
			GetMainBusObjPageCollection(out pages);
			Grid grid = Controls.OfType<Grid>().First();
			object example = pages.Count > 0
				? CompList.GetByID(((BusObjPageItem)pages[0]).ID) ?? NewComponent(((BusObjPageItem)pages[0]).Moniker)
				: NewComponent(grid.Moniker);
			var union = wheresList.Cast<DBOperativeCollection>().Select(wheres =>
			{
				DBOperativeCollection all = new DBOperativeCollection();
				foreach (IWelririxControl control in Controls.Where(c => c.Bind != null && !(c is GridColumn) && Converter.CastToString(c.Value).Trim().Length > 0))
					if (control is SearchRange)
					{
						// from..to, either end may be left open
						string[] range = Converter.CastToString(control.Value).Split(new[] { ".." }, StringSplitOptions.None);
						if (range[0].Trim().Length > 0) all.Add(new IDOperativeByCommonID("", control.Bind, ComparisonOperator.GreaterThanOrEqual, range[0].Trim()));
						if (range.Length > 1 && range[1].Trim().Length > 0) all.Add(new IDOperativeByCommonID("", control.Bind, ComparisonOperator.LessThanOrEqual, range[1].Trim()));
					}
					else
						all.Add(new IDOperativeByCommonID("", control.Bind, ComparisonOperator.Like, Converter.CastToString(control.Value).Trim()));
				all.AddRange(wheres);
				return all;
			}).ToList();
			DataTablePager table = DBOperativeCollection.Search((BusinessComponent)example, union, tables == null ? null : tables.OrderBy);
			Result result = LoadGridData(table, grid.State);
			return table.Rows.Count == 0 ? result + Result.NoDataFound : result;
		}

		protected virtual Result LoadGridData(DataTablePager table, GridState gridState)
		{
			gridState.Load(table);
			return Result.Success;
		}

		// The Search button.
		public virtual Result PerformSearch()
		{
			return PerformSearch(null, false);
		}

		// The Clear button: empties the criteria and the grid.
		public virtual Result ClearForm()
		{
			return ForcedClearForm();
		}

		// Gives each control the value of a new one, but those that the applet clears itself.
		protected Result ForcedClearForm()
		{
			foreach (IWelririxControl control in Controls)
				if (!OnClearingControlValue(control.ID, control.Value))
					control.Value = ((IWelririxControl)Activator.CreateInstance(control.GetType())).Value;
			return Result.Success;
		}

		// True where the applet has cleared the control itself.
		protected virtual bool OnClearingControlValue(string controlId, object currentValue)
		{
			return false;
		}

		// The select action: the popup closes and hands its grid's state, with the selected rows, to its caller.
		public virtual Result OnSelect()
		{
			return CloseView(Controls.OfType<Grid>().First().State);
		}
	}

	// The platform's generic popup: the records of the component that holds a field, searched by a value of that field.
	public class SystemPopupSearchApplet : SearchApplet
	{
		public Result InitView(string moniker, string bind)
		{
			BusinessComponent owner = (BusinessComponent)NewComponent(moniker);
			string[] path = bind.Split('.');
			object holder = path.Length > 2 ? BusinessComponent.GetPath(owner, string.Join(".", path.Skip(1).Take(path.Length - 2))) : owner;
			SaveStateValue("Moniker", holder.GetType().FullName);
			SaveStateValue("Field", holder.GetType().Name + "." + path.Last());
			return InitView(true, true, "/SystemPopupSearch.ascx");
		}

		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			Grid grid = Controls.OfType<Grid>().First();
			grid.Moniker = (string)GetStateValue("Moniker");
			IWelririxControl criterion = Controls.First(c => c.ID.EndsWith("ebSearch"));
			criterion.Bind = (string)GetStateValue("Field");
			return base.PerformSearch(wheres, substitute);
		}
	}

	public abstract class SystemPopupSearch : System.Web.UI.UserControl
	{
		protected EditBox ebSearch;
		protected Grid gdSearch;
	}
}
