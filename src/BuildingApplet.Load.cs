/*
 * Sets up the start-building-application applet: its state-backed properties, the first screen of
 * each page it hosts, and its entry points. InitView stores the primary site kind and site keys
 * from the template setup, resets the tab state and estimation name, and opens the start page.
 * InitialLoad then prepares whichever page is current: tabs and buttons on the start page, the
 * plan copy popup, the procedure page, or the after-save page. On the after-save page, access
 * chains are checked, and each header label is given a zoom access ID chosen by setZoomAccessID.
 */
using System;
using System.Collections;
using System.Xml;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;

namespace Welririx.CDR.Building
{
   public partial class BuildingApplet:CDRStartApplicationAppletBase,ILocationBasedStartProcess
   {
      //Constants
      private const string RespAcctHolderCBCtrlId= "cbRespAccountHolder";
      /// <summary>
      /// Grid column IDs that the applicant grid is expected to use for the responsible account
      /// holder and the primary applicant.
      /// </summary>
      private const string RespAcctHolderGridColumnId = "ColRespAccountHolder";
      private const string PrimaryApplicantGridColumnId = "ColPrimary";
      private const string ParentCastErrorMsg = "Could not cast to Parent Component";
      private const string DetailCastErrorMsg = "Could not cast to Detail Component";
      private const string AgencyCreateErrorMsg = "Could not create Agency Component";
      private const string DetailCreateErrorMsg = "Could not create Detail Component";
      private const string DetailCollectionCreateErrorMsg="Could not create Detail Collection";
      /// <summary>
      /// State key for the flag that InitView resets to false each time the view starts.
      /// </summary>
      private const string DATAMINERFLAG = "DM_FLAG";
      private const string ModelNumberTitle="Model";
      private const string OptionTitle="Option";
      private const string CommentsTitle="Comments";
   	private const string WINDOW_TITLE = "Edit Plan Copy Information";

      //=========================================
      //    Variables 
      //=========================================

      // Component
      private const string m_CDRBUILDING = "BuildingApplication";

      // Component collection
      private const string m_COMPID_PLANCOPIES = "PlanCopies";

      // Component
      private const string m_COMPID_PLANCOPY = "PlanCopy";
      // Popup page
      private const string m_PLANCOPY_POPUPPAGE = "BldgPlanCopyEdit.aspx";
   	// Template Body Variable
   	private const string strPlanCopyTemplateId = "lChangeCopyInfo";

      // Component
      private const string m_APBLDGAPL = "Applicant";

      // Component
      private const string m_COMPID_PRIMARYAPPLICANT = "PrimaryApplicant";

      // Component collection
      private const string m_COMPID_TEMPAPPLICANTS = "TempApplicants";

      // Component
      private const string m_PAGENAV = "PageNav";

      // License   
      private const string m_Asset = "Asset Management";
      private const string m_GROUPBLDGCOLL = "GroupAddBldgApplications";
      private const string m_BULKADDGRIDFLAG = "BulkAddGridFlag";

      // Component collection
      private const string m_LINKEDAPPS = "LinkedApplications";
      private const string m_CurrentTab = "CurrentTabSelect";
      
      /// <summary>
      /// Component ID under which the template setup is read by SetInitialTabPage and InitView.
      /// </summary>
      private const string m_TEMPLATESETUP = "TemplateSetup";

