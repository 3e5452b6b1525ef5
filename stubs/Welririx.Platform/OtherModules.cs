// Stand-ins of other modules' applets that the Building viewer opens: the Planning module's planning-condition
// screens and the CDR bond lookup, doing their work on the store; the Property, Asset Management and GIS viewers, which
// show the record they are opened on; the Code Enforcement case viewer, which shows the key of the case; the Project
// module's popup of its project applications.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR.Building;

namespace Welririx.CDR.Planning
{
	// The page of a planning condition's code and text.
	public abstract class PlanConditionEditApplet : ChildVisualApplet
	{
		// The condition gets the code and text typed in (a code is needed) and the first status; the caller updates.
		protected Result Save(PlanningCondition condition)
		{
			condition.Code = Converter.CastToString(GetControlValue("ebCode"));
			condition.Description = Converter.CastToString(GetControlValue("ebDescription"));
			if (condition.Code.Length == 0) return SetValidationMessage("ebCode", "Enter the condition's code");
			if (condition.Status == null || condition.Status.PlanningConditionStatusKey == 0) condition.Status = new PlanningConditionStatus { PlanningConditionStatusKey = 2 };
			return condition.Save() + CloseView("Update");
		}
	}

	// Adds a planning condition (code and text) to the application; only a user with the right may create one.
	public class PlanConditionSelectApplet : PlanConditionEditApplet
	{
		public Result InitView(CDRProductFamily family, int applicationKey, bool canCreate)
		{
			SaveStateValue("ApplicationKey", applicationKey);
			SaveStateValue("CanCreate", canCreate);
			return OpenWindow("/PlanCondition.aspx", 500, 300);
		}

		public Result OnSave()
		{
			if (!GetStateValue<bool>("CanCreate")) return SetValidationMessage("ebCode", "No right to create planning conditions");
			PlanningCondition condition = new PlanningCondition { BuildingApplication = GetStateValue<int>("ApplicationKey") };
			return Save(condition);
		}
	}

	// Changes the code and text of one planning condition.
	public class PlanConditionEditorBLDGApplet : PlanConditionEditApplet
	{
		public Result InitView(bool modal, bool readOnly, int conditionKey, int applicationKey, IBuildingApplication application)
		{
			PlanningCondition condition = new PlanningCondition { PlanningConditionKey = conditionKey };
			Result result = condition.LoadByKey();
			CompList.Add(condition, "PlanningCondition");
			return result + OpenWindow("/PlanCondition.aspx", 500, 300) + SetControlValue("ebCode", condition.Code) + SetControlValue("ebDescription", condition.Description);
		}

		public Result OnSave() { return Save((PlanningCondition)CompList.GetByID("PlanningCondition")); }
	}

	// Gives the planning conditions another status, with a log entry each.
	public class PlanConditionStatusChangeApplet : ChildVisualApplet
	{
		public Result InitView(CDRProductFamily family, int[] conditionKeys)
		{
			SaveStateValue("Keys", conditionKeys);
			return OpenWindow("/PlanConditionStatusChange.aspx", 500, 300);
		}

		// All the planning conditions of the applications.
		public Result InitView(CDRProductFamily family, ArrayList applicationKeys, bool byApplication)
		{
			return InitView(family, applicationKeys.Cast<object>().SelectMany(key => Children(Converter.CastToInt(key))).ToArray());
		}

		private static IEnumerable<int> Children(int applicationKey)
		{
			PlanningConditionCollection conditions = new PlanningConditionCollection { BuildingApplication = applicationKey };
			conditions.Load();
			return conditions.Cast<PlanningCondition>().Select(condition => condition.PlanningConditionKey);
		}

		public Result OnSave()
		{
			PlanningConditionStatus status = new PlanningConditionStatus { Code = Converter.CastToString(GetControlValue("ebStatus")) };
			if (status.Code.Length == 0 || status.Load().IsNoDataFound) return SetValidationMessage("ebStatus", "No such status");
			Result result = Result.Success;
			foreach (int key in GetStateValue<int[]>("Keys"))
			{
				PlanningCondition condition = new PlanningCondition { PlanningConditionKey = key };
				result += condition.LoadByKey();
				condition.Status = status;
				result += condition.Save();
				result += new PlanningConditionLog { PlanningCondition = key, Comments = "Status " + status.Code }.Save();
			}
			return result + CloseView("Update");
		}
	}

