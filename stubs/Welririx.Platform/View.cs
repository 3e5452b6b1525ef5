// Stand-in of the platform's page loading: the page (.aspx) or user control (.ascx) that a URL names, by its class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	internal class View
	{
		private static ModuleBuilder s_module;
		private static readonly Dictionary<Type, Type> s_concrete = new Dictionary<Type, Type>();

		private View(object page, string title)
		{
			Page = page;
			Title = title;
			Controls = new List<WelririxControl>();
		}

		public object Page { get; private set; }
		public string Title { get; private set; }
		public List<WelririxControl> Controls { get; private set; }

		// The control of that id, or whose decorated id ends with it.
		public WelririxControl Find(string id)
		{
			return Controls.FirstOrDefault(c => c.ID == id) ?? Controls.FirstOrDefault(c => c.ID.EndsWith("_" + id));
		}

		// Loads the page of the URL: its class by name, OnInit, its declared controls created with their field names as
		// ids (a user control's decorated as <container>_<id>), then Load.
		public static View Load(Assembly assembly, string url)
		{
			string name = Path.GetFileNameWithoutExtension(url);
			Type type = assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(System.Web.UI.Control).IsAssignableFrom(t));
			if (type == null) throw new ArgumentException("No page " + url);
			object page = Activator.CreateInstance(type.IsAbstract ? Concrete(type) : type);
			Call(page, "OnInit");
			View view = new View(page, page is Controls.Page ? ((Controls.Page)page).HeaderTitle : name);
			string prefix = url.EndsWith(".ascx") ? name + "_" : "";
			for (Type declaring = type; declaring.Assembly == type.Assembly; declaring = declaring.BaseType)
				foreach (FieldInfo field in declaring.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
					if (typeof(WelririxControl).IsAssignableFrom(field.FieldType))
					{
						WelririxControl control = (WelririxControl)field.GetValue(page);
						if (control == null)
						{
							control = (WelririxControl)Activator.CreateInstance(field.FieldType);
							control.ID = prefix + field.Name;
							field.SetValue(page, control);
						}
						view.Controls.Add(control);
					}
			Call(page, "OnLoad");
			return view;
		}

		private static void Call(object page, string method)
		{
			page.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { EventArgs.Empty });
		}

		// A user control's code-behind is abstract: its markup would derive from it; this derives from it with nothing more.
		private static Type Concrete(Type type)
		{
			Type concrete;
			if (s_concrete.TryGetValue(type, out concrete)) return concrete;
			if (s_module == null)
				s_module = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Welririx.Markup"), AssemblyBuilderAccess.Run).DefineDynamicModule("Welririx.Markup");
			TypeBuilder builder = s_module.DefineType(type.Name + "_ascx", TypeAttributes.Public, type);
			builder.DefineDefaultConstructor(MethodAttributes.Public);
			return s_concrete[type] = builder.CreateType();
		}
	}
}
