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
	/// Class Definition for BldgPrimaryChkBillAcctChng
	///</summary>
	public class BldgPrimaryChkBillAcctChng : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.Button Button1;
		protected Welririx.UI.Web.Controls.Button Button2;
		protected Welririx.UI.Web.Controls.Button Button3;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		/// <summary>
		/// The supervisor approval group holds a user name, a password and the supervisor's
		/// comments.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupBox gbSupApproval;
		protected Welririx.UI.Web.Controls.EditBox ebSupUserName;
    protected Welririx.UI.Web.Controls.EditBox ebSupPassword;
		protected Welririx.UI.Web.Controls.GroupBox gbComments;
    protected Welririx.UI.Web.Controls.HTMLComments HTMLSupervisorComments;
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		
    #region Public Properties

    /// <summary>
    /// Gives internal code the supervisor comments control without widening the designer field's
    /// access.
    /// </summary>
    internal HTMLComments SupervisorComments
		{
		get { return this.HTMLSupervisorComments; }
		}
    #endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// Set the header title
			HeaderTitle = "Change Associated Account";

			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
	#endregion // Page
}
