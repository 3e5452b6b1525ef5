using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
  /// <summary>
  ///		Summary description for BuildingInformationViewerSwapNoMH.
  /// </summary>
  public class BuildingInformationViewerSwapNoMH : System.Web.UI.UserControl
  {
    /// <summary>
    /// These fields match BuildingInformationViewerSwap one for one, tpModelHome included; each
    /// binds only to a markup control with the same ID.
    /// </summary>
    protected Welririx.UI.Web.Controls.EditBox ebApplicationType;
    protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
    protected Welririx.UI.Web.Controls.Button btnSOP;
    protected Welririx.UI.Web.Controls.TabPane tpApplInfo;
    protected Welririx.UI.Web.Controls.MapDrawer mdAddressGIS;
    protected Welririx.UI.Web.Controls.TabPage tpgApplCDR;
    protected Welririx.UI.Web.Controls.EditBox ebPrimaryAppl;
    protected Welririx.UI.Web.Controls.EditBox ebPrimaryApplLastName;
    protected Welririx.UI.Web.Controls.TabPage tpModelHome;
    protected Welririx.UI.Web.Controls.GroupBox GBInformation;
  
    /// <summary>
    /// Wired in InitializeComponent; enabling AutoEventWireup as well would run it twice.
    /// </summary>
    private void Page_Load(object sender, System.EventArgs e)
    {
    }

    #region Web Form Designer generated code
    /// <summary>
    /// Attach handlers before base.OnInit raises Init, ahead of Load.
    /// </summary>
    override protected void OnInit(EventArgs e)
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
      this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion 
  }
}
