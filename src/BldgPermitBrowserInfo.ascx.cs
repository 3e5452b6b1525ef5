namespace Welririx.CDR.Building
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web.Controls;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// Summary description for BldgPermitBrowserInfo.
	/// </summary>
	public class BldgPermitBrowserInfo : System.Web.UI.UserControl
	{
		/// <summary>
		/// Each field is assigned from the markup control with the same ID. Renaming one without
		/// the markup leaves it null.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebState;
		protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
		protected Welririx.UI.Web.Controls.GroupBox gbProcStatus;
		protected Welririx.UI.Web.Controls.EditBox ebProcessed;
		protected Welririx.UI.Web.Controls.EditBox ebIssuedDate;
		protected Welririx.UI.Web.Controls.EditBox ebFinalDttm;
		protected Welririx.UI.Web.Controls.EditBox ebTempCOODttm;
		protected Welririx.UI.Web.Controls.EditBox ebCOODttm;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDttm;
		protected Welririx.UI.Web.Controls.GroupBox gbStatusDates;
		protected Welririx.UI.Web.Controls.EditBox ebAPNo;
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;
		protected Welririx.UI.Web.Controls.Grid gStatus;
	
		/// <summary>
		/// Attached to Load by InitializeComponent. It reads none of the status or date boxes.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// The handler is attached before base.OnInit, so it is in place ahead of Init and Load.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion		
	}
}
