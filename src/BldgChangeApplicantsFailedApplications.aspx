<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgChangeApplicantsFailedApplications" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gApplicants" runat="server" Bind="FailedApplications">
	<wx:GridColumn id="gcApplicationNumber" runat="server" Bind="ApplicationNumber" />
</wx:Grid>
