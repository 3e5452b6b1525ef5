<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgApplicationDetailsPopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gDetailTypes" runat="server" Bind="ApplicationDetailTypes">
	<wx:GridColumn id="gcDetailTypeKey" runat="server" Bind="ApplicationDetailTypeKey" />
	<wx:GridColumn id="gcDetailTypeDescription" runat="server" Bind="Description" />
</wx:Grid>
