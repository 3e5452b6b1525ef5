/*
 * Code-behind for the page used to change one building application's status and milestone. It
 * declares the page's edit boxes, state drop-down items and comment control. During initialization
 * it sets the header title and page ID and hooks an empty Load handler.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using System;

namespace Welririx.CDR.Building
{
	public class BldgChangeStatusState : Page
	{
		protected NavigationBar nbChangeStateStatus;

		protected EditBox ebApNumber;

		protected EditBox ebProcessStatus;

		protected HTMLComments HTMLStatusLogComments;

		protected GroupBox GroupBox3;

		protected DropDownItem ddiStateOpen;

		protected DropDownItem ddiStateClosed;

		protected DropDownItem ddiStateVoid;

		protected DropDownItem ddiStateDeleted;

		protected DropDownItem ddiStateStopWork;

		protected Button button1;

		protected GroupBox GroupBox1;

		protected EditBox ebApplicationState;

		protected GroupBox GroupBox2;

		private void Page_Load(object sender, EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			// Runs before base.OnInit, so the title, ID and Load handler are set before the base
			// page initializes.
			this.InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			base.HeaderTitle = "Change Application Status/ Milestone";
			this.ID = "ChangeStateStatus";
			base.Load += new EventHandler(this.Page_Load);
		}
	}
}
