// Stand-in of the application server's Building components (Welririx.CDR.Building): each class is the component
// that its moniker names, over the in-memory store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.AssetManagement;
using Welririx.Core.AccessControl;
using Welririx.Core.Data.Paging;
using Welririx.Property;
using Welririx.Resources;

namespace Welririx.CDR.Building
{
	public interface IApplicationTypeBase : ICommonApplicationType
	{
	}

	public interface IApplicationType : IApplicationTypeBase
	{
		int ApplicationTypeKey { get; set; }
		CDRAccountTypeConfiguration AccountTypeConfiguration { get; }
		bool UseEstimation { get; }
		string Description { get; }
		bool IsForModelHomes { get; }
		string StandardOperatingProcedure { get; }
		bool HasSupervisorOverride { get; }
		DateTime ExpireDate { get; }
		IApplicationDetailTypeCollection ApplicationDetailTypes { get; }
		CDRConstraintsEnum GetConstraintSetting(CDRConstraintControlEnum control);
	}

	public interface IStatusCode : IComponentCode
	{
	}

	public interface IApplicationProcessState : IComponent
	{
		int ProcessStateKey { get; set; }
		string Code { get; set; }
		string Comments { get; }
		IApplicationType ApplicationType { get; set; }
		IStatusCode BuildingApplicationStatus { get; }
		bool IsInitialProcessState { get; }
		bool IsCompletedProcessState { get; }
		IEnumerable ProcessStateStatusChecks { get; }
	}

	// What a milestone checks before an application may go on from it.
	public enum BuildingCheckType { FeeA = 1, ConditionA, ConditionC, Inspection, Review, ProfLicense, OpenCases, Miscellaneous }

	public interface IProcessStateStatusCheck : IComponent
	{
		bool IsEffective { get; }
		BuildingCheckType CheckType { get; }
		IEnumerable ProcessStateCaseStatusChecks { get; }
	}

	public class ProcessStateStatusCheck : BusinessComponent, IProcessStateStatusCheck
	{
		public int ProcessStateStatusCheckKey { get; set; }
		public int ProcessState { get; set; }
		public BuildingCheckType CheckType { get; set; }
		public DateTime? EffectiveDate { get; set; }
		public DateTime? ExpireDate { get; set; }

		public bool IsEffective
		{
			get { return (EffectiveDate == null || EffectiveDate <= ServerApplication.GetDateToday()) && (ExpireDate == null || ExpireDate >= ServerApplication.GetDateToday()); }
		}

		// The code enforcement case statuses that the check looks for.
		public IEnumerable ProcessStateCaseStatusChecks { get { return Children<ProcessStateCaseStatusCheckCollection>(); } }
	}

	public interface IProcessStateStatusCheckCollection : IEnumerable
	{
		int ProcessState { get; set; }
		Result Load();
	}

	public class ProcessStateStatusCheckCollection : ComponentCollection<IProcessStateStatusCheck>, IProcessStateStatusCheckCollection
	{
		public int ProcessState { get; set; }
	}

	public interface IProcessStateCaseStatusCheck : IComponent
	{
		string CaseInfoStatus { get; }
	}

	public class ProcessStateCaseStatusCheck : BusinessComponent, IProcessStateCaseStatusCheck
	{
		public int ProcessStateCaseStatusCheckKey { get; set; }
		public int ProcessStateStatusCheckKey { get; set; }
		public string CaseInfoStatus { get; set; }
	}

	public class ProcessStateCaseStatusCheckCollection : ComponentCollection<IProcessStateCaseStatusCheck>
	{
		public int ProcessStateStatusCheckKey { get; set; }
	}

	// An inspection, a plan review or a condition of an application, with its status.
	public class Inspection : BusinessComponent
	{
		public int InspectionKey { get; set; }
		public int BuildingApplicationKey { get; set; }
		public string Description { get; set; }
		public string Status { get; set; }
	}

	public class Review : BusinessComponent
	{
		public int ReviewKey { get; set; }
		public int BuildingApplicationKey { get; set; }
		public string Description { get; set; }
		public string Status { get; set; }
	}

	public class InspectionCollection : ComponentCollection<Inspection>
	{
		public int BuildingApplicationKey { get; set; }
	}

	public class ReviewCollection : ComponentCollection<Review>
	{
		public int BuildingApplicationKey { get; set; }
	}

	public interface ICondition : IComponent
	{
		int ConditionKey { get; set; }
		IBuildingApplication BuildingApplication { get; set; }
		ConditionType ConditionType { get; }
		string Description { get; set; }
		ApprovalCode ApprovalCode { get; set; }
		string Comments { get; set; }
		bool IsApproved { get; set; }
		DateTime ApprovedDateTime { get; set; }
		IEmployee ApprovedBy { get; set; }
		IEmployee AppliedBy { get; }
		DateTime AppliedDateTime { get; set; }
		IEmployee AssignedTo { get; }
		bool IsComputerGenerated { set; }
		bool IsSupervisorRequired { get; set; }
		Result Update();
	}

	// A code that approves a condition.
	public class ApprovalCode : BusinessComponent
	{
		public int ApprovalCodeKey { get; set; }
		public string Code { get; set; }
		protected override string[] IdProperties { get { return new[] { "Code" }; } }
	}

	// A condition on an application, met once approved.
	public class Condition : BusinessComponent, ICondition
	{
		public int ConditionKey { get; set; }
		public IBuildingApplication BuildingApplication { get; set; }
		public ConditionType ConditionType { get; set; }
		public string Description { get; set; }
		public ApprovalCode ApprovalCode { get; set; }
		public string Comments { get; set; }
		public bool IsApproved { get; set; }
		public DateTime ApprovedDateTime { get; set; }
		public IEmployee ApprovedBy { get; set; }
		public IEmployee AppliedBy { get; set; }
		public DateTime AppliedDateTime { get; set; }
		public IEmployee AssignedTo { get; set; }
		public bool IsComputerGenerated { get; set; }
		public bool IsSupervisorRequired { get; set; }

		// Saves the condition with its approval code found by code and its employees by their ids.
		public Result Update()
		{
			if (ApprovalCode.Code.Trim().Length > 0 && ApprovalCode.LoadByID().IsNoDataFound)
				return new Result(this, 1, ResultSeverity.Error, "Approval code " + ApprovalCode.Code + " does not exist.");
			foreach (IEmployee employee in new[] { ApprovedBy, AppliedBy, AssignedTo }.Where(e => e.EmployeeID.Trim().Length > 0))
				employee.LoadByID();
			return Save();
		}
	}

	public interface IConditionCollection : IComponentCollection, IComponent
	{
		Result Load();
	}

	public class ConditionCollection : ComponentCollection<ICondition>, IConditionCollection
	{
		public int BuildingApplication { get; set; }
	}

	public interface IStatusCodeLink : IComponent
	{
		IStatusCode StatusCode { get; }
		IApplicationType BuildingTypeKey { get; }
	}

	public interface IStatusCodeLinkCollection : IEnumerable
	{
		int BuildingTypeKey { get; set; }
		Result Load();
	}

	public interface IStatusCodeCollection : IEnumerable
	{
		Result Add(IStatusCode statusCode);
		Result Load();
	}

	public interface IStatusLog : IComponent
	{
		string Comments { get; set; }
	}

	public interface IValuation : IComponent
	{
		int ValuationKey { get; set; }
		IBuildingApplication BuildingApplication { get; }
		IValuationSetup ValuationSetup { get; set; }
		double Multiplier { get; set; }
		double BuildingArea { get; }
		decimal CalculatedValuation { get; set; }
		Result AddValuation();
		Result UpdateValuation();
		Result CopyFrom(IValuation other, bool keepKey);
		Result DeleteValuation();
	}

	// A valuation of an application's building: its area at the multiplier of a valuation setup.
	public class Valuation : BusinessComponent, IValuation
	{
		public int ValuationKey { get; set; }
		public IBuildingApplication BuildingApplication { get; set; }
		public IValuationSetup ValuationSetup { get; set; }
		public double Multiplier { get; set; }
		public double BuildingArea { get; set; }
		public decimal CalculatedValuation { get; set; }
		public decimal ActualValuation { get; set; }
		public string Description { get; set; }

		public Result AddValuation()
		{
			ValuationKey = 0;
			return Save();
		}

		public Result UpdateValuation() { return Save(); }

		public Result CopyFrom(IValuation other, bool keepKey)
		{
			Fill(((BusinessComponent)other).Record());
			if (!keepKey) ValuationKey = 0;
			return Result.Success;
		}

		public Result DeleteValuation()
		{
			LoadByKey();
			return Delete();
		}
	}

	public class ValuationCollection : ComponentCollection<IValuation>
	{
		public int BuildingApplication { get; set; }
	}

	// An account that holds an application's deposits.
	public class DepositAccount : BusinessComponent
	{
		public int DepositAccountKey { get; set; }
		public int BuildingApplicationKey { get; set; }
		public string AccountNumber { get; set; }
		public string Description { get; set; }
		public decimal Balance { get; set; }
	}

	public class DepositAccountCollection : ComponentCollection<DepositAccount>
	{
		public int BuildingApplicationKey { get; set; }
	}

	public interface IApplicationDetail : IComponent
	{
		int ApplicationDetailKey { get; set; }
		IApplicationDetailType ApplicationDetailType { get; }
		IBuildingApplication BuildingApplication { get; set; }
		Result AddApplicationDetail();
		Result Update();
		Result RemoveAgencyChildren();
	}

	// A kind of detail that an application type asks for (shown on the start screen through its page, ClassName).
	public interface IApplicationDetailType : IComponent
	{
		int ApplicationDetailTypeKey { get; set; }
		bool IsShownInStartApplication { get; }
		string ClassName { get; }
		IApplicationProcessState AddOnProcessState { get; }
		bool IsEffective { get; }
		Formula AddOnConditionFormula { get; }
		string Description { get; }
		AccessItem AccessItem { get; }
	}

	// The access path that guards a kind of detail ("CDR/Building/Application Detail/Sprinkler/View"), by its id.
	public class AccessItem : BusinessComponent
	{
		public int AccessItemKey { get; set; }
		public string AccessPath { get; set; }
		public int AccessId { get { return Welririx.Core.AccessControl.AccessUser.AccessIdOf(AccessPath); } }
	}

	// A formula of the agency's, run by its handler.
	public class Formula : BusinessComponent
	{
		public int FormulaKey { get; set; }
		public int HandlerKey { get; set; }
	}

	public class ApplicationDetailType : BusinessComponent, IApplicationDetailType
	{
		public int ApplicationDetailTypeKey { get; set; }
		public int ApplicationType { get; set; }
		public string Description { get; set; }
		public AccessItem AccessItem { get; set; }
		public string ClassName { get; set; }
		public bool IsShownInStartApplication { get; set; }
		public int DisplayOrder { get; set; }
		public IApplicationProcessState AddOnProcessState { get; set; }
		public Formula AddOnConditionFormula { get; set; }
		public DateTime? EffectiveDate { get; set; }
		public DateTime? ExpireDate { get; set; }

		public bool IsEffective
		{
			get { DateTime today = ServerApplication.GetDateToday(); return (EffectiveDate ?? today) <= today && (ExpireDate ?? today.AddDays(1)) > today; }
		}
	}

