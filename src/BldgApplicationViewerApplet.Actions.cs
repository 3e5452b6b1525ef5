/*
 * Handles the actions of a building application viewer applet. It deletes planning condition grid
 * rows only after checking the condition's status and history, and it opens child applets with the
 * current building application. It applies process-state constraints to header edit boxes and
 * searches building applications, then pages through the matches. The handlers share components
 * fetched from CompList by ID: the viewed application, the search criteria application and the
 * search result collection. They also share the CurrentlyViewedApplicationIndex, ViewDisabled and
 * WasLastShown state. OnSearchApplications fills the collection and resets the index to 0,
 * OnViewPrevious and OnViewNext move that index through the collection, and OnClear empties it
 * again.
 */
namespace Welririx.CDR.Building
{
    using System;
    using Welririx.AssetManagement;
    using Welririx.CDR;
    using Welririx.CDR.Planning;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;
    using System.Collections;

    public partial class BldgApplicationViewerApplet : Welririx.CDR.ApplicationViewerBaseApplet
    {
        /// <summary>
        /// Delete rows from Plan Condition grid. 
        /// </summary>
        /// <param name="obj">obj[0]: grid control to delete</param>
        /// <returns>Result</returns>
        public Result OnPlanCondDelete(params object[] obj)
        {
            // Starts as Success, so the method reports success when the grid state is missing or
            // no deleted key qualifies for the checks below.
            Result result = Result.Success;
            // Stays 0 unless exactly one key was deleted, so a delete of two or more rows never
            // passes the key test below and only reaches the grid refresh.
            int planningConditionKey = 0;

            // The grid state is found by a partial control name, so any control whose name
            // contains this text is matched.
            GridState gState = (GridState)GetControlValueContaining("gPlanConds");
            if (gState != null)
            {
                // Only a single deleted key is examined; with an empty DeletedKeys list or several
                // keys the key remains 0.
                if (gState.DeletedKeys.Count == 1)
                {
                    planningConditionKey = (int)gState.DeletedKeys[0];
                }

                // Keys of 1 or less skip every check and DeleteGridRows is never called; the grid
                // is only refreshed.
                if (planningConditionKey > 1)
                {
                    // The component is created from its type name and cast; a null result leads to
                    // the cannot-create message below.
                    IPlanningCondition ipc = (IPlanningCondition)this.NewComponent("Welririx.CDR.Building.PlanningCondition");
                    if (ipc != null)
                    {
                        ipc.PlanningConditionKey = planningConditionKey;
                        // The load result replaces the initial Success, so a failed load is
                        // returned to the caller after the message box is shown.
                        result = ipc.LoadByKey();

                        // A load that succeeds but reports no data found is treated like a failure
                        // and shows the cannot-load message.
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            // Deletion needs two conditions at once: the status must keep the
                            // condition text editable, and no log entries may exist. An editable
                            // condition with one log entry is refused with the status-changed
                            // message.
                            if (ipc.Status.IsConditionTextEditable)
                            {
                                if (ipc.PlanningConditionLogEntries.Count == 0)
                                {
                                    // This is the only path that actually removes rows, and its
                                    // result becomes the method's return value.
                                    result = this.DeleteGridRows(gState);
                                }
                                else
                                {
                                    this.OpenMessageBox("Cannot delete planning condition after status has been changed.");
                                }
                            }
                            else
                            {
                                this.OpenMessageBox("Non text editable planning condition cannot be deleted.");
                            }
                        }
                        else
                        {
                            this.OpenMessageBox("Cannot load deleted planning condition");
                        }
                    }
                    else
                    {
                        this.OpenMessageBox("Cannot create planning condition component.");
                    }
                }
                // Runs whether rows were deleted or refused, so the grid is redrawn after any
                // delete attempt that found a grid state.
                gState.Refresh(true);
            }
            return result;
        }

        /// <summary>
        /// Called to launch the Applicant CheckIn Applet.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnApplicantCheckIn()
        {
            Result result = Result.Success;
            // Each launcher below follows this pattern. When the BuildingApplication component is
            // missing, the launcher opens nothing and returns Success.
            IBuildingApplication appl = (IBuildingApplication)this.CompList.GetByID("BuildingApplication");
            if (appl != null)
            {
                // The application is passed as the single argument, and the null close delegate
                // means no handler here runs when the child applet closes.
                result = this.CallChildApplet("Welririx.CDR.Building.BldgPlanCopyApplicantCheckInApplet", null, new object[] { appl });
            }
            return result;
        }

