using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Placeholder control with no content or behavior. The Load handler is wired but empty.
	/// </summary>
	public class BldgDetailBlankPage : System.Web.UI.UserControl
    {            
		private void Page_Load(object sender, System.EventArgs e)
        {
        }

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            // Hooks up Page_Load before base initialization runs.
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        ///    Required method for Designer support - do not modify
        ///    the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
			this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
