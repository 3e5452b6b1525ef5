// Stand-in of the platform's applets (Welririx.UI.Web): the lifecycle, the state bag, pages, controls, messages and
// child applets with their callbacks, as the platform runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
	public delegate Result EventDelegate(params object[] info);
}

namespace Welririx.UI.Web
{
	// An applet with its state bag, which the platform reads too.
	public abstract class Applet
	{
		private readonly Hashtable m_state = new Hashtable();

		public object GetStateValue(string key) { return m_state[key]; }
		protected T GetStateValue<T>(string key) { return m_state[key] == null ? default(T) : (T)m_state[key]; }
		protected void SaveStateValue(string key, object value) { m_state[key] = value; }
		protected void ClearStateValue(string key) { m_state.Remove(key); }
		internal void ClearState() { m_state.Clear(); }
	}

	// An applet as another one reaches its components.
	public interface IApplet
	{
		ComponentList CompList { get; }
	}

	public abstract class VisualApplet : Applet, IApplet
	{
		private readonly ArrayList m_invalid = new ArrayList();

		protected VisualApplet()
		{
			CompList = new ComponentList();
		}

		public Context VContext { get; private set; }
		public Context Context { get { return VContext; } }
		public User CurrentUser { get { return VContext.CurrentUser; } }
		public ComponentList CompList { get; private set; }

		// Pages are found by their class name: the applet's page path is the root.
		public string PagePath { get { return ""; } }

		// The applet's own page.
		protected virtual string PageUrl { get { return ""; } }

		internal View View { get; private set; }
		internal EventDelegate ParentCallback { get; set; }
		// The pages under the modal pages open, the top one last (null under an applet's only page).
		private readonly Stack<View> m_underModal = new Stack<View>();
		// The page the applet showed before this one (or closed): the platform keeps its controls' values for the applet.
		private View m_left;
		private bool m_pageOpened;

		// The parent that called this applet, and the applets contained in its page: those added to a container, and the
		// address module's applet of each address control that the page binds to a component.
		protected VisualDelegate ParentDelegate { get; private set; }
		private readonly ArrayList m_children = new ArrayList();
		protected ArrayList ChildDelegates
		{
			get { return new ArrayList(m_children.Cast<VisualDelegate>().Concat(Controls.OfType<Welririx.Property.AddressControl>().Where(c => c.Bind != null).Select(c => c.Applet(VContext.Run))).ToList()); }
		}

		// The component path of the key that a contained applet shows (Applicant.Contact.ContactKey), in its parent's list.
		internal string RelatedKey { get; set; }

		// The page has changes that are not saved.
		protected bool IsClean { get; set; }
		// The page the applet shows, as its handlers command it (a blank one where it shows none).
		private Controls.Page m_noPage;
		protected Controls.Page Page
		{
			get
			{
				Controls.Page page = View != null && View.Page is Controls.Page ? (Controls.Page)View.Page : m_noPage ?? (m_noPage = new Controls.Page());
				page.Owner = this;
				return page;
			}
		}

		#region lifecycle
		protected internal virtual Result SetDefaultValues() { return Result.Success; }
		protected internal virtual Result RetrieveStateSettings() { return Result.Success; }
		protected internal virtual void SaveStateSettings(bool final) { }
		protected internal virtual void CleanUpStateSettings() { ClearState(); }
		protected internal virtual Result InitialLoad() { return Result.Success; }

		// The initial load of a user control swapped into the container of that id.
		protected virtual Result InitialLoad(string containerId) { return Result.Success; }

		public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			return Result.Success;
		}

