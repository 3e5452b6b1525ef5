<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgActivityViewer" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebDescription" runat="server" Bind="Activity.Description" />
<wx:EditBox id="ebStatus" runat="server" Bind="Activity.Status" />
