/*
 * Code-behind for a page showing a building application's number, type, status and process state.
 * It also holds a grid of status items, comments, a show-all check box and a refresh button.
 * Initialization only hooks an empty Load handler before the base page initializes.
 */
using Welririx.UI.Web.Controls;
using System;

namespace Welririx.CDR.Building
{
	public class BldgCheckApplicationStatus : UI.Web.Controls.Page
	{
		protected NavigationBar nbBldgCheckApplStatus;

		protected EditBox ebAPNo;

		protected EditBox ebApplicationType;

		protected EditBox ebApplTypeDesc;

		protected GridColumn gcTitle;

		protected GridColumn gcItemDescription;

		protected GridColumn gcItemStatus;

		protected Grid gApplStatus;

		protected GridColumn gcType;

		protected GridColumn gcKey;

		protected EditBox ebStatus;

		protected EditBox ebProcessState;

		protected HTMLComments hcComments;

		protected CheckBox cbShowAll;

		protected GridColumn gcStatus;

		protected GroupBox gbStatus;

		protected Button btRefresh;

		protected GroupBox gbApInfo;

		private void Page_Load(object sender, EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			this.InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			base.Load += new EventHandler(this.Page_Load);
		}
	}
}
