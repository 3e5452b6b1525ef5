using System;
using System.Web.Caching;
using System.Web;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for BldgStdOperatingProcedures.
	/// </summary>
	public partial class BldgStdOperatingProcedures : Page
	{
		 public Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		 public Welririx.UI.Web.Controls.SubProcessBox spbStdOpProc;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// The header title is set in InitializeComponent during OnInit, before Load, so
		/// BldgApplViewerSOP shows the same title.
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.HeaderTitle = "Building Application Standard Operating Procedures";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}

	// The viewer's page of the type's procedure shows the same control.
	public class BldgApplViewerSOP : BldgStdOperatingProcedures { }
}