        /// <summary>
        /// Called to launch the Applicant CheckOut Applet.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnApplicantCheckOut()
        {
            Result result = Result.Success;
            IBuildingApplication appl = (IBuildingApplication)this.CompList.GetByID("BuildingApplication");
            if (appl != null)
                result = this.CallChildApplet("Welririx.CDR.Building.BldgPlanCopyApplicantCheckOutApplet", null, new object[] { appl });
            return result;
        }

        /// <summary>
        /// Called to launch the Outsource CheckIn Applet.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnOutsourceCheckIn()
        {
            Result result = Result.Success;
            IBuildingApplication appl = (IBuildingApplication)this.CompList.GetByID("BuildingApplication");
            if (appl != null)
                result = this.CallChildApplet("Welririx.CDR.Building.BldgPlanCopyOutsourceCheckInApplet", null, new object[] { appl });
            return result;
        }

        /// <summary>
        /// Called to launch the OutSource Plan CheckOut Applet.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnOutsourceCheckOut()
        {
            Result result = Result.Success;
            IBuildingApplication appl = (IBuildingApplication)this.CompList.GetByID("BuildingApplication");
            if (appl != null)
                result = this.CallChildApplet("Welririx.CDR.Building.BldgPlanCopyOutsourceCheckOutApplet", null, new object[] { appl });
            return result;
        }

        /// <summary>
        /// Called to launch the OnCopyInfo Applet.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnCopyInfo()
        {
            Result result = Result.Success;
            IBuildingApplication appl = (IBuildingApplication)this.CompList.GetByID("BuildingApplication");
            if (appl != null)
                result = this.CallChildApplet("Welririx.CDR.Building.BldgPlanCopyEditApplet", null, new object[] { appl });
            return result;
        }

        /// <summary>
        /// Called to launch the OnCopyStatus Applet.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnCopyStatus()
        {
            Result result = Result.Success;
            IBuildingApplication appl = (IBuildingApplication)this.CompList.GetByID("BuildingApplication");
            if (appl != null)
                result = this.CallChildApplet("Welririx.CDR.Building.BldgPlanCopyStatusApplet", null, new object[] { appl });
            return result;
        }

