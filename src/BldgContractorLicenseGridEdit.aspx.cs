using System;
using System.Web;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

using Welririx.Resources;


namespace Welririx.CDR.Building
{
	/// <summary>
	/// Page for changing the licenses associated with a building application.
	/// </summary>
	public class BldgContractorLicenseGridEdit : Page
	{
		protected NavigationBar NBBldgContractorLicenseGridEdit;
		protected Grid GDBldgContractorLicenseGridEdit0;
		protected EditBox ebApNumber;
		protected GridColumn GDColLicenseCheck;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Replaces the title set in InitializeComponent, so after Load the header reads
			// "Change Associated Licenses".
			this.HeaderTitle = "Change Associated Licenses";	
		}

		#region Web Form Designer generated code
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
			this.HeaderTitle = "BuildingApplicationApplet";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
