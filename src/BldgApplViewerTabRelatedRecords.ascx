<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplViewerTabRelatedRecords" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:UserControlContainer id="uccRelatedApplications" runat="server" />
<wx:Grid id="grProjects" runat="server" Bind="BuildingApplication.AssociatedProjectApplications">
	<wx:GridColumn id="gcProjectLinkKey" runat="server" Bind="ProjectBuildingApplicationKey" />
	<wx:GridColumn id="gcProjectNumber" runat="server" Bind="ProjectApplication.ApplicationNumber" />
</wx:Grid>
