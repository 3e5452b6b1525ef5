<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BuildingInformationViewerBlank" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Label id="labelNoAccess" runat="server" />
