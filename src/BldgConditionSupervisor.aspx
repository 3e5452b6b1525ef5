<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgConditionSupervisor" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebUserName" runat="server" Bind="SupervisorApproval.Supervisor.UserName" />
