/*
 * A popup search over building applications. Opening it through an InitView overload can prefilter
 * by application number, taken either from the value of the control that launched it or from an
 * explicit AppNo. PerformSearch then adds criteria from the form controls, from child address and
 * asset applets, from an expiry filter and from the user's status-code access rights, and runs
 * either one query or a union of two. The lookup buttons each open a child popup. Each button
 * stores the launching control's ID in session under SessionPopupSource, and the matching close
 * handler reads that ID back to fill in the chosen value. DisplayExpired must be saved before the
 * search runs, and CleanUpStateSettings clears it along with HasAsset, PageNav and the session
 * key.
 */
namespace Welririx.CDR.Building
{
	using System;
	using System.Collections;

	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Core.Business;
	using Welririx.CDR;
	using Welririx.Property;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
    using Welririx.Search;

	/// <summary>
	/// Summary description for BldgApplicationsPopupApplet.
	/// </summary>
	public class BldgApplicationsPopupApplet : SearchApplet
	{
		/// <summary>
		/// License name passed to CurrentUser.HasPurchasedServerLicense in HasAsset; asset features
		/// need this license as well as the template setting.
		/// </summary>
		private const string m_Asset = "Asset Management";
		
		public BldgApplicationsPopupApplet():base()
		{
			// Title used when the host supplies no other title for this applet.
			DefaultTitle = "Application Popup";
		}
		
		/// <summary>
		/// Lazily computed and cached in applet state. The first read loads the building template
		/// setup and stores the result, and later reads return the cached bool until the setter
		/// overwrites it or CleanUpStateSettings clears it.
		/// </summary>
		protected bool HasAsset
		{
			get
			{
				if( GetStateValue("HasAsset") == null)
				{
					Result result = Result.Success;
					// The setup record is keyed by product family, so setting CDRProductFamily
					// before LoadByKey picks the Building template.
					ITemplateSetup setup = NewComponent<ITemplateSetup>();
					setup.CDRProductFamily = CDRProductFamily.Building;
					setup.LoadByKey();
					// Both must hold. For example, ShowAsset true without a purchased license
					// gives false, and InitialLoad then hides the asset control.
					bool hasAsset = setup.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);
					// Caching here keeps later reads from repeating the setup load and the license
					// check.
					SaveStateValue("HasAsset", hasAsset);
					return hasAsset;
				}
				// The cast relies on only bools being stored under this key, which both the getter
				// and the setter ensure.
				return (bool)GetStateValue("HasAsset");
			}
			set
			{
				SaveStateValue("HasAsset", value);
			}
		}
		
		/// <summary>
		/// Session key unique to this applet instance, so popups opened from different instances do
		/// not overwrite each other's remembered source control. For an InstanceId of X the key is
		/// X_SOURCE.
		/// </summary>
		protected string SessionPopupSource
		{
			get 
			{
				return VContext.InstanceId + "_SOURCE";
			}
		}
		
