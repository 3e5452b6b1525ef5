/*
 * Declares the server controls of a building application search form: edit boxes and drop-downs
 * for criteria such as application number, type, work type, priority, applicant, parcel and group,
 * date ranges for several milestones, a results grid with its columns, several menu commands, and
 * a map drawer with a grid-map coordinator. The class is abstract and holds no search logic of its
 * own. During Init it attaches a Load handler and a TextChanged handler for the application name
 * box, both with empty bodies.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR.Building;
using System.Xml.Serialization;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Derives straight from the ASP.NET UserControl, so the fields below are filled from the
    /// markup by matching control ids; renaming a field without its markup id leaves it null.
    /// </summary>
    public abstract class SearchBldgApplications : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.EditBox ebAPNo;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
        protected Welririx.UI.Web.Controls.GridColumn gcApplKey;
        /// <summary>
        /// Results grid whose columns are the gridColumn and gc fields declared around it.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gdSearch;
        protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
        protected Welririx.UI.Web.Controls.MenuCommand mcChangeSiteProperty;
        protected Welririx.UI.Web.Controls.MenuCommand mcChangeApplicationInfo;
        protected Welririx.UI.Web.Controls.MenuCommand mcChangeStatus;
        protected Welririx.UI.Web.Controls.MenuCommand mcChangeApplicant;
        protected Welririx.UI.Web.Controls.MenuCommand mcChangeApplicants;
        protected Welririx.UI.Web.Controls.MenuCommand mcChangeStatusState;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.DropDownItem ddiApplicantTypeNone;
        protected Welririx.UI.Web.Controls.DropDownItem ddiCapacityNone;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.GroupBox gbSearchCriteria;
        protected Welririx.UI.Web.Controls.NavigationBar nbSearchBldgAppl;
        protected Welririx.UI.Web.Controls.EditBox ebApplType;
        protected Welririx.UI.Web.Controls.EditBox ebWorkType;
        protected Welririx.UI.Web.Controls.EditBox ebOccupancyType;
        protected Welririx.UI.Web.Controls.EditBox ebPriority;
        protected Welririx.UI.Web.Controls.DropDownBox ddbApplicantType;
        protected Welririx.UI.Web.Controls.EditBox ebLastName;
        protected Welririx.UI.Web.Controls.EditBox ebFirstName;
        protected Welririx.UI.Web.Controls.EditBox ebCapacityType;
        protected Welririx.UI.Web.Controls.EditBox ebApNumber;
        protected Welririx.UI.Web.Controls.EditBox ebProcessState;
        protected Welririx.UI.Web.Controls.DropDownItem ddiApplStatusStopWork;
        protected Welririx.UI.Web.Controls.MenuCommand mcCreateReview;
        protected Welririx.UI.Web.Controls.MenuCommand mcCreateInspection;
        protected Welririx.UI.Web.Controls.MapDrawer MapDrawer1;
        /// <summary>
        /// Date criteria are kept as separate SearchRange controls, one per milestone date.
        /// </summary>
        protected Welririx.UI.Web.Controls.SearchRange srProcessedDate;
        protected Welririx.UI.Web.Controls.SearchRange srPermitIssuedDate;
        protected Welririx.UI.Web.Controls.SearchRange srFinalizedDate;
        protected Welririx.UI.Web.Controls.SearchRange srCOOIssuedDate;
        protected Welririx.UI.Web.Controls.SearchRange srTempCOOIssuedDate;
        protected Welririx.UI.Web.Controls.SearchRange srExpireDate;
        protected Welririx.UI.Web.Controls.GridColumn gcAddress;
        protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
        protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer2;
        protected Welririx.UI.Web.Controls.Label lblAddress;
        protected Welririx.UI.Web.Controls.SearchGridLayout RG;
        protected Welririx.UI.Web.Controls.EditBox ebParcel;
        protected Welririx.UI.Web.Controls.EditBox ebApplicationName;
        /// <summary>
        /// Coordinates the results grid with MapDrawer1 on the same form.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridMapCoordinatorControl GridMapCoordinatorControl1;
        protected Welririx.UI.Web.Controls.GridColumn gcGroupName;
        protected Welririx.UI.Web.Controls.EditBox ebGroupName;
        protected Welririx.UI.Web.Controls.MenuCommand mcRemoveFromGroup;
        protected Welririx.UI.Web.Controls.CheckBox cbPrimaryOnly;
		protected Welririx.UI.Web.Controls.SearchRange srModelBatchNo;
    protected Welririx.UI.Web.Controls.EditBox ebProperty;
    protected Welririx.UI.Web.Controls.EditBox ebApplStatus;
    protected Welririx.UI.Web.Controls.GridColumn gridColumn6;

        /// <summary>
        /// Empty Load handler, attached in InitializeComponent.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        #region Web Form Designer generated code
        /// <summary>
        /// The cast of ebApplicationName to TextBox in InitializeComponent requires EditBox to
        /// derive from TextBox; otherwise Init throws InvalidCastException.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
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
            ((System.Web.UI.WebControls.TextBox) this.ebApplicationName).TextChanged += new System.EventHandler(this.ebApplicationName_TextChanged);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        /// <summary>
        /// InitializeComponent does not attach this method, so it runs only if the markup wires it
        /// to a control's TextChanged event.
        /// </summary>
        private void ebWorkType_TextChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Attached to ebApplicationName's TextChanged event in InitializeComponent; its body is
        /// empty, so the event has no effect.
        /// </summary>
        private void ebApplicationName_TextChanged(object sender, System.EventArgs e)
        {

        }
    }
}
