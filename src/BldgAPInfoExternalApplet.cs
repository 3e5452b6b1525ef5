/*
 * Shows building applications for an address or a contractor in the gBldgAPInfoExternal grid of a
 * contained control. A load starts either from InitViewEx with an integer key or from a tab
 * dispatch method, which adds a fill-tab command, preloads its controls and then loads the grid.
 * Address loads use a "BldgAppl" BuildingApplication component kept in CompList. Contractor loads
 * use a new Applicant component. Both LoadAPGrid overloads remove rows whose status the current
 * user may not view, then put the first table into the grid or into its saved state.
 */
using System.Collections;
using System.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Data.Paging;
using Welririx.Core.Business;
using Welririx.CDR;
using Welririx.Resources;
using Welririx.Property;

namespace Welririx.CDR.Building
{
	public class BldgAPInfoExternalApplet : Welririx.UI.Web.ContainedVisualApplet
	{
		#region Constants
		/// <summary>
		/// Only integer keys greater than this value are treated as address keys, so a key of 0 or
		/// 1 loads nothing. DMTabBldgAppAddr also uses this value as its default when no key is
		/// passed.
		/// </summary>
		private const int	LOAD_BY_ADDRKEY			= 1;
		#endregion Constants

		protected override string PageUrl
		{
			get { return this.PagePath + "/BldgAPInfoExternal.ascx"; }
		}

		
		protected override Result SetDefaultValues()
		{
			Result oResult = base.SetDefaultValues();

			if (oResult.IsSuccess)
			{
				// Registers the BuildingApplication component that InitViewEx and DMTabBldgAppAddr
				// later read back as "BldgAppl".
				this.CompList.Add("Welririx.CDR.Building.BuildingApplication","BldgAppl");
			}
			return oResult;
		}
		
		protected override Result RetrieveStateSettings()
		{
			Result result  = base.RetrieveStateSettings ();
			return result;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings (final);
		}

		public override Result InitViewEx(object key, Welririx.UI.Web.Controls.UserControlContainer ucc)
		{
			string strControlName	= "";
			Welririx.Core.Result oResult			= Welririx.Core.Result.Success;
			
			oResult = base.InitViewEx(key, ucc);

			if (oResult.IsSuccess)
			{
				//Iterate the Grid Control if found and assign it "UseForId Binding" GRID
				if (ucc.Controls.Count > 0)
				{
					// Searches two levels of the container's controls for a grid whose ClientID
					// ends with "gBldgAPInfoExternal". The break leaves only the inner loop, so
					// later panels are still scanned.
					foreach (System.Web.UI.Control panel in ucc.Controls)
					{
						foreach (System.Web.UI.Control c in panel.Controls)
						{
							if (c != null)
							{
								if (c is Welririx.UI.Web.Controls.Grid)
								{
									Welririx.UI.Web.Controls.Grid gridCtrl = c as Welririx.UI.Web.Controls.Grid;
									
									if (gridCtrl != null && gridCtrl.ClientID.Length>0 &&
										gridCtrl.ClientID.EndsWith("gBldgAPInfoExternal"))
									{
										strControlName = gridCtrl.ClientID;
										gridCtrl.UseBindForId = true;
									
										break;
									}
								}
							}
						}
					}
				}
			
				//Determine How to load the grid
				//----------------------------------------
				if (key != null)
				{
					// For example, key 250 loads applications for address 250, while key 1 or a
					// string key leaves the grid unfilled.
					if ((key is System.Int32) && ((int)key > LOAD_BY_ADDRKEY))
					{
						IBuildingApplication	oBA		= (IBuildingApplication) this.CompList.GetByID("BldgAppl");
						// The shared application is cleared before the new address is attached, so
						// values from an earlier load are not reused.
						oBA.Clear();
						
						IAddress	oAddr	= (IAddress) this.NewComponent("Welririx.Property.Address" , this.CurrentUser);
						
						if (oAddr != null)
						{
							oAddr.AddressKey = (int) key;
							oBA.Address = oAddr;

							// The grid is loaded only if it was found above. Its result is merged
							// into the overall result with +=.
							if (strControlName.Length > 0)
							{
								oResult += LoadAPGrid(oBA, strControlName);
							}
						}
					} 
				}

			}
			return oResult;
		}
	
		public override Welririx.Core.Result OnValidate()
		{
			Welririx.Core.Result oResult			= Welririx.Core.Result.Success;

			oResult = base.OnValidate ();

			return oResult;
		}

