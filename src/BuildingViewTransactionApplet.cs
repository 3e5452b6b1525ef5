/*
 * Opens a modal transactions window for one building application. SetDefaultValues registers a
 * BuildingApplication component, and InitView loads it by key and opens the page chosen by
 * PageUrl. When the user has the CDR Billing server license, PageUrl picks the billing page and
 * InitialLoad fills the gFeeTransactions grid with billing fee transactions. Without that license,
 * the plain page is used and no grid data is loaded.
 */
using System;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.Building
{

  public class BuildingViewTransactionApplet : ChildVisualApplet
  {
    #region "Constants"

    /// <summary>
    /// SetDefaultValues stores the component under this ID, and InitView and LoadTransactionsGrid
    /// look it up with the same ID.
    /// </summary>
    private const string m_Building = "BuildingApplication";

    #endregion

    #region "Public overridable"

    public Result InitView(object objKey)
    {
      Result result = Result.Success;

      // Convert.ToInt32 turns a null key into 0 and parses a numeric string such as "42".
      int nAppKey = System.Convert.ToInt32(objKey);
      IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_Building);

      bldgApp.BuildingApplicationKey = nAppKey;
      result = bldgApp.LoadByKey();
      if (result.IsSuccess)
      {
        result = this.OpenModalWindow(this.PageUrl, 750, 536, "Transactions");
      }
      return result;
    }

    #endregion

    #region "Private overridable"

    protected override Result SetDefaultValues()
    {
      Result result = Result.Success;

      result = base.SetDefaultValues();
      IBuildingApplication _bldg = (IBuildingApplication)ServerApplication.NewComponent("Welririx.CDR.Building.BuildingApplication", null, this.CurrentUser);
      if (_bldg != null)
        CompList.Add(_bldg, m_Building);

      return result;
    }

    protected override Result InitialLoad()
    {
      Result result = Result.Success;

      result += base.InitialLoad();

      // The license test matches PageUrl, so grid rows are loaded only for the billing page.
      if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
        result += LoadTransactionsGrid();

      return result;
    }

    #endregion

    #region "Private"

    private Result LoadTransactionsGrid()
    {
      Result result = Result.Success;

      IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_Building);

      if (bldgApp != null)
      {
        System.Data.DataTable dt = new System.Data.DataTable();
        // The DataTable is passed by ref and may come back replaced. That is why dt is checked for
        // null before each AddData call.
        result += bldgApp.Application.LoadFeeTransactionsBilling(ref dt);

        // If the grid control exists in this request, the rows go straight into it. Otherwise they
        // are added to the GridState kept as the grid's control value.
        Grid grid = (Grid)this.FindControl("gFeeTransactions");
        
        if (grid != null)
        {
          if (dt != null)
            result += grid.AddData(dt);
        }
        else
        {
          GridState gs = (GridState)this.GetControlValue("gFeeTransactions");
          if (gs != null && dt != null)
            result += gs.AddData(dt);
        }
      }
      return result;
    }
    #endregion

    #region "Private properties"

    protected override string PageUrl
    {
      get { 
          // The same license check as InitialLoad picks the page. Without CDR Billing the user
          // gets BuildingViewTransaction.aspx, and with it BuildingViewTransactionBilling.aspx.
          if (!CurrentUser.HasPurchasedServerLicense("CDR Billing"))
            return this.PagePath + "/BuildingViewTransaction.aspx";
          else
            return this.PagePath + "/BuildingViewTransactionBilling.aspx";
      }
    }

    #endregion

    #region "Constructors"

    public BuildingViewTransactionApplet()
    {
    }

    #endregion

    #region "Private properties"

    protected string SessionPopupSource
    {
        get
        {
            // Builds a per-instance key. For example, an InstanceId of abc gives "abc_SOURCE".
            return this.VContext.InstanceId + "_SOURCE";
        }
    }

    #endregion
  }
}
