<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgPlanCopyEdit" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gPlanCopy" runat="server" Bind="PlanCopies">
	<wx:GridColumn id="gcCopyNumber" runat="server" Bind="CommonPlanCopy.CopyNumber" />
	<wx:GridColumn id="gcCopyId" runat="server" Bind="CommonPlanCopy.CopyId" />
	<wx:GridColumn id="gcVersion" runat="server" Bind="CommonPlanCopy.Version" />
	<wx:GridColumn id="gcType" runat="server" Bind="CommonPlanCopy.PlanCopyType" />
	<wx:GridColumn id="gcLocation" runat="server" Bind="CommonPlanCopy.CurrentLocation" />
	<wx:GridColumn id="gcLocationDate" runat="server" Bind="CommonPlanCopy.CurrentLocationDateTime" />
	<wx:GridColumn id="gcStatus" runat="server" Bind="CommonPlanCopy.CopyStatus" />
</wx:Grid>
<wx:EditBox id="ebCopyId" runat="server" Bind="PlanCopy.CopyId" />
<wx:EditBox id="ebVersion" runat="server" Bind="PlanCopy.Version" />
<wx:EditBox id="ebType" runat="server" Bind="PlanCopy.PlanCopyType.Code" />
<wx:EditBox id="ebLocation" runat="server" Bind="PlanCopy.CurrentLocation.Code" />
<wx:EditBox id="ebLocationDate" runat="server" Bind="PlanCopy.CurrentLocationDateTime" />
