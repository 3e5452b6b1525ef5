/*
 * A modal dialog lets the user add sites to the model home batch of a building application, in
 * address, lot/block or parcel mode. InitView registers the caller's BuildingApplication component
 * under the same ID, stages a TempApplication that carries the same subdivision code, and opens
 * the page. The PrimarySite state value selects the mode. It decides which swap control fills
 * uccAddressParcelSwap, whether btnSearch is enabled, and how OnBatchAddressSave turns the user's
 * input or grid selections into locations on the caller's ModelHomeBatch.
 */
#region USING DIRECTIVES

using Welririx.CDR;
using Welririx.Core.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using System.Collections;
using System.Web.UI;

#endregion

namespace Welririx.CDR.Building
{
	public class BldgBatchAddressPageApplet : ChildVisualApplet
	{
		/// <summary>
		/// Width and height passed to every OpenModalWindow call in InitView.
		/// </summary>
		private int WindowWidth = 730;
		private int WindowHeight = 580;
		private const string PARCEL = "Parcel";
		private const string BUILDINGAPPLICATION = "BuildingApplication";
		private const string AddressSwapPage = "BldgBatchAddressSwapPage.ascx";
		private const string LotBlockSwapPage = "BldgBatchLotBlockSwapPage.ascx";
		private const string ParcelSwapPage = "BldgBatchParcelSwapPage.ascx";
		private const string TEMPAPPLICATION = "TempApplication";
		private const string BUILDINGAPPLICATIONMONIKER = "Welririx.CDR.Building.BuildingApplication";
		private const string ADDRESS = "Address";
		private const string PARCELCOLLECTIONMONIKER = "Welririx.Property.ParcelCollection";
		private const string PARCELS = "Parcels";

