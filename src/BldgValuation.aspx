<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgValuation" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="EBMultiplier" runat="server" Bind="Valuation.Multiplier" />
<wx:EditBox id="EBBuildingArea" runat="server" Bind="Valuation.BuildingArea" />
<wx:EditBox id="EBCalculatedValuation" runat="server" Bind="Valuation.CalculatedValuation" />
<wx:EditBox id="ebActualValuation" runat="server" Bind="Valuation.ActualValuation" />
<wx:EditBox id="ebDescription" runat="server" Bind="Valuation.Description" />
