/*
 * Declares the server controls of a fee billing tab so ASP.NET can attach them to the controls in
 * the markup. These are a balances group box with six edit boxes, text template and label pairs
 * for the fee, deposit and last-payment actions, a swap container, and three grids with their
 * columns. Nothing is loaded or bound here, and Page_Load is empty. OnInit runs
 * InitializeComponent, which subscribes Page_Load to Load, and then runs the base initialization.
 */
namespace Welririx.CDR.Building
{
  using System;
  using Welririx.Core;
  using Welririx.Core.AccessControl;
  using Welririx.Core.Business;
  using Welririx.UI.Web;
  using Welririx.UI.Web.Controls;

  /// <summary>
  ///	Code behind for the BldgApplViewerTabFeeTransactionsBilling control
  /// </summary>
  public class BldgApplViewerTabFeeTransactionsBilling : System.Web.UI.UserControl
  {
    /// <summary>
    /// ASP.NET fills each protected field from the markup control whose id equals the field name,
    /// so renaming one side without the other leaves the field null at run time.
    /// </summary>
    protected Welririx.UI.Web.Controls.GroupBox		gbFeeBalances;
    /// <summary>
    /// These six edit boxes hold the fee and deposit totals shown inside gbFeeBalances; nothing in
    /// this class assigns their values.
    /// </summary>
    protected Welririx.UI.Web.Controls.EditBox		ebUnpaidFees;
    protected Welririx.UI.Web.Controls.EditBox		ebPaidFees;
    protected Welririx.UI.Web.Controls.EditBox		ebOverPayments;
    protected Welririx.UI.Web.Controls.EditBox		ebPaidDeposits;
    protected Welririx.UI.Web.Controls.EditBox		ebDepositBalance;
    protected Welririx.UI.Web.Controls.EditBox		ebTotalPaidAtCost;

    /// <summary>
    /// Each action link is a text template paired with the label declared right after it, so keep
    /// both fields when adding or removing an action.
    /// </summary>
    protected Welririx.UI.Web.Controls.TextTemplate	ttActFeesPayFeesLink;
    protected Welririx.UI.Web.Controls.Label			labelActFeesPayFeesLink;

    protected Welririx.UI.Web.Controls.TextTemplate	ttActFeesCreateFeeLink;
    protected Welririx.UI.Web.Controls.Label			labelActFeesCreateFeeLink;
    protected Welririx.UI.Web.Controls.TextTemplate	ttActFeesRefundFeeLink;
    protected Welririx.UI.Web.Controls.Label			labelActFeesRefundFeeLink;
    protected Welririx.UI.Web.Controls.TextTemplate	ttActFeesRefundOverpaymentLink;
    protected Welririx.UI.Web.Controls.Label			labelActFeesRefundOverpaymentLink;
    protected Welririx.UI.Web.Controls.TextTemplate	ttActFeesTransferOverpaymentLink;
    protected Welririx.UI.Web.Controls.Label			labelActFeesTransferOverpaymentLink;
    protected Welririx.UI.Web.Controls.TextTemplate	ttActFeesRefundDepositsLink;
    protected Welririx.UI.Web.Controls.Label			labelActFeesRefundDepositsLink;
    protected Welririx.UI.Web.Controls.TextTemplate	ttReviewAllDeposits;
    protected Welririx.UI.Web.Controls.Label			labelActFeesViewAllDepositsLink;
    protected Welririx.UI.Web.Controls.TextTemplate	ttClearDeposits;
    protected Welririx.UI.Web.Controls.Label			labelActFeesClearDepositsLink;
    /// <summary>
    /// This group area holds the most recent payment: its text, its reverse and void links, and its
    /// status, each again a template and label pair.
    /// </summary>
    protected Welririx.UI.Web.Controls.GroupArea		GBFeePayments;
    protected Welririx.UI.Web.Controls.TextTemplate	ttLastPaymentTxt;
    protected Welririx.UI.Web.Controls.Label			labelLastPaymentTxt;
    protected Welririx.UI.Web.Controls.TextTemplate	ttReverseLastPaymentLink;
    protected Welririx.UI.Web.Controls.Label			labelReverseLastPaymentLink;
    protected Welririx.UI.Web.Controls.TextTemplate	ttVoidLastPaymentLink;
    protected Welririx.UI.Web.Controls.Label			labelVoidLastPaymentLink;
    protected Welririx.UI.Web.Controls.TextTemplate	ttLastPaymentStatus;
    protected Welririx.UI.Web.Controls.Label			labelLastPaymentStatusTxt;
    /// <summary>
    /// Nothing in this class sets which user control this container holds.
    /// </summary>
    protected Welririx.UI.Web.Controls.UserControlContainer	uccActFeePaymentSwap;

