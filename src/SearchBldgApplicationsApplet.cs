using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Search;

using Welririx.Property;
using Welririx.CDR;
using Welririx.CDR.Building;

namespace Welririx.CDR.Building
{
  #region SearchBldgApplicationsApplet
  /// <summary>
  /// An applet class to handle business logic and events for searching building applications. The SearchBldgApplicationsApplet
  /// class is a subclass of the SearchApplet class and inherits all of the business logic
  /// in the SearchApplet class.
  /// </summary>
  public class SearchBldgApplicationsApplet : SearchApplet
  {
    #region Public constants and other definitions
    #region Private Constants

    /// <summary> 
    ///  Const to hold the BuildingApplication table from the DB. 
    /// </summary> 
    const string m_BldgApp = "BuildingApplication";

    /// <summary> 
    ///  Constant to hold the control id for the 'Search For' control
    /// </summary> 
    const string m_SEARCHFORCONTROLID = "ddbLocationType";

    /// <summary> 
    ///  Constant to hold the control id for the applicant type control
    /// </summary> 
    const string m_APPLICANTCONTROLID = "ddbApplicantType";

    /// <summary>
    ///   Asset management
    /// </summary>
    const string m_Asset = "Asset Management";
    #endregion // Private Constants
    #endregion    // public constants

    #region SearchBldgApplicationsApplet Constructors

    /// <summary>
    ///  The default constructor for SearchBldgApplicationsApplet class.
    /// </summary>
    public SearchBldgApplicationsApplet()
      : base()
    {
    }

    #endregion // SearchBldgApplicationsApplet Constructors

    #region SearchBldgApplicationsApplet event handlers

    protected override void CleanUpStateSettings()
    {
      base.CleanUpStateSettings();

      ClearStateValue("CurrentPage");
      ClearStateValue("DeletedKey");
      ClearStateValue("ApGroupKey");
      ClearStateValue("AssociateType");
      ClearStateValue("HasAsset");
      VContext.Session.Remove(this.SessionPopupSource);
    }

    protected string SessionPopupSource
    {
      get { return string.Concat(VContext.InstanceId, "_SOURCE"); }
    }

    #region HasAsset
    protected bool HasAsset
    {
      get 
      {
        if (GetStateValue("HasAsset") == null)
        {
          Result lResult = Result.Success;

          ITemplateSetup template = this.NewComponent<ITemplateSetup>();
          template.CDRProductFamily = CDRProductFamily.Building;
          template.LoadByKey();  
          
          bool flag = template.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);

          SaveStateValue("HasAsset", flag);
          return flag;
        }
        return (bool)GetStateValue("HasAsset"); 
      }
      set { SaveStateValue("HasAsset", value); }
    }
    #endregion

    /// <summary>
    /// Initializes the SearchBldgApplicationsApplet view with the building application search page.
    /// </summary>
    /// <returns>The result of the call.</returns>
    public override Result InitView()
    {
      SaveStateValue("CurrentPage", "SearchBldgApplications.ascx");
      return base.InitView(false, this.PagePath + "/SearchBldgApplications.ascx"); 
    }

    /// <summary>This method is provided to perform any initial loading
    /// from a middle tier business object.  This should be overriden by 
    /// an inheritor to perform the actions necessary.
    /// </summary>
    /// <returns>The result of the load operation.</returns>
    protected override Result InitialLoad()
    {
      Result result = Result.Success;
      try
      {
        if (result.IsSuccess)
        {
          string pageName = (string)GetStateValue("CurrentPage");
          if (pageName.CompareTo("BldgApplicationDeleteConfirm.aspx") == 0)
          {
            int key = (int)GetStateValue("DeletedKey");
            TextButton tbBldgDelete = (TextButton) this.FindControl("tbBldgDeleteConfirm");
            if (tbBldgDelete != null && key > 1)
            {
              IBuildingApplication bldgApp = (IBuildingApplication)ServerApplication.NewComponent("Welririx.CDR.Building.BuildingApplication", null, CurrentUser);
              if (bldgApp != null)
              {
                bldgApp.BuildingApplicationKey = key;
                result = bldgApp.LoadByKey();
                if (result.IsSuccess)
                {
                  string buttonText = "  Delete A/P # " + bldgApp.ApplicationNumber + "?";
                  tbBldgDelete.Text = buttonText;
                  tbBldgDelete.Font.Underline = true;
                }
              }
            }
          }


          // Check this paricular installation has Asset 
          // both server license and the setup switch have to be "Yes" to show it
          if( !HasAsset)
          {
            AssetControl assetControl = (AssetControl)FindControl("assetControl");
            if (assetControl != null)
            {
              assetControl.Visible = false;
            }
          }
        }
      }
      catch (Exception e)
      {
        OpenErrorBox(e);
      }
      return result;
    }


    #region OnParcelPopup()
    /// <summary>
    /// Opens the Parcel ID popup window from the search page.
    /// </summary>
    /// <returns>The result of the call.</returns>
    public Result OnParcelPopup()
    {
      Result res = Result.Success;

      VContext.Session[SessionPopupSource] = VContext.SourceID;
      res = base.SystemPopupSearch("Welririx.CDR.Building.BuildingApplication", "BuildingApplication.Parcel.ParcelID", OnParcelPopupClosed);
      
      return res;
    }

    /// <summary>
    /// An event method invoked when the Parcel ID search popup page is closed.
    /// This method loads the parcel of the selected key and writes its Parcel ID
    /// into the control that opened the popup.
    /// </summary>
    /// <param name="info">The return value from the search popup.</param>
    /// <returns>The result of the call.</returns>
    public Result OnParcelPopupClosed(params object[] info)
    {
      // Handle the return from the call
      Result res = Result.Success;
      if (info != null && info.Length > 0 && info[0] is GridState &&
        VContext.Session[SessionPopupSource] != null)
      {
        string sourceID = VContext.Session[SessionPopupSource].ToString();
        VContext.Session.Remove(SessionPopupSource);
        GridState gs = info[0] as GridState;
        if (gs.SelectedKey != null)
        {
          IParcel parcel = (IParcel)NewComponent("Welririx.Property.Parcel", CurrentUser);
          if (parcel != null)
          {  
            parcel.ParcelKey = (int)gs.SelectedKey;
            res = parcel.LoadByKey();  
            if (res.IsSuccess && !res.IsNoDataFound)
            {
              res = base.SetControlValue(sourceID, Converter.CastToString(parcel.ParcelID));
            }
          }
        }
      }

      return res;
    }
    #endregion



    #region OnPropertyPopup()
    /// <summary>
    /// Opens the Property ID popup window from the search page.
    /// </summary>
    /// <returns>The result of the call.</returns>
    public Result OnPropertyPopup()
    {
      Result res = Result.Success;
  
      // The generic search popup doesn't tell which is the primary site,
      // so a popup custom built for the building application is used.
      // call the popup applet
      object[] keys = { true };  // pass in true because this is for a search page
      // Guarentee that the call back can get the appropriate source 
      VContext.Session[this.SessionPopupSource] = VContext.SourceID;
      res = CallChildApplet("Welririx.CDR.PropertySearchPopupApplet", PropertyIDPopupClosed, keys);

      return res;
    }

    /// <summary>
    /// Event delegate method invoked when the Property popup page is closed.
    /// </summary>
    /// <param name="info">The return value from the search popup.</param>
    /// <returns>The result of the call.</returns>
    public Result PropertyIDPopupClosed(params object[] info)
    {
      Result res = Result.Success;
      if (info != null && info.Length > 0 && info[0] is GridState &&
        VContext.Session[this.SessionPopupSource] != null)
      {
        string sourceID = VContext.Session[this.SessionPopupSource].ToString();
        VContext.Session.Remove(this.SessionPopupSource);
        GridState gs = info[0] as GridState;
        if (gs.SelectedKey != null)
        {
          IPropertyInformation pi =
            (IPropertyInformation)NewComponent("Welririx.Property.PropertyInformation", CurrentUser);
          if (pi != null)
          {
            pi.PropertyKey = (int)gs.SelectedKey;
            res = pi.LoadByKey();
            if (res.IsSuccess && !res.IsNoDataFound)
            {
              res = base.SetControlValue(sourceID, Converter.CastToString(pi.PropertyID));
            }
          }
        }
      }

      return res;
    }
    #endregion

    #region OnWorkTypePopup()
    /// <summary>
    /// Opens the Work Type popup window from the search page.
    /// </summary>
    /// <returns>The result of the call.</returns>
    public Result OnWorkTypePopup()
    {
      Result res = Result.Success;

      VContext.Session[this.SessionPopupSource] = VContext.SourceID;
      res = CallChildApplet("Welririx.CDR.Building.BldgFilterCodePopupApplet", OnFilterCodePopupClosed,
        CDRFilterCodeGroupType.WorkType, (string)GetControlValue(GetDecoratedName("ebApplType")),
        (string)GetControlValue(GetDecoratedName("ebWorkType")));

      return res;
    }
    #endregion

