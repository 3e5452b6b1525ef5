using System;
using System.Web.UI;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		Script class for StartBldgModelHomeTab.ascx: the model home project of a model-home application, and the
	///		container of its base models and options.
	/// </summary>
	public class StartBldgModelHomeTab : System.Web.UI.UserControl
	{
		/// <summary>
		/// ASP.NET assigns these fields from the markup controls whose IDs match their names. An ID
		/// renamed on one side only leaves the field null.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupBox gbModelProject;
		protected Welririx.UI.Web.Controls.EditBox ebModelProject;
		protected Welririx.UI.Web.Controls.UserControlContainer uccModelSwap;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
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
