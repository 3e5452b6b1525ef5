<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgViewDeposits" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gDepositAccts" runat="server" Bind="BuildingApplication.DepositAccounts" />