    /// <summary>
    /// The fee grid has nine columns, running from status and description through amount, applier,
    /// applied date and budget number to the fee key.
    /// </summary>
    protected Welririx.UI.Web.Controls.Grid			gFees;
    protected Welririx.UI.Web.Controls.GridColumn		gcFeeStatus;
    protected Welririx.UI.Web.Controls.GridColumn		gcFeeDesc;
    protected Welririx.UI.Web.Controls.GridColumn		gcValue;
    protected Welririx.UI.Web.Controls.GridColumn		gcQty;
    protected Welririx.UI.Web.Controls.GridColumn		gcAmount;
    protected Welririx.UI.Web.Controls.GridColumn		gcFeeAppliedBy;
    protected Welririx.UI.Web.Controls.GridColumn		gcAppliedDate;
    protected Welririx.UI.Web.Controls.GridColumn		gcBudgetNumber;
    protected Welririx.UI.Web.Controls.GridColumn		gcFeeKey;

    /// <summary>
    /// The transaction grid has eleven columns, including the payment key, refund transaction,
    /// budget number, reason, employee id and authorization.
    /// </summary>
    protected Welririx.UI.Web.Controls.Grid 			gFeeTransactions;
    protected Welririx.UI.Web.Controls.GridColumn		gcTranNo;
    protected Welririx.UI.Web.Controls.GridColumn		gcTranDateTime;
    protected Welririx.UI.Web.Controls.GridColumn		gcFeeDescription;
    protected Welririx.UI.Web.Controls.GridColumn		gcTranType;
    protected Welririx.UI.Web.Controls.GridColumn		gcTranAmt;
    protected Welririx.UI.Web.Controls.GridColumn		gcPaymentKey;
    protected Welririx.UI.Web.Controls.GridColumn		gcRefundTran;
    protected Welririx.UI.Web.Controls.GridColumn		gcBudgetNo;
    protected Welririx.UI.Web.Controls.GridColumn		gcReason;
    protected Welririx.UI.Web.Controls.GridColumn		gcEmpID;
    protected Welririx.UI.Web.Controls.GridColumn		gcAuth;

    /// <summary>
    /// Each payment row shows the payment key, method, status, amount, confirmed amount and
    /// comments.
    /// </summary>
    protected Welririx.UI.Web.Controls.Grid			gFeePayments;
    protected Welririx.UI.Web.Controls.GridColumn		gcFeePaymentKey;
    protected Welririx.UI.Web.Controls.GridColumn		gcPaymentMethod;
    protected Welririx.UI.Web.Controls.GridColumn		gcPaymentStatus;
    protected Welririx.UI.Web.Controls.GridColumn		gcPaymentAmount;
    protected Welririx.UI.Web.Controls.GridColumn		gcPaymentAmountConfirmed;
    protected Welririx.UI.Web.Controls.GridColumn		gcPaymentComments;

    /// <summary>
    /// Page level load method.
    /// </summary>
    private void Page_Load(object sender, System.EventArgs e)
    {
    }
    
      
    /// <summary>
    /// Overridden method to capture the init event for the page.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    protected override void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is required by the ASP.NET Web Form Designer.
      //
      InitializeComponent();
      // Base initialization follows InitializeComponent, so the Load handler is in place before
      // the base class raises Init; Page_Load itself runs later, when Load fires.
      base.OnInit(e);
    }
    
    /// <summary>
    ///		Required method for Designer support - do not modify
    ///		the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.Load += new System.EventHandler(this.Page_Load);
    }
  }
}
