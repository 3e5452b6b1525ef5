<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgPlanCopyAdd" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebCopyId" runat="server" Bind="PlanCopy.CopyId" />
<wx:EditBox id="ebVersion" runat="server" Bind="PlanCopy.Version" />
<wx:EditBox id="ebType" runat="server" Bind="PlanCopy.PlanCopyType.Code" />
<wx:EditBox id="ebLocation" runat="server" Bind="PlanCopy.CurrentLocation.Code" />
<wx:EditBox id="ebNumCopies" runat="server" DataType="Number" />
