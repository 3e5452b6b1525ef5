using System;
using System.Text.RegularExpressions;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Data;
using Welririx.CDR;
using Welririx.CDR.Building;
using Welririx.Resources;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Modal applet that either adds a new applicant to a building application or edits a copy of
    /// an existing one.
    /// </summary>
    public class BldgApplicantEditApplet : CDRChangeApplicantsAppletBase
	{
		/// <summary>
		/// CompList IDs. SetDefaultValues hands the same IDs to the base, so both sides must agree.
		/// </summary>
		const string m_APPLICATION = "BuildingApplication";
		const string m_APPLICANT = "Applicant";
		const string m_MODALEDITSAVE = "ApplicantEditSave";

		#region net state keys
		const string m_EDIT = "Edit";
		const string m_LASTCONTACTKEY = "LastContactKey";
		const string m_CAPACITY = "Capacity";
		#endregion

		#region result codes
		/// <summary>
		/// Codes from CDRUtils.ValidateApplicants that each open a confirmation window instead of
		/// saving.
		/// </summary>
		const long m_CONFIRMAPPLICANTCHANGE = 2290981;
		const long m_CONFIRMRESPACCOUNTCHANGE = 2290982;
		const long m_CONFIRMPRIMARYCHANGE = 2290983;
		/// <summary>
		/// Warning code marking that a confirmation window was opened, so the save is left to the
		/// Yes handlers.
		/// </summary>
		const long m_CUSTOMMESSAGE = 2290971;
		/// <summary>
		/// When the result carries this code, applicant validation and save are skipped.
		/// </summary>
		const long m_CORECUSTOMMESSAGE = 1274994;
		#endregion

		//Component names

	    #region code for encapsulating the changes related to change applicant email #41421
	    private const string RespAcctHolderCBCtrlId = "cbRespAccountHolder";
	    private const string PrimaryCtrlId = "PrimaryApplCheckBox";
	    #endregion

	    #region public methods
        /// <summary>
        /// OnCheckApplicantOk is an override method called by the framework when a user proceeds to the next screen when editating an applicant from the edit applicants tab
        /// </summary>
        public override Result OnCheckApplicantOk()
        {
            Result result = Result.Success;
            // InitView must already have put both components in CompList. BldgApp is dereferenced
            // right away.
            CDR.ICommonApplication BldgApp = CompList.GetById<CDR.ICommonApplication>(m_APPLICATION);
            CDR.ICommonApplicant Applicant = CompList.GetById<CDR.ICommonApplicant>(m_APPLICANT);
            result = OnCheckApplicantOk(BldgApp, Applicant, BldgApp.CommonApplicationType.AccountType);
            if (result.IsSuccess)
            {
				result = CloseModalView(m_MODALEDITSAVE, true);
            }
            return result;
        }

        /// <summary>
        /// OnCheckApplicantCancel is an override method called by the framework when a user clicks the back button when editating an applicant from the edit applicants tab
        /// </summary>
		public override Result OnCheckApplicantCancel()
        {
			return OnCheckApplicantCancel(this.CompList.GetById<CDR.ICommonApplicant>(m_APPLICANT));
        }

    	#endregion public methods

		 #region properties
        protected string CurrentPage
        {
            get
            {
                return (string)GetStateValue("CurrentPage");
            }
            set
            {
                SaveStateValue("CurrentPage", value);
            }
        }

        protected string CapacityCode
        {
            get
            {
                return (string)GetStateValue(m_CAPACITY);
            }
            set
            {
                SaveStateValue(m_CAPACITY, value);
            }
        }

        protected int LastContactKey
        {
            get
            {
                // The cast needs a boxed int in state. SetDefaultValues stores one before any
                // read.
                return (int)GetStateValue(m_LASTCONTACTKEY);
            }
            set
            {
                SaveStateValue(m_LASTCONTACTKEY, value);
            }
        }

        protected override string PageUrl
        {
            get
            {
                return PagePath + "/BldgApplicantEdit.aspx";
            }
        }

        protected bool Edit
        {
            get
            {
                // Needs a boxed bool, stored by SetDefaultValues or InitView.
                return (bool)GetStateValue(m_EDIT);
            }
            set
            {
                SaveStateValue(m_EDIT, value);
            }
        }
        #endregion

        #region protected methods
        protected override void CleanUpStateSettings()
        {
            // Clears every key this class stores before the base clears its own. A new state key
            // must be added here too.
            ClearStateValue(m_EDIT);
            ClearStateValue(m_LASTCONTACTKEY);
            ClearStateValue(m_CAPACITY);
            ClearStateValue("CurrentPage");
            base.CleanUpStateSettings();
        }

        protected override Result SetDefaultValues()
        {
            Edit = false;
            LastContactKey = 1;
            this.CapacityCode = "";
            // Points the base at this applet's CompList IDs.
            ApplicationComponentId = m_APPLICATION;
            ApplicantComponentId = m_APPLICANT;
           
            return base.SetDefaultValues();
        }

        #endregion

        #region InitView functions
        public Result InitView(IApplicant oApplicant, IBuildingApplication oBldg, EventDelegate SetValues)
        {
            this.SetParentValues = SetValues;
            return this.InitView(oApplicant, oBldg);
        }
        /// <summary>
        /// This InitView Method is used when opening up an existing Applicant
        /// </summary>
        public Result InitView(IApplicant oApplicant, IBuildingApplication oBldg)
        {
            Result result = Result.Success;
            // Edit true makes SaveApplicant skip adding the applicant to the collection, and it is
            // passed on to the base save.
            this.Edit = true;
            this.ApplicantChangeAction = CDRApplicantChangeAction.diEditApplicant;

            // The applicant is edited on a copy of the original.
            IApplicant oNewApplicant = (IApplicant)NewComponent("Welririx.CDR.Building.Applicant");
            oNewApplicant.CopyFrom(oApplicant);

            // The copy is linked to the application so validation and InitialLoad reach it through
            // BuildingApplication.
            oNewApplicant.BuildingApplication = oBldg;

            this.CompList.Add(m_APPLICANT, oNewApplicant);
            this.CompList.Add(m_APPLICATION, oBldg);

            result = this.InitView();
            return result;
        }

        public Result InitView(IBuildingApplication oBldg, EventDelegate SetValues)
        {
            this.SetParentValues = SetValues;
            return this.InitView(oBldg);
        }
        /// <summary>
        /// This InitView Method is used when opening up a brand new Applicant
        /// </summary>
        public Result InitView(IBuildingApplication oBldg)
        {
            Result result = Result.Success;
            this.Edit = false;
            IApplicant oApplicant = (IApplicant)NewComponent("Welririx.CDR.Building.Applicant");
            oApplicant.BuildingApplication = oBldg;
            ApplicantChangeAction = CDRApplicantChangeAction.diNewApplicant;


            // Key 0 for the new applicant. MakeKey assigns the real key once it is in the
            // collection.
            oApplicant.ApplicantKey = 0;
            // Defaults to Agent. Only Contractor makes OnSelectApplicantType send IsLicensed true.
            oApplicant.ApplicantType = BuildingApplicantType.Agent;
            
            this.CompList.Add(m_APPLICANT, oApplicant);
            this.CompList.Add(m_APPLICATION, oBldg);
            
            result = this.InitView();
            return result;
        }
       
        /// <summary>
        /// InitView is an override method that is called by the framework to load up and display the DD screen
        /// </summary>
        public override Result InitView()
        {
             // Any value other than "PrimaryCheck" or "AccountCheck" makes InitialLoad set up the
             // contact child applet.
             CurrentPage = PageUrl;
            return OpenModalWindow(PageUrl, 800, 636, "Building Applicant");
            
        }
        #endregion

        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            CDR.ICommonApplication bldgData = CompList.GetById<CDR.ICommonApplication>(m_APPLICATION);

            if (bldgData != null)
            {
                //code for encapsulating the changes related to change applicant email #41421
                result = SetRespAccountHolderCheckBoxProperties(bldgData.CommonApplicationType, RespAcctHolderCBCtrlId);
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "BuildingApplication component is null in InitialLoad()");
            }

            //#40041, CDRBase: When editing a Subcontractor applicant type From ApplicantTab the primary contact can not be changed
            //code related to this issue in Service Connection is removed for bldg license, so we are doing similar to fix the issue in Bldg lic.
            if (this.CurrentPage != "PrimaryCheck" && this.CurrentPage != "AccountCheck")
            {
                IApplicant bldgApplicant = (IApplicant)this.CompList.GetByID(m_APPLICANT);
                if (bldgApplicant != null)
                {
                    // Runs on every load of the applicant page, before the base load.
                    bldgApplicant.BuildingApplication.ApplicationType.RespAccountHolder = CDRRespAccountHolder.Agent;

                 
                    string sRPCUrl = "Welririx.Resources.ContactControlApplet";
                    string sRelatedKeyProp = "Applicant.Contact.ContactKey";

                    // Hosts the contact control in uccApplicantSwap, related through
                    // Applicant.Contact.ContactKey.
                    result = AddChildAppletEx(null, sRPCUrl, "uccApplicantSwap", sRelatedKeyProp, true, false);
                }
            }

            // call base InitialLoad, so all screen contents are updated.
            result += base.InitialLoad();

            // When initial load of the modal window is completed, the ddbApplicantType is set unaccepted
            result += Page.AddCommand(new CmdRemoveDropDownSelection(GetDecoratedName("ddbApplicantType"), "---"));

            return result;
        }

        /// <summary>
        /// this functions recalculates the applicant key, every time onto validate, so 2 applicants od the same key will never exist
        /// </summary>
        private void MakeKey(IApplicantCollection applicants)
        {
            // Keys start at 2, because nkey is increased before it is assigned. Three applicants
            // get 2, 3 and 4, whatever keys they held before.
            int nkey = 1;
            foreach (IApplicant appl in applicants)
            {
                nkey++;
                appl.ApplicantKey = nkey;
            }
        }

        /// <summary>
        /// handles if the user says no to change to primary applicant - return to change applicant scree
        /// </summary>
        public Result OnPrimaryCheckNoClick()
		{
			Result result = Result.Success;

			try
			{
                CDR.ICommonApplicant Applicant = CompList.GetById<CDR.ICommonApplicant>(m_APPLICANT);
                result = base.OnPrimaryCheckNoClick(Applicant);
				if (result.IsSuccess)
				{
					result = CloseAndCancel();
				}
			}
			catch (Exception e)
			{
				result = new Result(-1, ResultSeverity.Error, e);
			}

			return result;
		}

        /// <summary>
        /// handles if the user says yes to change to ernate primary applicant - return to change applicant scree
        /// </summary>
		public Result OnPrimaryCheckYesClick()
		{
			Result result = Result.Success;

			try
			{

			    CDR.ICommonApplication Application = CompList.GetById<CDR.ICommonApplication>(m_APPLICATION);
			    CDR.ICommonApplicant Applicant = CompList.GetById<CDR.ICommonApplicant>(m_APPLICANT);
				result = base.OnPrimaryCheckYesClick(Application, Applicant);
				if (result.IsSuccess)
				{
					result = this.CloseModalView(m_MODALEDITSAVE, true);
				}
			}
			catch (Exception e)
			{
				result = new Result(-1, ResultSeverity.Error, e);
			}

			return result;
		}

		public Result OnRespAccountCheckYesClick()
		{
            Result result = Result.Success;

            CDR.ICommonApplication BldgApp = CompList.GetById<CDR.ICommonApplication>(m_APPLICATION);
            CDR.ICommonApplicant Applicant = CompList.GetById<CDR.ICommonApplicant>(m_APPLICANT);
            
            // Save applicant
            result = base.OnRespAccountCheckYesClick(BldgApp, Applicant, BldgApp.CommonApplicationType.AccountType);

            if (result.IsSuccess)
            {
				result = this.CloseModalView(m_MODALEDITSAVE, false);
            }

            return result;
		}

		public Result OnRespAccountCheckNoClick()
		{
			Result result = Result.Success;

			try
			{
			    CDR.ICommonApplicant Applicant = CompList.GetById<CDR.ICommonApplicant>(m_APPLICANT);

				result = base.OnRespAccountCheckNoClick(Applicant);
				if (result.IsSuccess)
				{
					result = CloseAndCancel();
				}
			}
			catch (Exception e)
			{
				result = new Result(-1, ResultSeverity.Error, e);
			}

			return result;
		}
		
		#region private methods

        /// <summary>
        /// True only when the applicant being edited is primary and at least one applicant of the
        /// application is also primary.
        /// </summary>
        private bool NeedConfirmation()
        {
            bool needConfirm = false;
            IApplicant appl = (IApplicant)CompList.GetByID(m_APPLICANT);
            IBuildingApplication appln = (IBuildingApplication)CompList.GetByID(m_APPLICATION);
            if (appln != null && appl != null && appl.IsPrimaryApplicant)
            {
                appln.Applicants.DisableAutoPage();
                foreach (IApplicant ap in appln.Applicants)
                {
                    if (ap.IsPrimaryApplicant)
                    {
                        needConfirm = true; ;
                        break;
                    }
                }
            }
            return needConfirm;
        }

		/// <summary>
		/// this functions is called when the Save Applicant button is clicked
		/// </summary>
     	public Result OnBldgApplicantEditSave()
		{
			Result result = Result.Success;
            CDR.ICommonApplicant applicant = this.CompList.GetById<CDR.ICommonApplicant>(m_APPLICANT);
            CDR.ICommonApplication application = CompList.GetById<CDR.ICommonApplication>(m_APPLICATION);

			//this is so that the display always goes away
			_ChangeApplicantURL = "";

			if (ValidatePageControls())
			{
                // Need to validate the child applets as well
                //
                result = ValidateChildApplets();
                // A warning from a child applet stops the save just like an error does.
                if (!result.IsSuccess || result.Severity == ResultSeverity.Warning)
                {
                    return new Result(m_CUSTOMMESSAGE, ResultSeverity.Warning, "ValidateChildApplet failed");
                }

				// Check if the contact key is greater than one, meaning if the contact exists
				if (result.IsSuccess && applicant.Contact.ContactKey > 1 && result.Code != m_CORECUSTOMMESSAGE)
				{

					result = CDRUtils.ValidateApplicants(application, 
                                                         application.CommonApplicationType,
						                                 applicant, 
						                                 this.ApplicantChangeAction);

					if (result.IsSuccess)
					{
						string title = string.Empty;
						switch(result.Code)
						{
							// check to see whether the business rule is true
							case m_CONFIRMPRIMARYCHANGE:
                                _ChangeApplicantURL = PagePath + "/BldgPrimaryCheck.aspx";
								title = GetConfirmApplicantChangeWindowTitle(m_CONFIRMPRIMARYCHANGE);
								break;
							case m_CONFIRMRESPACCOUNTCHANGE:
                                // Replaces the last path segment. For example, "/app/Building"
                                // becomes "/app/CDRCommonApplet/RespAccountHolderCheck.aspx".
                                _ChangeApplicantURL = Regex.Replace(PagePath, @"([^/]+)$", @"CDRCommonApplet/RespAccountHolderCheck.aspx");
								title = GetConfirmApplicantChangeWindowTitle(m_CONFIRMRESPACCOUNTCHANGE);
		                        break;
						    case m_CONFIRMAPPLICANTCHANGE:
                                _ChangeApplicantURL = Regex.Replace(PagePath, @"([^/]+)$", @"CDRCommonApplet/ChangeApplicantCheck.aspx");
                                title = GetConfirmApplicantChangeWindowTitle(m_CONFIRMAPPLICANTCHANGE);
                                break;
						   	default:
								break;
						}

	                    if (_ChangeApplicantURL.Length > 0)
	                    {
                            // Set for all three confirmations, so the InitialLoad of the
                            // confirmation window skips the contact child applet.
                            CurrentPage = "PrimaryCheck";
             		        result = OpenModalWindow(_ChangeApplicantURL, 600, 236, title);
                            if (result.IsSuccess)
                            {
                                // Replacing the success with this warning stops the save below.
                                // The Yes handlers save instead.
                                result = new Result(m_CUSTOMMESSAGE, ResultSeverity.Warning, "Displaying Change Applicant confirmation message box for EditApplicants.");
            		        }
		                }
					}

					// Saves only when no confirmation window was opened.
					if (result.IsSuccess && result.Code != m_CUSTOMMESSAGE)
					{
						result = ApplicantEditSave();
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Save applicant on to data base
		/// </summary>
		/// <returns></returns>
		public Result ApplicantEditSave()
		{
			return base.ApplicantEditSave(this.Edit);
		}
		#endregion private methods

		#region helper methods
        /// <summary>
        /// this functions handles if the user says Close button on the top of the modal window
        /// </summary>
        public Result OnApplicantModalClose()
        {
            Result result = Result.Success;
            result = this.CloseModalView();
            return result;
        }
		#endregion

        /// <summary>
        /// A method to handle when the user changes the applicant type
        /// </summary>       
        public Result OnSelectApplicantType()
        {
            Result result = Result.Success;

            // tell the contact control whether the applicant is a licensed contractor
            bool bIsLicensed = false;
            IApplicant appl = (IApplicant)CompList.GetByID(m_APPLICANT);
            VisualDelegate contactControlApplet = FindChild("Welririx.Resources.ContactControlApplet");
            if (contactControlApplet != null && appl != null)
            {
                if (appl.ApplicantType == BuildingApplicantType.Contractor)
                {
                    bIsLicensed = true;
                }
                SetDelegateProperty(contactControlApplet, "IsLicensed", bIsLicensed);
            }

            return result;
        }

        private Result SaveApplicant(IBuildingApplication application, IApplicant applicant)
        {
            Result result = Result.Success;
            //adding the applicant when it is new
            if (!this.Edit)
            {
                // Only a new applicant is added. An edited one is not added to the collection
                // here.
                result = application.Applicants.Add(applicant);
            }

            if (result.IsSuccess)
            {
                // Renumbering runs only if the add succeeded, so a failed add leaves the window
                // open.
                MakeKey(application.Applicants);
                //Close modal window with success 
                result += this.CloseModalView(true, false);
            }

            return result;
        }

	}
}
