<%@ Control Language="c#" Inherits="Welririx.CDR.Building.StartBldgSiteTab" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="grLinkSite" runat="server" Bind="BuildingApplication.AssociatedProperties" Filter="isLinkedLocation=True">
	<wx:GridColumn id="gcLinkKey" runat="server" Bind="AssociatedPropertyKey" />
	<wx:GridColumn id="gcLinkType" runat="server" Bind="Type" />
	<wx:GridColumn id="gcLinkAddress" runat="server" Bind="Address.AddressKey" />
	<wx:GridColumn id="gcLinkParcel" runat="server" Bind="Parcel.ParcelID" />
	<wx:GridColumn id="gcLinkProperty" runat="server" Bind="Property.PropertyID" />
</wx:Grid>
<wx:Grid id="grAssocProp" runat="server" Bind="BuildingApplication.AssociatedProperties" Filter="isLinkedLocation=False">
	<wx:GridColumn id="gcPropKey" runat="server" Bind="AssociatedPropertyKey" />
	<wx:GridColumn id="gcAssocType" runat="server" Bind="Type" />
	<wx:GridColumn id="gcAssocAddress" runat="server" Bind="Address.AddressKey" />
	<wx:GridColumn id="gcAssocParcel" runat="server" Bind="Parcel.ParcelID" />
	<wx:GridColumn id="gcAssocProperty" runat="server" Bind="Property.PropertyID" />
</wx:Grid>