	public class ApplicationDetailTypeCollection : ComponentCollection<IApplicationDetailType>, IApplicationDetailTypeCollection
	{
		public int ApplicationType { get; set; }

		// A collection of types holds no details to sort.
		public Result GetSortedListByDisplayOrder(out IApplicationDetailCollection sorted)
		{
			sorted = null;
			return Result.NoDataFound;
		}
	}

	// A detail of an application (a work type, an occupancy, a characteristic), and the log of its changes.
	public class ApplicationDetail : BusinessComponent, IApplicationDetail
	{
		public int ApplicationDetailKey { get; set; }
		public string Description { get; set; }
		public string Comments { get; set; }
		public IApplicationDetailType ApplicationDetailType { get; set; }

		// The application the detail belongs to, loaded when asked for; its key is the detail's.
		private BuildingApplication m_application = new BuildingApplication();
		public int BuildingApplicationKey
		{
			get { return m_application.BuildingApplicationKey; }
			set { if (value != m_application.BuildingApplicationKey) m_application = new BuildingApplication { BuildingApplicationKey = value }; }
		}

		IBuildingApplication IApplicationDetail.BuildingApplication
		{
			get { if (!m_application.IsLoaded && m_application.BuildingApplicationKey > 1) m_application.LoadByKey(); return m_application; }
			set { BuildingApplicationKey = value.BuildingApplicationKey; }
		}

		public Result AddApplicationDetail()
		{
			ApplicationDetailKey = 0;
			return Save();
		}

		public Result Update() { return Save(); }
	}

	public interface IApplicationDetailTypeCollection : IComponentCollection
	{
		Result RemoveByKey(int key);
		Result Load();
		Result GetSortedListByDisplayOrder(out IApplicationDetailCollection sorted);
	}

	// The details of an application (a collection the callers also hand on as one of detail types).
	public interface IApplicationDetailCollection : IApplicationDetailTypeCollection
	{
	}

	public class ApplicationDetailCollection : ComponentCollection<IApplicationDetail>, IApplicationDetailCollection
	{
		public int BuildingApplicationKey { get; set; }

		// The details in the display order of their types.
		public Result GetSortedListByDisplayOrder(out IApplicationDetailCollection sorted)
		{
			ApplicationDetailCollection details = new ApplicationDetailCollection { BuildingApplicationKey = BuildingApplicationKey };
			foreach (ApplicationDetail detail in this.Cast<ApplicationDetail>().OrderBy(d => ((ApplicationDetailType)d.ApplicationDetailType).DisplayOrder)) details.Add(detail);
			sorted = details;
			return Result.Success;
		}

		// Saves a copy of each of the other details that the collection does not hold yet, as one of its application.
		public Result CopyFrom(IApplicationDetailTypeCollection source)
		{
			Result result = Result.Success;
			foreach (ApplicationDetail detail in source)
			{
				if (this.Cast<ApplicationDetail>().Any(held => held.ApplicationDetailType.PrimaryKey.Equals(detail.ApplicationDetailType.PrimaryKey) && held.Description == detail.Description)) continue;
				ApplicationDetail copy = new ApplicationDetail { BuildingApplicationKey = BuildingApplicationKey, ApplicationDetailType = detail.ApplicationDetailType, Description = detail.Description };
				result += copy.Save() + Add(copy);
			}
			return result;
		}
	}

	public class ApplicationDetailLog : BusinessComponent
	{
		public int ApplicationDetailLogKey { get; set; }
		public int ApplicationDetail { get; set; }
		public DateTime? LogDate { get; set; }
		public string ChangedBy { get; set; }
		public string Comments { get; set; }
	}

	public interface IApplicationDetailLogCollection : IEnumerable
	{
		int ApplicationDetail { get; set; }
		Result Load();
	}

	public class ApplicationDetailLogCollection : ComponentCollection<ApplicationDetailLog>, IApplicationDetailLogCollection
	{
		public int ApplicationDetail { get; set; }
	}

	public interface IApplicantLicenseCheck : IComponent
	{
		IContractorsLicense RequiredContractorLicense { get; }
		IBuildingApplication BuildingApplication { set; }
		Result Add();
		Result Delete();
	}

	// A contractor's licence that an application is checked for.
	public class ApplicantLicenseCheck : BusinessComponent, IApplicantLicenseCheck
	{
		public int ApplicantLicenseCheckKey { get; set; }
		public IContractorsLicense RequiredContractorLicense { get; set; }
		public IBuildingApplication BuildingApplication { get; set; }

		public Result Add()
		{
			ApplicantLicenseCheckKey = 0;
			return Save();
		}

		public new Result Delete() { return base.Delete(); }
	}

	public interface IApplicantLicenseCheckCollection : IEnumerable
	{
		Result Load();
	}

	public class ApplicantLicenseCheckCollection : ComponentCollection<IApplicantLicenseCheck>, IApplicantLicenseCheckCollection
	{
		public int BuildingApplication { get; set; }
	}

	public interface IWorkType : IComponent
	{
		string Code { get; set; }
	}

	// The kind of work an application is for.
	public class WorkType : BusinessComponent, IWorkType
	{
		public int WorkTypeKey { get; set; }
		public string Code { get; set; }
		public string Description { get; set; }		protected override string[] IdProperties { get { return new[] { "Code" }; } }
	}

	public interface IOccupancyType : IComponent
	{
		string Code { get; set; }
	}

	public class OccupancyType : BusinessComponent, IOccupancyType
	{
		public int OccupancyTypeKey { get; set; }
		public string Code { get; set; }
		public string Description { get; set; }		protected override string[] IdProperties { get { return new[] { "Code" }; } }
	}

	public interface IPriority : IComponent
	{
		string Code { get; set; }
	}

	public class Priority : BusinessComponent, IPriority
	{
		public int PriorityKey { get; set; }
		public string Code { get; set; }
		protected override string[] IdProperties { get { return new[] { "Code" }; } }
	}

	public enum BuildingApplicantType { All = 0, Agent, Owner, Contractor, Individual, Organization, Agency, LicensedProfessional, ContractorAndOwner,
		Applicant, Applicator, Architect, Developer, Engineer, PropertyOwner, OtherContact, LicensedContractor,
		General = Applicant, ApplicantType = Applicant, Building = Applicant, LicensedContact = LicensedContractor }

	public interface IConstraint : IComponent
	{
		CDRConstraintsEnum Setting { get; }
		CDRConstraintControlEnum ConstraintControlType { get; }
		Result Load(DBOperativeCollection wheres);
	}

	// What a milestone allows of an action.
	public class Constraint : BusinessComponent, IConstraint
	{
		public int ConstraintKey { get; set; }
		public CDRConstraintControlEnum ConstraintControlType { get; set; }
		public IApplicationProcessState Milestone { get; set; }
		// The type whose start screen the constraint sets.
		public IApplicationType ApplicationTypeKey { get; set; }
		public CDRConstraintsEnum Setting { get; set; }
	}

	public interface IConstraintCollection : IEnumerable { }

	// The constraints of a milestone.
	public class ConstraintCollection : ComponentCollection<IConstraint>, IConstraintCollection
	{
		public int Milestone { get; set; }
	}

	public interface IAssociatedProperty : IComponent
	{
		int AssociatedPropertyKey { get; set; }
		ApplicationSiteOption Type { get; set; }
		bool isLinkedLocation { get; set; }
		bool AutoLoad { set; }
		IAddress Address { get; set; }
		IParcel Parcel { get; set; }
		IPropertyInformation Property { get; set; }
		IBaseAsset Asset { get; set; }
		string PropertyGroup { get; set; }
		string PropertyOccupancy { get; set; }
		IBuildingApplication BuildingApplication { get; set; }
		Result Add();
		Result Update();
		FloorDetail BuildingFloor { get; set; }
		RoomDetail BuildingRoom { get; set; }
		double LinearFromFeet { get; set; }
		double LinearFromMeters { get; set; }
		double LinearToFeet { get; set; }
		double LinearToMeters { get; set; }
		SiteRelationship SiteRelationship { get; set; }
		SiteStatus SiteStatus { get; set; }
		DateTime? StartDateTime { get; set; }
		DateTime? EndDateTime { get; set; }
		string Comments { get; set; }
		Result CopyFrom(IAssociatedProperty other);
		Result DeleteAssociatedProperty();
	}

	// A site of an application besides its primary one: an address, a parcel, a property or an asset (its Type says
	// which), linked to the primary site (isLinkedLocation) or added by the user.
	public class AssociatedProperty : BusinessComponent, IAssociatedProperty
	{
		public int AssociatedPropertyKey { get; set; }
		public IBuildingApplication BuildingApplication { get; set; }
		public ApplicationSiteOption Type { get; set; }
		public bool isLinkedLocation { get; set; }
		public IAddress Address { get; set; }
		public IParcel Parcel { get; set; }
		public IPropertyInformation Property { get; set; }
		public IBaseAsset Asset { get; set; }
		public FloorDetail BuildingFloor { get; set; }
		public RoomDetail BuildingRoom { get; set; }
		public double LinearFromFeet { get; set; }
		public double LinearFromMeters { get; set; }
		public double LinearToFeet { get; set; }
		public double LinearToMeters { get; set; }
		public SiteRelationship SiteRelationship { get; set; }
		public SiteStatus SiteStatus { get; set; }
		public DateTime? StartDateTime { get; set; }
		public DateTime? EndDateTime { get; set; }
		public string Comments { get; set; }
		public string PropertyGroup { get; set; }
		public string PropertyOccupancy { get; set; }

		// The stand-in loads a component only when asked: there is nothing to turn off.
		public bool AutoLoad { set { } }

		// The key of the site, in the part its type names.
		internal int SiteKey { get { return ((BusinessComponent)GetPath(this, Converter.CastToString(Type))).KeyValue; } }

		public Result CopyFrom(IAssociatedProperty other)
		{
			Fill(((BusinessComponent)other).Record());
			return Result.Success;
		}

		public Result DeleteAssociatedProperty() { return Delete(); }

		public Result Add()
		{
			AssociatedPropertyKey = 0;
			return Save();
		}

		public Result Update() { return Save(); }
	}

	// How a site relates to the application (adjacent, on), and its state, by their codes.
	public class SiteRelationship : BusinessComponent
	{
		public int SiteRelationshipKey { get; set; }
		public string Code { get; set; }
	}

	public class SiteStatus : BusinessComponent
	{
		public int SiteStatusKey { get; set; }
		public string Code { get; set; }
	}

	public interface IAssociatedPropertyCollection : IEnumerable
	{
		int BuildingApplication { set; }
		bool AutoLoad { set; }
		Result Clear();
		Result FindByKey<T>(object key, out T item);
		int Count { get; }
		object this[int index] { get; }
		Result Load();
		Result Add(IAssociatedProperty item);
		Result Remove(IAssociatedProperty item);
		Result RemoveByKey(int key);
		Result FindByKey(object key, ref IAssociatedProperty item);
		int NextAvailableKey { get; }
		Result BeginTransaction(string name);
		Result CommitTransaction(string name);
		Result RollBackTransaction(string name);
	}

