using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Security;

namespace Welririx.CDR.Building
{
  /// <summary>
  ///		Summary description for BldgApplViewerCharacteristics.
  /// </summary>
  public class BldgApplViewerCharacteristics : System.Web.UI.UserControl
  {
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
      // The ID is fixed before base.OnInit runs. As a naming container, this control also prefixes
      // its children's unique IDs with "BaseModelPage".
      this.ID = "BaseModelPage";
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
