/*
 * Declares the controls of a viewer page and ties the page to the building application viewer
 * applet during initialization. OnInit runs InitializeComponent, which sets the applet moniker,
 * turns the header off, and attaches the load and text-changed handlers. All three handlers are
 * empty, so the page's behavior comes from the base page and the applet it names.
 */
namespace Welririx.CDR.Building
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Property;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	/// <summary>
	/// Page showing the parcel information of a building application.
	/// </summary>
	public class BldgApplicationViewerParcel : InfoViewerPage
	{

		/// <summary>
		/// These fields are protected so that the page class ASP.NET generates from the markup can
		/// assign the controls declared there with matching IDs; renaming a control means renaming
		/// its field too.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox TextBox1;
        protected NavigationBar NavigationBar1;
        protected EditBox ebAPNo;
        protected EditBox ebApplicationType;
        protected EditBox ebWorkType;
        protected EditBox ebOccupancyType;
        protected EditBox ebBuildingArea;
        protected EditBox ebApplicationName;
        protected EditBox ebPriority;
        protected EditBox ebNoOfPlans;
        protected EditBox ebNoOfPages;
        protected EditBox ebDeclaredValuation;
        protected Grid gApplicants;
        protected EditBox ebLocation;
        protected GroupBox ivpProperty;
        protected GridColumn gcApplicantCapacity;
        protected GridColumn gcApplicantCapacityType;
        protected GridColumn gcApplicantCoName;
        protected GridColumn gcPrimaryApplicant;
        protected GridColumn gcApplicantEffective;
        protected GridColumn gcApplicantExpire;
        protected GridColumn gcApplicantComments;
        protected EditBox ebParcelID;
        protected EditBox ebProcessStatus;
        protected EditBox ebState;
        protected EditBox ebAPExpires;
        protected Grid gStatus;
        protected GroupBox gbStatus;
        protected Grid gReviews;
        protected GroupBox gbReviews;
        protected Grid gInspections;
        protected GroupBox gbInspections;
        protected Grid gEmployees;
        protected GroupBox gbEmployee;
        protected Grid gEventLog;
        protected GroupBox gbLog;
        protected AttachmentsCtl AttachmentsCtl1;
        protected GroupBox gbApplicants;
        protected NavigationBar nbBldgApplViewer;
        protected Grid gConditions;
        protected GroupBox gbConditions;
        protected EditBox ebApplTypeDesc;
        protected EditBox ebWorkTypeDesc;
        protected EditBox ebOccupancyTypeDesc;
        protected EditBox ebPriorityDesc;
        protected EditBox ebWorkDesc;
        protected GroupBox gbApplInfo;
        protected EditBox ebProcessStatusDesc;
        protected System.Web.UI.WebControls.Label Label1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so the applet moniker and HasHeader are
		/// already set when the base page initializes.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ebOccupancyType.TextChanged += new System.EventHandler(this.ebOccupancyType_TextChanged);
			this.ebParcelID.TextChanged += new System.EventHandler(this.EditBox1_TextChanged);
            this.Applet = "Welririx.CDR.Building.BldgApplicationViewerApplet";
            this.HasHeader = false;
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

        /// <summary>
        /// Both text-changed handlers are empty, so edits in the occupancy type and parcel ID boxes
        /// raise events that change nothing.
        /// </summary>
        private void ebOccupancyType_TextChanged(object sender, System.EventArgs e)
		{}
        private void EditBox1_TextChanged(object sender, System.EventArgs e)
        {

        }

	}
}
