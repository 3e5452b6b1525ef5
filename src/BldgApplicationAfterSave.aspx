<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgApplicationAfterSave" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:TextTemplate id="ttTitle" runat="server">
	<wx:Label id="lblTitle" runat="server" Value="Saved Building Application" />
	<wx:Label id="lblApplicationNumber" runat="server" />
</wx:TextTemplate>
<wx:TextTemplate id="ttGroupAdd" runat="server">
	<wx:Label id="lblGroupAdd" runat="server" Value="Group Add" />
	<wx:Label id="lblPending" runat="server" />
</wx:TextTemplate>
<wx:TextTemplate id="Texttemplate3" runat="server">
	<wx:Label id="lblPayFees" runat="server" Value="Pay Fees" />
</wx:TextTemplate>
<wx:TextTemplate id="Texttemplate4" runat="server">
	<wx:Label id="lblViewApplication" runat="server" Value="View Application" />
</wx:TextTemplate>
