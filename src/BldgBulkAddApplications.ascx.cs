/*
 * Code-behind for the grid of applications a group add created: it declares the grid and two of
 * its columns, and OnInit wires an empty Load handler.
 */
using System;
using System.Web.UI;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		The applications a group add created from the saved application.
	/// </summary>
	public class BldgBulkAddApplications : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gdApplication;
		protected Welririx.UI.Web.Controls.GridColumn gcApProdKey;
		protected Welririx.UI.Web.Controls.GridColumn gcFamilyEnum;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
