<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgPermitBrowserInfo" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebAPNo" runat="server" Bind="BuildingApplication.ApplicationNumber" />
<wx:EditBox id="ebState" runat="server" Bind="BuildingApplication.BuildingApplicationStatus.Code" />
<wx:EditBox id="ebProcessStatus" runat="server" Bind="BuildingApplication.ProcessState.Code" />
<wx:HTMLComments id="hcComments" runat="server" Bind="BuildingApplication.ProcessState.Comments" />
<wx:EditBox id="ebExpireDttm" runat="server" Bind="BuildingApplication.ExpireDateTime" />
