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
			return modal ? OpenModalWindow(url, 0, 0) : OpenWindow(url, 0, 0);
		}

		protected internal override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			if (m_searchOnOpen) result += PerformSearch(m_openWheres, false);
			return result;
		}

		// Searches the component of the applet's main page on the criteria and shows what it found in the page's grid.
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			BusObjPageCollection pages;
			GetMainBusObjPageCollection(out pages);
			Type type = ServerApplication.NewComponent(((BusObjPageItem)pages[0]).Moniker, null, CurrentUser).GetType();
			var table = (wheres ?? new DBOperativeCollection()).Search(type);
			View.Controls.OfType<Grid>().First().LoadTable(table);
			return table.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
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
			return CloseModalView(View.Controls.OfType<Grid>().First().State);
		}
	}
}
