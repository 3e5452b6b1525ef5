using System;
using Welririx.UI.Web.Controls;
namespace Welririx.CDR.Building
{
	/// <summary>
	///		The Valuation Setup popup: a use group, construction type and modifier to search by, and the grid of the
	///		setups found.
	/// </summary>
	public abstract class BldgValuationSetupPopup : System.Web.UI.UserControl
	{
		protected EditBox ebUseGroup;
		protected EditBox ebConstructionType;
		protected EditBox ebModifier;
		protected Grid gdSearch;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
