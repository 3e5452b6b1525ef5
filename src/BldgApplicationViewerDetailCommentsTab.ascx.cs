/*
 * Code-behind for a tab user control that holds only the hcComments HTML comments control and has
 * an empty Page_Load.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.CDR.Building;

namespace Welririx.CDR.Building
{
	public class BldgApplicationViewerDetailCommentsTab : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}


}
