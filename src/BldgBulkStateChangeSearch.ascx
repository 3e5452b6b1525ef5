<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgBulkStateChangeSearch" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:SearchRange id="srAPNo" runat="server" Bind="BuildingApplication.ApplicationNumber" />
<wx:EditBox id="ebApplType" runat="server" Bind="BuildingApplication.ApplicationType.ApplicationType" />
<wx:EditBox id="ebWorkType" runat="server" Bind="BuildingApplication.WorkType.Code" />
<wx:EditBox id="ebOccupancyType" runat="server" Bind="BuildingApplication.OccupancyType.Code" />
<wx:Grid id="gdSearch" runat="server" Moniker="Welririx.CDR.Building.BuildingApplication" />
