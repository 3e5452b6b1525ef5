using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for Valuation.
	/// </summary>
	public partial class BldgValuation : Welririx.UI.Web.Controls.Page
	{
    /// <summary>
    /// These fields are bound by ID to the controls in the page markup.
    /// </summary>
    protected Welririx.UI.Web.Controls.NavigationBar NBBldgValuation;
    protected Welririx.UI.Web.Controls.EditBox EBUseGroup;
    protected Welririx.UI.Web.Controls.EditBox EBConstructionType;
    protected Welririx.UI.Web.Controls.EditBox EBMultiplier;
    protected Welririx.UI.Web.Controls.EditBox EBCalculatedValuation;
    protected Welririx.UI.Web.Controls.EditBox ebDescription;
    protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
    protected Welririx.UI.Web.Controls.GroupBox GroupBox5;
    protected Welririx.UI.Web.Controls.EditBox ebActualValuation;
    protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
    protected Welririx.UI.Web.Controls.EditBox EBModifier;
    protected Welririx.UI.Web.Controls.EditBox EBBuildingArea;
		/// <summary>
		/// The title is set again on Load to the same value as in InitializeComponent. If only one
		/// of them changes, the header shows the Load value, since Load runs later.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			HeaderTitle = "BuildingApplicationApplet";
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.HeaderTitle = "BuildingApplicationApplet";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
