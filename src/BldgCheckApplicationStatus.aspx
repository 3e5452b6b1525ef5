<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgCheckApplicationStatus" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebAPNo" runat="server" Bind="BuildingApplication.ApplicationNumber" />
<wx:EditBox id="ebApplicationType" runat="server" Bind="BuildingApplication.ApplicationType.ApplicationType" />
<wx:EditBox id="ebApplTypeDesc" runat="server" Bind="BuildingApplication.ApplicationType.Description" />
<wx:EditBox id="ebStatus" runat="server" Bind="BuildingApplication.BuildingApplicationStatus.Code" />
<wx:EditBox id="ebProcessState" runat="server" Bind="BuildingApplication.ProcessState.Code" />
<wx:HTMLComments id="hcComments" runat="server" Bind="BuildingApplication.ProcessState.Comments" />
<wx:UserControlContainer id="uccStatusGrids" runat="server" />
