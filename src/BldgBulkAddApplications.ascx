<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgBulkAddApplications" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gdApplication" runat="server" Bind="LinkedApplications">
	<wx:GridColumn id="gcApProdKey" runat="server" Bind="Application2.ProductKey" />
	<wx:GridColumn id="gcApNumber" runat="server" Bind="Application2.ApplicationNumber" />
	<wx:GridColumn id="gcFamilyEnum" runat="server" Bind="Application2.CDRProductFamily" />
</wx:Grid>
