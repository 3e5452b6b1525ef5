<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgGenerateModelHomeBatchSummaryPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="ApplicationsGrid" runat="server" Bind="ModelHomeBatch.BuildingApplications">
	<wx:GridColumn id="BuildingApplicationKeyColumn" runat="server" Bind="BuildingApplicationKey" />
	<wx:GridColumn id="gcAppNumber" runat="server" Bind="ApplicationNumber" />
	<wx:GridColumn id="ModelHomeProjectColumn" runat="server" Bind="ModelHomeProject.ApplicationNumber" />
	<wx:GridColumn id="gcLocation" runat="server" Bind="Address.FullAddress" />
	<wx:GridColumn id="gcLocType" runat="server" Bind="Parcel.ParcelID" />
</wx:Grid>
