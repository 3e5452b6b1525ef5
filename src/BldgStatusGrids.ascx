<%@ Control Language="c#" Inherits="Welririx.CDR.Building.BldgStatusGrids" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:Grid id="gInspStatus" runat="server" KeyColumn="gcProcessStateKeyI" />
<wx:Grid id="grevStatus" runat="server" KeyColumn="gcProcessStateKeyR" />
<wx:Grid id="gFeeStatus" runat="server" KeyColumn="gcProcessStateKeyFee" />
<wx:Grid id="gCondStatus" runat="server" KeyColumn="gcProcessStateKeyC" />
<wx:Grid id="gOpenCaseStatus" runat="server" KeyColumn="gcProcessStateKeyOC" />
<wx:Grid id="gLicenseStatus" runat="server" KeyColumn="gcProcessStateKeyPF" />
<wx:Grid id="gRequiredStatus" runat="server" KeyColumn="gcProcessStateKeyRF" />
<wx:Grid id="gPlanCondStatus" runat="server" KeyColumn="gcKeyPC" />
<wx:Grid id="gMiscStatus" runat="server" KeyColumn="gcProcessStateKeyM" />
