using System;
using System.Web;
using System.Web.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Shown in place of BldgPermitBrowserInfo.ascx when ApplViewRights is false. Its controls are
	/// only declared here and get no values in this code.
	/// </summary>
	public class BldgPermitBrowserInfoBlank : System.Web.UI.UserControl
	{
		#region Attributes
		protected Welririx.UI.Web.Controls.Label labelNoAccess;
		protected Welririx.UI.Web.Controls.GroupBox GBInformation;
		protected Welririx.UI.Web.Controls.EditBox ebAPNo;
		#endregion

		#region Constructor and Destructors
		#endregion

		#region Properties
		#endregion

		#region Methods

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Page_Load is attached before base.OnInit runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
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
