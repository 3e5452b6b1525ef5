<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplicationViewerDetailCommentsTab" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:HTMLComments id="hcComments" runat="server" Bind="ApplicationDetail.Comments" />
