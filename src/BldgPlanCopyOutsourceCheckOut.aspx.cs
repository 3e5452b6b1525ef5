/*
 * Code-behind for the outsource check-out page; it declares references to the page's controls and
 * adds no behaviour of its own, since Page_Load is empty.
 */
namespace Welririx.CDR.Building {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web;
	using Welririx.CDR;


	public class BldgPlanCopyOutsourceCheckOut : Welririx.UI.Web.Controls.Page {
		protected Welririx.UI.Web.Controls.NavigationBar nbPlanCopyEdit;
		protected Welririx.UI.Web.Controls.Grid gPlanCopy;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		/// <summary>
		/// ebLocation, ebStatusDate, gPlanCopy and htmlComments share names with the control ids
		/// the check-out applet reads through GetControlValue, so renaming one here needs the same
		/// change there.
		/// </summary>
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

		protected override void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so the Load handler is attached during Init, before
			// the Load event fires.
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
