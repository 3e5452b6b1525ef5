<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplViewerTabAllFees" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gAllFees" runat="server" Bind="BuildingApplication.Application.Fees">
	<wx:GridColumn id="gcFeeKey" runat="server" Bind="FeeKey" />
	<wx:GridColumn id="gcFeeDescription" runat="server" Bind="Description" />
	<wx:GridColumn id="gcFeeAmount" runat="server" Bind="Amount" />
	<wx:GridColumn id="gcFeePaid" runat="server" Bind="Paid" />
</wx:Grid>
