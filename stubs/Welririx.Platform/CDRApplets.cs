// Stand-in of applets of the CDR module that the Building screens call (Welririx.CDR): the group popup, the editor of
// an application's related project or planning applications, the base of the change-site screens, and the address
// module's applet in an address control, doing their work on the store.
using System;
using System.Collections;
using System.Linq;
using Welririx.CDR.Building;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Resources;

namespace Welririx.CDR
{
	// The base of the screens that change an application's sites: the component they work on, the applets contained in
	// their page, and the change of the billing account that goes with a new primary site. Billing is not part of the
	// stand-in (its licence is refused): no account changes, none needs a supervisor.
	public abstract class CDRChangeSiteAppletBase : ChildVisualApplet
	{
		protected string MainComponent { get; set; }
		protected BillingAccountChangeTransferType ChangeAccountTransferType { get; set; }

		protected virtual void ChangeAccount() { }

		protected Result HasAccountChanged(IBuildingApplication application, short accountTypeConfiguration) { return Result.Success; }

		protected Result UpdateAccountKey(ICommonApplication application) { return Result.Success; }

		protected bool TransferRequiresApproval() { return false; }
	}

	// The application groups of a product family, searched by name; the caller gets the grid's state.
	public class ApplicationGroupPopupApplet : SearchApplet
	{
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("ApplicationGroupPopup.ascx", "Welririx.CDR.ApplicationGroup", "ApplicationGroup"));
			return Result.Success;
		}

		protected internal override Result SetDefaultValues()
		{
			CompList.Add(NewComponent("Welririx.CDR.ApplicationGroup"), "ApplicationGroup");
			return base.SetDefaultValues();
		}

		public Result InitView(bool modal, CDRProductFamily family)
		{
			return InitView(modal, family, "");
		}

		public Result InitView(bool modal, CDRProductFamily family, string groupName)
		{
			CompList.GetById<ApplicationGroup>("ApplicationGroup").CDRProductFamily = family;
			Result result = InitView(modal, true, "/ApplicationGroupPopup.ascx");
			SetControlValue("ebGroupName", groupName);
			return result;
		}

		// The groups whose name is like the one typed in.
		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			string name = Converter.CastToString(GetControlValueContaining("ebGroupName")).Trim();
			wheres = wheres ?? new DBOperativeCollection();
			if (name.Length > 0) wheres.Add(new IDOperativeByCommonID("CDR", "ApplicationGroup.ApplicationGroupName", ComparisonOperator.Like, name));
			return base.PerformSearch(wheres, substitute);
		}
	}

	public abstract class ApplicationGroupPopup : System.Web.UI.UserControl
	{
		protected EditBox ebGroupName;
		protected Grid gdSearch;
	}

	// Relates the given building applications to the project or planning application typed in; closes with true and the
	// keys of those that were related to one of that family already, which it leaves as they were.
	public class RelatedApplicationsEditorApplet : ChildVisualApplet
	{
		public Result InitView(CDRProductFamily family, CDRProductFamily relatedFamily, ArrayList keys)
		{
			SaveStateValue("RelatedFamily", relatedFamily);
			SaveStateValue("Keys", keys);
			return OpenWindow("/RelatedApplicationsEditor.aspx", 600, 400);
		}

		public Result OnSave()
		{
			Application related = new Application { ApplicationKey = Converter.CastToInt(GetControlValue("ebRelatedApplication")) };
			if (related.ApplicationKey == 0 || related.LoadByKey().IsNoDataFound)
			{
				SetValidationMessage("ebRelatedApplication", "No such application");
				return Result.Success;
			}
			CDRProductFamily family = (CDRProductFamily)GetStateValue("RelatedFamily");
			ArrayList linked = new ArrayList();
			Result result = Result.Success;
			foreach (int key in (ArrayList)GetStateValue("Keys"))
			{
				BuildingApplication application = new BuildingApplication { BuildingApplicationKey = key };
				result += application.LoadByKey();
				ApplicationRelatedLink relation = new ApplicationRelatedLink();
				relation.Application1.ApplicationKey = application.Application.ApplicationKey;
				relation.Application2.CDRProductFamily = family;
				if (!relation.Load().IsNoDataFound)
				{
					linked.Add(key);
					continue;
				}
				relation.Application2 = related;
				result += relation.AddLink();
			}
			return result + CloseView(true, string.Join(",", linked.Cast<int>()));
		}

		public Result OnCancel()
		{
			return CloseView(false, "");
		}
	}

	public class RelatedApplicationsEditor : Page
	{
		protected EditBox ebRelatedApplication;
	}
}

