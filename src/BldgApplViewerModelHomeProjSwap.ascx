<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplViewerModelHomeProjSwap" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebProjNo" runat="server" Bind="BuildingApplication.ModelHomeProject.ApplicationNumber" />
<wx:EditBox id="ebPhaseName" runat="server" />
<wx:EditBox id="ebPhaseNo" runat="server" />
<wx:EditBox id="ebSubDiv" runat="server" Bind="BuildingApplication.ModelHomeProject.SubDivision.Code" />
<wx:EditBox id="ebArea" runat="server" />
<wx:EditBox id="ebUOM" runat="server" />
<wx:EditBox id="ebSizeDesc" runat="server" />
