using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		Change Model, second page: the project's base models and the options of the one selected.
	/// </summary>
	public class ModelHomePage2 : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		/// <summary>
		/// One grid for the project's base models, one for the options of the selected model; this
		/// page code fills neither.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gModelHomeBase;
		protected Welririx.UI.Web.Controls.Grid gModelHomeOptions;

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
