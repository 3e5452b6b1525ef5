<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgContractorLicenseGrid" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebApNumber" runat="server" Bind="BuildingApplication.ApplicationNumber" />
<wx:Grid id="GDBldgContractorLicenseGrid0" runat="server" Bind="BuildingApplication.Applicants" />
