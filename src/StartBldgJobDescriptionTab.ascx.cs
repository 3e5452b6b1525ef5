/*
 * Code-behind for the job description tab of the start-building screen. It only declares the tab's
 * server controls (work, occupancy, size, plan and valuation edit boxes, navigation buttons,
 * model-home grids, comments and attachments) and has no logic of its own.
 */
using System;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;


namespace Welririx.CDR.Building
{
	/// <summary>
	/// Script class for StartBldgJobDescriptionTab.ascx.
	/// </summary>
	public class StartBldgJobDescriptionTab : System.Web.UI.UserControl
	{
		#region web ctrls
		/// <summary>
		/// Each field is bound to the markup control whose id equals the field name, and a field
		/// with no matching control stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox WorkTypeEditBox;
		protected Welririx.UI.Web.Controls.EditBox OccupancyTypeEditBox;
		protected Welririx.UI.Web.Controls.EditBox SquareFtEditBox;
		protected Welririx.UI.Web.Controls.EditBox APNameEditBox;
		protected Welririx.UI.Web.Controls.EditBox PriorityEditBox;
		protected Welririx.UI.Web.Controls.EditBox NoOfPlanEditBox;
		protected Welririx.UI.Web.Controls.EditBox NoOfPgEditBox;
		protected Welririx.UI.Web.Controls.EditBox DeclaredValEditBox;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button btHome;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.Button button4;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLDescOfWork;
		protected Welririx.UI.Web.Controls.EditBox ebCalculatedVal;
		protected Welririx.UI.Web.Controls.Button button5;
		protected Welririx.UI.Web.Controls.NavigationBar nbBldgApplicationEdit;
		protected Welririx.UI.Web.Controls.Button btSummary;
		protected Welririx.UI.Web.Controls.EditBox ebEstimateName;
		protected Welririx.UI.Web.Controls.GroupBox gbModelHomeBase;
		/// <summary>
		/// The model home base and option grids and their group boxes are only declared here, and
		/// this class adds no rows to them.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gModelHomeBase;
		protected Welririx.UI.Web.Controls.TextTemplate ttChangeCopyInfo;
		protected Welririx.UI.Web.Controls.GroupBox gbAppInfo;
		protected Welririx.UI.Web.Controls.GroupBox gbOuter;
		protected Welririx.UI.Web.Controls.GroupBox gbComments;
		protected Welririx.UI.Web.Controls.Grid gModelHomeOptions;
		protected Welririx.UI.Web.Controls.GroupBox gbModelHomeOptions;
		protected Welririx.UI.Web.Controls.GroupBox gbModels;
		protected Welririx.UI.Web.Controls.AttachmentsCtl acBldgAttachment;
		protected Welririx.UI.Web.Controls.EditBox APTypeEditBox;
		#endregion

		/// <summary>
		/// Page_Load is wired to Load in InitializeComponent but has no body, so it does nothing on
		/// any request.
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
			// Calling base.OnInit after InitializeComponent keeps the control's own Init
			// processing, with Load already subscribed.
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

		private void Page_Unload(object sender, System.EventArgs e)
		{
		}
}

}
