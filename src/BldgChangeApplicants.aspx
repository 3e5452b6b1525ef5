<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgChangeApplicants" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebApNumber" runat="server" Bind="BuildingApplication.ApplicationNumber" />
<wx:Grid id="gChangeApplicants" runat="server" Bind="BuildingApplication.Applicants">
	<wx:GridColumn id="gcApplicantKey" runat="server" Bind="ApplicantKey" />
	<wx:GridColumn id="gcApplicantType" runat="server" Bind="ApplicantType" />
	<wx:GridColumn id="gcPrimaryApplicant" runat="server" Bind="IsPrimaryApplicant" />
	<wx:GridColumn id="gcCapacity" runat="server" Bind="Capacity.Code" />
	<wx:GridColumn id="gcContact" runat="server" Bind="Contact.ContactKey" />
	<wx:GridColumn id="gcLastName" runat="server" Bind="Contact.LastName" />
	<wx:GridColumn id="gcFirstName" runat="server" Bind="Contact.FirstName" />
</wx:Grid>
