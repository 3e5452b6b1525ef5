// Stand-in of the CDR module's base of the screens that start an application (Welririx.CDR): what the Building start
// screen calls of it, worked out from its callers.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using System.Linq;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR
{
	// A start screen that the platform opens on sites chosen elsewhere (a list of sites, an asset).
	public interface ILocationBasedStartProcess
	{
	}

	// The pages an agency adds to a screen, each with the component it shows.
	public class AgencyPageExtension
	{
		// The agency's page class, and the component it shows.
		public string ClassName { get; set; }
		public IComponent ParentComponent { get; set; }
		public IComponent ChildComponent { get; set; }
	}

	public class AgencyPageExtensionColl : ArrayList
	{
	}

	// The swap of a container's agency pages, as the browser gets it.
	public class CmdSwapAgencyView : PageCommand
	{
		internal CmdSwapAgencyView(string containerId) { ContainerId = containerId; }
		internal string ContainerId { get; private set; }
	}

	public static class ServerControlUtils
	{
		// Puts the agency's pages into the container; the stand-in's agency has no page classes, so none shows.
		public static Result SwapPageExtension(AgencyPageExtensionColl extensions, Context context, string containerId, out CmdSwapAgencyView command)
		{
			command = new CmdSwapAgencyView(containerId);
			return extensions.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		public static Result AddPageExtensionCollection(AgencyPageExtensionColl extensions, string page, System.Web.UI.Control container)
		{
			return extensions.Count == 0 ? Result.NoDataFound : Result.Success;
		}
	}

	public abstract class CDRStartApplicationAppletBase : ChildVisualApplet
	{
		public static class ResultCodesApplet
		{
			public const long NULLComponent = 2290984;
		}

		// The ids the start screen works with: its application, its applicant grid and its primary applicant.
		protected string MainComponent { get; set; }
		protected string ApplicantsGrid { get; set; }
		protected string PrimaryApplicantId { get; set; }

		// The billing account holder's checkbox and grid column: billing is not part of the stand-in (its licence is
		// refused), so there is no account holder to show or to reset.
		protected Result SetRespAccountHolderCheckBoxProperties(ICommonApplicationType type, ICommonApplicant applicant, string checkBoxId, bool typeChanged)
		{
			return SetControlAttribute(GetDecoratedName(checkBoxId), "Visible", false);
		}

		protected Result ShowHideRespAccountHolderGridColumn(string gridId, ICommonApplicationType type, string primaryColumnId, string holderColumnId)
		{
			Grid grid = FindControl(GetDecoratedName(gridId)) as Grid;
			GridColumn column = grid == null ? null : grid.Columns.Cast<GridColumn>().FirstOrDefault(c => c.ID == holderColumnId);
			if (column != null) column.HideAlways = true;
			return Result.Success;
		}

		protected Result ResetAccountHolder(ICommonApplication application, string primaryApplicantId) { return Result.Success; }

		// Takes the applicants the user deleted in the grid out of the collection.
		protected Result DeleteApplicant<T>(T applicants, string gridId)
		{
			GridState grid = GetControlValueContaining(gridId) as GridState;
			if (grid == null) return Result.NoDataFound;
			Result result = Result.Success;
			foreach (object key in grid.DeletedKeys) result += ((IComponentCollection)applicants).RemoveByKey(Converter.CastToInt(key));
			grid.DeletedKeys.Clear();
			return result;
		}

		// Whether the responsible account holder changed: the stand-in keeps no billing, so it never does.
		protected virtual Result HasResponsibleAccountHolderChanged(ref bool hasRespAccountHolderChanged)
		{
			hasRespAccountHolderChanged = false;
			return Result.Success;
		}

		// The agency's page extensions of the screen: the stand-in's agency adds none.
		protected virtual Result GetAgencyPageExtension(out AgencyPageExtensionColl coll, out string linkedPageName)
		{
			coll = new AgencyPageExtensionColl();
			linkedPageName = "";
			return Result.Success;
		}
	}
}

namespace Welririx.CDR.Planning
{
	public interface IPlanningApplication : IComponent
	{
		int PlanningApplicationKey { get; set; }
		string ApplicationNumber { get; set; }
		DateTime ExpireDateTime { get; }
		Welririx.Property.IAddress Address { get; }
		Welririx.Property.IParcel Parcel { get; }
		Welririx.Property.IPropertyInformation Property { get; }
		Result CheckInDatabase();
	}

	// A planning application, found by its number, with its site.
	public class PlanningApplication : BusinessComponent, IPlanningApplication
	{
		public int PlanningApplicationKey { get; set; }
		public string ApplicationNumber { get; set; }
		public DateTime ExpireDateTime { get; set; }
		public Welririx.Property.IAddress Address { get; set; }
		public Welririx.Property.IParcel Parcel { get; set; }
		public Welririx.Property.IPropertyInformation Property { get; set; }
		protected override string[] IdProperties { get { return new[] { "ApplicationNumber" }; } }

		// Loads the application of that number; one that is not there gives the invalid-application code.
		public Result CheckInDatabase()
		{
			Result result = LoadByID();
			return result.IsNoDataFound ? new Result(this, ResultCode.CDR_INVALID_PLANNINGAPPL, ResultSeverity.Validation, "No planning application " + ApplicationNumber) : result;
		}
	}
}

namespace Welririx.CDR.Building
{
	public interface IBuildingPlanningApplication : IComponent
	{
		Welririx.CDR.Planning.IPlanningApplication PlanningApplication { get; }
	}

	// The link of a building application to a planning application.
	public class BuildingPlanningApplication : BusinessComponent, IBuildingPlanningApplication
	{
		public int BuildingPlanningApplicationKey { get; set; }
		public IBuildingApplication BuildingApplication { get; set; }
		public Welririx.CDR.Planning.IPlanningApplication PlanningApplication { get; set; }
	}

	public class BuildingPlanningApplicationCollection : ComponentCollection<IBuildingPlanningApplication>
	{
		public int BuildingApplication { get; set; }
	}

	public interface IEstimatedValuation : IComponent
	{
		int EstimatedValuationKey { get; set; }
		string Name { get; }
		Result CopyEstimatedValuationDetails(IBuildingApplication application);
	}

	// A job estimate kept by its name: the area and valuation it puts into an application's job description.
	public class EstimatedValuation : BusinessComponent, IEstimatedValuation
	{
		public int EstimatedValuationKey { get; set; }
		public string Name { get; set; }
		public IApplicationType ApplicationType { get; set; }
		public string ApplicationName { get; set; }
		public double BuildingArea { get; set; }
		public decimal CalculatedValuation { get; set; }

		public Result CopyEstimatedValuationDetails(IBuildingApplication application)
		{
			application.ApplicationName = ApplicationName;
			application.BuildingArea = BuildingArea;
			application.CalculatedValuation = CalculatedValuation;
			return Result.Success;
		}
	}

	public interface IEstimatedValuationCollection : IEnumerable
	{
		Result Load();
	}

	public class EstimatedValuationCollection : ComponentCollection<IEstimatedValuation>, IEstimatedValuationCollection
	{
	}

	// Copies the details an agency adds to a component onto another.
	public class CopyEnhancedCompDetails
	{
		public CopyEnhancedCompDetails(object applet) { }

		// Gives the collection a copy of each of the source's items (when asked to copy).
		public Result CopyStartDetails<T>(T details, T sourceDetails, bool copy)
		{
			if (!copy) return Result.Success;
			Result result = Result.Success;
			foreach (BusinessComponent item in (IEnumerable)sourceDetails)
			{
				BusinessComponent added = (BusinessComponent)Activator.CreateInstance(item.GetType());
				added.Fill(item.Record());
				added.KeyValue = 0;
				result += ((IComponentCollection)details).Add(added);
			}
			return result;
		}
	}
}

namespace Welririx.AssetManagement
{
	public interface IAsset : IComponent
	{
		int AssetKey { get; set; }
	}
}

namespace Welririx.CDR
{
	// The plan copy of any CDR application: the Building plan copy of the store.
	public class PlanCopy : Welririx.CDR.Building.PlanCopy
	{
	}

	public class PlanCopyCollection : Welririx.CDR.Building.PlanCopyCollection
	{
	}
}
