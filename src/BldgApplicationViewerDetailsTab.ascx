<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplicationViewerDetailsTab" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebDetailType" runat="server" Bind="ApplicationDetail.ApplicationDetailType.Description" />
<wx:EditBox id="ebDescription" runat="server" Bind="ApplicationDetail.Description" />
<wx:UserControlContainer id="UserControlUcc" runat="server" />
