/*
 * Declares the controls of a plan-copy check-in page: the copy grid, the location and status date
 * boxes, the status items and the comments. ASP.NET fills each field from the markup control of
 * the same id.
 */
namespace Welririx.CDR.Building {
	using System;
	using Welririx.UI.Web.Controls;

	public class BldgPlanCopyOutsourceCheckIn : Welririx.UI.Web.Controls.Page {
		protected Welririx.UI.Web.Controls.NavigationBar nbPlanCopyEdit;
		protected Welririx.UI.Web.Controls.Grid gPlanCopy;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
		protected Welririx.UI.Web.Controls.EditBox ebStatusDate;
		protected Welririx.UI.Web.Controls.DropDownItem ddiCheckedIn;
		protected Welririx.UI.Web.Controls.DropDownItem ddiReviewer;
		protected Welririx.UI.Web.Controls.DropDownItem ddiApplicant;
		protected Welririx.UI.Web.Controls.DropDownItem ddiOutsource;
		protected Welririx.UI.Web.Controls.GridColumn gcPlanCopyId;
		protected Welririx.UI.Web.Controls.GroupBox gbComments;
		protected Welririx.UI.Web.Controls.HTMLComments htmlComments;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.GroupBox PageGroupBox;

		private void Page_Load(object sender, System.EventArgs e) {
		}

		/// <summary>
		/// The Load handler is attached before base.OnInit runs; Page_Load itself does nothing.
		/// </summary>
		protected override void OnInit(EventArgs e) {
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent() {
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
