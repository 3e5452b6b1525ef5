using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR
{
  /// <summary>
  ///    Summary description for BldgApplViewerTabModelHome.
  /// </summary>
  public class BldgApplViewerTabModelHome : System.Web.UI.UserControl
  {
    /// <summary>
    /// These fields are filled by the page parser from markup controls with the same IDs. Any field
    /// whose ID has no matching control stays null.
    /// </summary>
    protected Welririx.UI.Web.Controls.GroupArea gaModelHomeProject;
    protected Welririx.UI.Web.Controls.GroupArea gaModel;
    protected Welririx.UI.Web.Controls.GroupBox gbBaseModel;
    protected Welririx.UI.Web.Controls.TextTemplate ttChangeModel;
    protected Welririx.UI.Web.Controls.UserControlContainer uccBaseModel;
    protected Welririx.UI.Web.Controls.EditBox ebBaseModel;
    protected Welririx.UI.Web.Controls.Grid gOptions;
    protected Welririx.UI.Web.Controls.TextTemplate ttNoBatchNo;
    protected Welririx.UI.Web.Controls.UserControlContainer uccModelProject;
    protected Welririx.UI.Web.Controls.EditBox ebBatchNo;
  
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
      // Raises the Init event for other subscribers. It comes after the Load handler is attached,
      // as Load fires later.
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