	public class AssociatedPropertyCollection : ComponentCollection<IAssociatedProperty>, IAssociatedPropertyCollection
	{
		public int BuildingApplication { get; set; }
		public bool AutoLoad { set { } }

		public Result FindByKey<T>(object key, out T item)
		{
			item = this.Cast<BusinessComponent>().Where(i => i.KeyValue == Converter.CastToInt(key)).OfType<T>().FirstOrDefault();
			return item == null ? Result.NoDataFound : Result.Success;
		}
	}

	// The associated sites of an application that are linked to the primary site, or those that are not.
	public class SiteCollection
	{
		private readonly AssociatedPropertyCollection m_sites;
		private readonly bool m_linked;

		internal SiteCollection(AssociatedPropertyCollection sites, bool linked)
		{
			m_sites = sites;
			m_linked = linked;
		}

		private List<IAssociatedProperty> Items { get { return m_sites.Cast<IAssociatedProperty>().Where(s => s.isLinkedLocation == m_linked).ToList(); } }

		public int Count { get { return Items.Count; } }

		public Result Clear()
		{
			foreach (IAssociatedProperty site in Items) m_sites.Remove(site);
			return Result.Success;
		}
	}

	// A supervisor's sign-off on an action the user may not take alone.
	public interface ISupervisorApproval : IComponent
	{
		int SupervisorApprovalKey { set; }
		IAccessUser Supervisor { get; set; }
		IApplicationProcessState MilestoneFrom { get; }
		IApplicationProcessState MilestoneTo { get; }
	}

	// A supervisor's approval of moving an application on from one milestone to another.
	public class SupervisorApproval : BusinessComponent, ISupervisorApproval
	{
		public int SupervisorApprovalKey { get; set; }
		public int BuildingApplication { get; set; }
		public IAccessUser Supervisor { get; set; }
		public IApplicationProcessState MilestoneFrom { get; set; }
		public IApplicationProcessState MilestoneTo { get; set; }
		public DateTime? ApprovalDateTime { get; set; }
	}

	public interface IApplicantBase : IComponent
	{
		IBuildingApplicationBase BuildingApplication { get; }
	}

	public interface IApplicant : IApplicantBase, ICommonApplicant
	{
		int ApplicantKey { get; set; }
		new IBuildingApplication BuildingApplication { get; set; }
		BuildingApplicantType ApplicantType { get; set; }
		bool IsPrimaryApplicant { get; set; }
		new Welririx.Resources.IContact Contact { get; set; }
		Capacity Capacity { get; set; }
		bool IsAutoPopulated { get; set; }
		bool AutoLoad { set; }
		Result LoadAPInfoByContractorID(out DataSetPager applications);
		DateTime? EffectiveDate { get; set; }
		DateTime? ExpireDate { get; set; }
		string Comments { get; set; }
		Result UpdateApplicant();
		Result DeleteApplicant();
		Result CopyFrom(IApplicant other);
		Result CopyFrom(IApplicant other, bool keepKey);
		Result CopyFrom(IApplicant other, bool keepKey, bool keepApplication);
	}

	// The capacity an applicant is on an application in (owner, contractor, architect), by its code.
	public class Capacity : BusinessComponent
	{
		public int CapacityKey { get; set; }
		public string Code { get; set; }
		public string Description { get; set; }
		protected override string[] IdProperties { get { return new[] { "Code" }; } }
	}

	// A contact on an application, in a capacity; one applicant of an application is its primary one.
	public class Applicant : BusinessComponent, IApplicant
	{
		public int ApplicantKey { get; set; }
		public IBuildingApplication BuildingApplication { get; set; }
		public BuildingApplicantType ApplicantType { get; set; }
		public bool IsPrimaryApplicant { get; set; }
		public IContact Contact { get; set; }
		public Capacity Capacity { get; set; }
		public bool IsRespAccountHolder { get; set; }
		public DateTime? EffectiveDate { get; set; }
		public DateTime? ExpireDate { get; set; }
		public string Comments { get; set; }
		// Filled in from the site's owners rather than by the user.
		public bool IsAutoPopulated { get; set; }

		// The stand-in loads a component only when asked: there is nothing to turn off.
		public bool AutoLoad { set { } }

		IBuildingApplicationBase IApplicantBase.BuildingApplication { get { return BuildingApplication; } }
		bool ICommonApplicant.IsPrimary { get { return IsPrimaryApplicant; } set { IsPrimaryApplicant = value; } }
		ICommonApplication ICommonApplicant.CommonApplication { get { return BuildingApplication; } set { BuildingApplication = (IBuildingApplication)value; } }

		// The applications that have an applicant with the contractor id of this one's contact.
		public Result LoadAPInfoByContractorID(out DataSetPager applications)
		{
			DBOperativeCollection wheres = new DBOperativeCollection();
			wheres.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.Applicants.Contact.Identity.ContractorId", ComparisonOperator.Equals, Contact.Identity.ContractorId));
			applications = new DataSetPager(wheres.Search(new BuildingApplication()));
			return Result.Success;
		}

		public Result UpdateApplicant() { return Save(); }

		// Saves the applicant with its capacity found by its code.
		public override Result Save()
		{
			if (Capacity.CapacityKey == 0 && Capacity.Code.Trim().Length > 0) Capacity.LoadByID();
			return base.Save();
		}

		public Result DeleteApplicant() { return Delete(); }

		// The other applicant's fields; a capacity typed by its code, not found yet, keeps its code.
		public Result CopyFrom(IApplicant other)
		{
			Fill(((BusinessComponent)other).Record());
			Capacity.Code = ((Applicant)other).Capacity.Code;
			return Result.Success;
		}

		// Takes the other applicant's fields, but its own key unless asked and its own application unless asked.
		public Result CopyFrom(IApplicant other, bool keepKey, bool keepApplication)
		{
			int key = ApplicantKey;
			IBuildingApplication application = BuildingApplication;
			Result result = CopyFrom(other);
			if (!keepKey) ApplicantKey = key;
			if (!keepApplication) BuildingApplication = application;
			return result;
		}

		public Result CopyFrom(IApplicant other, bool keepKey) { return CopyFrom(other, keepKey, true); }

		// The same contact in the same capacity.
		public bool CompareApplicant(ICommonApplicant other)
		{
			Applicant applicant = other as Applicant;
			return applicant != null && applicant.Contact.ContactKey == Contact.ContactKey && applicant.Capacity.Code == Capacity.Code;
		}
	}

	public interface IApplicantCollection : IEnumerable
	{
		int Count { get; }
		Result Add(IApplicant item);
		Result Remove(IApplicant item);
		Result GetPrimaryApplicant(out IApplicant primary);
		void DisableAutoPage();
		Result CopyFrom(IApplicantCollection source, bool keepKeys);
		Result CopyFrom(IApplicantCollection source);
		Result Clear();
		bool AutoLoad { set; }
		Result FindByKey<T>(object key, ref T item);
		Result GetRespAccountHolder(out IApplicant holder);
	}

	public class ApplicantCollection : ComponentCollection<IApplicant>, IApplicantCollection
	{
		public int BuildingApplication { get; set; }

		public Result GetPrimaryApplicant(out IApplicant primary)
		{
			primary = this.Cast<IApplicant>().FirstOrDefault(applicant => applicant.IsPrimaryApplicant);
			return primary == null ? Result.NoDataFound : Result.Success;
		}

		// The collection holds all its items at once: there are no pages to turn off.
		public void DisableAutoPage() { }

		public bool AutoLoad { set { } }

		public Result CopyFrom(IApplicantCollection source) { return CopyFrom(source, true); }

		public Result FindByKey<T>(object key, ref T item)
		{
			T found = this.Cast<BusinessComponent>().Where(i => i.KeyValue == Converter.CastToInt(key)).OfType<T>().FirstOrDefault();
			if (found == null) return Result.NoDataFound;
			item = found;
			return Result.Success;
		}

		// The applicant responsible for the billing account.
		public Result GetRespAccountHolder(out IApplicant holder)
		{
			holder = this.Cast<IApplicant>().FirstOrDefault(applicant => applicant.IsRespAccountHolder);
			return holder == null ? Result.NoDataFound : Result.Success;
		}

		// Adds a copy of each of the other collection's applicants, as new ones unless the keys are kept.
		public Result CopyFrom(IApplicantCollection source, bool keepKeys)
		{
			foreach (IApplicant applicant in source)
			{
				Applicant copy = new Applicant();
				copy.CopyFrom(applicant);
				if (!keepKeys) copy.ApplicantKey = 0;
				Add(copy);
			}
			return Result.Success;
		}
	}

	public interface IParentChildRelationship : IComponent
	{
		IBuildingApplication ParentApplication { get; set; }
		IBuildingApplication ChildApplication { get; set; }
		Capacity Capacity { get; }
		string Comments { get; set; }
		int ParentChildRelationshipKey { get; set; }
		Result AddParentChildRelationship();
		Result UpdateParentChildRelationship();
		Result DeleteParentChildRelationship();
		int GetInheritedPlanningConditionCount();
		Result Update();
	}

	// An application that is the parent of another (a phase of a project, a permit under a master permit).
	public class ParentChildRelationship : BusinessComponent, IParentChildRelationship
	{
		public int ParentChildRelationshipKey { get; set; }
		public IBuildingApplication ParentApplication { get; set; }
		public IBuildingApplication ChildApplication { get; set; }
		public Capacity Capacity { get; set; }
		public string Comments { get; set; }

		// Saves the relationship, the other application found by its application number.
		public Result AddParentChildRelationship()
		{
			foreach (IBuildingApplication application in new[] { ParentApplication, ChildApplication })
				if (application.BuildingApplicationKey == 0 && application.LoadByID().IsNoDataFound)
					return new Result(this, 1, ResultSeverity.Error, "Application does not exist.");
			ParentChildRelationshipKey = 0;
			return Save();
		}

		public Result Update() { return Save(); }

		public Result UpdateParentChildRelationship()
		{
			if (ParentApplication.BuildingApplicationKey == 0 && ParentApplication.LoadByID().IsNoDataFound)
				return new Result(this, 1, ResultSeverity.Error, "Application does not exist.");
			return Save();
		}

		public Result DeleteParentChildRelationship()
		{
			LoadByKey();
			return Delete();
		}

		// The planning conditions the child has that the parent has too.
		public int GetInheritedPlanningConditionCount()
		{
			LoadByKey();
			return PlanningConditionCollection.Inherited(ParentApplication.BuildingApplicationKey, ChildApplication.BuildingApplicationKey);
		}
	}

	public interface IParentChildRelationshipCollection : IComponentCollection
	{
		int ChildApplication { set; }
		int ParentApplication { set; }
		Result LoadByID();
	}

	public class ParentChildRelationshipCollection : ComponentCollection<IParentChildRelationship>, IParentChildRelationshipCollection
	{
		public int ParentApplication { get; set; }
		public int ChildApplication { get; set; }
	}

	public interface IPlanningCondition : IComponent
	{
		int PlanningConditionKey { get; set; }
		PlanningConditionStatus Status { get; }
		PlanningConditionLogCollection PlanningConditionLogEntries { get; }
	}

