<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgGroupPlanCopyConditions" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gPlanConds" runat="server" Bind="PlanningConditions">
	<wx:GridColumn id="gcKey" runat="server" Bind="PlanningConditionKey" />
	<wx:GridColumn id="gcCode" runat="server" Bind="Code" />
	<wx:GridColumn id="gcDescription" runat="server" Bind="Description" />
</wx:Grid>
