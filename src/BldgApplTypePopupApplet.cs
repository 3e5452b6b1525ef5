/*
 * Runs a popup search over building application types. One of several InitView overloads stores
 * options in applet state and opens the BldgApplTypePopup.ascx view, which is modal by default. On
 * each search, PerformSearch points the incoming criteria at the CDR.Building ApplicationType
 * table and adds filters based on those stored options and the effective-only checkbox, then hands
 * off to the base search. When RestrictResults is set, LoadGridData drops rows the current user
 * has no right to, using AccessPath as the tail of the checked right. CleanUp tells a
 * BuildingApplet parent that the popup closed, and CleanUpStateSettings erases the four stored
 * options.
 */
namespace Welririx.CDR.Building
{
	using System;
	using System.Data;
	using System.Web.UI.WebControls;
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Core.Data.Paging;
	using Welririx.Search;
	using Welririx.UI.Web.Controls;

	public class BldgApplTypePopupApplet : SearchApplet
	{

		#region Members

		/// <summary>
		/// Suffix appended to each type's access-right path in RemoveTypesWithoutAccess. It reads
		/// as an empty string while nothing is stored under its key.
		/// </summary>
		protected string AccessPath
		{
			get
			{
				if( GetStateValue( "AccessPath" ) != null )
				{
					return ( string )GetStateValue( "AccessPath" );
				}
				else
				{
				return "";
				}				
			}
			set
			{
					SaveStateValue( "AccessPath", value );
			}
		}
		
		/// <summary>
		/// When true, LoadGridData hides types the current user has no right to. It reads false
		/// when nothing is stored.
		/// </summary>
		protected bool RestrictResults
		{
			get
			{
				return ( GetStateValue( "RestrictResults" ) != null && (bool)GetStateValue( "RestrictResults" ) );
			}
			set
			{
				SaveStateValue( "RestrictResults", value );
			}
		}
		
		/// <summary>
		/// Stored under the key UseJobEst. When true, PerformSearch keeps only types whose
		/// UseEstimation column is Y.
		/// </summary>
		protected bool UseJobEstimation
		{
			get
			{
				return ( GetStateValue( "UseJobEst" ) != null && (bool)GetStateValue( "UseJobEst" ) );
			}
			set
			{
				SaveStateValue( "UseJobEst", value );
			}
		}

		/// <summary>
		/// When true, PerformSearch keeps only types whose IsForModelHomes column is Y. It reads
		/// false when unset.
		/// </summary>
		protected bool UseModelHome
		{
			get
			{
				return ( GetStateValue( "UseModelHome" ) != null && ( bool )GetStateValue( "UseModelHome" ) );
			}
			set
			{
				SaveStateValue("UseModelHome", value);
			}
		}
		#endregion

		public BldgApplTypePopupApplet()
		{
			DefaultTitle = "Building Application Type Popup";
		}

		#region Overridden Methods

		public override Result CleanUp()
		{
			Result rslt = Result.Success;

			// APTypePopupClosed is sent only when the parent is BuildingApplet, and it is sent
			// before the base cleanup runs.
			if ( ParentDelegate.Moniker == "Welririx.CDR.Building.BuildingApplet" )
			{
				this.CallParentDelegate( "APTypePopupClosed" );
			}
			rslt = base.CleanUp();
			return rslt;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			// Clearing these keys makes the getters fall back to an empty string and false, so
			// options from one popup do not carry into the next.
			this.ClearStateValue( "AccessPath" );
			this.ClearStateValue( "RestrictResults" );
			this.ClearStateValue( "UseJobEst" );
			this.ClearStateValue( "UseModelHome" );
		}

		/// <summary>
		/// Display this applet in a modal mode
		/// </summary>
		/// <returns></returns>
		public override Result InitView()
		{
			return base.InitView( true, this.PagePath + "/BldgApplTypePopup.ascx" );
		}
		
		/// <summary>
		/// Resets the access options but leaves UseJobEstimation and UseModelHome as stored. Only
		/// CleanUpStateSettings clears those two.
		/// </summary>
		public Result InitView( bool modal )
		{
			this.AccessPath = null;
			this.RestrictResults = false;
			return base.InitView( modal, true, this.PagePath + "/BldgApplTypePopup.ascx" );
		}

		public Result InitView( bool modal, string AccPath, string sApplType )
		{
			// A null or empty type skips the prefill and the Like filter and falls through to the
			// two-argument overload.
			if ( !String.IsNullOrEmpty(sApplType) )
			{
				SetControlValue( "ebApplType", sApplType );
				
				DBOperativeCollection wheres = new DBOperativeCollection();
				// The given type is shown in ebApplType and also becomes a Like criterion on
				// ApplicationType.ApplicationType for the first search.
				wheres.Add( new IDOperativeByCommonID( "CDR.Building","ApplicationType.ApplicationType", ComparisonOperator.Like, sApplType ) );
				
				this.AccessPath = AccPath;
				this.RestrictResults = true;
				return base.InitView( modal, true, this.PagePath + "/BldgApplTypePopup.ascx", wheres );
			}
			else
			{
				return InitView ( modal, AccPath );
			}
		}

		public Result InitView( bool modal, string AccPath )
		{
			this.AccessPath = AccPath;
			this.RestrictResults = true;
			return base.InitView( modal, true, this.PagePath + "/BldgApplTypePopup.ascx" );
		}

