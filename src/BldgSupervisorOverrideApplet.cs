/*
 * Moves a building application to its next process state under a supervisor override.
 * SetDefaultValues registers an approval component and an application component in CompList.
 * InitView loads the application and opens the override page in a modal window. InitialLoad needs
 * that loaded application: it decides whether the current user already holds override access,
 * saves that flag in applet state, and fills the from and to milestones. OnSupervisorOverrideSave
 * accepts the current user or checks the named supervisor's password and access, then advances the
 * application and closes the modal view.
 */
namespace Welririx.CDR.Building
{
  using System;
  using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
  using Welririx.UI.Web.Controls;

  /// <summary>
  /// Class to handle the Supervisor Override feature for building permits.
  /// </summary>
  public class BldgSupervisorOverrideApplet : ChildVisualApplet
  {
    /// <summary>
    /// These are the CompList ids; every add and lookup in this class must use the same constant.
    /// </summary>
    private const string m_SUPOVR = "SupervisorApproval";
    private const string m_APPL   = "BuildingApplication";

		/// <summary>
		/// Returns if the user has access to perform the overriden action.
		/// </summary>
		protected bool HasSupervisorOverrideAccess 
		{ get {return ( (GetStateValue("HasSupervisorOverrideAccess") != null) && ((bool)GetStateValue("HasSupervisorOverrideAccess"))); } 
			// A missing state entry reads as false, so the flag is false until InitialLoad saves
			// it and again after CleanUpStateSettings clears it.
			set { SaveStateValue("HasSupervisorOverrideAccess", value); }	}
		
    /// <summary>
    /// Initializes the supervisor override applet on the Building Applicaiton Viewer.
    /// </summary>
    /// <param name="key">Building Application Key.</param>
    /// <returns><see cref="Welririx.Core.Result"/> object containing the result of the
    /// operation, and messages if any.</returns>
    public Result InitView(int key)
    {
      Result result = Result.Success;
      
      // Keys of 1 or less are rejected without a load; for example, key 0 or 1 only shows the
      // message box.
      if (key > 1)
      {
        // The cast relies on SetDefaultValues having registered the application under m_APPL.
        IBuildingApplication appl = (IBuildingApplication)CompList.GetByID(m_APPL);
        appl.BuildingApplicationKey = key;
        
        result = appl.LoadByKey();
        
        if (result.IsSuccess)
        {
          // A load can succeed yet find no row, which is reported here; a failed load is returned
          // unchanged, with no message.
          if (!result.IsNoDataFound)
          {
            // The page opened here supplies ebUserName and ebPassword, which InitialLoad and
            // OnSupervisorOverrideSave look up by id.
            result = OpenModalWindow(PagePath + "/BldgSupervisorOverride.aspx", 720, 586, "Supervisor Override");
          }
          else
          {
            result = OpenMessageBox("Invalid Building Application Key");
          }
        }
      }
      else
      {
        result = OpenMessageBox("Invalid Building Application Key");
      }
        
      return result;
    }


    /// <summary>
    /// This method is called when the comp list is created.
    /// </summary>
    /// <returns><see cref="Welririx.Core.Result"/> object containing the result of the
    /// operation, and messages if any.</returns>
    protected override Result SetDefaultValues()
    {
			Result result = Result.Success;

      // Components are added only if the base defaults succeed.
      result = base.SetDefaultValues();

      if (result.IsSuccess)
      {
				// Adding only when the id is absent keeps an existing component, and any data
				// already loaded into it, across repeated calls.
				if (CompList.GetByID(m_SUPOVR) == null)
				{
					ISupervisorApproval so = NewComponent<ISupervisorApproval>();
					// If creation returns null, the id stays unregistered and later lookups reach
					// the null branches that open message boxes.
					if (so != null)
					{
						CompList.Add(so, m_SUPOVR);
					}
				}
        
        if (CompList.GetByID(m_APPL) == null)
        {
          IBuildingApplication appl = NewComponent<IBuildingApplication>();
          if (appl != null)
          {
            CompList.Add(appl, m_APPL);
          }
        }
      }

      return result;      
    }
    

		/// <summary>
		/// Cleans up the state than need to be cleaned.
		/// </summary>
    protected override void CleanUpStateSettings()
    {
      base.CleanUpStateSettings();

      this.ClearStateValue("HasSupervisorOverrideAccess");
    }
        
