<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgBatchLotBlockSwapPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gLotBlock" runat="server" Bind="TempApplication.ModelHomeBatch.Locations">
	<wx:GridColumn id="gcGridKey" runat="server" Bind="GridKey" />
	<wx:GridColumn id="gcPropType" runat="server" Bind="Type" />
	<wx:GridColumn id="gcDescription" runat="server" Bind="Description" />
</wx:Grid>
