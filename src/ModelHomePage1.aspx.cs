using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		Change Model, first page: the model home project of the application.
	/// </summary>
	public class ModelHomePage1 : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.EditBox ebModelProject;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			// Handlers are attached before base.OnInit, so Load reaches Page_Load, which does
			// nothing here.
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
