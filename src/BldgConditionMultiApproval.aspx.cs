using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Page of the approve-conditions screen, with condition type, approval, assignee, approver and
	/// comments.
	/// </summary>
	public class BldgConditionMultiApproval : Welririx.UI.Web.Controls.Page
	{
		
		protected Welririx.UI.Web.Controls.EditBox ebConditionType;
		protected Welririx.UI.Web.Controls.EditBox ebApproval;
		protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox5;		
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments2;
		protected Welririx.UI.Web.Controls.EditBox ebApprovedBy;
		protected Welririx.UI.Web.Controls.NavigationBar NBBldgConditions;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The title is set on every load, where BldgCondition sets it in InitializeComponent.
			HeaderTitle = "Approve Conditions";
		}
		#region Web Form Designer generated code
		override protected	void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit( e );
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
