<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgChangeMultiApplicant" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:DropDownBox id="ddbApplicantType" runat="server" Bind="Applicant.ApplicantType" />
<wx:EditBox id="ebCapacityType" runat="server" Bind="Applicant.Capacity.Code" />
<wx:CheckBox id="PrimaryApplCheckBox" runat="server" Bind="Applicant.IsPrimaryApplicant" />
<wx:EditBox id="ebEffectiveDate" runat="server" Bind="Applicant.EffectiveDate" />
<wx:EditBox id="ebExpireDate" runat="server" Bind="Applicant.ExpireDate" />
<wx:HTMLComments id="PropOwnerEditComments" runat="server" Bind="Applicant.Comments" />
<wx:DropDownBox id="ddbChangeType" runat="server" />
