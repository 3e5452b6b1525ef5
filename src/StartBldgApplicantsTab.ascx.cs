/*
 * Code-behind for the applicants tab of the start-building screen. It declares the tab's
 * navigation buttons, applicant type drop-down, capacity and date boxes, contact container and
 * applicant grid columns. Its only logic is in Page_Load, which shows or hides the owner name
 * label according to the query string.
 */
using System;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.Building
{
	/// <summary>
	///	Script class for StartBldgApplicantsTab.ascx
	/// </summary>
	public class StartBldgApplicantsTab : System.Web.UI.UserControl
	{
		#region web ctrls
		/// <summary>
		/// ASP.NET assigns each protected field to the markup control whose id matches its name, so
		/// renaming one on either side leaves the field null.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button NavButtonPrev;
		protected Welririx.UI.Web.Controls.Button btSummary;
		protected Welririx.UI.Web.Controls.GroupBox gbApplicants;
		protected System.Web.UI.WebControls.Label TextOwnerName;
		/// <summary>
		/// The applicant edit applet sends CmdRemoveDropDownSelection to a control decorated with
		/// this same name after its initial load.
		/// </summary>
		protected Welririx.UI.Web.Controls.DropDownBox ddbApplicantType;
		protected Welririx.UI.Web.Controls.DropDownItem ddiPropertyOwner;
		protected Welririx.UI.Web.Controls.DropDownItem ddiContractor;
		protected Welririx.UI.Web.Controls.DropDownItem ddiOtherContact;
		protected Welririx.UI.Web.Controls.EditBox ebCapacityType;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		/// <summary>
		/// Its id matches the container name that BldgApplicantEditApplet passes to
		/// AddChildAppletEx for the contact control applet.
		/// </summary>
		protected Welririx.UI.Web.Controls.UserControlContainer uccApplicantSwap;
		protected Welririx.UI.Web.Controls.Grid gBldgApplicantGrid;
		protected Welririx.UI.Web.Controls.GridColumn ColAPLKey;
		protected Welririx.UI.Web.Controls.GridColumn ColPrimary;
		protected Welririx.UI.Web.Controls.GridColumn ColApplicantType;
		protected Welririx.UI.Web.Controls.GridColumn ColCapacity;
		protected Welririx.UI.Web.Controls.GridColumn ColContact;
		protected Welririx.UI.Web.Controls.GridColumn ColFirstName;
		protected Welririx.UI.Web.Controls.GridColumn ColLastName;
		protected Welririx.UI.Web.Controls.GridColumn ColMI;
		protected Welririx.UI.Web.Controls.GridColumn ColCompany;
		protected Welririx.UI.Web.Controls.GridColumn ColPosition;
		protected Welririx.UI.Web.Controls.GridColumn ColForeign;
		protected Welririx.UI.Web.Controls.GridColumn ColDayPhone;
		protected Welririx.UI.Web.Controls.GridColumn ColEvePhone;
		protected Welririx.UI.Web.Controls.GridColumn ColFax;
		protected Welririx.UI.Web.Controls.GridColumn ColPager;
		protected Welririx.UI.Web.Controls.GridColumn ColPIN;
		protected Welririx.UI.Web.Controls.GridColumn ColEmail;
		protected Welririx.UI.Web.Controls.GridColumn ColMobile;
		protected Welririx.UI.Web.Controls.GridColumn ColAddress;
		protected Welririx.UI.Web.Controls.GridColumn ColAddress2;
		protected Welririx.UI.Web.Controls.GridColumn ColCity;
		protected Welririx.UI.Web.Controls.GridColumn ColState;
		protected Welririx.UI.Web.Controls.GridColumn ColZIP;
		protected Welririx.UI.Web.Controls.GridColumn ColContractor;
		protected Welririx.UI.Web.Controls.GridColumn ColEffective;
		protected Welririx.UI.Web.Controls.GridColumn ColExpire;
		protected Welririx.UI.Web.Controls.GridColumn ColContactKey;
		#endregion

		#region Page_Load
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Only the exact value "1" hides the label; a missing or any other value shows it.
			string bDisable = Request.QueryString.Get("bDisable");
			string strOwnerName = Request.QueryString.Get("OwnerName");
			if(bDisable=="1")
			{	
				TextOwnerName.Visible = false;
			}
			else
			{
				TextOwnerName.Visible = true;
				// The owner name comes straight from the query string, so it is HTML-encoded and
				// any markup characters in it display as text.
				TextOwnerName.Text = Server.HtmlEncode(strOwnerName);
			}
		}
		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the Load handler is attached before
			// the later page phases.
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
	}
}
