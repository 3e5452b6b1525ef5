using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		The conditions of an application, in the page of the screen that contains BldgConditionGridApplet.
	/// </summary>
	public class BldgConditionGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gConditions;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			// InitializeComponent runs before base.OnInit, so the Load handler is attached before
			// base initialisation.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
