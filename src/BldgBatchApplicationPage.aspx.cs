/*
 * Code-behind for a page built on InfoViewerPage that names its applet by a fully qualified type
 * name and exposes two of its controls to other code in the same assembly. The name is assigned in
 * OnInit before base initialization and again in Page_Load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	public class BldgBatchApplicationPage : InfoViewerPage
	{
		/// <summary>
		/// ASP.NET fills these protected fields from the markup controls whose IDs match the field
		/// names, so renaming one without its markup ID leaves that field null.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn BuildingApplicationKeyColumn;
		protected Welririx.UI.Web.Controls.GridColumn AddressColumn;
		protected Welririx.UI.Web.Controls.GridColumn ModelHomeProjectColumn;
		protected Welririx.UI.Web.Controls.GridColumn BaseModelColumn;
		protected Welririx.UI.Web.Controls.GridColumn AssociatedProjectColumn;
		protected Welririx.UI.Web.Controls.GridColumn ModelOptionsColumn;
		protected Welririx.UI.Web.Controls.NavigationBar BatchApplicationNavBar;
		protected Welririx.UI.Web.Controls.EditBox ModelProjectApplicationEditBox;
		protected Welririx.UI.Web.Controls.Grid ModelOptionsGrid;
		protected Welririx.UI.Web.Controls.Grid LocationsGrid;
		protected Welririx.UI.Web.Controls.EditBox ProjectApplicationEditBox;
		protected Welririx.UI.Web.Controls.Grid BaseModelsGrid;
		protected Welririx.UI.Web.Controls.GridColumn modelNumberColumn;
		protected Welririx.UI.Web.Controls.GridColumn modelTitleColumn;
		protected Welririx.UI.Web.Controls.GridColumn CommentsColumn;
		protected Welririx.UI.Web.Controls.GridColumn optionModelKeyColumn;
		protected Welririx.UI.Web.Controls.GridColumn optionModelTitleColumn;
		protected Welririx.UI.Web.Controls.GridColumn optionCommentsColumn;
		protected Welririx.UI.Web.Controls.GridColumn Address;
		protected Welririx.UI.Web.Controls.GridColumn AddressKey;
		protected Welririx.UI.Web.Controls.GridColumn gcGridKey;
		protected Welririx.UI.Web.Controls.GroupBox PageGroupBox;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Same value as in OnInit, so the property holds this name at Load time as well.
			Applet = "Welririx.CDR.Building.BldgBatchApplicationApplet";
		}

		/// <summary>
		/// Internal, so code in this assembly can reach the navigation bar while the field stays
		/// protected.
		/// </summary>
		internal NavigationBar NavBar
		{
			get
			{
				return BatchApplicationNavBar;
			}
		}

		internal Grid BaseModelsGridControl
		{
			get
			{
				return BaseModelsGrid;
			}
		}

		protected override void OnInit(EventArgs e)
		{
			// Assigned before base.OnInit so the name is already in place when the base class runs
			// its own initialization.
			Applet = "Welririx.CDR.Building.BldgBatchApplicationApplet";

			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}

	}
}
