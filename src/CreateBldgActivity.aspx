<%@ Page Language="c#" Inherits="Welririx.CDR.Building.CreateBldgActivity" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebDescription" runat="server" />
