<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplViewerTabInspections" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gInspections" runat="server" Bind="BuildingApplication.Inspections">
	<wx:GridColumn id="gcInspectionKey" runat="server" Bind="InspectionKey" />
	<wx:GridColumn id="gcInspectionDescription" runat="server" Bind="Description" />
	<wx:GridColumn id="gcInspectionStatus" runat="server" Bind="Status" />
</wx:Grid>
