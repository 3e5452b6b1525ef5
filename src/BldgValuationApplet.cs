/*
 * Drives a modal valuation window for a building application. SetDefaultValues puts a new
 * BuildingApplication and a new Valuation into CompList under two ids. InitView stores the mode
 * and application key in state, loads both records and opens the window, and OnValuationSave later
 * reads those state values back to add or update. Picking a valuation setup, either from the popup
 * or from the use group, construction type and modifier boxes, copies its multiplier onto the
 * valuation, and OnAreaChange recomputes the calculated value. Saving or closing clears CompList
 * and closes the view with true or false.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for BldgValuationApplet.
	/// </summary>
	public class BldgValuationApplet : ChildVisualApplet
	{
    private const string m_Valuation = "Valuation";
		private const string m_Bldg = "BuildingApplication";

		public BldgValuationApplet()
		{
		}

		protected override string PageUrl 
		{
			get 
			{
                return PagePath + "/BldgValuation.aspx";
			}
		}

		#region Clean up state settings
		protected override void CleanUpStateSettings() 
		{
			base.CleanUpStateSettings(); 
			// Clears the two keys that SetDefaultValues seeds and that InitView and
			// OnValuationSave use.
			this.ClearStateValue("CurrentMode");
			this.ClearStateValue("ApplicationKey");
		}
		#endregion

		#region Set up default state settings
		protected override Result SetDefaultValues() 
		{
			Result result = Result.Success;
			
			try
			{
				// An empty mode takes the update path in OnValuationSave, because only "Add" takes
				// the add path.
				this.SaveStateValue("CurrentMode", "");
				this.SaveStateValue("ApplicationKey",1);

				// Step1: call base poup applet method
				result = base.SetDefaultValues();

				// clear the compList
				if (CompList != null) 
				{
					// Emptying the list after the base call leaves only the components added
					// below.
					CompList.Clear();
				}
					
				// Step2: load any component that we need
				// add new component
				IBuildingApplication theBldg = (IBuildingApplication)ServerApplication.NewComponent(
					"Welririx.CDR.Building.BuildingApplication", null, CurrentUser);
				
				if(theBldg!=null)
				{
					CompList.Add(theBldg,m_Bldg);
				}

				IValuation theVal = (IValuation)ServerApplication.NewComponent(
					"Welririx.CDR.Building.Valuation", null, CurrentUser);
				
				if(theVal!=null)
				{
                    CompList.Add(theVal, m_Valuation);
				}

			}
			catch(Exception e)
			{
				OpenErrorBox (e);
			}
			
			return result; 
		}
		#endregion

		#region Set up initial view, open the window

		/// <summary>
		/// objKey is the valuation key and is loaded only when it is above 1 in "Update" mode;
		/// otherwise the new Valuation stays unloaded. objBldgKey must unbox to int, because it is
		/// cast here and in OnValuationSave.
		/// </summary>
		public Result InitView(Object objKey, Object objBldgKey, Object objMode)
		{
			Result result = Result.Success;
			try
			{
				this.SaveStateValue("CurrentMode",objMode);
				this.SaveStateValue("ApplicationKey",objBldgKey);
				int bldgkey = (int)objKey;
				string strMode = "";
				strMode = objMode.ToString();
				// by default we open in addmode
				//get back the valuation based upon valuationkey
				if ((bldgkey > 1) && (strMode == "Update"))
				{
					IValuation theVal = (IValuation)CompList.GetByID(m_Valuation);
					theVal.ValuationKey = bldgkey;

					// This result is replaced by the application load below, so only that load
					// decides whether the window opens.
					result = theVal.LoadByKey();
				}
				
				IBuildingApplication theBldg = (IBuildingApplication)CompList.GetByID(m_Bldg);
				theBldg.BuildingApplicationKey = (int)objBldgKey;
				result = theBldg.LoadByKey();
					
				if(result.IsSuccess)
				{
					// Opens a 600 by 536 window only after the application has loaded
					// successfully.
					result = OpenModalWindow(PageUrl,600,536,m_Valuation);
				}
			}
			catch(Exception e) 
			{
				OpenErrorBox(e);
			}
			
			return result; 			
		}
		#endregion
		#region Initial Load
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			try 
			{
				result = base.InitialLoad();
			}
			catch(Exception e) 
			{
				OpenErrorBox(e);
			}	
			return result;
		}
		#endregion

		#region Button Event

		public Result OnValuationSave()
		{
			Result result = Result.Success;
		
			IValuation theVal = (IValuation)CompList.GetByID(m_Valuation);
			IBuildingApplication theBldg = (IBuildingApplication)CompList.GetByID(m_Bldg);

			// If the component is missing or page validation fails, nothing is saved and Success
			// is returned.
			if (theVal != null && ValidatePageControls())
			{
				string szMode = (string)GetStateValue("CurrentMode");
				int bldgKey = (int)GetStateValue("ApplicationKey");
				theVal.BuildingApplication.BuildingApplicationKey = bldgKey;
				// The application's valuation is refreshed only after the add or update of the
				// valuation itself succeeds.
				if (szMode == "Add")
				{
					result = theVal.AddValuation();
					if (result.IsSuccess)
					{
						result = theBldg.UpdateApplicationValuation();
					}
				}
				else
				{
					result = theVal.UpdateValuation();
					if (result.IsSuccess)
					{
						result = theBldg.UpdateApplicationValuation();
					}
				}
				if (result.IsSuccess) 
				{
					//Clear the components now that we're done with validation
					CompList.Clear();
					// Passes true to the caller's close handler after a successful save.
					result = CloseModalView(true, new object[]{true});
				}
			}
			
			return result;
			
		}

		public Result OnCloseValuation()
		{
			Result result = Result.Success;
			
			CompList.Clear();
			// Passes false, so the caller can tell a cancel from a save.
			result = CloseModalView(true, new object[]{false});
			return result;
		}

		#endregion

		public Result OnValuationSetupPopup() 
		{
			Result result = Result.Success;
			result = CallChildApplet("Welririx.CDR.Building.BldgValuationSetupPopupApplet",
				new EventDelegate(ValuationSetupPopupClosed), new object[]{true});
				
			return result;
		}
		public Result ValuationSetupPopupClosed(params object[] val) 
		{
			// Each selected row's ValuationSetup.ValuationSetupKey cell with a key above 1 loads
			// that setup and copies its multiplier, so with several rows the last one wins; cells
			// with other bindings are ignored.
			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState gs = (GridState)val[0];
				IValuation theVal = (IValuation)CompList.GetByID(m_Valuation);
				if (theVal != null && gs.SelectedRows.Count > 0) 
				{
					foreach (GridState.GridRow row in gs.SelectedRows) 
					{
						foreach (GridState.GridCell cell in row.Cells) 
						{
							if (cell.Column.ID != null && cell.Column.Bind.CompareTo("ValuationSetup.ValuationSetupKey" ) == 0)
							{
								int setupkey = int.Parse(cell.Value.ToString());
								if (setupkey>1)
								{
									theVal.ValuationSetup.ValuationSetupKey = setupkey;
									theVal.ValuationSetup.LoadByKey();
									theVal.Multiplier = theVal.ValuationSetup.Multiplier;
								}
							}
						}
					}
				}
			}
			return Result.Success;
		}

		public Result OnAreaChange()
		{
			Result result = Result.Success;
			IValuation theVal = (IValuation)CompList.GetByID(m_Valuation);
			if (theVal != null)
			{
				if (theVal.ValuationSetup.UseSquareFootage)
				{
					// Uses the setup's multiplier and modifier factor, not the valuation's own
					// Multiplier field. For example, area 1200, multiplier 85 and modifier 1.1
					// give 112200.
					theVal.CalculatedValuation = (decimal)theVal.BuildingArea *
						(decimal)theVal.ValuationSetup.Multiplier * (decimal)theVal.ValuationSetup.ValuationModifier.ValuationModifier;
				}
				else
				{
					// A setup that is not based on square footage yields a calculated valuation of
					// zero.
					theVal.CalculatedValuation = 0.0M;
				}
			}

			return result;
		}
		
		public Result OnValuationSetupChange() 
		{
			Result result = Result.Success;
			// Reads the three codes from the page, looks up the matching setup, and applies it
			// only when a row is found.
			string uGrp = this.GetControlValue(this.GetDecoratedName("EBUseGroup")).ToString();
			string conType = this.GetControlValue(this.GetDecoratedName("EBConstructionType")).ToString();
			string modifier = this.GetControlValue(this.GetDecoratedName("EBModifier")).ToString();
			IValuationSetup vSetup = (IValuationSetup)ServerApplication.NewComponent("Welririx.CDR.ValuationSetup",null, CurrentUser);
			
			IValuation theVal = (IValuation)CompList.GetByID(m_Valuation);
			if (vSetup != null && theVal != null)
			{
				vSetup.UseGroup.Code = uGrp;
				vSetup.ConstructionType.Code = conType;
				vSetup.ValuationModifier.Code = modifier;
				result = result + vSetup.LoadByID();
				// A load that reports no data found counts as a miss, which resets the multiplier
				// and the calculated valuation to zero.
				if (result.IsSuccess && !result.IsNoDataFound)
				{
					theVal.ValuationSetup = vSetup;
					theVal.Multiplier = vSetup.Multiplier;
					// Recomputes the calculated valuation with the new setup's factors.
					result = result + this.OnAreaChange();
				}
				else
				{
					theVal.Multiplier = 0.0d;
					theVal.CalculatedValuation = 0.0M;
				}
			}
			return result;
		}
	}
}