	// The state of a planning condition: whether its text may still change.
	public class PlanningConditionStatus : BusinessComponent
	{
		public int PlanningConditionStatusKey { get; set; }
		public string Code { get; set; }
		public bool IsConditionTextEditable { get; set; }
		protected override string[] IdProperties { get { return new[] { "Code" }; } }
	}

	public class PlanningConditionLog : BusinessComponent
	{
		public int PlanningConditionLogKey { get; set; }
		public int PlanningCondition { get; set; }
		public string Comments { get; set; }
	}

	public class PlanningConditionLogCollection : ComponentCollection<PlanningConditionLog>
	{
		public int PlanningCondition { get; set; }
	}

	// A condition that planning set on an application.
	public class PlanningCondition : BusinessComponent, IPlanningCondition
	{
		public int PlanningConditionKey { get; set; }
		public int BuildingApplication { get; set; }
		// The project application the condition came from, where it did.
		public int ProjectApplication { get; set; }
		public string Code { get; set; }
		public string Description { get; set; }
		public PlanningConditionStatus Status { get; set; }

		public PlanningConditionLogCollection PlanningConditionLogEntries { get { return Children<PlanningConditionLogCollection>("PlanningCondition", PlanningConditionKey); } }
	}

	public interface IPlanningConditionCollection : IComponentCollection
	{
		Result Load();
	}

	public class PlanningConditionCollection : ComponentCollection<IPlanningCondition>, IPlanningConditionCollection
	{
		public int BuildingApplication { get; set; }

		// The planning conditions of the child whose code the parent's conditions have too.
		internal static int Inherited(int parent, int child)
		{
			PlanningConditionCollection parents = new PlanningConditionCollection { BuildingApplication = parent };
			PlanningConditionCollection children = new PlanningConditionCollection { BuildingApplication = child };
			if (parent <= 1 || child <= 1) return 0;
			parents.Load();
			children.Load();
			return children.Cast<PlanningCondition>().Count(c => parents.Cast<PlanningCondition>().Any(p => p.Code == c.Code));
		}
	}

	// Where a plan copy of an application is.
	public enum CopyStatus { Available = 1, CheckedIn, CheckedOut, InReview, Outsource }

	public class PlanCopyType : BusinessComponent
	{
		public int PlanCopyTypeKey { get; set; }
		public string Code { get; set; }
		protected override string[] IdProperties { get { return new[] { "Code" }; } }
	}

	public class PlanCopyLocation : BusinessComponent
	{
		public int PlanCopyLocationKey { get; set; }
		public string Code { get; set; }
		// A location that holds one copy at a time.
		public bool IsSinglePlan { get; set; }
		protected override string[] IdProperties { get { return new[] { "Code" }; } }
	}

	// The part of a plan copy that every CDR family shares.
	public interface ICommonPlanCopy
	{
		int CommonPlanCopyKey { get; set; }
		string CopyId { get; set; }
		string Version { get; set; }
		int CopyNumber { get; set; }
		PlanCopyType PlanCopyType { get; set; }
		CopyStatus CopyStatus { get; set; }
		DateTime? CopyStatusDateTime { get; set; }
		PlanCopyLocation CurrentLocation { get; set; }
		DateTime CurrentLocationDateTime { get; set; }
		Result CopyFrom(ICommonPlanCopy other);
		bool IsLocationInUse();
	}

	public interface IPlanCopy : IComponent
	{
		ICommonPlanCopy CommonPlanCopy { get; }
		IApplication Application { get; set; }
		Result CopyFrom(IPlanCopy other);
		int PlanCopyKey { get; set; }
		IBuildingApplication BuildingApplication { set; }
		string CopyId { get; set; }
		string Version { get; set; }
		int CopyNumber { get; set; }
		PlanCopyType PlanCopyType { get; set; }
		CopyStatus CopyStatus { get; set; }
		DateTime? CopyStatusDateTime { get; set; }
		PlanCopyLocation CurrentLocation { get; set; }
		DateTime? CurrentLocationDateTime { get; set; }
		string LogComments { set; }
		Result Add();
		Result DeletePlanCopy();
		Result CheckInCopy();
		Result CheckOutToApplicant();
		Result CheckOutToOutsource();
		Result Update();
	}

	// A copy of an application's plans: its id, version, type and number, where it is and with whom.
	public class PlanCopy : BusinessComponent, IPlanCopy, ICommonPlanCopy
	{
		public ICommonPlanCopy CommonPlanCopy { get { return this; } }
		public Result Update() { return Save(); }
		int ICommonPlanCopy.CommonPlanCopyKey { get { return PlanCopyKey; } set { PlanCopyKey = value; } }
		// No date is the earliest date.
		DateTime ICommonPlanCopy.CurrentLocationDateTime
		{
			get { return CurrentLocationDateTime ?? DateTime.MinValue; }
			set { CurrentLocationDateTime = value == DateTime.MinValue ? (DateTime?)null : value; }
		}
		private IApplication m_application;
		IApplication IPlanCopy.Application { get { return m_application ?? BuildingApplication.Application; } set { m_application = value; } }

		// Takes the other copy's id, version, type, status and location (not its key nor its application).
		public Result CopyFrom(ICommonPlanCopy other)
		{
			int key = PlanCopyKey;
			IBuildingApplication application = BuildingApplication;
			((PlanCopy)other).FindCodes();
			Fill(((BusinessComponent)other).Record());
			PlanCopyKey = key;
			BuildingApplication = application;
			return Result.Success;
		}

		public Result CopyFrom(IPlanCopy other) { return CopyFrom(other.CommonPlanCopy); }

		// Another copy of the application is at the same location.
		public bool IsLocationInUse()
		{
			PlanCopyCollection copies = new PlanCopyCollection { BuildingApplication = BuildingApplication.BuildingApplicationKey };
			copies.Load();
			return CurrentLocation.PlanCopyLocationKey > 1 && copies.Cast<PlanCopy>().Any(c => c.PlanCopyKey != PlanCopyKey && c.CurrentLocation.PlanCopyLocationKey == CurrentLocation.PlanCopyLocationKey);
		}

		public int PlanCopyKey { get; set; }
		public IBuildingApplication BuildingApplication { get; set; }
		public string CopyId { get; set; }
		public string Version { get; set; }
		public int CopyNumber { get; set; }
		public PlanCopyType PlanCopyType { get; set; }
		public CopyStatus CopyStatus { get; set; }
		public DateTime? CopyStatusDateTime { get; set; }
		public PlanCopyLocation CurrentLocation { get; set; }
		public DateTime? CurrentLocationDateTime { get; set; }
		public string LogComments { get; set; }

		// A copy is saved (or copied) with its type and location found by their codes.
		private void FindCodes()
		{
			if (PlanCopyType.PlanCopyTypeKey == 0 && PlanCopyType.Code.Trim().Length > 0) PlanCopyType.LoadByID();
			if (CurrentLocation.PlanCopyLocationKey == 0 && CurrentLocation.Code.Trim().Length > 0) CurrentLocation.LoadByID();
		}

		public override Result Save()
		{
			FindCodes();
			return base.Save();
		}

		// Saves the copy with its type and location found by their codes.
		public Result Add()
		{
			if (PlanCopyType.LoadByID().IsNoDataFound)
				return new Result(this, 1, ResultSeverity.Error, "Plan copy type " + PlanCopyType.Code + " does not exist.");
			if (CurrentLocation.Code.Trim().Length > 0 && CurrentLocation.LoadByID().IsNoDataFound)
				return new Result(this, 2, ResultSeverity.Error, "Location " + CurrentLocation.Code + " does not exist.");
			return Save();
		}

		public Result DeletePlanCopy() { return Delete(); }

		public Result CheckInCopy() { return Move(CopyStatus.CheckedIn); }

		public Result CheckOutToApplicant() { return Move(CopyStatus.CheckedOut); }

		public Result CheckOutToOutsource() { return Move(CopyStatus.Outsource); }

		private Result Move(CopyStatus status)
		{
			CopyStatus = status;
			return Add();
		}
	}

	public interface IPlanCopyCollection : IComponentCollection
	{
		int BuildingApplication { set; }
		Result Load();
		Result Remove(object item);
	}

	public class PlanCopyCollection : ComponentCollection<IPlanCopy>, IPlanCopyCollection
	{
		public int BuildingApplication { get; set; }

		Result IPlanCopyCollection.Remove(object item) { return Remove((IPlanCopy)item); }
	}

	public interface IBuildingApplicationCollection : IComponentCollection
	{
		new IBuildingApplication this[int index] { get; }
		Result LoadByLinkedAssociatedAddress(DBOperativeCollection applications, DBOperativeCollection buildings, DBOperativeCollection addresses, DBOperativeCollection sites, int maximum);
		Result Add(IBuildingApplication application);
		Result BeginTransaction(string name);
		Result CommitTransaction(string name);
		Result RollBackTransaction(string name);
		Result AddApplicantToAll(IApplicant applicant, ISupervisorApproval approval, BillingAccountChangeTransferType transferType, ref IBuildingApplicationCollection failed);
	}

	// Applications gathered by the caller (those a change failed on).
	public class BuildingApplicationCollection : ComponentCollection<IBuildingApplication>, IBuildingApplicationCollection
	{
		public new IBuildingApplication this[int index] { get { return (IBuildingApplication)base[index]; } }

		// The applications that meet the application criteria and, where given, those of their primary address or of
		// their linked sites; at most that many.
		public Result LoadByLinkedAssociatedAddress(DBOperativeCollection applications, DBOperativeCollection buildings, DBOperativeCollection addresses, DBOperativeCollection sites, int maximum)
		{
			DBOperativeCollection wheres = new DBOperativeCollection();
			wheres.AddRange(buildings);
			if (addresses.Count > 0 || sites.Count > 0)
			{
				DBOperativeCollection where = new DBOperativeCollection();
				if (addresses.Count > 0) where.Add(new IDOpNestCollection(addresses, Concatinator.And, Concatinator.Or));
				if (sites.Count > 0) where.Add(new IDOpNestCollection(sites, Concatinator.And, Concatinator.Or));
				wheres.Add(where);
			}
			Result result = Load(wheres);
			while (Count > maximum) RemoveAt(Count - 1);
			return result;
		}

		// Gives each application a copy of the applicant; those it cannot be saved on go into the failed ones.
		public Result AddApplicantToAll(IApplicant applicant, ISupervisorApproval approval, BillingAccountChangeTransferType transferType, ref IBuildingApplicationCollection failed)
		{
			Result result = Result.Success;
			foreach (IBuildingApplication application in this)
			{
				Applicant copy = new Applicant();
				copy.CopyFrom(applicant);
				copy.ApplicantKey = 0;
				copy.BuildingApplication = application;
				Result saved = copy.Save();
				if (!saved.IsSuccess) failed.Add(application);
				result += saved;
			}
			return result;
		}
	}

	// The codes of the application server's answers about applications.
	public static class BuildingApplicationResult
	{
		public const long ValidationFailed = 2290970;
	}

