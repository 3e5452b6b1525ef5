namespace Welririx.CDR.Building
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web.Controls;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// Declares no control fields, so no code in this class refers to its grids.
	/// </summary>
	public class BldgModelHomeTabGrids : System.Web.UI.UserControl
	{
		#region Constructor

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// InitializeComponent subscribes only Load, so this method is not attached there.
		/// </summary>
		private void Page_Unload(object sender, System.EventArgs e)
		{
		}

		#endregion
	}
}