namespace Welririx.Resources
{
	// Stand-in of the Resources module's licence popup: the contractor's licences of an identity; the caller gets the
	// grid's state.
	public class ContactLicensePopupApplet : SearchApplet
	{
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("ContactLicensePopup.ascx", "Welririx.Resources.ContractorsLicense", "ContractorsLicense"));
			return Result.Success;
		}

		public Result InitView(int identityKey)
		{
			SaveStateValue("Identity", identityKey);
			return InitView(true, true, "/ContactLicensePopup.ascx");
		}

		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			wheres = wheres ?? new DBOperativeCollection();
			wheres.Add(new IDOperativeByCommonID("Resources", "ContractorsLicense.Identity", ComparisonOperator.Equals, GetStateValue("Identity")));
			return base.PerformSearch(wheres, substitute);
		}
	}

	public abstract class ContactLicensePopup : System.Web.UI.UserControl
	{
		protected EditBox ebLicenseNumber;
		protected Grid gdSearch;
	}
}

namespace Welririx.Property
{
	// The address module's applet in an address control: the address is the control's value, its key.
	public class AddressFullApplet : ContainedVisualApplet
	{
		internal AddressControl Control { get; set; }

		// The key of the address in the control; none where it holds none.
		public object PrimaryKey
		{
			get { int key = Converter.CastToInt(Control.Value); return key > 1 ? (object)key : null; }
		}

		// An address given must be one the store holds.
		public override Result OnValidate()
		{
			int key = Converter.CastToInt(Control.Value);
			if (key <= 1 || !new Address { AddressKey = key }.LoadByKey().IsNoDataFound) return Result.Success;
			SetValidationMessage(Control.ID, "Address " + key + " does not exist");
			return new Result(-1, ResultSeverity.Error, "Address " + key + " does not exist");
		}

		public Result ClearAddress(bool keepControls)
		{
			Control.Value = null;
			return Result.Success;
		}
	}
}

namespace Welririx.CDR
{
	// The base of the screens that change an application's applicants: the applicant edited and its application (by
	// their ids in the component list), the checks of a change and its save on the store, the answers of the
	// confirmation pages, the contained contact picker and the page stack. Billing is not part of the stand-in (its
	// licence is refused): no account changes with an applicant, none needs approval.
	public abstract class CDRChangeApplicantsAppletBase : ChildVisualApplet
	{
		// The codes of the answers that ask the user before a change.
		public static class ResultCodesApplet
		{
			public const long ChangeApplicantCheck = 2290981;
			public const long ChangeAccountHolderCheck = 2290982;
			public const long AccountSwitchBilling = 2290983;
			public const long NULLComponent = 2290984;
			public const long PromptUser = 2290985;
			public const long ChangeAccountHolderBillingCheck = 2290986;
		}

		protected string ApplicationComponentId { get; set; }
		protected string ApplicantComponentId { get; set; }
		protected CDRApplicantChangeAction ApplicantChangeAction { get; set; }
		protected BillingAccountChangeTransferType ChangeAccountTransferType { get; set; }
		// The confirmation page opened, where one is.
		protected string _ChangeApplicantURL = "";
		// The caller's delegate that takes the applicants before the page closes.
		protected EventDelegate SetParentValues { get; set; }
		protected bool HasCDRBillingLicense { get { return CurrentUser.HasPurchasedServerLicense("CDR Billing"); } }

		private IApplicant Applicant { get { return (IApplicant)CompList.GetByID(ApplicantComponentId); } }
		private IBuildingApplication Application { get { return (IBuildingApplication)CompList.GetByID(ApplicationComponentId); } }

		public virtual Result ChangeAccount() { return Result.Success; }
		public abstract Result OnCheckApplicantOk();
		public abstract Result OnCheckApplicantCancel();
		protected virtual Result CheckBeforeAddOrUpdate() { return Result.Success; }
		protected virtual Result CheckContinue() { return Result.Success; }

