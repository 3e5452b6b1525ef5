// Stand-in of the application server's CDR-wide and Property components (Welririx.CDR, Welririx.Property): each class is
// the component that its moniker names, over the in-memory store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR
{
	public enum CDRProductFamily : short
	{
		CDRPFUnknown = 0, Building = 1, Planning, Project, AssetManagement, Enforcement, License, Use, TradeLicense, CDRPFBuilding = Building,
		ComplianceCase = Enforcement, Licensing = License, Permits = Use, TradeLicensing = TradeLicense,
		kBuilding = Building, cdrPlanning = Planning, cdrProject = Project, cdrAssetManagement = AssetManagement,
		cdrEnforcement = Enforcement, cdrLicense = License, cdrUse = Use, cdrTradeLicense = TradeLicense
	}

	// The filter lists, each named by the list its codes come under: work types (of an application type), occupancy
	// types (of a work type), occupancy types of an application type.
	public enum CDRFilterCodeGroupType
	{
		WorkType = 1, Occupancy, ApplTypeOccType,
		PermitWorkType = WorkType, kApplicationType = WorkType,
		PermitOccupancyType = Occupancy, kWorkType = Occupancy,
		kApplicationTypeOccupancyType = ApplTypeOccType,
		cdrFilterTypeWorkType = WorkType, cdrFilterTypeWorkTypeToOccType = Occupancy, cdrFilterTypeAppTypeToOccType = ApplTypeOccType,
		GenCDRBuilding = WorkType, ApplTypeWorkType = WorkType, GenCDSub = Occupancy, WorkTypeOccType = Occupancy, GenBreakdownCode = ApplTypeOccType
	}

	// What a constraint of a milestone governs: the application, or one field of the job description.
	public enum CDRConstraintControlEnum
	{
		Application = 1, kCustomConstraint3 = 3, kCustomConstraint4, kCustomConstraint6 = 6, kCustomConstraint7, kCustomConstraint8,
		kCustomConstraint9, kCustomConstraint10, kCustomConstraint11, kCustomConstraint12, kCustomConstraint13,
		Site, AssociatedSites, View, Asset, cdrAsset = Asset,
		Applicants, AssocApplicants, BuildingArea, CalculatedValuation, Comment, DeclaredValuation, DesiredJobDescription,
		LinkedSite, NumberOfPages, NumberOfPlans, OccupancyTypeRef, PriorityRef, PropertyTypeSite, WorkTypeRef
	}

	// What a milestone's constraint does to an action or a field; not set is 0, no constraint.
	public enum CDRConstraintsEnum
	{
		kPassThrough = 0, RestrictAction, NotifyAndContinue, CancelAction, kSetRequired, kSetHidden, kSetReadOnly, kSetEnabled,
		Allowed = kPassThrough, Required = kSetRequired, NotVisible = kSetHidden, DisplayOnly = kSetReadOnly, NotRequired = kSetEnabled,
		PreventVisibility = kSetHidden, PreventUpdate = kSetReadOnly, cdrRequired = kSetRequired,
		Hide = kSetHidden, NotDisplayed = kSetHidden, Unlocked = kSetReadOnly,
		C_HIDE = kSetHidden, C_MANDATORY = kSetRequired, C_DISABLE = kSetReadOnly, Off = kPassThrough, Never = kSetHidden,
		Optional = kSetEnabled, Conditional = NotifyAndContinue
	}

	// The fields of the start screen that a type's constraints set (their numbers follow CDRConstraintControlEnum's).
	public enum CDRConstraintControl
	{
		PrimarySite = 101, AssociatedSites, PrimaryApplicant, WorkTypeCode, OccupancyTypeCode, PriorityCode, ApplicationName,
		BuildingArea, NumOfPlans, NumOfPages, DeclaredValuation, CalculatedValuation, EstimationName, Comment
	}

	// The tab a start screen opens on.
	public enum CDRStartTab { Location = 0, Applicant, JobDescription, Details, Sites = Location, Applicants = Applicant }

	// Which part of an application a site is.
	public enum ApplicationSiteOption
	{
		Generic = 0, Address = 1, Parcel, Property, Asset,
		cdrAsscAddress = Address, cdrAsscParcel = Parcel, cdrAsscPropInfo = Property, cdrAsscAsset = Asset,
		optAddress = Address, AddressKey = Address, PROPERTY = Property, PropertyKey = Property,
		ACTION_ADDRESS = Address, ACTION_PARCEL = Parcel, ACTION_PROPERTY = Property, ACTION_ASSET = Asset
	}

	// What moves to the new billing account when an application's account changes.
	public enum BillingAccountChangeTransferType
	{
		None, All, UnpaidBalance, NoTransactions = None, MoveTransactions = All, MoveUnpaidBalanceAmounts = UnpaidBalance
	}

	// The checks of a code against the filter lists.
	public static class CDRUtils
	{
		// True where the code is in the list of that group under the parent code (no parent code, no list).
		public static bool ValidateFilterCode(CDRProductFamily family, CDRFilterCodeGroupType group, string parentCode, string code, Welririx.Core.Security.User user)
		{
			if (parentCode.Trim().Length == 0) return false;
			FilterCode filter = new FilterCode { GroupType = group, ParentCode = parentCode, Code = code };
			return !filter.Load().IsNoDataFound;
		}

		// Asks before an applicant made primary takes the place of another primary applicant of the application: the
		// primary-change code (2290983); else a plain success.
		public static Result ValidateApplicants(ICommonApplication application, ICommonApplicationType type, ICommonApplicant applicant, CDRApplicantChangeAction action)
		{
			bool other = applicant.IsPrimary && ((Welririx.CDR.Building.IBuildingApplication)application).Applicants.Cast<ICommonApplicant>()
				.Any(a => a.IsPrimary && Converter.CastToInt(a.PrimaryKey) != Converter.CastToInt(applicant.PrimaryKey));
			return other ? new Result(2290983, ResultSeverity.Success, "The application has another primary applicant.") : Result.Success;
		}

		// Makes the applicant the application's responsible account holder.
		public static Result SetRespAccountHolder(ICommonApplication application, ICommonApplicant applicant, int accountType)
		{
			applicant.IsRespAccountHolder = true;
			return Result.Success;
		}

		// True where the work type is one of the application type's and the occupancy type one of the work type's.
		public static bool ValidateAppTypeWorkTypeOccTypeFilterCode(CDRProductFamily family, string applicationType, string workType, string occupancyType, Welririx.Core.Security.User user)
		{
			return ValidateFilterCode(family, CDRFilterCodeGroupType.WorkType, applicationType, workType, user)
				&& ValidateFilterCode(family, CDRFilterCodeGroupType.Occupancy, workType, occupancyType, user);
		}
	}

	// An application of any product family, as the CDR screens handle them alike.
	public interface ICommonApplication : IComponent
	{
		ICommonApplicationType CommonApplicationType { get; }
		IApplication Application { get; }
		Result GetPrimaryApplicant(ref ICommonApplicant primary);
	}

	// The keys that stand for no application, applicant or contact, and for a site of no kind.
	public static class ApplicationBase
	{
		public const int DEFAULTKEY = 1;
		public const int GENERICKEY = 1;
	}

	public static class ApplicantBase
	{
		public const int DEFAULTKEY = 1;
	}

	public static class ContactBase
	{
		public const int BOILERPLATEKEY = 1;
	}

	// Who is responsible for an application's billing account.
	public enum CDRRespAccountHolder { Optional = 1, Required, Agent }

	// How an application type's billing account is found.
	public enum CDRAccountTypeConfiguration { cdrAcctIDNone, cdrAcctID2Acct }

	public interface ICommonApplicationType : IComponent
	{
		string ApplicationType { get; set; }
		CDRRespAccountHolder RespAccountHolder { get; set; }
		int AccountType { get; }
	}

	// A contact on an application of any product family.
	public interface ICommonApplicant : IComponent
	{
		Welririx.Resources.IContact Contact { get; }
		bool IsPrimary { get; set; }
		bool IsRespAccountHolder { get; set; }
		ICommonApplication CommonApplication { get; set; }
		bool CompareApplicant(ICommonApplicant other);
	}

	// What a change does to an application's applicants.
	public enum CDRApplicantChangeAction { None, Add, Remove, Replace, diNewApplicant, diEditApplicant }

	public interface IApplication : IComponent
	{
		int ApplicationKey { get; set; }
		CDRProductFamily CDRProductFamily { get; set; }
		int Account { get; set; }
		bool ProcessCollectionsRecursively { set; }
		Result GroupAddAttachments(IApplication source);
		Result GroupAddBonds(IApplication source);
		IFeeCollection Fees { get; }
		Result LoadFeeTransactionsBilling(ref DataTable transactions);
		string ApplicationNumber { get; }
		FeePaymentCollection FeePayments { get; }
		decimal TotalUnpaidFees { get; }
		ApplicationAttachmentCollection ApplicationAttachments { get; }
		ApplicationPropertyCollection ApplicationProperties { get; }
		Welririx.CDR.Building.PlanCopyCollection PlanCopies { get; }
	}

	// What a payment did: paid a fee, was paid ahead of the fee, or was voided.
	public enum PaymentStatus { PAID = 1, ADVANCE_TOPAY, VOID }

	public interface IFeePayment : IComponent
	{
		int PaymentKey { get; set; }
		PaymentStatus PaymentStatus { get; }
	}

	// A payment of a fee of an application.
	public class FeePayment : BusinessComponent, IFeePayment
	{
		public int PaymentKey { get; set; }
		public int Application { get; set; }
		public int Fee { get; set; }
		public decimal Amount { get; set; }
		public PaymentStatus PaymentStatus { get; set; }
	}

	public class FeePaymentCollection : ComponentCollection<IFeePayment>
	{
		public int Application { get; set; }
	}

	public interface IBondApplication : IComponent
	{
		int BondApplicationKey { get; set; }
		Result DeleteBondApplication();
	}

	// A bond posted for an application.
	public class BondApplication : BusinessComponent, IBondApplication
	{
		public int BondApplicationKey { get; set; }
		public int Application { get; set; }
		public string BondNumber { get; set; }
		public decimal Amount { get; set; }

		public Result DeleteBondApplication() { return Delete(); }
	}

	public class BondApplicationCollection : ComponentCollection<IBondApplication>
	{
		public int Application { get; set; }
	}

	// What every CDR application has: its attachments.
	public interface IApplicationBase : IApplication
	{
	}

	// A document attached to an application.
	public class Attachment : BusinessComponent
	{
		public int AttachmentKey { get; set; }
		public string AttachmentID { get; set; }
	}

	public interface IApplicationAttachment : IComponent
	{
		Attachment Attachment { get; }
	}

	public class ApplicationAttachment : BusinessComponent, IApplicationAttachment
	{
		public int ApplicationAttachmentKey { get; set; }
		public int Application { get; set; }
		public Attachment Attachment { get; set; }
	}

	public class ApplicationAttachmentCollection : ComponentCollection<IApplicationAttachment>
	{
		public int Application { get; set; }
	}

	// A property (land record) that an application is on.
	public interface IApplicationProperty : IComponent
	{
		Welririx.Property.IPropertyInformation Property { get; }
	}

	public class ApplicationProperty : BusinessComponent, IApplicationProperty
	{
		public int ApplicationPropertyKey { get; set; }
		public int Application { get; set; }
		public Welririx.Property.IPropertyInformation Property { get; set; }
	}

	public interface IApplicationPropertyCollection : IEnumerable
	{
		Result Add(IApplicationProperty item);
	}

	public class ApplicationPropertyCollection : ComponentCollection<IApplicationProperty>, IApplicationPropertyCollection
	{
		public int Application { get; set; }
	}

	// The record that every CDR application (building, planning, project) has, and that groups and fees refer to.
	public class Application : BusinessComponent, IApplicationBase
	{
		public int ApplicationKey { get; set; }
		public CDRProductFamily CDRProductFamily { get; set; }
		public int Account { get; set; }

		// The key of the application of its family that has this record.
		public int ProductKey
		{
			get
			{
				return Store.Records("BuildingApplication").Where(r => r.Value.ContainsKey("Application") && Converter.CastToInt(r.Value["Application"]) == ApplicationKey && ApplicationKey > 1)
					.Select(r => r.Key).FirstOrDefault();
			}
		}

		// The number of the application of its family that has this record.
		public string ApplicationNumber
		{
			get { return ProductKey == 0 ? "" : Converter.CastToString(Store.Records("BuildingApplication")[ProductKey]["ApplicationNumber"]); }
		}

		public ApplicationAttachmentCollection ApplicationAttachments { get { return Children<ApplicationAttachmentCollection>("Application", ApplicationKey); } }

		public FeePaymentCollection FeePayments { get { return Children<FeePaymentCollection>("Application", ApplicationKey); } }

		public BondApplicationCollection BondApplications { get { return Children<BondApplicationCollection>("Application", ApplicationKey); } }

		// The properties, loaded once for the record's key.
		private ApplicationPropertyCollection m_properties;
		public ApplicationPropertyCollection ApplicationProperties
		{
			get { return m_properties ?? (m_properties = Children<ApplicationPropertyCollection>("Application", ApplicationKey)); }
		}

		// The plan copies handed to the application before it is added.
		private readonly Welririx.CDR.Building.PlanCopyCollection m_planCopies = new Welririx.CDR.Building.PlanCopyCollection();
		public Welririx.CDR.Building.PlanCopyCollection PlanCopies { get { return m_planCopies; } }

		// Saves the application with what it holds.
		public bool ProcessCollectionsRecursively { set { } }

		// Copies of the source's attachments and bonds, saved on the application's record when it is added.
		private readonly ApplicationAttachmentCollection m_newAttachments = new ApplicationAttachmentCollection();
		private readonly BondApplicationCollection m_newBonds = new BondApplicationCollection();

		public Result GroupAddAttachments(IApplication source) { return m_newAttachments.CopyFrom(((Application)source).ApplicationAttachments); }

		public Result GroupAddBonds(IApplication source) { return m_newBonds.CopyFrom(((Application)source).BondApplications); }

		// Saves the copies on the record of that key.
		internal Result SaveCopies(int applicationKey)
		{
			Result result = Result.Success;
			foreach (BusinessComponent copy in m_newAttachments.Cast<BusinessComponent>().Concat(m_newBonds.Cast<BusinessComponent>()))
			{
				BusinessComponent.SetPath(copy, "Application", applicationKey);
				result += copy.Save();
			}
			m_newAttachments.Clear();
			m_newBonds.Clear();
			return result;
		}

		public IFeeCollection Fees
		{
			get
			{
				FeeCollection fees = new FeeCollection { Application = ApplicationKey };
				fees.Load();
				return fees;
			}
		}

		// What the fees not paid come to.
		public decimal TotalUnpaidFees { get { return Fees.Cast<Fee>().Where(fee => fee.Paid != "Y").Sum(fee => fee.Amount); } }

		// The fees charged to the application.
		public Result LoadFeeTransactionsBilling(ref DataTable transactions)
		{
			transactions = new DBOperativeCollection().Search(new Fee { Application = ApplicationKey });
			return transactions.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
		}
	}

	public interface ITemplateSetupBase : IComponent
	{
		bool IsAutomaticConfirmationOn { get; }
	}

	public interface ITemplateSetup : IComponent
	{
		CDRProductFamily CDRProductFamily { get; set; }
		bool ShowAsset { get; }
		ApplicationSiteOption PropertyOption { get; }
		CDRStartTab StartTab { get; }
	}

	// The setup of a product family, found by the family.
	public class TemplateSetup : BusinessComponent, ITemplateSetup, ITemplateSetupBase
	{
		// Whether a change asks the user to confirm it.
		public bool IsAutomaticConfirmationOn { get; set; }
		public int TemplateSetupKey { get; set; }
		public CDRProductFamily CDRProductFamily { get; set; }
		public bool ShowAsset { get; set; }
		// The kind of primary site a start screen asks for first, and its first tab.
		public ApplicationSiteOption PropertyOption { get; set; }
		public CDRStartTab StartTab { get; set; }
		protected override string[] IdProperties { get { return new[] { "CDRProductFamily" }; } }
		// The setup's key is its family where the caller gives only that.
		public override Result LoadByKey()
		{
			if (CDRProductFamily == CDRProductFamily.CDRPFUnknown) CDRProductFamily = (CDRProductFamily)TemplateSetupKey;
			return LoadByID();
		}
	}

	public interface IApplicationGroup : IComponent
	{
		int ApplicationGroupKey { get; set; }
		string ApplicationGroupName { get; set; }
		CDRProductFamily CDRProductFamily { get; set; }
	}

	public class ApplicationGroup : BusinessComponent, IApplicationGroup
	{
		public int ApplicationGroupKey { get; set; }
		public string ApplicationGroupName { get; set; }
		public CDRProductFamily CDRProductFamily { get; set; }
	}

	public interface IApplicationGroupLink : IComponent
	{
		IApplication Application { get; }
		IApplicationGroup ApplicationGroup { get; }
		bool CheckForDuplicate();
		Result AddApplicationGroupLink();
		Result DeleteApplicationGroupLink();
	}

	// An application's membership of a group.
	public class ApplicationGroupLink : BusinessComponent, IApplicationGroupLink
	{
		public int ApplicationGroupLinkKey { get; set; }
		public IApplication Application { get; set; }
		public IApplicationGroup ApplicationGroup { get; set; }

		// True where the application is in the group already.
		public bool CheckForDuplicate()
		{
			ApplicationGroupLink existing = new ApplicationGroupLink();
			existing.Application.ApplicationKey = Application.ApplicationKey;
			existing.ApplicationGroup.ApplicationGroupKey = ApplicationGroup.ApplicationGroupKey;
			return !existing.Load().IsNoDataFound;
		}

		public Result AddApplicationGroupLink()
		{
			ApplicationGroupLinkKey = 0;
			return Save();
		}

		// A link is known by its application and group too.
		public override Result LoadByKey() { return ApplicationGroupLinkKey == 0 ? Load() : base.LoadByKey(); }

		public Result DeleteApplicationGroupLink() { return Delete(); }
	}

	public interface IApplicationRelatedLink : IComponent
	{
		IApplication Application1 { get; }
		IApplication Application2 { get; }
		Result AddLink();
	}

	// A link of two CDR applications of any product families (a building application and its project).
	public class ApplicationRelatedLink : BusinessComponent, IApplicationRelatedLink
	{
		public int ApplicationRelatedLinkKey { get; set; }
		public IApplication Application1 { get; set; }
		public IApplication Application2 { get; set; }

		public Result AddLink()
		{
			ApplicationRelatedLinkKey = 0;
			return Save();
		}
	}

	public interface IApplicationRelatedLinkCollection : IEnumerable
	{
		Result Load(DBOperativeCollection wheres);
		Result Add(int applicationKey, CDRProductFamily family);
	}

	public class ApplicationRelatedLinkCollection : ComponentCollection<IApplicationRelatedLink>, IApplicationRelatedLinkCollection
	{
		// A link to the application of that family and key (its CDR application record).
		public Result Add(int applicationKey, CDRProductFamily family)
		{
			ApplicationRelatedLink link = new ApplicationRelatedLink();
			Dictionary<string, object> record;
			if (!Store.Records(family == CDRProductFamily.Building ? "BuildingApplication" : family.ToString() + "Application").TryGetValue(applicationKey, out record)
				|| !record.ContainsKey("Application")) return Result.NoDataFound;
			link.Application2.ApplicationKey = Converter.CastToInt(record["Application"]);
			link.Application2.LoadByKey();
			return Add(link);
		}
	}

	public class ApplicationGroupLinkCollection : ComponentCollection<IApplicationGroupLink>
	{
		public int Application { get; set; }
	}

	// A code of a filter list (work types, occupancy types), under the code of its parent list where it has one.
	public class FilterCode : BusinessComponent
	{
		public string Code { get; set; }
		public string Description { get; set; }
		public CDRFilterCodeGroupType GroupType { get; set; }
		public string ParentCode { get; set; }
		public int FilterCodeKey { get; set; }
	}

	public interface IUseGroup : IComponent
	{
		string Code { get; set; }
	}

	public class UseGroup : BusinessComponent, IUseGroup
	{
		public int UseGroupKey { get; set; }
		public string Code { get; set; }
	}

	public interface IConstructionType : IComponent
	{
		string Code { get; set; }
	}

	public class ConstructionType : BusinessComponent, IConstructionType
	{
		public int ConstructionTypeKey { get; set; }
		public string Code { get; set; }
	}

	// A factor that a valuation applies on top of its setup's multiplier.
	public interface IValuationModifier : IComponent
	{
		string Code { get; set; }
		decimal ValuationModifier { get; set; }
	}

	public class ValuationModifier : BusinessComponent, IValuationModifier
	{
		public int ValuationModifierKey { get; set; }
		public string Code { get; set; }
		decimal IValuationModifier.ValuationModifier { get; set; }
	}

	// The valuation per unit of a use group, construction type and modifier, and whether it counts by square footage.
	public interface IValuationSetup : IComponent
	{
		int ValuationSetupKey { get; set; }
		IUseGroup UseGroup { get; }
		IConstructionType ConstructionType { get; }
		IValuationModifier ValuationModifier { get; }
		double Multiplier { get; }
		bool UseSquareFootage { get; }
	}

	public class ValuationSetup : BusinessComponent, IValuationSetup
	{
		public int ValuationSetupKey { get; set; }
		public IUseGroup UseGroup { get; set; }
		public IConstructionType ConstructionType { get; set; }
		public IValuationModifier ValuationModifier { get; set; }
		public double Multiplier { get; set; }
		public bool UseSquareFootage { get; set; }
		protected override string[] IdProperties { get { return new[] { "UseGroup", "ConstructionType", "ValuationModifier" }; } }
	}

	public interface IFee : IComponent
	{
		int Application { get; set; }
		string Description { get; }
		string Paid { get; set; }
		Result Update();
	}

	// A fee charged to an application, paid ("Y") or not.
	public class Fee : BusinessComponent, IFee
	{
		public int FeeKey { get; set; }
		public int Application { get; set; }
		public string Description { get; set; }
		public string Paid { get; set; }
		public decimal Amount { get; set; }

		public Result Update() { return Save(); }
	}

	public interface IFeeCollection : IEnumerable
	{
		int Application { get; set; }
		int Count { get; }
		Result Load();
	}

	public class FeeCollection : ComponentCollection<IFee>, IFeeCollection
	{
		public int Application { get; set; }
	}
}

