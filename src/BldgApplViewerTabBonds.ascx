<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplViewerTabBonds" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="grBonds" runat="server" Bind="BuildingApplication.Application.BondApplications">
	<wx:GridColumn id="gcBondApplKey" runat="server" Bind="BondApplicationKey" />
	<wx:GridColumn id="gcBondNumber" runat="server" Bind="BondNumber" />
	<wx:GridColumn id="gcBondAmount" runat="server" Bind="Amount" />
</wx:Grid>
<wx:EditBox id="ebBondApplication" runat="server" />
