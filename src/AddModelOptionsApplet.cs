/*
 * Runs a modal popup that lets the user add option models to a building application. InitView
 * stores the building under BUILDINGAPPLICATION. It then gathers the options of the base project
 * model that the building does not yet hold, stores them under OPTIONS, saves in the "Add" state
 * value whether any were found, and opens AddModelOptions.aspx. When that page loads, InitialLoad
 * reads both values back and fills the gModelOptions grid. OnSave turns each selected grid row
 * into a new model on the building and then closes the popup.
 */
using System;
using Welririx;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;
using Welririx.Property;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Resources;
using Welririx.CDR;
using Welririx.CDR.Building;
using Welririx.CDR.Project;

namespace Welririx.CDR.Building
{
	public class AddModelOptionsApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region Constants
		private const string WINDOW_TITLE			= "Add Model Options";
		private const string BUILDINGAPPLICATION	= "BuildingApplication";
		private const string OPTIONS				= "ModelOptions";
		private const string ModelCollection		= "Welririx.CDR.Project.ProjectModelCollection";
		private const string MODEL					= "Welririx.CDR.Building.Model";
		#endregion
		public AddModelOptionsApplet()
		{
		}

		protected override string PageUrl
		{
			get{return this.PagePath + "/AddModelOptions.aspx";}
		}

		/// <summary>
		/// The state key is unique to this applet's context instance, so instance id 7 gives
		/// "7_SOURCE". CleanUpStateSettings clears it together with "Add".
		/// </summary>
		protected string SessionPopupSource
		{
			get{return ((Welririx.Core.Context)this.VContext).InstanceId.ToString() + "_SOURCE";}
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			this.ClearStateValue (SessionPopupSource);
			this.ClearStateValue("Add");
		}

