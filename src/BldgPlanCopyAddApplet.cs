/*
 * Adds one or more plan copies to a building application through a modal form. InitView stores the
 * application under "BldgApp" and a blank plan copy under "PlanCopy", which the form edits as a
 * template, and then opens the window. OnSavePlanCopy checks the template against the
 * application's existing copies. With no match, it creates the requested number of copies,
 * numbered after the highest copy number in the application. With a match, it asks whether to add
 * more, and a Yes answer reaches OnSaveAddlPlanCopy, which numbers new copies after the highest
 * matching copy instead.
 */
using System;
using System.Web;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{

	public class BldgPlanCopyAddApplet : Welririx.UI.Web.ChildVisualApplet
	{

		#region Constructors/Destructors

		public BldgPlanCopyAddApplet() : base()
		{
        }

		#endregion

        #region Constants

        private const string WINDOW_TITLE = "Add Plan Copy(s)";
        private const string PLANCOPY = "PlanCopy";
        private const string PLANCOPYMONIKER = "Welririx.CDR.Building.PlanCopy";
        private const string APPLICATION = "BldgApp";

        #endregion

        #region Properties

        protected override string PageUrl
		{
			get
			{
				return PagePath + "/BldgPlanCopyAdd.aspx";
			}
		}

		protected string SessionPopupSource
		{
			get
			{
				// State key unique to this view instance; CleanUpStateSettings clears the value
				// stored under it.
				return VContext.InstanceId + "_SOURCE";
			}
		}

		#endregion

        #region Methods

        #region Internal Methods

		protected override void CleanUpStateSettings()
		{			
			base.CleanUpStateSettings();
			ClearStateValue(this.SessionPopupSource);			
		}

		#region Default Value and Navigation

		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			try
			{
				result = base.SetDefaultValues();			
			}
			catch( Exception exp  )
			{
                // Errors from the base are shown in an error box, and the method still returns
                // Success.
                OpenErrorBox(exp);
			}
			return result;
		}

        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            result = base.InitialLoad();

            IPlanCopy tempCopy = (IPlanCopy)CompList.GetByID(PLANCOPY);            
            if (tempCopy != null)
            {
                // Gives the form's template a current status time when the form first loads; each
                // created copy takes its own times later.
                tempCopy.CopyStatusDateTime = DateTime.Now;         
            }
            return result;
        }
		#endregion

		#endregion

		#region Init
		public override Result InitView(object bldgApplication)
		{
            Result result = Result.Success;
			
			try
			{
				// The argument must be an IBuildingApplication; any other type throws and ends in
				// the error box below, so the window is not opened.
				CompList.Add((IBuildingApplication)bldgApplication, APPLICATION);
				IPlanCopy planCopy = (IPlanCopy)NewComponent(PLANCOPYMONIKER);
				if (planCopy != null)
				{
					CompList.Add(planCopy, PLANCOPY);
				}
				// Opens the add form at 480 by 260; its result becomes this method's result.
				result = OpenModalWindow(PageUrl, 480, 260, WINDOW_TITLE);
			}
			catch( Exception exp  )
			{
				OpenErrorBox(exp);
			}
            return result;
        }
        #endregion

        #region Helper Functions

        /// <summary>
        /// Returns false on the first existing copy whose copy number lies from 1 to dPlanCopies
        /// and whose version, type code and copy ID equal the template's. It also writes that
        /// copy's number into the template for the duplicate message. For example, with dPlanCopies
        /// 3 and an existing matching copy numbered 2, it returns false and sets the template's
        /// CopyNumber to 2; a matching copy numbered 5 would not count.
        /// </summary>
        private Boolean ValidateAgainstExistingCopies(IPlanCopyCollection oPlanCopies, IPlanCopy planCopy, int dPlanCopies)
        {
            Boolean bRetVal = true;

            for (int i = 1; i <= dPlanCopies; i++)
            {
                foreach (IPlanCopy tempCopy in oPlanCopies)
                {
                    if (tempCopy.CopyNumber == i 
                        && tempCopy.Version == planCopy.Version
                        && tempCopy.PlanCopyType.Code == planCopy.PlanCopyType.Code
                        && tempCopy.CopyId == planCopy.CopyId)
                    {
                        planCopy.CopyNumber = tempCopy.CopyNumber;
                        bRetVal = false;
                        return bRetVal;
                    }
                }
            }
            return bRetVal;
        }

        #endregion

        #region Commands

        public Result OnSavePlanCopy()
        {
            Result result = Result.Success;

            IBuildingApplication bldgApplication = (IBuildingApplication)CompList.GetByID(APPLICATION);
            IPlanCopy planCopy = (IPlanCopy)CompList.GetByID(PLANCOPY);

            // Nothing is saved, and Success is returned, when page validation fails or either
            // component is missing.
            if (ValidatePageControls() && bldgApplication != null && planCopy != null)
            {
                int dPlanCopies = (int)GetControlValue("ebNumCopies");
                if (dPlanCopies > 0)
                {
                    //CHECK IF CURRENT PLANCOPY,COPYNUM, VERSION, COPTYID, TYPE ALREADY EXISTS.
                    if ( ValidateAgainstExistingCopies(bldgApplication.PlanCopies, planCopy, dPlanCopies))
                    {
                        // Numbering runs on from the highest copy number among all of the
                        // application's copies, of any type. With existing numbers 1, 2 and 4 and
                        // three copies requested, the new copies get 5, 6 and 7.
                        int maxPlanCopy = 0;
                        foreach (IPlanCopy tempCopy in bldgApplication.PlanCopies)
                        {
                            if (tempCopy.CopyNumber > maxPlanCopy)
                                maxPlanCopy = tempCopy.CopyNumber;
                        }

                        for (int i = 0; i < dPlanCopies; i++)
                        {
                            IPlanCopy copy = (IPlanCopy)NewComponent(PLANCOPYMONIKER);
                            if (copy != null)
                            {
                                copy.BuildingApplication = bldgApplication;
                                copy.CopyNumber = maxPlanCopy + 1;
                                maxPlanCopy++;

                                // Each new copy starts as Available; copy ID, version, location
                                // and type come from the template.
                                copy.CopyStatus = CopyStatus.Available;

                                // Copy these from the plan copy
                                copy.CopyId = planCopy.CopyId;
                                copy.Version = planCopy.Version;

                                copy.CopyStatusDateTime = DateTime.Now;
                                copy.CurrentLocation = planCopy.CurrentLocation;
                                // A location time is recorded only when a location code is set,
                                // meaning it is neither NullDefault.StringDefault nor a single
                                // space; otherwise the time takes the null default.
                                if (copy.CurrentLocation.Code != NullDefault.StringDefault && copy.CurrentLocation.Code.CompareTo(" ") != 0)
                                {
                                    copy.CurrentLocationDateTime = DateTime.Now;
                                }
                                else
                                {
                                    copy.CurrentLocationDateTime = NullDefault.DateTimeDefault;
                                }
                                copy.PlanCopyType = planCopy.PlanCopyType;

                                // The copy is saved first and joins the application's collection
                                // only if the save succeeded. Results are added together with +,
                                // and the loop stops at the first failure, so copies already made
                                // stay saved.
                                result += copy.Add();
                                if (result.IsSuccess)
                                {
                                    result += bldgApplication.PlanCopies.Add(copy);
                                    // CloseModalView(true) runs after each copy that joins the
                                    // collection.
                                    CloseModalView(true);
                                }

                                if (!result.IsSuccess)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                result = new Result(3002, ResultSeverity.Error, "Could not create an instance of Welririx.CDR.Building.PlanCopy");
                                break;
                            }
                        }
                    }
                    else
                    {  //ADD ADDITIONAL COPY(S)
                        string msg = "";
                        int dDupCopies = 0;
                        // Counts every existing copy with the template's version, type code and
                        // copy ID, whatever its copy number, for the message.
                        foreach (IPlanCopy tempCopy in bldgApplication.PlanCopies)
                        {
                            if (tempCopy.Version == planCopy.Version
                                && tempCopy.PlanCopyType.Code == planCopy.PlanCopyType.Code
                                && tempCopy.CopyId == planCopy.CopyId)
                            {
                                dDupCopies++;
                            }
                        }
                        // When a localized "ValidateMsg" text is found, its placeholders 0 to 4
                        // are filled with the copy ID, version, copy number, type code and
                        // duplicate count. When it is not found, the English text below is built
                        // instead.
                        Result lret = LoadLocalString(ref msg, "ValidateMsg");
                        if (lret.IsNoDataFound)
                        {
                            msg = "Existing Plan Copy already exists:\n" +
                                  "Copy ID: " + planCopy.CopyId + ", Version: '" +
                                  planCopy.Version + "',  Copy #: " + planCopy.CopyNumber +
                                  ", Copy Type: '" + planCopy.PlanCopyType.Code + "', " +
                                  dDupCopies;
                            msg += " Copies. Do you want to add additional copy(s)?";
                        }
                        else
                        {
                            msg = String.Format(msg,
                                planCopy.CopyId,
                                planCopy.Version,
                                planCopy.CopyNumber,
                                planCopy.PlanCopyType.Code,
                                dDupCopies);
                        }

                        // The answer comes back through OnPlanCopyDuplicateYesNoSelect; this
                        // branch adds no copies itself.
                        result = OpenMessageBox(msg,
                                    CmdShowMessageBox.MessageBoxType.Question
                                    , OnPlanCopyDuplicateYesNoSelect
                                    , CmdShowMessageBox.MessageBoxButton.Yes
                                    , CmdShowMessageBox.MessageBoxButton.No
                                    , CmdShowMessageBox.MessageBoxButton.OK);
                    }
                }
            }
            return result;
        }

        public Result OnSaveAddlPlanCopy()
        {
            Result result = Result.Success;

            IBuildingApplication bldgApplication = (IBuildingApplication)CompList.GetByID(APPLICATION);
            IPlanCopy planCopy = (IPlanCopy)CompList.GetByID(PLANCOPY);

            if (ValidatePageControls() && bldgApplication != null && planCopy != null)
            {
                int dPlanCopies = (int)GetControlValue("ebNumCopies");

                // Here the highest number is taken only among copies that match the template's
                // version, type code and copy ID. With matching copies 1 and 3 and two copies
                // requested, the new copies get 4 and 5.
                int maxPlanCopy = 0;
                foreach (IPlanCopy tempCopy in bldgApplication.PlanCopies)
                {
                    if (tempCopy.Version == planCopy.Version
                    && tempCopy.PlanCopyType.Code == planCopy.PlanCopyType.Code
                    && tempCopy.CopyId == planCopy.CopyId
                        && tempCopy.CopyNumber > maxPlanCopy)
                        maxPlanCopy = tempCopy.CopyNumber;
                }

                for (int i = 0; i < dPlanCopies; i++)
                {
                    IPlanCopy copy = (IPlanCopy)NewComponent(PLANCOPYMONIKER);
                    if (copy != null)
                    {
                        copy.BuildingApplication = bldgApplication;
                        copy.CopyNumber = i + maxPlanCopy + 1;

                        copy.CopyStatus = CopyStatus.Available;
                        copy.CopyStatusDateTime = DateTime.Now;

                        copy.CurrentLocation = planCopy.CurrentLocation;
                        if (copy.CurrentLocation.Code != NullDefault.StringDefault && copy.CurrentLocation.Code.CompareTo(" ") != 0)
                        {
                            copy.CurrentLocationDateTime = DateTime.Now;
                        }
                        else
                        {
                            copy.CurrentLocationDateTime = NullDefault.DateTimeDefault;
                        }

                        // Copy these from the plan copy
                        copy.CopyId = planCopy.CopyId;
                        copy.Version = planCopy.Version;
                        copy.PlanCopyType = planCopy.PlanCopyType;

                        // As in OnSavePlanCopy, a failed save stops the loop before the copy joins
                        // the collection.
                        result += copy.Add();
                        if (!result.IsSuccess)
                        {
                            break;
                        }
                        result += bldgApplication.PlanCopies.Add(copy);
                        CloseModalView(true);
                    }
                    else
                    {
                        result = new Result(3002, ResultSeverity.Error, "Could not create an instance of Welririx.CDR.Building.PlanCopy");
                        break;
                    }
                }
            }
            return result;
        }

        public Result OnClosePlanCopy()
        {
            Result result = Result.Success;
            // Closes the form without the true flag that the save paths pass.
            result = base.CloseModalView();
            return result;
        }

        public Result OnPlanCopyDuplicateYesNoSelect(params object[] args)
        {
            Result result = Result.Success;

            string retVal = "";
            if (args != null && args.Length > 0)
            {
                retVal = args[0].ToString();
                // Only a Yes answer, compared by the button's enum name, saves. No, OK or missing
                // arguments return Success with nothing added.
                if (retVal == CmdShowMessageBox.MessageBoxButton.Yes.ToString())
                {
                    result = OnSaveAddlPlanCopy();
                }
            }

            return result;
        }

        #endregion
        #endregion
    }
}
