<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgPlanCopyOutsourceCheckOut" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gPlanCopy" runat="server" Bind="PlanCopies">
	<wx:GridColumn id="gcPlanCopyKey" runat="server" Bind="PlanCopyKey" />
	<wx:GridColumn id="gcPlanCopyId" runat="server" Bind="CopyId" />
	<wx:GridColumn id="gcVersion" runat="server" Bind="Version" />
	<wx:GridColumn id="gcCopyNumber" runat="server" Bind="CopyNumber" />
	<wx:GridColumn id="gcType" runat="server" Bind="PlanCopyType" />
	<wx:GridColumn id="gcCopyStatus" runat="server" Bind="CopyStatus" />
	<wx:GridColumn id="gcCurrentLocation" runat="server" Bind="CurrentLocation" />
	<wx:GridColumn id="gcCopyStatusDate" runat="server" Bind="CopyStatusDateTime" />
</wx:Grid>
