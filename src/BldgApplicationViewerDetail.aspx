<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgApplicationViewerDetail" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:TabPane id="tpViewerDetail" runat="server">
	<wx:TabPage id="tbDetail" runat="server" Title="Detail" />
	<wx:TabPage id="tbComment" runat="server" Title="Comments" />
</wx:TabPane>
