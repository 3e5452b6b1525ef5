using System;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// The fee transactions of an application where CDR Billing is not licensed: the page without the billing grid,
	/// which BuildingViewTransactionApplet opens and loads nothing into.
	/// </summary>
	public class BuildingViewTransaction : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbTransactions;
		protected Welririx.UI.Web.Controls.Grid gFeeTransactions;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// InitializeComponent runs before base.OnInit, so the header title is set before the
			// base page initialises.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			base.HeaderTitle = "Transactions";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
