/*
 * Drives the status and milestone change window for building applications, for either one
 * application opened by key or several selected keys of one type. Both InitView overloads record
 * the mode, keys and type key as state values and open the page. InitialLoad then builds the
 * status codes linked to that type. The two popups store the calling control's ID in a
 * per-instance session entry, so their close handlers can write the chosen key back. Save checks
 * the chosen status against the type, then updates one application or each permitted selected key.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Welririx.CDR.Building
{
	public class BldgChangeStatusStateApplet : ChildVisualApplet
	{
		/// <summary>
		/// ID under which the building application component is stored in CompList.
		/// </summary>
		private const string m_APBLDG = "BuildingApplication";

		private const string m_STATLOG = "StatusLog";

		/// <summary>
		/// State-value keys under which the two fields below are saved and restored between
		/// requests.
		/// </summary>
		private const string m_CurApplicationStatus = "CurAPBLDGApplicationStatus";

		private const string m_CurProcessState = "CurAPBLDGProcessState";

		private const string m_STATUS = "StatusCode";

		/// <summary>
		/// Status code of the loaded application; InitView sets it, and SaveStateSettings and
		/// RetrieveStateSettings carry it between requests.
		/// </summary>
		private string m_CurApplicationStatusVar = "";

		private string m_CurProcessStateVar = "";

		/// <summary>
		/// Session key unique to this applet instance, holding the ID of the control that opened a
		/// popup; popup close handlers and CleanUpStateSettings remove it.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				return this.VContext.InstanceId + "_SOURCE";
			}
		}

		/// <summary>
		/// Resets the component list so it holds new BuildingApplication and StatusLog components
		/// for the current user. An exception is shown in an error box, and the base result is
		/// still returned.
		/// </summary>
		protected override Welririx.Core.Result SetDefaultValues()
		{
			Welririx.Core.Result success = Welririx.Core.Result.Success;
			try
			{
				success = base.SetDefaultValues();
				if (base.CompList != null)
				{
					base.CompList.Clear();
				}
				base.CompList.Add(base.NewComponent("Welririx.CDR.Building.BuildingApplication", base.Context.CurrentUser), "BuildingApplication");
				base.CompList.Add(base.NewComponent("Welririx.CDR.Building.StatusLog", base.Context.CurrentUser), "StatusLog");
			}
			catch (Exception exception)
			{
				base.OpenErrorBox(exception);
			}
			return success;
		}

		/// <summary>
		/// Restores the two codes written by SaveStateSettings; the casts expect strings under
		/// those keys.
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			this.m_CurApplicationStatusVar = (string)base.GetStateValue("CurAPBLDGApplicationStatus");
			this.m_CurProcessStateVar = (string)base.GetStateValue("CurAPBLDGProcessState");
			return result;
		}

		/// <summary>
		/// Writes the two codes after the base state so they survive to the next request.
		/// </summary>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
			base.SaveStateValue("CurAPBLDGApplicationStatus", this.m_CurApplicationStatusVar);
			base.SaveStateValue("CurAPBLDGProcessState", this.m_CurProcessStateVar);
		}

		/// <summary>
		/// Clears every state value this applet writes, including those from both InitView
		/// overloads, plus the popup session entry.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			base.ClearStateValue("CurAPBLDGApplicationStatus");
			base.ClearStateValue("CurAPBLDGProcessState");
			base.ClearStateValue("CurrentPage");
			base.ClearStateValue("MultiKeys");
			base.ClearStateValue("ChangeMode");
			base.ClearStateValue("SameType");
			base.ClearStateValue("APType");
			base.VContext.Session.Remove(this.SessionPopupSource);
		}

		/// <summary>
		/// Binds the page to the BuildingApplication component under its CompList ID.
		/// </summary>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			((ArrayList)BusObjColl).Add(new BusObjPageItem("BldgChangeStatusState.aspx", "Welririx.CDR.Building.BuildingApplication", "BuildingApplication"));
			return Result.Success;
		}

		/// <summary>
		/// Builds the StatusCode collection for the type stored under APType. It loads the
		/// status-code links filtered by that type key and copies each link's status code. The
		/// collection is added to CompList even when the link load fails, in which case it holds no
		/// codes.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result += base.InitialLoad();
			IStatusCodeCollection statusCodeCollection = (IStatusCodeCollection)base.NewComponent("Welririx.CDR.Building.StatusCodeCollection");
			string apTypeText = base.GetStateValue("APType").ToString();
			IStatusCodeLinkCollection statusCodeLinkCollection = (IStatusCodeLinkCollection)base.NewComponent("Welririx.CDR.Building.StatusCodeLinkCollection");
			if (apTypeText != null && statusCodeCollection != null && statusCodeLinkCollection != null)
			{
				// APType must convert to integer text; InitView stores an int, so a key of 12
				// becomes "12" and parses back to 12.
				statusCodeLinkCollection.BuildingTypeKey = int.Parse(apTypeText);
				result += statusCodeLinkCollection.Load();
				if (result.IsSuccess)
				{
					foreach (IStatusCodeLink current in statusCodeLinkCollection)
					{
						statusCodeCollection.Add(current.StatusCode);
					}
				}
				base.CompList.Add(statusCodeCollection, "StatusCode");
			}
			return result;
		}

		/// <summary>
		/// Single-application entry point. It loads the application by its int key, captures its
		/// status and process-state codes, and opens the page in an 800x636 window. It then records
		/// Single mode and the type key. A failed load is rethrown so its description appears in
		/// the error box, and the failing result is returned.
		/// </summary>
		public override Result InitView(object objKey)
		{
			Result result = Result.Success;
			try
			{
				IBuildingApplication buildingApplication = (IBuildingApplication)base.CompList.GetByID("BuildingApplication");
				buildingApplication.BuildingApplicationKey = (int)objKey;
				result = buildingApplication.LoadByKey();
				if (result.IsSuccess)
				{
					this.m_CurApplicationStatusVar = buildingApplication.BuildingApplicationStatus.Code;
					this.m_CurProcessStateVar = buildingApplication.ProcessState.Code.ToString();
					result = base.OpenWindow(base.PagePath + "/BldgChangeStatusState.aspx", 800, 636);
					base.SaveStateValue("CurrentPage", "BldgChangeStatusState.aspx");
					// ChangeMode selects the Single branches in save and in the process-state
					// popup; APType feeds InitialLoad's status-code filter.
					base.SaveStateValue("ChangeMode", "Single");
					base.SaveStateValue("APType", buildingApplication.ApplicationType.ApplicationTypeKey);
				}
				else
				{
					throw new Exception(result.Description);
				}
			}
			catch (Exception exception)
			{
				base.OpenErrorBox(exception);
			}
			return result;
		}

		/// <summary>
		/// Multiple-application entry point. The multi-application page opens only when bSameType
		/// is true; otherwise an error result is returned and nothing opens. Keys, Multiple mode,
		/// the flag and the type key are stored only on success, for OnChangeStateStatusSave and
		/// ProcessStatePopup.
		/// </summary>
		public Result InitView(ArrayList oKeys, bool bSameType, int nApTypeKey)
		{
			Result result = Result.Success;
			if (bSameType)
			{
				result = base.OpenWindow(base.PagePath + "/BldgChangeMultiStatusMilestone.aspx", 800, 636);
				base.SaveStateValue("CurrentPage", "BldgChangeMultiStatusMilestone.aspx");
			}
			else
			{
				result = new Result(this, 241113734715151L, ResultSeverity.Error, "Milestone and Application Status cannot be changed for selected applications with different application types");
			}
			if (result.IsSuccess)
			{
				base.SaveStateValue("MultiKeys", oKeys);
				base.SaveStateValue("ChangeMode", "Multiple");
				base.SaveStateValue("SameType", bSameType);
				base.SaveStateValue("APType", nApTypeKey);
			}
			return result;
		}

		/// <summary>
		/// Reacts to a typed milestone code. It looks up the process state with that code within
		/// the application's type; if one is found with a non-blank linked status code, that code
		/// is copied into ebApplicationState. An empty entry or a missing application leaves the
		/// page unchanged and returns success.
		/// </summary>
		public Result OnProcessStateTextChanged()
		{
			Result success = Result.Success;
			string processStateCode = (string)base.GetControlValueContaining("ebProcessStatus");
			if (processStateCode.Length > 0)
			{
				IBuildingApplication buildingApplication = (IBuildingApplication)base.CompList.GetByID("BuildingApplication");
				if (buildingApplication != null)
				{
					IApplicationProcessState applicationProcessState = (IApplicationProcessState)ServerApplication.NewComponent("Welririx.CDR.Building.ApplicationProcessState", null, base.CurrentUser);
					if (applicationProcessState != null)
					{
						applicationProcessState.ApplicationType.ApplicationTypeKey = buildingApplication.ApplicationType.ApplicationTypeKey;
						applicationProcessState.Code = processStateCode;
						success = applicationProcessState.Load();
						// Empty or whitespace-only status codes are not copied, so the status
						// already in the box stays.
						if (success.IsSuccess && !success.IsNoDataFound && applicationProcessState.BuildingApplicationStatus.Code.Length > 0 && applicationProcessState.BuildingApplicationStatus.Code.Trim() != "")
						{
							base.SetControlValue("ebApplicationState", applicationProcessState.BuildingApplicationStatus.Code);
						}
					}
					else
					{
						base.OpenMessageBox("Cannot create ProcessState Object");
					}
				}
			}
			return success;
		}

		/// <summary>
		/// Drops all components before closing, so nothing from this edit is kept.
		/// </summary>
		public void OnChangeStateStatusCancel()
		{
			base.CompList.Clear();
			base.CloseView();
		}

		/// <summary>
		/// Saves the change in two steps. First, a process state whose code is non-empty, not a
		/// single space and whose key is 1 or less is looked up by code and type, then reloaded by
		/// ID. Then, if page validation passes, the status code is checked against the links for
		/// the relevant type. Finally either the single application or each permitted selected key
		/// is updated.
		/// </summary>
		public Result OnChangeStateStatusSave()
		{
			Result success = Result.Success;
			IBuildingApplication buildingApplication = (IBuildingApplication)base.CompList.GetByID("BuildingApplication");
			// Resolution by code happens only for keys of 1 or less; keys above 1, such as those
			// set by PopupClosed, skip it.
			if (buildingApplication != null && buildingApplication.ProcessState.Code.Length > 0 && buildingApplication.ProcessState.Code != " " && buildingApplication.ProcessState.ProcessStateKey <= 1)
			{
				IApplicationProcessState applicationProcessState = (IApplicationProcessState)ServerApplication.NewComponent("Welririx.CDR.Building.ApplicationProcessState", null, base.CurrentUser);
				if (applicationProcessState != null)
				{
					applicationProcessState.Code = buildingApplication.ProcessState.Code;
					applicationProcessState.ApplicationType = buildingApplication.ApplicationType;
					Result result = applicationProcessState.LoadByID();
					// The application's own process state is reloaded by ID only when the
					// code-and-type lookup finds a row.
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						buildingApplication.ProcessState.LoadByID();
					}
				}
			}
			if (base.ValidatePageControls())
			{
				bool isStatusOfType = false;
				string changeMode = (string)base.GetStateValue("ChangeMode");
				IStatusCodeLinkCollection statusCodeLinkCollection = (IStatusCodeLinkCollection)base.NewComponent("Welririx.CDR.Building.StatusCodeLinkCollection");
				if (statusCodeLinkCollection != null && buildingApplication != null && changeMode != null)
				{
					// All links are loaded here and filtered in the loop below by type key and
					// code.
					statusCodeLinkCollection.Load();
					string code = buildingApplication.BuildingApplicationStatus.Code;
					int applicationTypeKey;
					// Single mode takes the type from the loaded application; Multiple mode uses
					// the APType saved by the multi-key InitView.
					if (changeMode.CompareTo("Single") == 0)
					{
						applicationTypeKey = buildingApplication.ApplicationType.ApplicationTypeKey;
					}
					else
					{
						applicationTypeKey = Converter.CastToInt(base.GetStateValue("APType"));
					}
					if (code.Length > 0)
					{
						foreach (IStatusCodeLink current in statusCodeLinkCollection)
						{
							if (current.BuildingTypeKey.ApplicationTypeKey == applicationTypeKey && current.StatusCode.Code == code)
							{
								isStatusOfType = true;
								break;
							}
						}
					}
					else
					{
						// An empty status is accepted only in Multiple mode; in Single mode it
						// leads to the Invalid Status Code message.
						if (code.Length == 0 && changeMode.CompareTo("Multiple") == 0)
						{
							isStatusOfType = true;
						}
					}
					if (isStatusOfType)
					{
						IStatusLog statusLog = (IStatusLog)base.CompList.GetByID("StatusLog");
						if (statusLog != null)
						{
							if (changeMode.CompareTo("Single") == 0)
							{
								// The single update passes the StatusLog component. On success the
								// view closes with the key, a success message with the application
								// number, and the viewer applet name and key.
								success = buildingApplication.UpdateProcessState(statusLog);
								if (success.IsSuccess)
								{
									int buildingApplicationKey = buildingApplication.BuildingApplicationKey;
									string applicationNumber = buildingApplication.ApplicationNumber;
									base.CloseView(new object[]
									{
										buildingApplicationKey,
										null,
										true,
										true,
										buildingApplicationKey,
										"Successfully changed the Application Status and Milestone for Application #",
										applicationNumber,
										"",
										"Welririx.CDR.Building.BldgApplViewerApplet",
										buildingApplicationKey
									});
								}
							}
							else
							{
								ArrayList multiKeys = new ArrayList();
								ArrayList permittedKeys = new ArrayList();
								if (multiKeys != null && permittedKeys != null)
								{
									// SameType is cast to bool; only the multi-key InitView writes
									// it, and that is the only path that sets Multiple mode.
									bool sameType = (bool)base.GetStateValue("SameType");
									multiKeys = (ArrayList)base.GetStateValue("MultiKeys");
									// Each selected key is loaded and checked against two access
									// rights built from its type name and status code, and only
									// keys that pass are collected. For example, with 5 keys and 3
									// permitted, the user is warned and only those 3 are updated.
									for (int i = 0; i < multiKeys.Count; i++)
									{
										IBuildingApplication selectedApplication = (IBuildingApplication)base.NewComponent("Welririx.CDR.Building.BuildingApplication");
										if (selectedApplication != null)
										{
											selectedApplication.BuildingApplicationKey = Converter.CastToInt(multiKeys[i]);
											selectedApplication.LoadByKey();
											bool hasAccess = base.CurrentUser.HaveAccRight("CDR/Building/Application Types/" + selectedApplication.ApplicationType.ApplicationType + "/Application/View Application/Action Menu/Change Appl Status and State", "CDR/Building/Status Codes/Application/View Application/Action Menu/Change Appl Status and State/Status/" + selectedApplication.BuildingApplicationStatus.Code);
											if (hasAccess)
											{
												permittedKeys.Add(selectedApplication.BuildingApplicationKey);
											}
										}
									}
									if (permittedKeys.Count < multiKeys.Count)
									{
										base.OpenMessageBox("User has insufficient access to change all the applications' status");
									}
									// The third argument is true when the types differ; on this
									// path it is false, because SameType is stored only when it is
									// true.
									success = buildingApplication.UpdateStatusMilestoneForMultipleApplications(permittedKeys, statusLog, !sameType);
									if (success.IsSuccess)
									{
										// The view closes only on success, returning "Save" to the
										// caller.
										success = base.CloseView(true, new object[]
										{
											"Save"
										});
									}
								}
							}
						}
					}
					else
					{
						// Reached when the status code has no link for the type, or is empty in
						// Single mode.
						base.SetValidationMessage("ebApplicationState", "Invalid Status Code");
					}
				}
			}
			return success;
		}

		/// <summary>
		/// Opens the status-code popup for the application's type name, loading the application
		/// first if it is not loaded. The calling control's ID goes into the session entry so
		/// OnApplicationStatusPopupClose can write the selection into it.
		/// </summary>
		public Result OnApplicationStatusPopup()
		{
			Result success = Result.Success;
			IBuildingApplication buildingApplication = (IBuildingApplication)base.CompList.GetByID("BuildingApplication");
			if (buildingApplication != null)
			{
				if (!buildingApplication.IsLoaded)
				{
					buildingApplication.LoadByKey();
				}
				base.VContext.Session[this.SessionPopupSource] = base.VContext.SourceID;
				success = base.CallChildApplet("Welririx.CDR.Building.BldgStatusCodeAppPopupApplet", new EventDelegate(this.OnApplicationStatusPopupClose), new object[]
				{
					true,
					buildingApplication.ApplicationType.ApplicationType,
					false
				});
			}
			return success;
		}

		/// <summary>
		/// Handles the status popup's result. It needs a GridState as the first argument and an
		/// existing session entry; the entry is removed before use, so a repeated close does
		/// nothing. The selected key is written as text into the control that opened the popup.
		/// </summary>
		public Result OnApplicationStatusPopupClose(params object[] info)
		{
			Result success = Result.Success;
			if (info != null && info.Length > 0 && info[0] is GridState && base.VContext.Session[this.SessionPopupSource] != null)
			{
				string sourceControl = base.VContext.Session[this.SessionPopupSource].ToString();
				base.VContext.Session.Remove(this.SessionPopupSource);
				GridState gridState = info[0] as GridState;
				if (gridState.SelectedKey != null)
				{
					success = base.SetControlValue(sourceControl, Converter.CastToString(gridState.SelectedKey));
				}
			}
			return success;
		}

		/// <summary>
		/// Opens the process-state popup with arguments [true, type key]. The type key comes from
		/// the loaded application in Single mode, or from APType in Multiple mode when it exceeds
		/// 1; otherwise it stays null.
		/// </summary>
		public Result ProcessStatePopup()
		{
			Result success = Result.Success;
			object[] popupArgs = new object[2];
			popupArgs[0] = true;
			string changeMode = (string)base.GetStateValue("ChangeMode");
			if (changeMode != null)
			{
				if (changeMode.CompareTo("Single") == 0)
				{
					IBuildingApplication buildingApplication = (IBuildingApplication)base.CompList.GetByID("BuildingApplication");
					if (buildingApplication != null)
					{
						if (!buildingApplication.IsLoaded)
						{
							buildingApplication.LoadByKey();
						}
						popupArgs[1] = buildingApplication.ApplicationType.ApplicationTypeKey;
					}
				}
				else
				{
					// APType holds an int here, as saved by the multi-key InitView.
					int applicationTypeKey = (int)base.GetStateValue("APType");
					if (applicationTypeKey > 1)
					{
						popupArgs[1] = applicationTypeKey;
					}
				}
			}
			base.VContext.Session[this.SessionPopupSource] = base.VContext.SourceID;
			success = base.CallChildApplet("Welririx.CDR.Building.BldgProcessStatePopupApplet", new EventDelegate(this.PopupClosed), popupArgs);
			return success;
		}

		/// <summary>
		/// Handles the process-state popup's result. In each selected row it looks for the cell
		/// bound to ApplicationProcessState.ProcessStateKey. A key above 1 is set on the
		/// application's process state and looked up, so that a non-blank linked status code can
		/// fill ebApplicationState. The selected key is then written as text to the calling
		/// control, and that result is returned.
		/// </summary>
		public Result PopupClosed(params object[] info)
		{
			Result success = Result.Success;
			if (info != null && info.Length > 0 && info[0] is GridState && base.VContext.Session[this.SessionPopupSource] != null)
			{
				string sourceControl = (string)base.VContext.Session[this.SessionPopupSource];
				base.VContext.Session.Remove(this.SessionPopupSource);
				GridState gridState = info[0] as GridState;
				if (gridState != null && gridState.SelectedRows.Count > 0)
				{
					foreach (GridState.GridRow gridRow in gridState.SelectedRows)
					{
						foreach (GridState.GridCell gridCell in gridRow.Cells)
						{
							if (gridCell.Column.ID != null && gridCell.Column.Bind.CompareTo("ApplicationProcessState.ProcessStateKey") == 0)
							{
								// The cell value is parsed as an int, for example "7" becomes 7;
								// keys of 1 or less are ignored.
								int processStateKey = int.Parse(gridCell.Value.ToString());
								if (processStateKey > 1)
								{
									IBuildingApplication buildingApplication = (IBuildingApplication)base.CompList.GetByID("BuildingApplication");
									if (buildingApplication != null)
									{
										// The key is set on the application before the lookup, so
										// it remains even if no linked status is found.
										buildingApplication.ProcessState.ProcessStateKey = processStateKey;
										IApplicationProcessState applicationProcessState = (IApplicationProcessState)ServerApplication.NewComponent("Welririx.CDR.Building.ApplicationProcessState", null, base.CurrentUser);
										if (applicationProcessState != null)
										{
											applicationProcessState.ProcessStateKey = processStateKey;
											success = applicationProcessState.LoadByKey();
											if (!success.IsSuccess || success.IsNoDataFound || applicationProcessState.BuildingApplicationStatus.Code.Length <= 0 || !(applicationProcessState.BuildingApplicationStatus.Code.Trim() != ""))
											{
												// Each break leaves only the cell loop, so later
												// selected rows are still examined.
												break;
											}
											base.SetControlValue("ebApplicationState", applicationProcessState.BuildingApplicationStatus.Code);
											break;
										}
										else
										{
											base.OpenMessageBox("Cannot create ProcessState Object");
											break;
										}
									}
								}
							}
						}
					}
				}
				// The result of setting the SelectedKey replaces the result of any lookup above.
				if (gridState.SelectedKey != null)
				{
					return base.SetControlValue(sourceControl, Converter.CastToString(gridState.SelectedKey));
				}
			}
			return success;
		}
	}
}
