<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgApplViewerEventLogGridUpdate" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebLogType" runat="server" Bind="EventLog.LogType" />
<wx:EditBox id="ebLogFromDate" runat="server" Bind="EventLog.FromDate" />
<wx:EditBox id="ebLogToDate" runat="server" Bind="EventLog.ToDate" />
<wx:EditBox id="ebStartedBy" runat="server" Bind="EventLog.StartedBy" />
<wx:EditBox id="ebStoppedBy" runat="server" Bind="EventLog.StoppedBy" />
<wx:EditBox id="ebTotalTime" runat="server" Bind="EventLog.TotalTime" />
<wx:HTMLComments id="HTMLComments1" runat="server" Bind="EventLog.Comments" />
