<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgApplicationViewer" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:GroupBox id="GBInformation" runat="server" />
<wx:UserControlContainer id="uccHeader" runat="server" />
<wx:UserControlContainer id="uccTabPages" runat="server" />
<wx:Button id="btAction" runat="server" />
<wx:Button id="btnMapDrawer" runat="server" />
<wx:Button id="btnInformation" runat="server" />
<wx:Button id="btnCheckStatus" runat="server" />
<wx:Button id="btReports" runat="server" />
