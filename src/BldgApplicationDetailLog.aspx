<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgApplicationDetailLog" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebDescription" runat="server" Bind="Detail.Description" />
<wx:Grid id="gDetailsLog" runat="server" Bind="DetailLog" />
