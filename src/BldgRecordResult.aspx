<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgRecordResult" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gActivities" runat="server" Bind="Activities">
	<wx:GridColumn id="gcActivityDescription" runat="server" Bind="Description" />
	<wx:GridColumn id="gcActivityStatus" runat="server" Bind="Status" />
</wx:Grid>
<wx:EditBox id="ebResult" runat="server" />
<wx:UserControlContainer id="uccConditionGrid" runat="server" />
