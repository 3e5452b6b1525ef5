using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{
  /// <summary>
  ///    Summary description for BldgApplViewerModelHomeProjSwap.
  /// </summary>
  public class BldgApplViewerModelHomeProjSwap : System.Web.UI.UserControl
  {
    /// <summary>
    /// Fields are bound by ID to controls of the same name in the markup. If the markup lacks a
    /// control, its field stays null.
    /// </summary>
    protected Welririx.UI.Web.Controls.TabPage tpgApplCDR;
    protected Welririx.UI.Web.Controls.EditBox ebProjNo;
    protected Welririx.UI.Web.Controls.EditBox ebPhaseName;
    protected Welririx.UI.Web.Controls.EditBox ebPhaseNo;
    protected Welririx.UI.Web.Controls.EditBox ebSubDiv;
    protected Welririx.UI.Web.Controls.EditBox ebArea;
    protected Welririx.UI.Web.Controls.EditBox ebUOM;
    protected Welririx.UI.Web.Controls.EditBox ebSizeDesc;
    protected Welririx.UI.Web.Controls.GroupBox gbBaseModel;
    protected Welririx.UI.Web.Controls.TabPage tpModelHome;
  
    private void Page_Load(object sender, System.EventArgs e)
    {
    }

    #region Web Form Designer generated code
    /// <summary>
    /// Page_Load is attached before base.OnInit runs.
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
    ///    Required method for Designer support - do not modify
    ///    the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {    
      this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion 
  }
}