      //=========================================
      //  Constructors 
      //=========================================
      public BuildingApplet()
      {
      }
      //=========================================
      //    Properties 
      //=========================================
      protected bool IsDetailTabClicked
      {
         // Reads false until a value has been stored, unlike the plain cast getters below.
         get
         {
            if (GetStateValue("IsDetailTabClicked") == null)
               return false;
            return (bool)GetStateValue("IsDetailTabClicked");
         }
         set
         {
            SaveStateValue("IsDetailTabClicked", value);
         }
      }
      protected string ValidationType
      {
         // ValidationType and the string properties below return null until they have been set.
         get { return (string)GetStateValue("ValidateType"); }
         set { SaveStateValue("ValidateType", value); }
      }
      protected SiteStruct LastEnteredSite
      {
         set { SaveStateValue("LastEnteredSite", value); }
         get { return (SiteStruct)GetStateValue("LastEnteredSite"); }
      }
      protected string SessionPopupSource
      {
         get
         {
            // Built from the instance ID, so each applet instance has its own popup source key.
            return VContext.InstanceId + "_SOURCE";
         }
      }
      protected string SiteTabDecorator
      {
         set { SaveStateValue("SiteTabDecorator", value); }
         get { return (string)GetStateValue("SiteTabDecorator"); }
      }
      protected string ContactTabDecorator
      {
         set { SaveStateValue("ContactTabDecorator", value); }
         get { return (string)GetStateValue("ContactTabDecorator"); }
      }
      protected string ModelTabDecorator
      {
         set { SaveStateValue("ModelTabDecorator", value); }
         get { return (string)GetStateValue("ModelTabDecorator"); }
      }
      protected bool GroupAddPending
      {
         set { SaveStateValue("groupAddPending", value); }
         // No null check is made here, so GroupAddPending must be stored before it is read.
         get { return (bool)GetStateValue("groupAddPending"); }
      }
      protected string APType
      {
         set { SaveStateValue("APType", value); }
         get { return (string)GetStateValue("APType"); }
      }
      protected string NextTab
      {
         set { SaveStateValue("NextTab", value); }
         get { return (string)GetStateValue("NextTab"); }
      }
      private bool BulkAddGridFlag
      {
         set { SaveStateValue(m_BULKADDGRIDFLAG, value); }
         // Like GroupAddPending, this cast requires a stored value.
         get { return (bool)GetStateValue(m_BULKADDGRIDFLAG); }
      }
      protected string PrimarySite
      {
         set { SaveStateValue("PrimarySite", value); }
         get { return (string)GetStateValue("PrimarySite"); }
      }
      protected string PrimarySiteKey
      {
         set { SaveStateValue("PrimarySiteKey", value); }
         get { return (string)GetStateValue("PrimarySiteKey"); }
      }
      protected string LastSiteKey
      {
         set { SaveStateValue("LastSiteKey", value); }
         get { return (string)GetStateValue("LastSiteKey"); }
      }
      protected bool HasAsset
      {
         set { SaveStateValue("HasAsset", value); }      
         // Worked out on the first read and cached in state. It is true only when the Building
         // template setup shows assets and the asset management server license has been bought.
         get 
         { 
            if(GetStateValue("HasAsset") == null)
            {          
               ITemplateSetup oTemplateSetup = NewComponent<ITemplateSetup>();
               oTemplateSetup.CDRProductFamily =CDRProductFamily.Building;
               oTemplateSetup.LoadByKey();
               bool lAst = oTemplateSetup.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);
               SaveStateValue("HasAsset",lAst);
               return lAst;
            }
            else
               return (bool)GetStateValue("HasAsset");
         }
      }
      protected bool IsPopup
      {
         set { SaveStateValue("IsPopup", value); }
         get 
         {
            // Reads false when no value has been stored.
            return (GetStateValue("IsPopup") != null && (bool)GetStateValue("IsPopup"));
         }
      }
      protected bool HasCDRBillingLicense
      {
         get
         {
            return CurrentUser.HasPurchasedServerLicense("CDR Billing");
         }
      }
      //URL Building / Link page params (parcel id/block/lot)
      public object[] Param
      {
         // Returns null when no parameters have been stored.
         get
         {
            if (GetStateValue("Param") != null)
               return (object[])GetStateValue("Param");
            else
               return null;
         }
         set
         {
            SaveStateValue("Param", value);
         }
      }
      //=========================================
      //    Methods 
      //=========================================
      //--------------------------------------------------
      //             Call Event Procedures
      //
      //  Description     : Calls the events required to get
      //                    all components in sync with each other. 
      //  Return          : Result
      //--------------------------------------------------
      private Result CallContactOnClose()
      {
         // When the applicant component exists and the contact child applet has a bind, copies the
         // child's PrimaryKey into the bound component property. It always returns Success,
         // because the result of that call is not checked.
         Result r = Result.Success;
         IApplicant   oApplicant = (IApplicant)CompList.GetByID(m_APBLDGAPL);
         if(oApplicant != null)
         {
            VisualDelegate oDelegate = FindChild("Welririx.Resources.ContactControlApplet");
            if(oDelegate != null && oDelegate.Bind != null && oDelegate.Bind.Length > 0) 
            { 
               SetComponentProperty(oDelegate.Bind, GetDelegateProperty(oDelegate,"PrimaryKey")); 
            }
         }
         return r;
      }
      //--------------------------------------------------
      //
      //             Initial Load 
      //
      //  Description     : Performs the events that occurs when
      //                    the building page is initally loaded.
      //  Return          : Result
      //--------------------------------------------------
      protected override Result InitialLoad(string id)
      {
         Result r = Result.Success;

         //Bug# 80921; P2-BUE-009
         r = base.InitialLoad(id);
         // After the base load, the placeholder entry is removed from the applicant type
         // drop-down.
         r += Page.AddCommand(new CmdRemoveDropDownSelection(GetDecoratedName("ddbApplicantType"),"---")); 

         return r;
       
      }
      /// <summary>
      /// Picks which of two access IDs a label should zoom with. An ID of 0 counts as not held.
      /// When both are held, the first ID is returned. Otherwise the returned ID is one the user
      /// lacks. For example, with IDs 10 and 20 and only 10 held, the result is 20; with only 20
      /// held, or neither, the result is 10.
      /// </summary>
      private int setZoomAccessID(int accessID1, int accessID2)
      {
         bool has1 = CurrentUser.HasAccess(accessID1);
         if(accessID1 == 0) has1 = false;
         bool has2 = CurrentUser.HasAccess(accessID2);
         if(accessID2 == 0) has2 = false;
         // Comparing has2 with false is the same as testing has2, so this condition reads as both
         // held or neither held.
         if ((has1 && has2 != false) || (!has1 && !has2))
            return accessID1;
         else if(has1) return accessID2;
         else return accessID1;
      }
      /// <summary>
      /// Prepares the after-save page: the group add link and its pending count, the header
      /// application number, and the access state of the contact labels, info labels and status
      /// button. Any exception is turned into a severe result with code -1.
      /// </summary>
      private Result InitLoadDisplayAfterSave()
      {
         Result r = Result.Success;
         try
         {
            // The page is marked clean because the application has just been saved.
            IsClean = true;

            IBuildingApplication oBldg = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            if (oBldg != null)
            {
               Welririx.UI.Web.Controls.TextTemplate tmplGrp = (Welririx.UI.Web.Controls.TextTemplate)FindControl("ttGroupAdd");
               if (tmplGrp != null)
               {
                  Welririx.UI.Web.Controls.Label lblGrp = null;
                  Result acceessResult;
                  // Without the group add right, the first label's InfoViewer is removed, which
                  // leaves its text visible.
                  int accessId = CurrentUser.GetAccessId("CDR/Building/Application/Group Add/Create Group Applications", out acceessResult);
                  lblGrp = (Welririx.UI.Web.Controls.Label)tmplGrp.Labels[0];
                  if (lblGrp != null && !CurrentUser.HasAccess(accessId))
                     lblGrp.InfoViewer = null;

                  // Bug 65390
                  if ((bool)GetStateValue("isGroup"))
                  {
                     // The isGroup state value must exist, or the cast above throws and the catch
                     // below takes over. The stored hashtable must hold a list for each of the
                     // four site options.
                     int numPendingLocations = 0;
                     Hashtable htLastSave = (System.Collections.Hashtable)GetStateValue("htPropKeys");
                     if (htLastSave != null)
                     {
                        // For example, 2 addresses, 1 parcel and no properties or assets give the
                        // text "(3 location(s) pending...)".
                        numPendingLocations = ((ArrayList)htLastSave[ApplicationSiteOption.Address]).Count + 
                                              ((ArrayList)htLastSave[ApplicationSiteOption.Parcel]).Count +
                                              ((ArrayList)htLastSave[ApplicationSiteOption.Property]).Count +
                                              ((ArrayList)htLastSave[ApplicationSiteOption.Asset]).Count ;
                     }
                     if (numPendingLocations > 0)
                     {
                        tmplGrp.Labels[1].Text = string.Format("({0} location(s) pending. Click Group Add to Create one permit per location)", (numPendingLocations).ToString());
                     }
                  }
               }

               Welririx.UI.Web.Controls.Label lblMain = null;    //The label control in header
               //added for # 33036 start
               Welririx.UI.Web.Controls.TextTemplate tmplTitle = (Welririx.UI.Web.Controls.TextTemplate)FindControl("ttTitle");
               Welririx.UI.Web.Controls.TextTemplate tmplInfo = (Welririx.UI.Web.Controls.TextTemplate)FindControl("Texttemplate3");
               Welririx.UI.Web.Controls.TextTemplate tmplContacts = (Welririx.UI.Web.Controls.TextTemplate)FindControl("Texttemplate4");
               Welririx.UI.Web.Controls.Button btnStatus = (Welririx.UI.Web.Controls.Button)FindControl("btCheckStatus");
               //added for # 33036 end

               //Get Access Chains and check access
               Result r1,r2, r3, r4;
               // Four access IDs are looked up: viewing the application and paying fees, each by
               // application type and by current status code. Each lookup reports its own success.
               int iAccessOnVApplication = CurrentUser.GetAccessId("CDR/Building/Application Types/"
                                             + oBldg.ApplicationType.ApplicationType + "/Application/View Application/View Application",out r1);
               int iAccessOnVAppStatus = CurrentUser.GetAccessId("CDR/Building/Status Codes/Application/View Application/View/Status/"
                                             + oBldg.BuildingApplicationStatus.Code,out r2);
               int iAccessOnPayFees= CurrentUser.GetAccessId("CDR/Building/Application Types/"
                                             + oBldg.ApplicationType.ApplicationType + "/Application/Start Application/Pay Fees",out r3);
               int iAccessOnpayFeesStatus = CurrentUser.GetAccessId("CDR/Building/Status Codes/Application/Start Application/Pay Fees/Status/"
                                             + oBldg.BuildingApplicationStatus.Code,out r4);

               // A right counts only when its lookup succeeded and the user holds it. bAccess
               // needs both the application right and the status right.
               bool bApplication = CurrentUser.HasAccess(iAccessOnVApplication);
               if(r1.IsSuccess==false)
                  bApplication=false;
               bool bStatus = CurrentUser.HasAccess(iAccessOnVAppStatus);
               if(r2.IsSuccess==false)
                  bStatus=false;                              
               bool bAccess = false;

               if(bApplication == true)
               {
                  if(bStatus==true)
                  {
                     bAccess = true;
                  }
               }
               //end of everything to do with access chains

               //added for # 33036 start
               if (tmplTitle != null) lblMain = (Welririx.UI.Web.Controls.Label)tmplTitle.Labels[1];
               if (lblMain != null)
               {
                  lblMain.Text = oBldg.ApplicationNumber;
                  // The header shows the application number. Its zoom is tied to the application
                  // and status pair.
                  lblMain.ZoomAccessId = setZoomAccessID(iAccessOnVApplication, iAccessOnVAppStatus);

                  // A failed lookup shows a message, removes the zoom and emphasizes the label. If
                  // access is only denied, the label is emphasized and its zoom is kept.
                  if(r1.IsSuccess==false || r2.IsSuccess==false)
                  {
                     OpenMessageBox("Unable to find access path on View Application.");
                     lblMain.InfoViewer=null;
                     lblMain.CssClass = "LabelEmphasized";
                  }
                  else if(bAccess == false) 
                  {
                     lblMain.CssClass = "LabelEmphasized";
                  }
               }
               else
               {
                  OpenMessageBox("Unable to find label control.");
               }

               // Contact labels take the same zoom ID as the header. When a lookup fails they lose
               // their InfoViewer, but no message is shown.
               if (tmplContacts != null)
               {
                  foreach (Welririx.UI.Web.Controls.Label label in tmplContacts.Labels)
                  {
                     label.ZoomAccessId = setZoomAccessID(iAccessOnVApplication, iAccessOnVAppStatus);

                     if(r1.IsSuccess==false || r2.IsSuccess==false)
                     {
                        label.InfoViewer=null;
                     }
                  }
               }

               // Without both view rights, the status button is disabled.
               if (btnStatus != null)
               {
                  if(bAccess == false) btnStatus.Enabled = false;
               }

               // Info labels use the pay-fees pair. A failed lookup opens a message once for each
               // label in the template.
               if (tmplInfo != null)
               {
                  foreach (Welririx.UI.Web.Controls.Label label in tmplInfo.Labels)
                  {
                     label.ZoomAccessId = setZoomAccessID(iAccessOnPayFees, iAccessOnpayFeesStatus);

                     if(r3.IsSuccess==false || r4.IsSuccess==false)
                     {
                        OpenMessageBox("Unable to find access path on Pay Fees.");
                        label.InfoViewer=null;
                     }
                  }
               }
               else
               {
                  OpenMessageBox("Unable to find label control.");
               }
               //added for # 33036 end

         }
         else
         {
            OpenMessageBox("Unable to load BuildingApplication component.");
         }
         }

         catch(Exception ex)
         {
            r = new Result(-1,ResultSeverity.Severe,ex);
         }
         return r;
      }