		/// <summary>
		/// Loads applications by the address key, filters them, then adds the first table either to
		/// the live grid or, when the grid is not on this request, to the GridState stored under
		/// its id. If the pager has no tables, nothing is added.
		/// </summary>
		private Result LoadAPGrid(IBuildingApplication paramAP, string strGridID)
		{
			Welririx.Core.Result oResult = Welririx.Core.Result.Success;
			Welririx.Core.Data.Paging.DataSetPager LookupData;

			oResult = paramAP.LoadAPInfoByAddressKey(out LookupData);

			if (oResult.IsSuccess == true)
			{
				FilterOpenApplications(ref LookupData);
				Welririx.UI.Web.Controls.Grid oGrid = (Welririx.UI.Web.Controls.Grid) this.FindControl(strGridID);
				if (oGrid != null)
				{
					if (LookupData.Tables.Count > 0)
					{
						Welririx.Core.Data.Paging.DataTablePager dtpTable = LookupData.Tables[0];
						oGrid.AddData(dtpTable);
					}
				}
				else
				{
					Welririx.UI.Web.Controls.GridState gridState = (Welririx.UI.Web.Controls.GridState) this.GetControlValue(strGridID);
					if(gridState != null && LookupData.Tables.Count > 0)
					{
						Welririx.Core.Data.Paging.DataTablePager dtpTable = LookupData.Tables[0]; 
						gridState.AddData(dtpTable);
					}
				}
			}
			return oResult;
		}

		/// <summary>
		/// Works the same way as the address overload, but loads by the applicant's contractor id.
		/// </summary>
		private Result LoadAPGrid(IApplicant paramAPL, string strGridID)
		{
			Welririx.Core.Result oResult = Welririx.Core.Result.Success;
			Welririx.Core.Data.Paging.DataSetPager LookupData;

			oResult = paramAPL.LoadAPInfoByContractorID(out LookupData);

			if (oResult.IsSuccess == true)
			{
				FilterOpenApplications(ref LookupData);
				Welririx.UI.Web.Controls.Grid oGrid = (Welririx.UI.Web.Controls.Grid) this.FindControl(strGridID);
				if (oGrid != null)
				{
					if (LookupData.Tables.Count > 0)
					{
						Welririx.Core.Data.Paging.DataTablePager dtpTable = LookupData.Tables[0];
						oGrid.AddData(dtpTable);
					}
				}
				else
				{
					Welririx.UI.Web.Controls.GridState gridState = (Welririx.UI.Web.Controls.GridState) this.GetControlValue(strGridID);
					if(gridState != null && LookupData.Tables.Count > 0)
					{
						Welririx.Core.Data.Paging.DataTablePager dtpTable = LookupData.Tables[0]; 
						gridState.AddData(dtpTable);
					}
				}
			}
			return oResult;
		}

		/// <summary>
		/// This method will check the row of a []data set and remove it if the STATUS
		/// has not been defined as viewable.
		/// </summary>
		protected void FilterOpenApplications(ref Welririx.Core.Data.Paging.DataSetPager LookupData)
		{
			// A row is removed only when its status is non-empty and the user lacks the view right
			// built from the fixed path plus that status code. If the status code collection
			// cannot be created or loaded, or holds no data, every row stays.
			Welririx.Core.Result oResult				= Welririx.Core.Result.Success;
			int iCounter					 = 0;
			System.Collections.ArrayList alIndex			= new ArrayList();
			IStatusCodeCollection coll						= (IStatusCodeCollection) this.NewComponent("Welririx.CDR.Building.StatusCodeCollection",this.CurrentUser);
			
			if(coll != null)
			{
				oResult = coll.Load();
				if(oResult.IsSuccess && ! oResult.IsNoDataFound)
				{
					foreach(DataRow oRow in LookupData.Tables[0].Rows)
					{
						string						strStatusCode	= "";
						if(oRow["BLDGAPPLSTATUS"] == System.DBNull.Value)
						{
							strStatusCode = "";
						}
						else
						{
							strStatusCode = oRow["BLDGAPPLSTATUS"].ToString();
						}
						if(strStatusCode.Length > 0)
						{
							string		accessRight			= "CDR/Building/Status Codes/Application/View Application/View/Status/";
							accessRight						+= strStatusCode;

							// For example, status "ISSUED" checks the right ending in
							// "/Status/ISSUED".
							if(!this.CurrentUser.HaveAccRight(accessRight))
							{
								alIndex.Add(iCounter);
							}
						}
						iCounter++;
					}
				}
			}
			// Indices are collected in ascending order and removed from last to first, so each
			// removal leaves the lower indices still to be removed valid. For example, [1, 3]
			// removes row 3 and then row 1. Removal happens after the foreach because the rows
			// cannot be changed while they are being enumerated.
			iCounter						= alIndex.Count - 1;

			while(iCounter >= 0)
			{
				LookupData.Tables[0].Rows.RemoveAt((int)alIndex[iCounter]);
				iCounter--;
			}
		}

