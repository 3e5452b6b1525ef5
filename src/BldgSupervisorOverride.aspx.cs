namespace Welririx.CDR.Building
{
	using System;
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Business;	
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
  
  /// <summary>
  /// Class to handle the interaction for the Building Supervisor Override Page.
  /// </summary>
  public class BldgSupervisorOverride : Page
	{
    /// <summary>
    /// The supervisor override applet reads these by the IDs ebUserName and ebPassword, through
    /// FindControl and GetControlValue.
    /// </summary>
    protected EditBox ebUserName;
    protected EditBox ebPassword;

    private void Page_Load(object sender, System.EventArgs e)
    {
    }

    /// <summary>
    /// Overridden method to capture the init event for the page.
    /// </summary>
    /// <param name="e">Event arguments.</param>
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
		HeaderTitle = "Primary Applicant Confirmation";

		this.Load += new System.EventHandler(this.Page_Load);
    }
    
  }
}