namespace Welririx.Property
{
	public interface IParcelBase : IComponent
	{
		int ParcelKey { get; set; }
	}

	public interface IParcel : IParcelBase
	{
		string ParcelID { get; set; }
		IEnumerable AddressParcelLinks { get; }
	}

	public class Parcel : BusinessComponent, IParcel
	{
		public int ParcelKey { get; set; }
		public string ParcelID { get; set; }
		public string ParcelName { get; set; }
		// Where the parcel lies in a subdivision.
		public Welririx.CDR.SubDivisionCode SubDivision { get; set; }
		public string Lot { get; set; }
		public string Block { get; set; }
		protected override string[] IdProperties { get { return new[] { "ParcelID" }; } }

		// The addresses on the parcel.
		public IEnumerable AddressParcelLinks
		{
			get
			{
				return Store.Records("Address").Where(record => record.Value.ContainsKey("Parcel") && Converter.CastToInt(record.Value["Parcel"]) == ParcelKey)
					.Select(record => new AddressParcelLink { Address = new Address { AddressKey = record.Key }, Parcel = this }).ToList();
			}
		}
	}

	public interface IParcelCollection : IEnumerable
	{
	}

	public class ParcelCollection : ComponentCollection<IParcel>, IParcelCollection
	{
	}

	public interface IPropertyInformation : IComponent
	{
		int PropertyKey { get; set; }
		string PropertyID { get; set; }
	}

