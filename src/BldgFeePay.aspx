<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgFeePay" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gFees" runat="server" Bind="UnpaidFees">
	<wx:GridColumn id="gcFeeKey" runat="server" Bind="FeeKey" />
	<wx:GridColumn id="gcDescription" runat="server" Bind="Description" />
	<wx:GridColumn id="gcPaid" runat="server" Bind="Paid" />
</wx:Grid>
