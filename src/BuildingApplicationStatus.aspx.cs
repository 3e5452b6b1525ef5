using System;

using System.Web;
using System.Web.UI;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
  /// <summary>
  /// Summary description for BuildingApplicationStatus.
  /// </summary>
  public class BuildingApplicationStatus : Welririx.UI.Web.Controls.Page
  {
    /// <summary>
    /// These fields match controls of the same IDs in the markup, and
    /// BuildingApplicationStatusApplet finds the three TextButtons by these IDs.
    /// </summary>
    protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
    protected Welririx.UI.Web.Controls.TextButton tbBeginMsg;
    protected Welririx.UI.Web.Controls.TextButton tbZoomMsg;
    protected Welririx.UI.Web.Controls.TextButton tbEndMsg;
    protected Welririx.UI.Web.Controls.EditBox ebProcessState;
    protected Welririx.UI.Web.Controls.HTMLComments HTMLProcessStateComments;
    protected Welririx.UI.Web.Controls.Button btCheckStatus;
    protected Welririx.UI.Web.Controls.NavigationBar nbApplicationStatus;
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
      // InitializeComponent runs before base.OnInit, so the click handler and header title are in
      // place before the base page initialises.
      base.OnInit(e);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      ((System.Web.UI.WebControls.LinkButton)tbBeginMsg).Click += new System.EventHandler(this.tbBeginMsg_Click);
      base.HeaderTitle = "Building Application Status";
      this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion

    private void tbBeginMsg_Click(object sender, System.EventArgs e)
    {
      
    }
  }

}
