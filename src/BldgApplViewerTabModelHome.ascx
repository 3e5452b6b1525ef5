<%@ Control Language="c#" Inherits="Welririx.CDR.BldgApplViewerTabModelHome" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebBaseModel" runat="server" />
<wx:Grid id="gOptions" runat="server" />
<wx:UserControlContainer id="uccModelProject" runat="server" />
<wx:EditBox id="ebBatchNo" runat="server" Bind="BuildingApplication.ModelHomeBatch.ModelHomeBatchKey" />