	public interface IBuildingApplicationBase : IComponent
	{
		int BuildingApplicationKey { get; set; }
		string ApplicationNumber { get; set; }
		IAddress Address { get; set; }
		IModelHomeBatch ModelHomeBatch { get; set; }
		Welririx.CDR.Project.IProjectApplication ModelHomeProject { get; set; }
		IApplicationType ApplicationType { get; set; }
		IStatusCode BuildingApplicationStatus { get; }
		IApplication Application { get; }
	}

	public interface IBuildingApplication : IBuildingApplicationBase, ICommonApplication
	{
		new IApplication Application { get; }
		DateTime FinalizedDateTime { get; }
		InspectionCollection Inspections { get; }
		ReviewCollection Reviews { get; }
		PlanningConditionCollection PlanningConditions { get; }
		Result VoidPayment(IFeePayment payment);
		ILocation ModelHomeLocation { get; set; }
		ModelCollection BuildingModels { get; }
		string BaseModel { get; }
		string ModelOptions { get; }
		Welririx.CDR.Project.ProjectBuildingApplicationCollection AssociatedProjectApplications { get; }
		Result CopyFrom(IBuildingApplication other);
		Result CopyFrom(IBuildingApplication other, bool keepKey);
		DateTime ExpireDateTime { get; }
		IParentChildRelationshipCollection ParentRelationships { get; }
		IParentChildRelationshipCollection ChildrenRelationships { get; }
		Result LoadNewPlanningConditions(ref IPlanningConditionCollection conditions);
		double BuildingArea { get; set; }
		decimal DeclaredValuation { get; set; }
		decimal CalculatedValuation { get; set; }
		decimal ActualValuation { get; set; }
		int NumberOfPages { get; set; }
		int NumberOfPlans { get; set; }
		string ApplicationName { get; set; }
		string Comments { get; set; }
		IPriority Priority { get; set; }
		IApplicationDetailTypeCollection ApplicationDetails { get; }
		Result AddStartApplicationDetails();
		BuildingPlanningApplicationCollection AssociatedPlanningApplications { get; }
		SiteCollection AssociatedSites { get; }
		SiteCollection LinkedSites { get; }
		ApplicantCollection OtherApplicants { get; }
		Result FillAssociatedProperties();
		Result FillPrimarySiteCurrentOwners(ApplicationSiteOption site, int key);
		Result ClearEstimatedValuation();
		Result ProcessesDataMiners(string eventName, string kind);
		Result CheckInDatabase();
		bool AutoLoad { set; }
		int GroupKey { get; set; }
		int PropertyConveyance { get; set; }
		int PropertyCraneDerrick { get; set; }
		int PropertyEquipment { get; set; }
		int PropertyFacade { get; set; }
		int PropertyMaterial { get; set; }
		int PropertyOccupancyKey { get; set; }
		int PropertyVessel { get; set; }
		ValuationCollection Valuations { get; }
		Result CopySites(IBuildingApplication application, bool copySites);
		Result CopySites(IBuildingApplication application, bool copySites, bool associatedOnly);
		Result FillPrimarySiteCurrentOwners();
		Result GroupAppPlanningConditions(IBuildingApplication source);
		Result GroupAddPlanCopies(IBuildingApplication source);
		Result AddApplication();
		Result GroupAddParentChildLinks(ArrayList parents, ArrayList children);
		Result ClearAgencyChildren();
		Result AddNewPlanningConditions(IPlanningConditionCollection conditions);
		IApplicationProcessState ProcessState { get; }
		IApplicantCollection Applicants { get; }
		IPlanCopyCollection PlanCopies { get; }
		IConditionCollection Conditions { get; }
		Result AddCondition(ICondition condition);
		Result UpdateCondition(ICondition condition);
		Result DeleteCondition(ICondition condition);
		Result GetNextProcessState(out IApplicationProcessState next);
		Result ProcessNextState(ISupervisorApproval approval);
		bool ProcessCollectionsRecursively { set; }
		Result DeleteApplication();
		Result ProcessNextState();
		bool IsCurrentMilestoneValid();
		Result CheckApplicationStatus(bool showAll, ref DataTable status, ArrayList caseStatusCodes);
		Result UpdateApplicationValuation();
		IParcel Parcel { get; set; }
		IPropertyInformation Property { get; set; }
		IBaseAsset Asset { get; set; }
		FloorDetail BuildingFloor { get; }
		RoomDetail BuildingRoom { get; }
		double LinearFromFeet { get; set; }
		double LinearFromMeters { get; set; }
		double LinearToFeet { get; set; }
		double LinearToMeters { get; set; }
		string Location { get; set; }
		double XCoordinate { set; }
		double YCoordinate { set; }
		IAssociatedPropertyCollection AssociatedProperties { get; }
		Result FillLinkedProperties();
		Result isAssocPropADuplicate(IAssociatedProperty site);
		Result Update();
		Result ProcessBillingAccountTransfer(ISupervisorApproval approval, BillingAccountChangeTransferType transferType);
		Result LoadAPInfoByAddressKey(out DataSetPager applications);
		IWorkType WorkType { get; set; }
		IOccupancyType OccupancyType { get; set; }
		IApplicantLicenseCheckCollection ApplicantLicenseChecks { get; }
		Result UpdateApplication();
		Result UpdateMultipleApplications(ref ArrayList keys);
		Result UpdateProcessState(IStatusLog statusLog);
		Result UpdateStatusMilestoneForMultipleApplications(ArrayList keys, IStatusLog statusLog, bool bDifferentTypes);
	}

	public class ApplicationType : BusinessComponent, IApplicationType
	{
		public int ApplicationTypeKey { get; set; }
		[DBColumn("APTYPE")] string ICommonApplicationType.ApplicationType { get; set; }
		public string Description { get; set; }
		public bool UseEstimation { get; set; }
		public bool IsForModelHomes { get; set; }
		public CDRAccountTypeConfiguration AccountTypeConfiguration { get; set; }
		public CDRRespAccountHolder RespAccountHolder { get; set; }
		public int AccountType { get; set; }
		public DateTime? EffectiveDate { get; set; }
		public DateTime? ExpireDate { get; set; }
		// The text that tells how an application of the type goes on.
		public string StandardOperatingProcedure { get; set; }
		// Whether a supervisor may move an application of the type past a milestone.
		public bool HasSupervisorOverride { get; set; }
		protected override string[] IdProperties { get { return new[] { "ApplicationType" }; } }

		// The key that stands for no type.
		public const int DefaultKey = 1;

		// No expiry date is the earliest date.
		DateTime IApplicationType.ExpireDate { get { return ExpireDate ?? DateTime.MinValue; } }

		public IApplicationDetailTypeCollection ApplicationDetailTypes { get { return Children<ApplicationDetailTypeCollection>("ApplicationType", ApplicationTypeKey); } }

		// What a constraint of one of the type's milestones sets for that control; not set where none does.
		public CDRConstraintsEnum GetConstraintSetting(CDRConstraintControlEnum control)
		{
			Constraint constraint = Store.Records("Constraint").Values.Select(record => { Constraint c = new Constraint(); c.Fill(record); return c; })
				.FirstOrDefault(c => c.ConstraintControlType == control && c.Milestone.ApplicationType.ApplicationTypeKey == ApplicationTypeKey);
			return constraint == null ? CDRConstraintsEnum.kPassThrough : constraint.Setting;
		}
	}

	public class StatusCode : BusinessComponent, IStatusCode
	{
		public string Code { get; set; }
		public string Description { get; set; }
		public DateTime? EffectiveDate { get; set; }
		public DateTime? ExpireDate { get; set; }
		public int StatusCodeKey { get; set; }
		protected override string[] IdProperties { get { return new[] { "Code" }; } }
	}

	// A kind of condition that applications of a type may be given.
	public interface IConditionTypeBase : IComponent
	{
		bool IsSupervisorApprovalRequired { get; }
	}

	public interface IConditionType : IConditionTypeBase
	{
		int ConditionTypeKey { get; set; }
		string Code { get; set; }
		IApplicationType ApplicationType { set; }
		Result ValidateConditionType();
	}

	public class ConditionType : BusinessComponent, IConditionType
	{
		public int ConditionTypeKey { get; set; }
		public string Code { get; set; }
		public string Description { get; set; }
		public IApplicationType ApplicationType { get; set; }
		public DateTime? EffectiveDate { get; set; }
		public DateTime? ExpireDate { get; set; }
		public bool IsSupervisorApprovalRequired { get; set; }

		// Finds the type of this code among the application type's condition types; NoDataFound where it is not one.
		public Result ValidateConditionType()
		{
			ConditionType found = Store.Records(Entity).Values.Select(record => { ConditionType type = new ConditionType(); type.Fill(record); return type; })
				.FirstOrDefault(type => Equal(type.Code, Code) && type.ApplicationType.ApplicationTypeKey == ApplicationType.ApplicationTypeKey);
			if (found == null) return Result.NoDataFound;
			ConditionTypeKey = found.ConditionTypeKey;
			return Result.Success;
		}
	}

	// A milestone of an application type, and the application status that goes with it.
	public class ApplicationProcessState : BusinessComponent, IApplicationProcessState
	{
		public string Code { get; set; }
		public string Description { get; set; }
		public IApplicationType ApplicationType { get; set; }
		public IStatusCode BuildingApplicationStatus { get; set; }
		public int ProcessStateKey { get; set; }
		public string Comments { get; set; }
		protected override string[] IdProperties { get { return new[] { "Code", "ApplicationType" }; } }

		// The last milestone of its type: none follows it.
		public bool IsCompletedProcessState
		{
			get
			{
				return !Store.Records(Entity).Values.Any(r => r.ContainsKey("ApplicationType") && Converter.CastToInt(r["ApplicationType"]) == ApplicationType.ApplicationTypeKey
					&& Converter.CastToInt(r["ProcessStateKey"]) > ProcessStateKey);
			}
		}

		// The first milestone of its type.
		public bool IsInitialProcessState
		{
			get
			{
				ApplicationProcessState first = new ApplicationProcessState();
				first.ApplicationType.ApplicationTypeKey = ApplicationType.ApplicationTypeKey;
				first.Load();
				return first.ProcessStateKey == ProcessStateKey;
			}
		}

		public IEnumerable ProcessStateStatusChecks { get { return Children<ProcessStateStatusCheckCollection>("ProcessState", ProcessStateKey); } }
	}

	// A status code that applications of a type may take.
	public class StatusCodeLink : BusinessComponent, IStatusCodeLink
	{
		public IStatusCode StatusCode { get; set; }
		public IApplicationType BuildingTypeKey { get; set; }
		public int StatusCodeLinkKey { get; set; }
	}

	public class StatusCodeLinkCollection : ComponentCollection<IStatusCodeLink>, IStatusCodeLinkCollection
	{
		public int BuildingTypeKey { get; set; }
	}

	public class StatusCodeCollection : ComponentCollection<IStatusCode>, IStatusCodeCollection
	{
	}

	public class StatusLogCollection : ComponentCollection<StatusLog>
	{
		public int BuildingApplicationKey { get; set; }
	}

	// A change of an application's status and milestone.
	public class StatusLog : BusinessComponent, IStatusLog
	{
		public int StatusLogKey { get; set; }
		public int BuildingApplicationKey { get; set; }
		public string StatusCode { get; set; }
		public string ProcessState { get; set; }
		public string Comments { get; set; }
		public DateTime? LogDate { get; set; }
	}

