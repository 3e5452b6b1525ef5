/*
 * Declares the controls of a web form (comments, two edit boxes, a label, a button, a navigation
 * bar and a group box) and adds no behaviour of its own. During initialization it only sets the
 * page ID and attaches an empty Page_Load.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Page for changing the state of several building applications at once.
	/// </summary>
	public class BldgBldgBulkChangeState : System.Web.UI.Page
	{
		#region Zenralio Automation
		protected Welririx.UI.Web.Controls.HTMLComments HTMLStatusLogComments;
		protected System.Web.UI.WebControls.Label Label1;
		protected Welririx.UI.Web.Controls.EditBox ebStateReason;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.NavigationBar nbBldgBulkChangeState;
		protected Welririx.UI.Web.Controls.EditBox ebApplicationState;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox3;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		protected override void OnInit(EventArgs e)
		{			
			// InitializeComponent runs before base.OnInit, so the ID and the Load handler are
			// already in place when the base page initializes and later raises Load.
			InitializeComponent();	
			base.OnInit(e);
		}
		private void InitializeComponent()
		{    
			this.ID = "BldgBulkChangeState";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
