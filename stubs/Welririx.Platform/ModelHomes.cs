// Stand-in of the application server's Project components (Welririx.CDR.Project: model-home projects with their base
// models, options and applicants) and of the Building components of model-home batches, over the in-memory store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.CDR.Project;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;
using Welririx.Resources;

namespace Welririx.Core.Business
{
	// A component known by a code (a status, a subdivision).
	public interface IComponentCode : IComponent
	{
		string Code { get; set; }
	}
}

namespace Welririx.CDR
{
	// A subdivision of the land that model homes are built in.
	public class SubDivisionCode : BusinessComponent, IComponentCode
	{
		public int SubDivisionCodeKey { get; set; }
		public string Code { get; set; }
		protected override string[] IdProperties { get { return new[] { "Code" }; } }
	}
}

namespace Welririx.CDR.Project
{
	// A base model of a project (some callers name it Model) or an option of one.
	public enum ModelType { Base = 1, Option, Model = Base, BASE = Base }

	public enum ProjectApplicantType { Applicant = 1, Applicator, Architect, Developer, Engineer }

	public interface IApplicationType : IComponent
	{
	}

	// A type of project application.
	public class ApplicationType : BusinessComponent, IApplicationType
	{
		public int ApplicationTypeKey { get; set; }
		public string Code { get; set; }
		internal override string Entity { get { return "ProjectApplicationType"; } }
	}

	public interface IApplicant : IComponent
	{
		ProjectApplicantType ApplicantType { get; }
		Welririx.CDR.Building.Capacity Capacity { get; }
		IContact Contact { get; }
		DateTime? EffectiveDate { get; }
		DateTime? ExpireDate { get; }
		bool IsPrimaryApplicant { get; }
		string Comments { get; }
	}

	// A contact on a project application.
	public class Applicant : BusinessComponent, IApplicant
	{
		public int ApplicantKey { get; set; }
		public int ProjectApplication { get; set; }
		public ProjectApplicantType ApplicantType { get; set; }
		public Welririx.CDR.Building.Capacity Capacity { get; set; }
		public IContact Contact { get; set; }
		public DateTime? EffectiveDate { get; set; }
		public DateTime? ExpireDate { get; set; }
		public bool IsPrimaryApplicant { get; set; }
		public string Comments { get; set; }
		internal override string Entity { get { return "ProjectApplicant"; } }
	}

	public class ApplicantCollection : ComponentCollection<IApplicant>
	{
		public int ProjectApplication { get; set; }
	}

	public interface IProjectApplication : IComponent
	{
		int ProjectApplicationKey { get; set; }
		string ApplicationNumber { get; set; }
		SubDivisionCode SubDivision { get; }
		IApplication Application { get; }
		IEnumerable Applicants { get; }
		IAddress Address { get; }
		IParcel Parcel { get; }
		IPropertyInformation Property { get; }
		DateTime ExpireDateTime { get; }
		ProjectModelCollection Models { get; }
		Result CheckInDatabase();
	}

	// A project application (a model-home project of a subdivision), found by its number.
	public class ProjectApplication : BusinessComponent, IProjectApplication
	{
		public int ProjectApplicationKey { get; set; }
		public string ApplicationNumber { get; set; }
		public SubDivisionCode SubDivision { get; set; }
		public IApplication Application { get; set; }
		public IEnumerable Applicants { get { return Children<ApplicantCollection>("ProjectApplication", ProjectApplicationKey); } }
		public IAddress Address { get; set; }
		public IParcel Parcel { get; set; }
		public IPropertyInformation Property { get; set; }
		public DateTime ExpireDateTime { get; set; }
		protected override string[] IdProperties { get { return new[] { "ApplicationNumber" }; } }

		public ProjectModelCollection Models { get { return Children<ProjectModelCollection>("ProjectApplication", ProjectApplicationKey); } }

		// Loads the project of that number; one that is not there gives the invalid-application code.
		public Result CheckInDatabase()
		{
			Result result = LoadByID();
			return result.IsNoDataFound ? new Result(this, ResultCode.CDR_INVALID_PLANNINGAPPL, ResultSeverity.Validation, "No project " + ApplicationNumber) : result;
		}
	}

	public interface IProjectModel : IComponent
	{
		int ProjectModelKey { get; set; }
		IProjectApplication ProjectApplication { get; }
		ModelType ModelType { get; }
		string ModelTitle { get; }
		string Comments { get; }
		IProjectModelCollection Options { get; }
		IProjectModelCharacteristicCollection ProjectModelCharacteristics { get; }
	}

	// A model of a project: a base model, or an option of one (BaseModel holds the base's key).
	public class ProjectModel : BusinessComponent, IProjectModel
	{
		public int ProjectModelKey { get; set; }
		public IProjectApplication ProjectApplication { get; set; }
		public ModelType ModelType { get; set; }
		public string ModelNumber { get; set; }
		public string ModelTitle { get; set; }
		public string Comments { get; set; }
		public int BaseModel { get; set; }

		public IProjectModelCollection Options { get { return Children<ProjectModelCollection>("BaseModel", ProjectModelKey); } }

