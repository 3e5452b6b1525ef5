<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplViewerTabProfessionalLicense" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gRequiredLicenses" runat="server" Bind="BuildingApplication.ApplicantLicenseChecks">
	<wx:GridColumn id="gcRequiredKey" runat="server" Bind="ApplicantLicenseCheckKey" />
	<wx:GridColumn id="gcRequiredType" runat="server" Bind="RequiredContractorLicense.LicenseType" />
</wx:Grid>
<wx:Grid id="gContractorLicenses" runat="server" Bind="BuildingApplication.ApplicantLicenseChecks">
	<wx:GridColumn id="gcLicenseKey" runat="server" Bind="ApplicantLicenseCheckKey" />
	<wx:GridColumn id="gcLicenseNumber" runat="server" Bind="RequiredContractorLicense.LicenseNumber" />
	<wx:GridColumn id="gcLicensee" runat="server" Bind="RequiredContractorLicense.Licensee.LastName" />
	<wx:GridColumn id="gcLicenseExpires" runat="server" Bind="RequiredContractorLicense.ExpireDate" />
</wx:Grid>
