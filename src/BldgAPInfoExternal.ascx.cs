/*
 * Code-behind for the user control that holds the gBldgAPInfoExternal grid and its gcAddrKey
 * column. InitializeComponent runs before base.OnInit and only attaches an empty Load handler.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;
using Welririx.Property;
using Welririx.Resources;
using Welririx.CDR ;
using Welririx.CDR.Building ;


namespace Welririx.CDR.Building{
	public abstract class BldgAPInfoExternal : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gBldgAPInfoExternal;
		protected Welririx.UI.Web.Controls.GridColumn gcAddrKey;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.Load +=new EventHandler(Page_Load);
		}
	}
}
