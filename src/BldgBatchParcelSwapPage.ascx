<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgBatchParcelSwapPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebParcelID" runat="server" />
<wx:Grid id="gParcelList" runat="server" Bind="Parcels">
	<wx:GridColumn id="gcParcelKey" runat="server" Bind="ParcelKey" />
	<wx:GridColumn id="gcParcelID" runat="server" Bind="ParcelID" />
	<wx:GridColumn id="gcParcelName" runat="server" Bind="ParcelName" />
</wx:Grid>