        /// <summary>
        /// Applies two independent constraint lookups for the current process state, one for the
        /// asset/location boxes and one for the primary applicant name boxes. Required marks the
        /// boxes as required, Hide makes them invisible, and Off or any other value leaves them
        /// unchanged. Nothing here changes result, so the method returns Success.
        /// </summary>
        private Result InitialLoadCheckConstraints(string loadingPage)
        {
            Result result = Result.Success;

            IBuildingApplication appl = (IBuildingApplication)this.CompList.GetByID("BuildingApplication");      
            // The page name must match exactly, so loads of any other page leave the header
            // controls untouched.
            if (appl != null && loadingPage == "BldgApplicationViewerHeader")
            {
                // Process state keys of 1 or less skip both constraint lookups.
                if (appl.ProcessState.ProcessStateKey > 1)
                {
                    //check asset constraint
                    CDRConstraintsEnum ct = GetConstraint(appl.ProcessState.ProcessStateKey, CDRConstraintControlEnum.Asset);
                    switch (ct)
                    {
                        case CDRConstraintsEnum.Off:
                            break;

                        case CDRConstraintsEnum.Required:
                            // Each box is looked up by its decorated name and skipped when absent,
                            // so a header without one of these boxes still gets the others marked.
                            EditBox ebaddress = (EditBox)this.FindControl(this.GetDecoratedName("ebAddress"));
                            if (ebaddress != null)
                            {
                                ebaddress.Required = true;
                            }
                            // Required marks four boxes (address, parcel, property and asset); the
                            // location box is not among them.
                            EditBox ebparcel = (EditBox)this.FindControl(this.GetDecoratedName("ebParcel"));
                            if (ebparcel != null)
                            {
                                ebparcel.Required = true;
                            }
                            EditBox ebproperty = (EditBox)this.FindControl(this.GetDecoratedName("ebProperty"));
                            if (ebproperty != null)
                            {
                                ebproperty.Required = true;
                            }
                            EditBox ebasset = (EditBox)this.FindControl(this.GetDecoratedName("ebAsset"));
                            if (ebasset != null)
                            {
                                ebasset.Required = true;
                            }
                            break;

                        // Hide acts on five boxes, adding the location box to the four that
                        // Required marks.
                        case CDRConstraintsEnum.Hide:
                            EditBox ebHideadd = (EditBox)this.FindControl(this.GetDecoratedName("ebAddress"));
                            if (ebHideadd != null)
                            {
                                ebHideadd.Visible = false;
                            }                           
                            EditBox ebHidePar = (EditBox)this.FindControl(this.GetDecoratedName("ebParcel"));
                            if (ebHidePar != null)
                            {
                                ebHidePar.Visible = false;
                            }              
                            EditBox ebHideProper = (EditBox)this.FindControl(this.GetDecoratedName("ebProperty"));
                            if (ebHideProper != null)
                            {
                                ebHideProper.Visible = false;
                            }
                            EditBox ebHideLocation = (EditBox)this.FindControl(this.GetDecoratedName("ebLocation"));
                            if (ebHideLocation != null)
                            {
                                ebHideLocation.Visible = false;
                            }
                            EditBox ebHideAsset = (EditBox)this.FindControl(this.GetDecoratedName("ebAsset"));
                            if (ebHideAsset != null)
                            {
                                ebHideAsset.Visible = false;
                            }
                            break;

                        default:
                            //no constraint found for process state skip
                            break;
                    }

                    //primary applicants constraint
                    ct = this.GetConstraint(appl.ProcessState.ProcessStateKey, CDRConstraintControlEnum.AssocApplicants);
                    // The applicant constraint uses the same process state key but acts only on
                    // the primary applicant first and last name boxes.
                    switch (ct)
                    {
                        case CDRConstraintsEnum.Off:                            
                            break;
                        case CDRConstraintsEnum.Required:
                            EditBox ebApplnameFirst = (EditBox)this.FindControl(this.GetDecoratedName("ebPrimaryAppl"));
                            if (ebApplnameFirst != null)
                            {
                                ebApplnameFirst.Required = true;
                            }
                            EditBox ebApplnameLast = (EditBox)this.FindControl(this.GetDecoratedName("ebPrimaryApplLastName"));
                            if (ebApplnameLast != null)
                            {
                                ebApplnameLast.Required = true;
                            }
                            break;
                        case CDRConstraintsEnum.Hide:
                            EditBox ebApplnameFirstHide = (EditBox)this.FindControl(this.GetDecoratedName("ebPrimaryAppl"));
                            if (ebApplnameFirstHide != null)
                            {
                                ebApplnameFirstHide.Visible = false;
                            }
                            EditBox ebApplnameLastHide = (EditBox)this.FindControl(this.GetDecoratedName("ebPrimaryApplLastName"));
                            if (ebApplnameLastHide != null)
                            {
                                ebApplnameLastHide.Visible = false;
                            }
                            break;
                        default:
                            //no constraint found for process state skip
                            break;
                    }

                }
            }
            
            return result;
        }

