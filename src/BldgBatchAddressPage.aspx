<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgBatchAddressPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:DropDownBox id="ddbSiteType" runat="server" Value="address" />
