using System;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
namespace Welririx.CDR.Building
{
	/// <summary>
	///		The Milestone (process state) popup: a milestone code to search by, and the grid of milestones found.
	/// </summary>
	public abstract partial class BldgProcessStatePopup : System.Web.UI.UserControl
	{
    /// <summary>
    /// gdSearch shows the milestones found. BldgProcessStatePopupApplet.PerformSearch reads ebCode
    /// by name as the code to search by.
    /// </summary>
    protected Welririx.UI.Web.Controls.Grid gdSearch;
    protected Welririx.UI.Web.Controls.EditBox ebCode;
    protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
    protected Welririx.UI.Web.Controls.SearchGridLayout cvDiv;
		private void Page_Load(object sender, System.EventArgs e)
		{

		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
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
