using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		The primary site of the source of a group add, which each new application gets.
	/// </summary>
	public class BldgBulkAddAddressParcelReadOnly : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid grAddressProperties;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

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