		/// <summary>
		/// An exception from the base defaults is shown in an error box instead of being thrown. In
		/// that case RetVal was never reassigned, so Success is returned.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Welririx.Core.Result RetVal = Welririx.Core.Result.Success;
			try
			{
				RetVal = base.SetDefaultValues ();
			}
			catch(Exception e)
			{
				this.OpenErrorBox(e);
			}
			return RetVal;
		}

		/// <summary>
		/// Takes the options of the first building model whose project model is Base. If there is
		/// no such model, options stays null. The result is Success in every case.
		/// </summary>
		private Result GetProjModelOptions(IBuildingApplication oBldg, out IProjectModelCollection options)
		{
			Welririx.Core.Result RetVal = Welririx.Core.Result.Success;
			IProjectModel projModel = null;
			options = null;

			foreach(IModel model in oBldg.BuildingModels)
			{
				if(model.ProjectModel.ModelType == ModelType.Base)
				{
					projModel = model.ProjectModel;
					break;
				}
			}
			if(projModel != null)
			{
				options = projModel.Options;
			}

			return RetVal;
		}

		private Result AddModelOptions(IBuildingApplication oBldg)
		{
			Welririx.Core.Result RetVal = Welririx.Core.Result.Success;
			IProjectModelCollection options;
			GetProjModelOptions(oBldg,out options);
			// The candidates go into a new collection rather than into the base model's Options.
			IProjectModelCollection modelCol = (IProjectModelCollection)NewComponent (ModelCollection);
			// If either value is null, nothing is stored under OPTIONS and InitialLoad skips
			// filling the grid.
			if(modelCol != null && options != null)
			{
				foreach(IProjectModel model in options)
				{
					bool isIn = false;
					// An option becomes a candidate only if no building model already has the same
					// project model key. For example, options 10, 11 and 12 on a building that
					// holds 11 give candidates 10 and 12. RetVal ends up as the result of the last
					// Add.
					foreach(IModel bModel in oBldg.BuildingModels)
					{
						if(model.ProjectModelKey == bModel.ProjectModel.ProjectModelKey)
						{
							isIn = true;
							break;
						}
					}

					if(isIn == false)
					{
						RetVal = modelCol.Add(model);
					}
				}

				// With no candidates, the first option is still added so that OuputModelOptions
				// can build the characteristic columns from it. Because "Add" is false, no rows
				// are written, and the grid shows headers only.
				if(modelCol.Count == 0)
				{
					SaveStateValue("Add",false);
					if(options.Count > 0)
					{
						modelCol.Add(options[0]);
					}
				}
				else
				{
					SaveStateValue("Add",true);
				}
				this.CompList.Add(modelCol,OPTIONS);
			}
			return RetVal;
		}

		/// <summary>
		/// Builds a hidden key column, a title column, one column per characteristic of the first
		/// model and a comments column. It writes to the live grid when the control exists on this
		/// request, and otherwise to the grid's saved GridState.
		/// </summary>
		private Result OuputModelOptions(IProjectModelCollection options, bool bAdd)
		{
			Welririx.Core.Result RetVal = Welririx.Core.Result.Success;
			GridState gridState = null;
			Grid gGrid = (Grid)this.FindControl(this.GetDecoratedName("gModelOptions"));
			if(gGrid == null)
			{
				gridState = (GridState)GetControlValueContaining("gModelOptions");
			}
			else
			{
				gridState = gGrid.State;
			}

			gridState.ClearData();
			gridState.ClearColumns();

			if(options.Count > 0)
			{
				System.Data.DataTable dtModel = null;
				dtModel = new System.Data.DataTable();
				gridState.ClearColumns();
				gridState.ClearData();
				GridColumn column = new GridColumn("ModelKey","ModelKey");
				column.HideAlways = true;
				column.InternalColumnID = "keyColumn";
				gridState.AddColumn(column);
				gridState.SetKeyColumn(column);

				column = new GridColumn("ModelOption","ModelOption");
				gridState.AddColumn(column);
				// Row cells are placed by position, so each option is expected to have the same
				// characteristics, in the same order, as options[0].
				foreach(IProjectModelCharacteristic modelChar in options[0].ProjectModelCharacteristics)
				{
					GridColumn charCol = new GridColumn(modelChar.ModelCharacteristicType.CharacteristicTitle,modelChar.ModelCharacteristicType.CharacteristicTitle);
					gridState.AddColumn(charCol);
				}
				column = new GridColumn("Comments","Comments");
				gridState.AddColumn(column);

				dtModel.Columns.Add("ModelKey");
				dtModel.Columns.Add("ModelOption");
				foreach(IProjectModelCharacteristic modelChar in options[0].ProjectModelCharacteristics)
				{
					dtModel.Columns.Add(modelChar.ModelCharacteristicType.CharacteristicTitle);
				}
				dtModel.Columns.Add("Comments");

				foreach(IProjectModel model in options)
				{
					if(bAdd == true)
					{
						// Only models of type Option become rows, and only when the "Add" state
						// value is true.
						if(model.ModelType == (Welririx.CDR.Project.ModelType.Option))
						{
							// Cells are filled in the order key, title, each characteristic value,
							// comments. A model with 2 characteristics therefore fills 2 + 3 = 5
							// cells.
							object[] oEntities = new object[model.ProjectModelCharacteristics.Count + 3];
							int i = 0;
							oEntities[i] = model.ProjectModelKey.ToString();
							i++;
							oEntities[i] = model.ModelTitle;
							i++;
							foreach(IProjectModelCharacteristic modelChar in model.ProjectModelCharacteristics)
							{
								oEntities[i] = modelChar.Value.ToString();
								i++;
							}
							oEntities[i] = model.Comments;
							dtModel.Rows.Add(oEntities);
						}
					}
				}
				if(dtModel.Rows.Count > 0)
				{
					gridState.AddData(dtModel);
				}
			}

			gridState.Refresh(true);
			return RetVal;
		}

		protected override Result InitialLoad()
		{
			Welririx.Core.Result RetVal = Welririx.Core.Result.Success;
			RetVal = base.InitialLoad ();
			IProjectModelCollection options = (IProjectModelCollection)this.CompList.GetByID(OPTIONS);
			if(options != null)
			{
				// AddModelOptions saves "Add" at the same time as OPTIONS, so the value is present
				// whenever options is not null.
				bool bAdd = (bool)this.GetStateValue("Add");
				RetVal = OuputModelOptions(options,bAdd);
			}
			return RetVal;
		}

		public override Result InitView(object oBldg)
		{
			Welririx.Core.Result RetVal = Welririx.Core.Result.Success;
			try
			{
				if(RetVal.IsSuccess == true)
				{
					// The building is stored before the window opens because OnSave reads it back
					// by BUILDINGAPPLICATION.
					this.CompList.Add(oBldg as IBuildingApplication,BUILDINGAPPLICATION);
					RetVal = this.AddModelOptions(oBldg as IBuildingApplication);
					if(RetVal.IsSuccess == true)
					{
						// The window opens only when collecting the options succeeded.
						RetVal = this.OpenModalWindow (this.PageUrl, 750, 511, WINDOW_TITLE);
					}
				}
			}
			catch(Exception e)
			{
				this.OpenErrorBox(e);
			}
			return RetVal;
		}

		public Result OnSave()
		{
			Welririx.Core.Result RetVal = Welririx.Core.Result.Success;
			IBuildingApplication oBldg = (IBuildingApplication)this.CompList.GetByID(BUILDINGAPPLICATION);
			if(oBldg != null)
			{

				GridState gridState = (GridState)GetControlValueContaining("gModelOptions");
				if(gridState != null)
				{
					foreach(GridState.GridRow gridRow in gridState.SelectedRows)
					{
						// The key comes from the hidden "keyColumn" cell, which OuputModelOptions
						// fills with ProjectModelKey. Rows with an empty key are skipped.
						string strKey = (gridRow.Cells.GetByInternalColumnID("keyColumn").Value).ToString();
						if(strKey.Length > 0)
						{
							int iKey = Int32.Parse(strKey);

							// The loop stops at the first null component or failed AddModel.
							// Models already added stay on the building, and the failing result is
							// returned.
							IModel model = (IModel)NewComponent (MODEL);
							if(model == null)
							{
								break;
							}
							
							model.ProjectModel.ProjectModelKey = iKey;
							model.BuildingApplication.BuildingApplicationKey = oBldg.BuildingApplicationKey;
							RetVal = model.AddModel();
							if(RetVal.IsSuccess == false)
							{
								break;
							}
							// Only models that AddModel accepted are appended to the building's
							// model list.
							oBldg.BuildingModels.Add(model);
						}
					}
				}
			}
			// The popup is closed whether or not the saves succeeded.
			this.CloseModalView(true,1);
			return RetVal;
		}

	}
}
