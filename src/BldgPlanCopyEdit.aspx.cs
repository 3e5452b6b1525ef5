using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		Edit Plan Copy Information: the copies of an application being started, and the id, version, type and
	///		location to give the copies selected (each where its checkbox is ticked).
	/// </summary>
	public class BldgPlanCopyEdit : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Grid gPlanCopy;
		/// <summary>
		/// ebCopyNo has no checkbox. Each other edit box is paired with a checkbox, and
		/// BldgPlanCopyEditApplet.OnSavePlanCopy applies a field only where its box is ticked.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebCopyNo;
		protected Welririx.UI.Web.Controls.EditBox ebCopyId;
		protected Welririx.UI.Web.Controls.CheckBox cbCopyId;
		protected Welririx.UI.Web.Controls.EditBox ebVersion;
		protected Welririx.UI.Web.Controls.CheckBox cbVersion;
		protected Welririx.UI.Web.Controls.EditBox ebType;
		protected Welririx.UI.Web.Controls.CheckBox cbType;
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
		protected Welririx.UI.Web.Controls.EditBox ebLocationDate;
		protected Welririx.UI.Web.Controls.CheckBox cbLocation;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Page_Load is attached before base.OnInit runs, so the handler is in place when the page
		/// later raises Load.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
