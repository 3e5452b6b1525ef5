<%@ Control Language="c#" Inherits="Welririx.CDR.Building.InfoProperty" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="hebPropertyID" runat="server" Bind="BuildingApplication.Property.PropertyID" />
