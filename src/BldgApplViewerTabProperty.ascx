<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplViewerTabProperty" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="grAssocProp" runat="server" Bind="BuildingApplication.AssociatedProperties" Filter="isLinkedLocation=False">
	<wx:GridColumn id="gcAssocKey" runat="server" Bind="AssociatedPropertyKey" />
	<wx:GridColumn id="gcAssocType" runat="server" Bind="Type" />
	<wx:GridColumn id="gcAssocAddress" runat="server" Bind="Address.FullAddress" />
	<wx:GridColumn id="gcAssocParcel" runat="server" Bind="Parcel.ParcelID" />
	<wx:GridColumn id="gcAssocProperty" runat="server" Bind="Property.PropertyID" />
</wx:Grid>
<wx:Grid id="grLinkSite" runat="server" Bind="BuildingApplication.AssociatedProperties" Filter="isLinkedLocation=True">
	<wx:GridColumn id="gcLinkKey" runat="server" Bind="AssociatedPropertyKey" />
	<wx:GridColumn id="gcLinkType" runat="server" Bind="Type" />
	<wx:GridColumn id="gcLinkAddress" runat="server" Bind="Address.FullAddress" />
	<wx:GridColumn id="gcLinkParcel" runat="server" Bind="Parcel.ParcelID" />
	<wx:GridColumn id="gcLinkProperty" runat="server" Bind="Property.PropertyID" />
</wx:Grid>
