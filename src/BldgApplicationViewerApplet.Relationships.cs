/*
 * Handles the building application viewer's grid state, record display and parent, child and
 * project links. Grid state objects live in VContext.ControlValues under decorated keys, so
 * methods find them by name suffix or substring and then refresh them. Add and update of a link
 * share one relationship component and an "IsAddNotUpdate" state flag: the On...Add or On...Update
 * handler sets them and opens a modal editor, then OnParentChildSave or OnRelationClose reads
 * them. Link deletes save a type, a key and a close-view flag in state. The Delete...Link methods
 * then read them, either straight away or after a confirmation window.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.Business;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using ProjectApplet = Welririx.CDR.Project;

namespace Welririx.CDR.Building
{
		#region BldgApplicationViewerApplet

	/// <summary>
	/// Summary description for BuildingApplicationViewerApplet.
	/// </summary>
	public partial class BldgApplicationViewerApplet : ApplicationViewerBaseApplet
	{

		/// <summary>
		/// Returns the text of one cell from the grid whose control key ends with sGridName. The
		/// cell is read from the added rows when nActionFlag equals m_nActionAdd and from the
		/// updated rows otherwise. It reads only when exactly one such row exists: with zero or two
		/// updated rows the result is "". In that row, the first cell whose column has an ID and
		/// whose Bind equals sBind supplies the value.
		/// </summary>
		private string GetGridCellData(string sBind, string sGridName, int nActionFlag)
		{

			string sRtn = "";
			string sKey = "";

			if ((sGridName != null) && (sGridName.Length> 0))
			{
				if (sGridName != null)
				{
					sKey = GetGridName(sGridName);

					if (sKey.Length > 0)
					{
						GridState oGS = GetControlValue(sKey) as GridState;

						if (oGS != null)
						{
							Welririx.UI.Web.Controls.GridState.GridRowCollection aRows = null;
							if (nActionFlag == m_nActionAdd)
							{
								aRows = oGS.AddedRows;
							}
							else					//Update
							{
								aRows = oGS.UpdatedRows;
							}
							// Only a single pending row can be read without knowing which row the
							// caller means, so any other count leaves the result empty.
							if (aRows.Count == 1)
							{

								foreach (Welririx.UI.Web.Controls.GridState.GridCell oCell in aRows[0].Cells)
								{
									if (((Control)(oCell.Column)).ID != null)
									{
										if (oCell.Column.Bind.CompareTo(sBind) == 0)
										{
											sRtn  = oCell.Value.ToString();
											break;
										}
									}
								}
							}		//aRows.Count
						}            //oGS
					}		//sKey
				}		//sGridName

			}       //sGridName
			return sRtn;
		}

		/// <summary>
		/// Finds the full ControlValues key that ends with sName, such as a decorated key ending in
		/// "grBuildings". It returns "" when no key matches. The match is by suffix only, and the
		/// first hit in enumeration order wins, so two keys ending with the same text resolve by
		/// that order.
		/// </summary>
		private string GetGridName(string sName)
		{
			string sRtn  = "";
			string sKey = "";
			IDictionaryEnumerator   oEnumerator = VContext.ControlValues.GetEnumerator();
			if (oEnumerator != null)
			{
				while (oEnumerator.MoveNext())
				{
					sKey = oEnumerator.Key.ToString();
					if (sKey.EndsWith(sName))
					{
						sRtn = sKey;
						break;
					}
				}
			}
			return sRtn;
		}


		//When query is done in Details/Related info and then Revert, followed by Save/Save and Close.
		//  Error = Invalid app, contaction with...
		// problem is that boundupdate datasource is not updated
		private Result SetBoundDataUpdateForGrids()
		{
			// Nothing below changes this value, so the method reports success whether or not any
			// grid was found.
			Result resRtn = Result.Success;
			string sGridName = GetGridName("grBuildings");
			GridState oGS = (GridState)GetControlValue(sGridName);
			if (oGS != null)
			{
				oGS.Refresh(true);
			}

			sGridName = GetGridName("gApplicants");				//Persons
			oGS = (GridState)GetControlValue(sGridName);
			if (oGS != null)
			{
				oGS.Refresh(true);
			}

			// The inspections grid is found by substring rather than by suffix, unlike the other
			// grids here.
			oGS = (GridState)GetControlValueContaining("gInspections");
			if (oGS != null)
			{
				oGS.Refresh(true);
			}

			sGridName = GetGridName("gReviews");			//Reviews
			oGS = (GridState)GetControlValue(sGridName);
			if (oGS != null)
			{
				oGS.Refresh(true);
			}

			sGridName = GetGridName("gConditions");			//Conditions
			oGS = (GridState)GetControlValue(sGridName);
			if (oGS != null)
			{
				oGS.Refresh(true);
			}


			//Addresses on Location tab.
			sGridName = GetGridName("gAddressesGrid");
			oGS = (GridState)GetControlValue(sGridName);
			if (oGS != null)
			{
				oGS.Refresh(true);
			}


			//Parcels on Location tab.
			sGridName = GetGridName("gParcelsGrid");
			oGS = (GridState)GetControlValue(sGridName);
			if (oGS != null)
			{
				oGS.Refresh(true);
			}

			sGridName = GetGridName("gStatus");			//Application Status
			oGS = (GridState)GetControlValue(sGridName);
			if (oGS != null)
			{
				oGS.Refresh(true);
			}

			// Fee grids are refreshed by the base class rather than by name here.
			base.RefreshFeeGrids();

			//CDR Licenses
			sGridName = GetGridName("gContractorLicenses");	//Contractor Licenses
			oGS = (GridState)GetControlValue(sGridName);
			if (oGS != null)
			{
				oGS.Refresh(true);
			}

			sGridName = GetGridName("gRequiredLicenses");	//Required License Types
			oGS = (GridState)GetControlValue(sGridName);
			if (oGS != null)
			{
				oGS.Refresh(true);
			}

			return resRtn;
		}

       
		/// <summary>
		/// For each child applet whose moniker is the primary read-only address applet, reloads it
		/// with the current application's address key. Results of all calls are combined into the
		/// return value. If no application is in the component list, nothing is called and success
		/// is returned.
		/// </summary>
		private Result ReloadAddressApplets()
		{
			Result resRtn = Result.Success;

			IBuildingApplication oApp = (IBuildingApplication)CompList.GetByID(m_APPL);
			if (oApp != null)
			{
				foreach (VisualDelegate oChild in ChildDelegates)
				{
					if (oChild.Moniker == "Welririx.Property.AddressPrimaryReadOnlyApplet")
					{
						resRtn += CallChildApplet(oChild, "LoadPrimaryKey", oApp.Address.AddressKey);
					}
				}
			}

			return resRtn;
		}

		/// <summary>
		/// Refreshes every GridState held in ControlValues, whatever its name, and always returns
		/// success.
		/// </summary>
		private Result ReloadAllGrids()
		{
			Result resRtn = Result.Success;

			foreach (object oControl in VContext.ControlValues.Values)
			{
				if (oControl is GridState)
				{
					GridState oGS = (GridState)oControl;
					oGS.Refresh(true);
				}
			}

			return resRtn;
		}

		/// <summary>
		/// Reloads the current application from storage and redraws the viewer. Order matters here.
		/// The selected fee subtab is captured first. The header text and the named grids are
		/// refreshed before LoadByKey, and every grid is refreshed again after it. Child applets
		/// are updated only if all earlier steps succeeded.
		/// </summary>
		public Result ReloadApplication()
		{
			Result resRtn = Result.Success;
			IBuildingApplication oApp = (IBuildingApplication)CompList.GetByID(m_APPL);

			if (oApp != null)
			{
				string sFeeControlSubTab = GetDecoratedName("tpApplicationFees");
				if (sFeeControlSubTab != null)
				{
					// Stores the fee subtab currently selected so that it can be shown again after
					// the reload.
					CurrentFeesSubtab = GetControlValContaining<string>(GetDecoratedName("tpApplicationFees"));
				}
				resRtn = SetHeaderAreaText();
				resRtn += SetBoundDataUpdateForGrids();
				resRtn += oApp.LoadByKey();
				// The result of this call is not added to resRtn.
				this.ReloadAllGrids();

				if (resRtn.IsSuccess)
					resRtn = ToChildApplets();			//Refresh child controls
			}

			return resRtn;
		}

		/// <summary>
		/// Returns the first GridState whose key equals sGridID or contains "_" + sGridID, or null
		/// when none does. The type test compares the full type name exactly, so an object of a
		/// derived type is not returned.
		/// </summary>
		private Welririx.UI.Web.Controls.GridState FindGridState(string sGridID)
		{
			string sGridName = "_" + sGridID;
			IDictionaryEnumerator   oEnumerator = VContext.ControlValues.GetEnumerator();
			while (oEnumerator.MoveNext())
			{
				if ((oEnumerator.Key.ToString() == sGridID) || (oEnumerator.Key.ToString().IndexOf(sGridName) != -1))
				{
					if (oEnumerator.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
					{
						return(Welririx.UI.Web.Controls.GridState) oEnumerator.Value;
					}
				}
			}
			return null;
		}


		/// <summary>
		/// Shows either the full viewer or a no-access view for the current application.
		/// HasViewAccess needs two rights: one path built from the application type name and one
		/// from the current status code. The title and nav bar are set in both cases. WasLastShown
		/// records which view was loaded.
		/// </summary>
		private Result DisplayInfo()
		{
			Result resRtn = Result.Success;
			IBuildingApplication oApp = (IBuildingApplication)CompList.GetByID(m_APPL);

			if (oApp != null)
			{
				HasViewAccess = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + oApp.ApplicationType.ApplicationType + "/Application/View Application/View Application"
					, "CDR/Building/Status Codes/Application/View Application/View/Status/" + oApp.BuildingApplicationStatus.Code);

				resRtn += SetViewerTitle(false);
				// Assert is called on the nav bar result instead of adding it to resRtn.
				SetNavBarButtonAccess().Assert();

				//BZS 2497 Don't even load the application tabs if they don't have access
				if (HasViewAccess)
				{
					// The stored value is cast to bool only after checking it is not null.
					if ((GetStateValue("BoolOnParentTab") != null) && ((bool)GetStateValue("BoolOnParentTab")))
					{
						resRtn += SetParentChildGridTitles();
					}
					resRtn += SetPrimaryApplicant();

					resRtn += this.SwapView("uccHeader", this.PagePath + "/BldgApplicationViewerHeader.ascx");

					resRtn += this.SwapView("uccTabPages", this.PagePath + "/BldgApplicationViewerTabPages.ascx");
					if (resRtn.IsSuccess)
					{
						// Header text is set only after both views were swapped in without error,
						// since it fills controls in the new header.
						resRtn += SetHeaderAreaText();
					}
					WasLastShown = true;
				}
				else
				{
					//BZS 2497 Hide the applications and the NavBar, show an error message instead
					resRtn += this.SwapView("uccHeader", this.PagePath + "/BldgApplicationViewerHeaderNo.ascx");
					resRtn += this.SwapView("uccTabPages", this.PagePath + "/BldgApplicationBlank.ascx");
					WasLastShown =false;
				}
			}

			return resRtn;
		}

		/// <summary>
		/// Lets the base class move to the next record, then redraws the header, tabs and access
		/// for that record.
		/// </summary>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result resRtn = base.InfoNextButtonClicked(val, windowClosed);

			resRtn += DisplayInfo();

			return resRtn;
		}

		/// <summary>
		/// Lets the base class move to the previous record, then redraws the viewer for it.
		/// </summary>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result resRtn = base.InfoPreviousButtonClicked(val, windowClosed);

			resRtn += DisplayInfo();

			return resRtn;
		}


		//Relationship Editor functions
		public string ValidateNewRelationShip(IBuildingApplication app , string addedNumber, IParentChildRelationship Relation)
		{
			// Returns a message for the first failed check, or the exact text "PASSES" when every
			// check passes. Callers compare against that text. The checks run in this order: the
			// number exists, it is not this application, it has not expired, it is not already a
			// child, and it is not already a parent. Each message comes from a local string, with
			// built-in English text when none is found.
			String errMessage = "";

			IBuildingApplication newApp = (IBuildingApplication)NewComponent("Welririx.CDR.Building.BuildingApplication");
			newApp.ApplicationNumber = addedNumber;
			Result result = newApp.Load();
			if (result.IsNoDataFound)
			{
				//This number does not exist
				result = LoadLocalString(ref errMessage, "NoAppExists");
				if (result.IsNoDataFound)
					errMessage = "No application exists with this number.";

				return errMessage;
			}

			//if i picked myself
			if (app.ApplicationNumber.ToUpper() == addedNumber.ToUpper())
			{
				result = LoadLocalString(ref errMessage,"SelfRelation");
				if (result.IsNoDataFound)
					errMessage ="Cannot make an application a parent or a child of itself.";

				return errMessage;
			}

			DateTime currentTime = DateTime.Now;
			// This is the default date value. An application whose expiry date was never set skips
			// the expiry check.
			DateTime empty = DateTime.Parse("01/01/0001"); 

			if (newApp.ExpireDateTime.Date!=empty.Date)
			{
				// The test is >=, so an application that expires today already counts as expired.
				if (currentTime.Date >= newApp.ExpireDateTime.Date)
				{
					//Expired Application
					result = LoadLocalString(ref errMessage,"Expired");
					if (result.IsNoDataFound)
						errMessage = "Expired Application";

					return errMessage;
				}
			}
			foreach (IParentChildRelationship r in app.ChildrenRelationships )
			{
				// A link with the same key as Relation is skipped, so the relationship being
				// edited is not counted as a duplicate of itself.
				if (r.ChildApplication.ApplicationNumber.ToUpper() == addedNumber.ToUpper() && Relation.ParentChildRelationshipKey!=r.ParentChildRelationshipKey) 
				{
					//Already Child
					result = LoadLocalString(ref errMessage,"AlreadyChild");
					if (result.IsNoDataFound)
						errMessage = "Application is already a child.";

					return errMessage;
				}
			}

			foreach (IParentChildRelationship r in app.ParentRelationships )
			{
				if (r.ParentApplication.ApplicationNumber.ToUpper() == addedNumber.ToUpper() && Relation.ParentChildRelationshipKey!=r.ParentChildRelationshipKey)
				{
					//Already Parent
					result = LoadLocalString(ref errMessage,"AlreadyParent");
					if (result.IsNoDataFound)
						errMessage = "Application is already a parent.";

					return errMessage;
				}
			}

			return "PASSES";
		}


		//Add Button for Parent Pressed
		public Result OnParentAdd()
		{
			// Prepares the shared relationship component for a new parent link and opens the
			// parent editor window. The "IsAddNotUpdate" flag set to true tells OnParentChildSave
			// to validate and insert rather than update.
			Result resRtn = Result.Success;
			IParentChildRelationship oBO = (IParentChildRelationship)CompList.GetByID(m_Relationship);
			oBO.Clear();

			SaveStateValue("IsAddNotUpdate", true);

            resRtn = base.OpenModalWindow(this.PagePath + "/BldgApplViewerRelationShipEditorParent.aspx", 575, 366, "Parent Relationship");
            return resRtn;
		}

		//Update Button for Parent Pressed
		public Result OnParentUpdate(params object[] obj)
		{
			// obj[0] must be a boxed int holding the relationship key. The shared component is
			// cleared and then loaded with that key, so the editor opens showing the existing
			// link, and the flag is set to false for an update.
			Result resRtn = Result.Success;
			IParentChildRelationship oBO = (IParentChildRelationship)CompList.GetByID(m_Relationship);
			oBO.Clear();
			oBO.ParentChildRelationshipKey = (int)obj[0];
			oBO.Load();

			SaveStateValue("IsAddNotUpdate", false);
            resRtn = base.OpenModalWindow(this.PagePath + "/BldgApplViewerRelationShipEditorParent.aspx", 575, 366, "Parent Relationship");
			return resRtn;
		}

		//Delete Button for Parent Pressed
		public Result OnParentDelete()
		{
			// Starts removing a parent link chosen in the parents grid. It acts only when exactly
			// one key was marked deleted and that key is greater than 1. If the link has inherited
			// planning conditions, a confirmation window is opened and the delete waits for it.
			// Otherwise DeleteParentBldgLink runs now. Either way, the link type and key are left
			// in state for that method.
			Result resRtn = Result.Success;
			IParentChildRelationship oBO = (IParentChildRelationship)NewComponent("Welririx.CDR.Building.ParentChildRelationship");
			IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);
			//No need for this, the app has been caught

			object oState  = GetControlValueContaining("grParents");

			//Get parent from Grid

			if (oState is GridState)
			{
				ArrayList alKeys = ((GridState)oState).DeletedKeys;
				if (alKeys.Count == 1)
				{
					string parentKeyFromGrid = alKeys[0].ToString();

					//ks converted to int
					oBO.ParentChildRelationshipKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(parentKeyFromGrid);

					if (resRtn.IsSuccess && oBO.ParentChildRelationshipKey>1)
					{				
						SaveStateValue(m_STATE_LINKDELETETYPE, m_LINKDELETETYPE_Parent);
						SaveStateValue(m_STATE_LINKDELETEKEY, (int)alKeys[0]);
						// Pop warning (if any)
						if (oBO.GetInheritedPlanningConditionCount()>0)
						{
							string sTitle = "";
							LoadLocalString(ref sTitle, ParentLinkDeleteConfirmMessageID);
							this.SaveStateValue(m_STATE_LINKDELETECLOSEVIEWFLAG, true);
							resRtn += OpenModalWindow(this.PagePath + "/BuildingLinkDeleteConfirm.aspx", 430, 216, sTitle);
						}
						else
						{
							SaveStateValue(m_STATE_LINKDELETECLOSEVIEWFLAG, false);
							resRtn += DeleteParentBldgLink();
						}

					}
				}
			}
			return resRtn;
		}

		//Add Button for Child Pressed
		public Result OnChildAdd()
		{
			// The same as OnParentAdd, but it opens the child editor window.
			Result resRtn = Result.Success;
			IParentChildRelationship oBO = (IParentChildRelationship)CompList.GetByID(m_Relationship);
			oBO.Clear();

			SaveStateValue("IsAddNotUpdate", true);

			resRtn = base.OpenModalWindow(this.PagePath + "/BldgApplViewerRelationShipEditorChild.aspx", 575, 366, "Child Relationship");
			return resRtn;
		}

		//Update Button for Child
		public Result OnChildUpdate(params object[] obj)
		{

			// The same as OnParentUpdate, for the child editor. obj[0] must be a boxed int key.
			Result resRtn = Result.Success;
			IParentChildRelationship oBO = (IParentChildRelationship)CompList.GetByID(m_Relationship);
			oBO.Clear();
			oBO.ParentChildRelationshipKey = (int)obj[0];
			oBO.Load();

			SaveStateValue("IsAddNotUpdate", false);
			resRtn = base.OpenModalWindow(this.PagePath + "/BldgApplViewerRelationShipEditorChild.aspx", 575, 366, "Child Relationship");
			return resRtn;
		}

		public Result OnChildDelete()
		{
			// Mirrors OnParentDelete for the children grid and calls DeleteChildBldgLink. With a
			// key of "1", the parsed value is not greater than 1, so nothing is saved or deleted.
			Result resRtn = Result.Success;
			IParentChildRelationship oBO = (IParentChildRelationship)NewComponent("Welririx.CDR.Building.ParentChildRelationship");
			IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);

			object oState  = GetControlValueContaining("grChildren");

			if (oState is GridState) 
			{
				ArrayList alKeys = ((GridState)oState).DeletedKeys;
				if (alKeys.Count == 1)
				{
					string parentKeyFromGrid = alKeys[0].ToString();

					//ks converted to int
					oBO.ParentChildRelationshipKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(parentKeyFromGrid);

					if (resRtn.IsSuccess && oBO.ParentChildRelationshipKey>1)
					{
						SaveStateValue(m_STATE_LINKDELETETYPE, m_LINKDELETETYPE_Child);
						SaveStateValue(m_STATE_LINKDELETEKEY, (int)alKeys[0]);
						// Pop warning (if any)
						if (oBO.GetInheritedPlanningConditionCount()>0)
						{
							string sTitle = "";
							LoadLocalString(ref sTitle, ChildLinkDeleteConfirmMessageID);
							this.SaveStateValue(m_STATE_LINKDELETECLOSEVIEWFLAG, true);
							resRtn += OpenModalWindow(this.PagePath + "/BuildingLinkDeleteConfirm.aspx", 430, 216, sTitle);
						}
						else
						{
							SaveStateValue(m_STATE_LINKDELETECLOSEVIEWFLAG, false);
							resRtn += DeleteChildBldgLink();
						}
					}
				}

			}
			return resRtn;

		}
		/// <summary>
		/// Reloads the application and refreshes the projects and planning-condition grids. It is
		/// called directly after a project link delete, and is also named as the callback when the
		/// confirmation window closes.
		/// </summary>
		public Result UpdateProject(params object[] obj)
		{
			Result resRtn = Result.Success;

			IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);
			if (app != null)
			{
				resRtn += app.LoadByKey();
			}
			GridState oGS = (GridState)GetControlValueContaining("grProjects");
			if (oGS != null)
				oGS.Refresh(true);

			oGS = (GridState)GetControlValueContaining("gPlanConds");
			if (oGS != null)
				oGS.Refresh(true);

			return resRtn;
		}
		//Delete Button for Project Pressed
		public Result OnProjectDelete()
		{
			// Mirrors OnParentDelete for the projects grid. It uses a project/building link
			// component, BldgProjLinkDeleteConfirmMessageID and DeleteBldgProjLink.
			Result resRtn = Result.Success;
			ProjectApplet.IProjectBuildingApplication oBO = (ProjectApplet.IProjectBuildingApplication)NewComponent("Welririx.CDR.Project.ProjectBuildingApplication");
			IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);
			//No need for this, the app has been caught

			object oState  = GetControlValueContaining("grProjects");

			//Get Project from Grid

			if (oState is GridState)
			{
				ArrayList alKeys = ((GridState)oState).DeletedKeys;
				if (alKeys.Count == 1)
				{
					string projectBldgAppKeyFromGrid = alKeys[0].ToString();

					//ks convert key to int
					oBO.ProjectBuildingApplicationKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(projectBldgAppKeyFromGrid);

					if (resRtn.IsSuccess && oBO.ProjectBuildingApplicationKey>1)
					{
						SaveStateValue(m_STATE_LINKDELETETYPE, m_LINKDELETETYPE_Project);
						SaveStateValue(m_STATE_LINKDELETEKEY, (int)alKeys[0]);
						// Pop warning (if any)
						if (oBO.GetInheritedPlanningConditionCount()>0)
						{
							string sTitle = "";
							LoadLocalString(ref sTitle, BldgProjLinkDeleteConfirmMessageID);
							this.SaveStateValue(m_STATE_LINKDELETECLOSEVIEWFLAG, true);
							resRtn += OpenModalWindow(this.PagePath + "/BuildingLinkDeleteConfirm.aspx", 430, 216, sTitle);
						}
						else
						{
							SaveStateValue(m_STATE_LINKDELETECLOSEVIEWFLAG, false);
							resRtn += DeleteBldgProjLink();
						}
					}
				}
			}

			return resRtn;
		}
		/// <summary>
		/// Deletes the parent/child link whose key OnParentDelete stored in state. It skips keys of
		/// 1 or less. After a successful delete, the close-view flag decides the refresh. When the
		/// confirmation window is open, it is closed with UpdateParentChildren as the callback.
		/// Otherwise UpdateParentChildren runs directly. The flag is then cleared, but the stored
		/// key and type stay in state.
		/// </summary>
		public Result DeleteParentBldgLink()
		{
			Result resRtn = Result.Success;
			try
			{
				int iLinkKeyToDelete = (int)GetStateValue(m_STATE_LINKDELETEKEY);
				if (iLinkKeyToDelete > 1)
				{
                    IParentChildRelationship oLinkBldg = (IParentChildRelationship)ServerApplication.NewComponent("Welririx.CDR.Building.ParentChildRelationship", null, this.CurrentUser);
                    if (oLinkBldg != null)
					{
						oLinkBldg.ParentChildRelationshipKey = iLinkKeyToDelete;
						resRtn = oLinkBldg.DeleteParentChildRelationship();
					}
					if (resRtn.IsSuccess)
					{
						if ((bool)GetStateValue(m_STATE_LINKDELETECLOSEVIEWFLAG))
						{
							resRtn += CloseModalView("UpdateParentChildren");
						}
						else
						{
							UpdateParentChildren();
						}
						ClearStateValue(m_STATE_LINKDELETECLOSEVIEWFLAG);
					}
				}
			}
			catch (Exception exc)
			{
				// Exceptions are shown in an error box rather than thrown. resRtn keeps whatever
				// value it had when the exception happened.
				OpenErrorBox(exc);
			}
			return resRtn;
		}
		/// <summary>
		/// Reloads the application so that its relationship lists are current, then refreshes the
		/// parents, children and planning-condition grids. Any grid that is not present is skipped.
		/// </summary>
		public Result UpdateParentChildren(params object[] obj)
		{
			Result resRtn = Result.Success;

			IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);
			if (app != null)
			{
				resRtn += app.LoadByKey();
			}
			GridState oGS = (GridState)GetControlValueContaining("grParents");
			if (oGS != null)
				oGS.Refresh(true);

			oGS = (GridState)GetControlValueContaining("grChildren");
			if (oGS != null)
				oGS.Refresh(true);

			oGS = (GridState)GetControlValueContaining("gPlanConds");
			if (oGS != null)
				oGS.Refresh(true);

			return resRtn;
		}
		/// <summary>
		/// Does the same as DeleteParentBldgLink. It uses the same relationship component and the
		/// same UpdateParentChildren refresh, because a child link is the same kind of record seen
		/// from the other side.
		/// </summary>
		public Result DeleteChildBldgLink()
		{
			Result resRtn = Result.Success;
			try
			{
				int iLinkKeyToDelete = (int)GetStateValue(m_STATE_LINKDELETEKEY);
				if (iLinkKeyToDelete > 1)
				{
                    IParentChildRelationship oLinkBldg = (IParentChildRelationship)ServerApplication.NewComponent("Welririx.CDR.Building.ParentChildRelationship", null, this.CurrentUser);
                    if (oLinkBldg != null)
					{
						oLinkBldg.ParentChildRelationshipKey = iLinkKeyToDelete;
						resRtn = oLinkBldg.DeleteParentChildRelationship();
					}
					if (resRtn.IsSuccess)
					{
						if ((bool)GetStateValue(m_STATE_LINKDELETECLOSEVIEWFLAG))
						{
							resRtn += CloseModalView("UpdateParentChildren");
						}
						else
						{
							UpdateParentChildren();
						}
						ClearStateValue(m_STATE_LINKDELETECLOSEVIEWFLAG);
					}
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return resRtn;
		}
		/// <summary>
		/// The project version of DeleteParentBldgLink. It deletes the project/building link and
		/// refreshes through UpdateProject.
		/// </summary>
		public Result DeleteBldgProjLink()
		{
			Result resRtn = Result.Success;
			try
			{
				int iLinkKeyToDelete = (int)GetStateValue(m_STATE_LINKDELETEKEY);
				if (iLinkKeyToDelete > 1)
				{
                    ProjectApplet.IProjectBuildingApplication oLinkBldg = (ProjectApplet.IProjectBuildingApplication)ServerApplication.NewComponent("Welririx.CDR.Project.ProjectBuildingApplication", null, this.CurrentUser);
                    if (oLinkBldg != null)
					{
						oLinkBldg.ProjectBuildingApplicationKey = iLinkKeyToDelete;
						resRtn = oLinkBldg.DeleteProjectBuilding();
					}
					if (resRtn.IsSuccess)
					{
						if ((bool)GetStateValue(m_STATE_LINKDELETECLOSEVIEWFLAG))
						{
							resRtn += CloseModalView("UpdateProject");
						}
						else
						{
							UpdateProject();
						}
						ClearStateValue(m_STATE_LINKDELETECLOSEVIEWFLAG);
					}
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return resRtn;
		}

		/// <summary>
		/// Saves the relationship from the modal editor. obj[0] is "Parent" or "Child". Only adds
		/// are validated. Updates are treated as passing. On success the flag is cleared, and the
		/// window closes with RefreshParentChildGrids as the callback. On failure the message is
		/// attached to the application number box and the window stays open.
		/// </summary>
		public Result OnParentChildSave(params object[] obj)
		{
			
			Result resRtn = Result.Success;
			IParentChildRelationship oBO = (IParentChildRelationship)CompList.GetByID(m_Relationship);
			IBuildingApplication oApp = (IBuildingApplication)CompList.GetByID(m_APPL);
			//==================== Validations

			bool bIsAdd = (bool)GetStateValue("IsAddNotUpdate");
			string sParentOrChild = (string)obj[0];

			String sResult="";
			if (bIsAdd)
			{
				if (sParentOrChild.Equals("Parent"))
				{
					// When adding a parent, the number the user typed is held on the
					// relationship's parent application.
					sResult = ValidateNewRelationShip(oApp, oBO.ParentApplication.ApplicationNumber, oBO);
				}
				if (sParentOrChild.Equals("Child"))
				{
					sResult = ValidateNewRelationShip(oApp, oBO.ChildApplication.ApplicationNumber, oBO);
				}
			}
			else
			{
				sResult = "PASSES";
			}
			if (sResult.Equals("PASSES"))
			{
				if (bIsAdd)
				{
					
					resRtn = AddRelationship(oApp, oBO, sParentOrChild);
				}
				else
				{
					resRtn = UpdateRelationship(oApp, oBO, sParentOrChild);
				}
				if (resRtn.IsSuccess)
				{
					this.ClearStateValue("IsAddNotUpdate");
					resRtn = CloseModalView("RefreshParentChildGrids");
				}
			}
			else
			{
				SetValidationMessage(GetDecoratedName("ebAppNo"), sResult);
			}
			return resRtn;
		}
		/// <summary>
		/// Inserts the relationship with this application on the side opposite the new link. For a
		/// new parent, this application becomes the child, and the reverse for a new child. On
		/// success, the matching relationship list on app is cleared and reloaded using this
		/// application's key. If parentOrchild is neither value, nothing is done and success is
		/// returned.
		/// </summary>
		public Result AddRelationship(IBuildingApplication app, IParentChildRelationship relation, string parentOrchild)
		{
			Result resRtn = Result.Success;
			
			//PARENT, WE ARE ADDING A NEW PARENT
			if (parentOrchild.Equals("Parent"))
			{
				//SET CHILD TO OUR APP
				relation.ChildApplication.BuildingApplicationKey = app.BuildingApplicationKey;

				resRtn = relation.AddParentChildRelationship();
				if (resRtn.IsSuccess)
				{
					// Setting the flag to false means a repeat save in the same window updates the
					// record instead of inserting it a second time.
					this.SaveStateValue("IsAddNotUpdate", false);
					app.ParentRelationships.Clear();
					app.ParentRelationships.ChildApplication = app.BuildingApplicationKey;
					app.ParentRelationships.LoadByID();
						

				}

			}
			//CHILD, WE ARE ADDING A NEW CHILD
			if (parentOrchild.Equals("Child"))
			{
				relation.ParentApplication.BuildingApplicationKey = app.BuildingApplicationKey;
				resRtn = relation.AddParentChildRelationship();

				if (resRtn.IsSuccess)
				{
							
					this.SaveStateValue("IsAddNotUpdate", false);
					app.ChildrenRelationships.Clear();
					app.ChildrenRelationships.ParentApplication = app.BuildingApplicationKey;
					app.ChildrenRelationships.LoadByID();
				}
			}

			return resRtn;
		}
		/// <summary>
		/// Both branches make the same update call and differ only in which relationship list on
		/// app is reloaded afterwards.
		/// </summary>
		public Result UpdateRelationship(IBuildingApplication app, IParentChildRelationship relation, string parentOrchild)
		{
			Result resRtn = Result.Success;

			//PARENT, WE ARE UPDATING A PARENT
			if (parentOrchild.Equals("Parent"))
			{
				resRtn = relation.UpdateParentChildRelationship();

				if (resRtn.IsSuccess)
				{
					app.ParentRelationships.Clear();
					app.ParentRelationships.ChildApplication = app.BuildingApplicationKey;
					app.ParentRelationships.LoadByID();
				}

			}
			//CHILD, WE ARE UPDATING A CHILD
			if (parentOrchild.Equals("Child"))
			{
				resRtn = relation.UpdateParentChildRelationship();

				if (resRtn.IsSuccess)
				{
					app.ChildrenRelationships.Clear();
					app.ChildrenRelationships.ParentApplication = app.BuildingApplicationKey;
					app.ChildrenRelationships.LoadByID();
				}
			}

			return resRtn;
		}

		/// <summary>
		/// Cancel path of the editor. It clears the add/update flag and closes with the same
		/// refresh callback as a successful save, so the grids are redrawn either way.
		/// </summary>
		public Result OnRelationClose()
		{
			Result resRtn = Result.Success;
			this.ClearStateValue("IsAddNotUpdate");
			resRtn = CloseModalView("RefreshParentChildGrids");
  
			return resRtn;
		}

		/// <summary>
		/// Runs after the relationship editor closes. Both relationship grids are refreshed only
		/// when both are found. The planning-condition grid is then reloaded, and the header text
		/// is updated only if every step so far succeeded.
		/// </summary>
		public Result RefreshParentChildGrids()
		{
			Result resRtn = Result.Success;
			GridState gState1 = (GridState)GetControlValueContaining("grChildren");
			GridState gState2 = (GridState)GetControlValueContaining("grParents");
			if (gState1 != null && gState2 != null)
			{
				gState1.Refresh(true);
				gState2.Refresh(true);
			}

			resRtn += ReloadPlanCondGrid("Update");

            if (resRtn.IsSuccess)
			    resRtn += SetHeaderAreaText();

			return resRtn;
		}
	}

}
		#endregion
