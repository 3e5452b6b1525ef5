<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplicationViewerTabPages" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:TabPane id="tpApplInfo" runat="server" />
