using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.Property;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// This applet displays all information related to the
	/// Building Application viewer.
	/// </summary>
	public class BldgApplicationViewerDetailApplet : InfoViewerApplet
	{
		#region Members

		const string m_DETAIL_ID = "ApplicationDetail";
		const string m_NAVBARID = "nbDetail";
		const string m_SAVEBUTTONID = "btSaveOnNav";
		const string NavBarSaveNCloseButton = "btnSaveClose";

        protected string SessionPopupSource
        {
            // The key is scoped per applet instance, so popups from separate viewers do not share
            // the value.
            get { return VContext.InstanceId + "_SOURCE"; }
        }

		#region Constructors


		#endregion Constructors

	protected override Result RetrieveStateSettings()
	{
		Result result = base.RetrieveStateSettings();
		return result;
	}

	protected override void SaveStateSettings(bool final)
	{
		base.SaveStateSettings(final);
	}

    /// <summary>
    /// set the default value for the applet
    /// </summary>
    /// <returns></returns>
    protected override Result SetDefaultValues()
    {
        Result result = base.SetDefaultValues();
        if (result.IsSuccess)
        {
            // Server validation is switched on only when base defaults succeeded; OnSave depends
            // on it through ValidatePageControls.
            this.PageValidationMode = PageValidationMode.ServerValidationEnabled;
        }
        return result;
    }

        /// <summary>
        /// Do any cleanup.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }

	/// <summary>
	/// Disables/Enables saving 
	/// </summary>
	/// <returns>The success of the operation.</returns>
	private Result DisableSaveButton(bool Disable)
	{
		Result result = Result.Success;
		// Both the nav bar save and the save-and-close button are toggled together, so neither can
		// bypass the other.
		result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_SAVEBUTTONID, Disable));
        result += Page.AddCommand(new CmdSetInternalButtonDisabled(NavBarSaveNCloseButton, Disable));
		return(result);
	}
		#endregion Public Methods

		#region Event Handlers

	/// <summary>
	/// Find navigation bar  
	/// </summary>
	/// <param name="cont">Control tree to search</param>
	/// <returns>NavBar object if exists else null</returns>
	private NavigationBar findNavBar(System.Web.UI.Control cont)
	{
		// Depth-first search; the first navigation bar found wins, and null is returned when the
		// tree has none.
		if(cont is NavigationBar)
		{
			return(cont as NavigationBar);
		}
		else if (cont.HasControls())
		{
			for(int i=0; i<cont.Controls.Count; i++)
			{
				NavigationBar rtnNav = findNavBar(cont.Controls[i]);
				if(rtnNav != null)
				{
					return(rtnNav);
				}
			}
		}
		return(null);
	}

	/// <summary>
	/// Event handler for when the viewer applet is called
	/// to display.
	/// </summary>
	/// <param name="vals">The key of the application detail</param>
	/// <returns>The success of this operation.</returns>
	public override Result InitView(object vals)
	{
		Result result = Result.Success;

		InitInfoViewer(vals, m_DETAIL_ID);

		try
		{
			IApplicationDetail dtl = (IApplicationDetail)NewComponent("Welririx.CDR.Building.ApplicationDetail");
			if(dtl != null)
			{
                // vals must be the numeric detail key. A non-numeric value throws here and ends in
                // the error box below.
                dtl.ApplicationDetailKey = int.Parse(vals.ToString());

								result = dtl.LoadByKey();
				if(result.IsSuccess)
				{
					// Registered under m_DETAIL_ID, which every other handler uses to find the
					// detail. The window opens only after a successful load.
					CompList.Add(dtl, m_DETAIL_ID);
					OpenWindow(PagePath + "/BldgApplicationViewerDetail.aspx", 685, 536);
				}
			}
		}
		catch(Exception ex)
		{
			this.OpenErrorBox(ex);
		}
		return(result);
	}

	/// <summary>
	/// Do initial loading when the page loads.
	/// </summary>
	/// <returns></returns>
    protected override Result InitialLoad()
	{
		Result result = Result.Success;

		try
		{
			IApplicationDetail dtl = (IApplicationDetail)CompList.GetByID(m_DETAIL_ID);
			// Save stays disabled unless the user has Update rights for this detail type and the
			// current application status.
			result += DisableSaveButton(!HasAccess("Update", dtl));
		}
		catch(Exception ex)
		{
			this.OpenErrorBox(ex);
		}

		// Runs even if the access check above threw.
		result += base.InitialLoad();
		return (result);
	}
	

		/// <summary>
	/// Custom event handler for previous button in the Info Viewer.
	/// </summary>
	/// <param name="val">Control status data to populate the viewer</param>
	/// <param name="windowClosed">Page condition</param>
	/// <returns>The result of this operation.</returns>
	public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
	{
		Result result = Result.Success;

		IApplicationDetail dtl = (IApplicationDetail)CompList.GetByID(m_DETAIL_ID);

		if(dtl != null)
		{
			// Agency children of the current record are dropped only when another record is being
			// moved to, so they do not carry over to it.
			if ((val != null) && (val.ToString().Length > 0))
			{
				result += dtl.RemoveAgencyChildren();
			}
			result += base.InfoPreviousButtonClicked (val, windowClosed);

			if ((val != null) && (val.ToString().Length > 0))
			{
				// After the move, the window is refreshed, the details tab is rebuilt, and comment
				// visibility and the save buttons are set again for the newly shown record.
				result += ToWindow(VContext.Data);
				if(result.IsSuccess)
				{
					Rule_swpDetails();
					OnSelectComments();
					result += DisableSaveButton(!HasAccess("Update", dtl));
				}
				else
				{
					// If the refresh failed, saving is blocked so a partly shown record cannot be
					// written back.
					result += DisableSaveButton(true);
				}
			}
		}

		return (result);
	}

	/// <summary>
	/// Custom event handler for Next button in the Info Viewer.
	/// </summary>
	/// <param name="val">Control status data to populate the viewer</param>
	/// <param name="windowClosed">Page condition</param>
	/// <returns>The result of this operation.</returns>
	public override Result InfoNextButtonClicked(object val, bool windowClosed)
	{
		Result result = Result.Success;

		IApplicationDetail dtl = (IApplicationDetail)CompList.GetByID(m_DETAIL_ID);

		if(dtl != null)
		{
			// Same sequence as the previous button; keep the two handlers in step.
			if ((val != null) && (val.ToString().Length > 0))
			{
				result += dtl.RemoveAgencyChildren();
			}
			result += base.InfoNextButtonClicked(val, windowClosed);
			if ((val != null) && (val.ToString().Length > 0))
			{
				result += ToWindow(VContext.Data);
				if(result.IsSuccess)
				{
					Rule_swpDetails();
					OnSelectComments();
					result += DisableSaveButton(!HasAccess("Update", dtl));
				}
				else
				{
					result += DisableSaveButton(true);
				}
			}
		}

		return (result);
	}

	/// <summary>
	/// The user needs both checks to pass. The first is the detail type's own access path with its
	/// last segment replaced by the requested right ("Update" or "View"). The second is the fixed
	/// CDR/Building status path ending in the parent application's current status code. This means
	/// rights can change as the application moves between statuses. dtl, its type and its
	/// application status must already be loaded.
	/// </summary>
	public bool HasAccess(string UpdateView, IApplicationDetail dtl)
	{
		bool HasAccess = false;

        IList<String> accessPath;
        IList<String> permissions = new List<String>();
        permissions.Add("CDR");
        permissions.Add("Building");
       
        permissions.Add("Status Codes");
        permissions.Add("Application Detail");
        permissions.Add(UpdateView);
        permissions.Add("Status");
        permissions.Add(dtl.BuildingApplication.BuildingApplicationStatus.Code);
        Result result = base.CurrentUser.GetAccessPath(dtl.ApplicationDetailType.AccessItem.AccessId, out accessPath);
		if(result.IsSuccess)
		{
            // The last segment of the type's path is swapped for the requested right, so the tail
            // no longer depends on what the stored path ends with.
            int i = accessPath.Count - 1;
			accessPath.RemoveAt(i);
			accessPath.Add(UpdateView);
			if (base.CurrentUser.HasAccess(accessPath) && base.CurrentUser.HasAccess(permissions))
			{
				HasAccess = true;
			}
		}
		else
		{
			OpenMessageBox("There was a problem getting the access id from the application detail type. " + result.Description);
		}
		
		return(HasAccess);
	}

	/// <summary>
	/// Default Build event handler
	/// </summary>
	/// <returns>The result of this operation</returns>
	public Result Rule_swpDetails()
	{
		Result result = Result.Success;

		// Fill the tab.
		string touchedControlName = "tbDetail";
		result += FillTab(GetDecoratedName("tpViewerDetail"), touchedControlName, PagePath + "/BldgApplicationViewerDetailsTab.ascx");

		if (result.IsSuccess)
		{
			IApplicationDetail dtl = (IApplicationDetail)CompList.GetByID(m_DETAIL_ID);
            // Page extensions are added only when the detail type names a class and the user can
            // view it.
            if (dtl.ApplicationDetailType.ClassName.Length > 0)
			{
                ArrayList args = new ArrayList();
                args.Add(dtl.ApplicationDetailType.ClassName);
				if (HasAccess("View", dtl))
				{
                    AgencyPageExtensionColl pageExtensions;
					result = ServerApplication.GetPageExtensionCollection(args, out pageExtensions);
					if (pageExtensions != null)
					{
						object ucc = FindControl("UserControlUcc");
						if (ucc != null)
						{
							UserControlContainer uc = ucc as UserControlContainer;
							// The container is given this applet's instance and moniker before the
							// extensions are added, so the loaded controls can route back here.
							uc.AppletId = VContext.InstanceId;
							uc.AppletMoniker = "Welririx.CDR.Building.BldgApplicationViewerDetailApplet";
							result += ServerControlUtils.AddPageExtensionCollection(pageExtensions, "BldgApplicationViewerDetail.aspx", (System.Web.UI.Control)ucc);
						}
					}
				}
			}
		}
		return(result);
	}

	/// <summary>
	/// Default Build event handler
	/// </summary>
	/// <returns>The result of this operation</returns>
	public Result Rule_swpComments()
	{
		Result result = Result.Success;
		
		// Fill the tab.
		string touchedControlName = "tbComment";
        result += FillTab(GetDecoratedName("tpViewerDetail"), touchedControlName, PagePath + "/BldgApplicationViewerDetailCommentsTab.ascx");

		return(result);
    }

	/// <summary>
	/// Event handler for Comments Select method.
	/// </summary>
	/// <returns>The result of this operation.</returns>
	public Result OnSelectComments()
	{
		Result result = Result.Success;

		IApplicationDetail dtl = (IApplicationDetail)CompList.GetByID(m_DETAIL_ID);
		// Find our HTML Comments.
		object findEnvObj = FindControl("hcComments");

		//Check for class library control.
		Welririx.UI.Web.Controls.HTMLComments c = findEnvObj as Welririx.UI.Web.Controls.HTMLComments;
		if(c != null)
		{
			c.Visible = HasAccess("View", dtl);
		}
		else
		{
			//Check for user control.
			string sub = GetDecoratedName("hcComments");
			if(sub != null)
			{
				result += this.SetControlAttribute(sub, "visible", HasAccess("View", dtl));
			}
			else //not here yet.
			{
				Rule_swpComments();
				this.OnSelectComments();
			}
		}
		return(result);
	}

		#endregion Event Handlers
		
	#region Methods
	
	/// <summary>
	/// Event handler for when the Save And Close button is clicked.
	/// </summary>
	/// <returns>The result of this operation.</returns>
	public Result OnClickSaveAndClose()
	{
		Result result = Result.Success;
		result += OnSave("Save&Close");
		return(result);
	}
		#endregion Methods
		
		#region OnSave

		/// <summary>
		/// Event handler for when save event is called
		/// </summary>
		/// <returns>The result of this operation.</returns>
		public Result OnSave(params object[] objValues)
		{
			Result result = Result.Success;
			if (ValidatePageControls())
			{
				IApplicationDetail dtl = (IApplicationDetail)CompList.GetByID(m_DETAIL_ID);
				if(dtl != null)
				{
					string SelectedAction = NullDefault.StringDefault;
					if (objValues != null && objValues.Length > 0)
					{
						SelectedAction = Converter.CastToString(objValues[0]);
					}

					result = dtl.Update();
				
					if (result.IsSuccess)
					{
						// ProcessNextState works on the parent application, which may not have
						// been loaded with the detail.
						if (!dtl.BuildingApplication.IsLoaded)
							dtl.BuildingApplication.Load();

						result += dtl.BuildingApplication.ProcessNextState();
						if (result.IsSuccess)
						{
							// This replaces the accumulated result, so the outcome of the default
							// save rule is what decides close and clean state.
							result = this.DefaultSaveRule();
						}	
					}

					if (result.IsSuccess && SelectedAction.Equals("Save&Close"))
					{
						// Only the building application viewer is told to reload, and only when it
						// opened this applet.
						if (this.ParentDelegate != null && this.ParentDelegate.Moniker == "Welririx.CDR.Building.BldgApplicationViewerApplet")
						{
							result += this.CallParentDelegate("OnApplicationReload", null);
						}
						result += CloseModalView();
					}
					// The applet is marked clean only after a fully successful save, so a failed
					// save keeps the pending changes flagged.
					if(result.IsSuccess)
					{
						this.IsClean = true;
					}
				}
			}

			return(result);
		}
		#endregion

		#region OnClose

		/// <summary>
		/// Event handler for when the cancel event is called
		/// </summary>
		/// <returns>The result of this operation.</returns>
		public Result OnClose()
		{
			Result result = Result.Success;

			//If the this applet was opened by a different applet,
			//then regardless of what button was pressed, it means
			//a change has occurred.
			if (this.ParentDelegate != null && this.ParentDelegate.Moniker == "Welririx.CDR.Building.BldgApplicationViewerApplet")
			{
				result += this.CallParentDelegate("OnApplicationReload", null);
			}
			result += CloseModalView();

			return(result);
		}

		#endregion Close
    }
}
