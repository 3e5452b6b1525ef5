<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplViewerTabProfessionalLicense" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gRequiredLicenses" runat="server" />
<wx:Grid id="gContractorLicenses" runat="server" />
