using System;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
namespace Welririx.CDR.Building
{
	/// <summary>
	///		The Job Estimation popup: a name to search by, and the grid of the estimates found.
	/// </summary>
	public abstract partial class BldgEstimatedValuationPopup : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gdSearch;
		protected Welririx.UI.Web.Controls.EditBox ebName;

		private void Page_Load(object sender, System.EventArgs e)
		{

		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// InitializeComponent runs before base.OnInit so Page_Load is attached before the Load
			// event is raised.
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
