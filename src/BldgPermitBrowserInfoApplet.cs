/*
 * Shows a building permit's information in a browser detail view, choosing between a full page and
 * a blank page by the user's view rights. SetDefaultValues registers an empty building application
 * under the ID "BuildingApplication". InitViewEx then loads that application, either directly by
 * an application key or through an applicant, before handing over to the base InitViewEx.
 * ApplViewRights checks the user's access once and caches the answer in state until
 * CleanUpStateSettings clears it; PageUrl reads it to pick the control, and OnBuildingApplViewer
 * opens a child viewer for the loaded application.
 */
using System;
using System.Web;
using System.Web.SessionState;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{
	public class BldgPermitBrowserInfoApplet: Welririx.UI.Web.BrowserDetailApplet
	{
//		Private Variables
		private int appKey;
		
		#region Constructor
		#endregion

		#region Properties

		protected bool ApplViewRights
		{
			get
			{
				// A null state value means nothing is cached yet. When no application is
				// registered the getter returns false without caching, so the next read checks
				// again.
				if (base.GetStateValue("ApplViewRights") == null)
				{
					IBuildingApplication bldAppl = (IBuildingApplication)CompList.GetByID("BuildingApplication");
					if (bldAppl != null)
					{
						// The user needs both rights: one path is built from the application's
						// type, the other from its status code.
						bool rightsSet = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + ((IApplicationTypeBase)bldAppl.ApplicationType).ApplicationType + "/Application/View Application/View Application", "CDR/Building/Status Codes/Application/View Application/View/Status/" + bldAppl.BuildingApplicationStatus.Code);
						SaveStateValue("ApplViewRights", rightsSet);
						return rightsSet;
					}
					else
					{
						return false;
					}
				}
				else
				{
					return (bool)GetStateValue("ApplViewRights");
				}
			}
		}

		protected override string PageUrl
		{
			get
			{
				if (ApplViewRights)
				{
					return PagePath + "/BldgPermitBrowserInfo.ascx";
				}
				else
				{
					return PagePath + "/BldgPermitBrowserInfoBlank.ascx";
				}
			}
		}

		#endregion

		#region Methods
		#region Default Values and Navigation

		protected override Result SetDefaultValues()
		{
			Result result;

			result = base.SetDefaultValues();

			CompList.Add(NewComponent("Welririx.CDR.Building.BuildingApplication"), "BuildingApplication");

			return result;
		}

		protected override Result RetrieveStateSettings()
		{
			Result stateResults;

			stateResults = base.RetrieveStateSettings();

			return stateResults;
		}

		protected override void SaveStateSettings(bool final)
		{

			base.SaveStateSettings(final);
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Drops the cached rights so the next read of ApplViewRights checks them again.
			ClearStateValue("ApplViewRights");
		}

		#endregion
		#region Init

		/// <summary>
		/// Inits the view ex.
		/// </summary>
		/// <param name="key">The key. can be an applicant key or an application key</param>
		/// <param name="id">The id.</param>
		/// <param name="action">The action. 0 assumes the key is the applicant key, otherwise the key is the application key</param>
		/// <returns></returns>
		public Result InitViewEx(object key, string id, string action)
		{
			Result result = Result.Success;
			if (key != null)
			{
				if (key is string)
				{
					// Int32.Parse throws on text that is not a whole number; only string and Int32
					// keys get past this step.
					appKey = Int32.Parse((string)key);
				}
				else if (key is Int32)
				{
					appKey = (Int32)key;
				}
				else
				{
					OpenMessageBox("Check the key's type.");
					result = Result.NoDataFound;
					return result;
				}
				IApplicant applicant = (IApplicant)NewComponent("Welririx.CDR.Building.Applicant", CurrentUser);
				// With action "0" the key is an applicant key, so the applicant is loaded first
				// and supplies the application key below.
				if (action == "0")
				{
					applicant.ApplicantKey = appKey;
					result = applicant.LoadByKey();
				}

				// A successful result with code 100 counts as no row found, so the application is
				// not cleared or loaded.
				if (result.IsSuccess && result.Code != 100)
				{
					IBuildingApplication bldAppl = (IBuildingApplication)CompList.GetByID("BuildingApplication");
					//Refresh the Application
					result = bldAppl.Clear();
					if (result.IsSuccess)
					{
						if (action == "0")
						{
							((IBuildingApplicationBase)bldAppl).BuildingApplicationKey = ((IBuildingApplicationBase)((IApplicantBase)applicant).BuildingApplication).BuildingApplicationKey;
						}
						else
						{
							((IBuildingApplicationBase)bldAppl).BuildingApplicationKey = appKey;
						}
						result = bldAppl.LoadByKey();
					}
					// When the application is found, PrimaryKey takes appKey, which in the action
					// "0" case is the applicant key parsed above.
					if (result.IsSuccess && result.Code != 100)
					{
						PrimaryKey = appKey;
					}
					else
					{
						//Bypass the Action Filter
						PrimaryKey = 1;
					}
				}
			}
			if (result.IsSuccess)
			{
				// The base InitViewEx runs only on success, so a key of an unsupported type stops
				// here; a null key goes straight to it.
				result = InitViewEx(key, id);
			}
			return result;
		}

		public override Result OnValidate()
		{
			Result result = Result.Success;
			return result;
		}

		#endregion
		#region OnCommands

		public Result OnBuildingApplViewer()
		{
			Result result = Result.Success;

			IBuildingApplication bldAppl = (IBuildingApplication)CompList.GetByID("BuildingApplication");
			// Applications with a key of 1 or less open no viewer.
			if (bldAppl != null && ((IBuildingApplicationBase)bldAppl).BuildingApplicationKey > 1)
			{
				CallChildApplet("Welririx.CDR.Building.BldgApplicationViewerApplet", null, ((IBuildingApplicationBase)bldAppl).BuildingApplicationKey);
			}

			return result;
		}
		#endregion
		#endregion
	}
}
