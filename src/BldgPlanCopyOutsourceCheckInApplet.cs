/*
 * Lets a user check outsourced plan copies back in from a modal window. InitView registers a new
 * plan copy under "PlanCopy", and under "PlanCopies" it registers a collection holding only the
 * building application's copies whose status is Outsource; it then opens the 720 by 511 page.
 * OnSavePlanCopy hands each selected grid row's key to FindAndUpdateCopy, which looks the key up
 * in that registered collection, writes the form values onto the copy and calls CheckInCopy.
 */
namespace Welririx.CDR.Building{using System;using System.Data;using System.Drawing;using System.Web;using System.Web.UI.WebControls;using System.Web.UI.HtmlControls;using Welririx.Core;using Welririx.Core.Business;using Welririx.CDR;using Welririx.UI.Web;using Welririx.UI.Web.Controls;public class BldgPlanCopyOutsourceCheckInApplet : Welririx.UI.Web.ChildVisualApplet{private const string PLANCOPIES="PlanCopies";private const string WINDOW_TITLE= "Outsource Check In Plan Copy";private const string PLANCOPY="PlanCopy";private const string PLANCOPYMONIKER= "Welririx.CDR.Building.PlanCopy";private const string PLANCOPIESMONIKER= "Welririx.CDR.Building.PlanCopyCollection";public BldgPlanCopyOutsourceCheckInApplet(){}protected override string PageUrl{get{return PagePath+"/BldgPlanCopyOutsourceCheckIn.aspx";}}protected string SessionPopupSource{get{return VContext.InstanceId+"_SOURCE";}}protected override void CleanUpStateSettings(){base.CleanUpStateSettings();ClearStateValue(SessionPopupSource);}protected override Result SetDefaultValues(){Result oRes=Result.Success;try{oRes=base.SetDefaultValues();}catch(Exception oE){OpenErrorBox(oE);}return oRes;}protected override Result InitialLoad(){Result oRes=Result.Success;oRes=base.InitialLoad();IPlanCopy oPlanCopy=(IPlanCopy) CompList.GetByID(PLANCOPY);if (oPlanCopy !=null){
// Both timestamps of the registered single copy start at the current time.
oPlanCopy.CurrentLocationDateTime=DateTime.Now;
oPlanCopy.CopyStatusDateTime=DateTime.Now;}return oRes;}public override Result InitView(object bldgApplication){Result oRes=Result.Success;try{IPlanCopy oPlanCopy=(IPlanCopy) NewComponent(PLANCOPYMONIKER);if (oPlanCopy !=null){
CompList.Add(oPlanCopy,PLANCOPY);}IPlanCopyCollection oPlanCopyCollection=(IPlanCopyCollection) NewComponent(PLANCOPIESMONIKER);if (oPlanCopyCollection !=null){foreach(IPlanCopy oChildPlanCopy in ((IBuildingApplication)bldgApplication).PlanCopies){
CopyStatus eStatus=oChildPlanCopy.CopyStatus;
// Only copies marked Outsource are offered for check-in, and any other status is left out of the
// grid's collection.
if (eStatus ==CopyStatus.Outsource){
oPlanCopyCollection.Add((IComponent)oChildPlanCopy);}}}
CompList.Add(oPlanCopyCollection,PLANCOPIES);if (oRes.IsSuccess){oRes=OpenModalWindow(PageUrl,720,511,WINDOW_TITLE);}}catch(Exception oE){OpenErrorBox(oE);}return oRes;}Result FindAndUpdateCopy(int CopyKey){Result oRes=Result.Success;
// Only copies that InitView placed in this collection can be found, so a key outside it matches
// nothing and the result stays Success.
IPlanCopyCollection oCopies=(IPlanCopyCollection) CompList.GetByID(PLANCOPIES);
if (oCopies !=null)
{
string sLoc=NullDefault.StringDefault;
foreach (IPlanCopy oPlanCopy in oCopies)
{
if (oPlanCopy.PlanCopyKey ==CopyKey)
{
sLoc=oPlanCopy.CurrentLocation.Code;
// ebLocation holds one value that is written to every selected row; OnSelectGrid fills it in only
// when exactly one row is selected and blanks it otherwise.
oPlanCopy.CurrentLocation.Code=GetControlValue("ebLocation").ToString();
if(oPlanCopy.CurrentLocation.Code !=NullDefault.StringDefault &&oPlanCopy.CurrentLocation.Code.CompareTo(" ") !=0){
// The time is refreshed only on a real change: moving from A1 to B2 stamps the current time, while
// saving A1 again keeps the old time.
if(!sLoc.Equals(oPlanCopy.CurrentLocation.Code)){
oPlanCopy.CurrentLocationDateTime=DateTime.Now;
}}
else {
oPlanCopy.CurrentLocationDateTime=NullDefault.DateTimeDefault;
}
// DateTime.Parse throws on text that is not a date, and the exception reaches the per-row catch in
// OnSavePlanCopy, which shows an error box.
oPlanCopy.CopyStatusDateTime=DateTime.Parse(GetControlValue("ebStatusDate").ToString());oPlanCopy.LogComments=GetControlValue("htmlComments").ToString();oRes+=oPlanCopy.CheckInCopy();}}}return oRes;}public Result OnSelectGrid(){Result oRes=Result.Success;GridState oGrid=(GridState) GetControlValue("gPlanCopy");if (oGrid!=null){if(oGrid.SelectedRows.Count==1){SetControlValue("ebLocation",oGrid.SelectedRows[0].Cells["CurrentLocation"].Value);}else{SetControlValue("ebLocation",NullDefault.StringDefault);}}return oRes;}public Result OnSavePlanCopy(){Result oRes=Result.Success;if(ValidatePageControls()){GridState oGrid=(GridState) GetControlValue("gPlanCopy");if (oGrid!=null){foreach (GridState.GridRow oRow in oGrid.SelectedRows){try{int nCopyKey=Int32.Parse(oRow.Cells["PlanCopyKey"].Value.ToString());if (nCopyKey>1){
oRes+=FindAndUpdateCopy(nCopyKey);
// A result other than Success stops the loop before the modal view is closed.
if (oRes!=Result.Success) break;oRes=CloseModalView();}}catch (Exception oE){OpenErrorBox(oE);}}}}return oRes;}public Result OnClosePlanCopy(){Result oRes=Result.Success;oRes=CloseModalView();return oRes;}}}
