/*
 * Code-behind for a page that declares an address control, address and parcel grids, a site type
 * drop-down, a map drawer and menu commands. It holds no logic of its own beyond setting the
 * header title and attaching an empty Load handler.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	public class BldgAddressEditDetail : Welririx.UI.Web.Controls.Page 
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.MenuCommand menuView;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.MenuCommand mcSelectProperty;
		protected Welririx.UI.Web.Controls.MenuCommand mcShowVicinity;
		protected Welririx.Property.AddressControl uccBldgApplicationAddress;
		protected Welririx.UI.Web.Controls.Button btnStartInfo;
		protected Welririx.UI.Web.Controls.UCCBindOverride uccBindOverride1;
		protected Welririx.UI.Web.Controls.GroupBox gbAddress;
		protected Welririx.UI.Web.Controls.GroupBox gbParcel;
		protected  Welririx.UI.Web.Controls.Grid gAddressesGrid;
		protected Welririx.UI.Web.Controls.Grid gParcelsGrid;
		protected Welririx.UI.Web.Controls.EditBox APTypeEditBox;
		protected Welririx.UI.Web.Controls.DropDownBox ddbSiteType;
		protected Welririx.UI.Web.Controls.MapDrawer mdAddressGIS;

	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// OnInit calls this method before base.OnInit, so the header title and the Load handler
		/// are set before base initialization and before Load fires.
		/// </summary>
		private void InitializeComponent()
		{
			this.HeaderTitle = "Application Type and Property";
			this.Load +=new EventHandler(Page_Load);
		}

	}
}
