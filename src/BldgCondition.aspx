<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgCondition" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebApNumber" runat="server" Bind="BuildingApplication.ApplicationNumber" />
<wx:EditBox id="ebConditionType" runat="server" Bind="Condition.ConditionType.Code" />
<wx:EditBox id="ebDescription" runat="server" Bind="Condition.Description" />
<wx:EditBox id="ebApproval" runat="server" Bind="Condition.ApprovalCode.Code" />
<wx:EditBox id="ebAssignedTo" runat="server" Bind="Condition.AssignedTo.EmployeeID" />
<wx:EditBox id="ebApprovedBy" runat="server" Bind="Condition.ApprovedBy.EmployeeID" />
<wx:HTMLComments id="HTMLComments" runat="server" Bind="Condition.Comments" />
