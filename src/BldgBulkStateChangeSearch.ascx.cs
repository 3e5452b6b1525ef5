/*
 * Backs a search user control. It declares a navigation bar, an application-number search range,
 * edit boxes for application, work and occupancy type and priority, two menu commands, a button, a
 * search grid layout and a grid. Its only behaviour is attaching an empty Page_Load during
 * initialization. The class is abstract, so the class ASP.NET generates from the control's markup
 * is the one that gets instantiated.
 */
using System;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using System.Web.UI.WebControls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for BldgBulkStateChangeSearch.
	/// </summary>
    public abstract class BldgBulkStateChangeSearch : System.Web.UI.UserControl
	{
		#region Zenralio Automation

		protected Welririx.UI.Web.Controls.NavigationBar nbBldgBulkStatusChange;
		protected Welririx.UI.Web.Controls.SearchRange srAPNo;
		protected Welririx.UI.Web.Controls.EditBox ebApplType;
		protected Welririx.UI.Web.Controls.EditBox ebWorkType;
		protected Welririx.UI.Web.Controls.EditBox ebOccupancyType;
		protected Welririx.UI.Web.Controls.EditBox ebPriority;
		protected Welririx.UI.Web.Controls.MenuCommand mcChangeAPState;
		protected Welririx.UI.Web.Controls.MenuCommand mcChangeAPStatus;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.SearchGridLayout RG;
		protected Welririx.UI.Web.Controls.Grid gdSearch;
	


		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		protected override void OnInit(EventArgs e)
		{			
			// Attaching the handler before base.OnInit ensures it is registered before the Load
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
