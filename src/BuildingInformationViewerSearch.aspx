<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BuildingInformationViewerSearch" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="EBApplicationNumber" runat="server" Bind="SearchApplication.ApplicationNumber" />
<wx:EditBox id="EBApplicationName" runat="server" Bind="SearchApplication.ApplicationName" />
