<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplViewerTabConditions" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gConditions" runat="server" Bind="BuildingApplication.Conditions">
	<wx:GridColumn id="gcConditionKey" runat="server" Bind="ConditionKey" />
	<wx:GridColumn id="gcCondType" runat="server" Bind="ConditionType.Code" />
	<wx:GridColumn id="gcCondDescription" runat="server" Bind="Description" />
	<wx:GridColumn id="gcCondApproved" runat="server" Bind="IsApproved" />
	<wx:GridColumn id="gcCondApproval" runat="server" Bind="ApprovalCode.Code" />
	<wx:GridColumn id="gcCondApprovedDate" runat="server" Bind="ApprovedDateTime" />
	<wx:GridColumn id="gcCondApprovedBy" runat="server" Bind="ApprovedBy.EmployeeID" />
	<wx:GridColumn id="gcCondAppliedBy" runat="server" Bind="AppliedBy.EmployeeID" />
	<wx:GridColumn id="gcCondAppliedDate" runat="server" Bind="AppliedDateTime" />
	<wx:GridColumn id="gcCondAssignedTo" runat="server" Bind="AssignedTo.EmployeeID" />
	<wx:GridColumn id="gcCondTypeKey" runat="server" Bind="ConditionType.ConditionTypeKey" />
	<wx:GridColumn id="gcCondSupervisor" runat="server" Bind="IsSupervisorRequired" />
	<wx:GridColumn id="gcCondComments" runat="server" Bind="Comments" />
</wx:Grid>
<wx:Grid id="gPlanConds" runat="server" Bind="BuildingApplication.PlanningConditions">
	<wx:GridColumn id="gcKey" runat="server" Bind="PlanningConditionKey" />
	<wx:GridColumn id="gcPlanCondCode" runat="server" Bind="Code" />
	<wx:GridColumn id="gcPlanCondDescription" runat="server" Bind="Description" />
	<wx:GridColumn id="gcPlanCondStatus" runat="server" Bind="Status.Code" />
</wx:Grid>
