/*
 * Code-behind for the supervisor approval page, declaring the ebUserName and ebPassword boxes that
 * the approval applet reads and marks with validation messages by ID.
 */
using System;
using System.Web;

using Welririx.Core;
using Welririx.UI.Web.Controls;

using Welririx.Resources;

using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{
	public class BldgConditionSupervisor : Page
	{
		protected GroupBox gbConditionSupervisor;
		protected NavigationBar nbConditionSupervisor;
		protected EditBox ebUserName;
		protected EditBox ebPassword;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
							
		}

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
			this.ID = "BldgConditionSupervisor";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
