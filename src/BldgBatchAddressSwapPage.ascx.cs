/*
 * Code-behind for the address swap user control; during initialisation it only attaches an empty
 * Page_Load handler to the Load event, before the base OnInit runs.
 */
#region USING DIRECTIVES

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Property;

#endregion

namespace Welririx.CDR.Building
{
	public class BldgBatchAddressSwapPage : UserControl
	{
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
