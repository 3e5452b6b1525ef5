<%@ Control Language="c#" Inherits="Welririx.CDR.Building.InfoParcel" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebParcelID" runat="server" Bind="BuildingApplication.Parcel.ParcelID" />
