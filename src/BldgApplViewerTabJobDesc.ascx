<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplViewerTabJobDesc" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebApplicationName" runat="server" Bind="BuildingApplication.ApplicationName" />
<wx:EditBox id="ebWorkType" runat="server" Bind="BuildingApplication.WorkType.Code" />
<wx:EditBox id="ebWorkTypeDesc" runat="server" Bind="BuildingApplication.WorkType.Description" />
<wx:EditBox id="ebOccupancyType" runat="server" Bind="BuildingApplication.OccupancyType.Code" />
<wx:EditBox id="ebOccupancyTypeDesc" runat="server" Bind="BuildingApplication.OccupancyType.Description" />
<wx:EditBox id="ebPriority" runat="server" Bind="BuildingApplication.Priority.Code" />
<wx:EditBox id="ebPriorityDesc" runat="server" />
<wx:EditBox id="ebBuildingArea" runat="server" Bind="BuildingApplication.BuildingArea" />
<wx:EditBox id="ebNoOfPlans" runat="server" />
<wx:EditBox id="ebNoOfPages" runat="server" Bind="BuildingApplication.NumberOfPages" />
<wx:EditBox id="ebDeclaredValuation" runat="server" Bind="BuildingApplication.DeclaredValuation" />
<wx:EditBox id="ebCalculatedValuation" runat="server" Bind="BuildingApplication.CalculatedValuation" />
<wx:Label id="lblComments" runat="server" />
<wx:HTMLComments id="ebComments" runat="server" Bind="BuildingApplication.DescriptionOfWork" />
<wx:Grid id="grParents" runat="server" Bind="BuildingApplication.ParentRelationships">
	<wx:GridColumn id="gcParentKey" runat="server" Bind="ParentChildRelationshipKey" />
	<wx:GridColumn id="gcParentNumber" runat="server" Bind="ParentApplication.ApplicationNumber" />
	<wx:GridColumn id="gcParentComments" runat="server" Bind="Comments" />
</wx:Grid>
<wx:Grid id="grChildren" runat="server" Bind="BuildingApplication.ChildrenRelationships">
	<wx:GridColumn id="gcChildKey" runat="server" Bind="ParentChildRelationshipKey" />
	<wx:GridColumn id="gcChildNumber" runat="server" Bind="ChildApplication.ApplicationNumber" />
	<wx:GridColumn id="gcChildComments" runat="server" Bind="Comments" />
</wx:Grid>