		/// <summary>
		/// Holds "address", "lotblock" or "parcel" in applet state; SwapInfoControl and
		/// InitialLoad(string) treat any other value, including null, as parcel mode.
		/// </summary>
		protected string PrimarySite
		{
			get
			{
				return (string)GetStateValue("PrimarySite");
			}
			set
			{
				SaveStateValue("PrimarySite", value);
			}
		}

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/BldgBatchAddressPage.aspx";
			}
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("PrimarySite");
		}

		/// <summary>
		/// Starts every dialog in address mode and shows the address swap control; only the base
		/// result is returned, and the swap result is discarded.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result success = Result.Success;
			success = base.InitialLoad();
			PrimarySite = "address";
			SwapInfoControl();
			return success;
		}

		/// <summary>
		/// Sets up the current mode: address disables btnSearch, lot/block enables it and prefills
		/// the subdivision, and any other mode enables it and registers a new ParcelCollection
		/// under "Parcels" for searching and saving.
		/// </summary>
		protected override Result InitialLoad(string id)
		{
			Result success = Result.Success;
			if (PrimarySite == "address")
				success = Page.AddCommand((Command)new CmdSetInternalButtonDisabled("BatchApplicationNavBar", "btnSearch", true));
			else if (PrimarySite == "lotblock")
			{
				success = Page.AddCommand((Command)new CmdSetInternalButtonDisabled("BatchApplicationNavBar", "btnSearch", false));
				IBuildingApplication buildingApplication = (IBuildingApplication)CompList.GetByID("BuildingApplication");
				// The subdivision box is filled only when a code is set; an empty code leaves
				// ebSubdivision as it is.
				if (buildingApplication != null && ((IComponentCode)((IModelHomeBatchBase)((IBuildingApplicationBase)buildingApplication).ModelHomeBatch).SubDivisionCode).Code.Length > 0)
					SetControlValue("ebSubdivision", ((IComponentCode)((IModelHomeBatchBase)((IBuildingApplicationBase)buildingApplication).ModelHomeBatch).SubDivisionCode).Code);
			}
			else
			{
				success = Page.AddCommand((Command)new CmdSetInternalButtonDisabled("BatchApplicationNavBar", "btnSearch", false));
				IParcelCollection component = (IParcelCollection)NewComponent("Welririx.Property.ParcelCollection");
				if (component != null)
					CompList.Add((IComponent)component, "Parcels");
			}
			return success;
		}

		/// <summary>
		/// An empty title makes the two-argument overload open the window without a caption.
		/// </summary>
		public override Result InitView(object oBldg)
		{
			return InitView(oBldg, "");
		}

		/// <summary>
		/// oBldg must be an IApplet whose CompList holds "BuildingApplication", and oDlgTitle must
		/// be non-null because ToString is called on it; a null oBldg returns Success without
		/// opening anything.
		/// </summary>
		public Result InitView(object oBldg, object oDlgTitle)
		{
			Result result = Result.Success;
			if (oBldg != null)
			{
				string dialogTitle = oDlgTitle.ToString();
				CompList.Add((IComponent)((IApplet)oBldg).CompList.GetByID("BuildingApplication"), "BuildingApplication");
				// TempApplication stages lot/block search results, so the real batch only receives
				// the locations the user selects.
				IBuildingApplication buildingApplication = (IBuildingApplication)NewComponent("Welririx.CDR.Building.BuildingApplication");
				if (buildingApplication != null)
				{
					((IComponentCode)((IModelHomeBatchBase)((IBuildingApplicationBase)buildingApplication).ModelHomeBatch).SubDivisionCode).Code = ((IComponentCode)((IModelHomeBatchBase)((IBuildingApplicationBase)((IApplet)oBldg).CompList.GetByID("BuildingApplication")).ModelHomeBatch).SubDivisionCode).Code;
					CompList.Add((IComponent)buildingApplication, "TempApplication");
				}
				// A title of "" or a single space opens an untitled window; any other text, such
				// as "Add Sites", is passed as the caption.
				result = dialogTitle.Length <= 0 || dialogTitle.CompareTo(" ") == 0 ? OpenModalWindow(this.PageUrl, WindowWidth, WindowHeight) : OpenModalWindow(this.PageUrl, WindowWidth, WindowHeight, dialogTitle);
			}
			return result;
		}

		/// <summary>
		/// Switches the mode to the ddbSiteType selection; the resulting Result is discarded.
		/// </summary>
		public void OnSelectSiteRule()
		{
			SetPrimarySiteAndSwapInfoControl((string)GetControlValue("ddbSiteType"));
		}

		public Result OnSelectBlock()
		{
			Result result = Result.Success;
			return result;
		}

		public Result OnSelectLot()
		{
			Result result = Result.Success;
			return result;
		}

		/// <summary>
		/// Handles the search for both lot/block and parcel modes; in address mode it returns
		/// Success and does nothing.
		/// </summary>
		public Result OnSearchLotBlock()
		{
			Result result = Result.Success;
			if (PrimarySite == "lotblock")
				result = FillPropertyGrid();
			else if (PrimarySite == "parcel")
			{
				IParcelCollection parcelCollection = (IParcelCollection)CompList.GetByID("Parcels");
				if (parcelCollection != null)
				{
					string parcelId = (string)GetControlValueContaining("ebParcelID");
					// A typed parcel ID filters the load on Parcel.ParcelID; an empty box loads
					// the collection with no filter.
					if (parcelId.Length > 0)
					{
						DBOperativeCollection operativeCollection = new DBOperativeCollection();
						((GenericCollection<IDOperative>)operativeCollection).Add((IDOperative)new IDOperativeByCommonID("Property", "Parcel.ParcelID", (ComparisonOperator)6, parcelId));
						result = ((IComponent)parcelCollection).Load(operativeCollection);
					}
					else
						result = ((IReadOnlyComponent)parcelCollection).Load();
					// The parcel grid is refreshed only when the load succeeded and returned rows.
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						GridState parcelGrid = (GridState)GetControlValueContaining("gParcelList");
						if (parcelGrid != null)
							parcelGrid.Refresh(true);
					}
				}
			}
			return result;
		}

		public Result OnBatchAddressSave()
		{
			Result result = Result.Success;
			if (result.IsSuccess)
			{
				IBuildingApplication tempApplication = (IBuildingApplication)CompList.GetByID("TempApplication");
				IBuildingApplication buildingApplication = (IBuildingApplication)CompList.GetByID("BuildingApplication");
				// If either application component is missing, Success is returned and the dialog
				// stays open.
				if (tempApplication != null && buildingApplication != null)
				{
					if (PrimarySite == "address")
					{
						// Address mode validates the child applets and then reloads the address by
						// its key before building a location from it.
						result = ValidateChildApplets();
						IAddress address = ((IBuildingApplicationBase)tempApplication).Address;
						address.AddressKey = ((IBuildingApplicationBase)tempApplication).Address.AddressKey;
						if (result.IsSuccess)
							result = ((IComponent)address).LoadByKey();
						// Only keys above 1 produce a location; for example, a key of 0 or 1 adds
						// nothing and leaves the dialog open.
						if (result.IsSuccess && !result.IsNoDataFound && address.AddressKey > 1)
						{
							ILocation location = ((IBuildingApplicationBase)tempApplication).ModelHomeBatch.CreateLocation();
							if (location != null)
							{
								location.Key = address.AddressKey;
								string s = "";
								if (address is IUSAddress)
								{
									IUSAddress usAddress = (IUSAddress)address;
									// A Person-type address is labelled plain "Address"; any other
									// type appends its enum name after "Address - ".
									location.Type = usAddress.Type != AddressType.Person ? "Address - " + usAddress.Type : "Address";
								}
								else if (address is IAUAddress)
								{
									IAUAddress auAddress = (IAUAddress)address;
									location.Type = auAddress.Type != AddressType.Person ? "Address - " + auAddress.Type : "Address";
								}
								else
									location.Type = "Address";
								address.AsString(ref s);
								location.Description = s;
								location.EnumeratedType = 1;
								((IBuildingApplicationBase)buildingApplication).ModelHomeBatch.Locations.Add(location);
								// The dialog closes only after a location has been added;
								// otherwise the failing Result is returned with the dialog still
								// open.
								CloseModalView(false);
							}
						}
					}
					else
					{
						if (PrimarySite == "lotblock")
						{
							GridState lotBlockGrid = (GridState)GetControlValueContaining("gLotBlock");
							if (lotBlockGrid != null)
							{
								// Each selected row is matched by GridKey against the staged
								// locations, and a clone of the first match is added to the real
								// batch; the break keeps one row from adding duplicates.
								foreach (GridState.GridRow selectedRow in lotBlockGrid.SelectedRows)
								{
									foreach (ILocation location in ((IBuildingApplicationBase)tempApplication).ModelHomeBatch.Locations)
									{
										if (location.GridKey == (int)selectedRow.Cells.GetByInternalColumnID("GridKey").Value)
										{
											ILocation clone = location.Clone();
											if (clone != null)
											{
												((IBuildingApplicationBase)buildingApplication).ModelHomeBatch.Locations.Add(clone);
												break;
											}
										}
									}
								}
							}
							// Closes even when no rows were selected or matched.
							CloseModalView(false);
						}
						else
						{
							IParcelCollection parcelCollection = (IParcelCollection)CompList.GetByID("Parcels");
							GridState parcelGrid = (GridState)GetControlValueContaining("gParcelList");
							if (parcelGrid != null && parcelCollection != null)
							{
								foreach (GridState.GridRow selectedRow in parcelGrid.SelectedRows)
								{
									// Selected rows are matched by ParcelKey with no break, so
									// every parcel in the collection with that key adds its own
									// location.
									foreach (IParcel parcel in (IEnumerable)parcelCollection)
									{
										if (((IParcelBase)parcel).ParcelKey == (int)selectedRow.Cells.GetByInternalColumnID("ParcelKey").Value)
										{
											string parcelId = (string)selectedRow.Cells.GetByInternalColumnID("ParcelID").Value;
											string parcelName = (string)selectedRow.Cells.GetByInternalColumnID("ParcelName").Value;
											ILocation location = ((IBuildingApplicationBase)buildingApplication).ModelHomeBatch.CreateLocation();
											if (location != null)
											{
												location.Description = parcelId;
												// The description joins ID and name: "P100" and
												// "North" give "P100 - North", while an empty name
												// leaves "P100".
												if (parcelName.Length > 0)
													location.Description += " - " + parcelName;
												location.EnumeratedType = Converter.CastToInt(ApplicationSiteOption.Parcel);
												location.Key = ((IParcelBase)parcel).ParcelKey;
												location.Type = "Parcel";
												((IBuildingApplicationBase)buildingApplication).ModelHomeBatch.Locations.Add(location);
											}
										}
									}
								}
							}
							CloseModalView(false);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Loads primary locations for the typed lot and block into the staged batch and refreshes
		/// gLotBlock on success; a missing grid or TempApplication returns Success without loading.
		/// </summary>
		private Result FillPropertyGrid()
		{
			Result result = Result.Success;
			string lot = (string)GetControlValueContaining("ebLot");
			string block = (string)GetControlValueContaining("ebBlock");
			GridState lotBlockGrid = (GridState)GetControlValueContaining("gLotBlock");
			if (lotBlockGrid != null)
			{
				IBuildingApplication buildingApplication = (IBuildingApplication)CompList.GetByID("TempApplication");
				if (buildingApplication != null)
				{
					result = ((IBuildingApplicationBase)buildingApplication).ModelHomeBatch.LoadPrimaryLocations(lot, block);
					if (result.IsSuccess)
						lotBlockGrid.Refresh(true);
				}
			}
			return result;
		}

		/// <summary>
		/// Leaving address mode removes any AddressFullApplet child before switching. An
		/// unrecognised SiteType keeps the previous mode but still removes the child; for example,
		/// "xyz" while in address mode drops the child and swaps the address page back in.
		/// </summary>
		private Result SetPrimarySiteAndSwapInfoControl(string SiteType)
		{
			Result result = Result.Success;
			if (SiteType == "address")
				PrimarySite = "address";
			else if (SiteType == "lotblock")
			{
				VisualDelegate visualDelegate = FindChild("Welririx.Property.AddressFullApplet");
				if (visualDelegate != null)
					RemoveChild(visualDelegate.AppletID);
				if (SiteType == "lotblock")
					PrimarySite = "lotblock";
			}
			else
			{
				VisualDelegate visualDelegate = FindChild("Welririx.Property.AddressFullApplet");
				if (visualDelegate != null)
					RemoveChild(visualDelegate.AppletID);
				if (SiteType == "parcel")
					PrimarySite = "parcel";
			}
			SwapInfoControl();
			return result;
		}

		/// <summary>
		/// Loads the .ascx page for the current mode into uccAddressParcelSwap, and any value other
		/// than address or lotblock selects the parcel page.
		/// </summary>
		private Result SwapInfoControl()
		{
			Result result = Result.Success;
			if (PrimarySite == "address")
				result = SwapView("uccAddressParcelSwap", PagePath + "/" + "BldgBatchAddressSwapPage.ascx");
			else if (PrimarySite == "lotblock")
				result = SwapView("uccAddressParcelSwap", PagePath + "/" + "BldgBatchLotBlockSwapPage.ascx");
			else
				result = SwapView("uccAddressParcelSwap", PagePath + "/" + "BldgBatchParcelSwapPage.ascx");
			return result;
		}
	}
}
