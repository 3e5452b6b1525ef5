/*
 * Code-behind of the condition form that BldgConditionApplet opens: it declares the form's fields
 * and navigation bar. Its OnInit sets the header title and wires an empty Load handler before the
 * base page initializes.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		One condition of an application: its type, description, approval and who gave it, assignee and comments.
	/// </summary>
	public class BldgCondition : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.EditBox ebApNumber;
		protected Welririx.UI.Web.Controls.EditBox ebConditionType;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebApproval;
		protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
		protected Welririx.UI.Web.Controls.EditBox ebApprovedBy;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments;
		protected Welririx.UI.Web.Controls.NavigationBar NBBldgCondition;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			// Runs before base.OnInit so the title and handler are in place when the base page
			// starts.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.HeaderTitle = "Building Application Condition";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
