<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgRemoveFromGroup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gApplicationGroups" runat="server" Bind="BuildingApplication.ApplicationGroupLinks">
	<wx:GridColumn id="gcGroupKey" runat="server" Bind="ApplicationGroup.ApplicationGroupKey" />
	<wx:GridColumn id="gcGroupName" runat="server" Bind="ApplicationGroup.ApplicationGroupName" />
</wx:Grid>
