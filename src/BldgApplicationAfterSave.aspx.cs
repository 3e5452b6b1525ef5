using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for BldgApplicationAfterSave.
	/// </summary>
	public class BldgApplicationAfterSave : Welririx.UI.Web.Controls.Page
	{
		#region Web Form controls
		/// <summary>
		/// Each field is bound to the markup control with the same ID, so a field renamed here but
		/// not in the markup stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.TextTemplate TextTemplate1;
		protected Welririx.UI.Web.Controls.TextTemplate TextTemplate2;
		protected Welririx.UI.Web.Controls.TextTemplate Texttemplate3;
		protected Welririx.UI.Web.Controls.TextTemplate Texttemplate4;
		protected Welririx.UI.Web.Controls.TextTemplate ttTitle;
		protected Welririx.UI.Web.Controls.TextTemplate ttGroupAdd;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.UserControlContainer uccBulkAddApplications;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		#endregion

		/// <summary>
		/// Page_Load Method
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so the Load handler is attached before
			// the base page handles Init.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
