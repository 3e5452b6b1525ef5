<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgAssociatedPropertySelect" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:DropDownBox id="ddbSiteType" runat="server" Bind="AssociatedProperty.Type" />
<wx:EditBox id="ebSiteID" runat="server" />
