/*
 * InitView gathers the unpaid fees into a collection of their own, which OnPayFees later walks
 * against the grid's selection.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
  /// <summary>
  /// Pay Fees: the unpaid fees of an application; paying records the payment of those selected (all where none is).
  /// </summary>
  public class BldgFeePayApplet : ChildVisualApplet
  {
    private const string m_Building = "BuildingApplication";
    private const string m_Fees = "UnpaidFees";

    protected override string PageUrl
    {
      get { return PagePath + "/BldgFeePay.aspx"; }
    }

    public Result InitView(int bldgKey)
    {
      Result result = Result.Success;
      IBuildingApplication app = (IBuildingApplication)NewComponent("Welririx.CDR.Building.BuildingApplication");
      app.BuildingApplicationKey = bldgKey;
      result = app.LoadByKey();
      // If the application fails to load or is not found, no window opens and that result is
      // returned as is.
      if (result.IsSuccess && !result.IsNoDataFound)
      {
        IComponentCollection unpaid = (IComponentCollection)NewComponent("Welririx.CDR.FeeCollection");
        foreach (IFee fee in app.Application.Fees)
        {
          // Any Paid value but "Y", null included, counts as unpaid.
          if (fee.Paid != "Y")
          {
            unpaid.Add(fee);
          }
        }
        CompList.Add(app, m_Building);
        CompList.Add(unpaid, m_Fees);
        result = OpenModalWindow(PageUrl, 600, 400, "Pay Fees");
      }
      return result;
    }

    public Result OnPayFees()
    {
      Result result = Result.Success;
      IComponentCollection unpaid = (IComponentCollection)CompList.GetByID(m_Fees);
      GridState grid = (GridState)GetControlValueContaining("gFees");
      foreach (IFee fee in unpaid)
      {
        // With no rows selected, every unpaid fee is paid. Otherwise a fee is paid when a row key
        // equals its key as an int, so rows 12 and 15 against fees 12, 14 and 15 pay 12 and 15.
        bool selected = grid.SelectedRows.Count == 0;
        foreach (GridState.GridRow row in grid.SelectedRows)
        {
          selected = selected || Converter.CastToInt(row.Key) == Converter.CastToInt(fee.PrimaryKey);
        }
        if (selected)
        {
          fee.Paid = "Y";
          result += fee.Update();
        }
      }
      // Results add up over all updates, so one failed update keeps the window open.
      if (result.IsSuccess)
      {
        result += CloseModalView(true);
      }
      return result;
    }
  }
}