		/// <summary>
		/// Runs the base load first so the form's controls exist before the asset control is looked
		/// up and hidden.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result = base.InitialLoad();
            if (HasAsset == false)
            {
            	// The form may have no control with this ID, hence the null check before hiding
            	// it.
            	AssetControl control = (AssetControl)FindControl("assetControl");
            	if(control != null)
            	{
            		control.Visible = false;
            	}
            }
            return result;
        }

		/// <summary>
		/// Display this applet
		/// </summary>
		/// <returns></returns>
		public override Result InitView()
		{
			// SourceID names the control that opened this popup; its current value becomes an
			// application-number prefilter.
			string controlName = VContext.SourceID;
			DBOperativeCollection oIDWhere = new DBOperativeCollection();

			// A single space counts as empty here, just like null or a zero-length string.
			if(controlName != null && controlName.Length > 0 && controlName != " ")
			{
				// Linear scan for the entry whose key equals the source control's name; the break
				// stops at the first match.
				foreach(DictionaryEntry dict in VContext.ControlValues)
				{
					if(dict.Key.ToString() == controlName)
					{
						string searchVal = dict.Value.ToString();
						// Whitespace-only values add no filter, but the scan still stops at the
						// match.
						if(searchVal.Trim().Length > 0)
						{
							// Uses a Like comparison on ApplicationNumber, so the typed value is
							// matched with the operator's pattern rules rather than exact
							// equality.
							IDOperative id = new IDOperativeByCommonID("CDR.Building", "BuildingApplication.ApplicationNumber", ComparisonOperator.Like, searchVal);
							oIDWhere.Add(id);
						}
						break;
					}
				}
			}

			// With a prefilter, the results open already filtered to that application number;
			// otherwise the popup opens with no criteria.
			if(oIDWhere.Count > 0)
				return base.InitView(true, PagePath + "/BldgApplicationsPopup.ascx", oIDWhere);
			else
				return base.InitView(true,  PagePath + "/BldgApplicationsPopup.ascx");
		}

		/// <summary>
		/// Stores the expired-records choice where PerformSearch reads it; when nothing is stored,
		/// PerformSearch treats it as true and shows expired applications.
		/// </summary>
		public Result InitView(bool modal, bool bDisplayExpired)
		{
			SaveStateValue("DisplayExpired",bDisplayExpired);
			return InitView(modal);
		}


		/// <summary>
		/// Display this applet
		/// </summary>
		/// <returns></returns>
		public Result InitView(bool modal)
		{
			// Same prefilter logic as the parameterless InitView, but this one passes the caller's
			// modal flag through to the base overload.
			string controlName = VContext.SourceID;
			DBOperativeCollection oIDWhere = new DBOperativeCollection();

			if(controlName != null && controlName.Length > 0 && controlName != " ")
			{
				foreach(DictionaryEntry dict in VContext.ControlValues)
				{
					if(dict.Key.ToString() == controlName)
					{
						string searchVal = dict.Value.ToString();
						if(searchVal.Trim().Length > 0)
						{
							IDOperative id = new IDOperativeByCommonID("CDR.Building", "BuildingApplication.ApplicationNumber", ComparisonOperator.Like, searchVal);
							oIDWhere.Add(id);
						}
						break;
					}
				}
			}

			if(oIDWhere.Count > 0)
				return base.InitView(modal, true, PagePath + "/BldgApplicationsPopup.ascx", oIDWhere );
			else
				return base.InitView(modal, true, PagePath + "/BldgApplicationsPopup.ascx");
		}

		/// <summary>
		/// Same pattern as the other DisplayExpired overload: save the flag, then delegate.
		/// </summary>
		public Result InitView( bool modal, string AppNo, bool bDisplayExpired)
		{
			SaveStateValue("DisplayExpired",bDisplayExpired);
			return InitView(modal, AppNo);
		}
		/// <summary>
		/// Go to "Manage Search" tab
		/// </summary>
		/// <param name="modal"></param>
		/// <param name="AppNo"></param>
		/// <returns></returns>
		public Result InitView(bool modal, string AppNo)
		{
			// Unlike the SourceID-based overloads, the filter is added even when AppNo is empty.
			DBOperativeCollection oIDWhere = new DBOperativeCollection();
			IDOperative id = new IDOperativeByCommonID("CDR.Building", "BuildingApplication.ApplicationNumber", ComparisonOperator.Like, AppNo);
			oIDWhere.Add(id);

			return base.InitView( true, true, PagePath + "/BldgApplicationsPopup.ascx", oIDWhere );

		}
		
		/// <summary>
		/// Clears the remembered source control and the cached state values, so a reopened popup
		/// recomputes HasAsset and DisplayExpired falls back to true.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();		
			VContext.Session.Remove(SessionPopupSource);
			ClearStateValue("PageNav");
			ClearStateValue("DisplayExpired");
			ClearStateValue("HasAsset");
		}

		public override Result ClearForm()
		{
			return base.ClearForm();
		}

		/// <summary>
		/// Launch the Parcel Popup
		/// </summary>
		/// <returns></returns>
		public Result OnParcelPopup()
		{			 
			 Result rslt= Result.Success;
			 // The close handler runs later, after the popup returns, so the launching control's
			 // ID is parked in session to know which field to fill.
			 VContext.Session[SessionPopupSource] = VContext.SourceID;

			 // Opens a system search over the BuildingApplication parcel ID field;
			 // OnParcelPopupClosed receives the grid state when it closes.
			 rslt = SystemPopupSearch( "Welririx.CDR.Building.BuildingApplication",
				 "BuildingApplication.Parcel.ParcelID",
				 new EventDelegate(OnParcelPopupClosed));
			return rslt;
		}
		
		/// <summary>
		/// Called when the Parcel Popup is closed. 
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public Result OnParcelPopupClosed(params object[] info)
		{
			Result rslt = Result.Success;
			// Does nothing unless a GridState comes back and a source control is still remembered;
			// in that case rslt stays Success.
			if(info != null && info.Length > 0  &&  info[0] is GridState  && VContext.Session[SessionPopupSource] != null)
			{
				string sourceControl = VContext.Session[SessionPopupSource].ToString();
				// The session entry is removed as soon as it is read, so a later close handler
				// cannot write to a stale control.
				VContext.Session.Remove(SessionPopupSource);

				GridState pState = info[0] as GridState;
				if(pState.SelectedKey != null)
				{
					// A row was selected 
					IParcel oParcel = (IParcel)NewComponent("Welririx.Property.Parcel", CurrentUser);
					if(oParcel != null)
					{
						// SelectedKey is cast to int as the parcel key. The ParcelID is written
						// back only when the load succeeds and finds data; otherwise the load's
						// result is returned and no control changes.
						oParcel.ParcelKey = (int) pState.SelectedKey;
						rslt = oParcel.LoadByKey();
					
						if(rslt.IsSuccess && rslt.IsNoDataFound == false)
						{
							rslt = SetControlValue(sourceControl, Converter.CastToString(oParcel.ParcelID));
						}
					}
				}
			}
			return rslt;
		}		

		/// <summary>
		/// Gets called when the Property Search Button is clicked
		/// </summary>
		/// <returns></returns>
		public Result OnPropertyPopup()
		{
			Result rslt= Result.Success;

			//Get the propertyID search value from the search field in 
			//the current applet. Surface it to the Prooperty applet through VContext.
			object[] oSearchVal = new Object[1];
			// The property search popup receives one argument, the boolean true.
			oSearchVal[0] = true;			
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			// Same round trip as the parcel popup: the source is remembered in session, and
			// PropertyIDPopupClosed fills it in on close.
			rslt = CallChildApplet("Welririx.CDR.PropertySearchPopupApplet", new EventDelegate(PropertyIDPopupClosed), oSearchVal);
			return rslt;
		}
		
		/// <summary>
		/// Gets called when the Property Search Popup is closed
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public Result PropertyIDPopupClosed(params object[] info)
		{
			Result rslt = Result.Success;
			// Same guard and single-use session entry as OnParcelPopupClosed.
			if(info != null && info.Length > 0  &&  info[0] is GridState  && VContext.Session[SessionPopupSource] != null)
			{
				string sourceControl = VContext.Session[SessionPopupSource].ToString();
				VContext.Session.Remove(SessionPopupSource);

				GridState pState = info[0] as GridState;
				if(pState.SelectedKey != null)
				{
					// A row was selected 
					IPropertyInformation oPI = (IPropertyInformation)NewComponent("Welririx.Property.PropertyInformation", CurrentUser);
					if(oPI != null)
					{
						// SelectedKey is treated as the property key. Only a successful load with
						// data writes its PropertyID to the remembered control.
						oPI.PropertyKey = (int) pState.SelectedKey;
						rslt = oPI.LoadByKey();
					
						if(rslt.IsSuccess && rslt.IsNoDataFound == false)
						{
							rslt = SetControlValue(sourceControl, Converter.CastToString(oPI.PropertyID));
						}
					}
				}
			}
			return rslt;
		}		
		
		/// <summary>
		/// Performs the query and display the results in the grid
		/// Does any remapping that may be needed.
		/// </summary>
		/// <param name="oWhere">
		/// string that has all the search criteria that the user entered on form
		/// </param>
		/// <returns></returns>
		protected override Result PerformSearch(DBOperativeCollection oWhere, bool substitute)
		{
			// Builds the full where clause and the joined table list, then runs one query. When
			// location type Y comes with any location criterion, it instead runs a union of a
			// linked-location branch and an own-location branch.
			Result oResult = Result.Success;

			string strKey = null;    
			string strLocationType = null;
			// Expired records are shown unless an InitView overload stored false.
			bool bDisplayExpired = true;
			if(GetStateValue("DisplayExpired") != null)
			{
				bDisplayExpired = (bool)GetStateValue("DisplayExpired");
			}
			UseDistinctSelect = true;

			// Set to true whenever location type is Y and at least one address, parcel, property
			// or asset criterion is present; it selects the union path at the end.
			bool onlyIncludeLocationTyoe = false;
			
			// linked locations and original locations
			DBOperativeCollection collectionTempLinkedLocationAddress = new DBOperativeCollection();
			DBOperativeCollection collectionTempOriLocationAddress = new DBOperativeCollection();
			DBOperativeCollection collectionTempLinkedLocationParcel = new DBOperativeCollection();
			DBOperativeCollection collectionTempOriLocationParcel = new DBOperativeCollection();
			DBOperativeCollection collectionTempLinkedLocationProperty = new DBOperativeCollection();
			DBOperativeCollection collectionTempOriLocationProperty = new DBOperativeCollection();
			DBOperativeCollection collectionTempLinkedLocationAsset = new DBOperativeCollection();
			DBOperativeCollection collectionTempOriLocationAsset = new DBOperativeCollection();
			// Becomes the where clause of the second union branch: a copy of the shared criteria
			// plus the Ori collections.
			DBOperativeCollection collectionOILocationFloor = new DBOperativeCollection();
			
			//Query Tables
			SqlBuilder sbCrossRefTables = new SqlBuilder(Context.CurrentUser.UsersDefaultProvider);
			// A first entry whose value is an empty string is dropped, so a blank prefilter does
			// not filter on an empty value.
			if(oWhere == null)
				oWhere = new DBOperativeCollection();
			else if(oWhere.Count > 0 && oWhere[0].Value != null && oWhere[0].Value.ToString().Length == 0)
				oWhere.RemoveAt(0);

			
			// exclude all expired records from default search
			if(oWhere != null && !bDisplayExpired)
			{
				DBOperativeCollection oNoExpireDateCollection = new DBOperativeCollection();
				oNoExpireDateCollection.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.ExpireDateTime", ComparisonOperator.First, "null"));
				oNoExpireDateCollection.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.ExpireDateTime", ComparisonOperator.FirstGreaterEqual, ServerApplication.GetDateToday()));
				oWhere.Add(new IDOpNestCollection(oNoExpireDateCollection, Concatinator.OR, Concatinator.AND));
			}
			
			// go through all search parameters
			foreach(DictionaryEntry entry in VContext.ControlValues)
			{
				strKey = entry.Key.ToString();
				if(strKey.EndsWith("ddbApplicantType"))
				{
					// Blank selections are skipped. Enum.Parse throws if the text is not a
					// BuildingApplicantType name or number.
					if(String.IsNullOrWhiteSpace(entry.Value.ToString()) == false)
					{
						BuildingApplicantType iValue;
						iValue = (BuildingApplicantType)Enum.Parse(typeof(BuildingApplicantType), entry.Value.ToString());
						// Only Individual, Organization and Agency add an applicant-type filter;
						// any other member adds nothing.
						if(iValue == BuildingApplicantType.Individual)
						{
							oWhere.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.Applicants.ApplicantType", ComparisonOperator.Equals, BuildingApplicantType.Individual));
						}
						else if(iValue == BuildingApplicantType.Organization)
						{
							oWhere.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.Applicants.ApplicantType", ComparisonOperator.Equals, BuildingApplicantType.Organization));
						}
						else if(iValue == BuildingApplicantType.Agency)
						{
							oWhere.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.Applicants.ApplicantType", ComparisonOperator.Equals, BuildingApplicantType.Agency));
						}
					}
				}
				else if (strKey.EndsWith("ddbLocationType"))
				{
					// location type
					strLocationType = entry.Value.ToString();

					// address 

					VisualDelegate oAddress = this.FindChild("Welririx.Property.AddressSearchApplet");
					VisualApplet oAddressScreen = null;
					if(oAddress != null)
					{
						// Comparing the count before and after GetSearchParams shows whether the
						// user entered any address criteria.
						int addressCount = collectionTempLinkedLocationAddress.Count;
						if(oResult.IsSuccess)
							oResult = VisualApplet.GetAppletInstance(out oAddressScreen, new VisualContext(null, Page, null,  oAddress.AppletID, oAddress.Moniker, VContext.Data));
						if(oAddressScreen != null && oResult.IsSuccess)
						{
							oResult = oAddressScreen.GetSearchParams(VContext.ControlValues.GetEnumerator(), "CDR.Building",
								"BuildingApplication.AssociatedProperties.Address",
								null, collectionTempLinkedLocationAddress, null, false);
						}
						// address search values are chagned and linked location is selected
						if(collectionTempLinkedLocationAddress.Count > addressCount)
						{
							// linked location selected
							if( strLocationType.CompareTo("Y") == 0)
							{
								onlyIncludeLocationTyoe = true;
								collectionTempLinkedLocationAddress.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "Y"));
								
								oResult = oAddressScreen.GetSearchParams(VContext.ControlValues.GetEnumerator(), "CDR.Building",
									"BuildingApplication.Address",
									null, collectionTempOriLocationAddress, null, false);
								sbCrossRefTables.AddTableToQuery("CDR.Building", "BuildingApplication.Address");
							}
							else
							{
								collectionTempLinkedLocationAddress.Add(new IDOperativeByCommonID("CDR.Building",
									"BuildingApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "N"));
							}
							sbCrossRefTables.AddTableToQuery("CDR.Building", "BuildingApplication.AssociatedProperties.Address");
						}
					}
					
					// parcel
					string strParcel = (string) GetControlValueContaining("ebParcel");
					if(strParcel != null && strParcel.Length > 0)
					{
						collectionTempLinkedLocationParcel.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.AssociatedProperties.Parcel.ParcelID",
							ComparisonOperator.Like, strParcel));
						
						// Same Y/N split as the address: Y also builds an own-parcel criterion and
						// joins the Parcel table.
						if( strLocationType.CompareTo("Y") == 0)
						{
							onlyIncludeLocationTyoe = true;
							collectionTempLinkedLocationParcel.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "Y"));

							collectionTempOriLocationParcel.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.Parcel.ParcelID", ComparisonOperator.Like, strParcel));
							sbCrossRefTables.AddTableToQuery("CDR.Building", "BuildingApplication.Parcel");
						}
						else
						{
							collectionTempLinkedLocationParcel.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.AssociatedProperties.isLinkedLocation",
								ComparisonOperator.Equals, "N"));
						}
						sbCrossRefTables.AddTableToQuery("CDR.Building", "BuildingApplication.AssociatedProperties.Parcel");
					}

					// property
					string strProperty = (string) GetControlValueContaining("ebProperty");
					// Same treatment as the parcel field, applied to the property ID.
					if(strProperty != null && strProperty.Length > 0)
					{
						collectionTempLinkedLocationProperty.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.AssociatedProperties.Property.PropertyID",
							ComparisonOperator.Like, strProperty));
						
						if( strLocationType.CompareTo("Y") == 0)
						{
							onlyIncludeLocationTyoe = true;
							collectionTempLinkedLocationProperty.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "Y"));

							collectionTempOriLocationProperty.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.Property.PropertyID", ComparisonOperator.Like, strProperty));
							sbCrossRefTables.AddTableToQuery("CDR.Building", "BuildingApplication.Property");
						}
						else
						{
							collectionTempLinkedLocationProperty.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.AssociatedProperties.isLinkedLocation",
								ComparisonOperator.Equals, "N"));
						}
						sbCrossRefTables.AddTableToQuery("CDR.Building", "BuildingApplication.AssociatedProperties.Property");
					}
					
					// asset (type)
					// It is a client thing to allow a customer to have multiple Asset Types with the same name but different types
					// Ex. Budget Asset and Legal Description Asset ... so the name of the control could be different if the user 
					// wants it to be
					string controlName = "";
					// If several children match, the last one wins. If none matches, FindChild
					// receives the empty name.
					foreach (VisualDelegate oDelegate in this.ChildDelegates)
					{
						if ((oDelegate.Moniker).IndexOf("Welririx.AssetManagement.AssetControl_") > -1 && oDelegate.Moniker != "Welririx.AssetManagement.AssetControl_NULLApplet")
						{	
							controlName = oDelegate.Moniker;
						}
					}
					VisualDelegate oAsset = this.FindChild(controlName);
					VisualApplet oAssetScreen = null;
					if(oAsset != null)
					{
						// Same count check as the address, to detect whether the asset control
						// added any criteria.
						int assetCount = collectionTempLinkedLocationAsset.Count;
						if(oResult.IsSuccess)
							oResult = VisualApplet.GetAppletInstance(out oAssetScreen, new VisualContext(null, Page, null,  oAsset.AppletID, oAsset.Moniker, VContext.Data));
						if(oAssetScreen != null && oResult.IsSuccess)
						{
							// This first call passes no control-value enumerator, whereas the
							// own-location call below does.
							oResult = oAssetScreen.GetSearchParams("CDR.Building", "BuildingApplication.AssociatedProperties", null, collectionTempLinkedLocationAsset, null, false);
						}
						// asset values are chagned and linked location is selected
						if(collectionTempLinkedLocationAsset.Count > assetCount)
						{
							// linked location selected
							if( strLocationType.CompareTo("Y") == 0)
							{
								onlyIncludeLocationTyoe = true;
								collectionTempLinkedLocationAsset.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "Y"));
								
								oResult = oAssetScreen.GetSearchParams(VContext.ControlValues.GetEnumerator(), "CDR.Building",
									"BuildingApplication",
									null, collectionTempOriLocationAsset, null, false);
								sbCrossRefTables.AddTableToQuery("CDR.Building", "BuildingApplication.Asset");
							}
							else
							{
								collectionTempLinkedLocationAsset.Add(new IDOperativeByCommonID("CDR.Building",
									"BuildingApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "N"));
							}
							// Any asset criterion also joins the asset type, floor and room tables
							// for both the own and the associated side.
							sbCrossRefTables.AddTableToQuery("CDR.Building", "BuildingApplication.AssociatedProperties.Asset");
							sbCrossRefTables.AddTableToQuery("CDR.Building", "BuildingApplication.Asset.AssetType");
							sbCrossRefTables.AddTableToQuery("CDR.Building", "BuildingApplication.BuildingFloor");
							sbCrossRefTables.AddTableToQuery("CDR.Building", "BuildingApplication.AssociatedProperties.BuildingFloor");
							sbCrossRefTables.AddTableToQuery("CDR.Building", "BuildingApplication.BuildingRoom");
							sbCrossRefTables.AddTableToQuery("CDR.Building", "BuildingApplication.AssociatedProperties.BuildingRoom");
						}
					}
				}
			}
			
			// Loads every building status code. A code the user lacks the access right for goes
			// into a NOT IN filter; for a code ISS the right checked is the restrictStr path
			// ending in ISS.
			IStatusCodeCollection oStatusCode = (IStatusCodeCollection)ServerApplication.NewComponent("Welririx.CDR.Building.StatusCodeCollection", null, CurrentUser);
			if(oStatusCode != null)
			{
				ArrayList restrictedList = new ArrayList();
				string restrictStr = "CDR/Building/Status Codes/Application/Lookup Applications/Status/";
				oResult = oStatusCode.Load();
				if(oResult.IsSuccess)
				{
					foreach(IStatusCode status in oStatusCode)
					{
						if( !CurrentUser.HaveAccRight(restrictStr + status.Code))
						{
							restrictedList.Add(status.Code);
						}
					}
					// When the user holds every right, no status filter is added.
					if(restrictedList.Count > 0)
					{
						oWhere.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.BuildingApplicationStatus.Code", ComparisonOperator.NOTIN, restrictedList));
					}
				}
			}
			// The base table and the ordering by application key are added on both paths, after
			// all criteria tables.
			sbCrossRefTables.AddTableToQuery("CDR.Building", "BuildingApplication");
			sbCrossRefTables.AddOrderBy(new IDOperative("CDR.Building", "BLDGAPPL.APBLDGKEY"));
			if(onlyIncludeLocationTyoe)
			{
				// The shared criteria are copied before the linked collections are appended, so
				// the second branch gets prefilter, expiry, applicant type and status but no
				// linked-location criteria. Reordering these steps would leak linked criteria into
				// it.
				foreach(IDOperative oIDOperative in oWhere)
				{
					collectionOILocationFloor.Add(oIDOperative);
				}
				if(collectionTempLinkedLocationAddress.Count > 0)
				{
					oWhere.Add(collectionTempLinkedLocationAddress);
				}
				if(collectionTempLinkedLocationParcel.Count > 0)
				{
					oWhere.Add(collectionTempLinkedLocationParcel);
				}
				if(collectionTempLinkedLocationProperty.Count > 0)
				{
					oWhere.Add(collectionTempLinkedLocationProperty);
				}
				if(collectionTempLinkedLocationAsset.Count > 0)
				{
					oWhere.Add(collectionTempLinkedLocationAsset);
				}
				if(collectionTempOriLocationAddress.Count > 0 )
				{
					collectionOILocationFloor.Add(collectionTempOriLocationAddress);
				}
				if(collectionTempOriLocationParcel.Count > 0)
				{
					collectionOILocationFloor.Add(collectionTempOriLocationParcel);
				}
				if(collectionTempOriLocationProperty.Count > 0)
				{
					collectionOILocationFloor.Add(collectionTempOriLocationProperty);
				}
				if(collectionTempOriLocationAsset.Count > 0)
				{
					collectionOILocationFloor.Add(collectionTempOriLocationAsset);
				}
				
				// The first branch is oWhere with the linked criteria, and the second is the
				// shared criteria with the own-location criteria. UNION merges the rows of both.
				ArrayList array = new ArrayList();
				array.Add(oWhere);
				array.Add(collectionOILocationFloor);
				oResult = PerformSearch(array, sbCrossRefTables, UnionType.UNION);
			}
			else
			{
				// No criterion came with location type Y here, so any non-empty linked collection
				// carries the N tag and joins the single query directly.
				if(collectionTempLinkedLocationAddress.Count > 0)
				{
					oWhere.Add(collectionTempLinkedLocationAddress);
				}
				if(collectionTempLinkedLocationParcel.Count > 0)
				{
					oWhere.Add(collectionTempLinkedLocationParcel);
				}
				if(collectionTempLinkedLocationProperty.Count > 0)
				{
					oWhere.Add(collectionTempLinkedLocationProperty);
				}
				if(collectionTempLinkedLocationAsset.Count > 0)
				{
					oWhere.Add(collectionTempLinkedLocationAsset);
				}
				
				oResult = PerformSearch(oWhere, false, sbCrossRefTables);
			}
			return oResult;
		}

		#region Work Type Lookup
		/// <summary>
		/// This gets called when the user clicks on the group name popup.
		/// </summary>
		/// <returns></returns>
		public Result OnGroupNamePopup()
		{
			Result result = Result.Success;
			string apGroupName = "";
			object val;

			if(apGroupName != null)
			{
				val = GetControlValue(GetDecoratedName("ebGroupName"));
				apGroupName = val.ToString();

				// if value is set to a default of "  " set it to "" for the pop up,
				// so that no name is taken.

				if(apGroupName.CompareTo(" ") == 0)
				{
					apGroupName = "";
				}
			}

			result = CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet",
				new EventDelegate(this.OnGroupClosePopup),
				true,
				CDRProductFamily.Building,
				apGroupName);

			return result;
		}

		/// <summary>
		/// This method is called when the Popup is closed so that the return value can be retrieved.
		/// </summary>
		/// <returns></returns>
		public Result OnGroupClosePopup(params object[] val)
		{
			Result result = Result.Success;
			int returnVal;

			if( val != null && val.Length > 0 && val[0] is GridState )
			{
				GridState dg = val[0] as GridState;

				if(dg != null)
				{
					if  (dg.SelectedRows.Count > 0)
					{	
						foreach (GridState.GridRow dgr in dg.SelectedRows)
						{
							foreach (GridState.GridCell dgc in dgr.Cells)
							{
								if(dgc.Column.ID != null)
								{
									if(dgc.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
									{
										// int.Parse throws if the cell text is not an integer.
										returnVal = int.Parse(dgc.Value.ToString());

										// Key 1 is skipped, so selecting the default group leaves
										// any earlier ApGroupKey in state unchanged.
										if(returnVal > 1)
										{
											// save in state only if its not the default group.
											SaveStateValue("ApGroupKey", returnVal );
										}
									}
									else if(dgc.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
									{
										SetControlValue(VContext.SourceID, dgc.Value.ToString());
									}
								}
							}
						}
					}
				}
			}
			return result;
		}
		#endregion

		#region Filter Code popup

		/// <summary>
		/// This gets called when the user clicks on the work type popup.
		/// </summary>
		/// <returns></returns>
		public Result OnWorkTypePopup()
		{
			Result result = Result.Success;
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			result = CallChildApplet("Welririx.CDR.Building.BldgFilterCodePopupApplet",
				new EventDelegate(this.OnFilterCodePopupClosed),
				CDRFilterCodeGroupType.PermitWorkType,
				GetControlValue(GetDecoratedName("ebApplType")),
				GetControlValue(GetDecoratedName("ebWorkType")));

			return result;
		}

		/// <summary>
		/// This gets called when the user clicks on the Occupancy type popup.
		/// </summary>
		/// <returns></returns>
		public Result OnOccupancyTypePopup()
		{
			Result result = Result.Success;
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			result = CallChildApplet("Welririx.CDR.Building.BldgFilterCodePopupApplet",
				new EventDelegate(this.OnFilterCodePopupClosed),
				CDRFilterCodeGroupType.PermitOccupancyType,
				GetControlValue(GetDecoratedName("ebWorkType")),
				GetControlValue(GetDecoratedName("ebOccupancyType")));

			return result;
		}

		/// <summary>
		/// This method is called when the Popup is closed so that the return value can be retrieved.
		/// </summary>
		/// <returns>Return the filter code string</returns>
		public Result OnFilterCodePopupClosed(params object[] info)
		{
			Result result = Result.Success;

			if(info != null && info.Length > 0)
			{
				// If no source was remembered, sourceControl is null and is still passed to
				// SetControlValue and CmdSetFocus.
				string sourceControl = (string) VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);

				SetControlValue(sourceControl, info[0].ToString());
				result = Page.AddCommand(new CmdSetFocus(sourceControl));
			}

			return result;
		}

		#endregion

		#region Application Status Popup
		/// <summary>
		/// Called when the Popup is closed
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public Result OnApplicationStatusPopupClose(params object[] info)
		{
			Result rslt = Result.Success;
			if(info != null && info.Length > 0  &&  info[0] is GridState && VContext.Session[SessionPopupSource] != null)
			{
				string sourceControl = VContext.Session[SessionPopupSource].ToString();
				VContext.Session.Remove(SessionPopupSource);

				GridState pState = info[0] as GridState;

				if(pState.SelectedRows.Count > 0)
				{
					// A row was selected 
					foreach (GridState.GridCell dgc in pState.SelectedRows[0].Cells)
					{
						if(dgc.Column.ID != null)
						{
							if(dgc.Column.Bind.CompareTo("StatusCode.Code") == 0 || dgc.Column.Bind.CompareTo("StatusCodeLink.StatusCode.Code") == 0)
							{
								rslt = SetControlValue(sourceControl, dgc.Value.ToString());
								break;
							}
						}
					}
				}
			}
			return rslt;
		}		

		/// <summary>
		/// Launch the BldgStatus Code Popup
		/// </summary>
		/// <returns></returns>
		public Result OnApplicationStatusPopup()
		{			 
			Result rslt= Result.Success;
			string strApplType = GetControlValueContaining("ebApplType").ToString();

			// The source is stored before either branch, since both popups close into the same
			// handler.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			if(strApplType != null && strApplType.Length > 0)
			{
				rslt = CallChildApplet("Welririx.CDR.Building.BldgStatusCodeAppPopupApplet",
					new EventDelegate(OnApplicationStatusPopupClose), true, strApplType, true);
			}
			else
			{
				rslt = SystemPopupSearch( "Welririx.CDR.Building.StatusCode",
					"StatusCode.Code",
					new EventDelegate(OnApplicationStatusPopupClose));
			}
			return rslt;
		} 

		#endregion
	}
}
