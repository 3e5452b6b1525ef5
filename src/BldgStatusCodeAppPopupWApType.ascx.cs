using System;
using System.Web;
using System.Web.UI;
using System.Xml.Serialization;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;
namespace Welririx.CDR.Building
{
	/// <summary>
	///		Summary description for BldgStatusCodeAppPopupWApType.
	/// </summary>
	public abstract partial class BldgStatusCodeAppPopupWApType : System.Web.UI.UserControl
	{
    /// <summary>
    /// These protected fields get their controls from matching IDs in the markup, so renaming one
    /// requires renaming the ID too.
    /// </summary>
    protected Welririx.UI.Web.Controls.Grid gdSearch;
    protected Welririx.UI.Web.Controls.EditBox ebStatusCode;
    protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
    protected Welririx.UI.Web.Controls.SearchGridLayout cvDiv;
		private void Page_Load(object sender, System.EventArgs e)
		{

		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Page_Load is wired up before base initialization, ahead of the Load event.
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
		#endregion
	}
}