		// A contact must be chosen.
		protected Result CheckContinue(IContact contact)
		{
			if (contact.ContactKey > 1) return Result.Success;
			SetValidationMessage("uccApplicantSwap", "A contact is required.");
			return new Result(this, 1, ResultSeverity.Validation, "A contact is required.");
		}

		// The contained contact picker validates the contact, then the applet's own check.
		protected Result ValidateContact()
		{
			Result result = ValidateChildApplets();
			return result.IsSuccess ? result + CheckContinue() : result;
		}

		// Saves the applicant on its application: its capacity found by code; one made
		// primary takes the place of the application's primary applicant, which a replace removes.
		protected Result AddOrUpdateContactLinkInformation()
		{
			Applicant applicant = (Applicant)Applicant;
			applicant.BuildingApplication = Application;
			if (applicant.Capacity.Code.Trim().Length > 0 && applicant.Capacity.LoadByID().IsNoDataFound)
			{
				SetValidationMessage("ebCapacityType", "Capacity " + applicant.Capacity.Code + " does not exist.");
				return new Result(this, 2, ResultSeverity.Validation, "Capacity " + applicant.Capacity.Code + " does not exist.");
			}
			Result result = Result.Success;
			if (applicant.IsPrimaryApplicant)
				foreach (IApplicant other in Application.Applicants.Cast<IApplicant>().Where(a => a.IsPrimaryApplicant && a.ApplicantKey != applicant.ApplicantKey).ToList())
				{
					other.IsPrimaryApplicant = false;
					result += ApplicantChangeAction == CDRApplicantChangeAction.Replace ? other.DeleteApplicant() : other.UpdateApplicant();
				}
			if (applicant.ApplicantKey <= 1) applicant.ApplicantKey = 0;
			return result + applicant.UpdateApplicant();
		}

		// Puts the applicant edited into its application's applicants, which are saved with the application: a new one
		// added, a changed one in place of its original; the caller takes them, and the page closes.
		protected Result ApplicantEditSave(bool edit)
		{
			IApplicant original = null;
			if (Applicant.IsPrimaryApplicant)
				foreach (IApplicant other in Application.Applicants) other.IsPrimaryApplicant = false;
			if (edit && Application.Applicants.Cast<IApplicant>().Any(a => a.ApplicantKey == Applicant.ApplicantKey))
			{
				original = Application.Applicants.Cast<IApplicant>().First(a => a.ApplicantKey == Applicant.ApplicantKey);
				Application.Applicants.Remove(original);
			}
			Result result = Application.Applicants.Add(Applicant);
			if (SetParentValues != null) result += SetParentValues(Applicant);
			return result + CloseModalView(true, Applicant);
		}

		// Deletes the applicants whose rows the user deleted from the grid; the primary applicant stays.
		protected Result DeleteApplicants(IApplicantCollection applicants, string gridId)
		{
			GridState grid = GetControlValueContaining(gridId) as GridState;
			if (grid == null) return Result.NoDataFound;
			Result result = Result.Success;
			foreach (object key in grid.DeletedKeys)
			{
				IApplicant applicant = applicants.Cast<IApplicant>().FirstOrDefault(a => a.ApplicantKey == Converter.CastToInt(key));
				if (applicant == null) continue;
				if (applicant.IsPrimaryApplicant)
				{
					result += new Result(this, 3, ResultSeverity.Validation, "The primary applicant cannot be deleted.");
					continue;
				}
				result += applicant.DeleteApplicant();
				applicants.Remove(applicant);
			}
			return result;
		}

		protected string GetValidationMessage(ICommonApplication application, Result result) { return result.Description; }

		// A contact goes on an application once.
		protected Result ValidateApplicant(ICommonApplication application, ICommonApplicant applicant)
		{
			bool already = ((IBuildingApplication)application).Applicants.Cast<IApplicant>().Any(a => a.Contact.ContactKey == applicant.Contact.ContactKey);
			return already ? new Result(this, 4, ResultSeverity.Validation, "The contact is an applicant of the application already.") : Result.Success;
		}

