using System;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.Core.Security;
using System.Web.UI;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for InfoAsset.
	/// </summary>
	public class InfoAsset : System.Web.UI.UserControl
	{
		#region web ctrls
		/// <summary>
		/// The asset control of this block; this code-behind only wires an empty Load handler.
		/// </summary>
		protected Welririx.UI.Web.Controls.AssetControl AssetControl1;
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so the Load handler is attached before base
			// initialisation raises Init.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		
	}
}
