using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Uses the same applet name as BldgGenerateModelHomeBatchPage, so the strings in both pages
    /// must change together.
    /// </summary>
    public class BldgGenerateModelHomeBatchSummaryPage : InfoViewerPage
    {
        /// <summary>
        /// Each field is filled from the markup control with the same ID. A mismatch leaves the
        /// field null.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar ModelHomeGenNavBar;
        protected Welririx.UI.Web.Controls.Grid ApplicationsGrid;
        protected Welririx.UI.Web.Controls.GridColumn BuildingApplicationKeyColumn;
        protected Welririx.UI.Web.Controls.GridColumn AddressColumn;
        protected Welririx.UI.Web.Controls.GridColumn ModelHomeProjectColumn;
        protected Welririx.UI.Web.Controls.GridColumn BaseModelColumn;
        protected Welririx.UI.Web.Controls.GridColumn AssociatedProjectColumn;
        protected Welririx.UI.Web.Controls.GridColumn ModelOptionsColumn;
        protected Welririx.UI.Web.Controls.Label GeneratedLabel;
        protected Welririx.UI.Web.Controls.TextTemplate GenerateTextTemplate;
        protected Welririx.UI.Web.Controls.Label GenerateNewBatchLabel;
        protected Welririx.UI.Web.Controls.GridColumn gcLocType;
        protected Welririx.UI.Web.Controls.GridColumn gcLocation;
        protected Welririx.UI.Web.Controls.GridColumn gcAppNumber;
        protected Welririx.UI.Web.Controls.GroupBox PageGroupBox;

        #region Constructor
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Set the applet name to the name of the CDR Applet.
            this.Applet = "Welririx.CDR.Building.BldgGenerateModelHomeBatchApplet";
        }

        /// <summary>
        /// Applet is assigned ahead of base.OnInit so it is set before Init is raised. Page_Load
        /// writes the same value again, so any change must be made in both places.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Set the applet name to the name of the CDR applet.
            this.Applet = "Welririx.CDR.Building.BldgGenerateModelHomeBatchApplet";

            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);

        }

        #endregion
        #region Convenience Control Accessors
        internal NavigationBar NavBar { get { return ModelHomeGenNavBar; } }
        /// <summary>
        /// Exposes the label to code in this assembly, since the field itself is protected.
        /// </summary>
        internal Welririx.UI.Web.Controls.Label GeneratedLabelControl { get { return GeneratedLabel; } }
        #endregion

    }
}