      /// <summary>
      /// True when the type has a non-empty name and any detail type is shown in the start
      /// application, is effective, and either starts in the initial process state or has a blank
      /// state code.
      /// </summary>
      private bool HasStartDetails(IBuildingApplication oApp)
      {
         bool b = false;
         if(oApp.ApplicationType.ApplicationType.Length > 0)
         {
            foreach(IApplicationDetailType at in oApp.ApplicationType.ApplicationDetailTypes)
            {
               if(at.IsShownInStartApplication == true)
               {
                  if (at.AddOnProcessState.IsInitialProcessState == true || at.AddOnProcessState.Code.Trim() == "")
                  {
                     if(at.IsEffective == true)
                     {
                        b = true;
                        break;
                     }
                  }
               }
            }
         }
         return b;
      }

      /// <summary>
      /// Chooses the tab the start page opens on from the template setup's start tab. It fires the
      /// swap rule for each of the other tabs and applies that tab's constraints. If there is no
      /// setup, nothing is fired and the sites tab is used.
      /// </summary>
      private Result SetInitialTabPage (TabPane tp, IBuildingApplication oBldg)
      {
         Result r = Result.Success;
         TabPage startTab = null;
         string newTab = "tpgApplSites";

         ITemplateSetup oSetup = (ITemplateSetup)CompList.GetByID(m_TEMPLATESETUP);

         if(oSetup != null)
         {
            object[] jdParams = new object[] {"tpgApplJobDescription"};
            object[] appParams = new object[] {"tpgApplApplicants"};
            object[] siteParams = new object[] {"tpgApplSites"};
            
            // Each case fires the swap rule of every tab other than the chosen one, each followed
            // by that tab's constraint call. The Details case fires all three because the sites
            // tab may still be chosen.
            switch(oSetup.StartTab)
            {
               case CDRStartTab.Applicant:
                  newTab = "tpgApplApplicants";
                  r += CallEventProc(VContext, "Rule_swpJobDescription", null, jdParams);
                  ApplyConstraintOnJobDecsriptionTab();
                  r += CallEventProc(VContext, "Rule_swpSites", null, siteParams);
                  ApplyConstraintOnSiteTab();
                  break;

               case CDRStartTab.JobDescription:
                  newTab = "tpgApplJobDescription";
                  r += CallEventProc(VContext, "Rule_swpApplicants", null, appParams);
                  ApplyConstraintOnApplicantTab(false);
                  r += CallEventProc(VContext, "Rule_swpSites", null, siteParams);
                  ApplyConstraintOnSiteTab();
                  break;

               // The details tab is opened only when HasStartDetails finds a detail type to show.
               // Otherwise the sites tab is opened.
               case CDRStartTab.Details:
                  if(HasStartDetails(oBldg) == true)
                  {
                     newTab = "tpgApplDetails";
                  }
                  else
                  {
                     newTab = "tpgApplSites";
                  }
                  r += CallEventProc(VContext, "Rule_swpApplicants", null, appParams);
                  ApplyConstraintOnApplicantTab(false);
                  r += CallEventProc(VContext, "Rule_swpJobDescription", null, jdParams);
                  ApplyConstraintOnJobDecsriptionTab();
                  r += CallEventProc(VContext, "Rule_swpSites", null, siteParams);
                  ApplyConstraintOnSiteTab();
                  break;

               // Unknown start tab values fall back to the sites tab, just like Location.
               case CDRStartTab.Location:
               default:
                  newTab = "tpgApplSites";
                  r += CallEventProc(VContext, "Rule_swpApplicants", null, appParams);
                  ApplyConstraintOnApplicantTab(false);
                  r += CallEventProc(VContext, "Rule_swpJobDescription", null, jdParams);
                  ApplyConstraintOnJobDecsriptionTab();
                  break;
            }
         }

         // Finds the page by its ID. If no page has that ID, the pane's current tab is left
         // unchanged.
         foreach(TabPage tab in tp.Pages)
         {
            if(tab.ID == newTab)
            {
               startTab = tab;
               break;
            }
         }

         if(startTab != null)
         {
            tp.Current = startTab;
         }
         return r;
      }

