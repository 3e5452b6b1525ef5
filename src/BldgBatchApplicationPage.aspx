<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgBatchApplicationPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ModelProjectApplicationEditBox" runat="server" Bind="BuildingApplication.ModelHomeProject.ApplicationNumber" />
<wx:EditBox id="ProjectApplicationEditBox" runat="server" Bind="AssociatedProjectApplication.ApplicationNumber" />
<wx:Grid id="BaseModelsGrid" runat="server" Bind="BaseModelsCollection">
	<wx:GridColumn id="gcModelKey" runat="server" Bind="ProjectModelKey" />
	<wx:GridColumn id="modelNumberColumn" runat="server" Bind="ModelNumber" />
	<wx:GridColumn id="modelTitleColumn" runat="server" Bind="ModelTitle" />
	<wx:GridColumn id="CommentsColumn" runat="server" Bind="Comments" />
</wx:Grid>
<wx:Grid id="ModelOptionsGrid" runat="server" Bind="ModelOptionsCollection">
	<wx:GridColumn id="optionModelKeyColumn" runat="server" Bind="ProjectModelKey" />
	<wx:GridColumn id="optionModelTitleColumn" runat="server" Bind="ModelTitle" />
	<wx:GridColumn id="optionCommentsColumn" runat="server" Bind="Comments" />
</wx:Grid>
<wx:Grid id="LocationsGrid" runat="server" Bind="BuildingApplication.ModelHomeBatch.Locations">
	<wx:GridColumn id="gcGridKey" runat="server" Bind="GridKey" />
	<wx:GridColumn id="AddressKey" runat="server" Bind="Key" />
	<wx:GridColumn id="Address" runat="server" Bind="Description" />
</wx:Grid>
