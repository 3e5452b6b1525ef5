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
	/// Summary description for BldgApplicationDetailLog.
	/// </summary>
	public class BldgApplicationDetailLog : Welririx.UI.Web.Controls.Page
	{
		#region Web Form controls
		/// <summary>
		/// Fields are bound to markup controls by matching ID, including the three grid columns, so
		/// names here and in the markup must agree.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
		protected Welririx.UI.Web.Controls.Grid gDetailsLog;
		#endregion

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
			// InitializeComponent runs before base.OnInit so the Load handler is in place before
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
