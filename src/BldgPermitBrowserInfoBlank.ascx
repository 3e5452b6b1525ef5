<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgPermitBrowserInfoBlank" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Label id="labelNoAccess" runat="server" Value="You do not have access to view this application." />
<wx:EditBox id="ebAPNo" runat="server" Bind="BuildingApplication.ApplicationNumber" />