		// Creates the applet by its full or short class name, as the platform does.
		internal static VisualApplet Create(string name, RunContext run)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetTypes())
				.FirstOrDefault(t => typeof(VisualApplet).IsAssignableFrom(t) && !t.IsAbstract && (t.FullName == name || t.Name == name));
			if (type == null) throw new ArgumentException("No applet " + name);
			VisualApplet applet = (VisualApplet)Activator.CreateInstance(type);
			applet.VContext = new Context(run);
			s_applets[applet.VContext.InstanceId] = new WeakReference(applet);
			return applet;
		}

		// The applets by their instance ids, as the platform finds them for a call from another applet.
		private static readonly Dictionary<string, WeakReference> s_applets = new Dictionary<string, WeakReference>();

		// Runs the public method of that name of the applet that the context names.
		public static Result CallEventProc(VisualContext context, string method, object sender, params object[] args)
		{
			return CallEventProc(context.AppletId, method, args);
		}

		public static Result CallEventProc(Context context, string method, object sender, params object[] args)
		{
			return CallEventProc(context.InstanceId, method, args);
		}

		private static Result CallEventProc(string appletId, string method, object[] args)
		{
			WeakReference found;
			VisualApplet applet = s_applets.TryGetValue(appletId, out found) ? found.Target as VisualApplet : null;
			if (applet == null) return new Result(-1, ResultSeverity.Error, "No applet " + appletId);
			return applet.Invoke(applet.FindMethod(method, args), args);
		}

		// Starts the applet: default values (a new applet has no state to restore), the InitView that fits the
		// arguments, and, where it opened a page, its initial load; the applet with a page becomes the open screen.
		internal Result Start(object[] args)
		{
			Result result = SetDefaultValues();
			MethodInfo initView = FindMethod("InitView", args) ?? FindMethod("InitViewEx", args) ?? Padded(ref args);
			if (initView == null) throw new ArgumentException("No InitView of " + GetType().Name + " takes " + args.Length + " such arguments");
			result += Invoke(initView, args);
			if (View != null)
			{
				VContext.Run.Screens.Add(this);
				result += LoadPage();
				SaveStateSettings(false);
			}
			return result;
		}

		// The initial load of a page just opened: the page shows its components first; what the initial load sets in a
		// control stays.
		private Result LoadPage()
		{
			FillBoundControls();
			Dictionary<IWelririxControl, object> before = Controls.ToDictionary(c => c, c => c.Value);
			Result result = InitialLoad();
			FillBoundControls(c => Unchanged(before, c));
			return result;
		}

		private static bool Unchanged(Dictionary<IWelririxControl, object> before, IWelririxControl control)
		{
			return !before.ContainsKey(control) || Equals(before[control], control.Value);
		}

		// What the platform does when a button, link or grid event names a handler of the open page's applet.
		internal Result Dispatch(string handler, object[] args)
		{
			m_invalid.Clear();
			Result result = RetrieveStateSettings();
			MethodInfo method = FindMethod(handler, args);
			// an event of a contained applet's control goes to that applet
			VisualDelegate contained = method != null ? null : m_children.Cast<VisualDelegate>().FirstOrDefault(c => c.Applet.View != null && c.Applet.FindMethod(handler, args) != null);
			if (contained != null) return contained.Applet.Dispatch(handler, args);
			if (method == null) throw new ArgumentException("No handler " + handler + " in " + GetType().Name + " takes " + args.Length + " such arguments");
			m_pageOpened = false;
			result += PostBoundControls();
			Dictionary<IWelririxControl, object> before = Controls.ToDictionary(c => c, c => c.Value);
			result += Invoke(method, args);
			// the page shows its components; a control the handler set keeps what it set
			if (View != null && m_pageOpened) result += LoadPage();
			else if (View != null) FillBoundControls(c => Unchanged(before, c));
			if (View != null) SaveStateSettings(false);
			return result;
		}

		// The InitViewEx that takes more arguments than given: the platform hands a contained applet the container it
		// shows it in, and nothing for the others.
		private MethodInfo Padded(ref object[] args)
		{
			object[] given = args;
			MethodInfo method = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.Where(m => m.Name == "InitViewEx" && m.GetParameters().Length > given.Length).OrderBy(m => m.GetParameters().Length)
				.FirstOrDefault(m => Fits(m.GetParameters().Take(given.Length).ToArray(), given));
			if (method != null)
				args = given.Concat(method.GetParameters().Skip(given.Length).Select(p =>
					p.ParameterType == typeof(UserControlContainer) ? (object)new UserControlContainer { ID = "ucc" + GetType().Name } : null)).ToArray();
			return method;
		}

		private Result Invoke(MethodInfo method, object[] args)
		{
			ParameterInfo[] parameters = method.GetParameters();
			if (parameters.Length == 1 && parameters[0].ParameterType == typeof(object[]) && !(args.Length == 1 && args[0] is object[]))
				args = new object[] { args };
			args = args.Select((arg, i) => i < parameters.Length && parameters[i].ParameterType == typeof(string) && arg != null ? arg.ToString() : arg).ToArray();
			try
			{
				return method.Invoke(this, args) as Result ?? Result.Success;
			}
			catch (TargetInvocationException e)
			{
				OpenErrorBox(e.InnerException);
				return new Result(-1, ResultSeverity.Error, e.InnerException.Message);
			}
		}

		// The public method of that name whose parameters take the arguments; of several, the one with most exact types.
		private MethodInfo FindMethod(string name, object[] args)
		{
			return GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.Where(m => m.Name == name && Fits(m.GetParameters(), args))
				.OrderByDescending(m => m.GetParameters().Where((p, i) => i < args.Length && args[i] != null && p.ParameterType == args[i].GetType()).Count())
				.FirstOrDefault();
		}

		private static bool Fits(ParameterInfo[] parameters, object[] args)
		{
			if (parameters.Length == 1 && parameters[0].ParameterType == typeof(object[])) return true;
			if (parameters.Length != args.Length) return false;
			for (int i = 0; i < args.Length; i++)
				if (args[i] == null ? parameters[i].ParameterType.IsValueType : !parameters[i].ParameterType.IsInstanceOfType(args[i])
					&& !(parameters[i].ParameterType == typeof(string) && args[i].GetType().IsPrimitive)) return false;
			return true;
		}
		#endregion

		#region components
		protected void AddComponent(object component, string id) { CompList.Add(component, id); }
		protected object NewComponent(string moniker) { return ServerApplication.NewComponent(moniker, null, CurrentUser); }
		protected object NewComponent(string moniker, User user) { return ServerApplication.NewComponent(moniker, null, user); }

		// The component of an interface IX is the stand-in class X beside it.
		protected T NewComponent<T>() { return ServerApplication.NewComponent<T>(); }
		#endregion

		#region windows
		// Opens the page in a window: over the applet's page where one is open, which shows again when the window closes.
		protected Result OpenWindow(string url, int width, int height)
		{
			if (View != null) m_underModal.Push(View);
			return SetViewPage(url);
		}

		protected Result SwapView(string containerId, string url, out CmdSwapView command)
		{
			command = new CmdSwapView();
			return SwapView(containerId, url);
		}

		// Loads a user control into the container of that id, in place of the one it held, and runs its initial load with
		// the container's own id (undecorated).
		protected Result SwapView(string containerId, string url)
		{
			View control = View.Load(GetType().Assembly, url, containerId);
			View.Controls.RemoveAll(c => c.ID.StartsWith(containerId + "_"));
			View.Controls.AddRange(control.Controls);
			Result result = InitialLoad(containerId.Substring(containerId.LastIndexOf('_') + 1));
			FillBoundControls();
			return result;
		}

		// What the user typed into the bound fields goes into the components' fields, as a postback binds it.
		internal virtual Result PostBoundControls()
		{
			foreach (IWelririxControl control in Controls.Where(c => c.Bind != null && c.Bind.Contains(".") && !(c is Grid) && !(c is GridColumn)))
			{
				string[] path = control.Bind.Split(new[] { '.' }, 2);
				object component = CompList.GetByID(path[0]);
				if (component == null) continue;
				try
				{
					BusinessComponent.SetPath(component, path[1], control.Value);
				}
				catch (Exception e) when (e is FormatException || e is ArgumentException)
				{
					SetValidationMessage(control.ID, "Invalid value");
				}
			}
			return Result.Success;
		}

		// A page shows the fields of the applet's components that its markup binds its controls to; a grid bound to a
		// collection (of the list, or of a component) lists its items.
		internal virtual void FillBoundControls(Func<IWelririxControl, bool> which = null)
		{
			foreach (IWelririxControl control in Controls.Where(c => c.Bind != null && !(c is GridColumn) && (which == null || which(c))).ToList())
			{
				string[] path = control.Bind.Split(new[] { '.' }, 2);
				object value = CompList.GetByID(path[0]);
				if (value == null || (path.Length == 1 && !(value is IEnumerable))) continue;
				if (path.Length > 1) value = BusinessComponent.GetPath(value, path[1]);
				if (control is Grid)
				{
					// the rows the user selected stay selected where they still are
					GridState state = ((Grid)control).State;
					string[] selected = state.SelectedRows.Cast<GridState.GridRow>().Select(row => Converter.CastToString(row.Key)).ToArray();
					string[] filter = (((Grid)control).Filter ?? "").Split('=');
					List<BusinessComponent> items = ((IEnumerable)value).Cast<BusinessComponent>()
						.Where(item => filter.Length < 2 || Converter.CastToString(BusinessComponent.GetPath(item, filter[0])) == filter[1]).ToList();
					state.Load(DBOperativeCollection.Table(items, ""), items);
					state.Select(selected);
				}
				else
					control.Value = value;
			}
		}

		// Fills the tab of that id with a user control: its controls (ids <tab>_<id>) join the page's, in place of those
		// the tab held, and the page shows their components.
		protected Result FillTab(string tabPaneId, string tabId, string url)
		{
			View control = View.Load(GetType().Assembly, url, tabId);
			View.Controls.RemoveAll(c => c.ID.StartsWith(tabId + "_"));
			View.Controls.AddRange(control.Controls);
			FillBoundControls();
			return Result.Success;
		}

		internal Result FillTab(CmdFillTab command)
		{
			View = View.Load(GetType().Assembly, command.Url, command.TabId);
			return Result.Success;
		}

		// The applet's window closes: there is no home page in the host.
		protected Result CloseWindow() { return CloseView(); }

		protected Result ReturnToHomePage() { return CloseView(); }

		// Whether the next action opens in a window of its own.
		protected bool PerformToWindow { get; set; }

		// Shows another page in the applet's window.
		protected Result SetViewPage(string url)
		{
			if (View != null) m_left = View;
			View = View.Load(GetType().Assembly, url);
			m_pageOpened = true;
			return Result.Success;
		}

		protected Result SetViewPage(string url, bool keepState) { return SetViewPage(url); }

		// Opens a page over the applet's page; closing it shows the page under it again.
		protected Result OpenModalWindow(string url, int width, int height) { return OpenModalWindow(url, width, height, null); }

		protected Result OpenModalWindow(string url, int width, int height, string title)
		{
			m_underModal.Push(View);
			Result result = SetViewPage(url);
			View.Title = title ?? View.Title;
			return result;
		}

		// Closes the top modal page; false where the applet had no page under it.
		private bool CloseModal()
		{
			if (m_underModal.Count == 0) return false;
			m_left = View;
			View = m_underModal.Pop();
			m_pageOpened = false;
			return View != null;
		}

		// Closes the modal page (an applet whose only page it was has no window left), then runs the applet's own public
		// method of that name, with the arguments where it takes them.
		protected Result CloseModalView(string method, params object[] args)
		{
			if (!CloseModal()) VContext.Run.Screens.Remove(this);
			MethodInfo handler = FindMethod(method, args);
			return handler != null ? Invoke(handler, args) : Invoke(FindMethod(method, new object[0]), new object[0]);
		}

		// Closes the modal page; an applet whose only page it was closes, and its parent's callback gets the items.
		protected Result CloseModalView(bool close, params object[] items)
		{
			if (CloseModal()) return Result.Success;
			VContext.Run.Screens.Remove(this);
			CleanUp();
			return ReturnToParent(items);
		}

		protected Result CloseModalView() { return CloseModalView(true); }

		// The window's close box: a page open over another of the applet's pages closes; else the applet closes by its
		// default close rule, its parent's callback getting nothing back.
		internal Result Close()
		{
			if (CloseModal()) return Result.Success;
			ChildVisualApplet child = this as ChildVisualApplet;
			return child != null ? child.DefaultCloseRule() : CloseView();
		}

		// A click on a cell of a grid's zoom column: the column's applet opens on the ZoomColumn value of the row of that
		// key (a master row, or a sub-grid's row keyed by the sub-grid's first column); when it closes, the applet's
		// method that the column's ZoomDelegate names runs.
		internal Result Zoom(Grid grid, string key)
		{
			GridSubColumnBind sub = grid.Columns.OfType<GridSubColumnBind>().FirstOrDefault();
			GridColumn column = grid.Columns.Cast<GridColumn>().Concat(sub == null ? new GridColumn[0] : sub.Columns.Cast<GridColumn>()).FirstOrDefault(c => c.Zoom != null);
			Func<GridState.GridRow, GridColumn, bool> keyed = (r, keyColumn) => Convert.ToString(keyColumn == null ? r.Key : r.Cells[keyColumn.ID] == null ? null : r.Cells[keyColumn.ID].Value) == key;
			GridState.GridRow row = column == null ? null : grid.State.Rows.Cast<GridState.GridRow>().Where(r => keyed(r, null))
				.Concat(grid.State.Rows.Cast<GridState.GridRow>().SelectMany(r => r.Children.Cast<GridState.GridRow>()).Where(r => keyed(r, sub.Columns.Cast<GridColumn>().First())))
				.FirstOrDefault(r => r.Cells[column.ZoomColumn] != null);
			if (row == null) return new Result(-1, ResultSeverity.Error, "No row " + key + " to zoom into in " + grid.ID);
			return CallChildApplet(column.Zoom, info => column.ZoomDelegate == null ? Result.Success : Invoke(FindMethod(column.ZoomDelegate, new object[0]), new object[0]),
				row.Cells[column.ZoomColumn].Value);
		}

		// Closes the applet's window (or only its modal page, where one is open); the parent's callback gets what it returns.
		protected Result CloseView(params object[] info)
		{
			if (CloseModal()) return Result.Success;
			VContext.Run.Screens.Remove(this);
			m_left = View ?? m_left;
			View = null;
			CleanUp();
			return ReturnToParent(info);
		}

		// The parent's callback gets what the applet returns; the parent's page shows its components as they are then,
		// but for the controls the callback set.
		private Result ReturnToParent(object[] values)
		{
			VisualApplet parent = ParentDelegate == null ? null : ParentDelegate.Applet;
			Dictionary<IWelririxControl, object> before = parent == null ? null : parent.Controls.ToDictionary(c => c, c => c.Value);
			Result result = ParentCallback == null ? Result.Success : ParentCallback(values);
			if (parent != null && parent.View != null) parent.FillBoundControls(c => c is Grid || Unchanged(before, c));
			return result;
		}

		public virtual Result CleanUp()
		{
			CleanUpStateSettings();
			return Result.Success;
		}

		protected Result CallChildApplet(string name, EventDelegate callback, params object[] args)
		{
			VisualApplet child = Create(name, VContext.Run);
			child.ParentCallback = callback;
			child.ParentDelegate = new VisualDelegate(this);
			return child.Start(args ?? new object[] { null });
		}

		// Runs that public method of a child applet contained in the page.
		protected Result CallChildApplet(VisualDelegate child, string method, params object[] args)
		{
			return child.Applet.Dispatch(method, args);
		}

		// The platform's own popup on the component that holds the bound field; its callback gets the grid's state.
		// SystemPopupClosed puts the field of the row chosen into the control that opened the popup.
		protected Result SystemPopupSearch(string moniker, string bind, EventDelegate callback)
		{
			SaveStateValue("SystemPopupField", bind.Substring(bind.IndexOf('.') + 1));
			SaveStateValue("SystemPopupSource", VContext.SourceID);
			return CallChildApplet(typeof(Welririx.Search.SystemPopupSearchApplet).FullName, callback, moniker, bind);
		}

		// The platform's popup on the field that the control which raised the event is bound to.
		protected Result OpenGenericSearchWindow(EventDelegate callback, bool modal, bool single)
		{
			IWelririxControl source = FindControl(VContext.SourceID) as IWelririxControl;
			if (source == null || source.Bind == null) return new Result(-1, ResultSeverity.Error, "No bound control " + VContext.SourceID);
			return SystemPopupSearch(CompList.GetByID(source.Bind.Split('.')[0]).GetType().FullName, source.Bind, callback);
		}

		protected Result SystemPopupClosed(params object[] values)
		{
			GridState grid = values.Length > 0 ? values[0] as GridState : null;
			string field = (string)GetStateValue("SystemPopupField");
			if (grid == null || grid.SelectedRows.Count == 0 || field == null) return Result.NoDataFound;
			GridState.GridCell cell = grid.SelectedRows[0].Cells.Cast<GridState.GridCell>().FirstOrDefault(c => c.Column.Bind.EndsWith(field.Substring(field.LastIndexOf('.') + 1)));
			return cell == null ? Result.NoDataFound : SetControlValue((string)GetStateValue("SystemPopupSource"), cell.Value);
		}

		// Runs the parent's public method of that name.
		protected Result CallParentDelegate(string method, params object[] args)
		{
			return ParentDelegate.Applet.Dispatch(method, args ?? new object[0]);
		}

		// Adds an applet into the container of the page, showing the key at the component path given.
		protected Result AddChildAppletEx(object context, string name, string containerId, string relatedKey, params object[] args)
		{
			VisualApplet child = Create(name, VContext.Run);
			child.ParentDelegate = new VisualDelegate(this);
			child.RelatedKey = relatedKey;
			m_children.Add(new VisualDelegate(child));
			// a contained applet handed a key shows its page in the container, as part of this page
			UserControlContainer container = FindControl(containerId) as UserControlContainer;
			if (container == null || args.Length == 0 || !(args[0] is int) || !(child is ContainedVisualApplet)) return Result.Success;
			Result result = child.SetDefaultValues() + ((ContainedVisualApplet)child).InitViewEx(args[0], container);
			View.Controls.AddRange(child.Controls);
			result += child.InitialLoad();
			child.FillBoundControls();
			child.SaveStateSettings(false);
			return result;
		}

		// Each applet contained in the page validates what it holds; the worst of their results.
		protected Result ValidateChildApplets()
		{
			Result result = Result.Success;
			foreach (VisualDelegate child in ChildDelegates)
				result += CallChildApplet(child, "OnValidate");
			return result;
		}

		protected void RemoveChild(string appletId)
		{
			m_children.Remove(m_children.Cast<VisualDelegate>().FirstOrDefault(child => child.AppletID == appletId));
		}

		protected object GetDelegateProperty(VisualDelegate applet, string name)
		{
			return applet.Applet.GetType().GetProperty(name).GetValue(applet.Applet);
		}

		protected void SetDelegateProperty(VisualDelegate child, string name, object value)
		{
			child.Applet.GetType().GetProperty(name).SetValue(child.Applet, value);
		}

		protected VisualDelegate FindChild(string moniker)
		{
			return ChildDelegates.Cast<VisualDelegate>().FirstOrDefault(child => child.Moniker == moniker);
		}

		// The first contained applet whose class name starts so.
		protected VisualDelegate FindChildContaining(string moniker)
		{
			return ChildDelegates.Cast<VisualDelegate>().FirstOrDefault(child => child.Moniker.StartsWith(moniker));
		}

		// No page of the stand-in contains another applet: there is no instance to give.
		public static Result GetAppletInstance(out VisualApplet applet, VisualContext context)
		{
			applet = null;
			return Result.NoDataFound;
		}

		// What a contained search control adds to its container's criteria; a plain applet adds none.
		public virtual Result GetSearchParams(IDictionaryEnumerator controls, string productFamily, string path, object tables, DBOperativeCollection wheres, object orderBy, bool substitute)
		{
			return Result.Success;
		}

		public virtual Result GetSearchParams(string productFamily, string path, object tables, DBOperativeCollection wheres, object orderBy, bool substitute)
		{
			return Result.Success;
		}
		#endregion

		#region controls
		// The values of the page's controls by id.
		internal virtual Hashtable ControlValues()
		{
			Hashtable values = new Hashtable();
			if (View != null)
				foreach (IWelririxControl control in View.Controls) values[control.ID] = control.Value;
			return values;
		}

		internal IEnumerable<IWelririxControl> Controls { get { return View == null ? new IWelririxControl[0] : (IEnumerable<IWelririxControl>)View.Controls; } }

		protected object FindControl(string id)
		{
			return View == null ? null : View.Find(id) as System.Web.UI.Control;
		}

		protected T FindControl<T>(string id) where T : class { return FindControl(id) as T; }

		// Sets an attribute of a control (Visible, Enabled, Required): the control's property of that name.
		protected internal Result SetControlAttribute(string id, string attribute, object value)
		{
			object control = id == null ? null : FindControl(id);
			PropertyInfo property = control == null ? null : control.GetType().GetProperty(attribute, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			if (property == null) return Result.NoDataFound;
			property.SetValue(control, BusinessComponent.ConvertTo(value, property.PropertyType));
			return Result.Success;
		}

		// The attribute of the page's script where the control has no property of that name.
		protected Result SetControlAttribute(string id, string attribute, string scriptAttribute, object value)
		{
			return SetControlAttribute(id, attribute, value);
		}

		// The tab of that title is shown or hidden.
		internal void ShowTab(CmdShowTab command)
		{
			TabPane pane = FindControl(command.TabPaneId) as TabPane;
			TabPage tab = pane == null ? null : pane.Pages.FirstOrDefault(page => page.Title == command.Title);
			if (tab != null) tab.Visible = command.Show;
		}

		protected Result EnableControl(string id, bool enabled) { return SetControlAttribute(id, "Enabled", enabled); }

		// Shows the tab of that id in the tab pane.
		protected Result SetCurrentTab(string tabPaneId, string tabId)
		{
			TabPane pane = tabPaneId == null ? null : FindControl(tabPaneId) as TabPane;
			TabPage tab = pane == null ? null : pane.Pages.FirstOrDefault(page => page.ID == tabId);
			if (tab == null) return Result.NoDataFound;
			pane.Current = tab;
			return Result.Success;
		}

		// The title of the applet's window.
		protected void SetViewTabTitle(string title)
		{
			if (View != null) View.Title = title;
		}

		// Sets the field at the component path ("PrimaryApplicant.Contact.ContactKey") of the applet's list.
		protected Result SetComponentProperty(string path, object value)
		{
			string[] parts = path.Split(new[] { '.' }, 2);
			object component = CompList.GetByID(parts[0]);
			if (component == null || parts.Length < 2) return Result.NoDataFound;
			BusinessComponent.SetPath(component, parts[1], value);
			return Result.Success;
		}

		// The id of the control whose id ends with the name, or null.
		protected string GetDecoratedName(string name)
		{
			IWelririxControl control = View == null ? null : View.Find(name);
			return control == null ? null : control.ID;
		}

		protected object GetControlValue(string id)
		{
			IWelririxControl control = (View == null ? null : View.Find(id)) ?? (m_left == null ? null : m_left.Find(id));
			return control == null ? null : control.Value;
		}

		// The value of the control whose id holds the part: the one named so (its id ends with it) before others.
		protected object GetControlValueContaining(string part)
		{
			IWelririxControl control = Containing(View, part) ?? Containing(m_left, part);
			return control == null ? null : control.Value;
		}

		private static IWelririxControl Containing(View view, string part)
		{
			return view == null || part == null ? null : view.Find(part) ?? view.Controls.FirstOrDefault(c => c.ID.Contains(part));
		}

		protected Result SetControlValueContaining(string part, object value)
		{
			IWelririxControl control = Containing(View, part);
			return control == null ? SetControlValue(part, value) : SetControlValue(control.ID, value);
		}

		protected T GetControlValue<T>(string id)
		{
			object value = GetControlValue(id);
			return value == null ? default(T) : (T)System.Convert.ChangeType(value, typeof(T));
		}

		protected object GetControlValContaining(string part) { return GetControlValueContaining(part); }

		protected T GetControlValContaining<T>(string part)
		{
			object value = GetControlValueContaining(part);
			return value == null ? default(T) : (T)System.Convert.ChangeType(value, typeof(T));
		}

		protected internal Result SetControlValue(string id, object value)
		{
			IWelririxControl control = View == null ? null : View.Find(id);
			if (control == null) return new Result(-1, ResultSeverity.Error, "No control " + id + " on the page");
			control.Value = value;
			return Result.Success;
		}

		protected bool ValidatePageControls() { return m_invalid.Count == 0; }
		#endregion

		#region messages
		protected Result OpenMessageBox(string message)
		{
			VContext.Run.Messages.Add("message: " + message);
			return Result.Success;
		}

		// A box of that kind; the button the user answers with is a click on the handler it names.
		protected Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type, EventDelegate answer = null, params CmdShowMessageBox.MessageBoxButton[] buttons)
		{
			return OpenMessageBox(message + (buttons.Length > 0 ? " [" + string.Join("/", buttons) + ": " + answer.Method.Name + "]" : ""));
		}

		protected void OpenErrorBox(Exception exception) { VContext.Run.Messages.Add("error: " + exception.Message); }

		protected void OpenErrorBox(Result result) { VContext.Run.Messages.Add("error: " + result.Description); }

		// A string of the module's resources, from the seed data; one that is not there leaves the text as it was.
		protected Result LoadLocalString(ref string text, string id)
		{
			Dictionary<string, object> record = Store.Records("LocalString").Values.FirstOrDefault(r => (string)r["Id"] == id);
			if (record == null) return Result.NoDataFound;
			text = (string)record["Text"];
			return Result.Success;
		}

		// The string with its arguments put in.
		// The string of that id (the id where there is none), of the module or of the class given.
		protected string LoadLocalString(string id, Type owner)
		{
			string text = id;
			LoadLocalString(ref text, id);
			return text;
		}

		protected string LoadLocalString(string id, string[] args)
		{
			string text = id;
			LoadLocalString(ref text, id, args);
			return text;
		}

		protected Result LoadLocalString(ref string text, string id, string[] args)
		{
			Result result = LoadLocalString(ref text, id);
			if (result.IsSuccess && !result.IsNoDataFound && args.Length > 0) text = string.Format(text, args);
			return result;
		}

		protected string LoadLocalString(string id)
		{
			string text = "";
			LoadLocalString(ref text, id);
			return text;
		}

		protected internal Result SetValidationMessage(string id, string message)
		{
			m_invalid.Add(id);
			VContext.Run.Messages.Add("validation " + id + ": " + message);
			return new Result(-1, ResultSeverity.Validation, message);
		}

		protected Result ShowControl(string id, bool show)
		{
			System.Web.UI.Control control = FindControl<System.Web.UI.Control>(id);
			if (control == null) return Result.NoDataFound;
			control.Visible = show;
			return Result.Success;
		}
		#endregion
	}

	public static class Utilities
	{
		public static string UrlCombine(string path, string page) { return path.TrimEnd('/') + "/" + page.TrimStart('/'); }
	}

	// An applet as another applet knows it: its id and its class name.
	public class VisualDelegate
	{
		internal VisualDelegate(VisualApplet applet)
		{
			Applet = applet;
			AppletID = applet.VContext.InstanceId;
			Moniker = applet.GetType().FullName;
		}

		internal VisualApplet Applet { get; private set; }
		public string AppletID { get; private set; }
		public string Moniker { get; private set; }
		// The component path the contained applet shows the key of.
		public string Bind { get { return Applet.RelatedKey; } }
	}

	// The context of another applet of the run, by its id.
	public class VisualContext
	{
		public VisualContext(object request, object page, object response, string appletId, string moniker, object data)
		{
			AppletId = appletId;
		}

		public VisualContext(string instanceId, object page, object response, string appletId, string moniker, object data, object other)
			: this(null, page, response, appletId, moniker, data) { }

		internal string AppletId { get; private set; }
	}

	// An applet contained in another's page: it loads its page into the container it is given.
	public abstract class ContainedVisualApplet : VisualApplet
	{
		public virtual Result InitView(object key) { return SetViewPage(PageUrl); }

		// Loads the component the page shows, when the platform reloads the applet.
		protected virtual Result LoadPrimaryComponent() { return Result.Success; }

		public virtual Result InitViewEx(object key, UserControlContainer ucc)
		{
			Result result = SetViewPage(PageUrl);
			System.Web.UI.WebControls.Panel panel = new System.Web.UI.WebControls.Panel();
			foreach (System.Web.UI.Control control in Controls.OfType<System.Web.UI.Control>().ToList()) panel.Controls.Add(control);
			ucc.Controls.Add(panel);
			return result;
		}

		// The page shown in the pane of that id.
		public Result InitViewEx(object key, string id)
		{
			return SetViewPage(PageUrl);
		}

		public virtual Result OnValidate() { return Result.Success; }
	}

	// The detail pane of a browser: the page of the record that the browser's row names.
	public abstract class BrowserDetailApplet : VisualApplet
	{
		// The key of the record shown, which the browser's action filter goes by.
		public int PrimaryKey { get; set; }

		public Result InitViewEx(object key, string id)
		{
			return OpenWindow(PageUrl, 0, 0);
		}

		public virtual Result OnValidate() { return Result.Success; }
	}

	public abstract class ChildVisualApplet : VisualApplet
	{
		public virtual Result InitView() { return Result.Success; }
		public virtual Result InitView(object key) { return Result.Success; }
		public virtual Result OnValidate() { return Result.Success; }

		// What closing the page does where no handler says: the parent gets nothing back.
		public virtual Result DefaultCloseRule() { return CloseView(); }
	}
}