		public IProjectModelCharacteristicCollection ProjectModelCharacteristics { get { return Children<ProjectModelCharacteristicCollection>("Model", ProjectModelKey); } }
	}

	public interface IProjectModelCollection : IComponentCollection, IComponent
	{
		int ProjectApplication { set; }
		int BaseModel { set; }
		new IProjectModel this[int index] { get; }
		new Result Clear();
		Result Add(IProjectModel model);
		Result LoadByModelType(bool baseModels);
	}

	public class ProjectModelCollection : ComponentCollection<IProjectModel>, IProjectModelCollection
	{
		public int ProjectApplication { get; set; }
		public int BaseModel { get; set; }

		// The project's base models (or its options); a collection of no project has none.
		public Result LoadByModelType(bool baseModels)
		{
			if (ProjectApplication <= 1) return Clear() + Result.NoDataFound;
			Result result = Load();
			foreach (IProjectModel model in this.Cast<IProjectModel>().Where(m => (m.ModelType == ModelType.Base) != baseModels).ToList()) Remove(model);
			return Count == 0 ? Result.NoDataFound : result;
		}

		public new IProjectModel this[int index] { get { return (IProjectModel)base[index]; } }
	}

	public interface IProjectModelCharacteristic : IComponent
	{
		ModelCharacteristicType ModelCharacteristicType { get; }
		string Value { get; }
	}

	// What a characteristic of models is (bedrooms, square feet).
	public class ModelCharacteristicType : BusinessComponent
	{
		public int ModelCharacteristicTypeKey { get; set; }
		public string CharacteristicTitle { get; set; }
	}

	public class ProjectModelCharacteristic : BusinessComponent, IProjectModelCharacteristic
	{
		public int ProjectModelCharacteristicKey { get; set; }
		public int Model { get; set; }
		public ModelCharacteristicType ModelCharacteristicType { get; set; }
		public string Value { get; set; }
	}

	public interface IProjectModelCharacteristicCollection : IEnumerable
	{
		int Model { set; }
		int Count { get; }
		Result Load();
	}

	public class ProjectModelCharacteristicCollection : ComponentCollection<IProjectModelCharacteristic>, IProjectModelCharacteristicCollection
	{
		public int Model { get; set; }
	}

	public interface IProjectBuildingApplication : IComponent
	{
		int ProjectBuildingApplicationKey { get; set; }
		IProjectApplication ProjectApplication { get; set; }
		Result DeleteProjectBuilding();
		int GetInheritedPlanningConditionCount();
	}

	// The link of a building application to a project application.
	public class ProjectBuildingApplication : BusinessComponent, IProjectBuildingApplication
	{
		public int ProjectBuildingApplicationKey { get; set; }
		public Welririx.CDR.Building.IBuildingApplication BuildingApplication { get; set; }
		public IProjectApplication ProjectApplication { get; set; }

		public Result DeleteProjectBuilding()
		{
			LoadByKey();
			return Delete();
		}

		// The planning conditions of the building application that came with the project.
		public int GetInheritedPlanningConditionCount()
		{
			LoadByKey();
			Welririx.CDR.Building.PlanningConditionCollection conditions = new Welririx.CDR.Building.PlanningConditionCollection { BuildingApplication = BuildingApplication.BuildingApplicationKey };
			conditions.Load();
			return conditions.Cast<Welririx.CDR.Building.PlanningCondition>().Count(c => c.ProjectApplication == ProjectApplication.ProjectApplicationKey);
		}
	}

	public class ProjectBuildingApplicationCollection : ComponentCollection<IProjectBuildingApplication>
	{
		public int BuildingApplication { get; set; }
	}
}

namespace Welririx.CDR.Building
{
	public interface IModel : IComponent
	{
		int BuildingModelKey { get; set; }
		IBuildingApplication BuildingApplication { get; set; }
		IProjectModel ProjectModel { get; set; }
		Result CopyFrom(IModel other, bool keepKey);
		Result AddModel();
		Result RemoveModel();
	}

	// A project model (a base model or an option) built on a building application.
	public class Model : BusinessComponent, IModel
	{
		public int BuildingModelKey { get; set; }
		public IBuildingApplication BuildingApplication { get; set; }

		// The project model, read from the store once its key is given.
		private IProjectModel m_projectModel;
		public IProjectModel ProjectModel
		{
			get
			{
				if (m_projectModel.ProjectModelKey > 1 && !m_projectModel.IsLoaded) m_projectModel.LoadByKey();
				return m_projectModel;
			}
			set { m_projectModel = value; }
		}

		public Result CopyFrom(IModel other, bool keepKey)
		{
			int key = BuildingModelKey;
			Fill(((BusinessComponent)other).Record());
			if (!keepKey) BuildingModelKey = key;
			return Result.Success;
		}

		// Saves the model as a new one of its application.
		public Result AddModel()
		{
			BuildingModelKey = 0;
			return Save();
		}

		public Result RemoveModel()
		{
			LoadByKey();
			return Delete();
		}
	}

	public interface IModelCollection : IComponentCollection
	{
	}

