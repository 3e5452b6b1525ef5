/*
 * Drives a web screen for assembling a batch of model-home building applications and then
 * generating them as real applications. InitView registers a batch component and a project
 * application-type component in CompList under fixed IDs, and later handlers fetch the batch back
 * from that list by the same ID. Child applets open to add or edit one batch entry and to pick an
 * application type, and their close callbacks refresh the applications grid and toggle the
 * subdivision box. GenerateApplications saves the batch, copies each pending entry into a new
 * building application with its models, linked projects and applicants, and then switches to the
 * summary page. On that page, InitialLoad writes a count message and fills in blank location
 * descriptions.
 */
using System;
using System.Collections;
using System.Data;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Resources;
using Welririx.Property;
using Welririx.CDR;

namespace Welririx.CDR.Building
{
	
	public class BldgGenerateModelHomeBatchApplet : ChildVisualApplet
	{
		/// <summary>
		/// ModelHomeBatchID and ProjectApplicationTypeID are the keys under which InitView and
		/// OnNewBatchGenerate register components. Every handler that looks up the batch uses the
		/// same key, so these values must stay identical across methods.
		/// </summary>
		private const string ApplicationsGridID = "ApplicationsGrid";
		private const string BuildingApplicationTypeEditBoxID =
			"BuildingApplicationTypeEditBox";
		private const string SubdivisionEditBoxID = "SubdivisionEditBox";
		private const string ModelHomeBatchID = "ModelHomeBatch";
		private const string ProjectApplicationTypeID = "ProjectApplicationType";
		private const string ValidRequiredEditBoxesSVID = "ValidRequiredBoxes";

		/// <summary>
		/// Class names passed to ServerApplication.NewComponent, which creates the business
		/// components by name.
		/// </summary>
		private const string BuildingApplicationClass =
			"Welririx.CDR.Building.BuildingApplication";

		private const string BuildingApplicationCollectionClass =
			"Welririx.CDR.Building.BuildingApplicationCollection";

		private const string ModelHomeBatchClass =
			"Welririx.CDR.Building.ModelHomeBatch";

		private const string ProjectApplicationTypeClass =
			"Welririx.CDR.Project.ApplicationType";
			
		/// <summary>
		/// Monikers passed to CallChildApplet to open the application-type picker and the
		/// single-entry editor.
		/// </summary>
		private const string ApplicationTypePopupAppletMoniker =
			"Welririx.CDR.Building.BldgApplTypePopupApplet";

		private const string BatchApplicationAppletMoniker =
			"Welririx.CDR.Building.BldgBatchApplicationApplet";

		private const int WindowHeight = 600;
		private const int WindowWidth = 640;

		/// <summary>
		/// Page file names that are appended to PagePath with a slash to build view URLs.
		/// </summary>
		private const string GenerateModelHomeBatchPage =
			"BldgGenerateModelHomeBatchPage.aspx";

		private const string GenerateModelHomeBatchSummaryPage =
			"BldgGenerateModelHomeBatchSummaryPage.aspx";

		private const string GeneratedSummaryMessageID = "GeneratedSummaryMessage";
		private const string AddressKeyCommonID = "Address.AddressKey";
		private const string AddressTableName = "ADDRESS";
		private const string BuildingApplicationAddressProperty = "Address";
		private const string BuildingApplicationCommonID = "BuildingApplication";
		private const string BuildingApplicationKeyCommonID =
			"BuildingApplication.BuildingApplicationKey";
		private const string ProductFamily = "CDR.Building";
		private const string PropertyProductFamily = "Property";

		/// <summary>
		/// The names are the DataTable keys that FillData writes to. The captions hold binding
		/// paths, which SetupApplicationsGridColumns assigns as column captions.
		/// </summary>
		private const string AssociatedProjectColumnCaption = "AssociatedProjectApplicationKey";
		private const string AssociatedProjectColumnName = "AssociatedProjectColumn";
		private const string BaseModelColumnCaption = "BuildingModels.BaseModel";
		private const string BaseModelColumnName = "BaseModelColumn";
		private const string BuildingApplicationKeyColumnCaption = "BuildingApplicationKey";
		private const string BuildingApplicationKeyColumnName = "BuildingApplicationKeyColumn";
		private const string ModelOptionsColumnCaption = "BuildingModels.BaseModel.Options";
		private const string ModelOptionsColumnName = "ModelOptionsColumn";
		private const string ModelProjectColumnCaption = "ModelHomeProject.ProjectApplicationKey";
		private const string ModelProjectColumnName = "ModelHomeProjectColumn";