	public class PropertyInformation : BusinessComponent, IPropertyInformation
	{
		public int PropertyKey { get; set; }
		public string PropertyID { get; set; }
		protected override string[] IdProperties { get { return new[] { "PropertyID" }; } }
	}

	// An address on a parcel.
	public interface IAddressParcelLink
	{
		IAddress Address { get; }
		IParcel Parcel { get; }
	}

	public class AddressParcelLink : IAddressParcelLink
	{
		public IAddress Address { get; set; }
		public IParcel Parcel { get; set; }
	}

	// The current owners of an address, a parcel or a property: the stand-in keeps none.
	public interface IAddressContactLinkCollection
	{
		void GetCurrentOwners(ArrayList contacts, int addressKey);
	}

	public interface IParcelContactLinkCollection
	{
		void GetCurrentOwners(ArrayList contacts, int parcelKey, ref int primaryOwner);
	}

	public interface IPropertyInformationContactCollection
	{
		void GetCurrentOwners(ArrayList contacts, int propertyKey, ref int primaryOwner);
	}

	public interface IAddress : IComponent
	{
		IEnumerable AddressParcelLinks { get; }
		int AddressKey { get; set; }
		Result AsString(ref string text);
		void GetSearchParams(string productFamily, string table, DBOperativeCollection selects, DBOperativeCollection wheres, object parent, bool all, bool substitute);
		void AddTablesToSchema(SqlBuilder builder, string productFamily, string table);
	}

