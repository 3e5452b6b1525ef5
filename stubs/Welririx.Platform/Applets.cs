// Stand-in of the platform's applets (Welririx.UI.Web): the lifecycle, the state bag, pages, controls, messages and
// child applets with their callbacks, as the platform runs them.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
	public delegate Result EventDelegate(params object[] info);
}

namespace Welririx.UI.Web
{
	public abstract class VisualApplet
	{
		private readonly Hashtable m_state = new Hashtable();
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

		internal View View { get; private set; }
		internal EventDelegate ParentCallback { get; set; }

		#region lifecycle
		protected internal virtual Result SetDefaultValues() { return Result.Success; }
		protected internal virtual Result RetrieveStateSettings() { return Result.Success; }
		protected internal virtual void SaveStateSettings(bool final) { }
		protected internal virtual void CleanUpStateSettings() { m_state.Clear(); }
		protected internal virtual Result InitialLoad() { return Result.Success; }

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
			return applet;
		}

		// Starts the applet: state restored, default values, the InitView that fits the arguments, and, where it
		// opened a page, its initial load; the applet with a page becomes the open screen.
		internal Result Start(object[] args)
		{
			Result result = RetrieveStateSettings();
			result += SetDefaultValues();
			MethodInfo initView = FindMethod("InitView", args) ?? FindMethod("InitViewEx", args);
			if (initView == null) throw new ArgumentException("No InitView of " + GetType().Name + " takes " + args.Length + " such arguments");
			result += Invoke(initView, args);
			if (View != null)
			{
				VContext.Run.Screens.Add(this);
				result += InitialLoad();
				SaveStateSettings(false);
			}
			return result;
		}

		// What the platform does when a button, link or grid event names a handler of the open page's applet.
		internal Result Dispatch(string handler, object[] args)
		{
			m_invalid.Clear();
			Result result = RetrieveStateSettings();
			MethodInfo method = FindMethod(handler, args);
			if (method == null) throw new ArgumentException("No handler " + handler + " in " + GetType().Name + " takes " + args.Length + " such arguments");
			result += Invoke(method, args);
			if (View != null) SaveStateSettings(false);
			return result;
		}

		private Result Invoke(MethodInfo method, object[] args)
		{
			ParameterInfo[] parameters = method.GetParameters();
			if (parameters.Length == 1 && parameters[0].ParameterType == typeof(object[]) && !(args.Length == 1 && args[0] is object[]))
				args = new object[] { args };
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
				if (args[i] == null ? parameters[i].ParameterType.IsValueType : !parameters[i].ParameterType.IsInstanceOfType(args[i])) return false;
			return true;
		}
		#endregion

		#region state bag
		protected object GetStateValue(string key) { return m_state[key]; }
		protected void SaveStateValue(string key, object value) { m_state[key] = value; }
		protected void ClearStateValue(string key) { m_state.Remove(key); }
		#endregion

		#region components
		protected object NewComponent(string moniker) { return ServerApplication.NewComponent(moniker, null, CurrentUser); }
		protected object NewComponent(string moniker, User user) { return ServerApplication.NewComponent(moniker, null, user); }
		#endregion

		#region windows
		protected Result OpenWindow(string url, int width, int height)
		{
			View = View.Load(GetType().Assembly, url);
			return Result.Success;
		}

		// Closes the applet's window; the parent's callback gets what it returns.
		protected Result CloseView(params object[] info)
		{
			VContext.Run.Screens.Remove(this);
			View = null;
			CleanUpStateSettings();
			return ParentCallback == null ? Result.Success : ParentCallback(info);
		}

		protected Result CallChildApplet(string name, EventDelegate callback, params object[] args)
		{
			VisualApplet child = Create(name, VContext.Run);
			child.ParentCallback = callback;
			return child.Start(args ?? new object[0]);
		}
		#endregion

		#region controls
		protected object GetControlValueContaining(string part)
		{
			WelririxControl control = View == null ? null : View.Controls.FirstOrDefault(c => c.ID.Contains(part));
			return control == null ? null : control.Value;
		}

		protected T GetControlValContaining<T>(string part)
		{
			object value = GetControlValueContaining(part);
			return value == null ? default(T) : (T)System.Convert.ChangeType(value, typeof(T));
		}

		protected Result SetControlValue(string id, object value)
		{
			WelririxControl control = View == null ? null : View.Find(id);
			if (control == null) return new Result(-1, ResultSeverity.Error, "No control " + id + " on the page");
			control.Value = value;
			return Result.Success;
		}

		protected bool ValidatePageControls() { return m_invalid.Count == 0; }
		#endregion

		#region messages
		protected void OpenMessageBox(string message) { VContext.Run.Messages.Add("message: " + message); }

		protected void OpenErrorBox(Exception exception) { VContext.Run.Messages.Add("error: " + exception.Message); }

		protected void SetValidationMessage(string id, string message)
		{
			m_invalid.Add(id);
			VContext.Run.Messages.Add("validation " + id + ": " + message);
		}
		#endregion
	}

	public abstract class ChildVisualApplet : VisualApplet
	{
		public virtual Result InitView(object key) { return Result.Success; }
	}
}
