<%@ Control Language="c#" Inherits="Welririx.CDR.Building.StartBldgDetailsTab" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gDetails" runat="server" Bind="BuildingApplication.ApplicationDetails">
	<wx:GridColumn id="gcDetailKey" runat="server" Bind="ApplicationDetailKey" />
	<wx:GridColumn id="gcDetailType" runat="server" Bind="ApplicationDetailType.ApplicationDetailTypeKey" />
	<wx:GridColumn id="gcDescription" runat="server" Bind="Description" />
</wx:Grid>
