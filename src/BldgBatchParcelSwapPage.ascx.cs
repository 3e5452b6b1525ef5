using System;
using System.Web.UI;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		The parcels to choose the sites of a model-home batch row from, found by their parcel ID.
	/// </summary>
	public class BldgBatchParcelSwapPage : UserControl
	{
		/// <summary>
		/// Each field name must match a control ID in the markup for ASP.NET to fill it.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebParcelID;
		protected Welririx.UI.Web.Controls.Grid gParcelList;

		private void Page_Load(object sender, EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			Load += new EventHandler(Page_Load);
		}
	}
}
