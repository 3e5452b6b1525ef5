namespace Welririx.CDR.Building {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web;

	/// <summary>
	/// Code-behind for the parcel block: declared controls and an empty Load handler, nothing else.
	/// </summary>
	public class InfoParcel : System.Web.UI.UserControl {
		protected Welririx.UI.Web.Controls.EditBox ebParcelID;
		protected Welririx.UI.Web.Controls.GroupBox hgbParcel;

		private void Page_Load(object sender, System.EventArgs e) {
		}

		protected override void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Handlers are wired before base.OnInit runs.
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
