/*
 * Builds a modal dialog that copies planning conditions from one source application to a group of
 * target applications. InitView loads the targets and registers them, the source application and a
 * condition collection in CompList. RefreshPage reloads the source by the number in ebAppNo and
 * fills the grid's collection with its conditions. It runs when the number is typed or picked in
 * the popup. OnCopyConditions gathers the rows selected in the grid and adds them to each target.
 */
namespace Welririx.CDR.Building
{
	using System;
	using System.Collections;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// Description: Applet that allows the user to copy planning conditions from one Building Application to multiple applications
	/// </summary>
	public class BldgGroupPlanCopyConditionsApplet : ChildVisualApplet
	{
		/// <summary>
		/// Moniker used for both the source application and each target application.
		/// </summary>
		private const string COMPONENTMONIKER = "Welririx.CDR.Building.BuildingApplication";
		private const string BOUNDCOMPONENT = "BuildingApplication";
		
		/// <summary>
		/// Conditions of the source application, shown in the gPlanConds grid; CONDITIONSCOMPONENT
		/// is its CompList name.
		/// </summary>
		private const string CONDITIONSMONIKER = "Welririx.CDR.Building.PlanningConditionCollection";
		private const string CONDITIONSCOMPONENT = "PlanningConditions";

		private const string BUILDINGCOLLECTIONMONIKER = "Welririx.CDR.Building.BuildingApplicationCollection";
		private const string BUILDINGAPPLICATIONS = "BuildingApplications";

		private const string PAGETITLE = "Copy Planning Conditions";
		


		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public BldgGroupPlanCopyConditionsApplet()
		{
		}

		#endregion
	
		#region Helpers

		protected override string PageUrl { get { return PagePath + "/BldgGroupPlanCopyConditions.aspx"; } }
		protected string SessionPopupSource { get { return VContext.InstanceId + "_SOURCE"; } }

		#endregion

		#region Form Load

		/// <summary>
		/// Initialize Web view.
		/// </summary>
		public Result InitView(ArrayList keys)
		{
			Result result = Result.Success;

			try
			{
				// The source application starts empty; RefreshPage loads it later from the number
				// the user enters.
				IBuildingApplication app = (IBuildingApplication)NewComponent( COMPONENTMONIKER );
				IPlanningConditionCollection conds = (IPlanningConditionCollection)NewComponent( CONDITIONSMONIKER );

				if( app != null && conds != null )
				{
					IBuildingApplicationCollection apps = (IBuildingApplicationCollection)NewComponent( BUILDINGCOLLECTIONMONIKER );
					if( apps != null )
					{
						IBuildingApplication newApp;

						// Keys must be boxed ints. Applications that fail to load are left out of
						// the target group without notice.
						foreach( object key in keys )
						{
							newApp = (IBuildingApplication)NewComponent( COMPONENTMONIKER );
							if( newApp != null )
							{
								newApp.BuildingApplicationKey = (int)key;
								result = newApp.LoadByKey();
								if( result.IsSuccess && !result.IsNoDataFound  )
								{
									apps.Add( newApp );
								}
							}
						}

						this.CompList.Add( apps, BUILDINGAPPLICATIONS );
						this.CompList.Add( app, BOUNDCOMPONENT );
						this.CompList.Add( conds, CONDITIONSCOMPONENT );

						// Opens a 630x466 window; this result replaces any load result from the
						// loop.
						result = base.OpenModalWindow( PageUrl, 630, 466, PAGETITLE );
					}
				}
			}
			catch (Exception e)
			{
				base.OpenErrorBox( e );
			}

			return result;
		}

		/// <summary>
		/// Required by IApplet.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			try
			{
				result = base.InitialLoad();
			}
			catch (Exception e)
			{
				base.OpenErrorBox( e );
			}

			return result;
		}

		#endregion

		#region Control Events

		public Result OnCopyConditions()
		{
			Result result = Result.Success;
			IPlanningConditionCollection conds = (IPlanningConditionCollection)NewComponent( CONDITIONSMONIKER );
			IPlanningConditionCollection prevConds = (IPlanningConditionCollection)this.CompList.GetByID(CONDITIONSCOMPONENT);
			IBuildingApplicationCollection apps = (IBuildingApplicationCollection)this.CompList.GetByID( BUILDINGAPPLICATIONS );

			try
			{
				// A selected row matches a stored condition when its gcKey cell, parsed as an int,
				// equals PlanningConditionKey. The first match is added and the search for that
				// row stops.
				GridState state = (GridState)this.GetControlValueContaining("gPlanConds");

				if(state != null && conds != null && prevConds != null && apps != null)
				{
					foreach(GridState.GridRow row in state.SelectedRows)
					{
						foreach(IPlanningCondition cond in prevConds)
						{
							if(cond.PlanningConditionKey == int.Parse(row.Cells["gcKey"].Value.ToString()))
							{
								result = conds.Add( cond );
								break;
							}
						}
					}

					// The same collection is passed to each target, and the loop stops at the
					// first failure. Successes on earlier targets are not undone here. With no
					// rows selected, the collection is empty but the loop still runs.
					foreach(IBuildingApplication app in apps)
					{
						result = app.AddNewPlanningConditions( conds );
						if(!result.IsSuccess)
						{
							break;
						}
					}

					// The window stays open when a copy fails, so the user can retry.
					if(result.IsSuccess)
					{
						result = CloseModalView(true);
					}
				}
			}
			catch(Exception e)
			{
				base.OpenErrorBox( e );
			}

			return result;
		}

		public Result OnCopyConditionsClose()
		{
			Result result = Result.Success;
			result = CloseModalView(true);
			return result;
		}

		public Result PopupClosed(params object[] info)
		{
			Result result = Result.Success;

			if( (info != null) && (info.Length > 0) && (info[0] is GridState) )
			{
				string session = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove( SessionPopupSource );

				GridState state = info[0] as GridState;
				if( state != null )
				{
					// Put the picked application's key into the control that opened the popup,
					// then reload the grid for that application.
					result = SetControlValue( session, Converter.CastToString(state.SelectedKey) );
					if(result.IsSuccess)
					{
						result = RefreshPage();
					}
				}
			}

			return result;
		}

		public Result OnApplicationChanged()
		{
			Result result = Result.Success;

			result = RefreshPage();

			return result;
		}

		public Result RefreshPage()
		{
			Result result = Result.Success;
			IBuildingApplication app = (IBuildingApplication)this.CompList.GetByID(BOUNDCOMPONENT);
			IPlanningConditionCollection conds = (IPlanningConditionCollection)this.CompList.GetByID(CONDITIONSCOMPONENT);

			if(app != null && conds != null)
			{
				// The collection is cleared first. If the typed number finds no application, the
				// grid refreshes empty, not with the previous conditions.
				result = conds.Clear();
				if(result.IsSuccess)
				{
					app.ApplicationNumber = (string)this.GetControlValueContaining( "ebAppNo" );
					result = app.LoadByID();
					if(result.IsSuccess && !result.IsNoDataFound)
					{
						result = app.LoadNewPlanningConditions( ref conds );
					}
					GridState state = (GridState)this.GetControlValueContaining("gPlanConds");
					if(state != null)
					{
						// The grid refresh result is merged into the load result, not put in its
						// place.
						result += state.Refresh( true );
					}
				}
			}

			return result;
		}

		public Result BldgApplicationsPopup()
		{
			Result result = Result.Success;

			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = this.CallChildApplet( "Welririx.CDR.Building.BldgApplicationsPopupApplet", new EventDelegate( PopupClosed ), true );
			
			return result;
		}

		#endregion

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
		}
	}
}
