// Stand-in of the platform's record viewer (InfoViewerApplet) and of the CDR module's base of the application viewers
// (ApplicationViewerBaseApplet): what the Building viewer calls and overrides of them, worked out from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	// A screen that shows one record, with its tabs.
	public abstract class InfoViewerApplet : VisualApplet
	{
		public virtual Result InitView() { return Result.Success; }
		public virtual Result InitView(object key) { return Result.Success; }

		// How the page's fields are checked before a save.
		public PageValidationMode PageValidationMode { get; set; }

		// The component of the list that the viewer shows, by its key.
		protected void InitInfoViewer(object key, string componentId) { SaveStateValue("InfoViewerComponent", componentId); }

		// The record of that key (the nav bar's next or previous) is loaded into the viewer's component.
		public virtual Result InfoNextButtonClicked(object val, bool windowClosed) { return LoadInfoViewerRecord(val); }
		public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed) { return LoadInfoViewerRecord(val); }

		private Result LoadInfoViewerRecord(object key)
		{
			BusinessComponent component = CompList.GetByID((string)GetStateValue("InfoViewerComponent")) as BusinessComponent;
			if (component == null || key == null || key.ToString().Length == 0) return Result.NoDataFound;
			component.KeyValue = Converter.CastToInt(UnwrapArray(key));
			return component.LoadByKey();
		}

		// The one value of a list of one.
		protected static object UnwrapArray(object value)
		{
			object[] values = value as object[];
			return values != null && values.Length == 1 ? UnwrapArray(values[0]) : value;
		}

		// The page shows the components as they are now.
		protected Result ToWindow(object data)
		{
			FillBoundControls();
			return Result.Success;
		}

		// After the viewer's own save: the page shows the saved record.
		protected Result DefaultSaveRule() { return ToWindow(null); }

		// The message of the module's strings with that id.
		protected Result DisplayMessage(string messageId)
		{
			string text = null;
			LoadLocalString(ref text, messageId);
			return OpenMessageBox(text ?? messageId);
		}
	}

	public enum PageValidationMode { Default, ServerValidationEnabled }
}

namespace Welririx.CDR
{
	// The settings of the related-applications grid: its title, what it lets the user do, and per family of application.
	public class RelatedApplications
	{
		public string GridTitle;
		public bool bGridCanAdd, bGridCanUpdate, bGridCanDelete;
		public FamilyStruct[] Families;
	}

	public struct FamilyStruct
	{
		public CDRProductFamily Family;
		public bool bCanAdd, bCanDelete, bCanEdit;
	}

	// A tab of the viewer: its id on the page and the applet's rule that fills it.
	public struct TabStruct
	{
		public string ClientId;
		public string Rule;
	}

	public abstract class ApplicationViewerBaseApplet : InfoViewerApplet
	{
		protected virtual IApplication GetCDRApplicationObject() { return null; }
		protected virtual Result SetHeaderAreaText() { return Result.Success; }
		protected virtual Result SetAccessOnFeesArea() { return Result.Success; }
		protected virtual Result SetAccessFromApType(TabPane tp) { return Result.Success; }
		// The grid's delete event: the rows the user marked deleted are deleted.
		public Result OnDeleteGridRows(string gridId) { return DeleteGridRows((GridState)GetControlValue(gridId)); }

		// The rows the user deleted leave the store and the grid's bound collection.
		protected virtual Result DeleteGridRows(GridState gs)
		{
			Grid grid = FindControl(gs.ID) as Grid;
			string[] path = grid == null || grid.Bind == null ? new string[0] : grid.Bind.Split(new[] { '.' }, 2);
			object items = path.Length == 0 ? null : CompList.GetByID(path[0]);
			if (items != null && path.Length > 1) items = BusinessComponent.GetPath(items, path[1]);
			Result result = Result.Success;
			foreach (object key in gs.DeletedKeys)
			{
				BusinessComponent item = ((IEnumerable)items ?? new object[0]).OfType<BusinessComponent>().FirstOrDefault(i => i.KeyValue == Converter.CastToInt(key));
				if (item == null) continue;
				result += item.Delete();
				if (items is IComponentCollection) ((IComponentCollection)items).RemoveByKey(item.KeyValue);
			}
			return result;
		}
		public virtual Result OnApplicationReload(params object[] keys) { return Result.Success; }

