<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplViewerTabValuation" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="GDBldgValuation0" runat="server" Bind="BuildingApplication.Valuations">
	<wx:GridColumn id="gcValuationKey" runat="server" Bind="ValuationKey" />
	<wx:GridColumn id="gcValuationArea" runat="server" Bind="BuildingArea" />
	<wx:GridColumn id="gcValuationCalculated" runat="server" Bind="CalculatedValuation" />
</wx:Grid>
