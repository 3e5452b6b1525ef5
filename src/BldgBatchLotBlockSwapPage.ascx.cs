using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.UI.Web.Controls;
namespace Welririx.CDR.Building
{
	public class BldgBatchLotBlockSwapPage : System.Web.UI.UserControl
	{
		/// <summary>
		/// ASP.NET fills these fields from the markup controls with matching IDs, so renaming a
		/// field means renaming its control's ID too.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebSubdivision;
		protected Welririx.UI.Web.Controls.EditBox ebLot;
		protected Welririx.UI.Web.Controls.EditBox ebBlock;
		protected Welririx.UI.Web.Controls.GroupBox gbLotBlock;
		protected Welririx.UI.Web.Controls.Grid gLotBlock;
		protected Welririx.UI.Web.Controls.GridColumn gcPropType;
		protected Welririx.UI.Web.Controls.GridColumn gcGridKey;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Page_Load is attached here during Init so the handler is in place before the Load event
		/// is raised.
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
