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
	/// Summary description for BldgGroupPlanCopyConditions.
	/// </summary>
	public class BldgGroupPlanCopyConditions : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Each field is bound by ID from the markup. A rename needs a matching change there.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbBldgWorkBenchEdit;
		protected Welririx.UI.Web.Controls.Grid gPlanConds;
		protected Welririx.UI.Web.Controls.EditBox ebAppNo;
		protected Welririx.UI.Web.Controls.Button btnCopy;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

		#region Event Handlers

		/// <summary>
		/// Empty, but still attached in InitializeComponent, so it must keep the EventHandler
		/// signature.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{

		}
		#endregion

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
	}
}
