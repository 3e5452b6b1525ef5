using System;
using System.Web;
using System.Web.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.CDR.Building;


namespace  Welririx.CDR.Building 
{
	#region Page
	///<summary>	
	/// Class Definition for BldgChangeApplicantsFailedApplications
	///</summary>
	public class BldgChangeApplicantsFailedApplications : Welririx.UI.Web.Controls.Page
	{
    /// <summary>
    /// These control fields match those of BldgChangeApplicants except the grid, which is
    /// gApplicants here.
    /// </summary>
    protected Welririx.UI.Web.Controls.EditBox ebApNumber;
    protected Welririx.UI.Web.Controls.Grid gApplicants;
    protected Welririx.UI.Web.Controls.Button button1;
    protected Welririx.UI.Web.Controls.MenuCommand mcAddApplicant;
    protected Welririx.UI.Web.Controls.MenuCommand mcUpdateApplicant;
    protected Welririx.UI.Web.Controls.MenuCommand mcDeleteApplicant;
    protected Welririx.UI.Web.Controls.Button button2;
    protected Welririx.UI.Web.Controls.Button button3;
    protected Welririx.UI.Web.Controls.NavigationBar nbBldgChangeApplicants;
    protected Welririx.UI.Web.Controls.GroupBox GroupBox3;

    /// <summary>
    /// Load does nothing; all setup happens in InitializeComponent.
    /// </summary>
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
			// Designer setup runs first, so the header title, the ID and the Load handler exist
			// before base initialisation.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// Set the header title
			HeaderTitle = "Change Applicants";

			// Set the ID
			ID = "BldgChangeApplicants";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
	#endregion // Page
}
