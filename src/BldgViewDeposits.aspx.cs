using System;
using System.Web.Caching;
using System.Web;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for BldgViewDeposits.
	/// </summary>
	public partial class BldgViewDeposits : Page
	{
		protected Welririx.UI.Web.Controls.Grid gDepositAccts;
		protected Welririx.UI.Web.Controls.NavigationBar NBBldgViewDeposits;

		/// <summary>
		/// The title is also set in InitializeComponent; this sets it again on every load.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			//Reset the IE page title
			HeaderTitle = "Deposit Accounts";
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent must run before base.OnInit so the Load handler is attached in
			// time.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			//Reset the IE page title
			this.HeaderTitle = "Deposit Accounts";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
