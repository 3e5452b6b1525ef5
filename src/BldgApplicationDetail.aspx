<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgApplicationDetail" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gDetails" runat="server" Bind="BuildingApplication.ApplicationDetails">
	<wx:GridColumn id="gcDetailKey" runat="server" Bind="ApplicationDetailKey" />
	<wx:GridColumn id="gcDetailType" runat="server" Bind="ApplicationDetailType.Description" />
	<wx:GridColumn id="gcDetailDescription" runat="server" Bind="Description" />
</wx:Grid>
<wx:EditBox id="ebDescription" runat="server" Bind="ApplicationDetail.Description" />
<wx:HTMLComments id="hcComments" runat="server" Bind="ApplicationDetail.Comments" />
