<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BuildingApplicationStatus" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebProcessState" runat="server" Bind="BuildingApplication.ProcessState.Code" />
<wx:HTMLComments id="HTMLProcessStateComments" runat="server" Bind="BuildingApplication.ProcessState.Comments" />
