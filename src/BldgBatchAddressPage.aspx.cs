using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		The site of a model-home batch row: its kind, and the address, the lots and blocks or the parcels to choose from.
	/// </summary>
	public class BldgBatchAddressPage : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar BatchApplicationNavBar;
		protected Welririx.UI.Web.Controls.DropDownBox ddbSiteType;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddressParcelSwap;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent runs ahead of base.OnInit, so Page_Load is wired to Load before the
		/// base page initializes.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
