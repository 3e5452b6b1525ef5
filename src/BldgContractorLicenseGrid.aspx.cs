using System;
using System.Web;

using Welririx.Core;

using Welririx.UI.Web.Controls;

using Welririx.Resources;

using Welririx.UI.Web.Events;


namespace Welririx.CDR.Building
{
	/// <summary>
	/// Grid of the contractor licenses of a building application, with one column per license
	/// detail and the application number box.
	/// </summary>
	public class BldgContractorLicenseGrid : Welririx.UI.Web.Controls.Page
	{
		protected GridColumn GDColSubContractor;
		protected GridColumn GDColPrimary;
		protected GridColumn GDColExpire;
		protected GridColumn GDColEffective;
		protected GridColumn GDColContractor;
		protected GridColumn GDColCapacity;
		protected GridColumn GDColBuildingApplicant;
		protected NavigationBar NBBldgContractorLicenseGrid;
		protected EditBox ebApNumber;
		protected Grid GDBldgContractorLicenseGrid0;
		protected GridColumn GDColApplicantType;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Workaround to allow header labels to get correct text
			this.HeaderTitle = "BuildingApplicationApplet";	
		}



		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so the Load handler is attached before the
		/// Load event is raised.
		/// </summary>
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
	}
}
