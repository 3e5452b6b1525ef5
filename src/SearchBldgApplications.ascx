<%@ Control Language="c#" Inherits="Welririx.CDR.Building.SearchBldgApplications" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebAPNo" runat="server" Bind="BuildingApplication.ApplicationNumber" />
<wx:EditBox id="ebApplType" runat="server" Bind="BuildingApplication.ApplicationType.ApplicationType" />
<wx:EditBox id="ebWorkType" runat="server" Bind="BuildingApplication.WorkType.Code" />
<wx:EditBox id="ebOccupancyType" runat="server" Bind="BuildingApplication.OccupancyType.Code" />
<wx:EditBox id="ebApplStatus" runat="server" Bind="BuildingApplication.BuildingApplicationStatus.Code" />
<wx:EditBox id="ebProcessState" runat="server" Bind="BuildingApplication.ProcessState.Code" />
<wx:EditBox id="ebLastName" runat="server" Bind="BuildingApplication.Applicants.Contact.LastName" />
<wx:EditBox id="ebFirstName" runat="server" Bind="BuildingApplication.Applicants.Contact.FirstName" />
<wx:EditBox id="ebGroupName" runat="server" Bind="BuildingApplication.ApplicationGroupLinks.ApplicationGroup.ApplicationGroupName" />
<wx:SearchRange id="srExpireDate" runat="server" Bind="BuildingApplication.ExpireDateTime" />
<wx:DropDownBox id="ddbLocationType" runat="server" Value="Y" />
<wx:Grid id="gdSearch" runat="server" Moniker="Welririx.CDR.Building.BuildingApplication" />
