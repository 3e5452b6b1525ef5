/*
 * Takes back a fee payment of a building application. InitView loads the application and the
 * payment by their keys into the component list and opens the modal page. OnReversePayment then
 * voids that payment through the application.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
  /// <summary>
  /// Reverse Payment: the application's last payment is taken back; the fee it paid is unpaid again.
  /// </summary>
  public class BldgFeeReverseApplet : ChildVisualApplet
  {
    private const string m_Building = "BuildingApplication";
    private const string m_Payment = "FeePayment";

    public Result InitView(int bldgKey, int paymentKey)
    {
      IBuildingApplication app = (IBuildingApplication)NewComponent("Welririx.CDR.Building.BuildingApplication");
      app.BuildingApplicationKey = bldgKey;
      Result result = app.LoadByKey();
      IFeePayment payment = (IFeePayment)NewComponent("Welririx.CDR.FeePayment");
      payment.PaymentKey = paymentKey;
      result += payment.LoadByKey();
      CompList.Add(app, m_Building);
      CompList.Add(payment, m_Payment);
      // The page opens even where a load failed; that failure travels in the returned result.
      return result + OpenModalWindow(PagePath + "/BldgFeeReverse.aspx", 500, 300, "Reverse Payment");
    }

    public Result OnReversePayment()
    {
      IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_Building);
      Result result = app.VoidPayment((IFeePayment)CompList.GetByID(m_Payment));
      // Where the modal was the applet's only page, the parent's callback gets true on success,
      // while OnCancel sends false; a failed void keeps the page open with its result.
      return result.IsSuccess ? CloseModalView(true, true) : result;
    }

    public Result OnCancel()
    {
      return CloseModalView(true, false);
    }
  }
}
