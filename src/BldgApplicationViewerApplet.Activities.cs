/*
 * Implements the toolbar and popup actions of the building application viewer. Most actions fetch
 * the building application component from CompList by m_APPL, require its key to be greater than
 * 1, and open a child applet with the key or application number. Most child applets get
 * OnApplicationReload, OnUpdateInspectionGrid, OnUpdateReviewGrid, UpdateAddress or UpdateFees as
 * the callback, so the component is reloaded and the viewer redisplayed when the popup closes.
 * Selection helpers read selected grid rows to collect inspection, review or condition keys, and
 * the payment actions act on the payment with the highest key. The property, parcel and address
 * viewers store the source control ID in session under SessionPopupSource, the entry
 * ConditionPopupClosed reads and removes. The private helpers queue client commands on Page to set
 * group box titles and enable or disable buttons.
 */
#region NameSpaces Included
using System;
using System.Web;
using Welririx.CDR;
using Welririx.CDR.Building;
using Welririx.Core;
using Welririx.Property;
using Welririx.Resources;
using Welririx.Search;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using TS_UI_Web = Welririx.UI.Web;
using Welririx.UI.Web;
using System.Collections;
#endregion

namespace Welririx.CDR.Building
{
    public partial class BldgApplicationViewerApplet : ApplicationViewerBaseApplet
    {
        #region Public Methods

        #region Reloading/Handling Popups

