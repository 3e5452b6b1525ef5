/*
 * Runs a status-code search popup over StatusCodeLink records. InitView seeds the single
 * StatusCodeLink component and either keeps the application type in applet state or resolves it to
 * a numeric key stored in session under an instance-scoped key. It then sets the InitialLoad flag
 * and opens the search. PerformSearch consumes that flag once to rebuild the criteria from the
 * preloaded values; later searches read the ebStatusCode and ebApplType controls. Every search
 * made with a session is also limited to the resolved type key and to codes in effect today, and
 * CleanUpStateSettings removes the session key and state values.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.CDR;
using Welririx.CDR.Building;
using Welririx.Search;
namespace Welririx.CDR.Building
{
	public class BldgStatusCodeAppPopupApplet : SearchApplet
	{
		/// <summary>
		/// Id of the one StatusCodeLink component in CompList: SetDefaultValues adds it, InitView,
		/// ClearForm and PerformSearch fetch it, and GetMainBusObjPageCollection publishes it.
		/// </summary>
		private const string m_STATUSCODELINK = "StatusCodeLink";
		
		private const string m_PAGENAV = "PageNav"; // Used to keeping track of the Page Navigation history
		/// <summary>
		/// Set true by both InitView overloads and reset to false by the first PerformSearch that
		/// has a session, so only that search treats the incoming criteria as preloaded.
		/// </summary>
		private const string m_INITLOAD = "InitialLoad"; // Used to keeping track of the Page Navigation history
		private const string m_APPLTYPE = "BldgApplType"; 
		/// <summary>
		/// Chosen anew by each InitView call and not saved in state, so it reads false until
		/// InitView sets it; PageUrl and GetMainBusObjPageCollection both depend on it.
		/// </summary>
		private bool ShowApTypeControl = false; 
		public BldgStatusCodeAppPopupApplet():base()
		{
			SearchPerformToWindow = true;
		}

		protected override string PageUrl
		{
			get
			{
                // True loads the control that has the ebApplType box, and false loads the variant
                // without it.
                if (ShowApTypeControl)
                {
                    return PagePath + "/BldgStatusCodeAppPopup.ascx";
                }
                else
                {
                    return PagePath + "/BldgStatusCodeAppPopupWApType.ascx";
                }
			}
		}
		
		
		#region session keys
		/// <summary>
		/// Prefixing the key with the context's InstanceId keeps one popup instance's type key
		/// apart from other instances in the same session.
		/// </summary>
		protected string SessionApplTypeKey { get { return ((Welririx.Core.Context)VContext).InstanceId + "_APPLTYPEKEY"; }  }
		#endregion

		#region Properties
		protected string BldgApplType
		{
			// Missing state reads as an empty string, so PerformSearch's Length check then adds no
			// type criterion.
			get { return (this.GetStateValue(m_APPLTYPE) == null) ? "" : this.GetStateValue(m_APPLTYPE).ToString(); }
			set { this.SaveStateValue(m_APPLTYPE, value); }
		}
		#endregion

		/// <summary>
		/// Removes the session type key only when it is present, then lets the base class clean up
		/// before clearing this applet's own three state values.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// This portion remove the ApplicationType Key for the instance
			if (VContext.Session != null)
			{
				if (VContext.Session[SessionApplTypeKey] != null)
				{
					VContext.Session.Remove(SessionApplTypeKey);
				}
			}
			base.CleanUpStateSettings();
			this.ClearStateValue(m_PAGENAV);
			this.ClearStateValue(m_INITLOAD);
			this.ClearStateValue(m_APPLTYPE);
		}

		/// <summary>
		/// When showTypeWindow is true, applType is kept in state as a text filter. When it is
		/// false, the ApplicationType record is loaded by its ID and its numeric key goes into
		/// session, so PerformSearch filters by key instead of by Like.
		/// </summary>
		public Result InitView(bool modal, string applType, bool showTypeWindow)
		{
			// This portion get the back the ApplicationType Key for the instance
            ShowApTypeControl = showTypeWindow;
			if (showTypeWindow)
			{
				BldgApplType = applType;
			}
			else
			{
				IApplicationType appType = (IApplicationType)ServerApplication.NewComponent("Welririx.CDR.Building.ApplicationType", null, CurrentUser);
				if(appType != null)
				{
					appType.ApplicationType = applType;
					appType.LoadByID();
					VContext.Session[SessionApplTypeKey] = appType.ApplicationTypeKey;
				}
			}
			// This portion to preload some value to statuscode
			IStatusCodeLink statlink = CompList.GetById<IStatusCodeLink>(m_STATUSCODELINK);
			statlink.BuildingTypeKey.ApplicationType = applType;
			this.SaveStateValue(m_INITLOAD, true);
			// Opens with no criteria; PerformSearch adds the type filters itself.
			return base.InitView(modal, true, PageUrl, new DBOperativeCollection());
		}

		/// <summary>
		/// A null or empty StatusCode falls through to the three-argument overload. Otherwise this
		/// overload preloads the code and passes a Code Like criterion as the first where entry,
		/// which PerformSearch reads at index 0.
		/// </summary>
		public Result InitView(bool modal, string applType, bool showTypeWindow, string StatusCode)
		{
			// To check whether this popup is being used from another window, then it should preload the right Status Code Popup with Application Type
			ShowApTypeControl = showTypeWindow;
			if (!string.IsNullOrEmpty(StatusCode))
			{
				IStatusCodeLink statlink = CompList.GetById<IStatusCodeLink>(m_STATUSCODELINK);
				statlink.StatusCode.Code = StatusCode;
				statlink.BuildingTypeKey.ApplicationType = applType;
				DBOperativeCollection wheres = new DBOperativeCollection();
				wheres.Add(new IDOperativeByCommonID("CDR.Building", "StatusCodeLink.StatusCode.Code", ComparisonOperator.Like, StatusCode));
				
				if (showTypeWindow)
				{
					BldgApplType = applType;
				}
				else
				{
					IApplicationType appType = (IApplicationType)ServerApplication.NewComponent("Welririx.CDR.Building.ApplicationType", null, CurrentUser);
					if(appType != null)
					{
						appType.ApplicationType = applType;
						appType.LoadByID();
						VContext.Session[SessionApplTypeKey] = appType.ApplicationTypeKey;
					}
				}
				// This portion this is to exchange message about the status of the data loaded to be complete
				this.SaveStateValue(m_INITLOAD, true);
				return base.InitView(modal, true, PageUrl, wheres);
			}
			return (InitView(modal,applType,showTypeWindow));
		}

		/// <summary>
		/// The page name is PageUrl without its first character; for example, if PagePath is
		/// "/Building" the name becomes "Building/BldgStatusCodeAppPopup.ascx".
		/// </summary>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			// This portion this is required for Workflows that use this Applet
			string strPageName = PageUrl.Substring(1, PageUrl.Length - 1);

			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem(strPageName, "Welririx.CDR.Building.StatusCodeLink", m_STATUSCODELINK));
			return Result.Success;
		}

		/// <summary>
		/// Stores an empty navigation stack and runs the base defaults. It then empties CompList
		/// and adds a new StatusCodeLink, so that component is the only one in the list. Any
		/// exception is shown in an error box, and the base result is returned.
		/// </summary>
		protected override Result SetDefaultValues() 
		{
			Result result = Result.Success;
			
			try
			{
				// clear the IE navigation history
				Stack stackPageNav = new Stack();
				if (stackPageNav != null)
				{
					this.SaveStateValue(m_PAGENAV, stackPageNav);
				}
					
				// base poup applet method
					result = base.SetDefaultValues();
					
				// clear the compList
					if (CompList != null) 
					{
						CompList.Clear();
					}
					
				// add new component
					CompList.Add(NewComponent("Welririx.CDR.Building.StatusCodeLink", this.Context.CurrentUser),m_STATUSCODELINK);
				
			}
			catch(Exception e)
			{
				OpenErrorBox (e);
			}
			
			return result; 
		}

		public override Result ClearForm()
		{
			IStatusCodeLink stat = CompList.GetById<IStatusCodeLink>(m_STATUSCODELINK);
			// Clears the component's own values before the base form clear runs.
			stat.Clear();
			return base.ClearForm ();
		}

		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute) 
		{
			Result result = Result.Success;
		
			string StatusCode = "";
			// The cast needs InitialLoad to hold a bool, which both InitView overloads set before
			// the search opens.
			bool iInit = (bool)this.GetStateValue(m_INITLOAD);
			// After the preloaded search, the values typed into the two edit boxes are copied onto
			// the component.
			if (!iInit)
			{
				IStatusCodeLink statlink = CompList.GetById<IStatusCodeLink>(m_STATUSCODELINK);
				statlink.StatusCode.Code = GetControlValContaining<string>("ebStatusCode");
				statlink.BuildingTypeKey.ApplicationType = GetControlValContaining<string>("ebApplType");
			}
			// when wheres has not been loaded then need to initialize the DBOperativeCollection 
			if (wheres == null)
			{
				wheres = new DBOperativeCollection();
			}
			if (wheres.Count > 0)
            {
                // On the preloaded search, the first entry's value becomes the status code and the
                // entry is removed. For example, InitView's Code Like "B1" gives StatusCode "B1"
                // and leaves an empty list.
                if (iInit)
                {
                    if (wheres[0].Value == null || wheres[0].Value.ToString().Length == 0)
                    {
                        StatusCode = "";
                    }
                    else
                    {
                        StatusCode = wheres[0].Value.ToString();
                    }
				    wheres.RemoveAt(0);
                }
			}


			if (wheres != null)
			{
				if (VContext.Session != null)
				{
                    if (iInit)
                    {
                        // This portion to clean the old setup and replace it with the new criteria
                        if (wheres.Count == 1)
                        {
                            // A single leftover entry is dropped too, so the rebuilt criteria hold
                            // only what is added below.
                            wheres.RemoveAt(0);
                        }
                        if (StatusCode.Length > 0)
                        {
                            wheres.Add(new IDOperativeByCommonID("CDR.Building", "StatusCodeLink.StatusCode.Code", ComparisonOperator.Like, StatusCode));
                        }

                        if (BldgApplType.Length > 0)
                        {
                            wheres.Add(new IDOperativeByCommonID("CDR.Building", "StatusCodeLink.BuildingTypeKey.ApplicationType", ComparisonOperator.Like, BldgApplType));
                        }
                        // Cleared so that later searches take their input from the controls.
                        this.SaveStateValue(m_INITLOAD, false);
                    }
					if (VContext.Session[SessionApplTypeKey] != null)
					{
						int apptypeKey = (int)VContext.Session[SessionApplTypeKey];
						// Keys of 1 or less add no type criterion.
						if (apptypeKey > 1)
						{
							wheres.Add(new IDOperativeByCommonID("CDR.Building", "StatusCodeLink.BuildingTypeKey.ApplicationTypeKey", ComparisonOperator.Equals, apptypeKey));
						}
					}
					// Adds the group (EffectiveDate IS NULL OR EffectiveDate <= today), joined to
					// the rest with AND, so codes with no effective date still match.
					DBOperativeCollection Wheres1 = new DBOperativeCollection();
					Wheres1.Add(new IDOperativeByCommonID("CDR.Building", "StatusCodeLink.StatusCode.EffectiveDate", ComparisonOperator.IsNULL, "null"));
					Wheres1.Add(new IDOperativeByCommonID("CDR.Building", "StatusCodeLink.StatusCode.EffectiveDate", ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateToday()));
					wheres.Add(new IDOpNestCollection(Wheres1, Concatinator.Or, Concatinator.And));

					// The same pattern for expiry: codes with no expire date, or one on or after
					// today, match.
					DBOperativeCollection Wheres2 = new DBOperativeCollection();
					Wheres2.Add(new IDOperativeByCommonID("CDR.Building", "StatusCodeLink.StatusCode.ExpireDate", ComparisonOperator.IsNULL, "null"));
					Wheres2.Add(new IDOperativeByCommonID("CDR.Building", "StatusCodeLink.StatusCode.ExpireDate", ComparisonOperator.GreaterThanOrEqual, ServerApplication.GetDateToday()));
					wheres.Add(new IDOpNestCollection(Wheres2, Concatinator.Or, Concatinator.And));
					// Also excludes codes equal to a single space.
					wheres.Add(new IDOperativeByCommonID("CDR.Building", "StatusCodeLink.StatusCode.Code", ComparisonOperator.NotEquals, " "));

				}
				// Runs on every call, because wheres is never null at this point; without a
				// session, only the caller's remaining criteria reach the base search.
				result = base.PerformSearch(wheres, substitute);
			}
			return result;
		}
	}
}
