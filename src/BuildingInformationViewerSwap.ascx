<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BuildingInformationViewerSwap" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:UserControlContainer id="uccHeader" runat="server" />
<wx:UserControlContainer id="uccTabPages" runat="server" />
