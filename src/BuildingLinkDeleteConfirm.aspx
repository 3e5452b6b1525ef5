<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BuildingLinkDeleteConfirm" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Label id="labelConfirm" runat="server" Text="The linked application has inherited planning conditions. Delete the link?" />
