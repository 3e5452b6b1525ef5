using System;

using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		The Building Application popup: application number, type, status and parcel or property to search by,
	///		and the grid of the applications found.
	/// </summary>
	public abstract class BldgApplicationsPopup : System.Web.UI.UserControl
	{
		/// <summary>
		/// Bound by ID to the controls in the .ascx; the applet finds these values by name
		/// fragments such as ebParcel, ebProperty, ebApplType and ddbApplicantType, so IDs must
		/// keep those names.
		/// </summary>
		protected EditBox ebAPNo;
		protected EditBox ebApplType;
		protected EditBox ebApplStatus;
		protected EditBox ebParcel;
		protected EditBox ebProperty;
		protected DropDownBox ddbApplicantType;
		protected SearchGridLayout SearchGridLayout1;
		protected Grid gdSearch;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			// Wiring the Load handler has to happen before base.OnInit, as with any
			// designer-generated control.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