		// Removes the contact's applicants from each application; one where the contact is no applicant, or the primary
		// one, goes into the failed ones.
		protected Result RemoveApplicants<T>(ICommonApplicant applicant, ArrayList keys, IComponentCollection failed) where T : ICommonApplication
		{
			Result result = Result.Success;
			foreach (object key in keys)
			{
				T application = NewComponent<T>();
				application.PrimaryKey = key;
				result += application.LoadByKey();
				var found = ((IBuildingApplication)application).Applicants.Cast<IApplicant>().Where(a => a.Contact.ContactKey == applicant.Contact.ContactKey).ToList();
				if (found.Count == 0 || found.Any(a => a.IsPrimaryApplicant))
					failed.Add(application);
				else
					foreach (IApplicant a in found) result += a.DeleteApplicant();
			}
			return result;
		}

		// Without billing no change of applicant moves an account: nothing needs approval.
		protected Result IsApprovalNeeded<T>(ICommonApplicant applicant, ArrayList keys, CDRApplicantChangeAction action) { return Result.Success; }

		protected Result ChangeAccountAndUpdate(ICommonApplication application, ICommonApplicant applicant) { return AddOrUpdateContactLinkInformation(); }

		protected Result UpdateAccountKey(ICommonApplication application) { return Result.Success; }

		protected bool TransferRequiresApproval() { return false; }

		protected Result ShowHideRespAccountHolderGridColumn(GridState grid, ICommonApplicationType type, string primaryColumnId, string respAccountColumnId) { return Result.Success; }

		// The responsible-account-holder box shows only where billing keeps accounts.
		protected Result SetRespAccountHolderCheckBoxProperties(ICommonApplicationType type, string controlId)
		{
			string id = GetDecoratedName(controlId);
			if (id != null) FindControl<System.Web.UI.Control>(id).Visible = HasCDRBillingLicense;
			return Result.Success;
		}

		protected string GetConfirmApplicantChangeWindowTitle(long code)
		{
			return code == ResultCodesApplet.AccountSwitchBilling ? "Primary Applicant Confirmation"
				: code == ResultCodesApplet.ChangeAccountHolderCheck ? "Responsible Account Holder Confirmation" : "Change Applicant Confirmation";
		}

		// Yes on a confirmation page: the applicant is saved as it is, the pages close and the applicants reload.
		protected Result PrimaryCheckYesClickHandler()
		{
			Result result = AddOrUpdateContactLinkInformation();
			result += UpdateAccountKey(Application);
			if (!result.IsSuccess) return result;
			CloseModalView(false);
			return CloseModalView("OnApplicantGridReload");
		}

		protected Result RespAccountCheckYesClickHandler() { return PrimaryCheckYesClickHandler(); }

		protected Result CheckApplicantOkHandler() { return PrimaryCheckYesClickHandler(); }

		// Yes on the primary page of an application not saved yet: the others stop being primary.
		protected Result OnPrimaryCheckYesClick(ICommonApplication application, ICommonApplicant applicant)
		{
			foreach (IApplicant other in ((IBuildingApplication)application).Applicants) other.IsPrimaryApplicant = false;
			applicant.IsPrimary = true;
			return Result.Success;
		}

		// No on the primary page: the applicant is not made primary.
		protected Result OnPrimaryCheckNoClick(ICommonApplicant applicant)
		{
			applicant.IsPrimary = false;
			return Result.Success;
		}

		protected Result OnRespAccountCheckYesClick(ICommonApplication application, ICommonApplicant applicant, int accountType)
		{
			return CDRUtils.SetRespAccountHolder(application, applicant, accountType);
		}

		protected Result OnRespAccountCheckNoClick(ICommonApplicant applicant)
		{
			applicant.IsRespAccountHolder = false;
			return Result.Success;
		}

		protected Result OnCheckApplicantOk(ICommonApplication application, ICommonApplicant applicant, int accountType) { return Result.Success; }

		protected Result OnCheckApplicantCancel(ICommonApplicant applicant) { return CloseAndCancel(); }

		// Closes the confirmation page; the applicant's page is open again, nothing saved.
		protected Result CloseAndCancel() { return CloseModalView(false); }

		#region page stack
		protected void AddCurrentPage(string stackId, string page)
		{
			Stack pages = GetStateValue<Stack>(stackId);
			if (pages != null) pages.Push(page);
		}