	public class BuildingApplication : BusinessComponent, IBuildingApplication
	{
		// The key that stands for no application.
		public const int DEFAULTKEY = 1;

		public string ApplicationNumber { get; set; }
		public IApplicationType ApplicationType { get; set; }
		[DBColumn("BLDGAPPLSTATUS", "Code")] public IStatusCode BuildingApplicationStatus { get; set; }
		public IApplicationProcessState ProcessState { get; set; }
		[DBColumn("APBLDGKEY")] public int BuildingApplicationKey { get; set; }
		public IAddress Address { get; set; }
		public IApplication Application { get; set; }
		public IWorkType WorkType { get; set; }
		public IOccupancyType OccupancyType { get; set; }
		public DateTime ExpireDateTime { get; set; }
		public DateTime TempCOOIssuedDate { get; set; }
		public string ProjectNumber { get; set; }
		public IParcel Parcel { get; set; }
		public IPropertyInformation Property { get; set; }
		public IBaseAsset Asset { get; set; }
		public FloorDetail BuildingFloor { get; set; }
		public RoomDetail BuildingRoom { get; set; }
		public double LinearFromFeet { get; set; }
		public double LinearFromMeters { get; set; }
		public double LinearToFeet { get; set; }
		public double LinearToMeters { get; set; }
		public string Location { get; set; }
		public double XCoordinate { get; set; }
		public double YCoordinate { get; set; }
		public IModelHomeBatch ModelHomeBatch { get; set; }
		public Welririx.CDR.Project.IProjectApplication ModelHomeProject { get; set; }

		// The site of a model-home batch row, kept with the row only.
		private ILocation m_location = new Location();
		ILocation IBuildingApplication.ModelHomeLocation { get { return m_location; } set { m_location = value; } }

		public ModelCollection BuildingModels { get { return Collection<ModelCollection>(); } }

		// The title of the base model, and those of the options.
		public string BaseModel { get { return string.Join(", ", Titles(Welririx.CDR.Project.ModelType.Base)); } }
		public string ModelOptions { get { return string.Join(", ", Titles(Welririx.CDR.Project.ModelType.Option)); } }
		private IEnumerable<string> Titles(Welririx.CDR.Project.ModelType type)
		{
			return BuildingModels.Cast<IModel>().Where(m => m.ProjectModel.ModelType == type).Select(m => m.ProjectModel.ModelTitle);
		}

		public Welririx.CDR.Project.ProjectBuildingApplicationCollection AssociatedProjectApplications { get { return Collection<Welririx.CDR.Project.ProjectBuildingApplicationCollection>(); } }

		// Takes the other application's fields (its key too where asked) and its batch.
		public Result CopyFrom(IBuildingApplication other, bool keepKey)
		{
			int key = BuildingApplicationKey;
			Fill(((BusinessComponent)other).Record());
			if (!keepKey) BuildingApplicationKey = key;
			ModelHomeBatch = other.ModelHomeBatch;
			return Result.Success;
		}

		public Result CopyFrom(IBuildingApplication other) { return CopyFrom(other, false); }

		public IAssociatedPropertyCollection AssociatedProperties { get { return Collection<AssociatedPropertyCollection>(); } }
		public IApplicantCollection Applicants { get { return Collection<ApplicantCollection>(); } }

		public IPlanCopyCollection PlanCopies { get { return Collection<PlanCopyCollection>(); } }

		public IConditionCollection Conditions { get { return Collection<ConditionCollection>(); } }

		// A new condition of one of the application type's condition types.
		public Result AddCondition(ICondition condition)
		{
			condition.ConditionKey = 0;
			Result result = UpdateCondition(condition);
			if (result.IsSuccess) Conditions.Add(condition);
			return result;
		}

		public Result UpdateCondition(ICondition condition)
		{
			condition.BuildingApplication = this;
			condition.ConditionType.ApplicationType = ApplicationType;
			if (condition.ConditionType.ValidateConditionType().IsNoDataFound)
				return new Result(this, 5, ResultSeverity.Error, "Condition Type is not defined for the specified Application Type");
			condition.ConditionType.LoadByKey();
			condition.IsSupervisorRequired = condition.ConditionType.IsSupervisorApprovalRequired;
			return condition.Update();
		}

		// Deletes a condition of the application.
		public Result DeleteCondition(ICondition condition)
		{
			Condition stored = new Condition { ConditionKey = condition.ConditionKey };
			if (stored.LoadByKey().IsNoDataFound || stored.BuildingApplication.BuildingApplicationKey != BuildingApplicationKey) return Result.NoDataFound;
			return stored.Delete();
		}

		ICommonApplicationType ICommonApplication.CommonApplicationType { get { return ApplicationType; } }

		protected override void Loaded()
		{
			// an application in no model-home batch has the platform's empty batch, the key that stands for no record
			if (ModelHomeBatch.ModelHomeBatchKey == 0) ModelHomeBatch.ModelHomeBatchKey = ComponentBase.NullPrimaryKey;
			m_collections.Clear();
			m_planningConditions = null;
		}

		// The collections of the application's records (its sites, applicants, models, …), each loaded once for the
		// application's key, which its filter property holds.
		private readonly Dictionary<Type, IEnumerable> m_collections = new Dictionary<Type, IEnumerable>();

		private T Collection<T>(string filter = "BuildingApplication") where T : IEnumerable, new()
		{
			IEnumerable loaded;
			if (!m_collections.TryGetValue(typeof(T), out loaded) || Converter.CastToInt(typeof(T).GetProperty(filter).GetValue(loaded)) != BuildingApplicationKey)
				m_collections[typeof(T)] = loaded = Children<T>(filter, BuildingApplicationKey);
			return (T)loaded;
		}

		// The collections saved with the application: the conditions are saved one at a time (AddCondition).
		private IEnumerable<IEnumerable> SavedCollections { get { return m_collections.Values.Where(c => !(c is ConditionCollection)).ToList(); } }
		public decimal Valuation { get; set; }
		public DepositAccountCollection DepositAccounts { get { return Children<DepositAccountCollection>(); } }
		public string ApplicationName { get; set; }
		public string DescriptionOfWork { get; set; }
		public double BuildingArea { get; set; }
		public decimal CalculatedValuation { get; set; }
		public decimal ActualValuation { get; set; }
		public int NumberOfPages { get; set; }
		public string Comments { get; set; }
		public IPriority Priority { get; set; }

		public IApplicationDetailTypeCollection ApplicationDetails { get { return Collection<ApplicationDetailCollection>("BuildingApplicationKey"); } }

		// A detail of each kind that the type asks for when an application starts.
		public Result AddStartApplicationDetails()
		{
			ApplicationDetailTypeCollection types = new ApplicationDetailTypeCollection { ApplicationType = ApplicationType.ApplicationTypeKey };
			types.Load();
			foreach (ApplicationDetailType type in types.Cast<ApplicationDetailType>().Where(t => t.IsShownInStartApplication && t.IsEffective))
				ApplicationDetails.Add(new ApplicationDetail { ApplicationDetailType = type, BuildingApplicationKey = BuildingApplicationKey });
			return Result.Success;
		}

		public BuildingPlanningApplicationCollection AssociatedPlanningApplications { get { return Collection<BuildingPlanningApplicationCollection>(); } }

		// The associated sites the user added, and those linked to the primary site.
		public SiteCollection AssociatedSites { get { return new SiteCollection((AssociatedPropertyCollection)AssociatedProperties, false); } }
		public SiteCollection LinkedSites { get { return new SiteCollection((AssociatedPropertyCollection)AssociatedProperties, true); } }

		// The applicants besides the primary one.
		public ApplicantCollection OtherApplicants
		{
			get
			{
				ApplicantCollection others = new ApplicantCollection();
				foreach (IApplicant applicant in Applicants) if (!applicant.IsPrimaryApplicant) others.Add(applicant);
				return others;
			}
		}

		// The sites linked to the primary site join the associated ones.
		public Result FillAssociatedProperties() { return FillLinkedProperties(); }

		// The owners of that site: the land records of the stand-in keep none.
		public Result FillPrimarySiteCurrentOwners(ApplicationSiteOption site, int key) { return Result.Success; }

		// Takes back what an estimate put into the job description.
		public Result ClearEstimatedValuation()
		{
			BuildingArea = 0;
			CalculatedValuation = 0;
			return Result.Success;
		}

		// The agency's data miners of that event: the stand-in's agency has none.
		public Result ProcessesDataMiners(string eventName, string kind) { return Result.Success; }

		// Loads the application of that number; one that is not there gives the invalid-application code.
		public Result CheckInDatabase()
		{
			Result result = LoadByID();
			return result.IsNoDataFound ? new Result(this, ResultCode.CDR_INVALID_PLANNINGAPPL, ResultSeverity.Validation, "No application " + ApplicationNumber) : result;
		}

		public bool AutoLoad { set { } }
		public int GroupKey { get; set; }
		public DateTime FinalizedDateTime { get; set; }

		public InspectionCollection Inspections { get { return Children<InspectionCollection>(); } }
		// The application's event log and the changes of its status.
		public LogCollection Logs { get { return Children<LogCollection>("BuildingApplication"); } }
		public StatusLogCollection StatusLogs { get { return Children<StatusLogCollection>(); } }
		public ReviewCollection Reviews { get { return Children<ReviewCollection>(); } }

		// The planning conditions, loaded once for the application's key.
		private PlanningConditionCollection m_planningConditions;
		public PlanningConditionCollection PlanningConditions
		{
			get { return m_planningConditions ?? (m_planningConditions = Children<PlanningConditionCollection>("BuildingApplication", BuildingApplicationKey)); }
		}

		// Voids the application's payment: its fees are unpaid again.
		public Result VoidPayment(IFeePayment payment)
		{
			FeePayment stored = new FeePayment { PaymentKey = payment.PaymentKey };
			if (stored.LoadByKey().IsNoDataFound || stored.Application != Application.ApplicationKey) return Result.NoDataFound;
			stored.PaymentStatus = PaymentStatus.VOID;
			Result result = stored.Save();
			Fee fee = new Fee { FeeKey = stored.Fee };
			if (!fee.LoadByKey().IsNoDataFound)
			{
				fee.Paid = "N";
				result += fee.Save();
			}
			return result;
		}
		public int PropertyConveyance { get; set; }
		public int PropertyCraneDerrick { get; set; }
		public int PropertyEquipment { get; set; }
		public int PropertyFacade { get; set; }
		public int PropertyMaterial { get; set; }
		public int PropertyOccupancyKey { get; set; }
		public int PropertyVessel { get; set; }


		public ValuationCollection Valuations { get { return Collection<ValuationCollection>(); } }
		public int NumberOfPlans { get; set; }
		public decimal DeclaredValuation { get; set; }

		public IApplicantLicenseCheckCollection ApplicantLicenseChecks { get { return Children<ApplicantLicenseCheckCollection>("BuildingApplication", BuildingApplicationKey); } }

