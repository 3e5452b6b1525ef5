<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgBulkAddAddressParcel" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="grAddressProperties" runat="server" Bind="NewSiteProperties">
	<wx:GridColumn id="gcKey" runat="server" Bind="AssociatedPropertyKey" />
	<wx:GridColumn id="gcType" runat="server" Bind="Type" />
	<wx:GridColumn id="gcAddress" runat="server" Bind="Address.AddressKey" />
	<wx:GridColumn id="gcParcel" runat="server" Bind="Parcel.ParcelID" />
	<wx:GridColumn id="gcProperty" runat="server" Bind="Property.PropertyID" />
</wx:Grid>
