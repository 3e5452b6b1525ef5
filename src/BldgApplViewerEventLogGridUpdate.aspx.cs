/*
 * A server-side code class for an event log page that derives from InfoViewerPage. It only
 * declares the controls that the page markup shows: log type, from and to dates, started-by,
 * stopped-by and total-time boxes, a navigation bar, a group box and comments.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;

namespace Welririx.CDR.Building
{
  public class BldgApplViewerEventLogGridUpdate :  InfoViewerPage
  {
    protected System.Web.UI.HtmlControls.HtmlForm Form1;
    protected Welririx.UI.Web.Controls.EditBox ebLogType;
    protected Welririx.UI.Web.Controls.EditBox ebLogFromDate;
    protected Welririx.UI.Web.Controls.EditBox ebLogToDate;
    protected Welririx.UI.Web.Controls.EditBox ebStartedBy;
    protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
    protected Welririx.UI.Web.Controls.EditBox ebStoppedBy;
    protected Welririx.UI.Web.Controls.EditBox ebTotalTime;
    protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
    protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
	
    /// <summary>
    /// The handler is empty. ASP.NET fills the protected fields above from markup controls whose
    /// IDs match the field names.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
    }
  }
}
