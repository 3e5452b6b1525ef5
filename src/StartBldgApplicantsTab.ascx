<%@ Control Language="c#" Inherits="Welririx.CDR.Building.StartBldgApplicantsTab" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:DropDownBox id="ddbApplicantType" runat="server" Bind="PrimaryApplicant.ApplicantType" />
<wx:EditBox id="ebCapacityType" runat="server" Bind="PrimaryApplicant.Capacity.Code" />
<wx:EditBox id="ebEffectiveDate" runat="server" Bind="PrimaryApplicant.EffectiveDate" />
<wx:EditBox id="ebExpireDate" runat="server" Bind="PrimaryApplicant.ExpireDate" />
<wx:Grid id="gBldgApplicantGrid" runat="server" Bind="BuildingApplication.Applicants">
	<wx:GridColumn id="ColAPLKey" runat="server" Bind="ApplicantKey" />
	<wx:GridColumn id="ColPrimary" runat="server" Bind="IsPrimaryApplicant" />
	<wx:GridColumn id="ColApplicantType" runat="server" Bind="ApplicantType" />
	<wx:GridColumn id="ColCapacity" runat="server" Bind="Capacity.Code" />
	<wx:GridColumn id="ColContactKey" runat="server" Bind="Contact.ContactKey" />
	<wx:GridColumn id="ColLastName" runat="server" Bind="Contact.LastName" />
	<wx:GridColumn id="ColFirstName" runat="server" Bind="Contact.FirstName" />
</wx:Grid>
