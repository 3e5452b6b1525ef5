namespace Welririx.CDR.Building
{
  using System;
  using System.Web;
  using Welririx.Core;
  using Welririx.Core.Business;
  using Welririx.Core.AccessControl;
  using Welririx.UI.Web;
  using Welririx.UI.Web.Controls;

  /// <summary>
  ///	Code behind for the BldgSelectAsset control
  /// </summary>
  public class BldgSelectAsset : System.Web.UI.UserControl
  {
    /// <summary>
    /// The name must stay equal to the markup ID, and the field must not be private, or ASP.NET
    /// leaves it unassigned and it stays null.
    /// </summary>
    protected AssetControl AssetControl1;

    private void Page_Load(object sender, System.EventArgs e)
    {
    }
    
      
      /// <summary>
      /// overriden OnInit method to capture the Init event.
      /// </summary>
      /// <param name="e">event args.</param>
    protected override void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is required by the ASP.NET Web Form Designer.
      //
      InitializeComponent();
      // Keep this order: the Load handler is wired in InitializeComponent before base.OnInit
      // raises the Init event.
      base.OnInit(e);
    }
    
    /// <summary>
    ///		Required method for Designer support - do not modify
    ///		the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.Load +=new System.EventHandler(this.Page_Load);
    }

  }
}
