<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgFeeReverse" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebPaymentKey" runat="server" Bind="FeePayment.PaymentKey" />
<wx:EditBox id="ebPaymentAmount" runat="server" Bind="FeePayment.Amount" />
