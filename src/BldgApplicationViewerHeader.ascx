<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgApplicationViewerHeader" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Label id="labelAppStat1" runat="server" />
<wx:Label id="labelAppStat2" runat="server" />
<wx:Label id="labelAppStat3" runat="server" />
<wx:Label id="labelBillingAccountNumber" runat="server" />
<wx:UserControlContainer id="uccPrimarySiteBrowser" runat="server" />
<wx:EditBox id="ebPrimaryAppl" runat="server" Bind="Info.FirstName" />
<wx:EditBox id="ebPrimaryApplLastName" runat="server" Bind="Info.LastName" />
