<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgFeeCreate" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebFeeDescription" runat="server" Bind="Fee.Description" />
<wx:EditBox id="ebFeeAmount" runat="server" Bind="Fee.Amount" />
