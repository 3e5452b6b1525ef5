<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplicationsPopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebAPNo" runat="server" Bind="BuildingApplication.ApplicationNumber" />
<wx:EditBox id="ebApplType" runat="server" Bind="BuildingApplication.ApplicationType.ApplicationType" />
<wx:EditBox id="ebApplStatus" runat="server" Bind="BuildingApplication.BuildingApplicationStatus.Code" />
<wx:DropDownBox id="ddbLocationType" runat="server" Value="Y" />
<wx:Grid id="gdSearch" runat="server" Moniker="Welririx.CDR.Building.BuildingApplication" />
