<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgConditionGrid" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gConditions" runat="server" Bind="BuildingApplication.Conditions">
	<wx:GridColumn id="gcConditionKey" runat="server" Bind="ConditionKey" />
	<wx:GridColumn id="gcConditionType" runat="server" Bind="ConditionType" />
	<wx:GridColumn id="gcDescription" runat="server" Bind="Description" />
	<wx:GridColumn id="gcApproval" runat="server" Bind="ApprovalCode" />
	<wx:GridColumn id="gcIsApproved" runat="server" Bind="IsApproved" />
	<wx:GridColumn id="gcApprovedBy" runat="server" Bind="ApprovedBy.EmployeeID" />
	<wx:GridColumn id="gcComments" runat="server" Bind="Comments" />
</wx:Grid>
