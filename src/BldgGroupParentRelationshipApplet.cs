/*
 * Builds a modal dialog that gives a group of building applications one parent application.
 * InitView loads the selected applications by key and stores them, with an empty
 * ParentChildRelationship bound to the page, in CompList. OnParentChildSave later reads both back.
 * Inside one transaction, it checks the proposed parent against each application with
 * ValidateNewRelationShip, then adds a new link or appends comments to an existing one. The popup
 * handlers use a per-instance session entry to remember which control asked for a lookup, so the
 * chosen key can be written back to it.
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
	/// Description: Applet that allows the user a parent2child relationship with multiple building applications
	/// </summary>
	public class BldgGroupParentRelationshipApplet : ChildVisualApplet
	{
		/// <summary>
		/// Moniker of the relationship component that the page binds to; BOUNDCOMPONENT is its
		/// CompList name.
		/// </summary>
		private const string COMPONENTMONIKER = "Welririx.CDR.Building.ParentChildRelationship";
		private const string BOUNDCOMPONENT = "ParentChildRelationship";
		private const string APPLICATIONMONIKER = "Welririx.CDR.Building.BuildingApplication";

		/// <summary>
		/// Collection of the target applications; BUILDINGAPPLICATIONS is its CompList name.
		/// </summary>
		private const string COLLECTIONMONIKER = "Welririx.CDR.Building.BuildingApplicationCollection";
		private const string BUILDINGAPPLICATIONS = "BuildingApplications";

		private const string PAGETITLE = "Parent Relationship";
		
		/// <summary>
		/// Fallback messages used when LoadLocalString finds no localized text; the two with
		/// placeholders are passed through String.Format.
		/// </summary>
		private const string NoAppExists = "Application does not exist.";
		private const string SelfRelationship = "Cannot set the parent relationship with itself. (Application #{0})";
		private const string AlreadyChild = "Cannot set Application #{0} as a parent because it is already associated as a child to Application #{1}.";
		private const string AlreadyParent = "Application is already set as the parent.";
		private const string Expired = "Expired application";
		
		/// <summary>
		/// Codes that ValidateNewRelationShip returns through its ref argument and
		/// OnParentChildSave branches on. None and AlreadyParent let the save go on; every other
		/// code stops it.
		/// </summary>
		private struct ValidationErrors
		{
			public const int None				= 0;
			public const int NoAppExists		= 1;
			public const int SelfRelationship	= 2;
			public const int AlreadyChild		= 3;
			public const int AlreadyParent		= 4;
			public const int Expired			= 5;
		}

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public BldgGroupParentRelationshipApplet()
		{
		}

		#endregion
	
		#region Helpers

		protected override string PageUrl { get { return PagePath + "/BldgGroupParentRelationship.aspx"; } }
		/// <summary>
		/// Session key, unique to this applet instance, that holds the ID of the control that
		/// opened the applications popup.
		/// </summary>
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
				// If either component cannot be created, nothing is registered and no window
				// opens, but Success is still returned.
				IParentChildRelationship relation = (IParentChildRelationship)NewComponent( COMPONENTMONIKER );
				if( relation != null )
				{
					IBuildingApplicationCollection apps = (IBuildingApplicationCollection)NewComponent( COLLECTIONMONIKER );
					if( apps != null )
					{
						IBuildingApplication app;

						// Each key is unboxed with (int), so keys must be boxed ints. Keys that
						// fail to load or find no data are skipped without notice.
						foreach( object key in keys )
						{
							app = (IBuildingApplication)NewComponent( "Welririx.CDR.Building.BuildingApplication" );
							if( app != null )
							{
								app.BuildingApplicationKey = (int)key;
								result = app.LoadByKey();
								if( result.IsSuccess && !result.IsNoDataFound  )
								{
									apps.Add( app );
								}
							}
						}

						// Both components are registered before the window opens, because
						// OnParentChildSave reads them back from CompList by these names.
						this.CompList.Add( apps, BUILDINGAPPLICATIONS );
						this.CompList.Add( relation, BOUNDCOMPONENT );

						// This overwrites any load result from the loop, so the caller sees only
						// whether the 600x366 window opened.
						result = base.OpenModalWindow( PageUrl, 600, 366, PAGETITLE );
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

		public Result BldgApplicationsPopupWithoutExpired()
		{
			Result result = Result.Success;

			// Remember the control that launched the popup; PopupClosed reads this entry and
			// removes it.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			// Same call as BldgApplicationsPopup except for the extra false argument.
			result = this.CallChildApplet( "Welririx.CDR.Building.BldgApplicationsPopupApplet", new EventDelegate( PopupClosed ), true, false );
			
			return result;
		}

		public Result BldgApplicationsPopup()
		{
			Result result = Result.Success;

			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = this.CallChildApplet( "Welririx.CDR.Building.BldgApplicationsPopupApplet", new EventDelegate( PopupClosed ), true );
			
			return result;
		}

		/// <summary>
		/// Callback for the applications popup. It acts only when the first argument is a
		/// GridState, and writes the grid's SelectedKey as a string into the control saved in
		/// session.
		/// </summary>
		public Result PopupClosed(params object[] info)
		{
			if( (info != null) && (info.Length > 0) && (info[0] is GridState) )
			{
				string result = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove( SessionPopupSource );

				GridState state = info[0] as GridState;
				if( state != null )
				{
					if( state.SelectedRows.Count > 0 )	// not canceled?
					{
						foreach( GridState.GridRow row in state.SelectedRows )
						{
							foreach( GridState.GridCell cell in row.Cells )
							{
								if( cell.Column.ID != null &&
									cell.Column.Bind.CompareTo( "BuildingApplication.BuildingApplicationKey" ) == 0 )
								{
									int key = int.Parse(cell.Value.ToString());
									break;
								}
							}
						}						
					}
					return SetControlValue( result, Converter.CastToString(state.SelectedKey) );
				}
			}

			return Result.Success;
		}

		/// <summary>
		/// Checks, in this order, that addedNumber exists, is not app itself, is not expired, is
		/// not already a child of app and is not already its parent. The first failing check sets
		/// errorMsg and errorCode and returns. Failures other than a missing or expired application
		/// return a code-100 Result merged with the load result. For example, with app B-100 whose
		/// children include B-200, adding B-200 gives "Cannot set Application #B-200 as a parent
		/// because it is already associated as a child to Application #B-100."
		/// </summary>
		public Result ValidateNewRelationShip(IBuildingApplication app, string addedNumber, ref string errorMsg, ref int errorCode)
		{
			Result result = Result.Success;
			Result localResult;
			
			IBuildingApplication newParent = (IBuildingApplication)NewComponent( "Welririx.CDR.Building.BuildingApplication" );
			newParent.ApplicationNumber = addedNumber;
			errorMsg = "";
			errorCode = ValidationErrors.None;

			result = newParent.Load();

			// The load result is returned as is, so the caller tells this case apart by errorCode.
			if( result.IsNoDataFound )
			{
				localResult = LoadLocalString(ref errorMsg, "NoAppExists", new string[] {});
				if(localResult.IsNoDataFound)
				{
					errorMsg = NoAppExists;
				}
				errorCode = ValidationErrors.NoAppExists;
				return result;
			}

			if( app.ApplicationNumber == addedNumber )
			{
				localResult = LoadLocalString(ref errorMsg, "SelfRelationship", new string[] {});
				if(localResult.IsNoDataFound)
				{
					errorMsg = SelfRelationship;
				}
				errorMsg = String.Format( errorMsg, app.ApplicationNumber );
				errorCode = ValidationErrors.SelfRelationship;
				Result failure = new Result(100L, result.Severity, result.Description, result.Exception);
				failure += result;
				return failure;
			}

			// application date
			DateTime date = System.DateTime.Now;
			// An expiry date equal to this default date counts as unset, and the expiry check is
			// skipped.
			DateTime defaultStandardDateTime = System.DateTime.Parse("01/01/0001");
			if(newParent.ExpireDateTime.Date != defaultStandardDateTime.Date)
			{
				// An expiry date of today already counts as expired.
				if( date.Date >= newParent.ExpireDateTime.Date )
				{
					localResult = LoadLocalString(ref errorMsg, "Expired", new string[] {});
					if(localResult.IsNoDataFound)
					{
						errorMsg = Expired;
					}
					errorCode = ValidationErrors.Expired;
					return Result.NoDataFound;
				}
			}
			

			// Parent numbers already used as children of app are rejected, so two applications
			// never become each other's parent.
			foreach( IParentChildRelationship r in app.ChildrenRelationships )
			{
				if( r.ChildApplication.ApplicationNumber == addedNumber )
				{
					localResult = LoadLocalString(ref errorMsg, "AlreadyChild", new string[] {});
					if(localResult.IsNoDataFound)
					{
						errorMsg = AlreadyChild;
					}
					errorMsg = String.Format( errorMsg, 
											addedNumber, 
											app.ApplicationNumber	);
					errorCode = ValidationErrors.AlreadyChild;
					Result failure = new Result(100L, result.Severity, result.Description, result.Exception);
					failure += result;
					return failure;
				}
			}

			// An existing link to the same parent is reported as AlreadyParent; OnParentChildSave
			// handles that case by updating comments, not by adding a link.
			foreach( IParentChildRelationship r in app.ParentRelationships )
			{
				if( r.ParentApplication.ApplicationNumber == addedNumber )
				{
					localResult = LoadLocalString(ref errorMsg, "AlreadyParent", new string[] {});
					if(localResult.IsNoDataFound)
					{
						errorMsg = AlreadyParent;
					}
					errorCode = ValidationErrors.AlreadyParent;
					Result failure = new Result(100L, result.Severity, result.Description, result.Exception);
					failure += result;
					return failure;
				}
			}

			return result;
		}

		/// <summary>
		/// The same relation object is reused for every application in the group; only its child
		/// key changes per call.
		/// </summary>
		public Result AddRelationship(IBuildingApplication app, IParentChildRelationship relation) 
		{
			Result result = Result.Success;

			relation.ChildApplication.BuildingApplicationKey = app.BuildingApplicationKey;

			result = relation.AddParentChildRelationship();

			if(result.IsSuccess)
			{
				// Reload the application's parent links so that later validation sees the new
				// relationship.
				app.ParentRelationships.Clear();
				app.ParentRelationships.ChildApplication = app.BuildingApplicationKey;
				app.ParentRelationships.LoadByID();
			}

			return result;
		}

		public Result UpdateRelationship(IBuildingApplication app, IParentChildRelationship relation) 
		{
			Result result = Result.Success;

			// Empty comments leave the existing link alone, and Success is returned.
			if( relation.Comments.Length > 0 )
			{
				IParentChildRelationship prevRelation = (IParentChildRelationship)this.NewComponent( COMPONENTMONIKER );
				if(prevRelation != null)
				{
					prevRelation.ParentApplication = relation.ParentApplication;
					prevRelation.ChildApplication = app;
					// If no existing link loads, result stays Success and nothing is written.
					Result readResult = prevRelation.Load();

					if(readResult.IsSuccess && !readResult.IsNoDataFound)
					{
						// New comments are appended to the stored ones, separated by two HTML line
						// breaks.
						prevRelation.Comments += "<BR><BR>" + relation.Comments;
						result = prevRelation.Update();

						if(result.IsSuccess)
						{
							app.ParentRelationships.Clear();
							app.ParentRelationships.ChildApplication = app.BuildingApplicationKey;
							app.ParentRelationships.LoadByID();
						}
					}
				}
				else
				{
					result = new Result(100L, ResultSeverity.Error, "UpdateRelationship: Unable to allocate a ParentChildRelationship object.");
				}
			}

			return result;
		}

		public Result OnParentChildSave()
		{
			Result result = Result.Success;

			IParentChildRelationship relation = (IParentChildRelationship)CompList.GetByID(BOUNDCOMPONENT);
			IBuildingApplicationCollection apps = (IBuildingApplicationCollection)CompList.GetByID(BUILDINGAPPLICATIONS);

			string errorMessage = "";
			int errorCode = ValidationErrors.None;

			// All links for the group are written inside the "UpdateParent" transaction.
			// Processing stops at the first application whose validation fails, or whose add or
			// update fails.
			if(ValidatePageControls())
			{
				apps.BeginTransaction("UpdateParent");
				foreach( IBuildingApplication app in apps )
				{
					result = ValidateNewRelationShip( app, relation.ParentApplication.ApplicationNumber, ref errorMessage, ref errorCode);
					if(result.IsSuccess && errorCode == ValidationErrors.None)
					{
						result = AddRelationship( app, relation );
					}
					else if( errorCode == ValidationErrors.AlreadyParent )
					{
						result = UpdateRelationship( app, relation );
					}
					else
					{
						// The message is shown against the ebAppNo field.
						if( errorMessage.Length > 0 )
						{
							this.SetValidationMessage( this.GetDecoratedName("ebAppNo"), errorMessage );
						}
						break;
					}
					if(!result.IsSuccess)
					{
						break;
					}
				}
				if(result.IsSuccess)
				{
					// errorCode holds the outcome for the last application processed, so a commit
					// happens only when the loop reached the end without a blocking code.
					if(	errorCode == ValidationErrors.None ||
						errorCode == ValidationErrors.AlreadyParent )
					{
						result = apps.CommitTransaction("UpdateParent");
						if(result.IsSuccess)
						{
							result = CloseModalView(true);
						}
						return result;
					}
				}
				// Any path that does not commit rolls back and appends the rollback result.
				result = result + apps.RollBackTransaction("UpdateParent");
			}
			return result;
		}

		public Result OnRelationClose()
		{
			Result result = Result.Success;
			result = CloseModalView(true);
			return result;
		}
		#endregion

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Also drop the popup-source entry here, in case the popup never called back.
			VContext.Session.Remove( SessionPopupSource );
		}
	}
}
