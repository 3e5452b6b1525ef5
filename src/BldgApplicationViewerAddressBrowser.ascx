<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplicationViewerAddressBrowser" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebAddress" runat="server" Bind="BuildingApplication.Address.FullAddress" />
<wx:EditBox id="ebLocation" runat="server" Bind="BuildingApplication.Location" />
