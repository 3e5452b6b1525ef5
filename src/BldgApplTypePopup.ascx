<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplTypePopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebApplType" runat="server" Bind="ApplicationType.ApplicationType" />
<wx:EditBox id="ebDescription" runat="server" Bind="ApplicationType.Description" />
<wx:CheckBox id="ckEffectiveOnly" runat="server" Value="true" />
<wx:Grid id="gdSearch" runat="server" Moniker="Welririx.CDR.Building.ApplicationType" />
