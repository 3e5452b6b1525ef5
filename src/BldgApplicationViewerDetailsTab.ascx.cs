/*
 * Code-behind for a details tab user control that declares no controls of its own. Its Page_Load
 * is empty, so it does no server-side work.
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
using Welririx.Resources;
using Welririx.Property;
using Welririx.CDR;
using Welririx.CDR.Building;

namespace Welririx.CDR.Building
{
	public class BldgApplicationViewerDetailsTab : System.Web.UI.UserControl
	{
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
