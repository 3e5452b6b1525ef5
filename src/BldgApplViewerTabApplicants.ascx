<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplViewerTabApplicants" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gApplicants" runat="server" Bind="BuildingApplication.Applicants">
	<wx:GridColumn id="gcApplicantKey" runat="server" Bind="ApplicantKey" />
	<wx:GridColumn id="gcApplicantType" runat="server" Bind="ApplicantType" />
	<wx:GridColumn id="gcApplicantLastName" runat="server" Bind="Contact.LastName" />
	<wx:GridColumn id="gcApplicantFirstName" runat="server" Bind="Contact.FirstName" />
	<wx:GridColumn id="gcPrimaryApplicant" runat="server" Bind="IsPrimaryApplicant" />
	<wx:GridColumn id="gcApplicantCapacity" runat="server" Bind="Capacity.Code" />
</wx:Grid>