	// The kinds of address of the US and Australian address forms.
	public enum AddressType { Person, Business, Site }

	public interface IUSAddress : IAddress
	{
		AddressType Type { get; }
	}

	public interface IAUAddress : IAddress
	{
		AddressType Type { get; }
	}

	public class Address : BusinessComponent, IAddress
	{
		public int AddressKey { get; set; }
		public IParcel Parcel { get; set; }
		public string FullAddress { get; set; }

		// The address as one line.
		public Result AsString(ref string text)
		{
			text = FullAddress;
			return Result.Success;
		}

		// The fields set on the address, as criteria of a search of the table.
		public void GetSearchParams(string productFamily, string table, DBOperativeCollection selects, DBOperativeCollection wheres, object parent, bool all, bool substitute)
		{
			Dictionary<string, object> record = Record();
			foreach (string field in SetProperties())
				wheres.Add(new IDOperativeByCommonID(productFamily, table + "." + field, ComparisonOperator.Equals, record[field]));
		}

		public void AddTablesToSchema(SqlBuilder builder, string productFamily, string table) { builder.Table = Entity; }

		public IEnumerable AddressParcelLinks
		{
			get { return Parcel.ParcelKey > 1 ? new[] { new AddressParcelLink { Address = this, Parcel = Parcel } } : new AddressParcelLink[0]; }
		}
	}
}

