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

		// Each applet contained in the page validates what it holds; the worst of their results.
		protected Result ValidateChildApplets()
		{
			Result result = Result.Success;
			foreach (VisualDelegate child in ChildDelegates)
				result += CallChildApplet(child, "OnValidate");
			return result;
		}

		protected object GetDelegateProperty(VisualDelegate child, string name)
		{
			return child.Applet.GetType().GetProperty(name).GetValue(child.Applet);
		}

		// The contained applets come with the page's controls: none is kept to remove.
		protected void RemoveChild(string appletId) { }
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
			CompList.GetById<ApplicationGroup>("ApplicationGroup").ProductFamily = family;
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

	// A relation of an application to an application of another product family.
	public class ApplicationRelation : BusinessComponent
	{
		public int ApplicationRelationKey { get; set; }
		public IApplication Application { get; set; }
		public IApplication RelatedApplication { get; set; }
		public CDRProductFamily RelatedFamily { get; set; }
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
				ApplicationRelation relation = new ApplicationRelation { RelatedFamily = family };
				relation.Application.ApplicationKey = application.Application.ApplicationKey;
				if (!relation.Load().IsNoDataFound)
				{
					linked.Add(key);
					continue;
				}
				relation.RelatedApplication = related;
				result += relation.Save();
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
