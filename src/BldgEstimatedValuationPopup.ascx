<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgEstimatedValuationPopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebName" runat="server" Bind="EstimatedValuation.Name" />
<wx:Grid id="gdSearch" runat="server" Moniker="Welririx.CDR.Building.EstimatedValuation" />
