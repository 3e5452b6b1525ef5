<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgConditionMultiApproval" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebConditionType" runat="server" Bind="Condition.ConditionType.Code" />
<wx:EditBox id="ebApproval" runat="server" Bind="Condition.ApprovalCode.Code" />
<wx:EditBox id="ebAssignedTo" runat="server" Bind="Condition.AssignedTo.EmployeeID" />
<wx:HTMLComments id="HTMLComments2" runat="server" Bind="Condition.Comments" />
<wx:EditBox id="ebApprovedBy" runat="server" Bind="Condition.ApprovedBy.EmployeeID" />
<wx:Grid id="gConditions" runat="server" Bind="Conditions">
	<wx:GridColumn id="gcConditionKey" runat="server" Bind="ConditionKey" />
	<wx:GridColumn id="gcConditionType" runat="server" Bind="ConditionType" />
	<wx:GridColumn id="gcDescription" runat="server" Bind="Description" />
	<wx:GridColumn id="gcApproval" runat="server" Bind="ApprovalCode" />
</wx:Grid>
