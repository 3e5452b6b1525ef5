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
	public class BldgApplViewerTabActivities : System.Web.UI.UserControl
	{
		/// <summary>
		/// Fields are bound by ID to controls of the same name in the markup.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gReviews;
		protected Welririx.UI.Web.Controls.Grid gInspections;
		protected Welririx.UI.Web.Controls.GridColumn gcCondTypeKey;
		protected Welririx.UI.Web.Controls.Grid gConditions;
	
		private void Page_Load( object sender, System.EventArgs e )
		{
		}

		/// <summary>
		/// Page_Load is attached before base.OnInit runs.
		/// </summary>
		protected override void OnInit( EventArgs e )
		{
			InitializeComponent();
			base.OnInit( e );
		}

		private void InitializeComponent()
		{
			// This call is required by the ASP.NET Web Form Designer.
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
