<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgConditionTypePopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebConditionType" runat="server" Bind="ConditionType.Code" />
<wx:EditBox id="ebDesc" runat="server" Bind="ConditionType.Description" />
<wx:CheckBox id="cbEffectiveOnly" runat="server" Value="true" />
<wx:Grid id="gdSearch" runat="server" Moniker="Welririx.CDR.Building.ConditionType" />
