namespace Welririx.CDR.Building {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web;
	using Welririx.Core;
	using Welririx.CDR;

	public class BldgPrimaryCheck : Page {
		protected System.Web.UI.WebControls.Label Label1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		private void Page_Load(object sender, System.EventArgs e) {
		}

		protected override void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Designer setup runs before base.OnInit so the Load handler and HeaderTitle are in
			// place before the base initialization runs; Page_Load is empty, so loading adds
			// nothing.
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {   
			this.Load += new System.EventHandler(this.Page_Load);
			this.HeaderTitle = "Primary Applicant Confirmation";
		}
	}
}