		#region Tab Dispatch Methods

		/// <summary>
		/// Dispatch method withs appended Address_Key
		/// </summary>
		public Result DMTabBldgAppAddr(params object[] keys)
		{
			// keys[0] is the string target given to CmdFillTab. When keys[1] is present, it must
			// be an int address key.
			CmdFillTab cmdPop = new CmdFillTab (this.VContext.SourceID, (string)keys[0], this.PagePath + "/BldgAPInfoExternal.ascx" ,false,"");
			Welririx.Core.Result oResult = this.Page.AddCommand(cmdPop);
			Welririx.UI.Web.Controls.Grid oGrid = null;
			int iKey = 0;
			if(keys.Length>1)
			{
				iKey = (int)keys[1];
			}
			else
			{
				iKey =  LOAD_BY_ADDRKEY;
			}
			if(oResult.IsSuccess == true)
			{
				// Preloading the child controls is what lets the FindControl below locate the grid
				// on this request.
				oResult = cmdPop.PreloadChildControls();
			}
			if (oResult.IsSuccess)
			{
				oGrid = (Welririx.UI.Web.Controls.Grid) this.FindControl("gBldgAPInfoExternal");
				
			}
			if (oGrid != null)
			{
				oGrid.UseBindForId = true;
				if (iKey > LOAD_BY_ADDRKEY)
				{
					IBuildingApplication	oBA		= (IBuildingApplication) this.CompList.GetByID("BldgAppl");
					// If "BldgAppl" is missing from CompList, the component is registered here
					// first.
					if(oBA == null)
					{
						this.CompList.Add("Welririx.CDR.Building.BuildingApplication","BldgAppl");
						oBA		= (IBuildingApplication) this.CompList.GetByID("BldgAppl");
					}
					if (oBA != null)
					{
						oBA.Clear();
						// If the cleared application still holds an Address object, it is reused
						// with the new key; otherwise a new address is created.
						if(oBA.Address == null)
						{
							IAddress	oAddr1	= (IAddress) this.NewComponent("Welririx.Property.Address" , this.CurrentUser);
							oAddr1.AddressKey = iKey;
							oBA.Address = oAddr1;
						}
						else
						{
							oBA.Address.AddressKey = iKey;
						}

						if (oGrid.ClientID.Length > 0)
						{
							oResult += LoadAPGrid(oBA, oGrid.ClientID);
						}
					}
				}
			}
			return oResult;
		}

		/// <summary>
		/// Dispatch method withs appended ContractorId
		/// </summary>
		public Result DMTabBldgAppContractor(params object[] keys)
		{
			CmdFillTab cmdPop = new CmdFillTab (this.VContext.SourceID, (string)keys[0], this.PagePath + "/BldgAPInfoExternal.ascx" ,false,"");
			Welririx.Core.Result oResult = this.Page.AddCommand(cmdPop);
			Welririx.UI.Web.Controls.Grid oGrid = null;
			string	ContractorID = "";
			// keys[1] is the contractor id string. When it is missing, the single-space
			// placeholder is used.
			if(keys != null && keys.Length > 1)
			{
				ContractorID = (string)keys[1];
			}
			else
			{
				ContractorID = " ";
			}
			if(oResult.IsSuccess == true)
			{
				oResult = cmdPop.PreloadChildControls();
			}
			if (oResult.IsSuccess)
			{
				oGrid = (Welririx.UI.Web.Controls.Grid) this.FindControl("gBldgAPInfoExternal");
				
			}
			if (oGrid != null)
			{
				oGrid.UseBindForId = true;

				// Both the placeholder and an empty id skip the load, which leaves the grid empty.
				if(ContractorID.Length > 0 && ContractorID.CompareTo(" ") != 0) 
				{
					IApplicant oApp;
					oApp = (IApplicant) Welririx.Core.ServerApplication.NewComponent ("Welririx.CDR.Building.Applicant", null, CurrentUser);
					if(oApp != null)
					{
						oApp.Contact.Identity.ContractorId = ContractorID;
						if (oGrid.ClientID.Length > 0)
						{
							// Here the grid load result replaces the overall result instead of
							// being merged with it.
							oResult = LoadAPGrid(oApp, oGrid.ClientID);
						}
					}

				}
			}
			return oResult;
		}

		#endregion Tab Dispatch Methods
	}
}