		// Saves the application, its work and occupancy types found by their codes, and, where its collections are
		// processed too, its sites, applicants, valuations and plan copies.
		public Result UpdateApplication()
		{
			if (WorkType.Code.Trim().Length > 0) ((WorkType)WorkType).LoadByID();
			if (OccupancyType.Code.Trim().Length > 0) ((OccupancyType)OccupancyType).LoadByID();
			if (Priority.Code.Trim().Length > 0) ((Priority)Priority).LoadByID();
			Result result = Save();
			if (!m_processCollections) return result;
			foreach (IEnumerable collection in SavedCollections)
			{
				foreach (BusinessComponent item in collection)
				{
					PropertyInfo owner = Property(item.GetType(), "BuildingApplication") ?? Property(item.GetType(), "BuildingApplicationKey");
					owner.SetValue(item, owner.PropertyType == typeof(int) ? (object)BuildingApplicationKey : this);
					result += item.Save();
				}
				(collection.GetType().GetProperty("BuildingApplication") ?? collection.GetType().GetProperty("BuildingApplicationKey")).SetValue(collection, BuildingApplicationKey);
			}
			return result;
		}

		// Saves the application as a new one, with the next number of the year, at its type's first milestone with the
		// status linked to it, with a CDR application record of its own, its collections and the planning conditions
		// copied to it.
		public Result AddApplication()
		{
			string year = "B" + ServerApplication.GetDateToday().Year + "-";
			int last = Store.Records(Entity).Values.Select(fields => Converter.CastToString(fields["ApplicationNumber"]))
				.Where(number => number.StartsWith(year)).Select(number => Converter.CastToInt(number.Substring(year.Length))).DefaultIfEmpty(0).Max();
			BuildingApplicationKey = 0;
			ApplicationNumber = year + (last + 1).ToString("0000");
			ApplicationProcessState first = Milestones().FirstOrDefault();
			if (first != null)
			{
				ProcessState = first;
				BuildingApplicationStatus = first.BuildingApplicationStatus;
			}
			foreach (PlanCopy copy in ((Application)Application).PlanCopies) PlanCopies.Add(copy);
			Application record = new Application { CDRProductFamily = CDRProductFamily.Building, Account = Application.Account };
			Result result = record.Save() + ((Application)Application).SaveCopies(record.ApplicationKey);
			Application = record;
			m_processCollections = true;
			// what the application holds is new with it, whatever keys the screen numbered it by
			foreach (IEnumerable collection in SavedCollections)
				foreach (BusinessComponent item in collection) item.KeyValue = 0;
			result += UpdateApplication();
			foreach (PlanningCondition condition in m_newPlanningConditions)
			{
				condition.BuildingApplication = BuildingApplicationKey;
				result += condition.Save();
			}
			m_newPlanningConditions.Clear();
			return result;
		}

		// The application's primary applicant.
		public Result GetPrimaryApplicant(ref ICommonApplicant primary)
		{
			IApplicant found;
			Result result = Applicants.GetPrimaryApplicant(out found);
			if (found != null) primary = found;
			return result;
		}

		// Gives the other application this one's primary site (unless only the associated sites are asked for) and, where
		// asked, copies of its associated sites.
		public Result CopySites(IBuildingApplication application, bool copySites, bool associatedOnly)
		{
			if (!associatedOnly)
				foreach (string part in new[] { "Address", "Parcel", "Property", "Asset" })
				{
					int key = ((BusinessComponent)GetPath(this, part)).KeyValue;
					if (key > 1) ((BusinessComponent)GetPath(application, part)).KeyValue = key;
				}
			if (copySites)
				foreach (AssociatedProperty site in AssociatedProperties)
				{
					AssociatedProperty copy = new AssociatedProperty();
					copy.CopyFrom(site);
					copy.AssociatedPropertyKey = application.AssociatedProperties.NextAvailableKey;
					application.AssociatedProperties.Add(copy);
				}
			return Result.Success;
		}

		public Result CopySites(IBuildingApplication application, bool copySites) { return CopySites(application, copySites, false); }

		// The land records of the stand-in keep no owners: a new site brings no applicants.
		public Result FillPrimarySiteCurrentOwners() { return Result.Success; }

		// The stand-in keeps no agency records of an application.
		public Result ClearAgencyChildren() { return Result.Success; }

		// Copies of the source's planning conditions, saved when the application is added.
		private readonly List<PlanningCondition> m_newPlanningConditions = new List<PlanningCondition>();
		public Result GroupAppPlanningConditions(IBuildingApplication source)
		{
			IPlanningConditionCollection conditions = new PlanningConditionCollection();
			Result result = source.LoadNewPlanningConditions(ref conditions);
			foreach (PlanningCondition condition in conditions)
			{
				PlanningCondition copy = new PlanningCondition();
				copy.Fill(condition.Record());
				copy.PlanningConditionKey = 0;
				m_newPlanningConditions.Add(copy);
			}
			return result.IsNoDataFound ? Result.Success : result;
		}

		// Copies of the source's plan copies, saved with the application.
		public Result GroupAddPlanCopies(IBuildingApplication source)
		{
			foreach (PlanCopy copy in source.PlanCopies)
			{
				PlanCopy added = new PlanCopy();
				added.Fill(copy.Record());
				added.PlanCopyKey = 0;
				PlanCopies.Add(added);
			}
			return Result.Success;
		}

		// Links the application to the parents and the children of its source.
		public Result GroupAddParentChildLinks(ArrayList parents, ArrayList children)
		{
			Result result = Result.Success;
			foreach (int parent in parents)
			{
				ParentChildRelationship relationship = new ParentChildRelationship { ChildApplication = this };
				relationship.ParentApplication.BuildingApplicationKey = parent;
				result += relationship.AddParentChildRelationship();
			}
			foreach (int child in children)
			{
				ParentChildRelationship relationship = new ParentChildRelationship { ParentApplication = this };
				relationship.ChildApplication.BuildingApplicationKey = child;
				result += relationship.AddParentChildRelationship();
			}
			return result;
		}

		public Result Update() { return Save(); }

		// Adds the sites linked to the primary one (an address's parcel and property, a parcel's addresses and property,
		// a property's parcels and addresses), but not the primary itself nor a site the list holds already.
		public Result FillLinkedProperties()
		{
			var linked = new List<Tuple<ApplicationSiteOption, int>>();
			if (Address.AddressKey > 1)
			{
				linked.Add(Tuple.Create(ApplicationSiteOption.Parcel, Holder("Address", Address.AddressKey, "Parcel")));
				linked.Add(Tuple.Create(ApplicationSiteOption.Property, Holder("Address", Address.AddressKey, "Property")));
			}
			else if (Property.PropertyKey > 1)
			{
				linked.AddRange(Held("Parcel", "Property", Property.PropertyKey).Select(key => Tuple.Create(ApplicationSiteOption.Parcel, key)));
				linked.AddRange(Held("Address", "Property", Property.PropertyKey).Select(key => Tuple.Create(ApplicationSiteOption.Address, key)));
			}
			else if (Parcel.ParcelKey > 1)
			{
				linked.AddRange(Held("Address", "Parcel", Parcel.ParcelKey).Select(key => Tuple.Create(ApplicationSiteOption.Address, key)));
				linked.Add(Tuple.Create(ApplicationSiteOption.Property, Holder("Parcel", Parcel.ParcelKey, "Property")));
			}
			foreach (var site in linked.Where(site => site.Item2 > 1))
			{
				AssociatedProperty property = new AssociatedProperty { Type = site.Item1, isLinkedLocation = true };
				BusinessComponent part = (BusinessComponent)GetPath(property, Converter.CastToString(site.Item1));
				part.KeyValue = site.Item2;
				part.LoadByKey();
				if (!isAssocPropADuplicate(property).IsNoDataFound) continue;
				property.AssociatedPropertyKey = AssociatedProperties.NextAvailableKey;
				AssociatedProperties.Add(property);
			}
			return Result.Success;
		}

		// The key that the record of that entity and key holds in the field (the parcel of an address).
		private static int Holder(string entity, int key, string field)
		{
			Dictionary<string, object> record;
			return Store.Records(entity).TryGetValue(key, out record) && record.ContainsKey(field) ? Converter.CastToInt(record[field]) : 0;
		}

		// The keys of the records of that entity whose field holds the key (the addresses of a parcel).
		private static IEnumerable<int> Held(string entity, string field, int key)
		{
			return Store.Records(entity).Where(r => r.Value.ContainsKey(field) && Converter.CastToInt(r.Value[field]) == key).Select(r => r.Key);
		}

		// Success where another of the application's sites is the same site; NoDataFound where none is.
		public Result isAssocPropADuplicate(IAssociatedProperty site)
		{
			AssociatedProperty candidate = (AssociatedProperty)site;
			return AssociatedProperties.Cast<AssociatedProperty>().Any(other => other.AssociatedPropertyKey != candidate.AssociatedPropertyKey
				&& other.Type == candidate.Type && other.SiteKey == candidate.SiteKey) ? Result.Success : Result.NoDataFound;
		}

		// Billing is not part of the stand-in: there is no account to move transactions between.
		public Result ProcessBillingAccountTransfer(ISupervisorApproval approval, BillingAccountChangeTransferType transferType)
		{
			return new Result(this, 3, ResultSeverity.Error, "CDR Billing is not licensed");
		}

		// Gives each application what is set on this one; the keys left are those of the applications whose occupancy type
		// is not one of their work type's.
		public Result UpdateMultipleApplications(ref ArrayList keys)
		{
			Result result = Result.Success;
			string[] set = SetProperties().Where(name => name != "BuildingApplicationKey").ToArray();
			foreach (object key in keys.Cast<object>().ToList())
			{
				BuildingApplication application = new BuildingApplication { BuildingApplicationKey = Converter.CastToInt(key) };
				result += application.LoadByKey();
				foreach (string name in set)
				{
					PropertyInfo property = Property(GetType(), name);
					object value = property.GetValue(this);
					if (value is BusinessComponent)
						Property(GetType(), name).SetValue(application, Activator.CreateInstance(value.GetType()));
					BusinessComponent.SetPath(application, name + (value is BusinessComponent ? ".Code" : ""), value is BusinessComponent ? GetPath(value, "Code") : value);
				}
				if (application.OccupancyType.Code.Trim().Length > 0 && !CDRUtils.ValidateFilterCode(CDRProductFamily.Building, CDRFilterCodeGroupType.Occupancy, application.WorkType.Code, application.OccupancyType.Code, null))
					continue;
				result += application.UpdateApplication();
				keys.Remove(key);
			}
			return result;
		}

		// The applications at this one's address.
		public Result LoadAPInfoByAddressKey(out DataSetPager applications)
		{
			DBOperativeCollection wheres = new DBOperativeCollection();
			wheres.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.Address.AddressKey", ComparisonOperator.Equals, Address.AddressKey));
			applications = new DataSetPager(wheres.Search(new BuildingApplication()));
			return Result.Success;
		}

		// The application's valuation is the sum of its valuations (the actual one where it has one).
		public Result UpdateApplicationValuation()
		{
			Valuation = Store.Records("Valuation").Values.Where(v => Converter.CastToInt(v["BuildingApplication"]) == BuildingApplicationKey)
				.Sum(v => Converter.CastToDecimal(v.ContainsKey("ActualValuation") && Converter.CastToDecimal(v["ActualValuation"]) != 0 ? v["ActualValuation"] : v["CalculatedValuation"]));
			return Save();
		}

