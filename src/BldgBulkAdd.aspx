<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgBulkAdd" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebNumberToCreate" runat="server" DataType="Number" />
<wx:DropDownBox id="ddbSite" runat="server" Value="None" />