    #region OnOccupancyTypePopup()
    /// <summary>
    /// Opens the Occupancy Type popup window from the search page.
    /// </summary>
    /// <returns>The result of the call.</returns>
    public Result OnOccupancyTypePopup()
    {
      Result res = Result.Success;

      VContext.Session[this.SessionPopupSource] = VContext.SourceID;
      res = CallChildApplet("Welririx.CDR.Building.BldgFilterCodePopupApplet", OnFilterCodePopupClosed,
        CDRFilterCodeGroupType.Occupancy, (string)GetControlValue(GetDecoratedName("ebWorkType")),
        (string)GetControlValue(GetDecoratedName("ebOccupancyType")));

      return res;
    }
    #endregion

    #region OnFilterCodePopupClosed()
    /// <summary>
    /// An event method invoked when the Filter Code search popup page is closed.
    /// The returned Work Type or Occupancy Type is written into the control that opened the popup.
    /// </summary>
    /// <param name="info">The return value from the search popup.</param>
    /// <returns>The result of the call.</returns>
    public Result OnFilterCodePopupClosed(params object[] info)
    {
      // Handle the return from the call
      Result res = Result.Success;
      if (info != null && info.Length > 0)
      {
        string sourceID = (string)VContext.Session[this.SessionPopupSource];
        VContext.Session.Remove(this.SessionPopupSource);
        SetControlValue(sourceID, info[0].ToString()); //Update the source control
        res = Page.AddCommand(new CmdSetFocus(sourceID));
      }
      return res;
    }
    #endregion


    #region PerformSearch()

