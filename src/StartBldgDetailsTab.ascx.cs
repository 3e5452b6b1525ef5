using System;
using System.Web.UI;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		Script class for StartBldgDetailsTab.ascx: the details the application type asks for when an application
	///		starts, and the container of the agency's pages for them.
	/// </summary>
	public class StartBldgDetailsTab : System.Web.UI.UserControl
	{
		/// <summary>
		/// ASP.NET fills these fields from the markup controls with the same IDs. Renaming an ID in
		/// only one place leaves its field null.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gDetails;
		protected Welririx.UI.Web.Controls.UserControlContainer uccDetailSwap;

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
