using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		The sites typed in for a group add: one new application on each.
	/// </summary>
	public class BldgBulkAddAddressParcel : System.Web.UI.UserControl
	{
		/// <summary>
		/// The applet finds this grid by the fragment "grAddressProperties" to refresh it and read
		/// deletions.
		/// </summary>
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
