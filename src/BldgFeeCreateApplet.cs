/*
 * Adds a fee to a building application. InitView loads the application, puts it in the component
 * list with a new fee, then opens the modal page. OnSaveFee checks the fee's description and the
 * typed amount, links the fee to the application and saves it unpaid.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
  /// <summary>
  /// Add Fee: a fee charged to the application, with its description and amount; closes with "Save", or "Close"
  /// where nothing was added.
  /// </summary>
  public class BldgFeeCreateApplet : ChildVisualApplet
  {
    private const string m_Building = "BuildingApplication";
    private const string m_Fee = "Fee";

    public Result InitView(int bldgKey)
    {
      IBuildingApplication app = (IBuildingApplication)NewComponent("Welririx.CDR.Building.BuildingApplication");
      app.BuildingApplicationKey = bldgKey;
      Result result = app.LoadByKey();
      CompList.Add(app, m_Building);
      CompList.Add(NewComponent("Welririx.CDR.Fee"), m_Fee);
      return result + OpenModalWindow(PagePath + "/BldgFeeCreate.aspx", 500, 300, "Add Fee");
    }

    public Result OnSaveFee()
    {
      IFee fee = (IFee)CompList.GetByID(m_Fee);
      if (fee.Description == null || fee.Description.Length == 0)
      {
        return SetValidationMessage(GetDecoratedName("ebFeeDescription"), "Enter the fee's description");
      }
      decimal amount;
      // The amount is read as text with the invariant culture and the Number style, so "1,250.50"
      // parses as 1250.50 while "1.250,50" is rejected.
      if (!decimal.TryParse(Converter.CastToString(GetControlValue(GetDecoratedName("ebFeeAmount"))), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out amount))
      {
        return SetValidationMessage(GetDecoratedName("ebFeeAmount"), "Enter the fee's amount");
      }
      // The fee takes the key of the application's Application, not the building application key.
      fee.Application = ((IBuildingApplication)CompList.GetByID(m_Building)).Application.ApplicationKey;
      fee.Paid = "N";
      Result result = fee.Update();
      return result.IsSuccess ? CloseModalView(true, "Save") : result;
    }

    public Result OnCancel()
    {
      return CloseModalView(true, "Close");
    }
  }
}
