<%@ Page Language="c#" Inherits="Welririx.CDR.Building.ModelHomePage1" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebModelProject" runat="server" Bind="BuildingApplication.ModelHomeProject.ApplicationNumber" />