		// The relationships where the application is the child, and those where it is the parent.
		public IParentChildRelationshipCollection ParentRelationships { get { return Children<ParentChildRelationshipCollection>("ChildApplication", BuildingApplicationKey); } }
		public IParentChildRelationshipCollection ChildrenRelationships { get { return Children<ParentChildRelationshipCollection>("ParentApplication", BuildingApplicationKey); } }

		// The planning conditions of the application.
		public Result LoadNewPlanningConditions(ref IPlanningConditionCollection conditions)
		{
			((PlanningConditionCollection)conditions).BuildingApplication = BuildingApplicationKey;
			return conditions.Load();
		}

		// Gives the application a copy of each planning condition.
		public Result AddNewPlanningConditions(IPlanningConditionCollection conditions)
		{
			Result result = Result.Success;
			foreach (PlanningCondition condition in conditions)
			{
				PlanningCondition copy = new PlanningCondition();
				copy.Fill(condition.Record());
				copy.PlanningConditionKey = 0;
				copy.BuildingApplication = BuildingApplicationKey;
				result += copy.Save();
			}
			return result;
		}

		// The groups the application is in, through its CDR application record.
		public IEnumerable ApplicationGroupLinks { get { return Children<ApplicationGroupLinkCollection>("Application", Application.ApplicationKey); } }
		protected override string[] IdProperties { get { return new[] { "ApplicationNumber" }; } }

		// Removes the application with its sites and applicants; its fees stay on its CDR application record.
		public Result DeleteApplication()
		{
			foreach (string entity in new[] { "AssociatedProperty", "Applicant" })
				foreach (int key in Store.Records(entity).Where(r => Converter.CastToInt(r.Value["BuildingApplication"]) == BuildingApplicationKey).Select(r => r.Key).ToList())
					Store.Records(entity).Remove(key);
			return Delete();
		}

		// Moves the application on to the next milestone of its type, with the status that goes with it, once every status
		// check of its milestone is met.
		// The stored application goes on, as the server reads it.
		public Result ProcessNextState()
		{
			if (BuildingApplicationKey > 1) LoadByKey();
			DataTable status = null;
			CheckApplicationStatus(false, ref status, new ArrayList());
			if (status.Rows.Cast<DataRow>().Any(row => (string)row[0] != "Successful")) return Result.Success;
			IApplicationProcessState next;
			if (GetNextProcessState(out next).IsNoDataFound) return Result.NoDataFound;
			ProcessState = next;
			BuildingApplicationStatus = next.BuildingApplicationStatus;
			return UpdateProcessState(new StatusLog { Comments = "Next milestone" });
		}

		// The milestone of the application's type after its current one; NoDataFound where there is none.
		public Result GetNextProcessState(out IApplicationProcessState next)
		{
			next = Milestones().FirstOrDefault(state => state.ProcessStateKey > ProcessState.ProcessStateKey);
			return next == null ? Result.NoDataFound : Result.Success;
		}

		// Moves the application on to its next milestone, whatever its status checks, as a supervisor approves: the
		// approval is kept and the status log names the supervisor.
		public Result ProcessNextState(ISupervisorApproval approval)
		{
			IApplicationProcessState next;
			if (GetNextProcessState(out next).IsNoDataFound)
				return new Result(this, 4, ResultSeverity.Error, "The application has no next milestone.");
			SupervisorApproval record = (SupervisorApproval)approval;
			record.BuildingApplication = BuildingApplicationKey;
			record.MilestoneFrom = ProcessState;
			record.MilestoneTo = next;
			record.ApprovalDateTime = ServerApplication.GetDateNow();
			Result result = record.Save();
			ProcessState = next;
			BuildingApplicationStatus = next.BuildingApplicationStatus;
			return result + UpdateProcessState(new StatusLog { Comments = "Supervisor override by " + approval.Supervisor.UserName });
		}

		// The milestones of the application's type, in their order.
		private IEnumerable<ApplicationProcessState> Milestones()
		{
			return Store.Records("ApplicationProcessState").Where(r => Converter.CastToInt(r.Value["ApplicationType"]) == ApplicationType.ApplicationTypeKey).Select(r =>
			{
				ApplicationProcessState state = new ApplicationProcessState();
				state.Fill(r.Value);
				return state;
			});
		}

		public bool IsCurrentMilestoneValid()
		{
			return Milestones().Any(state => state.ProcessStateKey == ProcessState.ProcessStateKey);
		}

		// Whether UpdateApplication saves the collections (the sites) with the application.
		private bool m_processCollections;
		public bool ProcessCollectionsRecursively { set { m_processCollections = value; } }

		// A row for a current milestone that is not one of the application's type; the status checks of the current
		// milestone (of every milestone of the type with showAll), a row each, "Successful"
		// where every item it checks passes, followed by a row for each item: status, title, item description, item status,
		// type, key ("0" on the milestone's row), DP description, milestone key, assigned to, due date, SOP, item type,
		// series number, partial.
		public Result CheckApplicationStatus(bool showAll, ref DataTable status, ArrayList caseStatusCodes)
		{
			status = new DataTable();
			foreach (string column in new[] { "Status", "Title", "ItemDescription", "ItemStatus", "Type", "Key", "DPDesc", "ProcessStateKey", "AssignedTo", "DueDate", "Sop", "ItemType", "SeriesNum", "IsPartial" })
				status.Columns.Add(column, typeof(string));
			if (ProcessState.ProcessStateKey > 1 && !IsCurrentMilestoneValid())
				status.Rows.Add("Failed", "Milestone", "Milestone " + ProcessState.Code + " is not one of type " + ApplicationType.ApplicationType, "Pending", "Formula", "0", "", ProcessState.ProcessStateKey, "", "", "", "", "", "");
			foreach (ApplicationProcessState milestone in Milestones().Where(state => showAll || state.ProcessStateKey == ProcessState.ProcessStateKey))
				foreach (ProcessStateStatusCheck check in milestone.ProcessStateStatusChecks)
				{
					if (!check.IsEffective) continue;
					string type;
					var items = CheckedItems(check.CheckType, out type);
					bool met = items.All(item => item.Item4);
					status.Rows.Add(met ? "Successful" : "Failed", milestone.Description, type, met ? "Successful" : "Failed", type, "0", "", milestone.ProcessStateKey, "", "", "", "", "", "");
					foreach (var item in items)
						status.Rows.Add(item.Item4 ? "Successful" : "Failed", milestone.Description, item.Item2, item.Item3, type, item.Item1, "", milestone.ProcessStateKey, "", "", "", type, "", "");
				}
			return Result.Success;
		}

		// The items of the application that a check looks at: key, description, status, and whether it passes.
		private List<Tuple<int, string, string, bool>> CheckedItems(BuildingCheckType checkType, out string type)
		{
			string entity = null;
			string[] passing = new string[0];
			switch (checkType)
			{
				case BuildingCheckType.FeeA: type = "Fee"; entity = "Fee"; passing = new[] { "Y" }; break;
				case BuildingCheckType.ConditionA:
				case BuildingCheckType.ConditionC: type = "Condition"; entity = "Condition"; passing = new[] { "True" }; break;
				case BuildingCheckType.Inspection: type = "Inspection"; entity = "Inspection"; passing = new[] { "Passed" }; break;
				case BuildingCheckType.Review: type = "Review"; entity = "Review"; passing = new[] { "Passed", "Approved" }; break;
				case BuildingCheckType.ProfLicense:
					// The required licences: each met while its licence is active and not expired.
					type = "Required License";
					DateTime today = ServerApplication.GetDateToday();
					return ApplicantLicenseChecks.Cast<IApplicantLicenseCheck>().Select(check => check.RequiredContractorLicense).Select(license =>
					{
						string state = license.IsInactive ? "Inactive" : license.ExpireDate < today ? "Expired" : "Active";
						return Tuple.Create(license.ContractorsLicenseKey, license.LicenseNumber, state, state == "Active");
					}).ToList();
				case BuildingCheckType.OpenCases: type = "Open Case"; break;
				default: type = "Formula"; break;
			}
			var items = new List<Tuple<int, string, string, bool>>();
			if (entity == null) return items;
			string owner = entity == "Fee" ? "Application" : entity == "Condition" ? "BuildingApplication" : "BuildingApplicationKey";
			int ownerKey = entity == "Fee" ? Application.ApplicationKey : BuildingApplicationKey;
			Func<Dictionary<string, object>, string, string> field = (record, name) => record.ContainsKey(name) ? Converter.CastToString(record[name]) : "";
			foreach (var record in Store.Records(entity).Where(r => field(r.Value, owner) == ownerKey.ToString()))
			{
				string state = entity == "Condition" ? ConvertTo(field(record.Value, "IsApproved"), typeof(bool)).ToString() : field(record.Value, entity == "Fee" ? "Paid" : "Status");
				string text = entity == "Fee" ? (state == "Y" ? "Paid" : "Unpaid") : entity == "Condition" ? (state == "True" ? "Approved" : "Not approved") : state;
				items.Add(Tuple.Create(record.Key, field(record.Value, "Description"), text, passing.Contains(state)));
			}
			return items;
		}

		// Gives the application the status and the milestone (of its type) that their codes name, and logs the change.
		public Result UpdateProcessState(IStatusLog statusLog)
		{
			ProcessState.ApplicationType = ApplicationType;
			if (ProcessState.Code.Trim().Length > 0 && !Found(ProcessState.LoadByID()))
				return new Result(this, 1, ResultSeverity.Error, "Milestone " + ProcessState.Code + " does not exist for type " + ApplicationType.ApplicationType);
			if (!Found(BuildingApplicationStatus.LoadByID()))
				return new Result(this, 2, ResultSeverity.Error, "Status " + BuildingApplicationStatus.Code + " does not exist");
			Result result = Save();
			StatusLog log = (StatusLog)statusLog;
			log.StatusLogKey = 0;
			log.BuildingApplicationKey = BuildingApplicationKey;
			log.StatusCode = BuildingApplicationStatus.Code;
			log.ProcessState = ProcessState.Code;
			log.LogDate = ServerApplication.GetDateToday();
			return result + log.Save();
		}

		// Gives each application the status set here where one is, and, for applications of one type, the milestone too.
		public Result UpdateStatusMilestoneForMultipleApplications(ArrayList keys, IStatusLog statusLog, bool bDifferentTypes)
		{
			Result result = Result.Success;
			foreach (object key in keys)
			{
				BuildingApplication application = new BuildingApplication { BuildingApplicationKey = Converter.CastToInt(key) };
				result += application.LoadByKey();
				if (BuildingApplicationStatus.Code.Length > 0) application.BuildingApplicationStatus.Code = BuildingApplicationStatus.Code;
				if (!bDifferentTypes && ProcessState.Code.Length > 0) application.ProcessState.Code = ProcessState.Code;
				result += application.UpdateProcessState(new StatusLog { Comments = ((StatusLog)statusLog).Comments });
			}
			return result;
		}

		private static bool Found(Result result) { return result.IsSuccess && !result.IsNoDataFound; }
	}
}
