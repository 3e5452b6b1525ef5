using System;
using System.Web;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;

namespace Welririx.CDR.Building
{
  public class BuildingInformationViewerSearch :  InfoViewerPage
  {
    protected Welririx.UI.Web.Controls.Label lblAddress;
    protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer2;
    protected Welririx.UI.Web.Controls.EditBox EBApplicationNumber;
    protected Welririx.UI.Web.Controls.EditBox EBApplicationName;
    protected Welririx.UI.Web.Controls.UserControlContainer uccInformationSwap;
    protected Welririx.UI.Web.Controls.NavigationBar NBApplicationInformationViewer;
    protected Welririx.UI.Web.Controls.GroupBox GBSearch;
	
    /// <summary>
    /// InitializeComponent already wires this handler, so if the markup also enables
    /// AutoEventWireup it would run twice per request.
    /// </summary>
    private void Page_Load(object sender, System.EventArgs e)
    {
    }

    #region Web Form Designer generated code
    /// <summary>
    /// InitializeComponent attaches the Load handler before base.OnInit raises Init, well before
    /// Load fires.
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