        /// <summary>
        /// Handles/Reloads the page on child review popup exit.
        /// </summary>
        /// <param name="info">Optional. Determines which result was chosen on exit.</param>
        public Result ConditionPopupClosed(params object[] info)
        {
            // The conditions grid is looked up first so a chosen condition type key can be written
            // into its editor record. If the grid is missing, only the code column is still
            // applied.
            GridState gConditions = FindGridState("gConditions");
            // Work is done only when the popup passes back a GridState as its first value and a
            // source control was recorded in session. Otherwise the method returns Success and
            // changes nothing.
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                string _ctrlToSelect = (String)VContext.Session[SessionPopupSource];
                // The session entry is removed right away, so a later popup exit cannot reuse a
                // stale source control ID.
                VContext.Session.Remove(SessionPopupSource);
                GridState gd = info[0] as GridState;
                if (gd != null && gd.SelectedRows.Count > 0)
                {
                    GridState.GridRow currentRow;
                    foreach (GridState.GridRow elem in gd.SelectedRows)
                    {
                        currentRow = elem;
                        // Each cell of every selected row is matched by its Bind path. Cells whose
                        // column has no ID are skipped.
                        foreach (GridState.GridCell gridCell in currentRow.Cells)
                        {
                            if (gridCell.Column.ID != null)
                            {
                                if (gridCell.Column.Bind.CompareTo("ConditionType.ConditionTypeKey") == 0)
                                {
                                    // The cell text goes through int.Parse, so it must hold an
                                    // integer; any other text throws.
                                    int RecordKey = int.Parse((gridCell.Value).ToString());
                                    // A key of 1 or less counts as no record, the same rule this
                                    // class applies to application, payment and location keys. For
                                    // example, a key of 7 is written into the editor record and
                                    // the m_KeyFromPopup flag is saved as true.
                                    if (RecordKey > 1 && gConditions != null)
                                    {
                                        // Editor Record
                                        gConditions.SetCellValue("_EDITOR_RECORD_", gConditions.Columns[10], RecordKey);
                                        // The flag is stored through SaveStateValue only when a
                                        // key was actually written to the editor record.
                                        SaveStateValue(m_KeyFromPopup, true);
                                    }
                                }
                                else if (gridCell.Column.Bind.CompareTo("ConditionType.Code") == 0)
                                {
                                    // The condition code goes to the control whose ID was recorded
                                    // in session, not to a fixed control.
                                    SetControlValue(_ctrlToSelect, gridCell.Value.ToString());
                                }

                            }
                        }
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Generates a new Notification
        /// </summary>
        public Result OnGenerateNotification()
        {
            // The application number, not the key, is passed to the notifications applet. No
            // callback is given, so this viewer does not reload when that applet closes.
            Result Result = Welririx.Core.Result.Success;
            IBuildingApplication Appl = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (Appl != null && Appl.BuildingApplicationKey > 1)
            {
                Result = CallChildApplet("Welririx.GIS.BldgNotificationsApplet", null, new object[] { Appl.ApplicationNumber });
            }
            return Result;
        }

        /// <summary>
        /// Reloads the page on child change address popup exit.
        /// </summary>
        /// <param name="obj">Null</param>
        public Result UpdateAddress(params object[] obj)
        {

            // Results of the load and the three refresh steps are combined with +=. Every step
            // runs even when an earlier one fails, and the returned result carries all of them.
            Result result = Welririx.Core.Result.Success;

            IBuildingApplication bBldg = (IBuildingApplication)CompList.GetByID(m_APPL);

            // Reloading the Building Component if we find it.
            if (bBldg != null)
            {
                // Reloading the component by key first lets the grid and address refreshes below
                // see the data changed in the popup.
                result += bBldg.LoadByKey();
            }

            //This is a multi component applet
            result += RefreshAssociatedLocations();
            result += RefreshLinkedLocations();
            result += ReloadAddressApplets();

            return result;
        }

        /// <summary>
        /// DelegateMethod: Opens the Change Address Applet.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnChangeAddress()
        {
            // With a key of 1 or less nothing opens and Success is returned. Only a missing
            // component is reported as an error.
            Result result = Welririx.Core.Result.Success;
            IBuildingApplication bldgAppl = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (bldgAppl != null)
            {
                if (bldgAppl.BuildingApplicationKey > 1)
                {
                    // UpdateAddress is the callback, so on popup exit the component is reloaded
                    // and the location grids and address applets are refreshed.
                    result = CallChildApplet("Welririx.CDR.Building.BldgChangeSitePropertyApplet", new EventDelegate(UpdateAddress),
                        bldgAppl.BuildingApplicationKey);
                }
            }
            else
            {
                result = new Result(this, 1, ResultSeverity.Error, "Building Application came from CompList as null.");
            }

            return result;
        }

        /// <summary>
        ///  Opens the Bulk Add Applet 
        /// </summary>
        /// <returns>Result</returns>
        public Result OnGroupAdd()
        {
            Result result = Welririx.Core.Result.Success;

            // The component is reloaded by key before the bulk add applet opens. When the key is 1
            // or less, the result of that load is what gets returned.
            IBuildingApplication bBldg = (IBuildingApplication)CompList.GetByID(m_APPL);
            // Reloading the Building Component if we find it.
            result = bBldg.LoadByKey();

            if (bBldg != null && bBldg.BuildingApplicationKey > 1)
            {
                // OnApplicationReload is the callback, giving a full clear and reload after the
                // bulk add applet closes.
                result = CallChildApplet("Welririx.CDR.Building.BldgBulkAddApplet", new EventDelegate(OnApplicationReload), bBldg.BuildingApplicationKey);
            }

            return result;
        }

        /// <summary>
        /// Opens the Inspection Result Applet.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnRecordInspectionResults()
        {
            Result result = Welririx.Core.Result.Success;
            // GetMultipleInspectionKeys returns null when nothing is selected. That case shows a
            // message box instead of opening an applet.
            int[] multiKeys = GetMultipleInspectionKeys();
            if (multiKeys != null)
            {
                // One selected inspection opens the single result applet with a plain int key. Two
                // or more open the group applet with the whole key array. Both report back to
                // OnUpdateInspectionGrid.
                if (multiKeys.Length == 1)
                {
                    CallChildApplet("Welririx.CDR.Building.BldgInspectionRecordResultApplet", new EventDelegate(OnUpdateInspectionGrid), multiKeys[0]);
                }
                else
                {
                    CallChildApplet("Welririx.CDR.Building.BldgInspectionRecordResultGroupApplet", new EventDelegate(OnUpdateInspectionGrid), multiKeys);
                }
            }
            else
            {
                OpenMessageBox(LoadLocalString("NoRowsSelectedInGrid"));
            }

            return result;
        }

        /// <summary>
        /// On Child Record Even popup exit recombines the Building/Condition components, after a save was performed on the child.
        /// This forces the parent to refresh data.
        /// </summary>
        public Result OnUpdateInspectionGrid(params object[] vals)
        {
            // Refreshing happens only when the child passes back the boolean true as its first
            // value. With no values or false, Success is returned untouched.
            Result result = Welririx.Core.Result.Success;

            // Building Application
            if ((vals.Length > 0) && (bool)vals[0])
            {
                //Only Refresh the Inspection Grid
                if (result.IsSuccess)
                {
                    // The grid is found by its decorated name. Its selections are cleared and the
                    // inspections reloaded from the component before Refresh reads them.
                    GridState inspGridState = (GridState)GetControlValContaining(GetDecoratedName("gInspections"));
                    if (inspGridState != null)
                    {
                        result = inspGridState.ClearSelections();

                        IBuildingApplication bldgAppl = (IBuildingApplication)CompList.GetByID(m_APPL);
                        // Inspections are reloaded before the grid refresh so the grid shows what
                        // the child saved.
                        bldgAppl.Inspections.Load();

                        result = inspGridState.Refresh(true);
                    }
                }

                //Hard Refresh making sure the page is really refreshed.
                if (result.IsSuccess)
                {
                    // OnApplicationReload with no keys skips its key handling. It only clears,
                    // reloads by key and redisplays the whole application.
                    result = result + OnApplicationReload();
                }
            }

            return result;
        }

        /// <summary>
        /// Collects InspectionKey values from the selected rows of the inspections grid, in
        /// selection order. Returns null when the grid is missing or has no selection; otherwise
        /// the array is sized to the selected row count. For example, three selected rows with keys
        /// 12, 15 and 20 give {12, 15, 20}.
        /// </summary>
        private int[] GetMultipleInspectionKeys()
        {
            int[] keys = null;
            int ctr = 0;
            string gridname = GetDecoratedName("gInspections");
            if (gridname != null)
            {
                GridState gd = GetControlValue(gridname) as GridState;
                if (gd != null && gd.SelectedRows.Count > 0)
                {
                    keys = new int[gd.SelectedRows.Count];
                    GridState.GridRow currentRow;
                    foreach (GridState.GridRow elem in gd.SelectedRows)
                    {
                        currentRow = elem;
                        foreach (GridState.GridCell gridCell in currentRow.Cells)
                        {
                            if (gridCell.Column.ID != null)
                            {
                                // Only the first InspectionKey cell of a row is read, and break
                                // moves on to the next row. A row without such a cell adds nothing
                                // and leaves a trailing 0 in the array.
                                if (gridCell.Column.Bind.CompareTo("InspectionKey") == 0)
                                {
                                    keys[ctr] = int.Parse((gridCell.Value).ToString());
                                    ctr = ctr + 1;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return keys;
        }

        /// <summary>
        /// Opens the Review Result Applet.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnRecordReviewResults()
        {
            // Works like OnRecordInspectionResults for the reviews grid. Null from
            // GetMultipleReviewKeys shows a message, one key opens the single review applet and
            // more open the group applet, both calling back OnUpdateReviewGrid.
            Result result = Welririx.Core.Result.Success;
            int[] multiKeys = GetMultipleReviewKeys();
            if (multiKeys != null)
            {
                if (multiKeys.Length == 1)
                {
                    CallChildApplet("Welririx.CDR.Building.BldgReviewRecordResultApplet", new EventDelegate(OnUpdateReviewGrid), multiKeys[0]);
                }
                else
                {
                    CallChildApplet("Welririx.CDR.Building.BldgReviewRecordResultGroupApplet", new EventDelegate(OnUpdateReviewGrid), multiKeys);
                }
            }
            else
            {
                OpenMessageBox(LoadLocalString("NoRowsSelectedInGrid"));
            }

            return result;
        }

        /// <summary>
        /// On Child Record Even popup exit recombines the Building/Condition components, after a save was performed on the child.
        /// This forces the parent to refresh data.
        /// </summary>
        public Result OnUpdateReviewGrid(params object[] vals)
        {
            // Only a first value of true from the child triggers work. The reviews grid is
            // cleared, the component's Reviews are reloaded and the grid refreshed, before
            // OnApplicationReload does the full reload.
            Result result = Welririx.Core.Result.Success;

            // Building Application
            if ((vals.Length > 0) && (bool)vals[0] && result.IsSuccess)
            {
                //Only Refresh the Review Grid
                GridState revGridState = (GridState)GetControlValContaining(GetDecoratedName("gReviews"));
                if (revGridState != null)
                {
                    result = revGridState.ClearSelections();

                    IBuildingApplication bldgAppl = (IBuildingApplication)CompList.GetByID(m_APPL);
                    bldgAppl.Reviews.Load();

                    result = revGridState.Refresh(true);
                }

                //Hard Refresh making sure the page is really refres
                if (result.IsSuccess)
                {
                    // The full reload runs only if the grid refresh succeeded, or if the grid was
                    // not found.
                    result = result + OnApplicationReload();
                }

            }
            return result;
        }

        /// <summary>
        /// Same collection as GetMultipleInspectionKeys, but it reads the ReviewKey column of the
        /// gReviews grid. Null means no grid or no selected rows.
        /// </summary>
        private int[] GetMultipleReviewKeys()
        {
            int[] keys = null;
            int ctr = 0;
            string gridname = GetDecoratedName("gReviews");
            if (gridname != null)
            {
                GridState gd = GetControlValue(gridname) as GridState;
                if (gd != null && gd.SelectedRows.Count > 0)
                {
                    keys = new int[gd.SelectedRows.Count];
                    GridState.GridRow currentRow;
                    foreach (GridState.GridRow elem in gd.SelectedRows)
                    {
                        currentRow = elem;
                        foreach (GridState.GridCell gridCell in currentRow.Cells)
                        {
                            if (gridCell.Column.ID != null)
                            {
                                if (gridCell.Column.Bind.CompareTo("ReviewKey") == 0)
                                {
                                    keys[ctr] = int.Parse(gridCell.Value.ToString());
                                    ctr = ctr + 1;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return keys;
        }

        /// <summary>
        /// Opens the View Deposits Applet.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnViewAllDeposits()
        {
            Result result = Welririx.Core.Result.Success;

            IBuildingApplication bBldg = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (bBldg != null && bBldg.BuildingApplicationKey > 1)
            {
                // The deposits viewer gets a null callback, so nothing reloads when it closes.
                result = CallChildApplet("Welririx.CDR.Building.BldgViewDepositsApplet", null, bBldg.BuildingApplicationKey);
            }

            return result;
        }

        /// <summary>
        /// Opens the Fee Reverse Applet.
        /// </summary>
        /// <returns>Result</returns>
        public Result OnReverseLastPayment()
        {
            Result result = Welririx.Core.Result.Success;


            IBuildingApplication bBldg = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (bBldg != null && bBldg.BuildingApplicationKey > 1)
            {
                bool bReverse, bVoid;
                // GetLastPayment gives the highest payment key and flags describing only that
                // payment. A key of 1 or less means there is no payment, and Success is returned
                // without action.
                int nLastPaymentKey = GetLastPayment(bBldg, out bReverse, out bVoid);
                if (nLastPaymentKey > 1)
                {
                    // Only a PAID last payment opens the reverse applet, with UpdateFees as the
                    // callback. Any other status shows the ReversePaidStatusPaymentOnly message.
                    if (bReverse)
                    {
                        result = CallChildApplet("Welririx.CDR.Building.BldgFeeReverseApplet", new EventDelegate(UpdateFees),
                            bBldg.BuildingApplicationKey, nLastPaymentKey);
                    }
                    else
                    {
                        result = DisplayMessage("ReversePaidStatusPaymentOnly");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Private method to get last payment and it's status.
        /// </summary>
        /// <param name="bldgAppl">Building Application component</param>
        /// <param name="bVoid">Can payment be voided?</param>
        /// <param name="bReverse">Can the payment be reversed?</param>
        /// <returns>Last payment Key.</returns>
        private int GetLastPayment(IBuildingApplication bldgAppl, out bool bReverse, out bool bVoid)
        {
            // Scans all fee payments and keeps the one with the largest PaymentKey, so the result
            // does not depend on list order. Both flags are reset whenever a larger key is found:
            // bVoid for ADVANCE_TOPAY, bReverse for PAID. For example, payments 5 (PAID) and 9
            // (ADVANCE_TOPAY) return 9 with bVoid true and bReverse false.
            int nLastPaymentKey = 0;
            bReverse = false;
            bVoid = false;
            // With a null component, null FeePayments or an empty list, the method returns 0 with
            // both flags false.
            if (bldgAppl != null && bldgAppl.Application.FeePayments != null)
            {
                foreach (IFeePayment feePayment in bldgAppl.Application.FeePayments)
                {
                    if (nLastPaymentKey < feePayment.PaymentKey)
                    {
                        nLastPaymentKey = feePayment.PaymentKey;
                        if (feePayment.PaymentStatus == PaymentStatus.ADVANCE_TOPAY)
                        {
                            bVoid = true;
                        }
                        else
                        {
                            bVoid = false;
                        }

                        if (feePayment.PaymentStatus == PaymentStatus.PAID)
                        {
                            bReverse = true;
                        }
                        else
                        {
                            bReverse = false;
                        }
                    }
                }
            }
            return nLastPaymentKey;
        }

        /// <summary>
        /// Void Last Payment
        /// </summary>
        /// <returns></returns>
        public Result OnVoidLastPayment()
        {
            Result result = Welririx.Core.Result.Success;
            //Getting Hold of the Component
            IBuildingApplication bBldg = (IBuildingApplication)CompList.GetByID(m_APPL);
            if (bBldg != null && bBldg.BuildingApplicationKey > 1)
            {
                bool bReverse, bVoid;
                int nLastPaymentKey = GetLastPayment(bBldg, out bReverse, out bVoid);
                if (nLastPaymentKey > 1)
                {
                    // Only an ADVANCE_TOPAY last payment can be voided. Any other status shows the
                    // VoidAwaitingStatusPaymentOnly message.
                    if (bVoid)
                    {
                        result = VoidLastPayment(bBldg, nLastPaymentKey);
                    }
                    else
                    {
                        result = DisplayMessage("VoidAwaitingStatusPaymentOnly");
                    }

                }
            }

            return result;
        }

        /// <summary>
        /// Voids a payment on the Building Application Component. Needs to be a standalone method so it can be used by multiple 
        /// delegate methods.
        /// </summary>
        /// <param name="bldgAppl">Building Application Component</param>
        /// <param name="nLastPaymentKey">Last Payment Key</param>
        /// <returns>Result</returns>
        private Result VoidLastPayment(IBuildingApplication bldgAppl, int nLastPaymentKey)
        {
            Result result = Welririx.Core.Result.Success;
            // A new FeePayment component is created only to carry the payment key into VoidPayment
            // on the application component.
            IFeePayment _voidPayment = (IFeePayment)ServerApplication.NewComponent("Welririx.CDR.FeePayment", null, CurrentUser);

            if (bldgAppl != null && _voidPayment != null)
            {
                _voidPayment.PaymentKey = nLastPaymentKey;

                // A key of 1 or less skips the void and returns Success.
                if (_voidPayment.PaymentKey > 1)
                {
                    result = bldgAppl.VoidPayment(_voidPayment);

                    if (result.IsSuccess)
                    {
                        // UpdateFees(true) runs only after a successful void. It is the same
                        // method the reverse applet calls back on exit.
                        UpdateFees(true);
                    }
                }
            }

            return result;
        }

        #endregion

        #region DelegateMethods

        /// <summary>
        /// DelegateMethod: Opens up the Change Address Information Applet.
        /// </summary>
        public void OnChangeAPInfo()
        {

            IBuildingApplication bBldg = (IBuildingApplication)CompList.GetByID(m_APPL);

            // These delegate methods return nothing, so a missing component or a key of 1 or less
            // opens nothing and is not reported. Each popup reloads the application through
            // OnApplicationReload when it closes.
            if (bBldg != null && bBldg.BuildingApplicationKey > 1)
            {
                CallChildApplet("Welririx.CDR.Building.BldgChangeAPInfoApplet", new EventDelegate(OnApplicationReload),
                    bBldg.BuildingApplicationKey);
            }
        }

        /// <summary>
        /// DelegateMethod: Opens up the Change Site Property Applet.
        /// </summary>
        public void OnChangeSitePropertyInfo()
        {
            IBuildingApplication bBldg = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (bBldg != null && bBldg.BuildingApplicationKey > 1)
            {
                CallChildApplet("Welririx.CDR.Building.BldgChangeSitePropertyApplet", new EventDelegate(OnApplicationReload),
                    bBldg.BuildingApplicationKey);
            }
        }

        /// <summary>
        /// DelegateMethod: Opens the Change Applicants Applet.
        /// </summary>
        public void OnChangeApplicants()
        {
            IBuildingApplication bBldg = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (bBldg != null && bBldg.BuildingApplicationKey > 1)
            {
                // The applicants applet also receives a fixed string argument after the
                // application key.
                CallChildApplet("Welririx.CDR.Building.BldgChangeApplicantsApplet", new EventDelegate(OnApplicationReload),
                    bBldg.BuildingApplicationKey, "BLDGAPPLICATIONVIEWER");
            }
        }

        /// <summary>
        /// DelegateMethod: Opens the Change Status Applet.
        /// </summary>
        public void OnChangeStatusState()
        {
            IBuildingApplication bBldg = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (bBldg != null && bBldg.BuildingApplicationKey > 1)
            {
                CallChildApplet("Welririx.CDR.Building.BldgChangeStatusStateApplet", new EventDelegate(OnApplicationReload),
                    bBldg.BuildingApplicationKey);
            }
        }

        /// <summary>
        /// DelegateMethod: Opens the Change Contractor License Applet.
        /// </summary>
        public void OnChangeContractorLicense()
        {
            IBuildingApplication bBldg = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (bBldg != null && bBldg.BuildingApplicationKey > 1)
            {
                CallChildApplet("Welririx.CDR.Building.BldgChangeContractorLicenseApplet", new EventDelegate(OnApplicationReload),
                    bBldg.BuildingApplicationKey);
            }
        }

        /// <summary>
        /// DelegateMethod: Opens the Create Review Applet.
        /// </summary>
        public Result OnCreateReview()
        {
            Result result = Welririx.Core.Result.Success;
            IBuildingApplication bBldg = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (bBldg != null && bBldg.BuildingApplicationKey > 1)
            {
                // The review and inspection creation applets receive the application number rather
                // than the numeric key.
                CallChildApplet("Welririx.CDR.Building.CreateBldgReviewApplet", new EventDelegate(OnApplicationReload),
                    bBldg.ApplicationNumber);
            }

            return result;
        }

        /// <summary>
        /// DelegateMethod: Opens the Create Inspection Applet.
        /// </summary>
        public Result OnCreateInspection()
        {
            Result result = Welririx.Core.Result.Success;
            IBuildingApplication bBldg = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (bBldg != null && bBldg.BuildingApplicationKey > 1)
            {
                CallChildApplet("Welririx.CDR.Building.CreateBldgInspectionApplet", new EventDelegate(OnApplicationReload),
                    bBldg.ApplicationNumber);
            }

            return result;
        }

        /// <summary>
        /// DelegateMethod: Opens the Check Application Status Applet.
        /// </summary>
        public Result OnCheckStatus()
        {
            Result result = Welririx.Core.Result.Success;

            IBuildingApplication bBldg = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (bBldg != null && bBldg.BuildingApplicationKey > 1)
            {
                // The status applet gets true ahead of the key. Its result is returned, unlike the
                // void delegate methods above.
                result = CallChildApplet("Welririx.CDR.Building.BldgCheckApplicationStatusApplet", new EventDelegate(OnApplicationReload), true, bBldg.BuildingApplicationKey);
            }

            return result;
        }

        #endregion
        #endregion

        #region OnApplicationReload Method
        /// <summary>
        /// Callback for most popups here. A first key of false reloads the associated properties.
        /// An int first key replaces the application key and calls ProcessNextState, whose result
        /// replaces any earlier one. On success the component is cleared, reloaded by its key and
        /// redrawn by DisplayInfo. For example, keys {42} set key 42, advance the state and reload
        /// application 42.
        /// </summary>
        public override Result OnApplicationReload(params Object[] keys)
        {
            Result result = Welririx.Core.Result.Success;


            IBuildingApplication bldgAppl = (IBuildingApplication)CompList.GetByID(m_APPL);

            //If there is something in the date we are going to put it into the building application.
            if (keys != null && keys.Length > 0 && bldgAppl != null && keys[0] != null)
            {
                // Only the boolean false reloads AssociatedProperties; true falls through to the
                // plain reload below. The list's BuildingApplication is set to the key between
                // Clear and Load so it loads this application's rows.
                if (keys[0] is bool && !(bool)keys[0])
                {
                    // Refresh Parcel Grid
                    result += bldgAppl.AssociatedProperties.Clear();
                    bldgAppl.AssociatedProperties.BuildingApplication = bldgAppl.BuildingApplicationKey;
                    result += bldgAppl.AssociatedProperties.Load();
                }

                if (keys[0] is int)
                {
                    bldgAppl.BuildingApplicationKey = (int)keys[0];
                    result = bldgAppl.ProcessNextState();
                }
            }

            // The key is saved before Clear and written back afterwards, so LoadByKey reloads the
            // same application.
            if (result.IsSuccess && bldgAppl != null)
            {
                //Storing the Building Application Key and then  reload the Building Appliation Component.
                int temp = bldgAppl.BuildingApplicationKey;
                result = bldgAppl.Clear();

                if (result.IsSuccess)
                {
                    bldgAppl.BuildingApplicationKey = temp;
                    result += bldgAppl.LoadByKey();
                }
            }
            // DisplayInfo runs only when every earlier step succeeded; a failure is returned
            // without redrawing.
            if (result.IsSuccess)
            {
                result = DisplayInfo();
            }

            return result;
        }

        #endregion

        #region Reload Methods

        /// <summary>
        /// Reload Applicants Method
        /// </summary>
        /// <returns></returns>
        private Result ReloadApplicantsApplets()
        {
            // The primary applicant is set first. Only on success is the primary contact component
            // looked up and each child ContactInfoApplet told to load its key, so all of them show
            // the same contact.
            Result result = Welririx.Core.Result.Success;
            IBuildingApplication bBldg = (IBuildingApplication)CompList.GetByID(m_APPL);

            //Reloads the Applicant information to make sure that the Primary Applicant is highlighted.
            if (bBldg != null)
            {

                result = SetPrimaryApplicant();

                if (result.IsSuccess)
                {

                    Welririx.Resources.IContact conPrimAppl = (Welririx.Resources.IContact)CompList.GetByID(m_COMPID_PRIMARYAPPLICANT);

                    if (conPrimAppl != null)
                    {

                        foreach (VisualDelegate visDel in ChildDelegates)
                        {
                            // Child applets are matched by moniker, and each match adds its result
                            // to the total.
                            if (visDel.Moniker == "Welririx.Resources.ContactInfoApplet")
                            {
                                result = result + CallChildApplet(visDel, "LoadPrimaryKey", conPrimAppl.ContactKey);
                            }
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #region Information Popup Viewers

        /// <summary>
        /// Launches the Property Viewer.
        /// </summary>
        public Result OnPropertyInfoViewer()
        {
            // Returns Success and does nothing when the component is missing. The component is
            // loaded by key first if it is not loaded yet, because the property key is read from
            // it.
            Result _Result = Welririx.Core.Result.Success;
            object key = null;

            IBuildingApplication _BuildingAppl = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (_BuildingAppl == null)
            {
                return _Result;
            }

            if (!_BuildingAppl.IsLoaded)
            {
                _BuildingAppl.LoadByKey();
            }

            key = _BuildingAppl.Property.PropertyKey;

            // ParseKey accepts a string or int key, and only keys greater than 1 open the viewer.
            if (ParseKey(key) > 1)
            {
                // The source control ID goes into the same session entry that ConditionPopupClosed
                // reads and removes.
                VContext.Session[SessionPopupSource] = VContext.SourceID;

                _Result = CallChildApplet("Welririx.Property.PropertyViewerApplet", null, key);
            }
            return _Result;
        }

        /// <summary>
        /// Launches the Parcel Viewer.
        /// </summary>
        public Result OnParcelInfoViewer()
        {
            Result _Result = Welririx.Core.Result.Success;
            object key = null;

            IBuildingApplication _BuildingAppl = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (_BuildingAppl == null)
            {
                return _Result;
            }

            if (!_BuildingAppl.IsLoaded)
            {
                _BuildingAppl.LoadByKey();
            }

            // Same flow as the property viewer, but reading the parcel key and opening the parcel
            // viewer.
            key = _BuildingAppl.Parcel.ParcelKey;

            if (ParseKey(key) > 1)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;

                _Result = CallChildApplet("Welririx.Property.ParcelViewerApplet", null, key);
            }
            return _Result;
        }

        /// <summary>
        /// Launches the Address Viewer.
        /// </summary>
        public Result OnAddressInfoViewer()
        {
            Result _Result = Welririx.Core.Result.Success;
            int key = 0;

            IBuildingApplication _BuildingAppl = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (_BuildingAppl == null)
            {
                return _Result;
            }

            if (!_BuildingAppl.IsLoaded)
            {
                _BuildingAppl.LoadByKey();
            }

            // The address key is already an int, so ParseKey is not needed. The viewer also
            // receives true after the key.
            key = _BuildingAppl.Address.AddressKey;

            if (key > 1)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;

                _Result = CallChildApplet("Welririx.Property.AddressViewerApplet", null, key, true);
            }
            return _Result;
        }

        /// <summary>
        /// Turns a boxed key into an int. A string goes through int.Parse, so "25" gives 25 and
        /// non-digit text throws. A boxed int is unboxed directly, and the last branch also
        /// unboxes, so any other key must still be a boxed int.
        /// </summary>
        private static int ParseKey(object key)
        {
            int iKey = 0;

            if (key.GetType() == typeof(System.String))
            {
                iKey = int.Parse((string)key);
            }
            else if (key.GetType() == typeof(System.Int32))
            {
                iKey = (int)key;
            }
            else
            {
                iKey = (int)key;
            }

            return iKey;
        }
        #endregion

        #region Condition Approve/Deny

        /// <summary>
        /// DelegateMethod: Applies the condition approve method to the selected conditions.
        /// </summary>
        public Result OnMultiCondApprv()
        {
            // Collects condition keys from the primary column of every selected row in the
            // conditions grid, skipping empty cells. Two or more keys open the multi approval
            // applet with the key list and application key. Exactly one goes to OnConditionChange,
            // and none shows a message box.
            Result result = Welririx.Core.Result.Success;

            ArrayList CondKeys = new ArrayList();

            // Get the right grid rows of which to target the condition
            GridState gd = (GridState)GetControlValueContaining("gConditions");

            if (gd != null)
            {
                foreach (GridState.GridRow currentRow in gd.SelectedRows)
                {
                    // Non-empty text in the primary column must be an integer for int.Parse.
                    String stCondKey = currentRow.Cells[gd.PrimaryColumn].Value.ToString();
                    if (stCondKey.Length > 0)
                    {
                        // Retrieve the condition key
                        int nCondKey = int.Parse(stCondKey);

                        CondKeys.Add(nCondKey);
                    }
                }
            }

            // Grab the component
            IBuildingApplication bldgAppl = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (CondKeys.Count > 1)
            {
                if (bldgAppl != null && CondKeys.Count > 0)
                {
                    result = CallChildApplet("Welririx.CDR.Building.BldgConditionMultiApprovalApplet", new EventDelegate(OnApplicationReload), CondKeys, bldgAppl.BuildingApplicationKey);
                }
            }
            else if (CondKeys.Count == 1) //Use the standalone Condition Detail Applet instead
            {
                // The single key is passed as the boxed int taken from the ArrayList.
                result = OnConditionChange(CondKeys[0]);
            }
            else
            {
                OpenMessageBox("At least one condition must be selected.");
            }
            return result;
        }
        #endregion

        #region "Private Methods"

        /// <summary>
        /// Sets the number of records found to the Search Gropu Box.
        /// </summary>
        /// <param name="count">Number of records</param>
        private Result SetSearchText(int count)
        {
            // The NumRecsFound local string is formatted with the count and queued as the GBSearch
            // group box title. If the string is missing or empty, it is sent unformatted.
            Result result = Welririx.Core.Result.Success;
            string numRecs = null;
            result += LoadLocalString(ref numRecs, "NumRecsFound");

            if (numRecs != null && numRecs.Length > 0)
            {
                numRecs = string.Format(numRecs, count);
            }
            CmdSetGroupTitle cmd = new CmdSetGroupTitle("GBSearch", numRecs);
            result += Page.AddCommand(cmd);

            return result;
        }

        /// <summary>
        /// Sets the Group Box title with the provided text
        /// </summary>
        /// <param name="sInfoText">Uses this text for the title</param>
        /// <param name="bFromSwap">If this was called from BuildingApplicationViewer() with an initial load</param>
        /// from the SwitchMode method cast into Page Control in the LoadPage() method
        private Result SetBlankGBTitle(string sInfoText, bool bFromSwap)
        {
            // During the initial page build the GBInformation control's title is set directly and
            // its ClientID is stored in GBInformationID. On later requests a command is queued for
            // that stored ID, so the direct path, or SetViewerTitle's initial load, must have run
            // first.
            Result result = Welririx.Core.Result.Success;

            if (!bFromSwap)
            {
                CmdSetGroupTitle cmd = new CmdSetGroupTitle(GBInformationID, sInfoText);
                Page.AddCommand(cmd);
            }
            else
            {
                GroupBox GBInformation = (GroupBox)FindControl("GBInformation");

                if (GBInformation != null)
                {
                    GBInformation.GroupBoxTitle = sInfoText;
                    GBInformationID = GBInformation.ClientID;
                }
            }

            return result;
        }

        /// <summary>
        /// Disables Next And Previous Buttons in the NavBar
        /// </summary>
        /// <param name="Disable"></param>
        private Result DisableNextAndPreviousButton(bool Disable)
        {
            Result result = Welririx.Core.Result.Success;

            // Both buttons get the same flag, so true disables Previous and Next together.
            result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_CTRLID_NavBarID, m_CTRLID_Previous, Disable));
            result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_CTRLID_NavBarID, m_CTRLID_Next, Disable));

            return result;
        }
        #endregion

        #region Accordion Sx

        /// <summary>
        /// Builds the title from GBInfoTitle formatted with the application number. On initial load
        /// the server control is changed directly and its ClientID kept in GBInformationID.
        /// Afterwards a command is queued for uccHeaderDecoratedID plus GBInformation. Nothing
        /// happens when the component is missing.
        /// </summary>
        private Result SetViewerTitle(bool bFromInitialLoad)
        {
            Result result = Welririx.Core.Result.Success;


            IBuildingApplication bBldg = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (bBldg != null)
            {

                string viewerTitle = null;
                result += LoadLocalString(ref viewerTitle, "GBInfoTitle");

                if (viewerTitle != null && viewerTitle.Length > 0)
                {
                    viewerTitle = string.Format(viewerTitle, bBldg.ApplicationNumber);
                }

                if (bFromInitialLoad)
                {
                    GroupBox gb = (GroupBox)FindControl("GBInformation");
                    if (gb != null)
                    {
                        gb.GroupBoxTitle = viewerTitle;
                        GBInformationID = gb.ClientID;
                    }
                }

                else
                {
                    result += Page.AddCommand(new CmdSetGroupTitle(uccHeaderDecoratedID + "GBInformation", viewerTitle));
                }
            }

            return result;
        }

        /// <summary>
        /// Refreshes the linked locations grid, then the associated locations grid, and combines
        /// both results.
        /// </summary>
        public Result OnReviewLinkedLocations()
        {
            Result result = Welririx.Core.Result.Success;
            result = RefreshLinkedLocations();

            result += RefreshAssociatedLocations();
            return result;
        }

        private Result RefreshAssociatedLocations()
        {
            Result result = Welririx.Core.Result.Success;

            // The grid is found by a partial ID match. The method returns Success whether or not
            // the grid exists.
            GridState associatedGrid = (GridState)GetControlValueContaining("grAssocProp");
            if (associatedGrid != null)
            {
                associatedGrid.Refresh(true);
            }
            return result;
        }

        private Result RefreshLinkedLocations()
        {
            Result result = Welririx.Core.Result.Success;

            GridState linkedGrid = (GridState)GetControlValueContaining("grLinkSite");
            if (linkedGrid != null)
            {
                linkedGrid.Refresh(true);
            }
            return result;
        }
        #endregion

        #region SOP Button

        /// <summary>
        /// Opens BldgApplViewerSOP.aspx under PagePath as a separate window and returns that call's
        /// result.
        /// </summary>
        public Result OpenSOP()
        {
            Result result = Welririx.Core.Result.Success;

            //Call the actual SOP page 
            result = OpenWindow(PagePath + "/BldgApplViewerSOP.aspx", 600, 436);

            return result;
        }

        #endregion

        #region Enable Disable Report

        /// <summary>
        /// The reports and check status buttons are disabled exactly when the user lacks view
        /// access.
        /// </summary>
        private Result SetReportButton()
        {
            return Page.AddCommand(new CmdSetInternalButtonDisabled("btReports", !HasViewAccess));
        }

        private Result SetCheckStatusButton()
        {
            return Page.AddCommand(new CmdSetInternalButtonDisabled("btnCheckStatus", !HasViewAccess));
        }

        /// <summary>
        /// Without view access, the information button is disabled at once. Otherwise it is enabled
        /// only when the application type's standard operating procedure text is not blank after
        /// trimming, so "  " keeps it disabled. A missing component returns an error result and
        /// sends no command.
        /// </summary>
        private Result SetSOPButton()
        {
            Result result = Welririx.Core.Result.Success;
            if (!this.HasViewAccess)
            {
                return Page.AddCommand(new CmdSetInternalButtonDisabled("btnInformation", true));
            }

            IBuildingApplication appl = (IBuildingApplication)CompList.GetByID(m_APPL);

            if (appl != null)
            {
                bool disableSop = true;
                string sSopStr = appl.ApplicationType.StandardOperatingProcedure;

                if (sSopStr != null && sSopStr.Trim() != "")
                {
                    disableSop = false;
                }

                result = Page.AddCommand(new CmdSetInternalButtonDisabled("btnInformation", disableSop));
            }
            else
            {
                result = new Result(this, 1, ResultSeverity.Error, "Building Application is null in IntialLoad.");
            }
            return result;
        }
        #endregion
    }
}