      //--------------------------------------------------
      //
      //             Initial Load 
      //
      //  Description     : Performs the events that occurs when
      //                    the building page is initally loaded.
      //  Return          : Result
      //--------------------------------------------------
      protected override Result InitialLoad()
      {
         // Runs the base load, then prepares whichever of the applet's known pages is current. Any
         // other page gets only the base load.
         Result r = Result.Success;
         string strCurrentPage = GetCurrentPage();

         SetViewTabTitle("Start Application");
         
         r = base.InitialLoad();

         switch (strCurrentPage)
         {
            case "StartBuildingApplication.aspx":
               IBuildingApplication oBldg = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);

               TabPane tp = (TabPane)FindControl("tpApplInfo");

               if(tp != null && oBldg != null)
               {
                  SetInitialTabPage(tp, oBldg);
                  // Tabs are shown or hidden through page commands: Model Homes follows the
                  // application type flag, and Details follows HasStartDetails.
                  r += Page.AddCommand(new CmdShowTab( GetDecoratedName("tpApplInfo"), "Model Homes", oBldg.ApplicationType.IsForModelHomes));
                  r += Page.AddCommand(new CmdShowTab( GetDecoratedName("tpApplInfo"), "Details", HasStartDetails(oBldg)));

                  if(oBldg.ApplicationType.ApplicationTypeKey > 1) //not for building permits!
                  {
                     bool bDisableP = true;

                     //Check to see if we add the Permit Process button
                     string strProcedure = oBldg.ApplicationType.StandardOperatingProcedure;
                     // The procedure button is enabled only when the type has procedure text that
                     // is not just blank space.
                     if (strProcedure != null && strProcedure.Trim() != "")
                     {
                        bDisableP = false;
                     }

                     r += Page.AddCommand(new CmdSetInternalButtonDisabled("btnStartInfo", bDisableP));

                     r += Page.AddCommand(new CmdSetActionButtonAttribute("btnSave", true, "enabled", "true"));
                  }
                  // Puts back the stored estimation name. InitView stores an empty string, so a
                  // new view shows an empty name.
                  object EstimationName = GetStateValue("EstimationName");
                  if (EstimationName != null)
                  {
                     SetControlValueContaining("ebEstimateName", EstimationName.ToString());
                  }
               } 
               break;

            // In the plan copy popup, rows cannot be added and the copy number box is hidden.
            case m_PLANCOPY_POPUPPAGE:

               Grid oPlanCopies = (Grid)FindControl(GetDecoratedName("gPlanCopy"));
               if(oPlanCopies != null) oPlanCopies.CanAdd = false;

               EditBox ebCopyNumber = (EditBox)FindControl(GetDecoratedName("ebCopyNo"));
               if (ebCopyNumber != null) ebCopyNumber.Visible = false;

               break;

            // The procedure page shows the application type's standard operating procedure text in
            // its panel.
            case "BldgStdOperatingProcedures.aspx":
               {
                  IBuildingApplication oTempBldg = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
                  if (oTempBldg!=null)
                  {
                     BldgStdOperatingProcedures oStdProc = Page as BldgStdOperatingProcedures;
                     if(oStdProc != null)
                     {
                        oStdProc.spbStdOpProc.Inner = oTempBldg.ApplicationType.StandardOperatingProcedure;
                     }
                  }
               }
               break;

            case "BldgApplicationAfterSave.aspx":
               r += InitLoadDisplayAfterSave();
               break;
         }
         return r;
      }

   	/// <summary>
   	/// Starts a new start-application view. It resets the flag and the tab state, and sets the
   	/// primary site kind from the template setup's property option, with address as the fallback.
   	/// It then opens the start page and empties the estimation name and the job estimation
   	/// component.
   	/// </summary>
   	public override Result InitView()
      {
         Result r = Result.Success;
         this.SaveStateValue(DATAMINERFLAG, false);

         //Clears applet state
         TabPageState TabStates = new TabPageState(); 
         this.SaveStateValue("TabPageState", TabStates);

         PrimarySite = "address";

         ITemplateSetup oSetup = (ITemplateSetup)CompList.GetByID(m_TEMPLATESETUP);

         if(oSetup != null)
         {
            switch(oSetup.PropertyOption)
            {
               case ApplicationSiteOption.Parcel:
                  PrimarySite = "parcel";
                  break;
               case ApplicationSiteOption.Property:
                  PrimarySite = "property";
                  break;
               case ApplicationSiteOption.Asset:
                  PrimarySite = "asset";
                  break;
               case ApplicationSiteOption.Address:
               default:
                  PrimarySite = "address";
                  break;
            }
         }

         // Site keys are built as the kind plus "_1". For example, a Parcel setup gives "parcel_1"
         // for both the primary and the last site key.
         PrimarySiteKey = PrimarySite + "_1";

         LastSiteKey = PrimarySiteKey;
         AddCurrentPage("StartBuildingApplication.aspx");

         // The start page is recorded as the current page before the view is set, so InitialLoad
         // takes the start-page case.
         r = SetViewPage(PagePath + "/StartBuildingApplication.aspx");
         SaveStateValue("EstimationName",  "" );

         IEstimatedValuation iEstimatedValuation = (IEstimatedValuation)CompList.GetByID("JobEstimation");
         if (iEstimatedValuation != null)
         {
             iEstimatedValuation.Clear();
         }
         return r;
      }

      /// <summary>
      /// Stores the popup flag before starting the view, so code run by InitView reads the new
      /// value.
      /// </summary>
      public Result InitView(bool isPopup)
      {
         this.IsPopup = isPopup;
         return this.InitView();
      }
      /// <summary>
      /// Places the map location first and opens the view as a popup only when placing it
      /// succeeded.
      /// </summary>
      public Result InitView(double xCoordinate, double yCoordinate)
      {
         Result r = Result.Success;
         r += OnMapDrawerSetLocationXY(xCoordinate, yCoordinate);
         if (r.IsSuccess)
         {
            r += this.InitView(true);
         }
         return r;
      }

      /// <summary>
      /// Forwards to the overload that takes a third argument, passing false.
      /// </summary>
      public Result InitView(ComponentList propList, bool createMultiple)
      {
         return InitView(propList, createMultiple,false);
      }
   }
}