namespace Welririx.AssetManagement
{
	public interface IBaseAsset : IComponent
	{
		int AssetKey { get; set; }
	}

	public class BaseAsset : BusinessComponent, IBaseAsset
	{
		public int AssetKey { get; set; }
	}

	// The floor and the room of a building asset that a site is on.
	public class FloorDetail : BusinessComponent
	{
		public int FloorDetailKey { get; set; }
	}

	public class RoomDetail : BusinessComponent
	{
		public int RoomDetailKey { get; set; }
	}
}

namespace Welririx.Resources
{
	public interface IIdentity : IComponent
	{
		int IdentityKey { get; }
		string ContractorId { get; set; }
		string FirstName { get; }
		string LastName { get; }
		Result GetContractorsLicenses(ref IContractorsLicenseCollection licenses);
	}

	// How a contact is known: a contractor by the licence id, with the contractor's licences.
	public class Identity : BusinessComponent, IIdentity
	{
		public int IdentityKey { get; set; }
		public string ContractorId { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }

		public Result GetContractorsLicenses(ref IContractorsLicenseCollection licenses)
		{
			((ContractorsLicenseCollection)licenses).Identity = IdentityKey;
			return licenses.Load();
		}
	}

	public interface ILicenseType : IComponent
	{
		string Code { get; }
	}