    /// <summary>
    /// Loads the current process state and next process state
    /// </summary>
    /// <returns><see cref="Welririx.Core.Result"/> object containing the result of the
    /// operation, and messages if any.</returns>
    protected override Result InitialLoad()
    {
      Result result = Result.Success;
      IBuildingApplication appl = (IBuildingApplication)CompList.GetByID(m_APPL);

      if (appl != null)
      {
        if (appl.IsLoaded)
        {          
					// Access requires both paths: one under the application's type and one under
					// its current status code. Either denial leaves the flag false.
					bool hasAccess = false;
					// check if the user has access to the supervisor override button in the [ActionMenu]
          if (CurrentUser.HasAccess(new string [] {"CDR" , "Building", "Application Types", 
																										  appl.ApplicationType.ApplicationType, "Application",
																										  "View Application", "Action Menu", "Supervisor Override"}) &&
              CurrentUser.HasAccess(new string [] {"CDR" , "Building", "Status Codes", "Application",
																										  "View Application", "Action Menu", "Supervisor Override",
																										  "Status", appl.BuildingApplicationStatus.Code}))
					{
						hasAccess = true;
					}
                             
          if (hasAccess)
          {
						HasSupervisorOverrideAccess = true;
          }
					else
					{
						HasSupervisorOverrideAccess = false;
					}

					// When the current user is already a supervisor, the fields are filled and
					// locked, and the password box shows only a mask, because the save method then
					// skips password checking.
					if (HasSupervisorOverrideAccess)
          {
            EditBox username = (EditBox)FindControl("ebUserName");
            if (username != null)
            {
              username.Value = CurrentUser.UserName;
              username.Enabled = false;
            }

            EditBox password = (EditBox)FindControl("ebPassword");
            if (password != null)
            {
              password.Value = "*********";
              password.Enabled = false;
            }
					}
            
          ISupervisorApproval so = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);
          if (so != null)
          {
            // load current process
            so.MilestoneFrom.ProcessStateKey = appl.ProcessState.ProcessStateKey;
            // The from milestone is the application's current process state.
            result = so.MilestoneFrom.LoadByKey();

            if (result.IsSuccess)
            {
              IApplicationProcessState nxttrans;

              // If there is no next state, the to milestone is only labelled, not loaded.
              result = appl.GetNextProcessState(out nxttrans);

              if (nxttrans != null)
              {
                so.MilestoneTo.ProcessStateKey = nxttrans.ProcessStateKey;
                result = so.MilestoneTo.LoadByKey();
              }
              else
              {
                so.MilestoneTo.Code = "Not Available";
              }
            }
          }
          else
          {
            result = OpenMessageBox("Cannot find BuildingApplication object from CompList");
          }
        }
        else
        {
          result = OpenMessageBox("BuildingApplication is not loaded");
        }
      }
      else
      {
        result = OpenMessageBox("Cannot find BuildingApplication object from CompList");
      }

      return result;
    }


    /// <summary>
    /// This method will process the next state of the application.
    /// </summary>
    /// <returns><see cref="Welririx.Core.Result"/> object containing the result of the
    /// operation, and messages if any.</returns>
    public Result OnSupervisorOverrideSave()
    {
      Result result = Result.Success;
			bool validUser = false;

      // This user object is used to load and verify the supervisor named in the approval
      // component.
      IAccessUser usr = (IAccessUser)ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, CurrentUser);
      IBuildingApplication appl = (IBuildingApplication)CompList.GetByID(m_APPL);
      if (usr != null)
      {
        if (appl != null)
        {
          ISupervisorApproval supov = (ISupervisorApproval)CompList.GetByID(m_SUPOVR);
          if (supov != null)
          {
            if (!HasSupervisorOverrideAccess)
            {
              string pswd = "";
    				
              pswd = (string)GetControlValue("ebPassword");
    				
              // load the user info of the selected supervisor
              usr.UserName = supov.Supervisor.UserName;
              // The supervisor's user name comes from the approval component, and the password
              // comes from the page.
              result = usr.Load();
    					
              if (result.IsSuccess)
              {
                if (!result.IsNoDataFound)
                {
                  bool isValid = true;

                  // The two results are combined so that a failure from either call fails the
                  // whole step; isValid reports whether the password matched.
                  result = result + usr.ComparePassword(pswd, ref isValid);
        
                  if (result.IsSuccess)
                  {
                    if (isValid)
                    {
                      // These are the same two access paths as in InitialLoad, checked here for
                      // the loaded supervisor.
                      if (usr.HasAccess(new string [] {"CDR" , "Building", "Application Types", 
                                                          appl.ApplicationType.ApplicationType, "Application",
                                                          "View Application", "Action Menu", "Supervisor Override"}) &&
                        usr.HasAccess(new string [] {"CDR" , "Building", "Status Codes", "Application",
                                                          "View Application", "Action Menu", "Supervisor Override",
                                                          "Status", appl.BuildingApplicationStatus.Code}))
                      {
												validUser = true;
      								
												// The verified user replaces the supervisor held by
												// the approval.
												supov.Supervisor = usr;
                      }
                      else
                      {
                        result = SetValidationMessage("ebUsername", LoadLocalString("NoAccess"));
                      }
                    }
                    else
                    {
                      result = SetValidationMessage("ebPassword", LoadLocalString("InvalidPassword"));
                    }
                  }
                }
                else //no data
                {
                  result = SetValidationMessage("ebUsername", LoadLocalString("InvalidUsername"));
                }
              }
            }
            else
            {
              // An authorized current user signs the override themselves.
              supov.Supervisor = CurrentUser;
            }

            // A failed validation leaves validUser false, so nothing is advanced and the
            // validation message is returned with the dialog still open.
            if (result.IsSuccess && (validUser || HasSupervisorOverrideAccess))
            {
              result = appl.ProcessNextState(supov);
              if (result.IsSuccess)
              {
								// The modal view closes only after the state change succeeds.
								result = CloseModalView();
              }
            }
          }
        }
        else
        {
          result = OpenMessageBox("Cannot retrieve BuildingApplication from CompList");
        }
      }
      else
      {
        result = OpenMessageBox("Cannot Create AccessUser Component");
      }

      return result;
    }
  }
}
