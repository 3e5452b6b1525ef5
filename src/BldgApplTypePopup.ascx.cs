using System;

using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		The Application Type popup: a type and description to search by, effective types only or all,
	///		and the grid of the types found.
	/// </summary>
	public abstract class BldgApplTypePopup : System.Web.UI.UserControl
	{
		protected EditBox ebApplType;
		protected EditBox ebDescription;
		protected Welririx.UI.Web.Controls.CheckBox ckEffectiveOnly;
		protected SearchGridLayout SearchGridLayout1;
		protected Grid gdSearch;

		/// <summary>
		/// Empty. BldgApplTypePopupApplet fills ebApplType and reads ckEffectiveOnly by name, and
		/// it does the searching.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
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
