using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building {
	public class BldgApplViewerRelationShipEditorChild : Welririx.UI.Web.Controls.Page {
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.EditBox ebAppNo;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
	
		private void Page_Load(object sender, System.EventArgs e) {}
		
		protected override void OnInit(EventArgs e) {
			// Applet is set before base.OnInit, so it is in place when the base page's Init runs.
			// InitializeComponent assigns the same value again.
			base.Applet = "Welririx.CDR.Building.BldgApplicationViewerApplet";
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 	Required method for Designer support - do not modify
		/// 	the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		
		{
			base.Applet = "Welririx.CDR.Building.BldgApplicationViewerApplet";
			
			// This call is required by the ASP.NET Web Form Designer.
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
