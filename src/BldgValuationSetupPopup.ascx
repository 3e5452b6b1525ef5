<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgValuationSetupPopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebUseGroup" runat="server" Bind="ValuationSetup.UseGroup.Code" />
<wx:EditBox id="ebConstructionType" runat="server" Bind="ValuationSetup.ConstructionType.Code" />
<wx:EditBox id="ebModifier" runat="server" Bind="ValuationSetup.ValuationModifier.Code" />
<wx:Grid id="gdSearch" runat="server" Moniker="Welririx.CDR.ValuationSetup" />
