<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgFilterCodePopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebCode" runat="server" Bind="FilterCode.Code" />
<wx:Grid id="gdSearch" runat="server" Moniker="Welririx.CDR.FilterCode" />