        /// <summary>
        /// Opens an asset viewer for the application's asset. The application is loaded on demand,
        /// and nothing opens when the asset key is 1 or less or the component is missing.
        /// </summary>
        public Result OnAssetInfoViewer()
        {
            Result result = Result.Success;
            IBuildingApplication buildAppl = (IBuildingApplication)this.CompList.GetByID("BuildingApplication");
            
            if (buildAppl != null)
            {
                if (!buildAppl.IsLoaded)
                {
                    buildAppl.LoadByKey();
                }
                int assetKey = buildAppl.Asset.AssetKey;
                if (assetKey > 1)
                {                    
                    // The viewer is chosen from the linear range. If both From and To are 0 or
                    // below, for example -1 and 0, the plain asset viewer gets only the key.
                    // Otherwise, for example From 0 and To 250, the roadway viewer gets the key,
                    // both distances and true.
                    if (buildAppl.LinearFromFeet <= 0 && buildAppl.LinearToFeet <= 0)
                    {
                        result = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, new object[] { buildAppl.Asset.AssetKey});
                    }
                    else
                    {
                        result = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, new object[] { buildAppl.Asset.AssetKey, buildAppl.LinearFromFeet, buildAppl.LinearToFeet, true });
                    }                    
                }                
            }

            return result;
        }


        /// <summary>
        /// Opens the billing account viewer for the application's account. When the account is 1 or
        /// less, the method shows a stop message and still returns Success. When the component is
        /// missing, it returns an error result with code 1.
        /// </summary>
        public Result OnManageAccount()
        {
            // Check whether or not there is any atleast one application selected. 

            Result result = Result.Success;
            IBuildingApplication appl = (IBuildingApplication)this.CompList.GetByID("BuildingApplication");
            if (appl != null)
            {
                if (appl.Application.Account > 1)
                {
                    result = CallChildApplet("Welririx.Billing.AccountInformationViewerApplet", null, new object[] { appl.Application.Account});
                }
                else
                {
                    OpenMessageBox("No Account Available", CmdShowMessageBox.MessageBoxType.Stop);
                }
            }
            else
            {
                result = new Result(this, 1, ResultSeverity.Error, "Application came from CompList as null.");
            }

            return result;
        }

        /// <summary>
        /// Searches building applications and shows the first match.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnSearchApplications()
        {
            Result result = Result.Success;

            // Three components take part: one holds the entered name and number criteria, one
            // displays the selected match and one holds the search results.
            IBuildingApplication searchAppl = (IBuildingApplication)this.CompList.GetByID(m_COMPID_BLDGapp_Search);
            IBuildingApplication viewAppl = (IBuildingApplication)this.CompList.GetByID(m_APPL);
            // Clearing the viewed application first means a search that finds nothing or fails
            // leaves no earlier record loaded.
            viewAppl.Clear();

            IBuildingApplicationCollection searchCollection = (IBuildingApplicationCollection)this.CompList.GetByID(m_COMPID_BLDGapp_SearchColl);

            if ((searchCollection != null) && (searchAppl != null) && (viewAppl != null))
            {
                //search params for building application
                DBOperativeCollection applOperCollection = new DBOperativeCollection();
                // This collection only scopes the search to building applications and is not
                // counted when deciding whether criteria were entered.
                applOperCollection.Add(new IDOperativeByCommonID("CDR.Building", m_APPL));
                //search params for building definition
                DBOperativeCollection buildingOperCollection = new DBOperativeCollection();

                // Name and number are added only when non-empty, each as a Contains match, so
                // entering part of a number such as "0042" matches any number containing it.
                if (searchAppl.ApplicationName != null && searchAppl.ApplicationName.Length > 0)
                {
                    buildingOperCollection.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.ApplicationName", ComparisonOperator.Contains, searchAppl.ApplicationName));
                }
                if (searchAppl.ApplicationNumber != null && searchAppl.ApplicationNumber.Length > 0)
                {
                    buildingOperCollection.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.ApplicationNumber", ComparisonOperator.Contains, searchAppl.ApplicationNumber));
                }
                // Address criteria come from the child address search applet; if that applet is
                // not found, both address collections stay empty and only name and number criteria
                // can trigger a search.
                VisualDelegate applet = this.FindChild("Welririx.Property.AddressSearchApplet");
                VisualApplet vapplet = null;
                DBOperativeCollection associatedPropOperCollection = new DBOperativeCollection();
                DBOperativeCollection AddressOperCollection = new DBOperativeCollection();

                if (applet != null && associatedPropOperCollection != null && AddressOperCollection != null)
                {
                    if (result.IsSuccess)
                    {
                        // A separate applet instance is built from this page and the child's
                        // AppletID and Moniker so its GetSearchParams can read this applet's
                        // control values.
                        result = VisualApplet.GetAppletInstance(
                            out vapplet,
                            new VisualContext(
                            null,
                            this.Page,
                            null,
                            applet.AppletID,
                            applet.Moniker,
                            this.VContext.Data));
                    }
                    if (vapplet != null && result.IsSuccess)
                    {
                        // The same control values are read twice, once against the associated
                        // property address and once against the application's own address. The
                        // second read runs only if the first succeeded.
                        result = vapplet.GetSearchParams(this.VContext.ControlValues.GetEnumerator(), "CDR.Building", "BuildingApplication.AssociatedProperties.Address", null, associatedPropOperCollection, null, false);
                    }

                    if (vapplet != null && result.IsSuccess)
                    {
                        result = vapplet.GetSearchParams(this.VContext.ControlValues.GetEnumerator(), "CDR.Building", "BuildingApplication.Address", null, AddressOperCollection, null, false);
                    }

                    // The linked-location filter is added only when associated property criteria
                    // already exist, so it can never be the sole criterion that triggers a search.
                    if (associatedPropOperCollection.Count > 0)
                    {
                        associatedPropOperCollection.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.AssociatedProperties.isLinkedLocation", ComparisonOperator.Equals, "Y"));
                    }                    
                }
                // A search runs only when at least one name, number or address criterion exists;
                // otherwise the NeedSearchParams message is shown.
                if (buildingOperCollection.Count > 0 || AddressOperCollection.Count > 0 || associatedPropOperCollection.Count > 0)
                {
                    result = searchCollection.LoadByLinkedAssociatedAddress(applOperCollection, buildingOperCollection, AddressOperCollection, associatedPropOperCollection, 101);
                    if (result.IsSuccess)
                    {
                        if (searchCollection.Count > 0)
                        {
                            // The index is reset to 0 and the first match is loaded. Later steps
                            // add their results with += so one failure does not hide the others.
                            this.CurrentlyViewedApplicationIndex = 0;
                            viewAppl.BuildingApplicationKey = (Int32)searchCollection[0].PrimaryKey;
                            result += viewAppl.LoadByKey();
                            result += SetPrimaryApplicant();
                            // The account number is set only when the current user has the named
                            // server license.
                            if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                                result += base.SetAccountNumber(viewAppl.Application.Account);
                            // Next and Previous are enabled only when there are at least two
                            // matches.
                            if (searchCollection.Count > 1)
                            {
                                this.DisableNextAndPreviousButton(false);
                            }
                            else
                            {
                                this.DisableNextAndPreviousButton(true);
                            }

                            //check if user has access for this tab
                            bool tabAccess = this.CurrentUser.HaveAccRight("CDR/Building/Application Types/"
                                + viewAppl.ApplicationType.ApplicationType + "/Application/View Application/View Application",
                                "CDR/Building/Status Codes/Application/View Application/View/Status/"
                                + viewAppl.BuildingApplicationStatus.Code);

                            //store access rights
                            base.HasViewAccess = tabAccess;

                            // Runs after HasViewAccess is stored so the navigation bar buttons
                            // reflect this record's rights, and Assert is called on the result.
                            this.SetNavBarButtonAccess().Assert();
                            // Without view rights, the record is cleared, the blank group box is
                            // swapped in with a title and ViewDisabled is set. If the loaded title
                            // string holds a {0} placeholder, String.Format fills it with the
                            // application number.
                            if (!tabAccess)
                            {

                                string messageText = null;
                                result += LoadLocalString(ref messageText, "GBInfoTitle");
                                if (messageText != null && messageText.Length > 0)
                                {
                                    messageText = String.Format(messageText, viewAppl.ApplicationNumber);
                                }

                                result += viewAppl.Clear();
                                result += SwapView(m_UCCID_InformationUCC, this.PagePath + "/BuildingInformationViewerBlankGB.ascx");
                                result += this.SetBlankGBTitle(messageText, true);
                                ViewDisabled = true;
                            }
                            else
                            {
                                // The information view is swapped in only if collapsing the search
                                // group box left the result successful.
                                result += CollapseSearchGB();
                                if (result.IsSuccess)
                                {
                                    result += SwapView(m_UCCID_InformationUCC, this.PagePath + "/BuildingInformationViewerSwap.ascx");
                                    result += this.SetViewerTitle(false);
                                    ViewDisabled = false;
                                }
                            }
                        }
                        else
                        {
                            // With no matches, the buttons are disabled, the blank view is shown
                            // and its label, when present, reads "No record found."
                            result += this.DisableNextAndPreviousButton(true);
                            result += SwapView(m_UCCID_InformationUCC, this.PagePath + "/BuildingInformationViewerBlankGB.ascx");
                            Label labelNoAccess = (Label)this.FindControl(this.GetDecoratedName("labelNoAccess"));
                            if (labelNoAccess != null)
                            {
                                labelNoAccess.Text = "No record found.";
                            }
                        }
                        // Runs for any successful search, so the search text also reports a count
                        // of zero.
                        result += this.SetSearchText(searchCollection.Count);
                    }
                }
                else
                {
                    result += DisplayMessage("NeedSearchParams");
                }

            }
            return result;
        }

        /// <summary>
        /// Shows the previous application of the search result.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnViewPrevious()
        {
            Result result = Result.Success;

            //decrement Index and get BuildingApplicationKey, load appl
            if (this.CurrentlyViewedApplicationIndex > 0)
            {
                IBuildingApplication viewAppl = (IBuildingApplication)this.CompList.GetByID(m_APPL);
                IBuildingApplicationCollection searchCollection = (IBuildingApplicationCollection)this.CompList.GetByID(m_COMPID_BLDGapp_SearchColl);

                if ((viewAppl != null) && (searchCollection != null))
                {                    
                    // The pre-decrement moves the index before loading, so from index 2 element 1
                    // is loaded. The index stays moved even if the load fails.
                    viewAppl.BuildingApplicationKey = (Int32)searchCollection[--this.CurrentlyViewedApplicationIndex].PrimaryKey;

                    result = viewAppl.LoadByKey();
                    result += SetPrimaryApplicant();
                    //check if user has access for this tab
                    bool tabAccess = this.CurrentUser.HaveAccRight("CDR/Building/Application Types/"
                        + viewAppl.ApplicationType.ApplicationType + "/Application/View Application/View Application",
                        "CDR/Building/Status Codes/Application/View Application/View/Status/"
                        + viewAppl.BuildingApplicationStatus.Code);

                    //store access rights
                    base.HasViewAccess = tabAccess;

                    this.SetNavBarButtonAccess().Assert();
                    if (!tabAccess)
                    {
                        string messageText = null;
                        result += LoadLocalString(ref messageText, "GBInfoTitle");
                        if (messageText != null && messageText.Length > 0)
                        {
                            messageText = String.Format(messageText, viewAppl.ApplicationNumber);
                        }

                        result += viewAppl.Clear();
                        // ViewDisabled records that the blank group box is showing. The blank view
                        // is swapped in only on the change from enabled, and an already blank view
                        // just gets its title updated with the false flag.
                        if (!ViewDisabled)
                        {
                            result += SwapView(m_UCCID_InformationUCC, this.PagePath + "/BuildingInformationViewerBlankGB.ascx");
                            result += this.SetBlankGBTitle(messageText, true);
                            ViewDisabled = true;
                        }
                        else
                        {
                            result += SetBlankGBTitle(messageText, false);   
                        }
                    }
                    else
                    {
                        // When the previous record was blocked, the information view is swapped
                        // back in. Otherwise the header and tab page controls are swapped again so
                        // they show the new record, and WasLastShown is set.
                        if (ViewDisabled)
                        {
                            result += SwapView(m_UCCID_InformationUCC, this.PagePath + "/BuildingInformationViewerSwap.ascx");
                            ViewDisabled = false;
                        }
                        else
                        {
                            result += SwapView(uccHeaderDecoratedID + "uccHeader", this.PagePath + "/BldgApplicationViewerHeader.ascx");
                            result += SwapView(uccHeaderDecoratedID + "uccTabPages", this.PagePath + "/BldgApplicationViewerTabPages.ascx");
                            WasLastShown = true;
                        }
                        // Header text and viewer title are updated only when every step so far
                        // succeeded.
                        if (result.IsSuccess)
                        {
                            result += this.SetHeaderAreaText();
                            result += this.SetViewerTitle(false);
                        }
                    }

                }
            }
            else
            {
                result += DisplayMessage("FirstRecord");
            }

            return result;
        }


        /// <summary>
        /// Shows the next application of the search result.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnViewNext()
        {
            Result result = Result.Success;
            IBuildingApplication viewAppl = (IBuildingApplication)this.CompList.GetByID(m_APPL);
            IBuildingApplicationCollection searchCollection = (IBuildingApplicationCollection)this.CompList.GetByID(m_COMPID_BLDGapp_SearchColl);

            // Unlike the previous-record handler, the component checks come before the bounds
            // check, so missing components return Success with no message.
            if ((viewAppl != null) && (searchCollection != null))
            {
                // The upper bound is Count - 1. With 3 matches and index 1 the index moves to 2,
                // and at index 2 the LastRecord message is shown.
                if (this.CurrentlyViewedApplicationIndex < (searchCollection.Count - 1))
                {
                    // The pre-increment changes the index before loading, mirroring the decrement
                    // in the previous-record handler.
                    viewAppl.BuildingApplicationKey = (Int32)searchCollection[++this.CurrentlyViewedApplicationIndex].PrimaryKey;

                    result = viewAppl.LoadByKey();
                    result += SetPrimaryApplicant();
                    //check if user has access for this tab
                    bool tabAccess = this.CurrentUser.HaveAccRight("CDR/Building/Application Types/"
                        + viewAppl.ApplicationType.ApplicationType + "/Application/View Application/View Application",
                        "CDR/Building/Status Codes/Application/View Application/View/Status/"
                        + viewAppl.BuildingApplicationStatus.Code);

                    //store access rights
                    base.HasViewAccess = tabAccess;

                    this.SetNavBarButtonAccess().Assert();
                    if (!tabAccess)
                    {
                        string messageText = null;
                        result += LoadLocalString(ref messageText, "GBInfoTitle");
                        if (messageText != null && messageText.Length > 0)
                        {
                            messageText = String.Format(messageText, viewAppl.ApplicationNumber);
                        }

                        result += viewAppl.Clear();
                        if (!ViewDisabled)
                        {
                            result += SwapView(m_UCCID_InformationUCC, this.PagePath + "/BuildingInformationViewerBlankGB.ascx");
                            result += this.SetBlankGBTitle(messageText, true);
                            ViewDisabled = true;
                        }
                        else
                        {
                            result += SetBlankGBTitle(messageText, false);                            
                        }
                    }
                    else
                    {
                        if (ViewDisabled)
                        {
                            result += SwapView(m_UCCID_InformationUCC, this.PagePath + "/BuildingInformationViewerSwap.ascx");
                            ViewDisabled = false;
                        }
                        else
                        {
                            result += SwapView(uccHeaderDecoratedID + "uccHeader", this.PagePath + "/BldgApplicationViewerHeader.ascx");
                            result += SwapView(uccHeaderDecoratedID + "uccTabPages", this.PagePath + "/BldgApplicationViewerTabPages.ascx");
                            WasLastShown = true;
                        }
                        if (result.IsSuccess)
                        {
                            result += this.SetHeaderAreaText();
                            result += this.SetViewerTitle(false);
                        }

                    }
                }
                else
                {
                    result += DisplayMessage("LastRecord");
                }

            }

            return result;
        }

        /// <summary>
        /// Resets the viewer to its empty state. It clears the viewed application, the criteria and
        /// the results, and reloads the read-only address applet with the cleared address key. It
        /// then blanks every search control, disables the action and navigation buttons and shows
        /// the blank information view.
        /// </summary>
        public Result OnClear()
        {
            Result result = Result.Success;
            IBuildingApplication searchAppl = (IBuildingApplication)this.CompList.GetByID(m_COMPID_BLDGapp_Search);
            IBuildingApplication viewAppl = (IBuildingApplication)this.CompList.GetByID(m_APPL);
            IBuildingApplicationCollection searchCollection = (IBuildingApplicationCollection)this.CompList.GetByID(m_COMPID_BLDGapp_SearchColl);
            //clear the component
            if (viewAppl != null)
            {
                result = viewAppl.Clear();
                if (result.IsSuccess)
                {
                    VisualDelegate applet = this.FindChild("Welririx.Property.AddressPrimaryReadOnlyApplet");
                    if (applet != null)
                    {
                        result += this.CallChildApplet(applet, "LoadPrimaryKey", new Object[] { viewAppl.Address.AddressKey });
                    }
                }
            }
            if (searchAppl != null)
                result += searchAppl.Clear();
            if (searchCollection != null)
                result += searchCollection.Clear();
           
            //clear values
            IDictionaryEnumerator enumerator = this.VContext.ControlValues.GetEnumerator();
            // Keys are gathered into a list before any value is set, so the values are not changed
            // while the enumerator is walking them.
            ArrayList arrayClear = new ArrayList();
            while (enumerator.MoveNext())
            {
                // IndexOf matches the prefixes anywhere in the key, not only at its start.
                if (enumerator.Key.ToString().IndexOf("SearchEdit_") != -1 ||
                    enumerator.Key.ToString().IndexOf("SearchCheck_") != -1 ||
                    enumerator.Key.ToString().IndexOf("SearchRange_") != -1)
                    arrayClear.Add(enumerator.Key.ToString());
            }

            foreach (object key in arrayClear)
            {
                // Edit boxes are set to an empty string, check boxes to false, and any other
                // collected key is treated as a search range.
                if (((string)key).IndexOf("SearchEdit_") != -1)
                {
                    // Each set replaces result, and the check at the end of the loop stops
                    // clearing at the first failed set.
                    result = SetControlValue((string)key, "");
                }
                else if (((string)key).IndexOf("SearchCheck_") != -1)
                {
                    result = SetControlValue((string)key, false);
                }
                else
                {
                    SearchRange range = GetControlValue((string)key) as SearchRange;
                    foreach (object o in range.Items)
                    {

                        if (o is EditBox)
                        {
                            // Range edit boxes are cleared through page commands, which do not
                            // change result and so cannot stop the loop.
                            Page.AddCommand(new CmdSetControlValue(((EditBox)o).ID, ""));
                        }                        
                    }                    
                }
                if (!result.IsSuccess)
                    break;

            }
            // The action button is disabled because no application is shown after clearing.
            result += this.Page.AddCommand(new CmdSetInternalButtonDisabled("btAction", true)); ;
            result += this.DisableNextAndPreviousButton(true);
            result += this.SwapView(m_UCCID_InformationUCC, this.PagePath + "/BuildingInformationViewerBlank.ascx");
            return result;
        }

        /// <summary>
        /// Called to launch the Application No Popup Applet.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnApplicationNoPopup()
        {
            Result result = Result.Success;
            // OnApplicationNoClosed is passed as the close handler, so the popup's selection comes
            // back through it; true is the popup's only argument.
            result = this.CallChildApplet("Welririx.CDR.Building.BldgApplicationsPopupApplet", new EventDelegate(OnApplicationNoClosed), new object[] { true});

            return result;
        }

        /// <summary>
        /// Only a GridState in the first argument is used. Its selected key is written into the
        /// control whose name contains EBApplicationNumber, and any other arguments are ignored.
        /// </summary>
        public Result OnApplicationNoClosed(params object[] obj)
        {
            Result result = Result.Success;
            if (obj.Length > 0 && obj[0] is GridState)            
            {
                GridState state = (GridState)obj[0];
                result += this.SetControlValueContaining(("EBApplicationNumber"), state.SelectedKey);
            }            
            return result;
        }

        /// <summary>
        /// The map drawer button stays disabled unless the application key is above 1 and both
        /// access checks pass. The first check uses the application type path and the second the
        /// status code path. The disable command is always sent, including when the component is
        /// missing.
        /// </summary>
        private Result SetAccessMapDrawerButton()
        {
            Result result = Result.Success;
            bool enabled = false;
            IBuildingApplication Appl = (IBuildingApplication)this.CompList.GetByID(m_APPL);
            if (Appl != null)
            {
                if (Appl.BuildingApplicationKey > 1)
                {
                    enabled =
                    this.CurrentUser.HasAccess("CDR", "Building", "Application Types", Appl.ApplicationType.ApplicationType, m_COMPID_Application, "View Application", "View Map")
                    && this.CurrentUser.HasAccess("CDR", "Building", "Status Codes", m_COMPID_Application, "View Application", "View Map", "Status", Appl.BuildingApplicationStatus.Code);
                }
            }
            result += this.Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetInternalButtonDisabled("btnMapDrawer", !enabled));
            return result;
        }

    }
}