	// The models of a building application.
	public class ModelCollection : ComponentCollection<IModel>, IModelCollection
	{
		public int BuildingApplication { get; set; }

		// Deletes the application's stored models.
		public Result RemoveModels()
		{
			Result result = Result.Success;
			ModelCollection stored = new ModelCollection { BuildingApplication = BuildingApplication };
			if (BuildingApplication > 1 && stored.Load().IsSuccess)
				foreach (Model model in stored) result += model.Delete();
			return result;
		}

		// Saves the models of the list as new ones of the application.
		public Result AddModels()
		{
			Result result = Result.Success;
			foreach (Model model in this)
			{
				model.BuildingApplication.BuildingApplicationKey = BuildingApplication;
				result += model.AddModel();
			}
			return result;
		}
	}

	// The kinds of site a model home is built on (as ApplicationSiteOption numbers them).
	public static class EnumeratedLocType
	{
		public const int Address = 1;
		public const int Parcel = 2;
		public const int Property = 3;
	}

	public interface ILocation : IComponent
	{
		int GridKey { get; set; }
		int Key { get; set; }
		string Type { get; set; }
		string Description { get; set; }
		int EnumeratedType { get; set; }
		ILocation Clone();
	}

	// A site that a model home of a batch is built on: an address, a parcel or a property (Key), as the batch lists it.
	public class Location : BusinessComponent, ILocation
	{
		public int GridKey { get; set; }
		public int Key { get; set; }
		public string Type { get; set; }
		public string Description { get; set; }
		public int EnumeratedType { get; set; }

		public ILocation Clone()
		{
			Location clone = new Location();
			clone.Fill(Record());
			return clone;
		}
	}

	// The sites of a batch, each numbered in the list.
	public class LocationCollection : ComponentCollection<ILocation>
	{
		public new Result Add(ILocation location)
		{
			location.GridKey = this.Cast<ILocation>().Select(l => l.GridKey + 1).DefaultIfEmpty(1).Max();
			return base.Add(location);
		}

		public Result Remove(int index)
		{
			return index < Count ? base.Remove((ILocation)this[index]) : Result.NoDataFound;
		}

		public int LocationCount { get { return Count; } }

		public new ILocation this[int index] { get { return (ILocation)base[index]; } }
	}

	public interface IModelHomeBatchBase : IComponent
	{
		SubDivisionCode SubDivisionCode { get; }
	}

	public interface IModelHomeBatch : IModelHomeBatchBase
	{
		int ModelHomeBatchKey { get; set; }
		IApplicationType ApplicationType { get; }
		LocationCollection Locations { get; }
		BuildingApplicationCollection BuildingApplications { get; }
		Result Add();
		ILocation CreateLocation();
		Result LoadPrimaryLocations(string lot, string block);
	}

	// A batch of model-home applications of one type in a subdivision: the rows (applications) and sites it is building.
	public class ModelHomeBatch : BusinessComponent, IModelHomeBatch
	{
		public int ModelHomeBatchKey { get; set; }
		public SubDivisionCode SubDivisionCode { get; set; }
		public IApplicationType ApplicationType { get; set; }

		private readonly LocationCollection m_locations = new LocationCollection();
		public LocationCollection Locations { get { return m_locations; } }

		private readonly BuildingApplicationCollection m_applications = new BuildingApplicationCollection();
		public BuildingApplicationCollection BuildingApplications { get { return m_applications; } }

		// Saves the batch as a new one, its subdivision found by its code.
		public Result Add()
		{
			SubDivisionCode.LoadByID();
			ModelHomeBatchKey = 0;
			return Save();
		}

		public ILocation CreateLocation() { return new Location(); }

		// The sites of the subdivision's parcels of that lot and block (either may be empty): the addresses on each
		// parcel, or the parcel where it has none.
		public Result LoadPrimaryLocations(string lot, string block)
		{
			m_locations.Clear();
			SubDivisionCode.LoadByID();
			foreach (var parcel in Store.Records("Parcel").Where(p => Field(p.Value, "SubDivision") == Converter.CastToString(SubDivisionCode.SubDivisionCodeKey)
				&& (lot.Length == 0 || Field(p.Value, "Lot") == lot) && (block.Length == 0 || Field(p.Value, "Block") == block)))
			{
				var addresses = Store.Records("Address").Where(a => Field(a.Value, "Parcel") == Converter.CastToString(parcel.Key)).ToList();
				foreach (var address in addresses)
					m_locations.Add(new Location { Key = address.Key, Type = "Address", Description = Field(address.Value, "FullAddress"), EnumeratedType = EnumeratedLocType.Address });
				if (addresses.Count == 0)
					m_locations.Add(new Location { Key = parcel.Key, Type = "Parcel", Description = Field(parcel.Value, "ParcelID"), EnumeratedType = EnumeratedLocType.Parcel });
			}
			return m_locations.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		private static string Field(Dictionary<string, object> record, string name)
		{
			object value;
			return record.TryGetValue(name, out value) ? Converter.CastToString(value) : "";
		}
	}
}
