// Stand-in of the platform's search applet (Welririx.Search): a page with criteria and a grid of what the search found.
using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
	public abstract class SearchApplet : VisualApplet
	{
		private bool m_searchOnOpen;
		private DBOperativeCollection m_openWheres;

		public bool SearchPerformToWindow { get; set; }

		protected virtual string PageUrl { get { return ""; } }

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

		// Searches the components like the one of the applet's main page: those that match what is set on it and meet
		// the criteria; the page's grid shows what it found.
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			BusObjPageCollection pages;
			GetMainBusObjPageCollection(out pages);
			BusObjPageItem main = (BusObjPageItem)pages[0];
			var example = CompList.GetByID(main.ID) ?? ServerApplication.NewComponent(main.Moniker, null, CurrentUser);
			var table = (wheres ?? new DBOperativeCollection()).Search((BusinessComponent)example);
			View.Controls.OfType<Grid>().First().LoadTable(table);
			return table.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		// The Search button.
		public virtual Result PerformSearch()
		{
			return PerformSearch(null, false);
		}

		// The Clear button: empties the criteria and the grid.
		public virtual Result ClearForm()
		{
			foreach (WelririxControl control in View.Controls)
				if (control is EditBox) control.Value = "";
				else if (control is Grid) control.Value = new GridState();
			return Result.Success;
		}

		// The select action: the popup closes and hands its grid's state, with the selected rows, to its caller.
		public Result OnSelect()
		{
			return CloseView(View.Controls.OfType<Grid>().First().State);
		}
	}
}
