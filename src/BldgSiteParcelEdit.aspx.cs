/*
 * Code-behind for a building application site page that declares its controls: a navigation bar,
 * group boxes, parcel and address grids with their columns, edit boxes for parcel ID and location,
 * a site type drop-down and a map drawer. Its only logic runs during initialization, where it sets
 * the header title and attaches an empty load handler before the base page initializes.
 */
using System;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.Core.Business;
using Welririx.Core.Data;
namespace Welririx.CDR.Building
{
	/// <summary>
	///		Summary description for BldgSiteParcelEdit.
	/// </summary>
	public partial class BldgSiteParcelEdit : Welririx.UI.Web.Controls.Page
	{
    protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
    protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
    protected Welririx.UI.Web.Controls.Button button1;
    protected Welririx.UI.Web.Controls.EditBox APTypeEditBox;
    protected Welririx.UI.Web.Controls.Button btnStartInfo;
    protected Welririx.UI.Web.Controls.EditBox ebParcelID;
    protected Welririx.UI.Web.Controls.EditBox ebLocation;
    protected Welririx.UI.Web.Controls.GroupBox gbAddress;
    protected Welririx.UI.Web.Controls.GroupBox gbParcel;
    protected Welririx.UI.Web.Controls.GridColumn ParcelID;
    protected Welririx.UI.Web.Controls.GridColumn ParcelName;
    protected Welririx.UI.Web.Controls.GridColumn ParcelType;
    protected Welririx.UI.Web.Controls.GridColumn Version;
    protected Welririx.UI.Web.Controls.GridColumn ParcelKey;
    protected Welririx.UI.Web.Controls.Grid gAddressesGrid;
    protected Welririx.UI.Web.Controls.Grid gParcelsGrid;
    protected Welririx.UI.Web.Controls.GridColumn Address;
    protected Welririx.UI.Web.Controls.Button btSummary;
    protected Welririx.UI.Web.Controls.DropDownBox ddbSiteType;

    protected Welririx.UI.Web.Controls.MapDrawer mdAddressGIS;

    protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		/// <summary>
		/// Does nothing when the page loads; it exists only to be attached to the Load event in
		/// InitializeComponent.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{

		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first, so the header title and the Load handler are already
			// in place when the base initialization runs.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.HeaderTitle = "Building Application Parcel";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
