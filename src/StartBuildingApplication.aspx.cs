using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		Start Application: the application type, the project and planning numbers, and the tabs of the sites,
	///		applicants, job description, model homes and details.
	/// </summary>
	public class StartBuildingApplication : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.EditBox APTypeEditBox;
		protected Welririx.UI.Web.Controls.EditBox ebProjNumber;
		protected Welririx.UI.Web.Controls.EditBox ebPlanNumber;
		protected Welririx.UI.Web.Controls.Button btnSave;
		protected Welririx.UI.Web.Controls.Button btnStartInfo;
		protected Welririx.UI.Web.Controls.TabPane tpApplInfo;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			// InitializeComponent runs before base.OnInit, so HeaderTitle and the Load handler are
			// already set when the Init event is raised.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.HeaderTitle = "Start Application";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
