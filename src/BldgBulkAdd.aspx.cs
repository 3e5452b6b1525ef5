/*
 * Code-behind for a bulk-add page whose controls are bound from markup by ID: a count to create, a
 * group name, a site drop-down, an address-parcel container and checkboxes for what to carry over.
 * Its only behaviour is wiring an empty Load handler. Alongside it, PageValues is a plain holder
 * of boolean option flags. Nothing in this file copies checkbox state into PageValues.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	public class BldgBulkAdd : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebNumberToCreate;
		protected Welririx.UI.Web.Controls.EditBox ebApGroupName;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		protected Welririx.UI.Web.Controls.CheckBox cbApData;
		protected Welririx.UI.Web.Controls.EditBox APTypeEditBox;
		protected Welririx.UI.Web.Controls.CheckBox cbApplicants;
		protected Welririx.UI.Web.Controls.CheckBox cbValuations;
		protected Welririx.UI.Web.Controls.CheckBox cbParentChild;
		protected Welririx.UI.Web.Controls.CheckBox cbDetails;
		protected Welririx.UI.Web.Controls.CheckBox cbCreateAsGroup;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddressParcel;
		protected Welririx.UI.Web.Controls.DropDownBox ddbSite;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox3;
		protected Welririx.UI.Web.Controls.NavigationBar NBBldgBulkAdd;
		protected Welririx.UI.Web.Controls.CheckBox cbPlanning;
		protected Welririx.UI.Web.Controls.CheckBox cbProject;
		protected Welririx.UI.Web.Controls.CheckBox cbCase;
		protected Welririx.UI.Web.Controls.CheckBox cbLicense;
		protected Welririx.UI.Web.Controls.CheckBox cbUse;
		protected Welririx.UI.Web.Controls.CheckBox cbTradeLicense;
		protected Welririx.UI.Web.Controls.CheckBox cbCreateLink;
		protected Welririx.UI.Web.Controls.EditBox ebCapacity;
		protected Welririx.UI.Web.Controls.CheckBox cbAttachments;
		protected Welririx.UI.Web.Controls.CheckBox cbBonds;
		protected Welririx.UI.Web.Controls.CheckBox cbPlanCond;
		protected Welririx.UI.Web.Controls.CheckBox cbPlanCopies;
		protected Welririx.UI.Web.Controls.CheckBox cbAssociated;
		protected Welririx.UI.Web.Controls.Button btnMapDrawer;

		/// <summary>
		/// Empty, but InitializeComponent subscribes it to Load, so it must stay while that wiring
		/// remains.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Runs after the Load handler is attached, so the subscription exists before any later
			// page events fire.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}

	/// <summary>
	/// Holds only public bool fields with no constructor or checks, so a new instance has every
	/// flag false until a caller sets each one.
	/// </summary>
	public class PageValues
	{		
		public bool bCreateAsGroup;
		public bool bLinkToSource;
		public bool bApplicationData;
		public bool bApplicants;
		public bool bAttachments;
		public bool bBonds;
		public bool bDetails;
		public bool bPlanningConditions;
		public bool bParentChild;
		public bool bPlanning;
		public bool bProject;
		public bool bCase;
		/// <summary>
		/// Unlike most flags here, its name does not match any checkbox on BldgBulkAdd; whatever
		/// sets it lies outside this file.
		/// </summary>
		public bool bCopySites;
		public bool bValuations;
		public bool bPlanCopies;
		public bool bLicense;
		public bool bUse;
		public bool bTradeLicense;
	}
}
