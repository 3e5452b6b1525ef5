/*
 * Lets a user apply one approval code and one comment to a batch of building conditions, then move
 * the building application to its next state. The key-list InitView loads the application and each
 * condition into CompList. A template condition there holds the values to apply, and
 * OnConditionSave writes them to every condition inside one transaction. If any condition's type
 * needs supervisor sign-off, the save instead calls a second instance of this applet. That
 * instance's three-argument InitView shows the supervisor page, and its OnConditionSuperSave
 * checks the credentials and runs the same batch update. Closing that modal with false closes the
 * parent view as well.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;

using Welririx.Resources;

using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using System.Security.Principal;

namespace Welririx.CDR.Building
{
	public class BldgConditionMultiApprovalApplet : ChildVisualApplet
	{
		#region Declarations

		/// <summary>
		/// CompList keys shared by every method; both the batch instance and the supervisor child
		/// instance look components up under these names.
		/// </summary>
		private const string m_Conditions    = "Conditions";
		private const string m_Condition     = "Condition";
		private const string m_APPL		     = "BuildingApplication";
		private const string m_SupervisorApproval     = "SupervisorApproval";
		private const string m_PageNav		 = "PageNav";
		#endregion

		protected override string PageUrl
		{
			get { return PagePath + "/BldgConditionMultiApproval.aspx"; }
		}

		/// <summary>
		/// Session key scoped to this applet instance; BldgConditionTypePopup stores the id of the
		/// control that opened the type popup under it.
		/// </summary>
		protected string SessionPopupSource
		{
			get { return ((Context)this.VContext).InstanceId + "_SOURCE"; }
		}


		#region Private Functions

		
		/// <summary>
		/// Loads each key into the collection registered under m_Conditions and stops at the first
		/// load failure, returning that failure; conditions loaded before it stay in the
		/// collection. An empty key list, or no registered collection, returns Success with nothing
		/// loaded.
		/// </summary>
		private Result CreateConditionCollection( ArrayList keys )
		{
			Result result = Result.Success;
			IConditionCollection conditions = (IConditionCollection) CompList.GetByID(m_Conditions);
			if (conditions != null )
			{
				foreach (int bldgKey in keys)
				{
					ICondition condition = (ICondition) ServerApplication.NewComponent("Welririx.CDR.Building.Condition", null, this.CurrentUser);
					condition.ConditionKey = bldgKey;
					result = condition.LoadByKey();
					if (!result.IsSuccess) break;
					conditions.Add(condition);
				}
			}
			return result;
		}
		#endregion

		#region InitView

		/// <summary>
		/// Entry point for the supervisor child instance: it registers the components passed by the
		/// parent's OnConditionSave under the same keys, so OnConditionSuperSave can find them, and
		/// shows the supervisor page as a modal window.
		/// </summary>
		public Result InitView( IConditionCollection oConditions, ICondition oConditionValues, IBuildingApplication oBldg  )
		{
			Result result = Result.Success;
			
			CompList.Add(m_Conditions, oConditions); 
			CompList.Add(m_Condition,  oConditionValues); 
			CompList.Add(m_APPL,	   oBldg);

			result = OpenModalWindow(PagePath + "/BldgConditionSupervisor.aspx", 400, 166, "Supervisor Approval");
		
			return result;
		}

		/// <summary>
		/// Entry point for batch approval: oCondition is never loaded, it only collects the
		/// approval code and comments that UpdateCondition later copies to each condition.
		/// </summary>
		public Result InitView( ArrayList keyList, object objBldgKey )
		{
			Result result = Result.Success;
				try
				{
					SaveStateValue("ApplicationKey", objBldgKey);

					ICondition oCondition = (ICondition) ServerApplication.NewComponent("Welririx.CDR.Building.Condition", null, this.CurrentUser);
					IBuildingApplication oBldg = (IBuildingApplication)ServerApplication.NewComponent("Welririx.CDR.Building.BuildingApplication", null, this.CurrentUser);
					IConditionCollection oConditions = (IConditionCollection) ServerApplication.NewComponent("Welririx.CDR.Building.ConditionCollection", null, this.CurrentUser);

					if ( oConditions != null ) CompList.Add( oConditions, m_Conditions); 
					if ( oBldg != null ) CompList.Add( oBldg, m_APPL); 	
					if ( oCondition != null ) CompList.Add( oCondition, m_Condition );

					// objBldgKey must be a boxed int; any other value throws here, the catch shows
					// the error box, and result is returned as Success.
					oBldg.BuildingApplicationKey = (int)objBldgKey;
					result = oBldg.LoadByKey();
					// The window opens only when the application and every condition loaded; one
					// failed condition load leaves the view unopened.
					result += CreateConditionCollection( keyList );
					if (result.IsSuccess) result = OpenWindow(PagePath + "/BldgConditionMultiApproval.aspx", 600, 436 );
				}
				catch (Exception ex)
				{
					OpenErrorBox(ex);
				}
			return result;
		}

		/// <summary>
		/// An exception from the base load is shown in an error box and Success is returned.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			try
			{
				result = base.InitialLoad();
			}
			catch (Exception ex) 
			{
				OpenErrorBox(ex);	
			}
			return result;
		}
	

		#endregion

		#region Button Events

		/// <summary>
		/// Opens the condition type popup; the two arguments line up with the popup applet's
		/// InitView(bool modal, int applTypeKey). When no application is registered, args[1] stays
		/// null.
		/// </summary>
		public Result BldgConditionTypePopup()
		{
			Result result    =  Result.Success;
			object[] args    = new object[2];
			args[0]          = true;
			IBuildingApplication oBldg = (IBuildingApplication) CompList.GetByID(m_APPL);
			if ( oBldg != null )
			{
				if (!oBldg.IsLoaded ) oBldg.LoadByKey();
				args[1]                      = oBldg.ApplicationType.ApplicationTypeKey;
			}

			this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
			result = CallChildApplet ( "Welririx.CDR.Building.BldgConditionTypePopupApplet", new EventDelegate( ConditionPopupClosed ), args );

			return result;
		}

		//Does the collection contain at least one item that needs supervisor approval
		private bool CheckApproval(IConditionCollection oConditions)
		{
			// An empty collection yields false, so the save goes straight to the unsupervised
			// transaction.
			bool result = false;
			foreach(ICondition oCondition in oConditions)
			{
				if (((IConditionTypeBase)oCondition.ConditionType).IsSupervisorApprovalRequired)
				{
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Callback from the supervisor child: a successful OnConditionSuperSave sends false and
		/// this view closes too; OnConditionSuperClose sends true, which leaves this view open.
		/// </summary>
		public Result SupervisorDelegate( params object[] vals )
		{
			Result result = Result.Success;
			if ( vals.Length > 0 && (bool) vals[0] == false )
			{
				result = OnCloseCondition();
			}
			return result;
		}

		/// <summary>
		/// ValidatePageControls is evaluated last, so page validation is skipped when any component
		/// is missing, and the method then returns Success without saving.
		/// </summary>
		public Result OnConditionSave()
		{
			Result result = Result.Success;

			IBuildingApplication oBldg = (IBuildingApplication) CompList.GetByID(m_APPL);
			ICondition oCondition         = (ICondition) CompList.GetByID(m_Condition);
			IConditionCollection oConditions = (IConditionCollection) CompList.GetByID(m_Conditions);

			if ( oBldg != null && oConditions != null && oCondition != null && base.ValidatePageControls() )
			{
				try
				{
					bool bRequiresApproval = CheckApproval(oConditions);
					if (bRequiresApproval == true)
					{
						ISupervisorApproval sa = (ISupervisorApproval)CompList.GetByID(m_SupervisorApproval);
						// The registered supervisor approval is reset before the child applet is
						// called; returning here leaves every update to the child's
						// OnConditionSuperSave.
						sa.Clear();
						result = CallChildApplet("Welririx.CDR.Building.BldgConditionMultiApprovalApplet", new EventDelegate( SupervisorDelegate ), new object[] {oConditions, oCondition, oBldg} );
						return result;
					}


					// The check inside the loop stops further updates after the first failure, and
					// any failure rolls the batch back as one.
					result = oConditions.BeginTransaction("MultiApproval");
					
					foreach (ICondition oSingleCondition in oConditions)
					{
						if (result.IsSuccess)
							result += UpdateCondition(oSingleCondition, oCondition, null);
					}

					//if nothing goes wrong, commit the transaction
					if (result.IsSuccess)
					{
						// ProcessNextState runs only after the commit succeeds, outside the
						// transaction.
						result = oConditions.CommitTransaction("MultiApproval");

						//If all is good, process into the next state
						if (result.IsSuccess)
							result = oBldg.ProcessNextState();
					}
					else
						result += oConditions.RollBackTransaction("MultiApproval");


					if (result.IsSuccess)
						result = CloseView(true, false);
				}
				catch ( Exception ex )
				{
					// The rollback result is combined with whatever result was recorded before the
					// exception.
					OpenErrorBox( ex );
					// Something is wrong with the update so rollback
					result += oConditions.RollBackTransaction("MultiApproval");
				}
			}

			return result;
		}

		/// <summary>
		/// Empties CompList before closing so no component of this batch stays registered.
		/// </summary>
		public Result OnCloseCondition()
		{
			Result result = Result.Success;
			CompList.Clear();
			result = CloseView(true, false);
			return result;		
		}

		#endregion

		#region EventDelegate

		/// <summary>
		/// Receives the popup's grid selection. A ConditionTypeKey cell sets the template
		/// condition's type, and a Code cell is written into the control named by
		/// VContext.SourceID. Keys of 1 or less are ignored, so a key of 1 leaves the type
		/// unchanged. With several selected rows the last row's values win.
		/// </summary>
		public Result ConditionPopupClosed( params object[] val )
		{
			if (val != null && val.Length > 0 )
			{
				if (val[0] is GridState )
				{
					GridState gs = (GridState) val[0];
					ICondition oCondition = (ICondition)CompList.GetByID(m_Condition);
					if ( oCondition != null && gs.SelectedRows.Count > 0 )
					{
						foreach (GridState.GridRow gr in gs.SelectedRows )
						{
							foreach ( GridState.GridCell gc in gr.Cells )
							{
								if (gc.Column.ID != null )
								{	
									if (gc.Column.Bind.CompareTo("ConditionType.ConditionTypeKey") == 0 )
									{
										// int.Parse throws on a non-numeric cell value, and
										// nothing in this method catches it.
										int CondKey = int.Parse(gc.Value.ToString());
										if (CondKey > 1)
											oCondition.ConditionType.ConditionTypeKey = CondKey;
									}
									else if (gc.Column.Bind.CompareTo("ConditionType.Code") == 0 )
									{
										SetControlValue( this.VContext.SourceID, gc.Value.ToString() );
									}
								}
							}
						}
					}
				}
			}
			return Result.Success;
		}
		
		/// <summary>
		/// Closes the supervisor modal with true, which SupervisorDelegate treats as a cancel and
		/// keeps the batch view open.
		/// </summary>
		public void OnConditionSuperClose()
		{
			CloseModalView( true, new object[] {true});
		}

		/// <summary>
		/// Checks the supervisor in order: the user name is not blank, the user loads, its employee
		/// is a supervisor, its expiry is unset or in the future, and the password in ebPassword
		/// matches. Each failed check sets a message on ebUserName or ebPassword and clears
		/// bPassVal. The batch update runs only when every check passed.
		/// </summary>
		public Result OnConditionSuperSave()
		{
			Result result = Result.Success;

			bool bPassVal = true;
			string vMode = (string) GetStateValue("CurrentMode");
			ISupervisorApproval oSuper = (ISupervisorApproval) CompList.GetByID(m_SupervisorApproval);
			ICondition oCondition = (ICondition) CompList.GetByID(m_Condition);
			IBuildingApplication oBldg = (IBuildingApplication)CompList.GetByID(m_APPL);
			
			if (oSuper != null && oCondition != null && oBldg != null)
			{
				// In Add mode the template is marked unapproved first; UpdateCondition sets
				// IsApproved on each condition itself.
				if ( vMode == "Add" ) oCondition.IsApproved = false;

				// An empty name or a single space counts as missing.
				if (oSuper.Supervisor.UserName.Length > 0 && oSuper.Supervisor.UserName.CompareTo(" ") != 0 )
				{
					result = oSuper.Supervisor.Load();
					if (result.IsSuccess)
					{
						if (!((IAccessUserBase)oSuper.Supervisor).Employee.IsSupervisor)
						{
							SetValidationMessage("ebUserName",  "This user name does not belong to a supervisor" );
							bPassVal = false;
						}
						else
						{
							// A separate AccessUser is loaded by the supervisor's name to read its
							// employee expiry and compare the password.
							IAccessUser CurrentUser = (IAccessUser) ServerApplication.NewComponent("Welririx.Core.AccessControl.AccessUser", null, this.CurrentUser);
							if (CurrentUser != null)
							{
								string strPassword     = (string) GetControlValue("ebPassword") ;
								bool bValid            = true;
								CurrentUser.UserName   = oSuper.Supervisor.UserName;
								CurrentUser.Load();
					
								DateTime dt            = CurrentUser.Employee.ExpireDate;
								// A date equal to new DateTime(1,1,1) means no expiry is set;
								// otherwise the date must be later than now, e.g. yesterday's date
								// fails with "This supervisor has expired".
								if ( dt.CompareTo(new DateTime(1,1,1)) == 0  || ((IEmployeeBase)CurrentUser.Employee).ExpireDate.CompareTo(DateTime.Now) > 0)
								{
									result       += CurrentUser.ComparePassword(strPassword, ref bValid);
									if (result.IsSuccess && !bValid)
									{
										bPassVal = false;
										SetValidationMessage("ebPassword", "Invalid Password");
									}
								}
								else
								{
									SetValidationMessage("ebUserName",  "This supervisor has expired" );
									bPassVal = false;
								}

							}
							else
							{
								bPassVal = false;
							}
						}
					}
				}
				else
				{
					SetValidationMessage("ebUserName",  "A supervisor user name is required" );
					bPassVal = false;
				}
				
				IConditionCollection oConditions = (IConditionCollection) CompList.GetByID(m_Conditions);

				// A failed supervisor Load or password comparison makes result a failure, which
				// skips the update and keeps the modal open.
				if (result.IsSuccess)
				{
					if (bPassVal == true && oConditions != null)
					{
						result = oConditions.BeginTransaction("MultiUpdate");

						// Every condition is updated without checking earlier results; the
						// combined result then decides between commit and rollback.
						foreach (ICondition oSingleCondition in oConditions)
							result += UpdateCondition(oSingleCondition, oCondition, oSuper);

						if ( result.IsSuccess )
						{
							result += oConditions.CommitTransaction("MultiUpdate");

							//If all is good, process into the next state
							if (result.IsSuccess)
								result = oBldg.ProcessNextState();
						} 
						else
							result += oConditions.RollBackTransaction("MultiUpdate");
					}	
				}

				if ( result.IsSuccess )
				{
					if (bPassVal == true )
					{
						// false tells the parent's SupervisorDelegate to close the batch view as
						// well.
						result = CloseModalView(true, new object[] {false});
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Copies the template's approval code to one condition and appends the template's
		/// comments, e.g. existing "A" and new "B" become "A&lt;br /&gt;&lt;br /&gt;B". A non-empty
		/// code marks the condition approved now. The approver is the supervisor's employee when
		/// the type needs supervisor approval and a supervisor is given, else the current user. An
		/// empty code clears the approval fields.
		/// </summary>
		private Result UpdateCondition(ICondition Condition, ICondition ConditionValues, ISupervisorApproval SupervisorApproval)
		{
			Result result = Result.Success;
			Condition.ApprovalCode = ConditionValues.ApprovalCode;
			if (ConditionValues.Comments.Length > 0)
			{
				if (Condition.Comments.Length > 0)			
					Condition.Comments = String.Format("{0}<br /><br />{1}", Condition.Comments, ConditionValues.Comments) ;
				else
					Condition.Comments = ConditionValues.Comments;
			}
					
			if (ConditionValues.ApprovalCode.Code.Length > 0 )
			{
				if (Condition.ConditionType.IsSupervisorApprovalRequired && SupervisorApproval != null)
					Condition.ApprovedBy = SupervisorApproval.Supervisor.Employee;
				else
					Condition.ApprovedBy = this.CurrentUser.Employee;

				Condition.IsApproved = true;
				Condition.ApprovedDateTime = DateTime.Now;
			}
			else
			{
				Condition.ConditionType.LoadByKey(); 
				Condition.ApprovedDateTime = DateTime.MinValue;
				Condition.ApprovedBy.EmployeeID = "";
				Condition.IsApproved = false;
			}
			result += Condition.Update();
			return result;
		}
		#endregion
	
		#region StateManagement

		/// <summary>
		/// Also clears the application key that InitView saved, along with SelectedKey.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("SelectedKey");
			ClearStateValue("ApplicationKey");
		}

		/// <summary>
		/// Resets CompList to hold only a new SupervisorApproval, the component that
		/// OnConditionSave and OnConditionSuperSave look up under m_SupervisorApproval.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			try
			{
				result = base.SetDefaultValues();
				
				if ( CompList != null ) CompList.Clear();
				ISupervisorApproval oSuper   = (ISupervisorApproval) ServerApplication.NewComponent("Welririx.CDR.Building.SupervisorApproval", null, this.CurrentUser);
				if (oSuper != null ) CompList.Add( oSuper, m_SupervisorApproval);
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}

		#endregion
	}
}