	public class LicenseType : BusinessComponent, ILicenseType
	{
		public int LicenseTypeKey { get; set; }
		public string Code { get; set; }
	}

	public interface IContractorsLicense : IComponent
	{
		int ContractorsLicenseKey { get; set; }
		string LicenseNumber { get; }
		ILicenseType LicenseType { get; }
		IContact Licensee { get; }
		DateTime? ExpireDate { get; }
		bool IsInactive { get; }
		DateTime? InactiveDate { get; }
	}

	// A licence of a contractor (an identity), of a licence type.
	public class ContractorsLicense : BusinessComponent, IContractorsLicense
	{
		public int ContractorsLicenseKey { get; set; }
		public int Identity { get; set; }
		public string LicenseNumber { get; set; }
		public ILicenseType LicenseType { get; set; }
		public IContact Licensee { get; set; }
		public DateTime? ExpireDate { get; set; }
		public bool IsInactive { get; set; }
		public DateTime? InactiveDate { get; set; }
	}

	public interface IContractorsLicenseCollection : IEnumerable
	{
		Result Load();
	}

	public class ContractorsLicenseCollection : ComponentCollection<IContractorsLicense>, IContractorsLicenseCollection
	{
		public int Identity { get; set; }
	}

	public interface IContact : IComponent
	{
		int ContactKey { get; set; }
		IIdentity Identity { get; }
		string LastName { get; }
		string FirstName { get; }
		Result CopyFrom(IContact other);
	}

	public class Contact : BusinessComponent, IContact
	{
		public int ContactKey { get; set; }
		public string LastName { get; set; }
		public string FirstName { get; set; }
		public IIdentity Identity { get; set; }

		public Result CopyFrom(IContact other)
		{
			Fill(((BusinessComponent)other).Record());
			return Result.Success;
		}
	}
}

namespace Welririx.Billing
{
	// Stand-in of the billing module's account: billing is not part of the stand-in (its licence is refused).
	public interface IAccount : Welririx.Core.Business.IComponent
	{
		int AccountKey { get; set; }
		string Number { get; }
		Welririx.Resources.IIdentity Identity { get; }
	}
}
