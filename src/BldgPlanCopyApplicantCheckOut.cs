/*
 * Declares the controls of the applicant check-out page for plan copies and holds no logic of its
 * own. Its control names and types are the same as those of the check-in page, whose applet reads
 * gPlanCopy for selected rows, along with ebLocation, ebStatusDate and htmlComments, by ID.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{
	using System;
	using System.Web;
	using System.Web.SessionState;
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	
	public class BldgPlanCopyApplicantCheckOut : Welririx.UI.Web.Controls.Page
    {
		protected Welririx.UI.Web.Controls.NavigationBar nbPlanCopyEdit;
		/// <summary>
		/// Grid of plan copies; on the check-in page the same control ID supplies the selected rows
		/// with their PlanCopyKey and CurrentLocation cells.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gPlanCopy;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
		protected Welririx.UI.Web.Controls.EditBox ebStatusDate;
		protected Welririx.UI.Web.Controls.DropDownItem ddiCheckedIn;
		protected Welririx.UI.Web.Controls.DropDownItem ddiReviewer;
		protected Welririx.UI.Web.Controls.DropDownItem ddiApplicant;
		protected Welririx.UI.Web.Controls.DropDownItem ddiOutsource;
		protected Welririx.UI.Web.Controls.GridColumn gcPlanCopyId;
		protected Welririx.UI.Web.Controls.GroupBox gbComments;
		protected Welririx.UI.Web.Controls.HTMLComments htmlComments;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.GroupBox PageGroupBox;

        #region Constructors and Destructors

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
		  // InitializeComponent attaches Page_Load before base.OnInit, in the same order as the
		  // other pages.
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
		#endregion
    }
}
