<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgSupervisorOverride" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebMilestoneFrom" runat="server" Bind="SupervisorApproval.MilestoneFrom.Code" />
<wx:EditBox id="ebMilestoneTo" runat="server" Bind="SupervisorApproval.MilestoneTo.Code" />
<wx:EditBox id="ebUserName" runat="server" Bind="SupervisorApproval.Supervisor.UserName" />
