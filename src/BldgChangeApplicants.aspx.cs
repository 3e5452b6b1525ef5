/*
 * Code-behind for the Change Applicants page: OnInit runs InitializeComponent, which sets the
 * header title and page ID and hooks Page_Load, and Page_Load has an empty body.
 */
using System;




namespace Welririx.CDR.Building
{
    public class BldgChangeApplicants : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// Protected so ASP.NET can bind the controls declared in the page markup to these fields
        /// by matching ID.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebApNumber;
        protected Welririx.UI.Web.Controls.Grid gChangeApplicants;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.MenuCommand mcAddApplicant;
        protected Welririx.UI.Web.Controls.MenuCommand mcUpdateApplicant;
        protected Welririx.UI.Web.Controls.MenuCommand mcDeleteApplicant;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.NavigationBar nbBldgChangeApplicants;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox3;

        #region Page Events

        private void Page_Load(object sender, System.EventArgs e)
        {                    
        }

        #endregion Page Events

        #region Web Form Designer generated code

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first so the title, ID and Load handler are set before the
            // base page's Init processing.
            base.OnInit(e);
        }

        /// <summary>
        /// Called once per request from OnInit; a second call would subscribe Page_Load twice.
        /// </summary>
        private void InitializeComponent()
        {
            base.HeaderTitle = "Change Applicants";
            this.ID = "BldgChangeApplicants";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