		/// <summary>
		/// Access path handed to the application-type picker when it opens.
		/// </summary>
		private const string ApplicationTypeAccessPath =
			"/Application/Start Application/Start Application";

		private bool validRequiredEditBoxes;

		/// <summary>
		/// This field is static, so all instances of this applet share it. OnNewBatchApplication
		/// gives its current value to each new entry as a temporary key and then increments it, so
		/// entries created in sequence get 2, 3, 4 and so on.
		/// </summary>
		internal static int TempBatchApplicationKey = 2;

		/// <summary>
		/// Entry page URL. For example, a PagePath of "/x" yields
		/// "/x/BldgGenerateModelHomeBatchPage.aspx".
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return this.PagePath + "/" + GenerateModelHomeBatchPage;
			}
		}

		/// <summary>
		/// Creates the two components, registers them in CompList and shows the entry page. Results
		/// are combined with +=, so a failure from SetViewPage is folded into the returned Result.
		/// </summary>
		public override Result InitView()
		{
			Result result = Result.Success;


			IModelHomeBatch modelHomeBatch = (IModelHomeBatch) 
				ServerApplication.NewComponent( ModelHomeBatchClass, null, CurrentUser );
			// Sets a fixed key on the new batch before registering it. OnNewBatchGenerate sets the
			// same key.
			modelHomeBatch.ModelHomeBatchKey = 2;


			Welririx.CDR.Project.IApplicationType applicationType =
				(Welririx.CDR.Project.IApplicationType) ServerApplication.NewComponent(ProjectApplicationTypeClass,
				null,
				this.CurrentUser);


			this.AddComponent(modelHomeBatch, ModelHomeBatchID);
			this.AddComponent(applicationType, ProjectApplicationTypeID);
			
			result += this.SetViewPage(this.PageUrl);

			return result;
		}


		/// <summary>
		/// Runs the base load first. On the summary page it also writes the message and derives the
		/// locations. On either page it then refreshes the grid.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			result += base.InitialLoad();

			IModelHomeBatch modelHomeBatch = (IModelHomeBatch) 
				this.CompList.GetByID(ModelHomeBatchID);

			// Only the summary page exposes GeneratedLabelControl, so the message and location
			// work is skipped on the entry page.
			if (this.Page is BldgGenerateModelHomeBatchSummaryPage)
			{
				BldgGenerateModelHomeBatchSummaryPage buildingModelSummaryPage = 
					this.Page as BldgGenerateModelHomeBatchSummaryPage;

				string strMessage = "GeneratedSummaryMessage";
				// LoadLocalString replaces the key text with the localized format string.
				// Placeholder {0} receives the number of applications in the batch and {1}
				// receives the batch key, so a batch of three applications reports 3.
				result += this.LoadLocalString(ref strMessage, "GeneratedSummaryMessage");
				strMessage = string.Format(strMessage,
					modelHomeBatch.BuildingApplications.Count,
					modelHomeBatch.ModelHomeBatchKey);


				buildingModelSummaryPage.GeneratedLabelControl.Text = strMessage;


				// One buffer is reused across iterations; AsString overwrites it through the ref
				// argument.
				string strAddress = "";
				foreach (IBuildingApplication buildingApplication in modelHomeBatch.BuildingApplications)
				{
					// A description counts as blank when it is empty or exactly one space. Only
					// then is a location derived, in priority order: address, parcel, property. An
					// entry with both an address key above NullPrimaryKey and a parcel ID
					// therefore gets the address. If none of the three is present, the description
					// stays blank.
					if (buildingApplication.ModelHomeLocation.Description.Length == 0 ||
						buildingApplication.ModelHomeLocation.Description.CompareTo(" ") == 0)
					{
						if (buildingApplication.Address.AddressKey > NullPrimaryKey)
						{
							buildingApplication.Address.AsString(ref strAddress);
							buildingApplication.ModelHomeLocation.Type = "Address";
							buildingApplication.ModelHomeLocation.Description = strAddress;
						}
						else if (buildingApplication.Parcel.ParcelID.Length > 0 && 
							buildingApplication.Parcel.ParcelID.CompareTo(" ") != 0)
						{
							buildingApplication.ModelHomeLocation.Type = "Parcel";
							buildingApplication.ModelHomeLocation.Description = buildingApplication.Parcel.ParcelID;
						}
						else if (buildingApplication.Property.PropertyID.Length > 0 &&
							buildingApplication.Property.PropertyID.CompareTo(" ") != 0)
						{
							buildingApplication.ModelHomeLocation.Type = "Property";
							buildingApplication.ModelHomeLocation.Description = buildingApplication.Property.PropertyID;
						}
					}
				}
			}

			result += this.PopulateApplicationsGrid();


			return result;
		}


		/// <summary>
		/// Runs the base defaults and, if they succeed, empties the component list. It then runs
		/// the base defaults a second time. The second pass runs only if the earlier steps
		/// succeeded, and its result replaces the earlier one.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			result = base.SetDefaultValues();

			if (result.IsSuccess)
			{
				this.CompList.Clear();
			}


			if (result.IsSuccess)
			{
				result = base.SetDefaultValues();
			}

			return result;
		}

		/// <summary>
		/// Declares a single mapping, which binds the entry page to the batch class under
		/// ModelHomeBatchID.
		/// </summary>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();

			BusObjColl.Add(new BusObjPageItem(GenerateModelHomeBatchPage,
				ModelHomeBatchClass,
				ModelHomeBatchID));

			return Result.Success;
		}

		/// <summary>
		/// The cast to bool unboxes the value stored by SaveStateSettings under the same ID. The
		/// step is skipped when the base retrieval fails.
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			if (result.IsSuccess)
			{
				this.validRequiredEditBoxes = (bool)this.GetStateValue(ValidRequiredEditBoxesSVID);
			}
			return result;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
			this.SaveStateValue(ValidRequiredEditBoxesSVID, this.validRequiredEditBoxes);
		}

		/// <summary>
		/// Removes the same state key that SaveStateSettings writes.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue(ValidRequiredEditBoxesSVID);
		}



		/// <summary>
		/// Starts a fresh batch by registering a new batch component under ModelHomeBatchID and
		/// showing the entry page again.
		/// </summary>
		public Result OnNewBatchGenerate()
		{
			Result result = Result.Success;

			IModelHomeBatch modelHomeBatch = (IModelHomeBatch) 
				ServerApplication.NewComponent( ModelHomeBatchClass, null, CurrentUser );
			modelHomeBatch.ModelHomeBatchKey = 2;

			this.AddComponent(modelHomeBatch, ModelHomeBatchID);

			result = this.SetViewPage(this.PagePath + "/" + GenerateModelHomeBatchPage);

			return result;
		}

		/// <summary>
		/// The key must be a boxed int, or the cast throws. Keys not above NullPrimaryKey open no
		/// viewer, and the method returns success.
		/// </summary>
		public Result OnSelectApplication(object key)
		{
			Result result = Result.Success;

			int batchApplicationKey = (int) key;

			if (batchApplicationKey > NullPrimaryKey)
			{
				result = this.CallChildApplet("Welririx.CDR.Building.BldgApplicationViewerApplet",
					null,
					batchApplicationKey);
			}

			return result;
		}

		/// <summary>
		/// Does nothing when page validation fails. Otherwise it builds a new entry and opens it in
		/// the editor.
		/// </summary>
		public Result OnNewBatchApplication()
		{
			Result result = Result.Success;

			if (this.ValidatePageControls())
			{
				IModelHomeBatch modelHomeBatch = (IModelHomeBatch)
					this.CompList.GetByID(ModelHomeBatchID);

				IBuildingApplication buildingApplication = (IBuildingApplication)
					ServerApplication.NewComponent(BuildingApplicationClass, null, CurrentUser);
				// Assigns the next temporary key, advances the shared counter, and then loads the
				// entry by that key.
				buildingApplication.BuildingApplicationKey = TempBatchApplicationKey;
				TempBatchApplicationKey++;
				result += buildingApplication.LoadByKey();

				// Clears the batch's Locations and links the entry to the batch before the entry
				// is handed to the editor.
				modelHomeBatch.Locations.Clear();
				buildingApplication.ModelHomeBatch = modelHomeBatch;

				buildingApplication.ProcessCollectionsRecursively = true;

				// The editor opens with false as its last argument here and with true in
				// OnEditBatchApplication. In both cases OnBatchApplicationDialogClose runs when
				// the editor closes.
				result += this.CallChildApplet(BatchApplicationAppletMoniker,
					new EventDelegate(this.OnBatchApplicationDialogClose),
					buildingApplication, false);
			}

			return result;
		}


		/// <summary>
		/// Finds, by linear scan, the batch entry whose key equals the passed boxed int. It then
		/// reloads that entry by key and opens it in the editor.
		/// </summary>
		public Result OnEditBatchApplication(object batchApplicationKey)
		{
			Result result = Result.Success;

			IModelHomeBatch modelHomeBatch = (IModelHomeBatch)
				this.CompList.GetByID(ModelHomeBatchID);

			IBuildingApplication buildingApplication = null;
			foreach (IBuildingApplication ba in modelHomeBatch.BuildingApplications)
			{
				if (ba.BuildingApplicationKey == (int) batchApplicationKey)
				{
					buildingApplication = ba;
					break;
				}
			}

			result += buildingApplication.LoadByKey();

			result += this.CallChildApplet(BatchApplicationAppletMoniker,
				new EventDelegate(this.OnBatchApplicationDialogClose),
				buildingApplication,
				true);

			return result;
		}

		public Result OnDeleteBatchApplication()
		{
			Result result = Result.Success;

			IModelHomeBatch modelHomeBatch = (IModelHomeBatch)
				this.CompList.GetByID(ModelHomeBatchID);


			// Keys marked as deleted in the grid state are matched one by one against the batch
			// entries, and each match is removed.
			GridState gridState = GetControlValue(ApplicationsGridID) as GridState;
			ArrayList deletedKeys = gridState.DeletedKeys;
			foreach (int key in deletedKeys)
			{
				IBuildingApplication applicationToDelete = null;
				foreach (IBuildingApplication application in modelHomeBatch.BuildingApplications)
				{
					if (application.BuildingApplicationKey == key)
					{
						applicationToDelete = application;
						break;
					}
				}

				result += modelHomeBatch.BuildingApplications.Remove(applicationToDelete);
			}

			// Once the batch is empty, the subdivision box is enabled again.
			// OnBatchApplicationDialogClose disables it while entries exist.
			if (modelHomeBatch.BuildingApplications.Count == 0)
			{
				result += this.Page.AddCommand(new CmdSetControlAttribute(
					GetDecoratedName(SubdivisionEditBoxID),
					"enabled",
					true));
			}

			result += this.PopulateApplicationsGrid();

			return result;
		}



		/// <summary>
		/// Appends every application in the collection passed as the first argument to the batch.
		/// With no arguments it does nothing. The first argument must be an
		/// IBuildingApplicationCollection, or the cast throws.
		/// </summary>
		public Result AddNewBuildingApplications(params object[] parameters)
		{
			Result result = Result.Success;

			if (parameters.Length > 0)
			{
				IBuildingApplicationCollection buildingApplicationCollection = 
					(IBuildingApplicationCollection) parameters[0];

				IModelHomeBatch modelHomeBatch = (IModelHomeBatch)
					this.CompList.GetByID(ModelHomeBatchID);

				foreach (IBuildingApplication buildingApplication in buildingApplicationCollection)
				{
					modelHomeBatch.BuildingApplications.Add(buildingApplication);
				}
			}

			return result;
		}


		/// <summary>
		/// Runs when the entry editor closes. If the batch holds at least one entry, the
		/// subdivision box is disabled. The grid is then redrawn.
		/// </summary>
		public Result OnBatchApplicationDialogClose(params object[] args)
		{
			Result result = Result.Success;

			IModelHomeBatch modelHomeBatch = (IModelHomeBatch)
				this.CompList.GetByID(ModelHomeBatchID);

			if (modelHomeBatch.BuildingApplications.Count > 0)
			{
				result += this.Page.AddCommand(new CmdSetControlAttribute(
					GetDecoratedName(SubdivisionEditBoxID),
					"enabled",
					false));
			}


			result += this.PopulateApplicationsGrid();

			return result;
		}


		/// <summary>
		/// Opens the application-type picker; the Result of that call is discarded. The selection
		/// arrives in APTypePopupClosed.
		/// </summary>
		public void APTypePopupSearch()
		{
			string accessPath = ApplicationTypeAccessPath;


			this.CallChildApplet(ApplicationTypePopupAppletMoniker,
				new EventDelegate(this.APTypePopupClosed),
				true, accessPath, true);
		}

		/// <summary>
		/// Expects a GridState as the first argument. For each cell of each selected row, the bound
		/// column decides the action: the key column loads the batch's application type by key, and
		/// the name column fills the type edit box. The required-box check runs afterwards in every
		/// case.
		/// </summary>
		public Result APTypePopupClosed(params object[] val)
		{
			Result result = Result.Success;

			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState gridState = val[0] as GridState;

				if (gridState != null && gridState.SelectedRows.Count > 0)
				{
					foreach (GridState.GridRow gr in gridState.SelectedRows)
					{
						foreach (GridState.GridCell gc in gr.Cells)
						{
							if (gc.Column.ID != null)
							{
								if (gc.Column.Bind.CompareTo("ApplicationType.ApplicationTypeKey") == 0)
								{
									// int.Parse throws if the cell text is not an integer. Keys at
									// or below NullPrimaryKey are ignored.
									int appTypeKey = int.Parse(gc.Value.ToString());
									if (appTypeKey > NullPrimaryKey)
									{
										IModelHomeBatch modelHomeBatch = (IModelHomeBatch)
											this.CompList.GetByID(ModelHomeBatchID);

										if (modelHomeBatch != null)
										{
											modelHomeBatch.ApplicationType.ApplicationTypeKey =
												appTypeKey;

											result += modelHomeBatch.ApplicationType.LoadByKey();
										}
									}
								}
								else if (gc.Column.Bind.CompareTo("ApplicationType.ApplicationType") == 0)
								{
									this.SetControlValue(BuildingApplicationTypeEditBoxID,
										gc.Value.ToString());
								}
							}
						}
					}
				}
			}

			result += this.OnRequiredEditBoxTextChanged();

			return result;
		}




		/// <summary>
		/// Opens the generic search window; SubdivisionPopupClosed receives the chosen value.
		/// </summary>
		public Result OnSubdivisionPopup()
		{
			Result result = Result.Success;
			result += this.OpenGenericSearchWindow(new EventDelegate(this.SubdivisionPopupClosed),
				true, true);
			return result;
		}


		/// <summary>
		/// Lets SystemPopupClosed apply the popup result, then rechecks the required boxes so the
		/// grid's edit rights follow the new subdivision value.
		/// </summary>
		public Result SubdivisionPopupClosed(params object[] val)
		{
			Result result = Result.Success;

			result += this.SystemPopupClosed(val);

			result += this.OnRequiredEditBoxTextChanged();

			return result;
		}
		

		public Result OnRequiredEditBoxTextChanged()
		{
			Result result = Result.Success;


			string subdivisionText = (string) this.GetControlValue(SubdivisionEditBoxID);
			string appTypeText = (string) this.GetControlValue(BuildingApplicationTypeEditBoxID);
			GridState gridState = (GridState) this.GetControlValue(ApplicationsGridID);


			// Add, edit and delete are switched together. They are on when validation passes, both
			// text boxes differ from the empty string and the grid state exists. Otherwise all
			// three are off, provided a grid state is present to update.
			bool valid = false;
			if (this.ValidatePageControls() && subdivisionText != "" &&
				appTypeText != "" &&
				gridState != null)
			{
				valid = true;
			}


			if (gridState != null)
			{
				gridState.CanAdd = valid;
				gridState.CanEdit = valid;
				gridState.CanDelete = valid;

				result += gridState.Refresh(true);
			}


			return result;
		}


		public Result GenerateApplications()
		{
			Result result = Result.Success;


			if (this.ValidatePageControls())
			{
				IModelHomeBatch modelHomeBatch = (IModelHomeBatch)
					this.CompList.GetByID(ModelHomeBatchID);


				// A copy of the pending entries serves as the source for the new applications and
				// for restoring the batch if generation fails.
				IBuildingApplicationCollection buildingApplicationCollection = (IBuildingApplicationCollection)
					ServerApplication.NewComponent(BuildingApplicationCollectionClass,
					null,
					CurrentUser);

				// An empty batch sets a validation message on the grid and generates nothing.
				if (modelHomeBatch.BuildingApplications.Count <= 0)
				{
					string message = "No applications generated - no Model Building Application criteria present";

					result += this.SetValidationMessage(this.GetDecoratedName(
						ApplicationsGridID), message);
				}
				else
				{
					foreach (IBuildingApplication buildingApplication
						in modelHomeBatch.BuildingApplications)
					{
						buildingApplicationCollection.Add(buildingApplication);
					}

					// The batch is saved and its pending list is emptied first. An exception opens
					// an error box and turns the result into an error, so the creation loop below
					// is skipped.
					try
					{
						result += modelHomeBatch.Add();
						modelHomeBatch.BuildingApplications.Clear();
					}
					catch (Exception eX)
					{
						this.OpenErrorBox(eX);
						result = new Result(
							this,
							0,
							ResultSeverity.Error,
							eX.Message);
					}

					if (result.IsSuccess)
					{
						foreach (IBuildingApplication baGenerateApplication
							in buildingApplicationCollection)
						{
							// Each pending entry becomes a new application component. After its
							// fields are copied, the model-home location key goes to the address
							// or parcel key according to the location type. Because the type is
							// compared through ToUpper, "Address" and "ADDRESS" both match. Any
							// other type sets neither key.
							IBuildingApplication buildingApplication = (IBuildingApplication)
								ServerApplication.NewComponent(BuildingApplicationClass,
								null,
								CurrentUser);

							result += buildingApplication.CopyFrom(baGenerateApplication);

							if (baGenerateApplication.ModelHomeLocation.Type.ToUpper()
								== "ADDRESS")
							{
								buildingApplication.Address.AddressKey =
									baGenerateApplication.ModelHomeLocation.Key;
							}
							else if (baGenerateApplication.ModelHomeLocation.Type.ToUpper() ==
								"PARCEL")
							{
								buildingApplication.Parcel.ParcelKey = baGenerateApplication.
									ModelHomeLocation.Key;
							}

							result += buildingApplication.FillLinkedProperties();

							buildingApplication.ModelHomeBatch = modelHomeBatch;
							// The batch's application type is loaded on every pass of the loop and
							// assigned to each new application.
							result += modelHomeBatch.ApplicationType.Load();
							buildingApplication.ApplicationType = modelHomeBatch.ApplicationType;

							result += buildingApplication.BuildingModels.CopyFrom(
								baGenerateApplication.BuildingModels);

							result += buildingApplication.AssociatedProjectApplications.CopyFrom(
								baGenerateApplication.AssociatedProjectApplications);


							IApplicant buildingApplicationApplicant = null;

							// Each applicant of the model-home project is copied into a new
							// building applicant linked to this application. A failed copy ends
							// the applicant loop for this application.
							foreach (Welririx.CDR.Project.IApplicant applicant in
								buildingApplication.ModelHomeProject.Applicants)
							{
								buildingApplicationApplicant = (IApplicant) 
									ServerApplication.NewComponent(
									"Welririx.CDR.Building.Applicant",
									CurrentUser);

								if (buildingApplicationApplicant != null)
								{
									result += this.CopyProjectApplicantIntoBuildingApplicant(
										applicant,
										ref buildingApplicationApplicant);
									if (!result.IsSuccess)
									{
										break;
									}
									buildingApplicationApplicant.BuildingApplication = 
										buildingApplication;
									
									result += buildingApplication.Applicants.Add(buildingApplicationApplicant);
								}

							}

							// With the billing license, the project's account is copied to the
							// application, and the application is added only when the account key
							// is above NullPrimaryKey. Otherwise the result is replaced by an
							// error.
							if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
							{
								buildingApplication.Application.Account = 
									buildingApplication.ModelHomeProject.Application.Account;
								
								if (buildingApplication.Application.Account > NullPrimaryKey)
								{
									result += buildingApplication.AddApplication();
								}
								else
								{
									result = new Result(
										this, 
										0, 
										ResultSeverity.Error, 
										"No Account Available, Applications cannot be created");
								}
							}
							else
							{
								result += buildingApplication.AddApplication();
							}


							// Successfully added applications go back into the batch so that the
							// summary page can list them.
							if (result.IsSuccess)
							{
								modelHomeBatch.BuildingApplications.Add(buildingApplication);
							}
						}

						// On success the summary page is shown. On failure the batch list is
						// rebuilt from the copy, so the pending entries reappear in the grid.
						if (result.IsSuccess)
						{
							result += this.SetViewPage(this.PagePath + "/" + GenerateModelHomeBatchSummaryPage);
						}
						else
						{
							modelHomeBatch.BuildingApplications.Clear();
							foreach (IBuildingApplication application in 
								buildingApplicationCollection)
							{
								modelHomeBatch.BuildingApplications.Add(application);
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Refreshes the applications grid. It takes the grid state from the posted control value
		/// when present, and otherwise from the grid control found on the page. With the billing
		/// license, columns displayed as "Account" are unhidden first. Returns success on every
		/// path.
		/// </summary>
		private Result PopulateApplicationsGrid()
		{
			Result result = Result.Success;

			if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
			{
				GridState applicationsGridState = (GridState) this.GetControlValueContaining(ApplicationsGridID);
				if (applicationsGridState != null)
				{
					// Show Account?
					foreach (GridColumn column in applicationsGridState.Columns)
					{
						if (column.DisplayName.Equals("Account"))
						{
							column.HideAlways = false;
						}
					}
					// Refresh
					applicationsGridState.Refresh(true);
				}
				else
				{
					Grid applicationsGrid = (Grid) this.FindControl(ApplicationsGridID);
					if (applicationsGrid != null)
					{
						// Show Account?
						foreach (GridColumn column in applicationsGrid.State.Columns)
						{
							if (column.DisplayName.Equals("Account"))
							{
								column.HideAlways = false;
							}
						}
						// Refresh
						applicationsGrid.State.Refresh(true);
					}
				}
			}
			else
			{
				GridState applicationsGridState = (GridState) this.GetControlValueContaining(ApplicationsGridID);
				if (applicationsGridState != null)
				{
					// Refresh
					applicationsGridState.Refresh(true);
				}
				else
				{
					Grid applicationsGrid = (Grid) this.FindControl(ApplicationsGridID);
					// Refresh
					if (applicationsGrid != null)
					{
						applicationsGrid.State.Refresh(true);
					}
				}
			}
			return result;
		}


		/// <summary>
		/// Builds the grid table schema. The address query is run for a newly created application
		/// to copy its column names, types and captions. Five fixed columns for the key, projects
		/// and models are then appended.
		/// </summary>
		private void SetupApplicationsGridColumns(DataTable TempTable)
		{
			IBuildingApplication buildingApplication = (IBuildingApplication) 
				ServerApplication.NewComponent(BuildingApplicationClass, null, CurrentUser );

			DataSetPager dsPager = this.GetAddressDataSet(buildingApplication);

			foreach (DataColumn dc in dsPager.Tables[0].Columns)
			{
				DataColumn appTable = new DataColumn(dc.ColumnName, dc.DataType);
				appTable.Caption = dc.Caption;
				TempTable.Columns.Add(appTable);
			}

			DataColumn appKeyColumn = new DataColumn(
				BuildingApplicationKeyColumnName,
				typeof(int));
			appKeyColumn.Caption = BuildingApplicationKeyColumnCaption;
			TempTable.Columns.Add(appKeyColumn);

			appKeyColumn = new DataColumn(
				ModelProjectColumnName,
				typeof(int));
			appKeyColumn.Caption = ModelProjectColumnCaption;
			TempTable.Columns.Add(appKeyColumn);

			appKeyColumn = new DataColumn(
				AssociatedProjectColumnName,
				typeof(int));
			appKeyColumn.Caption = AssociatedProjectColumnCaption;
			TempTable.Columns.Add(appKeyColumn);

			appKeyColumn = new DataColumn(
				BaseModelColumnName,
				typeof(string));
			appKeyColumn.Caption = BaseModelColumnCaption;
			TempTable.Columns.Add(appKeyColumn);

			appKeyColumn = new DataColumn(
				ModelOptionsColumnName,
				typeof(string));
			appKeyColumn.Caption = ModelOptionsColumnCaption;
			TempTable.Columns.Add(appKeyColumn);
		}

		/// <summary>
		/// Adds one row for an application. Address columns are copied from the first row of the
		/// address query and left unset when that query returns no rows.
		/// </summary>
		private void FillData(IBuildingApplication buildingApplication, DataTable applicationsTable)
		{

			DataSetPager dsPager = this.GetAddressDataSet(buildingApplication);

			DataRow appDataRow = applicationsTable.NewRow();

			appDataRow[BuildingApplicationKeyColumnName] = buildingApplication.BuildingApplicationKey;

			foreach (DataColumn dc in dsPager.Tables[0].Columns)
			{
				if (dsPager.Tables[0].Rows.Count > 0)
				{
					appDataRow[dc.ColumnName] = dsPager.Tables[0].Rows[0][dc.ColumnName];
				}
			}

			appDataRow[ModelProjectColumnName] = buildingApplication.ModelHomeProject.
				ProjectApplicationKey;

			// Stores the first associated project application's key, or NullPrimaryKey when there
			// is none.
			if (buildingApplication.AssociatedProjectApplications.Count > 0)
			{
				appDataRow[AssociatedProjectColumnName] = (
					buildingApplication.AssociatedProjectApplications[0]
					as Welririx.CDR.Project.IProjectBuildingApplication).ProjectApplication.ProjectApplicationKey;
			}
			else
			{
				appDataRow[AssociatedProjectColumnName] = NullPrimaryKey;
			}

			// If several base models exist, the last one's title is the one stored.
			foreach (IModel model in buildingApplication.BuildingModels)
			{
				if (model.ProjectModel.ModelType == Welririx.CDR.Project.ModelType.Base)
				{
					appDataRow[BaseModelColumnName] = model.ProjectModel.ModelTitle;
				}
			}


			// The option titles of each base model are joined with commas and the trailing comma
			// is trimmed. For example, options A and B give "A,B", and no options give an empty
			// string.
			foreach (IModel model in buildingApplication.BuildingModels)
			{
				if (model.ProjectModel.ModelType == Welririx.CDR.Project.ModelType.Base)
				{
					string modelString = "";
					foreach (Welririx.CDR.Project.IProjectModel modelOption in model.ProjectModel.Options)
					{
						modelString += modelOption.ModelTitle + ",";
					}

					if (modelString.EndsWith(","))
					{
						modelString = modelString.Substring(0, modelString.Length - 1);
					}

					appDataRow[ModelOptionsColumnName] = modelString;
				}
			}

			applicationsTable.Rows.Add(appDataRow);
		}


		/// <summary>
		/// Builds and runs a query filtered on the application's address key. The Address component
		/// adds its select columns, filters and tables under the "Property" family and the
		/// "Address" prefix. The pager filled by ExecuteSql is returned.
		/// </summary>
		private DataSetPager GetAddressDataSet(IBuildingApplication buildingApplication)
		{
			DataSetPager locationDataSet = null;
			SqlBuilder sqlBuilder = new SqlBuilder(this.CurrentUser.GetProvider());
			sqlBuilder.InitializeQuery();
			sqlBuilder.WhereOperatives.Add(new IDOperativeByCommonID("Property",
				AddressKeyCommonID,
				ComparisonOperator.Equals,
				buildingApplication.Address.AddressKey));

			buildingApplication.Address.GetSearchParams(
				"Property",
				"Address",
				sqlBuilder.SelectOperatives,
				sqlBuilder.WhereOperatives,
				null,
				false,
				false);

			buildingApplication.Address.AddTablesToSchema(sqlBuilder,
				"Property",
				"Address");

			sqlBuilder.ExecuteSql(ref locationDataSet);


			return locationDataSet;
		}


		/// <summary>
		/// Threshold used by the key checks in this class: a key counts as set when it is greater
		/// than this value.
		/// </summary>
		private int NullPrimaryKey = 1;

		/// <summary>
		/// Maps the five listed project applicant types to the matching building types; any other
		/// type leaves the building applicant's type unchanged. The capacity code is copied and
		/// reloaded, and a failed or empty load clears the capacity instead of failing the copy.
		/// The contact key, dates, primary flag and comments are copied. Returns success on every
		/// path, including when either argument is null.
		/// </summary>
		private Result CopyProjectApplicantIntoBuildingApplicant(
			Welririx.CDR.Project.IApplicant objProjApplicant,
			ref IApplicant objBldgApplicant)
		{
			Result result = Result.Success;

			if (objProjApplicant != null && objBldgApplicant != null)
			{
				if (objProjApplicant.ApplicantType == Welririx.CDR.Project.ProjectApplicantType.Applicant)
				{
					objBldgApplicant.ApplicantType = BuildingApplicantType.Applicant;
				}
				else if (objProjApplicant.ApplicantType == Welririx.CDR.Project.ProjectApplicantType.Applicator)
				{
					objBldgApplicant.ApplicantType = BuildingApplicantType.Applicator;
				}
				else if (objProjApplicant.ApplicantType == Welririx.CDR.Project.ProjectApplicantType.Architect)
				{
					objBldgApplicant.ApplicantType = BuildingApplicantType.Architect;
				}
				else if (objProjApplicant.ApplicantType == Welririx.CDR.Project.ProjectApplicantType.Developer)
				{
					objBldgApplicant.ApplicantType = BuildingApplicantType.Developer;
				}
				else if (objProjApplicant.ApplicantType == Welririx.CDR.Project.ProjectApplicantType.Engineer)
				{
					objBldgApplicant.ApplicantType = BuildingApplicantType.Engineer;
				}

				objBldgApplicant.Capacity.Code = objProjApplicant.Capacity.Code;

				Result capacityLoadResult = objBldgApplicant.Capacity.Load();

				if (!capacityLoadResult.IsSuccess || capacityLoadResult.IsNoDataFound)
				{
					objBldgApplicant.Capacity.Clear();
				}

				objBldgApplicant.Contact.ContactKey = objProjApplicant.Contact.ContactKey;
				objBldgApplicant.EffectiveDate = objProjApplicant.EffectiveDate;
				objBldgApplicant.ExpireDate = objProjApplicant.ExpireDate;
				objBldgApplicant.IsPrimaryApplicant = objProjApplicant.IsPrimaryApplicant;
				objBldgApplicant.Comments = objProjApplicant.Comments;
			}

			return result;
		}
	}
}