		protected string GetCurrentPage(string stackId)
		{
			Stack pages = GetStateValue<Stack>(stackId);
			return pages == null || pages.Count == 0 ? "" : (string)pages.Peek();
		}

		protected string GetPreviousPage(string stackId)
		{
			Stack pages = GetStateValue<Stack>(stackId);
			if (pages == null || pages.Count < 2) return "";
			pages.Pop();
			return (string)pages.Pop();
		}
		#endregion
	}
}

namespace Welririx.Resources
{
	// The contact module's picker contained in a page: the contact is the one whose key the component path it shows
	// holds (Applicant.Contact.ContactKey), picked by its key.
	public class ContactControlApplet : ContainedVisualApplet
	{
		public bool IsLicensed { get; set; }

		private int Key
		{
			get
			{
				string[] path = RelatedKey.Split(new[] { '.' }, 2);
				return Converter.CastToInt(BusinessComponent.GetPath(ParentDelegate.Applet.CompList.GetByID(path[0]), path[1]));
			}
		}

		public object PrimaryKey { get { return Key > 1 ? (object)Key : null; } }

		// Whether a contact must be chosen.
		private bool m_required;
		public Result SetRequired(bool required)
		{
			m_required = required;
			return Result.Success;
		}

		// Shows the contact of that key (none: 0).
		public Result LoadContact(int key)
		{
			string[] path = RelatedKey.Split(new[] { '.' }, 2);
			BusinessComponent.SetPath(ParentDelegate.Applet.CompList.GetByID(path[0]), path[1], key);
			return Result.Success;
		}

		// A contact chosen must be one the store holds; a required one must be chosen.
		public override Result OnValidate()
		{
			if (m_required && Key <= 1)
			{
				SetValidationMessage("uccApplicantSwap", "A contact is required.");
				return new Result(this, 2, ResultSeverity.Error, "A contact is required.");
			}
			if (Key <= 1 || !new Contact { ContactKey = Key }.LoadByKey().IsNoDataFound) return Result.Success;
			SetValidationMessage("uccApplicantSwap", "Contact " + Key + " does not exist.");
			return new Result(this, 1, ResultSeverity.Error, "Contact " + Key + " does not exist.");
		}
	}
}

namespace Welririx.CDR
{
	// The base of the screens that create applications as copies of one (group add): the steps of a copy that every
	// product family shares. The stand-in keeps no agency fields and no billing accounts: those steps find nothing to
	// copy; the start details are copied as the start copies them.
	public abstract class BaseApplicationGroupAddApplet : ChildVisualApplet
	{
		protected bool HasCDRBillingLicense { get { return CurrentUser.HasPurchasedServerLicense("CDR Billing"); } }

		public abstract Result OnCreateApplicationGroup();

		protected virtual Result CheckContinue() { return Result.Success; }

		// Without billing no application needs a primary applicant to hold its account.
		protected Result NeedPrimaryApplicant(ICommonApplication application, ICommonApplicationType type) { return Result.Success; }

		protected string GetEditApplicantWindowTitle() { return "Building Applicant"; }

		protected Result GetSetPrimaryApplicantCheckBoxProperties(CDRRespAccountHolder holder, string controlId, ref bool contactSelected, ref bool isFirstContact) { return Result.Success; }

		protected Result CreateAgencyApplicationData(IBuildingApplication application, IBuildingApplication source, bool copy) { return Result.Success; }

		protected Result CopyStartDetails<T>(T details, T sourceDetails, bool copy) { return new CopyEnhancedCompDetails(this).CopyStartDetails(details, sourceDetails, copy); }

		// Gives the new application a copy of each detail of the source.
		protected Result CopyDetails(IApplicationDetailTypeCollection details, IApplicationDetailTypeCollection sourceDetails)
		{
			return ((ApplicationDetailCollection)details).CopyFrom(sourceDetails);
		}

		// An error the user should see is shown.
		protected Result HandleUserErrors(Result result)
		{
			if (!result.IsSuccess) OpenMessageBox(result.Description);
			return result;
		}

		protected Result EnableControl(string id, bool enabled)
		{
			string decorated = GetDecoratedName(id);
			if (decorated == null) return Result.NoDataFound;
			((System.Web.UI.WebControls.WebControl)FindControl(decorated)).Enabled = enabled;
			return Result.Success;
		}
	}
}