		// Whether the user may see the application; the prefix of the ids of the tab pages' and header's controls; whether
		// the default tab is shown; the fees sub-tab last shown; whether billing is licensed.
		protected bool HasViewAccess { get { return GetStateValue<bool>("HasViewAccess"); } set { SaveStateValue("HasViewAccess", value); } }
		protected string TabDecorator { get { return GetStateValue<string>("TabDecorator") ?? ""; } set { SaveStateValue("TabDecorator", value); } }
		protected string DecoratorTabPane { get { return GetStateValue<string>("DecoratorTabPane") ?? ""; } set { SaveStateValue("DecoratorTabPane", value); } }
		protected bool UseDefaultTab { get { return GetStateValue<bool>("UseDefaultTab"); } set { SaveStateValue("UseDefaultTab", value); } }
		protected string CurrentFeesSubtab { get { return GetStateValue<string>("CurrentFeesSubtab"); } set { SaveStateValue("CurrentFeesSubtab", value); } }
		protected bool UseCDRBilling { get { return GetStateValue<bool>("UseCDRBilling"); } set { SaveStateValue("UseCDRBilling", value); } }

		// The tabs filled so far, by name.
		protected HybridDictionary TabIds { get { return GetStateValue<HybridDictionary>("TabIds"); } set { SaveStateValue("TabIds", value); } }

		protected void AddTabId(string name, string tabId, string rule)
		{
			TabIds[name] = new TabStruct { ClientId = tabId, Rule = rule };
		}

		// The Fees tab: the application's fees.
		public Result Rule_swpFees(params object[] keys)
		{
			Result result = FillTab(TabDecorator + "tpApplInfo", (string)keys[0], PagePath + "/BldgApplViewerTabAllFees.ascx");
			AddTabId("Fees", (string)keys[0], "Rule_swpFees");
			return result + SetAccessOnFeesArea();
		}

		// The application's fee grids and header show its fees as they are now.
		protected Result RefreshFeeGrids()
		{
			foreach (IWelririxControl control in Controls.Where(c => c.ID.Contains("Fee") && c.Value is GridState))
				((GridState)control.Value).Refresh(true);
			return Result.Success;
		}

		protected Result UpdateFees(params object[] values)
		{
			BusinessComponent application = GetCDRApplicationObject() as BusinessComponent;
			Result result = application == null ? Result.Success : application.LoadByKey();
			return result + SetHeaderAreaText() + RefreshFeeGrids();
		}

		// The child applets of the page show their components as they are now.
		protected Result ToChildApplets()
		{
			foreach (VisualDelegate child in ChildDelegates) child.Applet.FillBoundControls();
			return Result.Success;
		}

		// The search group box folds away in the browser; the host has no script for it.
		protected void RegisterSearchGB() { }
		protected Result CollapseSearchGB() { return Result.Success; }

		// The milestone's constraints.
		protected T GetConstraints<T>(int milestoneKey) where T : class
		{
			Welririx.CDR.Building.ConstraintCollection constraints = new Welririx.CDR.Building.ConstraintCollection { Milestone = milestoneKey };
			constraints.Load();
			return constraints as T;
		}

		// Billing is not part of the stand-in (its licence is refused): no account number or holder to show.
		protected Result SetAccountNumber(int account) { return Result.Success; }
		protected string GetResponsibleAccountHolderName() { return ""; }
		protected Result ShowHideRespAccountHolderGridColumn(GridState grid, ICommonApplicationType type, string primaryColumnId, string respAccountColumnId) { return Result.Success; }
	}
}

namespace Welririx.CDR.Building
{
	public interface ILog : IComponent
	{
		int LogKey { get; set; }
		IBuildingApplication BuildingApplication { get; }
		Result AddLog();
		Result UpdateLog();
	}

	// An entry of an application's event log: what happened, from when to when, who started and stopped it.
	public class Log : BusinessComponent, ILog
	{
		public int LogKey { get; set; }
		public IBuildingApplication BuildingApplication { get; set; }
		public string LogType { get; set; }
		public DateTime? FromDate { get; set; }
		public DateTime? ToDate { get; set; }
		public string StartedBy { get; set; }
		public string StoppedBy { get; set; }
		public string TotalTime { get; set; }
		public string Comments { get; set; }

		public Result AddLog()
		{
			LogKey = 0;
			return Save();
		}

		public Result UpdateLog() { return Save(); }
	}

	public class LogCollection : ComponentCollection<ILog>
	{
		public int BuildingApplication { get; set; }
	}
}