	public class PlanCondition : Page
	{
		protected EditBox ebCode;
		protected EditBox ebDescription;
	}

	public class PlanConditionStatusChange : Page
	{
		protected EditBox ebStatus;
	}
}

namespace Welririx.CDR.Project
{
	// The project applications whose number is like the one typed (or given); the caller gets the grid's state, whose
	// ProjectApplication.ApplicationNumber column it reads.
	public class ProjApplicationsPopupApplet : Welririx.Search.SearchApplet
	{
		public Result InitView(bool modal) { return InitView(modal, true, "/ProjApplicationsPopup.ascx"); }

		public Result InitView(bool modal, string number, bool modelHomes, bool readOnly)
		{
			return InitView(modal, false, "/ProjApplicationsPopup.ascx") + SetControlValue("ebApplicationNumber", number);
		}
	}

	public class ProjApplicationsPopup : System.Web.UI.UserControl
	{
		protected EditBox ebApplicationNumber;
		protected Grid gdSearch;

		protected override void OnInit(EventArgs e)
		{
			ebApplicationNumber.Bind = "ProjectApplication.ApplicationNumber";
			gdSearch.Moniker = typeof(ProjectApplication).FullName;
			base.OnInit(e);
		}
	}
}

namespace Welririx.CDR.CodeEnforcement
{
	// The Code Enforcement module's case viewer: its cases are that module's, not here; it shows the key of the case it is
	// opened on.
	public class CaseViewerApplet : ChildVisualApplet
	{
		public override Result InitView(object key)
		{
			return OpenWindow("/CaseViewer.aspx", 600, 400) + SetControlValue("ebCaseKey", key);
		}
	}

	public class CaseViewer : Page
	{
		protected EditBox ebCaseKey;
	}
}

namespace Welririx.CDR
{
	// The bonds posted; the caller gets the key of the one selected.
	public class BondLookupApplet : ChildVisualApplet
	{
		public Result InitView(bool modal, bool single)
		{
			BondApplicationCollection bonds = new BondApplicationCollection();
			Result result = bonds.Load();
			CompList.Add(bonds, "Records");
			return result + OpenWindow("/RecordViewer.aspx", 600, 400);
		}

		public Result OnSelect()
		{
			object key = ((GridState)GetControlValue("gRecord")).SelectedKey;
			return key == null ? OpenMessageBox("Select a bond.") : CloseView(Converter.CastToInt(key));
		}
	}
}

namespace Welririx.UI.Web
{
	// A viewer of another module's records: it shows the one it is opened on.
	public abstract class RecordViewerApplet<T> : ChildVisualApplet where T : BusinessComponent, new()
	{
		public Result InitView(int key) { return InitView(key, true); }

		public Result InitView(int key, bool modal)
		{
			T record = new T();
			record.KeyValue = key;
			return Show(record, record.LoadByKey());
		}

		protected Result Show(T record, Result loaded)
		{
			CompList.Add(new[] { record }, "Records");
			return loaded + OpenWindow("/RecordViewer.aspx", 600, 400);
		}
	}

	// A list of records, all their fields.
	public class RecordViewer : Controls.Page
	{
		protected Grid gRecord;

		protected override void OnInit(EventArgs e)
		{
			gRecord.Bind = "Records";
			base.OnInit(e);
		}
	}
}

namespace Welririx.Property
{
	public class AddressViewerApplet : RecordViewerApplet<Address> { }

	public class ParcelViewerApplet : RecordViewerApplet<Parcel> { }

	public class PropertyViewerApplet : RecordViewerApplet<PropertyInformation> { }
}

namespace Welririx.AssetManagement
{
	public class AssetInfoViewerApplet : RecordViewerApplet<BaseAsset> { }
}

namespace Welririx.AssetManagement.Roadway
{
	// A roadway asset, from and to the distances given.
	public class RoadwayInfoViewerApplet : AssetInfoViewerApplet
	{
		public Result InitView(int key, double fromFeet, double toFeet, bool modal) { return InitView(key, modal); }
	}
}

namespace Welririx.GIS
{
	// The notifications of an application, opened on the application of the number given.
	public class BldgNotificationsApplet : RecordViewerApplet<BuildingApplication>
	{
		public Result InitView(string applicationNumber)
		{
			BuildingApplication application = new BuildingApplication { ApplicationNumber = applicationNumber };
			return Show(application, application.Load());
		}
	}
}
