<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgContractorLicenseGridEdit" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebApNumber" runat="server" Bind="BuildingApplication.ApplicationNumber" />
