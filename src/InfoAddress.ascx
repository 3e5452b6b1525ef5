<%@ Control Language="c#" Inherits="Welririx.CDR.Building.InfoAddress" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.Property" Assembly="Welririx.Property" %>
<wx:AddressControl id="uccBldgApplicationAddress" runat="server" Bind="BuildingApplication.Address.AddressKey" />
