<%@ Page Language="c#" Inherits="Welririx.CDR.Building.BldgApplViewerRelationShipEditorChild" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.UI.Web" %>
<wx:EditBox id="ebAppNo" runat="server" Bind="ParentChildRelationship.ChildApplication.ApplicationNumber" />
<wx:HTMLComments id="HTMLComments1" runat="server" Bind="ParentChildRelationship.Comments" />
