<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BuildingInformationViewerBlankGB" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:GroupBox id="GBInformation" runat="server" />
<wx:Label id="labelNoAccess" runat="server" Text="You do not have the right to view this application." />
