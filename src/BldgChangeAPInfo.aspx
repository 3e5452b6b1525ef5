<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgChangeAPInfo" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebApNumber" runat="server" Bind="BuildingApplication.ApplicationNumber" />
<wx:EditBox id="WorkTypeEditBox" runat="server" Bind="BuildingApplication.WorkType.Code" />
<wx:EditBox id="OccupancyTypeEditBox" runat="server" Bind="BuildingApplication.OccupancyType.Code" />
<wx:EditBox id="SquareFtEditBox" runat="server" Bind="BuildingApplication.BuildingArea" />
<wx:EditBox id="APNameEditBox" runat="server" Bind="BuildingApplication.ApplicationName" />
<wx:EditBox id="PriorityEditBox" runat="server" Bind="BuildingApplication.Priority.Code" />
<wx:EditBox id="NoOfPgEditBox" runat="server" Bind="BuildingApplication.NumberOfPages" />
<wx:EditBox id="ebExpires" runat="server" Bind="BuildingApplication.ExpireDateTime" />
<wx:EditBox id="ebTempCOODttm" runat="server" Bind="BuildingApplication.TempCOOIssuedDate" />
<wx:EditBox id="NoOfPlanEditBox" runat="server" Bind="BuildingApplication.NumberOfPlans" />
<wx:EditBox id="ProjectNoEditBox" runat="server" Bind="BuildingApplication.ProjectNumber" />
<wx:EditBox id="DeclaredValEditBox" runat="server" Bind="BuildingApplication.DeclaredValuation" />
<wx:HTMLComments id="HTMLDescOfWork" runat="server" Bind="BuildingApplication.DescriptionOfWork" />
