<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgGenerateModelHomeBatchPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="SubdivisionEditBox" runat="server" Bind="ModelHomeBatch.SubDivisionCode.Code" />
<wx:EditBox id="BuildingApplicationTypeEditBox" runat="server" Bind="ModelHomeBatch.ApplicationType.ApplicationType" />
<wx:Grid id="ApplicationsGrid" runat="server" Bind="ModelHomeBatch.BuildingApplications">
	<wx:GridColumn id="BuildingApplicationKeyColumn" runat="server" Bind="BuildingApplicationKey" />
	<wx:GridColumn id="ModelHomeProjectColumn" runat="server" Bind="ModelHomeProject.ApplicationNumber" />
	<wx:GridColumn id="AddressColumn" runat="server" Bind="Address.AddressKey" />
	<wx:GridColumn id="gcLocDescription" runat="server" Bind="Parcel.ParcelKey" />
</wx:Grid>