    public override Result PerformSearch()
    {
      const string buildOp = "CDR.Building";
      Result lResult = Result.Success;
      string controlID = null;
      string sWithSiteData = null;
      string sCurrentStateVarValue = null;

      UseDistinctSelect = true;

      // the boolean by default is set to false. Except if, in addition to the Building Application 
      // criterias and to return results we also wanted to have the search in the sites (address, parcel, property), 
      // the variable's value will be set to true.
      bool bSitesCrit = false;
      // criteria against the sites linked to the building application
      DBOperativeCollection buildsitestoppcol = new DBOperativeCollection();
      // criteria against the building application itself
      DBOperativeCollection buildoppcol = new DBOperativeCollection();
      DBOperativeCollection sitesAddroppcol = new DBOperativeCollection();
      DBOperativeCollection addrtoppcol = new DBOperativeCollection();
      DBOperativeCollection sitesParoppcol = new DBOperativeCollection();
      DBOperativeCollection paroppcol = new DBOperativeCollection();
      DBOperativeCollection sitesPropoppcol = new DBOperativeCollection();
      DBOperativeCollection propoppcol = new DBOperativeCollection();
      DBOperativeCollection sitesAssetoppcol = new DBOperativeCollection();
      DBOperativeCollection assetoppcol = new DBOperativeCollection();
      DBOperativeCollection locationoppcol = new DBOperativeCollection();

      try
      {
        // The Search Builder allows us to manually build the query.
        SqlBuilder lSearchSqlBuilder = new SqlBuilder(Context.CurrentUser.UsersDefaultProvider);

        DBOperativeCollection lSearchTableBldgAppOpCol = new DBOperativeCollection();
        DBOperativeCollection lSearchTableBldgAppNoNestOpCol = new DBOperativeCollection();

        IDictionaryEnumerator webControlEnum = VContext.ControlValues.GetEnumerator();

        if (webControlEnum is IDictionaryEnumerator)
        {
          while (webControlEnum.MoveNext())
          {
            controlID = webControlEnum.Key.ToString();

            // If an applicant type is selected, restrict the search to applicants of that type.
            if (controlID.EndsWith(m_APPLICANTCONTROLID))
            {
              if (String.IsNullOrWhiteSpace(webControlEnum.Value.ToString()) == false)
              {
                BuildingApplicantType applicantType = (BuildingApplicantType)
                  System.Enum.Parse(typeof(BuildingApplicantType), webControlEnum.Value.ToString());

                if (applicantType == BuildingApplicantType.Agent)
                {
                  lSearchTableBldgAppOpCol.Add(new IDOperativeByCommonID(buildOp, "BuildingApplication.Applicants.ApplicantType", ComparisonOperator.Equal, BuildingApplicantType.Agent));
                }
                else if (applicantType == BuildingApplicantType.Owner)
                {
                  lSearchTableBldgAppOpCol.Add(new IDOperativeByCommonID(buildOp, "BuildingApplication.Applicants.ApplicantType", ComparisonOperator.Equal, BuildingApplicantType.Owner));
                }
                else if (applicantType == BuildingApplicantType.Contractor)
                {
                  lSearchTableBldgAppOpCol.Add(new IDOperativeByCommonID(buildOp, "BuildingApplication.Applicants.ApplicantType", ComparisonOperator.Equal, BuildingApplicantType.Contractor));
                }
              }
            }
            // if this is related to the search for, add on to the criteria list
            else if (controlID.EndsWith(m_SEARCHFORCONTROLID))
            {
              sWithSiteData = webControlEnum.Value.ToString();
              locationoppcol.Add(new IDOperativeByCommonID(buildOp, "BuildingApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equal, sWithSiteData));
              

              #region Building Application -> Site (Address)
              VisualDelegate addrApplet = FindChild("Welririx.Property.AddressSearchApplet");

              // If found then add on the constraints from the addr object into the opcol object
              VisualApplet aqAddr = null;

              if (addrApplet != null)
              {
                int nCount = sitesAddroppcol.Count;

                // get the applet instance from the child delegate
                if (lResult.IsSuccess)
                {
                  lResult = VisualApplet.GetAppletInstance(out aqAddr, new VisualContext(null, Page, null, addrApplet.AppletID, addrApplet.Moniker, VContext.Data));
                }
                // get the search params for the sites
                if (aqAddr != null && lResult.IsSuccess)
                {
                  lResult = aqAddr.GetSearchParams(VContext.ControlValues.GetEnumerator(),
                    buildOp, "BuildingApplication.AssociatedProperties.Address", null, sitesAddroppcol, null, false);
                }

                // only add the address tables when the user specified address criteria
                if (sitesAddroppcol.Count > nCount)
                {
                  if (sWithSiteData.CompareTo("Y") == 0)
                  {
                    bSitesCrit = true;
                    lResult = aqAddr.GetSearchParams(VContext.ControlValues.GetEnumerator(),
                     buildOp, "BuildingApplication.Address", null,
                     addrtoppcol, null, false);
                    lSearchSqlBuilder.AddTableToQuery(buildOp, "BuildingApplication.Address"); // Linking from Building Application to Address

                  }
                  lSearchSqlBuilder.AddTableToQuery(buildOp, "BuildingApplication.AssociatedProperties.Address"); // Linking from Building Application to the Site with Address

                }
              }
              #endregion
              #region Building Application -> Site (Parcel)
              // scenario: user may not necessarily specify parcel to search.

              controlID = (string)GetControlValueContaining("ebParcel");
              if (controlID != null && controlID.Length > 0)
              {
                sitesParoppcol.Add(new IDOperativeByCommonID(
                 buildOp, "BuildingApplication.AssociatedProperties.Parcel.ParcelID", ComparisonOperator.StartingWith, controlID));

                buildsitestoppcol.Add(new IDOperativeByCommonID(
                  buildOp, "BuildingApplication.AssociatedProperties.Parcel.ParcelID", ComparisonOperator.StartingWith, controlID));                

                if (sWithSiteData.CompareTo("Y") == 0)
                {
                  bSitesCrit = true;

                  // Building App -> Parcel
                  paroppcol.Add(new IDOperativeByCommonID(buildOp,
                    "BuildingApplication.Parcel.ParcelID",
                    ComparisonOperator.StartingWith, controlID));          

                  buildoppcol.Add(new IDOperativeByCommonID(buildOp,
                    "BuildingApplication.Parcel.ParcelID",
                    ComparisonOperator.StartingWith, controlID));          

                  lSearchSqlBuilder.AddTableToQuery(buildOp, "BuildingApplication.Parcel");
                }
                // has to be included when there is value
                lSearchSqlBuilder.AddTableToQuery(buildOp, "BuildingApplication.AssociatedProperties.Parcel");
              }
              #endregion 
              #region Building Application -> Site (Property)
              // scenario: user may not necessarily specify Property to search.
              controlID = (string)GetControlValueContaining("ebProperty");
              if (controlID != null && controlID.Length > 0)
              {
                sitesPropoppcol.Add(new IDOperativeByCommonID(
                  buildOp, "BuildingApplication.AssociatedProperties.Property.PropertyID", ComparisonOperator.StartingWith, controlID));

                buildsitestoppcol.Add(new IDOperativeByCommonID(
                  buildOp, "BuildingApplication.AssociatedProperties.Property.PropertyID", ComparisonOperator.StartingWith, controlID));                

                if (sWithSiteData.CompareTo("Y") == 0)
                {
                  bSitesCrit = true;
                  propoppcol.Add(new IDOperativeByCommonID(buildOp,
                     "BuildingApplication.Property.PropertyID", ComparisonOperator.StartingWith, controlID));

                  buildoppcol.Add(new IDOperativeByCommonID(buildOp,
                     "BuildingApplication.Property.PropertyID", ComparisonOperator.StartingWith, controlID));

                  lSearchSqlBuilder.AddTableToQuery(buildOp, "BuildingApplication.Property");
                }
                lSearchSqlBuilder.AddTableToQuery(buildOp, "BuildingApplication.AssociatedProperties.Property");
              }
              #endregion
              #region Building Application -> Site (Asset)
              string assetMoniker = "";
              // There are multiple assets controls displaying on the same web page. To invoke these widgets'
              // search parameters, I have to loop through the applet's child collection to find a right one.
              IEnumerator children = this.ChildDelegates.GetEnumerator();
              while (children.MoveNext())
              {
                VisualDelegate delegateApplet = (VisualDelegate)children.Current;

                // The NULL asset control should not participate in search.
                if (delegateApplet.Moniker.IndexOf("Welririx.AssetManagement.AssetControl_") > -1 &&
                  delegateApplet.Moniker != "Welririx.AssetManagement.AssetControl_NULLApplet")
                {
                  assetMoniker = delegateApplet.Moniker;
                }
              }
              // sometimes we don't find the match, "assetMoniker" is an empty string.
              VisualDelegate assetApplet = FindChild(assetMoniker);
              // If found then add on the constraints from the asset object into the opcol object
              aqAddr = null;
              if (assetApplet != null)
              {
                int nCount = sitesAssetoppcol.Count;
                // get the applet instance from the child delegate
                if (lResult.IsSuccess)
                {
                  lResult = VisualApplet.GetAppletInstance(out aqAddr, new VisualContext(null, Page, null, assetApplet.AppletID, assetApplet.Moniker, VContext.Data));
                }
                // get the search params for the sites
                if (aqAddr != null && lResult.IsSuccess)
                {
                  lResult = aqAddr.GetSearchParams(buildOp, "BuildingApplication.AssociatedProperties",
                    null, sitesAssetoppcol, null, false);
                }

                if (sitesAssetoppcol.Count > nCount)
                {
                  if (sWithSiteData.CompareTo("Y") == 0)
                  {
                    bSitesCrit = true;
                    lResult = aqAddr.GetSearchParams(VContext.ControlValues.GetEnumerator(),
                    buildOp, m_BldgApp, null, assetoppcol, null, false); 
                    buildoppcol.Add(new IDOpNestCollection(assetoppcol,
                      Concatinator.And, Concatinator.Or));
                    lSearchSqlBuilder.AddTableToQuery(buildOp, "BuildingApplication.Asset");

                  }
                  // connecting the site related tables
                  buildsitestoppcol.Add(new IDOpNestCollection(sitesAssetoppcol,
                      Concatinator.And, Concatinator.Or));
                  lSearchSqlBuilder.AddTableToQuery(buildOp, "BuildingApplication.AssociatedProperties.Asset");
                  lSearchSqlBuilder.AddTableToQuery(buildOp, "BuildingApplication.Asset.AssetType");

                  lSearchSqlBuilder.AddTableToQuery(buildOp, "BuildingApplication.BuildingFloor");
                  lSearchSqlBuilder.AddTableToQuery(buildOp, "BuildingApplication.AssociatedProperties.BuildingFloor");

                  lSearchSqlBuilder.AddTableToQuery(buildOp, "BuildingApplication.BuildingRoom");
                  lSearchSqlBuilder.AddTableToQuery(buildOp, "BuildingApplication.AssociatedProperties.BuildingRoom");
                }
              }

              #endregion
            }

            // Restrict the search to primary applicants if selected
            else if (controlID.EndsWith("cbPrimaryOnly"))
            {
              sCurrentStateVarValue = webControlEnum.Value.ToString();
              if (sCurrentStateVarValue.CompareTo("True") == 0)
              {
                lSearchTableBldgAppOpCol.Add(new IDOperativeByCommonID(buildOp, "BuildingApplication.Applicants.IsPrimaryApplicant", ComparisonOperator.Equal, "Y"));
              }
            }
          }
        }

       #region Building Application -> Status
        // separate the search for application status different from the status master list 
        // so that we can use the appropriate security access    
        IStatusCodeCollection oStatusCodeCol = (IStatusCodeCollection)ServerApplication.NewComponent("Welririx.CDR.Building.StatusCodeCollection", null, CurrentUser);
        if (oStatusCodeCol != null)
        {
          //Need to make sure that the user has access to the status codes
          ArrayList removeList = new ArrayList();
          const string accessTree = @"CDR/Building/Status Codes/Application/Lookup Applications/Status/";

          lResult = oStatusCodeCol.Load();
          if (lResult.IsSuccess)
          {
            foreach (IStatusCode sc in oStatusCodeCol)
            {
              // Check that the currently Logged in User has permission to see this particular Status
              if (CurrentUser.HaveAccRight(accessTree + sc.Code) == false)
              {
                removeList.Add(sc.Code);
              }
            }
            // exclude the statuses the user has no access to
            if (removeList.Count > 0)
            {
              lSearchTableBldgAppOpCol.Add(new IDOperativeByCommonID(
                 buildOp, "BuildingApplication.BuildingApplicationStatus.Code", ComparisonOperator.NotIn, removeList));
            }
          }
        }
        #endregion

        // the BuildingApplication is used throughout the sub sections of the code so this has to remain in the normal processing
        lSearchSqlBuilder.AddTableToQuery(buildOp, m_BldgApp);


        #region Query Processing

        // if the Apps are requested
        if (bSitesCrit)
        {
          // copy lSearchTableBldgAppOpCol into lSearchTableBldgAppNoNestOpCol
          foreach(IDOperative applInfo in lSearchTableBldgAppOpCol)
          {
            lSearchTableBldgAppNoNestOpCol.Add(applInfo);
          }
          // Get the additional site data (Address)
          if (sitesAddroppcol.Count > 0)
          {
            lSearchTableBldgAppOpCol.Add(sitesAddroppcol);
          }
          // Get the additional application data (Address)
          if (addrtoppcol.Count > 0)
          {
            lSearchTableBldgAppNoNestOpCol.Add(addrtoppcol);
          }

          // Application criteria (parcel, property, asset)
          if (buildoppcol.Count > 1)
          {
            lSearchTableBldgAppNoNestOpCol.Add(new IDOpNestCollection(buildoppcol,
                Concatinator.Or, Concatinator.Or));
          }
          else if (propoppcol.Count > 0)
          {
            lSearchTableBldgAppNoNestOpCol.Add(propoppcol);
          }
          else if (assetoppcol.Count > 0)
          {
            lSearchTableBldgAppNoNestOpCol.Add(assetoppcol);
          }
          else if (paroppcol.Count > 0)
          {
            lSearchTableBldgAppNoNestOpCol.Add(paroppcol);
          }

          // Site criteria (parcel, property, asset)
          if (buildsitestoppcol.Count > 1)
          {
            lSearchTableBldgAppOpCol.Add(new IDOpNestCollection(buildsitestoppcol,
                Concatinator.Or, Concatinator.Or));
          }
          else if (sitesParoppcol.Count > 0)
          {
            lSearchTableBldgAppOpCol.Add(sitesParoppcol);
          }
          else if (sitesPropoppcol.Count > 0)
          {
            lSearchTableBldgAppOpCol.Add(sitesPropoppcol);
          }
          else if (sitesAssetoppcol.Count > 0)
          {
            lSearchTableBldgAppOpCol.Add(sitesAssetoppcol);
          }

          if (buildsitestoppcol.Count > 0)
          {
            lSearchTableBldgAppOpCol.Add(locationoppcol);
          }

          // union of the site search and the application search
          ArrayList oSearchSqlArray = new ArrayList();
          oSearchSqlArray.Add(lSearchTableBldgAppOpCol);
          oSearchSqlArray.Add(lSearchTableBldgAppNoNestOpCol);
          lResult = PerformSearch(oSearchSqlArray, lSearchSqlBuilder, UnionType.Union);
        }


        else // else only the Sites are searched
        {
          // Get additional data
          if (sitesAddroppcol.Count > 0)
          {
            lSearchTableBldgAppOpCol.Add(sitesAddroppcol);
          }
          // Site criteria (parcel, property, asset)
          if (buildsitestoppcol.Count > 1)
          {
            lSearchTableBldgAppOpCol.Add(new IDOpNestCollection(buildsitestoppcol,
                Concatinator.Or, Concatinator.Or));
          }
          else if (sitesParoppcol.Count > 0)
          {
            lSearchTableBldgAppOpCol.Add(sitesParoppcol);
          }
          else if (sitesPropoppcol.Count > 0)
          {
            lSearchTableBldgAppOpCol.Add(sitesPropoppcol);
          }
          else if (sitesAssetoppcol.Count > 0)
          {
            lSearchTableBldgAppOpCol.Add(sitesAssetoppcol);
          }

          if (buildsitestoppcol.Count > 0)
          {
            lSearchTableBldgAppOpCol.Add(locationoppcol);
          }
         
          lResult = PerformSearch(lSearchTableBldgAppOpCol, false, lSearchSqlBuilder);
        }
        #endregion

        // in search app's result, show building applications tab
        if (this.Page != null)
        {
          this.Page.AddCommand(new CmdSetCurrentTab("_ctl0_gdSearchTabPane", "List"));
        }
      }
      catch (Exception e)
      {
        OpenErrorBox(e);
      }
      return lResult;
    }
    #endregion 


     
    #region OnChangeJobDescriptionFromGIS()
    /// <summary>
    /// Open change job description window.
    /// </summary>
    /// <returns>The result of the call.</returns>
    public Result OnChangeJobDescriptionFromGIS(ComponentList cl)
    {
      Result res = Result.Success;

      if (cl.Count > 0)
      {
        IEnumerable<int> oSelectedKey = from IBuildingApplication x in cl
                                        select x.BuildingApplicationKey;
        ArrayList oSelectedAP = new ArrayList(oSelectedKey.ToList());

        res += ChangeAPInfo(oSelectedAP);
      }
      return res;
    }
    #endregion


    #region OnChangejobDescription()
    /// <summary>
    /// Open change job description window.
    /// </summary>
    /// <returns>The result of the call.</returns>
    public Result OnChangeAPInfo()
    {
      Result res = Result.Success;
      int nSelectedKey = 0;

      bool bDiffType = true;
      ArrayList oSelectedKeys = new ArrayList();
      oSelectedKeys = GetSelectedApplications(out bDiffType, out nSelectedKey);
      res += ChangeAPInfo(oSelectedKeys);
      return res;
    }

    public Result ChangeAPInfo(ArrayList oSelectedAp)
    {
      Result res = Result.Success;
      int nSelectedKey = 0;
      if (oSelectedAp.Count > 1)
      {
        bool isAccessible = CheckApTypeAccess(oSelectedAp, @"Action Menu/Change Job Description", @"Action Menu/Change Job Description", "Change Job Description");
        if (isAccessible)
        {
          res = CallChildApplet("Welririx.CDR.Building.BldgChangeAPInfoApplet", OnCallApplicationStatus, oSelectedAp);
        }
      }
      else if (oSelectedAp.Count == 1)
      {
        nSelectedKey = (int)oSelectedAp[0];

        if (nSelectedKey > 0)
        {
          IBuildingApplication bldgApp = (IBuildingApplication)ServerApplication.NewComponent("Welririx.CDR.Building.BuildingApplication", null, CurrentUser);
          if (bldgApp != null)
          {
            bldgApp.BuildingApplicationKey = nSelectedKey;
            bldgApp.LoadByKey();

            bool hasAccess = CurrentUser.HaveAccRight(@"CDR/Building/Application Types/" + bldgApp.ApplicationType.ApplicationType +
                                                      @"/Application/View Application/Action Menu/" + @"Change Job Description",
                                                      @"CDR/Building/Status Codes/Application/View Application/Action Menu/" + 
                                                      @"Change Job Description/Status/" + bldgApp.BuildingApplicationStatus.Code);
            if (hasAccess)
            {
              res = CallChildApplet("Welririx.CDR.Building.BldgChangeAPInfoApplet", OnCallApplicationStatus, nSelectedKey);
            }
            else
            {
             OpenMessageBox("User has insufficent access to Change Job Description.");
            }
          }
        }
      }
      return res;
    }
    #endregion

    #region OnChangeSite()
    /// <summary>
    /// Open change Application Type and Property ID window.
    /// </summary>
    /// <returns>The result of the call.</returns>

    public  Result OnChangeSiteFromGIS(IBuildingApplication comp) 
    {
      return ChangeSitePropertyInfo(comp.BuildingApplicationKey);
    }

    public Result OnChangeSitePropertyInfo()
    {
      int nSelectedKey = GetBuildingApplicationKey();
      return ChangeSitePropertyInfo(nSelectedKey);
    }

    public Result ChangeSitePropertyInfo(int nSelectedKey)
    {
      Result res = Result.Success;

      if (nSelectedKey > 0)
      {
        IBuildingApplication bldgApp = (IBuildingApplication)ServerApplication.NewComponent("Welririx.CDR.Building.BuildingApplication", null, CurrentUser);
        if (bldgApp != null)
        {
          bldgApp.BuildingApplicationKey = nSelectedKey;
          res = bldgApp.LoadByKey();

          if (res.IsSuccess && !res.IsNoDataFound)
          {
            bool hasAccess = CurrentUser.HaveAccRight(@"CDR/Building/Application Types/" + bldgApp.ApplicationType.ApplicationType +
                                                      @"/Application/View Application/Action Menu/" + @"Change Sites/Change Sites",
                                                      @"CDR/Building/Status Codes/Application/View Application/Action Menu/" +
                                                      @"Change Sites/View/Status/" + bldgApp.BuildingApplicationStatus.Code);
            if (hasAccess)
            {
              CallChildApplet("Welririx.CDR.Building.BldgChangeSitePropertyApplet", OnCallApplicationStatus, nSelectedKey);
            }
            else
            {
              OpenMessageBox("User has insufficent access to Change Application Type and Property.");
            }
          }
          else if (res.IsNoDataFound)
          {
            OpenMessageBox("Invalid record selected");
          }
          
        }
      }
      return res;
    }
    #endregion

    #region OnChangeApplicantsFromGIS()
    /// <summary>
    /// Open change Applicants window.
    /// </summary>
    /// <returns>The result of the call.</returns>
    public Result OnChangeApplicantsFromGIS(ComponentList cl)
    {
      Result res = Result.Success;
      if (cl.Count > 0)
      {
        IEnumerable<int> oSelectedKey = from IBuildingApplication x in cl
                                        select x.BuildingApplicationKey;
        ArrayList oSelectedAP = new ArrayList(oSelectedKey.ToList());

        res += ChangeApplicants(oSelectedAP);
      }
      return res;
    }
    #endregion

    #region OnChangeApplicants()
    /// <summary>
    /// Open change Applicants window.
    /// </summary>
    /// <returns>The result of the call.</returns>
    public Result OnChangeApplicants()
    {
      Result res = Result.Success;

      int nSelectedKey = 0;
      bool bDiffType = true;
      ArrayList oSelectedKeys = new ArrayList();
      oSelectedKeys = GetSelectedApplications(out bDiffType, out nSelectedKey);
      res += ChangeApplicants(oSelectedKeys);
      return res;
    }

    private Result ChangeApplicants(ArrayList oSelectedAp)
    {
      int nSelectedKey = 0;
      Result res = Result.Success;

      if (oSelectedAp.Count > 1)
      {
        bool isAccessible = CheckApTypeAccess(oSelectedAp, @"Action Menu/Change Applicants/Change Applicants",
          @"Action Menu/Change Applicants/View", "Change Applicants");
        if (isAccessible)
        {
          res = CallChildApplet("Welririx.CDR.Building.BldgChangeApplicantsApplet", OnCallApplicationStatus, oSelectedAp);
        }
      }
      else if (oSelectedAp.Count == 1)
      {
        nSelectedKey = (int)oSelectedAp[0];
        if (nSelectedKey > 0)
        {
          IBuildingApplication bldgApp = (IBuildingApplication)ServerApplication.NewComponent("Welririx.CDR.Building.BuildingApplication", null, CurrentUser);
          if (bldgApp != null)
          {
            bldgApp.BuildingApplicationKey = nSelectedKey;
            bldgApp.LoadByKey();

            bool hasAccess = CurrentUser.HaveAccRight(@"CDR/Building/Application Types/" + bldgApp.ApplicationType.ApplicationType +
                                                      @"/Application/View Application/Action Menu/" + @"Change Applicants/Change Applicants",
                                                      @"CDR/Building/Status Codes/Application/View Application/Action Menu/" + 
                                                       @"Change Applicants/View/Status/" + bldgApp.BuildingApplicationStatus.Code);
            if (hasAccess)
            {
              IConstraint constraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Building.Constraint", null, CurrentUser);
              if (constraint != null && bldgApp.ProcessState.ProcessStateKey > 1)
              {
                DBOperativeCollection oDBOpCol = new DBOperativeCollection();
                oDBOpCol.Add(new IDOperativeByCommonID(
                    "CDR.Building",
                    "Constraint.ConstraintControlType",
                    ComparisonOperator.Equal,
                    CDRConstraintControlEnum.Application));
                oDBOpCol.Add(new IDOperativeByCommonID(
                    "CDR.Building",
                    "Constraint.Milestone.ProcessStateKey",
                    ComparisonOperator.Equal,
                    bldgApp.ProcessState.ProcessStateKey));

                res = constraint.Load(oDBOpCol);
                if (res.IsSuccess && !res.IsNoDataFound)
                {
                  if (constraint.Setting == CDRConstraintsEnum.RestrictAction ||
                    constraint.Setting == CDRConstraintsEnum.CancelAction)
                  {
                    OpenMessageBox("User has restricted constraint to Change Applicant.");

                  }
                  else
                  {
                    res = CallChildApplet("Welririx.CDR.Building.BldgChangeApplicantsApplet", null, nSelectedKey, "SEARCHBLDGAPPLICATIONS");
                  }
                }
              }
              else
              {
                res = CallChildApplet("Welririx.CDR.Building.BldgChangeApplicantsApplet", null, nSelectedKey, "SEARCHBLDGAPPLICATIONS");
              }
            }
            else
            {
              OpenMessageBox("User has insufficent access to Change Applicants.");
            }
          }
        }
      }
      return res;
    }
    #endregion

    #region OnChangeMilestoneFromGIS()
    /// <summary>
    /// Open change Status and State window.
    /// </summary>
    /// <returns>The result of the call.</returns>
    public Result OnChangeMilestoneFromGIS(ComponentList cl)
    {
      Result res = Result.Success;
      if (cl.Count > 0)
      {
        IBuildingApplication bApp = (IBuildingApplication)cl.First();

        int aPTypeKey = bApp.ApplicationType.ApplicationTypeKey;
        bool isSameType = cl.All(x => ((IBuildingApplication)x).ApplicationType.ApplicationTypeKey == aPTypeKey);

        IEnumerable<int> keys = from IBuildingApplication x in cl
                                select x.BuildingApplicationKey;
        ArrayList keyList = new ArrayList(keys.ToList());

        res += ChangeStatusState(keyList, isSameType, aPTypeKey);
      }
      return res;
    }
    #endregion

    #region OnChangeStatusState()
    /// <summary>
    /// Open change Status and State window.
    /// </summary>
    /// <returns>The result of the call.</returns>
    public Result OnChangeStatusState()
    {
      Result res = Result.Success;

      int nSelectedKey = 0;
      // This flag is need to check if the application types is same or not
      bool bSameType = true;
      ArrayList oSelectedKeys = new ArrayList();
      oSelectedKeys = GetSelectedApplications(out bSameType, out nSelectedKey);
      res += ChangeStatusState(oSelectedKeys, bSameType, nSelectedKey);
      return res;
    }

    public Result ChangeStatusState(ArrayList oSelectedAp, bool bSameType, int nAPTypeKey)
    {
      int nSelectedKey = 0;
      Result res = Result.Success;

      if (oSelectedAp.Count > 1 && bSameType != false)
      {
        bool isAccessible = CheckApTypeAccess(oSelectedAp, 
          @"Action Menu/Change Appl Status and State", @"Action Menu/Change Appl Status and State", "Change Application Status/Milestone");
        if (isAccessible)
        {
          res = CallChildApplet("Welririx.CDR.Building.BldgChangeStatusStateApplet", OnCallApplicationStatus, oSelectedAp, bSameType, nAPTypeKey);
        }
      }
      // if bSameType == false, open a message box to warn the user
      else if (oSelectedAp.Count > 1)
      {
        string msg = "Milestone and Application Status cannot be changed for selected applications with different application types";
        res = new Result(this, 241113734715151L, ResultSeverity.Error, msg);
        OpenMessageBox(msg);
      }
      else if (oSelectedAp.Count == 1)
      {
        nSelectedKey = (int)oSelectedAp[0];

        if (nSelectedKey > 0)
        {
          IBuildingApplication bldgApp = (IBuildingApplication)ServerApplication.NewComponent("Welririx.CDR.Building.BuildingApplication", null, CurrentUser);
          if (bldgApp != null)
          {
            bldgApp.BuildingApplicationKey = nSelectedKey;
            bldgApp.LoadByKey();

            bool hasAccess = CurrentUser.HaveAccRight(@"CDR/Building/Application Types/" + bldgApp.ApplicationType.ApplicationType +
                                                      @"/Application/View Application/Action Menu/" + 
                                                     @"Change Appl Status and State",
                                                      @"CDR/Building/Status Codes/Application/View Application/Action Menu/" +
                                                      @"Change Appl Status and State/Status/" + bldgApp.BuildingApplicationStatus.Code);
            if (hasAccess)
            {
              res = CallChildApplet("Welririx.CDR.Building.BldgChangeStatusStateApplet", OnCallApplicationStatus, nSelectedKey);
            }
            else
            {
              OpenMessageBox("User has insufficent access to Change Application Status/Milestone.");
            }
          }
        }
      }
      return res;
    }
    #endregion
    
    #region OnChangePlanningConditionStatusFromGIS()
    /// <summary>
    /// Open change planning condition status popup window.
    /// </summary>
    /// <returns>The result of the call.</returns>
    public Result OnChangePlanningConditionStatusFromGIS(ComponentList cl)
    {
      Result res = Result.Success;
      if (cl.Count > 0)
      {
        IEnumerable<int> oSelectedKey = from IBuildingApplication x in cl
                                        select x.BuildingApplicationKey;
        ArrayList oSelectedAP = new ArrayList(oSelectedKey.ToList());

        res = CallChildApplet("Welririx.CDR.Planning.PlanConditionStatusChangeApplet", null, CDRProductFamily.Building, oSelectedAP, true);
      }
      return res;
    }
    #endregion
    
    #region OnChangePlanningConditionStatus()
    /// <summary>
    /// Open change planning condition status popup window.
    /// </summary>
    /// <returns>The result of the call.</returns>
    public Result OnChangePlanningConditions()
    {
      Result res = Result.Success;
      int nSelectedKey = 0;
      // This flag is need to check if the application types is same or not
      bool bSameType = true;
      
      ArrayList oSelectedKeys = new ArrayList();
      if (oSelectedKeys != null)
      {
        oSelectedKeys = GetSelectedApplications(out bSameType, out nSelectedKey);
        {
          if (oSelectedKeys != null && oSelectedKeys.Count > 0)
          {
            res = CallChildApplet("Welririx.CDR.Planning.PlanConditionStatusChangeApplet", OnCallApplicationStatus, CDRProductFamily.Building, oSelectedKeys, true);
          }
        }
      }
      return res;
    }
    #endregion

    #region OnDeleteApplication()
    /// <summary>
    /// Deletes the application.
    /// </summary>
    /// <returns></returns>
    public Welririx.Core.Result OnDeleteApplication()
    {
      // assume the good outcome unless reach the error state
      Result res = Result.Success;
      int nSelectedKey = 0;

      nSelectedKey = GetBuildingApplicationKey();

      if (nSelectedKey > 0)
      {
        SaveStateValue("DeletedKey", nSelectedKey);
        SaveStateValue("CurrentPage", "BldgApplicationDeleteConfirm.aspx");

        res = OpenModalWindow(this.PagePath + "/BldgApplicationDeleteConfirm.aspx", 350, 161,
          "Building Application Delete Confirm");
      }
      else
      {
        // All of the findings of the selected key have been done by the other functions
        // GetBuildingApplicationKey performs all of the checks and returns nSelectedKey = 0  (invalid 
        // selection ) if it is invalid.
      }

      return res;
    }
    #endregion    
       
    #region OnRemoveFromGroupFromGIS()
    /// <summary>
    /// Open the remove from group window.
    /// </summary>
    public Result OnRemoveFromGroupFromGIS(IBuildingApplication comp)
    {
      return CallChildApplet("Welririx.CDR.Building.BldgRemoveFromGroupApplet", null, comp.BuildingApplicationKey);
    }

    public void OnRemoveFromGroup()
    {
      GridState gs = (GridState)GetControlValueContaining("gdSearch");
      if (gs != null)
      {
        int nSelectedKey = 0;
        nSelectedKey = GetBuildingApplicationKey();
        if (nSelectedKey > 1)
        {
          CallChildApplet("Welririx.CDR.Building.BldgRemoveFromGroupApplet", OnRemoveApplcationGroupLink, nSelectedKey);
        }
      }
    }

    public Result OnRemoveApplcationGroupLink(params object[] val)
    {
      Result res = Result.Success;

      GridState gs = (GridState)GetControlValueContaining("gdSearch");
      if (gs != null)
      {
        PerformSearch();
      }
      return res;
    }
    #endregion

    #region OnCreateReview()
    /// <summary>
    /// Method to create review.
    /// </summary>
    public void OnCreateReview()
    {
      string selectedKey = null;
      selectedKey = GetBuildingApplicationNumber();
      if (selectedKey != null)
      {
        CallChildApplet("Welririx.CDR.Building.CreateBldgReviewApplet", OnCallApplicationStatus, selectedKey);
      }
    }
    #endregion

    #region OnClickClear()
    /// <summary>
    ///  Method to clear the screen
    /// </summary>
    /// <returns>The result</returns>
    public Result OnClickClear()
    {
      Result lResult = Result.Success;
      lResult += base.ForcedClearForm();
      return lResult;
    }
    #endregion

    #region OnClearingControlValue()
    /// <summary>
    /// This method is called when a control value is about to be cleared.
    /// </summary>
    /// <param name="sControlID">The id of the control to clear.</param>
    /// <param name="objCurrentValue">The current value of the control.</param>
    /// <returns>True if already cleared, false if not.</returns>
    protected override bool OnClearingControlValue(string sControlID, object objCurrentValue)
    {
      bool blnControlCleared = false;
      if (sControlID.IndexOf("_lbl") > -1)
      {
        blnControlCleared = true;
      }
      else if (sControlID.IndexOf("_ddl") > -1)
      {
        this.SetControlValue(sControlID, "Welririx.AssetManagement.AssetControl_NULLApplet ");
        blnControlCleared = true;
      }
      else if (sControlID.IndexOf("searchEditBoxGridName") > -1 ||
        sControlID.IndexOf("gdSearchMap") > -1 ||
        sControlID.IndexOf("gdSearchTabPane") > -1)
      {
        blnControlCleared = true;
      }
      else if (sControlID.EndsWith(m_APPLICANTCONTROLID))
      {
        // force the all to be the value
        this.SetControlValueContaining(sControlID, Convert.ToInt32(BuildingApplicantType.All).ToString());
        blnControlCleared = true;
      }
      else if (sControlID.EndsWith(m_SEARCHFORCONTROLID))
      {
        this.SetControlValueContaining(sControlID, "Y");
        blnControlCleared = true;
      }
      else
      {
        blnControlCleared = false;
      }

      return blnControlCleared;
    }
    #endregion
    #region OnAddToGroup()
    /// <summary>
    /// Method to add a group.
    /// </summary>
    public void OnAddToGroup()
    {
      GridState gs = (GridState)GetControlValueContaining("gdSearch");
      if (gs != null)
      {
        if (gs.SelectedRows.Count > 0)
        {
          CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet", OnGroupNamePopupClose,
            true, CDRProductFamily.Building);
        }
        else
        {
          OpenSelectGridEntryMessageBox();
        }
      }
    }

    public Result OnGroupNamePopupClose(params object[] val)
    {
      Result res = Result.Success;

      int[] apgroupKeys = null;
      int apPKey = 0;
      if (val != null && val.Length > 0 && val[0] is GridState)
      {
        GridState gridState = val[0] as GridState;
        if (gridState != null && gridState.SelectedRows.Count > 0)
        {
          foreach (GridState.GridRow gr in gridState.SelectedRows)
          {
            foreach (GridState.GridCell gc in gr.Cells)
            {
              if (gc.Column.ID != null)
              {
                if (gc.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                {
                  apPKey = int.Parse(gc.Value.ToString());
                  if (apPKey > 1)
                  {
                    GridState apgs = (GridState)GetControlValueContaining("gdSearch");
                    if (apgs != null)
                    {
                      apgroupKeys = new int[apgs.SelectedRows.Count];
                      int i = 0;
                      foreach (GridState.GridRow r in apgs.SelectedRows)
                      {
                        foreach (GridState.GridCell c in r.Cells)
                        {
                          if (c.Column.ID != null && c.Column.Bind.CompareTo("BuildingApplication.BuildingApplicationKey") == 0)
                          {
                            apgroupKeys[i] = int.Parse(c.Value.ToString());
                          }
                        }
                        i++;
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      if (apgroupKeys != null && apgroupKeys.Length > 0)
      {
        foreach (int apgKey in apgroupKeys)
        {
          IBuildingApplication bldgApp =
            (IBuildingApplication)ServerApplication.NewComponent("Welririx.CDR.Building.BuildingApplication", null, CurrentUser);

          IApplicationGroupLink aPGLinkObj =
            (IApplicationGroupLink)NewComponent("Welririx.CDR.ApplicationGroupLink", Context.CurrentUser);

          if (aPGLinkObj != null && bldgApp != null)
          {
            bldgApp.Clear();
            bldgApp.BuildingApplicationKey = apgKey;
            bldgApp.LoadByKey();

            aPGLinkObj.Application.ApplicationKey = bldgApp.Application.ApplicationKey;
            aPGLinkObj.ApplicationGroup.ApplicationGroupKey = apPKey;

            if (!aPGLinkObj.CheckForDuplicate())
            {
              res = aPGLinkObj.AddApplicationGroupLink();
            }

          }
        }
      }
      return res;
    }

    #region OnGroupNamePopup()
    /// <summary>
    /// OnGroupNamePopup.
    /// </summary>
    /// <returns></returns>
    public Result OnGroupNamePopup()
    {
      Result res = Result.Success;

      string grpName = "";

      if (grpName != null)
      {
        grpName = GetControlValue(GetDecoratedName("ebGroupName")).ToString(); ;
        if (grpName.CompareTo(" ") == 0)
        {
          grpName = "";
        }
      }
      res = CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet", OnGroupClosePopup,
        true, CDRProductFamily.Building, grpName);

      return res;
    }

    public Result OnGroupClosePopup(params object[] val)
    {
      Result res = Result.Success;

      if (val != null && val.Length > 0 && val[0] is GridState)
      {
        GridState gridState = val[0] as GridState;
        if (gridState != null && gridState.SelectedRows.Count > 0)
        {
          foreach (GridState.GridRow gr in gridState.SelectedRows)
          {
            foreach (GridState.GridCell gc in gr.Cells)
            {
              if (gc.Column.ID != null)
              {
                if (gc.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                {
                  int apPKey = int.Parse(gc.Value.ToString());
                  if (apPKey > 1)
                  {
                    this.SaveStateValue("ApGroupKey", apPKey);
                  }
                }
                else if (gc.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
                {
                  
                  SetControlValue(VContext.SourceID, gc.Value.ToString());
                }
              }
            }
          }
        }
      }
      return  res;
    }
    #endregion


    #endregion

    #region OnCreateInspection()
    /// <summary>
    /// Method to create Inspection.
    /// </summary>
    public void OnCreateInspection()
    {
      string selectedKey = null;
      selectedKey = GetBuildingApplicationNumber();
      if (selectedKey != null)
      {
        CallChildApplet("Welririx.CDR.Building.CreateBldgInspectionApplet", OnCallApplicationStatus, selectedKey);
      }
    }
    #endregion

    #region OnDeleteConfirmCancel()
    /// <summary>
    /// Cancel delete of building application.
    /// </summary>
    /// <returns></returns>
    public Result OnDeleteConfirmCancel()
    {
      return this.CloseView(false, new object[0]);
    }
    #endregion
    #region OnDeleteConfirmOK()
    /// <summary>
    /// Confirm and delete of the building application.
    /// </summary>
    /// <returns></returns>
    public Result OnDeleteConfirmOK()
    {
      return this.CloseModalView("DeleteBldgApplication");
    }
    #endregion
    #region DeleteBldgApplication()
    /// <summary>
    /// Deletes the Building Application record from the database.
    /// </summary>
    /// <returns></returns>
    public Result DeleteBldgApplication()
    {
      Result res = Result.Success;

      try
      {
        int selectedKey = (int)GetStateValue("DeletedKey");
        if (selectedKey > 1)
        {
          res = DoBldgDelete(selectedKey);
        }
      }
      catch (Exception e)
      {
        OpenErrorBox(e);
      }
      return res;
    }
    #endregion
        
    #region OnCallApplicationStatus()
    /// <summary>
    /// Handle the return value coming from a child applet. With ten values the
    /// application status applet is opened with values 2 to 9; with two to nine values the
    /// success message is shown and the search is refreshed.
    /// </summary>
    /// <param name="keys">The values returned by the child applet.</param>
    /// <returns></returns>
    public Result OnCallApplicationStatus(params object[] keys)
    {
      Result res = Result.Success;

      if (keys.Length > 9)
      {
        res = CallChildApplet("Welririx.CDR.Building.BuildingApplicationStatusApplet", null, keys[2], keys[3], keys[4], keys[5],
                              keys[6], keys[7], keys[8], keys[9]);
      }
      else if (keys.Length > 1)
      {
        string data = "";
        LoadLocalString(ref data, "UpdateSuccessful");
        OpenMessageBox(data);
        PerformSearch();
      }
      return res;
    }
    #endregion


   
    #region OnMileStonePopup()
    /// <summary>
    /// Opens the Milestone popup window from the search page.
    /// </summary>
    /// <returns>The result of the call.</returns>
    public Result OnMileStonePopup()
    {
      Result res = Result.Success;

      // call the popup applet
      object[] keys = new object[2];
      keys[0] = true;

      IApplicationType oAppType = (IApplicationType)NewComponent("Welririx.CDR.Building.ApplicationType");
      VContext.Session[SessionPopupSource] = VContext.SourceID;
      string strAppTypeKey = (string)GetControlValue(GetDecoratedName("ebApplType"));
      if (oAppType != null)
      {
        if (!oAppType.IsLoaded)
        {
          oAppType.ApplicationType = strAppTypeKey;
          oAppType.Load();
        }
        keys[1] = oAppType.ApplicationTypeKey;
      }
      res = CallChildApplet("Welririx.CDR.Building.BldgProcessStatePopupApplet", MileStonePopupClosed, keys);
      return res;
    }

    /// <summary>
    /// An event method invoked when the Milestone popup page is closed.
    /// The selected key is written into the control that opened the popup.
    /// </summary>
    /// <param name="info">The return value from the popup.</param>
    /// <returns>The result of the call.</returns>
    public Result MileStonePopupClosed(params object[] info)
    {
      // Handle the return from the call
      Result res = Result.Success;
      if (info != null && info.Length > 0 && info[0] is GridState &&
        VContext.Session[SessionPopupSource] != null)
      {
        string sourceID = (string)VContext.Session[SessionPopupSource];
        VContext.Session.Remove(SessionPopupSource);

        GridState gs = info[0] as GridState;
        if (gs != null && gs.SelectedKey != null)
        {
          return SetControlValue(sourceID, Converter.CastToString(gs.SelectedKey));
        }
      }

      return res;
    }      
    #endregion


    #region OnSetParent()
    /// <summary>
    /// Method to call link relationship applet.
    /// </summary>
    public Result OnSetParent()
    {
      Result res = Result.Success;

      GridState gs = (GridState)GetControlValueContaining("gdSearch");

      if (gs != null)
      {
        if (gs.SelectedRows.Count > 0)
        {
          ArrayList oAppKeyArr = new ArrayList();
          foreach (GridState.GridRow gr in gs.SelectedRows)
          {
            if (int.Parse(gr.Cells[String.Concat("BuildingApplication", @".", "BuildingApplicationKey")].Value.ToString()) > 1)
            {
              oAppKeyArr.Add(int.Parse(gr.Cells[String.Concat("BuildingApplication", @".", "BuildingApplicationKey")].Value.ToString()));
            }
          }
          if (oAppKeyArr.Count > 0)
          {
            res = CallChildApplet("Welririx.CDR.Building.BldgGroupParentRelationshipApplet", null, oAppKeyArr);
          }
        }
        else
        {
          OpenSelectGridEntryMessageBox();
        }
      }
      return res;
    }
    #endregion

    public Result OnAssociateClose(params object[] info)
    {
      Result res = Result.Success;

      if (info.Length == 2 && (bool)info[0])
      {
        string oldParentKey = info[1].ToString();

        GridState gs = (GridState)GetControlValueContaining("gdSearch");

        IBuildingApplication bApp = (IBuildingApplication)(NewComponent("Welririx.CDR.Building.BuildingApplication", CurrentUser));
        if (gs != null && bApp != null)
        {
          int aPKey;
          string updateMsg = "";
          bool protectAssociation;
          foreach (GridState.GridRow gr in gs.SelectedRows)
          {
            aPKey = int.Parse(gr.Cells[String.Concat("BuildingApplication", @".", "BuildingApplicationKey")].Value.ToString());
            if (aPKey > 1)
            {
              bApp.Clear();
              bApp.BuildingApplicationKey = aPKey;
              bApp.LoadByKey();

              protectAssociation = false;
              if (oldParentKey.Length > 0)
              {
                string[] apaList = oldParentKey.Split(',');
                foreach (string key in apaList)
                {
                  if (((int.Parse(key)) == aPKey))
                  {
                    protectAssociation = true;
                    if (updateMsg.Length > 0)
                    {
                      updateMsg += ", ";
                    }
                    updateMsg += bApp.ApplicationNumber;
                    break;
                  }
                }
              }

              if (!protectAssociation)
              {
                bApp.ProcessNextState();
              }
            }
          }
          if (updateMsg.Length > 0)
          {
            string strStatus = "";
            string childType = ((string)GetStateValue("AssociateType")).ToString();
            res = LoadLocalString(ref strStatus, "AlreadyLinked");
            if (res.IsNoDataFound == true)
            {
              strStatus = "Application(s) " + updateMsg + " already linked to " + childType + " application.";
            }
            else
            {
              strStatus = string.Format(strStatus, updateMsg, childType);
            }
            OpenMessageBox(strStatus);
          }
        }
      }
      return res;
    }

    #region OnSetProject()
    /// <summary>
    /// Method to call Related Application Editor.
    /// </summary>
    public Result OnSetProject()
    {
      Result res = Result.Success;

      GridState gs = (GridState)GetControlValueContaining("gdSearch");

      if (gs != null)
      {
        if (gs.SelectedRows.Count > 0)
        {
          ArrayList oAppKeyArr = new ArrayList();
          foreach (GridState.GridRow gr in gs.SelectedRows)
          {
            if (int.Parse(gr.Cells[String.Concat("BuildingApplication", @".", "BuildingApplicationKey")].Value.ToString()) > 1)
            {
              oAppKeyArr.Add(int.Parse(gr.Cells[String.Concat("BuildingApplication", @".", "BuildingApplicationKey")].Value.ToString()));
            }
          }
          if (oAppKeyArr.Count > 0)
          {
            SaveStateValue("AssociateType", "Project");
            res = CallChildApplet("Welririx.CDR.RelatedApplicationsEditorApplet", OnAssociateClose,
                         CDRProductFamily.Building, CDRProductFamily.Project, oAppKeyArr);
          }
        }
        else
        {
          OpenSelectGridEntryMessageBox();
        }
      }
      return res;
    }
    #endregion

    #region OnSetPlan()
    /// <summary>
    /// Method to call Related Application Editor.
    /// </summary>
    public Result OnSetPlan()
    {
      Result res = Result.Success;

      GridState gs = (GridState)GetControlValueContaining("gdSearch");

      if (gs != null)
      {
        if (gs.SelectedRows.Count > 0)
        {
          ArrayList oAppKeyArr = new ArrayList();
          foreach (GridState.GridRow gr in gs.SelectedRows)
          {
            if (int.Parse(gr.Cells[String.Concat("BuildingApplication", @".", "BuildingApplicationKey")].Value.ToString()) > 1)
            {
              oAppKeyArr.Add(int.Parse(gr.Cells[String.Concat("BuildingApplication", @".", "BuildingApplicationKey")].Value.ToString()));
            }
          }
          if (oAppKeyArr.Count > 0)
          {
            SaveStateValue("AssociateType", "Planning");
            res = CallChildApplet("Welririx.CDR.RelatedApplicationsEditorApplet", OnAssociateClose,
                         CDRProductFamily.Building, CDRProductFamily.Planning, oAppKeyArr);
          }
        }
        else
        {
          OpenSelectGridEntryMessageBox();
        }
      }
      return res;
    }
    #endregion

    #region OnCopyPlanningConditions()
    /// <summary>
    /// Method to copy  planning conditions.
    /// </summary>
    public Result OnCopyPlanningConditions()
    {
      Result res = Result.Success;

      GridState gs = (GridState)GetControlValueContaining("gdSearch");

      if (gs != null)
      {
        if (gs.SelectedRows.Count > 0)
        {
          ArrayList oAppKeyArr = new ArrayList();
          foreach (GridState.GridRow gr in gs.SelectedRows)
          {
            if (int.Parse(gr.Cells[String.Concat("BuildingApplication", @".", "BuildingApplicationKey")].Value.ToString()) > 1)
            {
              oAppKeyArr.Add(int.Parse(gr.Cells[String.Concat("BuildingApplication", @".", "BuildingApplicationKey")].Value.ToString()));
            }
          }
          if (oAppKeyArr.Count > 0)
          {
            res = CallChildApplet("Welririx.CDR.Building.BldgGroupPlanCopyConditionsApplet", null, oAppKeyArr);
          }
        }
        else
        {
          OpenSelectGridEntryMessageBox();
        }
      }
      return res;
    }
    #endregion



    /// <summary>
    /// An event method invoked when the Application Status popup page is closed. 
    /// The status code of the first selected row is written into the control that opened the popup. 
    /// </summary> 
    /// <param name="info">The return value from the search popup.</param> 
    /// <returns>The result of the call.</returns> 
    public Result OnApplicationStatusPopupClose(params object[] info)
    {
      // Handle the return from the call 
      Result res = Result.Success;
      if (info != null && info.Length > 0 && info[0] is GridState &&
        VContext.Session[this.SessionPopupSource] != null)
      {
        string sourceID = VContext.Session[this.SessionPopupSource].ToString();
        VContext.Session.Remove(this.SessionPopupSource);
        GridState gs = info[0] as GridState;
        if (gs.SelectedRows.Count > 0)
        {
          foreach (GridState.GridCell gc in gs.SelectedRows[0].Cells)
          {
            if (gc.Column.ID != null)
            {
              if (gc.Column.Bind.CompareTo("StatusCode.Code") == 0 || gc.Column.Bind.CompareTo("StatusCodeLink.StatusCode.Code") == 0)
              {
                // Update the control
                res = base.SetControlValue(sourceID, gc.Value.ToString());
                break;
              }
            }
          }
        }
      }
      return res;

    }

    /// <summary>
    /// Opens the Application Status Type search window.
    /// </summary>
    /// <returns>The result of the call.</returns>
    public Result OnApplicationStatusPopup()
    {
      Result res = Result.Success;

      string applTypeName = GetControlValueContaining("ebApplType").ToString();

      VContext.Session[SessionPopupSource] = VContext.SourceID;
      if (applTypeName != null && applTypeName.Length > 0)
      {
        res = CallChildApplet(@"Welririx.CDR.Building.BldgStatusCodeAppPopupApplet", OnApplicationStatusPopupClose,
          true, applTypeName, true);
      }
      else
      {
        res = base.SystemPopupSearch("Welririx.CDR.Building.StatusCode", "StatusCode.Code", OnApplicationStatusPopupClose);
      }


      return res;
    }
    #region ProjectPopupClosed()
    /// <summary>
    /// Project Popup Closed.
    /// </summary>
    public Result ProjectPopupClosed(params object[] info)
    {
      Result res = Result.Success;
      if (info != null && info.Length > 0 && info[0] is GridState)
      {
        GridState gs = info[0] as GridState;

        if (gs != null)
        {
          // Update the control
          res += SetControlValueContaining("ebProjectNoEditBox", gs.SelectedKey.ToString());
        }
      }
      return Result.Success;
    }
    #endregion
    
    #region OnProjectPopup()
    /// <summary>
    /// Opens the project popup window from the search page.
    /// </summary>
    /// <returns>The result of the call.</returns>
    public Result ProjectApplicationsPopup()
    {
      Result res = Result.Success;

      // call the popup applet
      object[] keys = { true };  // pass in true because this is for a search page
      res = CallChildApplet("Welririx.CDR.Project.ProjApplicationsPopupApplet", ProjectPopupClosed, keys);
      return res;
    }

    #endregion

    #region DoBldgDelete()
    private Result DoBldgDelete(int nSelectedKey)
    {
      Result res = Result.Success;

      IBuildingApplication bldgApp = (IBuildingApplication)ServerApplication.NewComponent("Welririx.CDR.Building.BuildingApplication", null, CurrentUser);
      if (bldgApp != null)
      {
        bldgApp.BuildingApplicationKey = nSelectedKey;
        res = bldgApp.LoadByKey();
        if (res.IsSuccess)
        {
          string delBldgApplNum = bldgApp.ApplicationNumber;
          res = bldgApp.DeleteApplication();
          if (res.IsSuccess)
          {
            string strStatus = null;

            IFeeCollection feeCol = (IFeeCollection)ServerApplication.NewComponent("Welririx.CDR.FeeCollection", null, CurrentUser);
            feeCol.Application = bldgApp.Application.ApplicationKey;

            res = feeCol.Load();

            //If the collection still contains a fee, let the user know that this record has actually been flagged for deletion.
            if (feeCol.Count >= 1)
            {
              res += base.LoadLocalString(ref strStatus, "RecordMarkedAsDeleted");
              OpenMessageBox(strStatus);
              PerformSearch();
            }
            else
            {
              res += base.LoadLocalString(ref strStatus, "ApplicationDeleted");
              OpenMessageBox(strStatus);
              PerformSearch();
            }
          }
          else
          {
            // Capture error so record is NOT deleted.
            if (res.Code == 6012L)
            {
              string strStatus = null;
              res += base.LoadLocalString(ref strStatus, "CannotDeleteAP");

              if (strStatus != null && strStatus.Length > 0)
              {
                strStatus = string.Format(strStatus, delBldgApplNum);

                StringBuilder strbldrErrorMessage = new StringBuilder();
                strbldrErrorMessage.Append(strStatus);
                strbldrErrorMessage.Append("<br><br>Error Message:" + res.Description);

                OpenMessageBox(strbldrErrorMessage.ToString());
                res = Result.Success;
              }
            }
          }
        }
      }
      return res;
    }
    #endregion

    #region GetBuildingApplicationKey()
    /// <summary>
    /// Get Building Application Key from the selected record in search.
    /// </summary>
    /// <returns></returns>
    private int GetBuildingApplicationKey()
    {
      Result lResult = Result.Success;
      int nSelectedKey = 0;
      int nSelCount = 0;
      string searchGridName = "";

      foreach (DictionaryEntry webControl in this.VContext.ControlValues)
      {
        if (webControl.Key.ToString().EndsWith("gdSearch"))
        {
          searchGridName = webControl.Key.ToString();
          break;
        }
      }

      if (searchGridName != null)
      {
        GridState gridState = this.GetControlValue(searchGridName) as GridState;
        if (gridState != null)
        {
          if (gridState.SelectedRows.Count > 0)
          {
            foreach (GridState.GridRow gr in gridState.SelectedRows)
            {
              foreach (GridState.GridCell cellStatus in gr.Cells)
              {
                if (cellStatus.Column.ID != null)
                {
                  if (cellStatus.Column.Bind.CompareTo("BuildingApplication.BuildingApplicationKey") == 0)
                  {
                    nSelectedKey = int.Parse(cellStatus.Value.ToString());
                    nSelCount += 1;
                    break;
                  }
                }
              }
            }
          }
          else
          {
            OpenSelectGridEntryMessageBox();
          }
        }
      }
      if (nSelCount > 1)
      {
        string data = "";
        data = LoadLocalString("MultipleSelectWarning");
        OpenMessageBox(data);
        nSelectedKey = 0;
      }
      return nSelectedKey;
    }
    #endregion

    #region GetBuildingApplicationNumwber()
    /// <summary>
    /// Get Building Application Number from the selected record in search.
    /// </summary>
    /// <returns></returns>
    private string GetBuildingApplicationNumber()
    {
      Result lResult = Result.Success;
      string apNumber = null;
      int nSelCount = 0;
      string searchGridName = "";

      foreach (DictionaryEntry webControl in this.VContext.ControlValues)
      {
        if (webControl.Key.ToString().EndsWith("gdSearch"))
        {
          searchGridName = webControl.Key.ToString();
          break;
        }
      }

      if (searchGridName != null)
      {
        GridState gridState = this.GetControlValue(searchGridName) as GridState;
        if (gridState != null)
        {
          if (gridState.SelectedRows.Count > 0)
          {
            foreach (GridState.GridRow gr in gridState.SelectedRows)
            {
              foreach (GridState.GridCell cellStatus in gr.Cells)
              {
                if (cellStatus.Column.ID != null)
                {
                  if (cellStatus.Column.Bind.CompareTo("BuildingApplication.ApplicationNumber") == 0)
                  {
                    apNumber = cellStatus.Value.ToString();
                    nSelCount += 1;
                    break;
                  }
                }
              }
            }
          }
          else
          {
            OpenSelectGridEntryMessageBox();
          }
        }
      }
      if (nSelCount > 1)
      {
        string data = "";
        data = LoadLocalString("MultipleSelectWarning");
        OpenMessageBox(data);
        apNumber = null;
      }
      return apNumber;
    }
    #endregion

    #region GetSelectedApplications()
    /// <summary>
    /// Get Building Application Keys from the selected records in search.
    /// </summary>
    /// <returns></returns>
    private ArrayList GetSelectedApplications(out bool bSameType, out int nAPTypeKey)
    {
      ArrayList oSelectedKeys = new ArrayList();
      string searchGridName = "";
      bSameType = true;
      nAPTypeKey = 0;

      foreach (DictionaryEntry webControl in this.VContext.ControlValues)
      {
        if (webControl.Key.ToString().EndsWith("gdSearch"))
        {
          searchGridName = webControl.Key.ToString();
          break;
        }
      }

      if (searchGridName != null)
      {
        GridState gridState = this.GetControlValue(searchGridName) as GridState;
        if (gridState != null)
        {
          if (gridState.SelectedRows.Count > 0)
          {
            int previous;
            int apTypeKey = 0;
            oSelectedKeys = new ArrayList(gridState.SelectedRows.Count);
            foreach (GridState.GridRow gr in gridState.SelectedRows)
            {
              previous = apTypeKey;

              foreach (GridState.GridCell gcVal in gr.Cells)
              {
                if (gcVal.Column.ID != null)
                {
                  // Get all selected record keys.
                  if (gcVal.Column.Bind.CompareTo("BuildingApplication.BuildingApplicationKey") == 0)
                  {
                    oSelectedKeys.Add(int.Parse(gcVal.Value.ToString()));
                  }
                  // Get all selected application types
                  else if (gcVal.Column.Bind.CompareTo("BuildingApplication.ApplicationType.ApplicationTypeKey") == 0)
                  {
                    apTypeKey = int.Parse(gcVal.Value.ToString());
                    nAPTypeKey = apTypeKey;
                    if (previous > 1 && apTypeKey != previous)
                    {
                      bSameType = false;
                    }  
                  }
                }
              }
            }
          }
          else
          {
            OpenSelectGridEntryMessageBox();
          }
        }
      }
      if (!bSameType)
      {
        nAPTypeKey = 0;
      }
      return oSelectedKeys;
    }
    #endregion

    #region CheckApTypeAccess()
    /// <summary>
    /// Check Building Applications'types and status accessible.
    /// </summary>
    /// <returns></returns>
    private bool CheckApTypeAccess(ArrayList oSelectedAp, string typeMenuItem, string statusMenuItem, string msg)
    {
      int nSelectedKey = 0;
      string strAP = "";
      bool isAccessible = true;

      IBuildingApplication bldgApp = (IBuildingApplication)ServerApplication.NewComponent("Welririx.CDR.Building.BuildingApplication", null, CurrentUser);
      if (bldgApp != null)
      {
        for (int i = 0; i < oSelectedAp.Count; i++)
        {
          nSelectedKey = (int)oSelectedAp[i];

          bldgApp.Clear();
          bldgApp.BuildingApplicationKey = nSelectedKey;
          bldgApp.LoadByKey();

          bool hasAccess = CurrentUser.HaveAccRight(
                              @"CDR/Building/Application Types/" + bldgApp.ApplicationType.ApplicationType +
                              @"/Application/View Application/" + typeMenuItem,
                              @"CDR/Building/Status Codes/Application/View Application/" + statusMenuItem + 
                              @"/Status/" + bldgApp.BuildingApplicationStatus.Code);

          if (!hasAccess)
          {
            if (strAP.Length > 0)
            {
              strAP += ", ";
            }
            strAP += bldgApp.ApplicationNumber;
          }
        }
        if (strAP.Length > 0)
        {
          isAccessible = false;
          OpenMessageBox("User has insufficent access to " + msg + " for Applications " + strAP);
        }
      }

      return isAccessible;
    }
    #endregion

    #region OpenSelectGridEntryMessageBox()
    /// <summary>
    /// Opens the message box with the no grid entry found message.
    /// </summary>
    private void OpenSelectGridEntryMessageBox()
    {
      string statusMessage = "";
      statusMessage = LoadLocalString("GridEntryMustBeSelected");
      OpenMessageBox(statusMessage);
    }
    #endregion
    #endregion SearchBldgApplicationsApplet event handlers
  }
  #endregion // class SearchBldgApplicationsApplet
}
