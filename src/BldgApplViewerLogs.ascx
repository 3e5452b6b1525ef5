<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplViewerLogs" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gEventLog" runat="server" Bind="BuildingApplication.Logs">
	<wx:GridColumn id="gcApplicationLogKey" runat="server" Bind="LogKey" />
	<wx:GridColumn id="gcLogType" runat="server" Bind="LogType" />
	<wx:GridColumn id="gcLogFrom" runat="server" Bind="FromDate" />
	<wx:GridColumn id="gcLogTo" runat="server" Bind="ToDate" />
	<wx:GridColumn id="gcLogStartedBy" runat="server" Bind="StartedBy" />
	<wx:GridColumn id="gcLogStoppedBy" runat="server" Bind="StoppedBy" />
	<wx:GridColumn id="gdTotalTime" runat="server" Bind="TotalTime" />
	<wx:GridColumn id="gcLogComments" runat="server" Bind="Comments" />
</wx:Grid>
<wx:Grid id="gStatus" runat="server" Bind="BuildingApplication.StatusLogs">
	<wx:GridColumn id="gcStatusLogKey" runat="server" Bind="StatusLogKey" />
	<wx:GridColumn id="gcStatusCode" runat="server" Bind="StatusCode" />
	<wx:GridColumn id="gcStatusState" runat="server" Bind="ProcessState" />
	<wx:GridColumn id="gcStatusDate" runat="server" Bind="LogDate" />
	<wx:GridColumn id="gcStatusComments" runat="server" Bind="Comments" />
</wx:Grid>
