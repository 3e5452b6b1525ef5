<%@ Page Language="c#" Inherits="Welririx.CDR.Building.StartBuildingApplication" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="APTypeEditBox" runat="server" Bind="BuildingApplication.ApplicationType.ApplicationType" />
<wx:EditBox id="ebProjNumber" runat="server" />
<wx:EditBox id="ebPlanNumber" runat="server" />
<wx:TabPane id="tpApplInfo" runat="server">
	<wx:TabPage id="tpgApplSites" runat="server" Title="Sites" />
	<wx:TabPage id="tpgApplApplicants" runat="server" Title="Applicants" />
	<wx:TabPage id="tpgApplJobDescription" runat="server" Title="Job Description" />
	<wx:TabPage id="tpgApplModels" runat="server" Title="Model Homes" />
	<wx:TabPage id="tpgApplDetails" runat="server" Title="Details" />
</wx:TabPane>
