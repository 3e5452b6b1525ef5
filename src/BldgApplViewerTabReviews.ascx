<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplViewerTabReviews" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gReviews" runat="server" Bind="BuildingApplication.Reviews">
	<wx:GridColumn id="gcReviewKey" runat="server" Bind="ReviewKey" />
	<wx:GridColumn id="gcReviewDescription" runat="server" Bind="Description" />
	<wx:GridColumn id="gcReviewStatus" runat="server" Bind="Status" />
</wx:Grid>
