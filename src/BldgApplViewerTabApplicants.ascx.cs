/*
 * Code-behind for a building application viewer tab user control, including the applicant and
 * license grids. The class only holds fields for the markup's controls and attaches an empty
 * Page_Load during initialization. No method here fills a grid, reads state or reacts to input, so
 * all content comes from the markup and the controls themselves.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///	Usercontrol to display detail information for Permit Spacific Information
	/// </summary>
	public class BldgApplViewerTabApplicants : System.Web.UI.UserControl
	{
		/// <summary>
		/// Each protected field is assigned by ASP.NET from the markup control whose ID matches its
		/// name. A mismatch leaves the field null and any code that uses it fails.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
		protected Welririx.UI.Web.Controls.Grid gReviews;
		protected Welririx.UI.Web.Controls.Grid gInspections;
		/// <summary>
		/// Edit boxes such as ebProcessStatus and ebState are declared but never given a value by
		/// this class.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebProcessStatus;
		protected Welririx.UI.Web.Controls.EditBox ebState;
		/// <summary>
		/// Applicant column fields only link to markup columns with the same IDs. Nothing in this
		/// class changes their visibility or contents.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantCapacity;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantCapacityType;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantCoName;
		protected Welririx.UI.Web.Controls.GridColumn gcPrimaryApplicant;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantEffective;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantExpire;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicantComments;
		protected Welririx.UI.Web.Controls.Grid gEmployees;
		protected Welririx.UI.Web.Controls.Grid gEventLog;
		protected Welririx.UI.Web.Controls.EditBox ebAPExpires;
		protected Welririx.UI.Web.Controls.GridColumn gcApplicationLogKey;
		protected Welririx.UI.Web.Controls.GridColumn gcLogInspection;
		protected Welririx.UI.Web.Controls.Grid gApplicants;
		protected Welririx.UI.Web.Controls.GroupBox gbProperty;
		protected Welririx.UI.Web.Controls.GroupBox gbStatus;
		protected Welririx.UI.Web.Controls.GroupBox gbReviews;
		protected Welririx.UI.Web.Controls.GroupBox gbInspections;
		protected Welririx.UI.Web.Controls.GroupBox gbEmployee;
		protected Welririx.UI.Web.Controls.GroupBox gbLog;
		protected Welririx.UI.Web.Controls.GroupBox gbApplicants;
		protected Welririx.UI.Web.Controls.Grid gStatus;
		protected Welririx.UI.Web.Controls.NavigationBar nbBldgApplViewer;
		protected Welririx.UI.Web.Controls.GroupBox gbConditions;
		protected Welririx.UI.Web.Controls.AttachmentsCtl AttachmentsCtl1;
		protected Welririx.UI.Web.Controls.Grid gConditions;
		protected Welririx.UI.Web.Controls.EditBox ebProcessStatusDesc;
		protected Welririx.UI.Web.Controls.UserControlContainer uccConditionGrid;
		/// <summary>
		/// gContractorLicenses and gRequiredLicenses appear only in this tab's field list, not in
		/// the other viewer tabs shown, and like the other grids they are not bound here.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gContractorLicenses;
		protected Welririx.UI.Web.Controls.Grid gRequiredLicenses;
		protected System.Web.UI.WebControls.Label Label1;
	
		/// <summary>
		/// Runs on each Load event but has an empty body, so this control does nothing extra while
		/// loading.
		/// </summary>
		private void Page_Load( object sender, System.EventArgs e )
		{
		}

		/// <summary>
		/// Calling InitializeComponent here attaches Page_Load before the Load stage. If the call
		/// were removed, Page_Load would never be subscribed.
		/// </summary>
		protected override void OnInit( EventArgs e )
		{
			InitializeComponent();
			base.OnInit( e );
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// This call is required by the ASP.NET Web Form Designer.
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void ebOccupancyType_TextChanged(object sender, System.EventArgs e)
		{
		}

		private void ebPriority_TextChanged(object sender, System.EventArgs e)
		{
		}

		private void EditBox2_TextChanged(object sender, System.EventArgs e)
		{
		}

		private void ebApplicationType_TextChanged(object sender, System.EventArgs e)
		{
		}
	}
}
