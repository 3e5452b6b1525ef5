/*
 * Lets a user change the job-description fields of one building application, or of several
 * selected together, in a child window. InitView picks the single or the multi page. It stores
 * CurrentPage, ChangeMode, MultiKeys, ApplicationTypeString and IsSingleAppType in applet state,
 * and InitialLoad and the save handler read them on later requests. InitialLoad enables or hides
 * page controls from the application type and from constraint records for the application's
 * process state. The work- and occupancy-type popups put the control that opened them in the
 * session, and the close callback writes the chosen code back into that control. Saving validates
 * and updates one record, or drops constraint-blocked applications from the selection and updates
 * the rest.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;

namespace Welririx.CDR.Building{
	/// <summary>
	/// Most handlers reach the edited record through CompList.GetByID(m_APBLDG), so they depend on
	/// SetDefaultValues having added that component first.
	/// </summary>
	public class BldgChangeAPInfoApplet : Welririx.UI.Web.ChildVisualApplet
	{
		/// <summary>
		/// CompList ID of the building application component. SetDefaultValues,
		/// GetMainBusObjPageCollection and every GetByID lookup must use this same string, or the
		/// lookups return nothing.
		/// </summary>
		const String m_APBLDG = "BuildingApplication";

		/// <summary>
		/// The session key is prefixed with the applet instance id, so two open instances do not
		/// overwrite each other's pending popup source. It holds the SourceID of the control that
		/// opened a popup until the close callback reads and removes it.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				return VContext.InstanceId + "_SOURCE";
			}
		}
		/// <summary>
		/// Application type of the record being edited, or the type shared by all selected records,
		/// kept in applet state across requests. When unset it reads as an empty string, and
		/// OnOccupancyTypePopup treats that as no known type. SetApplicationTypeString does not
		/// assign it when the selected types differ, so it keeps its earlier value.
		/// </summary>
		protected string ApplicationTypeString
		{
			get
			{
				if(GetStateValue("ApplicationTypeString") != null)
					return (string)GetStateValue("ApplicationTypeString");
				else    //default value
					return "";
			}
			set{ SaveStateValue("ApplicationTypeString", value); }
		}
		/// <summary>
		/// When unset it reads as true, so a single-record edit never disables the type boxes. Only
		/// SetApplicationTypeString sets it to false, after finding two selected applications whose
		/// types differ.
		/// </summary>
		protected bool IsSingleAppType
		{
			get{ 
				if(GetStateValue("IsSingleAppType") == null) //default value
					return true;
				else
					return (bool)GetStateValue("IsSingleAppType");
			}
			set{ SaveStateValue("IsSingleAppType", value); }
		}

		//Clean ups the state.
		protected override void CleanUpStateSettings()
		{
			// Clears each state value this class writes and the pending popup-source session
			// entry. A reused instance then starts with the single-type default, an empty type
			// string and no stored keys or page.
			base.CleanUpStateSettings();
			ClearStateValue("CurrentPage");
			ClearStateValue("MultiKeys");
			ClearStateValue("ChangeMode");
			ClearStateValue("ApplicationTypeString");
			ClearStateValue("IsSingleAppType");
			VContext.Session.Remove(SessionPopupSource);
		}

		protected override Result SetDefaultValues()
		{
			// Replaces the components in CompList with one new building application created for
			// the current user and registered under m_APBLDG. An exception is shown in an error
			// box, and the method still returns the base result.
			Result retResult = Result.Success;
			try
			{
				retResult = base.SetDefaultValues();
				if(CompList != null)
					CompList.Clear();
				CompList.Add(NewComponent("Welririx.CDR.Building.BuildingApplication", Context.CurrentUser), m_APBLDG);
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return retResult;
		}

		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			// Declares only the single-application page, bound to the same component type and
			// CompList ID that SetDefaultValues registers.
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("BldgChangeAPInfo.aspx",
				"Welririx.CDR.Building.BuildingApplication", m_APBLDG));
			return Result.Success;
		}

		protected override Result InitialLoad()
		{
			Result retResult = Result.Success;
			// Results are combined with +=, so a failed base load leaves IsSuccess false and skips
			// every control adjustment below.
			retResult += base.InitialLoad();
			
			//check constraints for option to change App Desc
			if(retResult.IsSuccess)
			{
				// CurrentPage comes from InitView. Only the single-application page gets the
				// estimation rule and the constraint checks; the multi page goes straight to the
				// mixed-type rule.
				string CurrentPage = (string)GetStateValue("CurrentPage");
				if(CurrentPage != null && CurrentPage.CompareTo("BldgChangeAPInfo.aspx") == 0)
				{
					IBuildingApplication theBldgApplication = (IBuildingApplication) CompList.GetByID(m_APBLDG);
					if(theBldgApplication != null)
					{						
						//Set base on Estimation
						Welririx.UI.Web.Controls.EditBox ebSqureFtSq = (Welririx.UI.Web.Controls.EditBox)FindControl("SquareFtEditBox");
						if(ebSqureFtSq != null)
						{
							// This runs before InitialLoadCheckConstraints, and constraint 8 there
							// can set the square-footage box's Enabled again. For example, if the
							// type uses estimation and constraint 8 is Required, the box ends up
							// enabled.
							if(theBldgApplication.ApplicationType.UseEstimation)
								ebSqureFtSq.Enabled = false;
							else
								ebSqureFtSq.Enabled = true;
						}

						// retResult is overwritten, so InitialLoad reports the result of the
						// constraint checks, which is the result of their last load.
						retResult = InitialLoadCheckConstraints();
					}
				}

				// IsSingleAppType is false only when the selected applications have differing
				// types, and then ApplicationTypeString was not filled from a shared type. The
				// occupancy and work type boxes are locked in that case.
				if(!IsSingleAppType)
				{
					Welririx.UI.Web.Controls.EditBox ebOccupType = (Welririx.UI.Web.Controls.EditBox) FindControl("OccupancyTypeEditBox");
					if(ebOccupType != null)
						ebOccupType.Enabled = false;

					Welririx.UI.Web.Controls.EditBox ebWorkType = (Welririx.UI.Web.Controls.EditBox) FindControl("WorkTypeEditBox");
					if(ebWorkType != null)
						ebWorkType.Enabled = false;
				}
			}
			return retResult;
		}

		/// <summary>
		/// Initial the view. single application key value is passed from search engine, if multi apps,
		/// InitView(ArrayList) is called if mulit apps
		/// </summary>
		public override Result InitView(object oKey)
		{
			Result retResult = Result.Success;
			try
			{
				// The key must be a boxed int. Any other type throws, and the catch turns the
				// exception into an error box.
				int BldgApplKey = (int)oKey;
				IBuildingApplication theBldgApplication = (IBuildingApplication) CompList.GetByID(m_APBLDG);

				theBldgApplication.BuildingApplicationKey = BldgApplKey;
				// A load that does not succeed is rethrown as an exception carrying its
				// description, so it also ends in the error box. retResult still holds the failed
				// result when it is returned.
				retResult = theBldgApplication.LoadByKey();

				if(retResult.IsSuccess)
				{
					// The work-type and occupancy popups filter by this stored type. CurrentPage
					// and ChangeMode are saved whatever OpenWindow returns, and InitialLoad and
					// the save handler read them later.
					ApplicationTypeString = theBldgApplication.ApplicationType.ApplicationType;
					retResult = OpenWindow(PagePath + "/BldgChangeAPInfo.aspx", 800, 636);
					SaveStateValue("CurrentPage", "BldgChangeAPInfo.aspx");
					SaveStateValue("ChangeMode", "Single");
				}
				else
					throw new Exception(retResult.Description);
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}

			return retResult;

		}
		/// <summary>
		/// Entry point for a multi-selection. It works out whether all keys share one application
		/// type, and opens the multi page only if that lookup succeeded. CurrentPage, MultiKeys and
		/// ChangeMode are saved even when the lookup or the window open fails, so the save step
		/// finds the key list.
		/// </summary>
		public Result InitView(ArrayList oKeys)
		{
			Result retResult = Result.Success;

			//Get Appl Type String
			retResult += SetApplicationTypeString(oKeys);

			if(retResult.IsSuccess)
				retResult = OpenWindow(PagePath + "/BldgChangeMultiAPInfo.aspx", 800, 636);

			SaveStateValue("CurrentPage", "BldgChangeMultiAPInfo.aspx");
			SaveStateValue("MultiKeys", oKeys);
			SaveStateValue("ChangeMode", "Multiple");

			return retResult;
		}

		/// <summary>
		/// Loads each key into one scratch component. Example: keys of types A, A, B. The first key
		/// sets strApplType to A, the second matches, and the third differs, so IsSingleAppType
		/// becomes false, the loop breaks and ApplicationTypeString is left as it was. Keys that
		/// are not Int32, or that find no data, are skipped. After a failed load the remaining keys
		/// are skipped too, and that failed result is returned.
		/// </summary>
		private Result SetApplicationTypeString(ArrayList oKeys)
		{
			Result theResult = Result.Success;
			bool bApplTypeResult = true;
			string strApplType = "";

			IBuildingApplication instance = (IBuildingApplication)NewComponent("Welririx.CDR.Building.BuildingApplication", CurrentUser.UserInfo);
			if (instance != null)
			{
				foreach (object nKey in oKeys)
				{
					if (theResult.IsSuccess)
					{
						instance.Clear();
						if (nKey is Int32)
						{
							instance.BuildingApplicationKey = (Int32)nKey;
							theResult = instance.LoadByKey();
							if(theResult.IsSuccess && !theResult.IsNoDataFound)
							{
								if(strApplType == "")
									strApplType = instance.ApplicationType.ApplicationType;
								else if (strApplType != instance.ApplicationType.ApplicationType)
								{
									bApplTypeResult = false;
									IsSingleAppType = false;
									break;
								}
							}
						}//Int32
					}//if theResult.IsSuccess
				}//foreach

				// When no two types differed, the shared type is stored. It is the empty string if
				// no key loaded any data.
				if(bApplTypeResult)
					ApplicationTypeString = strApplType;
			}//if (instance != null)
			return theResult;
		}
		#region popup events

		/// <summary>
		/// Records the calling control's SourceID in the session before opening the filter-code
		/// popup, so OnFilterCodePopupClosed knows which control to fill. The popup gets the
		/// application-type group, the stored type string and the current work type code. Nothing
		/// opens if the component is missing.
		/// </summary>
		public Result OnWorkTypePopup()
		{
			Result theResult = Result.Success;

			IBuildingApplication theBldgApplication = (IBuildingApplication) CompList.GetByID(m_APBLDG);
			if(theBldgApplication != null)
			{
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				theResult = CallChildApplet("Welririx.CDR.Building.BldgFilterCodePopupApplet", 
					new Welririx.UI.Web.Events.EventDelegate(OnFilterCodePopupClosed), CDRFilterCodeGroupType.kApplicationType, 
					ApplicationTypeString, theBldgApplication.WorkType.Code);
			}
			return theResult;
		}

		public Result OnOccupancyTypePopup()
		{
			Result theResult = Result.Success;

			IBuildingApplication theBldgApplication = (IBuildingApplication) CompList.GetByID(m_APBLDG);

			if(theBldgApplication != null)
			{
				VContext.Session[SessionPopupSource] = VContext.SourceID;

				// Picks the filter by what is known. With both the type string and a work type, it
				// passes type, work type and the current occupancy code with no group constant.
				// With only a work type, it uses the work-type group. Otherwise it uses the
				// application-type/occupancy group with the type string, which may be empty.
				if(ApplicationTypeString.Trim() != "" && theBldgApplication.WorkType.Code.Trim() != "")
					theResult = CallChildApplet("Welririx.CDR.Building.BldgFilterCodePopupApplet", 
						new Welririx.UI.Web.Events.EventDelegate(OnFilterCodePopupClosed),
						ApplicationTypeString, theBldgApplication.WorkType.Code, 
						theBldgApplication.OccupancyType.Code);
				else if(theBldgApplication.WorkType.Code.Trim() != "")
					theResult = CallChildApplet("Welririx.CDR.Building.BldgFilterCodePopupApplet", 
						new Welririx.UI.Web.Events.EventDelegate(OnFilterCodePopupClosed),
						CDRFilterCodeGroupType.kWorkType, theBldgApplication.WorkType.Code, 
						theBldgApplication.OccupancyType.Code);
				else
					theResult = CallChildApplet("Welririx.CDR.Building.BldgFilterCodePopupApplet", 
						new Welririx.UI.Web.Events.EventDelegate(OnFilterCodePopupClosed),
						CDRFilterCodeGroupType.kApplicationTypeOccupancyType,
						ApplicationTypeString, theBldgApplication.OccupancyType.Code);
			}
			return theResult;
		}

		public Result OnFilterCodePopupClosed(params object[] info)
		{
			Result theResult = Result.Success;
			// Only the first returned value is used, converted to text with ToString. It goes into
			// the control saved by the popup opener. The session entry is then removed, and a
			// focus command is queued back to that control.
			if(info != null && info.Length > 0) //should be only 1
			{
				string sourceID = (string) VContext.Session[SessionPopupSource];

				SetControlValue(sourceID, info[0].ToString());
				VContext.Session.Remove(SessionPopupSource);

				theResult = Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetFocus(sourceID));
			}

			return theResult;
		}


		#endregion

		#region buttons

		public void OnBldgChangeAPInfoCancel()
		{
			// CompList is emptied before closing, so the edited component and any unsaved changes
			// on it are dropped with the view.
			CompList.Clear();
			CloseView();
		}

		public Result OnBldgChangeAPInfoSave()
		{
			Result theResult = Result.Success;

			// ChangeMode from applet state splits the work. In Single mode the codes are
			// validated, an access right for the current status is checked, and the record is
			// updated and the view closed. In Multiple mode the work goes to
			// UpdateMulitpleApplications. Nothing is saved when the record is missing, the page
			// controls fail validation, or ChangeMode is unset.
			IBuildingApplication theBldgApplication = (IBuildingApplication) CompList.GetByID(m_APBLDG);

			if(theBldgApplication != null)
			{
				bool bValidate = true;
				//Proceed if form is valid
				if(ValidatePageControls())
				{
					//if occupancy type is not null, make sure it's a valid entry (B1456)
					if(bValidate)
					{
						string strChangeMode = (string)GetStateValue("ChangeMode");
						if(strChangeMode != null)
						{
							// A work type is checked only when one is entered, and only against
							// the filter list of the record's application type.
							if (strChangeMode.CompareTo("Single") == 0) //single case
							{
								//check if work type is valid
								if(theBldgApplication.WorkType.Code.Trim() != "" && 
									!CDRUtils.ValidateFilterCode(Welririx.CDR.CDRProductFamily.kBuilding, 
									Welririx.CDR.CDRFilterCodeGroupType.kApplicationType,
									theBldgApplication.ApplicationType.ApplicationType, 
									theBldgApplication.WorkType.Code, CurrentUser))
								{
									string msg = "Invalid Work Type";
									SetValidationMessage(GetDecoratedName("WorkTypeEditBox"), msg);
									bValidate = false;
								}

								//check if the occup type is valid
								if(theBldgApplication.OccupancyType.Code.Trim() != "")
								{
									if(theBldgApplication.WorkType.Code.Trim() != "")
									{
										if(theBldgApplication.ApplicationType.ApplicationType.Trim() != "")
										{
											if(!CDRUtils.ValidateAppTypeWorkTypeOccTypeFilterCode(
												Welririx.CDR.CDRProductFamily.kBuilding, theBldgApplication.ApplicationType.ApplicationType, 
												theBldgApplication.WorkType.Code, theBldgApplication.OccupancyType.Code, CurrentUser))
											{
												string msg = "Invalid Occupancy Type";
												SetValidationMessage(GetDecoratedName("OccupancyTypeEditBox"), msg);
												bValidate = false;
											}
										}
										else
										{
											if(!CDRUtils.ValidateFilterCode(Welririx.CDR.CDRProductFamily.kBuilding,
												Welririx.CDR.CDRFilterCodeGroupType.kWorkType,
												theBldgApplication.WorkType.Code,
												theBldgApplication.OccupancyType.Code, CurrentUser))
											{
												string msg = "Invalid Occupancy Type";
												SetValidationMessage(GetDecoratedName("OccupancyTypeEditBox"), msg);
												bValidate = false;
											}
										}
									}
									else
									{
										if(!CDRUtils.ValidateFilterCode(Welririx.CDR.CDRProductFamily.kBuilding, 
											Welririx.CDR.CDRFilterCodeGroupType.kApplicationTypeOccupancyType,
											theBldgApplication.ApplicationType.ApplicationType,
											theBldgApplication.OccupancyType.Code, CurrentUser))
										{
											string msg = "Invalid Occupancy Type";
											SetValidationMessage(GetDecoratedName("OccupancyTypeEditBox"), msg);
											bValidate = false;
										}
									}
								}

								//if everything checks perform save
								if(bValidate)
								{
									//----check access right for the current status
									if(CurrentUser.HaveAccRight("CDR/Building/Status Codes/Application/View Application/" +
										"Action Menu/Change Job Description/Status/" + theBldgApplication.BuildingApplicationStatus.Code))
									{
										//----
										theResult = theBldgApplication.UpdateApplication();

										if(theResult.IsSuccess)
										{
											//prepare argumemnts for closeview
											int lKey = theBldgApplication.BuildingApplicationKey;
											// The key and application number are captured after a
											// successful update. CloseView gets the key, a success
											// message completed by the number, and the viewer
											// applet name with the key.
											string strApplNum = theBldgApplication.ApplicationNumber;
											//CloseView first
											if(theResult.IsSuccess)
												CloseView(lKey, null, true, true, lKey, 
													"Successfully changed the Job Description for Application #",
													strApplNum,
													"", 
													"Welririx.CDR.Building.BldgApplViewerApplet", lKey);
										}
									}
									else
										OpenMessageBox("Building Application is not currently active");
								}//bValidate
							}
							else //multiple case
							{
								// UpdateMulitpleApplications sets this to false when some keys
								// could not be updated. In that case the view is cancelled, which
								// clears CompList, instead of being closed with the Save result.
								bool bShowAllErrors = true;
								theResult = UpdateMulitpleApplications(ref bShowAllErrors);

								if(theResult.IsSuccess)
								{
									if(bShowAllErrors)
										theResult = CloseView(true, "Save");
									else
										OnBldgChangeAPInfoCancel();
								}
							}//else multiple
						}//strChangeMode != null
					}//bValidate
				}//ValidatePageControls
			}//theBldgAppl != null

			return theResult;
		}//OnBldgChangeAPInfoSave

		#endregion
		#region Update Multi apps
		public Result BldgApplicationsPopup()
		{
			Result theResult = Result.Success;

			// The popup gets a single true argument. The calling control's SourceID is stored so
			// PopupClosed can write the selected key back into it.
			object[] oInfo = {true};
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			theResult = CallChildApplet("Welririx.CDR.Building.BldgApplicationsPopupApplet", 
				new Welririx.UI.Web.Events.EventDelegate(PopupClosed), oInfo);

			return theResult;

		}

		public Result PopupClosed(params object[] info)
		{
			if(info != null && info.Length > 0)
			{
				if(info[0] is Welririx.UI.Web.Controls.GridState)
				{
					// The source control id is read and removed from the session before the grid
					// is processed, so the entry does not outlive this callback.
					string srcControl = (string)VContext.Session[SessionPopupSource];
					VContext.Session.Remove(SessionPopupSource);
					Welririx.UI.Web.Controls.GridState theGrid = info[0] as Welririx.UI.Web.Controls.GridState;
					if(theGrid != null)
					{
						if(theGrid.SelectedRows.Count > 0)
						{
							foreach(Welririx.UI.Web.Controls.GridState.GridRow thisRow in theGrid.SelectedRows)
							{
								foreach(Welririx.UI.Web.Controls.GridState.GridCell thisCell in thisRow.Cells)
								{
									if(thisCell.Column.ID != null && 
										thisCell.Column.Bind.CompareTo("BuildingApplication.BuildingApplicationKey") == 0)
									{
										int lKey = int.Parse(thisCell.Value.ToString());

										if(lKey <= 1)
											break;
										else
										{
											IBuildingApplication theBldgApplication = (IBuildingApplication) CompList.GetByID(m_APBLDG);
											if(theBldgApplication == null)
												break;
										}
										break;
									}//if lkey cellname contains AppKEy
								}//foreach cell in row
							}//foreach row
						}		//if rows count
					}			//if not null
					// Writes the grid's SelectedKey, converted to a string, into the control that
					// opened the popup and returns that result. A callback value that is not a
					// GridState just returns success.
					return SetControlValue(srcControl, Converter.CastToString(theGrid.SelectedKey));
				}					//if is gridr
			}						//if info not null

			return Result.Success;
		}
		private Result UpdateMulitpleApplications(ref bool bRet)
		{
			Result theResult = Result.Success;
			// Reads the stored key list, drops applications blocked by constraints, and updates
			// the rest. UpdateMultipleApplications takes the list by ref, and any keys still in it
			// afterwards are reported as not updated because of an invalid occupancy type. That
			// leftover list is saved back to MultiKeys, so a later save works only on those keys.
			// bRet is left as it was when nothing is left over.
			IBuildingApplication theBldgApplication = (IBuildingApplication) CompList.GetByID(m_APBLDG);
			
			if(theBldgApplication != null)
			{
				ArrayList theKeys = new ArrayList();

				if (theKeys != null)
				{
					theKeys = (ArrayList)GetStateValue("MultiKeys");

					if (theKeys != null && theKeys.Count > 0)
					{
						theResult = RemoveDisplayOnlyApplications( ref theKeys);

						theResult = theBldgApplication.UpdateMultipleApplications(ref theKeys);
						SaveStateValue("MultiKeys", theKeys);

						if (theKeys.Count > 0)
						{
							bRet = false;
							string error1 = "The following application(s) cannot be updated due to invalid Occupancy Type\n";
							IBuildingApplication tmpIns = (IBuildingApplication)NewComponent("Welririx.CDR.Building.BuildingApplication", CurrentUser.UserInfo);
							if (tmpIns != null)
							{
								// Each leftover key is loaded into one scratch component only to
								// read its application number for the message. Load results are
								// accumulated into theResult with +=.
								foreach (object lKey in theKeys)
								{
									tmpIns.BuildingApplicationKey = (int)lKey;
									theResult += tmpIns.LoadByKey();
									error1 += "\n" + tmpIns.ApplicationNumber;
								}
							}
							// One message box lists every leftover application number, each on its
							// own line after the header.
							theResult += OpenMessageBox(error1);
						}
					}
				}
			}
			return theResult;
			
		}	//UpdateMulitpleApplications
		/// <summary>
		/// For each key whose load finds data and whose process state key is above 1, loads the
		/// building constraint of each custom type listed below, in order, for that process state.
		/// The chain stops at the first setting that is ReadOnly or Hidden, or at the first failed
		/// load. Example: a key whose constraint 3 is Hidden is marked for removal, and constraints
		/// 4 onward are not queried for it. Each blocked key is therefore recorded once.
		/// </summary>
		private Result RemoveDisplayOnlyApplications(ref ArrayList oKeys)
		{
			Result theResult = Result.Success;
			ArrayList removeApplKeys = new ArrayList();
			string strApplNum = "";
			for(int i = 0; i < oKeys.Count; i++)
			{
				// A new component is created for each key, so no loaded values carry from one key
				// to the next.
				IBuildingApplication instance = (IBuildingApplication) Welririx.Core.ServerApplication.NewComponent(
									"Welririx.CDR.Building.BuildingApplication", null, CurrentUser);
				if (instance != null)
				{
					instance.BuildingApplicationKey = Converter.CastToInt(oKeys[i]);
					theResult = instance.LoadByKey();

					//Check process state against constraint "cannot change job description"
					if(theResult.IsSuccess && !theResult.IsNoDataFound &&
						instance.ProcessState.ProcessStateKey > 1) //added >1 to avoid constraint checking
						// for Unpopulated that has processstate keyID=1
					{
						IConstraint cont = (IConstraint) Welririx.Core.ServerApplication.NewComponent(
							"Welririx.CDR.Building.Constraint", null, CurrentUser);
						if (cont != null)
						{
							// Set to false by the first blocking constraint. Every later block
							// tests it together with theResult.IsSuccess, so a failed load also
							// ends the chain for this key.
							Boolean bCheckSuccess = true;
							DBOperativeCollection dbOpColl = new DBOperativeCollection();
							//custome constraint 3
							dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
								"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
								CDRConstraintControlEnum.kCustomConstraint3));
							dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.Milestone.ProcessStateKey", 
								ComparisonOperator.IsEqualTo, instance.ProcessState.ProcessStateKey));
							theResult = cont.Load(dbOpColl);
							// Only a ReadOnly or Hidden setting blocks the key. Any other setting,
							// or no matching constraint record, lets the next constraint type be
							// checked.
							if(theResult.IsSuccess && !theResult.IsNoDataFound)
							{
								if((cont.Setting == CDRConstraintsEnum.kSetReadOnly) ||
									(cont.Setting == CDRConstraintsEnum.kSetHidden))
								{
									bCheckSuccess = false;
									// The key is recorded by value, and the application number is
									// appended to the message with a trailing newline.
									removeApplKeys.Add(instance.BuildingApplicationKey);
									strApplNum += instance.ApplicationNumber;
									strApplNum += "\n";
								}
							}

							//custome constraint 4
							if(bCheckSuccess && theResult.IsSuccess)
							{
								// A new filter collection and a Clear of the shared constraint
								// component come before each reload, so the next query carries
								// only its own two criteria.
								dbOpColl = new DBOperativeCollection();
								theResult = cont.Clear();
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
									"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
									CDRConstraintControlEnum.kCustomConstraint4));
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.Milestone.ProcessStateKey", 
									ComparisonOperator.IsEqualTo, instance.ProcessState.ProcessStateKey));
								theResult = cont.Load(dbOpColl);
								if(theResult.IsSuccess && !theResult.IsNoDataFound)
								{
									if((cont.Setting == CDRConstraintsEnum.kSetReadOnly) ||
										(cont.Setting == CDRConstraintsEnum.kSetHidden))
									{
										bCheckSuccess = false;
										removeApplKeys.Add(instance.BuildingApplicationKey);
										strApplNum += instance.ApplicationNumber;
										strApplNum += "\n";
									}
								}
							}

							//kConstraintCustomConstraint6
							if(bCheckSuccess && theResult.IsSuccess)
							{
								dbOpColl = new DBOperativeCollection();
								theResult = cont.Clear();
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
									"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
									CDRConstraintControlEnum.kCustomConstraint6));
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.Milestone.ProcessStateKey", 
									ComparisonOperator.IsEqualTo, instance.ProcessState.ProcessStateKey));
								theResult = cont.Load(dbOpColl);
								if(theResult.IsSuccess && !theResult.IsNoDataFound)
								{
									if((cont.Setting == CDRConstraintsEnum.kSetReadOnly) ||
										(cont.Setting == CDRConstraintsEnum.kSetHidden))
									{
										bCheckSuccess = false;
										removeApplKeys.Add(instance.BuildingApplicationKey);
										strApplNum += instance.ApplicationNumber;
										strApplNum += "\n";
									}
								}
							}

							//kConstraintCustomConstraint7
							if(bCheckSuccess && theResult.IsSuccess)
							{
								dbOpColl = new DBOperativeCollection();
								theResult = cont.Clear();
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
									"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
									CDRConstraintControlEnum.kCustomConstraint7));
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.Milestone.ProcessStateKey", 
									ComparisonOperator.IsEqualTo, instance.ProcessState.ProcessStateKey));
								theResult = cont.Load(dbOpColl);
								if(theResult.IsSuccess && !theResult.IsNoDataFound)
								{
									if((cont.Setting == CDRConstraintsEnum.kSetReadOnly) ||
										(cont.Setting == CDRConstraintsEnum.kSetHidden))
									{
										bCheckSuccess = false;
										removeApplKeys.Add(instance.BuildingApplicationKey);
										strApplNum += instance.ApplicationNumber;
										strApplNum += "\n";
									}
								}
							}

							//kConstraintCustomConstraint8
							if(bCheckSuccess && theResult.IsSuccess)
							{
								dbOpColl = new DBOperativeCollection();
								theResult = cont.Clear();
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
									"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
									CDRConstraintControlEnum.kCustomConstraint8));
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.Milestone.ProcessStateKey", 
									ComparisonOperator.IsEqualTo, instance.ProcessState.ProcessStateKey));
								theResult = cont.Load(dbOpColl);
								if(theResult.IsSuccess && !theResult.IsNoDataFound)
								{
									if((cont.Setting == CDRConstraintsEnum.kSetReadOnly) ||
										(cont.Setting == CDRConstraintsEnum.kSetHidden))
									{
										bCheckSuccess = false;
										removeApplKeys.Add(instance.BuildingApplicationKey);
										strApplNum += instance.ApplicationNumber;
										strApplNum += "\n";
									}
								}
							}

							//kConstraintCustomConstraint9
							if(bCheckSuccess && theResult.IsSuccess)
							{
								dbOpColl = new DBOperativeCollection();
								theResult = cont.Clear();
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
									"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
									CDRConstraintControlEnum.kCustomConstraint9));
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.Milestone.ProcessStateKey", 
									ComparisonOperator.IsEqualTo, instance.ProcessState.ProcessStateKey));
								theResult = cont.Load(dbOpColl);
								if(theResult.IsSuccess && !theResult.IsNoDataFound)
								{
									if((cont.Setting == CDRConstraintsEnum.kSetReadOnly) ||
										(cont.Setting == CDRConstraintsEnum.kSetHidden))
									{
										bCheckSuccess = false;
										removeApplKeys.Add(instance.BuildingApplicationKey);
										strApplNum += instance.ApplicationNumber;
										strApplNum += "\n";
									}
								}
							}
							//kConstraintCustomConstraint10
							if(bCheckSuccess && theResult.IsSuccess)
							{
								dbOpColl = new DBOperativeCollection();
								theResult = cont.Clear();
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
									"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
									CDRConstraintControlEnum.kCustomConstraint10));
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.Milestone.ProcessStateKey", 
									ComparisonOperator.IsEqualTo, instance.ProcessState.ProcessStateKey));
								theResult = cont.Load(dbOpColl);
								if(theResult.IsSuccess && !theResult.IsNoDataFound)
								{
									if((cont.Setting == CDRConstraintsEnum.kSetReadOnly) ||
										(cont.Setting == CDRConstraintsEnum.kSetHidden))
									{
										bCheckSuccess = false;
										removeApplKeys.Add(instance.BuildingApplicationKey);
										strApplNum += instance.ApplicationNumber;
										strApplNum += "\n";
									}
								}
							}
							//kConstraintCustomConstraint11
							if(bCheckSuccess && theResult.IsSuccess)
							{
								dbOpColl = new DBOperativeCollection();
								theResult = cont.Clear();
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
									"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
									CDRConstraintControlEnum.kCustomConstraint11));
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.Milestone.ProcessStateKey", 
									ComparisonOperator.IsEqualTo, instance.ProcessState.ProcessStateKey));
								theResult = cont.Load(dbOpColl);
								if(theResult.IsSuccess && !theResult.IsNoDataFound)
								{
									if((cont.Setting == CDRConstraintsEnum.kSetReadOnly) ||
										(cont.Setting == CDRConstraintsEnum.kSetHidden))
									{
										bCheckSuccess = false;
										removeApplKeys.Add(instance.BuildingApplicationKey);
										strApplNum += instance.ApplicationNumber;
										strApplNum += "\n";
									}
								}
							}
							//kConstraintCustomConstraint12
							if(bCheckSuccess && theResult.IsSuccess)
							{
								dbOpColl = new DBOperativeCollection();
								theResult = cont.Clear();
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
									"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
									CDRConstraintControlEnum.kCustomConstraint12));
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.Milestone.ProcessStateKey", 
									ComparisonOperator.IsEqualTo, instance.ProcessState.ProcessStateKey));
								theResult = cont.Load(dbOpColl);
								if(theResult.IsSuccess && !theResult.IsNoDataFound)
								{
									if((cont.Setting == CDRConstraintsEnum.kSetReadOnly) ||
										(cont.Setting == CDRConstraintsEnum.kSetHidden))
									{
										bCheckSuccess = false;
										removeApplKeys.Add(instance.BuildingApplicationKey);
										strApplNum += instance.ApplicationNumber;
										strApplNum += "\n";
									}
								}
							}
							//kConstraintCustomConstraint13
							if(bCheckSuccess && theResult.IsSuccess)
							{
								dbOpColl = new DBOperativeCollection();
								theResult = cont.Clear();
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
									"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
									CDRConstraintControlEnum.kCustomConstraint13));
								dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", "Constraint.Milestone.ProcessStateKey", 
									ComparisonOperator.IsEqualTo, instance.ProcessState.ProcessStateKey));
								theResult = cont.Load(dbOpColl);
								if(theResult.IsSuccess && !theResult.IsNoDataFound)
								{
									if((cont.Setting == CDRConstraintsEnum.kSetReadOnly) ||
										(cont.Setting == CDRConstraintsEnum.kSetHidden))
									{
										bCheckSuccess = false;
										removeApplKeys.Add(instance.BuildingApplicationKey);
										strApplNum += instance.ApplicationNumber;
										strApplNum += "\n";
									}
								}	
							}
						}
					}
				}
			}
			// Removal waits until the indexed loop is done, because removing inside it would shift
			// the remaining indexes and skip keys. ArrayList.Remove matches boxed ints by value
			// and removes the first occurrence.
			foreach(int nKey in removeApplKeys)
				oKeys.Remove(nKey); //remove selected application from multi select..

			// The message appears only when at least one key was removed. theResult is whatever
			// the last load or Clear returned, not a summary of all keys.
			if(removeApplKeys.Count > 0)
				OpenMessageBox("The following application(s) cannot be updated: \n" + strApplNum);
			
			return theResult;
		}
		#endregion
		#region Initial Loadextensions

		//for updating constraints based on bcis process status.
		private Result InitialLoadCheckConstraints()
		{
			Result retResult = Result.Success;
			// Applies per-field settings from the constraints of the loaded record's process
			// state. Constraint 4 targets ebCalculatedVal, 3 DeclaredValEditBox, 8
			// SquareFtEditBox, 6 WorkTypeEditBox, 9 APNameEditBox, 11 NoOfPlanEditBox, 12
			// NoOfPgEditBox, 10 PriorityEditBox, 7 OccupancyTypeEditBox, and 13 HTMLDescOfWork
			// with GroupBox2. A PassThrough setting, no data or a missing control leaves the
			// control unchanged. Process state keys of 1 or below are skipped, as in
			// RemoveDisplayOnlyApplications.
			IBuildingApplication theBldgApplication = (IBuildingApplication) CompList.GetByID(m_APBLDG);
			
			if(theBldgApplication != null && theBldgApplication.ProcessState.ProcessStateKey > 1)
			{
				// One constraint component is reused for every query. Unlike
				// RemoveDisplayOnlyApplications, each query runs whatever the earlier results
				// were.
				IConstraint cont = (IConstraint) Welririx.Core.ServerApplication.NewComponent(
						"Welririx.CDR.Building.Constraint", null, CurrentUser);
				if (cont != null)
				{
					//custome constraint 4
					DBOperativeCollection dbOpColl = new DBOperativeCollection();
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
						CDRConstraintControlEnum.kCustomConstraint4));
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.Milestone.ProcessStateKey", ComparisonOperator.IsEqualTo, 
						theBldgApplication.ProcessState.ProcessStateKey));
					retResult = cont.Load(dbOpColl);
					if(retResult.IsSuccess && !retResult.IsNoDataFound)
					{
						// Only a Hidden setting has an effect on ebCalculatedVal here; every other
						// setting that is not PassThrough falls to the default case.
						if(cont.Setting != CDRConstraintsEnum.kPassThrough)
						{
							Welririx.UI.Web.Controls.EditBox tb = (Welririx.UI.Web.Controls.EditBox)FindControl("ebCalculatedVal");
							if(tb != null)
							{
								switch (cont.Setting)
								{
									case CDRConstraintsEnum.kSetHidden:
										tb.Visible = false;
										break;
									default:
										break;
								}
							}
						}
					}
					//custome constraint 3
					dbOpColl = new DBOperativeCollection();
					cont.Clear();
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
						CDRConstraintControlEnum.kCustomConstraint3));
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.Milestone.ProcessStateKey", ComparisonOperator.IsEqualTo, 
						theBldgApplication.ProcessState.ProcessStateKey));
					retResult = cont.Load(dbOpColl);
					if(retResult.IsSuccess && !retResult.IsNoDataFound)
					{
						if(cont.Setting != CDRConstraintsEnum.kPassThrough)
						{
							Welririx.UI.Web.Controls.EditBox tb = 
								(Welririx.UI.Web.Controls.EditBox)FindControl("DeclaredValEditBox");
							if(tb != null)
							{
								switch (cont.Setting)
								{
									// Required only marks the declared-value box required and does
									// not enable it, unlike constraint 8 below.
									case CDRConstraintsEnum.kSetRequired:
										tb.Required = true;
										break;
									case CDRConstraintsEnum.kSetHidden:
										tb.Visible = false;
										break;
									case CDRConstraintsEnum.kSetEnabled:
										tb.Enabled = true;
										break;
									case CDRConstraintsEnum.kSetReadOnly:
										tb.Enabled = false;
										break;
									default:
										break;
								}
							}
						}
					}//done declared val
					//custome constraint 8
					dbOpColl = new DBOperativeCollection();
					cont.Clear();
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
						CDRConstraintControlEnum.kCustomConstraint8));
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.Milestone.ProcessStateKey", ComparisonOperator.IsEqualTo, 
						theBldgApplication.ProcessState.ProcessStateKey));
					retResult = cont.Load(dbOpColl);
					if(retResult.IsSuccess && !retResult.IsNoDataFound)
					{
						if(cont.Setting != CDRConstraintsEnum.kPassThrough)
						{
							Welririx.UI.Web.Controls.EditBox tb = 
								(Welririx.UI.Web.Controls.EditBox)FindControl("SquareFtEditBox");
							if(tb != null)
							{
								switch (cont.Setting)
								{
									// Required also enables the square-footage box, which
									// overrides the estimation rule applied just before this
									// method runs.
									case CDRConstraintsEnum.kSetRequired:
										tb.Required = true;
										tb.Enabled = true;
										break;
									case CDRConstraintsEnum.kSetHidden:
										tb.Visible = false;
										break;
									case CDRConstraintsEnum.kSetEnabled:
										tb.Enabled = true;
										break;
									case CDRConstraintsEnum.kSetReadOnly:
										tb.Enabled = false;
										break;
									default:
										break;
								}
							}
						}
					}
					//custome constraint 6
					dbOpColl = new DBOperativeCollection();
					cont.Clear();
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
						CDRConstraintControlEnum.kCustomConstraint6));
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.Milestone.ProcessStateKey", ComparisonOperator.IsEqualTo, 
						theBldgApplication.ProcessState.ProcessStateKey));
					retResult = cont.Load(dbOpColl);
					if(retResult.IsSuccess && !retResult.IsNoDataFound)
					{
						if(cont.Setting != CDRConstraintsEnum.kPassThrough)
						{
							Welririx.UI.Web.Controls.EditBox tb = 
								(Welririx.UI.Web.Controls.EditBox)FindControl("WorkTypeEditBox");
							if(tb != null)
							{
								// Constraints 6, 9, 11, 12, 10 and 7 handle only Required, Hidden
								// and ReadOnly. An Enabled setting leaves their controls as they
								// were.
								switch (cont.Setting)
								{
									case CDRConstraintsEnum.kSetRequired:
										tb.Required = true;
										break;
									case CDRConstraintsEnum.kSetHidden:
										tb.Visible = false;
										break;
									case CDRConstraintsEnum.kSetReadOnly:
										tb.Enabled = false;
										break;
									default:
										break;
								}
							}
						}//done work type
					}
					//9
					dbOpColl = new DBOperativeCollection();
					cont.Clear();
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
						CDRConstraintControlEnum.kCustomConstraint9));
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.Milestone.ProcessStateKey", ComparisonOperator.IsEqualTo, 
						theBldgApplication.ProcessState.ProcessStateKey));
					retResult = cont.Load(dbOpColl);
					if(retResult.IsSuccess && !retResult.IsNoDataFound)
					{
						if(cont.Setting != CDRConstraintsEnum.kPassThrough)
						{
							Welririx.UI.Web.Controls.EditBox tb = 
								(Welririx.UI.Web.Controls.EditBox)FindControl("APNameEditBox");
							if(tb != null)
							{
								switch (cont.Setting)
								{
									case CDRConstraintsEnum.kSetRequired:
										tb.Required = true;
										break;
									case CDRConstraintsEnum.kSetHidden:
										tb.Visible = false;
										break;
									case CDRConstraintsEnum.kSetReadOnly:
										tb.Enabled = false;
										break;
									default:
										break;
								}
							}
						}//done Appl Desc
					}
					//11
					dbOpColl = new DBOperativeCollection();
					cont.Clear();
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
						CDRConstraintControlEnum.kCustomConstraint11));
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.Milestone.ProcessStateKey", ComparisonOperator.IsEqualTo, 
						theBldgApplication.ProcessState.ProcessStateKey));
					retResult = cont.Load(dbOpColl);
					if(retResult.IsSuccess && !retResult.IsNoDataFound)
					{
						if(cont.Setting != CDRConstraintsEnum.kPassThrough)
						{
							Welririx.UI.Web.Controls.EditBox tb = 
								(Welririx.UI.Web.Controls.EditBox)FindControl("NoOfPlanEditBox");
							if(tb != null)
							{
								switch (cont.Setting)
								{
									case CDRConstraintsEnum.kSetRequired:
										tb.Required = true;
										break;
									case CDRConstraintsEnum.kSetHidden:
										tb.Visible = false;
										break;
									case CDRConstraintsEnum.kSetReadOnly:
										tb.Enabled = false;
										break;
									default:
										break;
								}
							}
						}//done no of plans
					}
					//12
					dbOpColl = new DBOperativeCollection();
					cont.Clear();
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
						CDRConstraintControlEnum.kCustomConstraint12));
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.Milestone.ProcessStateKey", ComparisonOperator.IsEqualTo, 
						theBldgApplication.ProcessState.ProcessStateKey));
					retResult = cont.Load(dbOpColl);
					if(retResult.IsSuccess && !retResult.IsNoDataFound)
					{
						if(cont.Setting != CDRConstraintsEnum.kPassThrough)
						{
							Welririx.UI.Web.Controls.EditBox tb = 
								(Welririx.UI.Web.Controls.EditBox)FindControl("NoOfPgEditBox");
							if(tb != null)
							{
								switch (cont.Setting)
								{
									case CDRConstraintsEnum.kSetRequired:
										tb.Required = true;
										break;
									case CDRConstraintsEnum.kSetHidden:
										tb.Visible = false;
										break;
									case CDRConstraintsEnum.kSetReadOnly:
										tb.Enabled = false;
										break;
									default:
										break;
								}
							}
						}//done no of pages
					}
					//10
					dbOpColl = new DBOperativeCollection();
					cont.Clear();
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
						CDRConstraintControlEnum.kCustomConstraint10));
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.Milestone.ProcessStateKey", ComparisonOperator.IsEqualTo, 
						theBldgApplication.ProcessState.ProcessStateKey));
					retResult = cont.Load(dbOpColl);
					if(retResult.IsSuccess && !retResult.IsNoDataFound)
					{
						if(cont.Setting != CDRConstraintsEnum.kPassThrough)
						{
							Welririx.UI.Web.Controls.EditBox tb = 
								(Welririx.UI.Web.Controls.EditBox)FindControl("PriorityEditBox");
							if(tb != null)
							{
								switch (cont.Setting)
								{
									case CDRConstraintsEnum.kSetRequired:
										tb.Required = true;
										break;
									case CDRConstraintsEnum.kSetHidden:
										tb.Visible = false;
										break;
									case CDRConstraintsEnum.kSetReadOnly:
										tb.Enabled = false;
										break;
									default:
										break;
								}
							}
						}//done priority
					}
					//7
					dbOpColl = new DBOperativeCollection();
					cont.Clear();
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
						CDRConstraintControlEnum.kCustomConstraint7));
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.Milestone.ProcessStateKey", ComparisonOperator.IsEqualTo, 
						theBldgApplication.ProcessState.ProcessStateKey));
					retResult = cont.Load(dbOpColl);
					if(retResult.IsSuccess && !retResult.IsNoDataFound)
					{
						if(cont.Setting != CDRConstraintsEnum.kPassThrough)
						{
							Welririx.UI.Web.Controls.EditBox tb = 
								(Welririx.UI.Web.Controls.EditBox)FindControl("OccupancyTypeEditBox");
							if(tb != null)
							{
								// After this method returns, InitialLoad can still disable this
								// box for a mixed-type selection. A ReadOnly setting here is never
								// undone.
								switch (cont.Setting)
								{
									case CDRConstraintsEnum.kSetRequired:
										tb.Required = true;
										break;
									case CDRConstraintsEnum.kSetHidden:
										tb.Visible = false;
										break;
									case CDRConstraintsEnum.kSetReadOnly:
										tb.Enabled = false;
										break;
									default:
										break;
								}
							}
						}//done occup
					}
					//13
					dbOpColl = new DBOperativeCollection();
					cont.Clear();
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.ConstraintControlType", ComparisonOperator.IsEqualTo,
						CDRConstraintControlEnum.kCustomConstraint13));
					dbOpColl.Add(new IDOperativeByCommonID("CDR.Building", 
						"Constraint.Milestone.ProcessStateKey", ComparisonOperator.IsEqualTo, 
						theBldgApplication.ProcessState.ProcessStateKey));
					retResult = cont.Load(dbOpColl);
					if(retResult.IsSuccess && !retResult.IsNoDataFound)
					{
						if(cont.Setting != CDRConstraintsEnum.kPassThrough)
						{
							Welririx.UI.Web.Controls.HTMLComments tb = 
								(Welririx.UI.Web.Controls.HTMLComments)FindControl("HTMLDescOfWork");
							Welririx.UI.Web.Controls.GroupBox gb = 
								(Welririx.UI.Web.Controls.GroupBox)FindControl("GroupBox2");
							// Both the comments control and GroupBox2 must be found, or no setting
							// is applied. Hidden hides the group box along with the comments
							// control.
							if(tb != null && gb != null)
							{
								switch (cont.Setting)
								{
									case CDRConstraintsEnum.kSetRequired:
										tb.Required = true;
										break;
									case CDRConstraintsEnum.kSetHidden:
										tb.Visible = false;
										gb.Visible = false;
										break;
									case CDRConstraintsEnum.kSetReadOnly:
										tb.Enabled = false;
										break;
									default:
										break;
								}
							}
						}//done descewc
					}

				}
			}
			
			// retResult holds only the result of the last load, for constraint 13, so an earlier
			// failed load is not reported if the last one succeeded.
			return retResult;
		}

		#endregion
	}//public class BldgChangeAPInfoApplet : Welririx.UI.Web.ChildVisualApplet
}//namespace Welririx.CDR.Building
