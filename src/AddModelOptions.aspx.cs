/*
 * Code-behind for the popup page that holds the gModelOptions grid, which AddModelOptionsApplet
 * fills. OnInit only attaches an empty Load handler and then runs the base initialization.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Welririx.CDR.Building
{

	public class AddModelOptions : Welririx.UI.Web.Controls.Page
	{

		protected Welririx.UI.Web.Controls.Grid gModelOptions;
		protected Welririx.UI.Web.Controls.GroupBox gbModels;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

	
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
			this.Load +=new EventHandler(Page_Load);
		}

	}
}
