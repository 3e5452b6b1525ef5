/*
 * Declares the controls of a site tab: a drop-down offering address, parcel and property site
 * types beside a container for site details, and two grids listing linked sites and associated
 * properties, each with key, type and description columns. Only an empty Load handler is attached
 * during Init.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;


namespace  Welririx.CDR.Building 
{
  public class StartBldgSiteTab : System.Web.UI.UserControl
	{
      protected Welririx.UI.Web.Controls.GroupBox gbSites;
      protected Welririx.UI.Web.Controls.DropDownBox ddbSiteType;
      protected Welririx.UI.Web.Controls.DropDownItem ddiAddress;
      protected Welririx.UI.Web.Controls.DropDownItem ddiParcel;
      protected Welririx.UI.Web.Controls.DropDownItem ddiProperty;
      /// <summary>
      /// Nothing in this class ties the container's content to the drop-down choice.
      /// </summary>
      protected Welririx.UI.Web.Controls.UserControlContainer ctlInfo;

      protected Welririx.UI.Web.Controls.GroupBox gbLinkedSites;
      protected Welririx.UI.Web.Controls.Grid grLinkSite;
      protected Welririx.UI.Web.Controls.GridColumn gcLinkKey;
      protected Welririx.UI.Web.Controls.GridColumn gcLinkType;
      protected Welririx.UI.Web.Controls.GridColumn gcLinkDescript;
      protected Welririx.UI.Web.Controls.GroupBox gbAssociatedSites;
      protected Welririx.UI.Web.Controls.Grid grAssocProp;
      protected Welririx.UI.Web.Controls.GridColumn gcPropKey;
      protected Welririx.UI.Web.Controls.GridColumn gcAssocType;
      protected Welririx.UI.Web.Controls.GridColumn gcDescript;


		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before the base OnInit so the Load handler is attached
			// during Init.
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
