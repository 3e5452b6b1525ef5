<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplicationViewerParcelBrowser" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebParcel" runat="server" Bind="BuildingApplication.Parcel.ParcelID" />
<wx:EditBox id="ebAddress" runat="server" Bind="BuildingApplication.Address.FullAddress" />
<wx:EditBox id="ebLocation" runat="server" Bind="BuildingApplication.Location" />
