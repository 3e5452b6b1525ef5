<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgChangeSiteProperty" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="APTypeEditBox" runat="server" Bind="BuildingApplication.ApplicationType.ApplicationType" />
<wx:DropDownBox id="ddbSiteType" runat="server" />
<wx:UserControlContainer id="ctlInfo" runat="server" />
<wx:Grid id="grLinkSite" runat="server" Bind="BuildingApplication.AssociatedProperties" Filter="isLinkedLocation=True">
	<wx:GridColumn id="gcLinkKey" runat="server" Bind="AssociatedPropertyKey" />
	<wx:GridColumn id="gcLinkType" runat="server" Bind="Type" />
	<wx:GridColumn id="gcLinkAddress" runat="server" Bind="Address.AddressKey" />
	<wx:GridColumn id="gcLinkParcel" runat="server" Bind="Parcel.ParcelKey" />
	<wx:GridColumn id="gcLinkProperty" runat="server" Bind="Property.PropertyKey" />
</wx:Grid>
<wx:Grid id="grAssocProp" runat="server" Bind="BuildingApplication.AssociatedProperties" Filter="isLinkedLocation=False">
	<wx:GridColumn id="gcAssocKey" runat="server" Bind="AssociatedPropertyKey" />
	<wx:GridColumn id="gcAssocType" runat="server" Bind="Type" />
	<wx:GridColumn id="gcAssocAddress" runat="server" Bind="Address.AddressKey" />
	<wx:GridColumn id="gcAssocParcel" runat="server" Bind="Parcel.ParcelKey" />
	<wx:GridColumn id="gcAssocProperty" runat="server" Bind="Property.PropertyKey" />
</wx:Grid>
