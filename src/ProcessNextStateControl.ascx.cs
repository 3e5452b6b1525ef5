using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	///		The configuration of the batch task that moves building applications on to their next milestone:
	///		the application type, work type and priority of the applications it takes, and how many a run commits.
	/// </summary>
	public abstract class ProcessNextStateControl : System.Web.UI.UserControl
	{
		/// <summary>
		/// The applet reads and writes these boxes by their IDs, so renaming one breaks that
		/// lookup.
		/// </summary>
		protected EditBox ebApplType;
		protected EditBox ebWorkType;
		protected EditBox ebPriority;
		/// <summary>
		/// Holds the commit count; the applet converts it with Convert.ToInt32 into
		/// nNumOfRecsToCommit.
		/// </summary>
		protected EditBox ebNumOfRec;
		protected GroupBox gbNextState;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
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
