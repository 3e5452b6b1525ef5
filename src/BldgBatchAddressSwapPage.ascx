<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgBatchAddressSwapPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.Property" Assembly="Welririx.Property" %>
<wx:AddressControl id="ucAddress" runat="server" Bind="TempApplication.Address.AddressKey" />
