/*
 * Code-behind for the building application applicant page. It declares the applicant grid columns,
 * the applicant type drop-down, capacity, primary flag and date inputs, and a swap container. Its
 * only logic is in Page_Load, which shows or hides the owner name label according to the query
 * string, and in InitializeComponent, which sets the header title and wires the handlers.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Welririx.CDR.Building
{

	public class BldgApplicantEdit : Welririx.UI.Web.Controls.Page
	{
		protected internal Welririx.UI.Web.Controls.GridColumn ColPrimary;
		protected internal Welririx.UI.Web.Controls.GridColumn ColCapacity;
		protected internal Welririx.UI.Web.Controls.GridColumn ColOther;
		protected internal Welririx.UI.Web.Controls.GridColumn ColContact;
		protected internal Welririx.UI.Web.Controls.GridColumn ColEffective;
		protected internal Welririx.UI.Web.Controls.GridColumn ColExpire;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected internal Welririx.UI.Web.Controls.Button button2;
		protected internal Welririx.UI.Web.Controls.Button button3;
		protected internal Welririx.UI.Web.Controls.Button button4;
		protected internal Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected internal Welririx.UI.Web.Controls.GridColumn gridColumn2;
		protected internal Welririx.UI.Web.Controls.GridColumn gridColumn3;
		protected internal Welririx.UI.Web.Controls.GridColumn gridColumn4;
		protected internal Welririx.UI.Web.Controls.GridColumn gridColumn5;
		protected Welririx.UI.Web.Controls.DropDownItem ddiContact;
		protected Welririx.UI.Web.Controls.DropDownItem ddiContractor;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.HTMLComments PropOwnerEditComments;
		protected Welririx.UI.Web.Controls.GroupBox gbOtherApplicantComments;
		protected Welririx.UI.Web.Controls.DropDownItem ddiSubcontractor;
		protected System.Web.UI.WebControls.Label TextOwnerName;
        protected Welririx.UI.Web.Controls.DropDownBox ddbApplicantType;
		protected Welririx.UI.Web.Controls.EditBox ebCapacityType;
        protected Welririx.UI.Web.Controls.CheckBox PrimaryApplCheckBox;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
        protected Welririx.UI.Web.Controls.UserControlContainer uccApplicantSwap;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.DropDownItem ddiOtherContact;
	
		/// <summary>
		/// When bDisable is "1", the owner name label is hidden. Any other value, including a
		/// missing one, shows the label with the OwnerName value.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		  string bDisable = Request.QueryString.Get("bDisable");
		  string ownerName = Request.QueryString.Get("OwnerName");
		  if (bDisable == "1")
		  {
			 TextOwnerName.Visible = false;
		  }
		  else
		  {
          TextOwnerName.Visible = true;
				  // HtmlEncode makes any markup in the OwnerName query value display as text
				  // instead of being rendered.
				  this.TextOwnerName.Text = System.Web.HttpUtility.HtmlEncode(ownerName);
		  }
		}

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// The comments TextChanged handler and the Load handler are wired, and the title is set,
		/// before base.OnInit runs.
		/// </summary>
		private void InitializeComponent()
		{
			this.PropOwnerEditComments.TextChanged += new System.EventHandler(this.PropOwnerEditComments_TextChanged);
			this.HeaderTitle = "Building Application Applicant";
			this.Load +=new EventHandler(Page_Load);

		}

		/// <summary>
		/// The handler body is empty, so a change to the comments triggers no server-side action.
		/// </summary>
		private void PropOwnerEditComments_TextChanged(object sender, System.EventArgs e)
		{
		}


	}
}