		/// <summary>
		/// Sets only UseJobEstimation, so AccessPath and RestrictResults keep whatever state
		/// already holds.
		/// </summary>
		public Result InitView( bool modal, bool bUseJobEst )
		{
			this.UseJobEstimation = bUseJobEst;
			return base.InitView( modal, true, this.PagePath + "/BldgApplTypePopup.ascx" );
		}

		public Result InitView(bool modal, string AccPath, bool bModelHome)
		{
			this.AccessPath = AccPath;
			this.RestrictResults = true;
			this.UseModelHome = bModelHome;
			return base.InitView(modal, true, this.PagePath + "/BldgApplTypePopup.ascx");
		}

		/// <summary>
		/// Perform search, filter results by input data
		/// </summary>
		/// <returns></returns>
		protected override Result PerformSearch( DBOperativeCollection wheres, bool substitute )
		{
			Result rslt = Result.Success;
			string productFamily = "CDR.Building";
			string table = "ApplicationType";

			if ( wheres == null )
			{
				wheres = new DBOperativeCollection();
			}
			else if ( wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0 )
			{
				wheres.RemoveAt( 0 );
			}
			// Set the right product family and Table names
			if ( wheres.Count > 0 )
			{
				// Any criterion naming another product family is retargeted to CDR.Building and
				// the ApplicationType table, so every criterion queries the popup's own table.
				foreach ( IDOperative wOp in wheres )
				{
					for ( int i = 0; i < wOp.ProductFamilyAndTableArray.Count; i++ )
					{
						if ( wOp.ProductFamilyAndTableArray[i].sProductFamily.CompareTo( productFamily ) != 0 )
						{
							wOp.ProductFamilyAndTableArray[i].sProductFamily = productFamily;
							wOp.ProductFamilyAndTableArray[i].sTable = table;
						}
					}		
				}
			}

			if ( wheres != null )
			{
				if ( UseJobEstimation )
				{
					wheres.Add( new IDOperativeByCommonID( productFamily, table + ".UseEstimation", ComparisonOperator.EqualTo, "Y" ) );
				}

				if ( UseModelHome )
				{
					wheres.Add( new IDOperativeByCommonID( productFamily, table + ".IsForModelHomes", ComparisonOperator.EqualTo, "Y" ) );
				}

				// If no decorated checkbox name is found, the date filters still apply. Otherwise
				// they apply only while the checkbox is ticked.
				string ckEffective = this.GetDecoratedName( "ckEffectiveOnly" );
                if (ckEffective == null
                    || (bool)GetControlValue(ckEffective)) // get the user's selection on the search screen
				{
					// Adds two nested groups built with Concatinator.OR and Concatinator.AND. The
					// first accepts a null EffectiveDate or one at or before now. The second
					// accepts a null ExpireDate or one at or after today. A type that becomes
					// effective tomorrow, or that expired yesterday, is excluded.
					DBOperativeCollection effective = new DBOperativeCollection();
					effective.Add( new IDOperativeByCommonID( productFamily, table + ".EffectiveDate", ComparisonOperator.IsNull, "null" ) );
					effective.Add( new IDOperativeByCommonID( productFamily, table + ".EffectiveDate", ComparisonOperator.LessThanOrEqualTo, ServerApplication.GetDateNow() ) );
					wheres.Add( new IDOpNestCollection( effective, Concatinator.OR, Concatinator.AND ) );
					

					DBOperativeCollection notExpired = new DBOperativeCollection();
					notExpired.Add( new IDOperativeByCommonID( productFamily, table + ".ExpireDate", ComparisonOperator.IsNull, "null" ) );
					notExpired.Add( new IDOperativeByCommonID( productFamily, table + ".ExpireDate", ComparisonOperator.GreaterThanOrEqualTo, ServerApplication.GetDateToday() ) );
					wheres.Add( new IDOpNestCollection( notExpired, Concatinator.OR, Concatinator.AND ) );

				}

				rslt = base.PerformSearch( wheres, substitute );
			}
			return rslt;
		}

		/// <summary>
		/// Load the search results onto the grid
		/// </summary>
		/// <returns></returns>
		protected override Result LoadGridData( DataTablePager table, GridState gridState )
		{
			Result rslt = Result.Success;
			if ( this.RestrictResults )
			{
				// Filtering runs before the base loads the grid, so removed rows are never
				// displayed. The results of both steps are combined with +=.
				rslt += RemoveTypesWithoutAccess( ref table );
			}
			rslt += base.LoadGridData( table, gridState );
			return rslt;
		}
		
		private Result RemoveTypesWithoutAccess( ref DataTablePager table )
		{
			Result			rslt = Result.Success;
			System.Collections.ArrayList toRemove = new System.Collections.ArrayList();
			string			sAppType;
			
			// Rows are collected first and removed in a second loop, because removing from Rows
			// while enumerating it would throw.
			foreach( DataRow row in table.Rows )
			{
				sAppType = ( string )row["APTYPE"];
				// The checked right joins the prefix, the APTYPE value and AccessPath. For
				// example, APTYPE RES with AccessPath /Edit gives CDR/Building/Application
				// Types/RES/Edit, and with an empty AccessPath it gives CDR/Building/Application
				// Types/RES.
				if( !CurrentUser.HaveAccRight( "CDR/Building/Application Types/" + sAppType + this.AccessPath ) )
				{
					toRemove.Add( row );
				}
			}
			foreach( DataRow row in toRemove )
			{
				table.Rows.Remove(row);
			}
			return rslt;
		}

		#endregion
	}
}
