using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		The site to add to an application or to change: its type and its ID.
	/// </summary>
	public class BldgAssociatedPropertySelect : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.DropDownBox ddbSiteType;
		protected Welririx.UI.Web.Controls.EditBox ebSiteID;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the header title and the Load handler
		/// are both set before the base page initializes.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.HeaderTitle = "Associated Site";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
