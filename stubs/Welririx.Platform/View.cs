// Stand-in of the platform's page loading: the page (.aspx) or user control (.ascx) that a URL names, by its class, with
// what its markup (where the module ships it) says of its controls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;
using Welririx.Core.Business;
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
			Controls = new List<IWelririxControl>();
		}

		public object Page { get; private set; }
		public string Title { get; set; }
		public List<IWelririxControl> Controls { get; private set; }

		// The control of that id, or whose decorated id ends with it (of several, the one loaded last: the tab shown).
		public IWelririxControl Find(string id)
		{
			return id == null ? null : Controls.FirstOrDefault(c => c.ID == id) ?? Controls.LastOrDefault(c => c.ID.EndsWith("_" + id));
		}

		// Loads the page of the URL: its class by name, its request with the URL's arguments, its declared controls created
		// with their field names as ids (a user control's decorated as <container>_<id>; ASP.NET's own controls are created
		// and not shown), the controls of its markup with their attributes, OnInit, then Load.
		public static View Load(Assembly assembly, string url, string container = null)
		{
			string query = url.Contains("?") ? url.Substring(url.IndexOf('?') + 1) : "";
			url = url.Split('?')[0];
			string name = Path.GetFileNameWithoutExtension(url);
			Type type = assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(System.Web.UI.Control).IsAssignableFrom(t));
			if (type == null) throw new ArgumentException("No page " + url);
			object page = Activator.CreateInstance(type.IsAbstract ? Concrete(type) : type);
			// the request of the page, with the arguments of its URL (Mono's page keeps it in _request); a user control
			// has the request of a page that holds it
			System.Web.HttpRequest request = new System.Web.HttpRequest(Path.GetFileName(url), "http://localhost/" + Path.GetFileName(url), query);
			System.Web.UI.Page holder = page as System.Web.UI.Page ?? new System.Web.UI.Page();
			typeof(System.Web.UI.Page).GetField("_request", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(holder, request);
			typeof(System.Web.UI.Page).GetField("_context", BindingFlags.Instance | BindingFlags.NonPublic)
				.SetValue(holder, new System.Web.HttpContext(request, new System.Web.HttpResponse(TextWriter.Null)));
			if (holder != page) ((System.Web.UI.Control)page).Page = holder;
			else if (page is Controls.Page) ((Controls.Page)page).ViewPage = Path.GetFileName(url);
			string prefix = container != null ? container + "_" : url.EndsWith(".ascx") ? name + "_" : "";
			var controls = new List<IWelririxControl>();
			for (Type declaring = type; declaring.Assembly == type.Assembly; declaring = declaring.BaseType)
				foreach (FieldInfo field in declaring.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
					if (!typeof(IWelririxControl).IsAssignableFrom(field.FieldType) && typeof(System.Web.UI.Control).IsAssignableFrom(field.FieldType) && field.GetValue(page) == null)
						field.SetValue(page, Activator.CreateInstance(field.FieldType));
					else if (typeof(IWelririxControl).IsAssignableFrom(field.FieldType))
					{
						IWelririxControl control = (IWelririxControl)field.GetValue(page);
						if (control == null)
						{
							control = (IWelririxControl)Activator.CreateInstance(field.FieldType);
							control.ID = prefix + field.Name;
							field.SetValue(page, control);
						}
						controls.Add(control);
					}
			ApplyMarkup(assembly, Path.GetFileName(url), prefix, controls);
			Call(page, "OnInit");
			View view = new View(page, name);
			view.Controls.AddRange(controls);
			Call(page, "OnLoad");
			if (page is Controls.Page && !string.IsNullOrEmpty(((Controls.Page)page).HeaderTitle)) view.Title = ((Controls.Page)page).HeaderTitle;
			return view;
		}

		// The markup's tags <prefix:Type id="..." Attribute="..." />: a control that the code-behind does not declare is
		// created from its tag; each attribute sets the control's property of that name. A GridColumn tag declares a column
		// of the grid it stands in, by the path it shows (Bind).
		private static void ApplyMarkup(Assembly assembly, string file, string prefix, List<IWelririxControl> controls)
		{
			Stream stream = assembly.GetManifestResourceStream(file);
			if (stream == null) return;
			string markup;
			using (StreamReader reader = new StreamReader(stream))
				markup = reader.ReadToEnd();
			Grid grid = null;
			TabPane pane = null;
			TextTemplate template = null;
			int templateEnd = -1;
			// a tag's prefix names the namespace of its control (<%@ Register TagPrefix="wx" Namespace="..." %>)
			var namespaces = Regex.Matches(markup, "TagPrefix=\"(\\w+)\"\\s+Namespace=\"([\\w.]+)\"").Cast<Match>()
				.ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
			foreach (Match tag in Regex.Matches(markup, @"<(\w+):(\w+)\s([^>]*)>"))
			{
				var attributes = Regex.Matches(tag.Groups[3].Value, "(\\w+)=\"([^\"]*)\"").Cast<Match>()
					.ToDictionary(a => a.Groups[1].Value, a => a.Groups[2].Value, StringComparer.OrdinalIgnoreCase);
				if (tag.Groups[2].Value == "GridColumn" && grid != null)
				{
					grid.State.Declared.Add(new GridColumn(attributes["id"], "", attributes["Bind"]));
					continue;
				}
				if (tag.Groups[2].Value == "TabPage" && pane != null)
				{
					pane.Pages.Add(new TabPage { ID = attributes["id"], Title = attributes["Title"] });
					continue;
				}
				string id;
				if (!attributes.TryGetValue("id", out id)) continue;
				IWelririxControl control = controls.FirstOrDefault(c => c.ID == prefix + id);
				if (control == null)
				{
					string space;
					if (!namespaces.TryGetValue(tag.Groups[1].Value, out space)) space = typeof(Grid).Namespace;
					control = (IWelririxControl)Activator.CreateInstance(typeof(Grid).Assembly.GetType(space + "." + tag.Groups[2].Value, true));
					control.ID = prefix + id;
					controls.Add(control);
				}
				if (control is Grid) grid = (Grid)control;
				if (control is TabPane) pane = (TabPane)control;
				// a label between a text template's tags is one of its labels
				if (control is Controls.Label && template != null && tag.Index < templateEnd) template.Labels.Add((Controls.Label)control);
				if (control is TextTemplate && !tag.Value.EndsWith("/>"))
				{
					template = (TextTemplate)control;
					templateEnd = markup.IndexOf("</" + tag.Groups[1].Value + ":TextTemplate>", tag.Index);
				}
				foreach (var attribute in attributes.Where(a => a.Key != "id" && a.Key != "runat"))
				{
					PropertyInfo property = control.GetType().GetProperty(attribute.Key);
					object value = attribute.Value;
					if (property.Name == "Value" && control.Value != null) value = BusinessComponent.ConvertTo(value, control.Value.GetType());
					property.SetValue(control, BusinessComponent.ConvertTo(value, property.PropertyType));
				}
			}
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
