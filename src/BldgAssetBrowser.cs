namespace Welririx.CDR.Building
{
  using System;
  using Welririx.Core;
  using Welririx.Core.AccessControl;
  using Welririx.UI.Web;
  using Welririx.UI.Web.Controls;

  /// <summary>
  ///	Code behind for the BldgAssetBrowser control
  /// </summary>
  public class BldgAssetBrowser : System.Web.UI.UserControl
  {
    /// <summary>
    /// The field name must equal the control's ID in the markup so ASP.NET can assign it. It must
    /// also stay protected or public.
    /// </summary>
    protected AssetControl AssetControl1;
    protected Welririx.UI.Web.Controls.GroupBox		hgbAsset;

    private void Page_Load(object sender, System.EventArgs e)
    {
    }
    
      
      /// <summary>
      /// Overridden method the capture the init event
      /// </summary>
      /// <param name="e"></param>
    protected override void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is required by the ASP.NET Web Form Designer.
      //
      InitializeComponent();
      // InitializeComponent comes first so the Load subscription is in place before base.OnInit
      // raises Init.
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
  }
}
