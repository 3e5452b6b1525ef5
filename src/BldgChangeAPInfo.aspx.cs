/*
 * Code-behind for a page titled "Change Application Information". It declares edit boxes for work
 * type, occupancy type, square feet, name, priority, plan and page counts, declared, calculated
 * and actual valuation, project and application numbers, and two date fields. It also declares
 * description comments, an attachments control, two buttons and group boxes. Its only behaviour is
 * setting the header title and attaching an empty Page_Load during initialization.
 */
using System;


namespace Welririx.CDR.Building
{
	/// <summary>
	///		Summary description for BldgChangeAPInfo.
	/// </summary>
	public class BldgChangeAPInfo : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbBldgApplicationEdit;
		protected Welririx.UI.Web.Controls.EditBox WorkTypeEditBox;
		protected Welririx.UI.Web.Controls.EditBox OccupancyTypeEditBox;
		protected Welririx.UI.Web.Controls.EditBox SquareFtEditBox;
		protected Welririx.UI.Web.Controls.EditBox APNameEditBox;
		protected Welririx.UI.Web.Controls.EditBox PriorityEditBox;
		protected Welririx.UI.Web.Controls.EditBox NoOfPlanEditBox;
		protected Welririx.UI.Web.Controls.EditBox NoOfPgEditBox;
		protected Welririx.UI.Web.Controls.EditBox DeclaredValEditBox;
		protected Welririx.UI.Web.Controls.EditBox ProjectNoEditBox;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLDescOfWork;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.EditBox ebExpires;
		protected Welririx.UI.Web.Controls.EditBox ebTempCOODttm;
		protected Welririx.UI.Web.Controls.EditBox ebApNumber;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.EditBox ebCalculatedVal;
		protected Welririx.UI.Web.Controls.AttachmentsCtl acBldgAttachment;
		protected Welririx.UI.Web.Controls.EditBox ebActualValuation;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox3;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// HeaderTitle and the Load handler are both set before base.OnInit runs, so the base
			// page already sees the title during its own initialization.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			base.HeaderTitle = "Change Application Information";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
