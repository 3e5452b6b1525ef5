// The start of the program: does the platform's part for the Building module's applets, one command a line.
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Host
{
	/// <summary>
	/// Drives applets through text commands. Each input line is split into words and run against
	/// the last screen in the run context's screen list. Results and messages are written to the
	/// given writer.
	/// </summary>
	public class CommandHost
	{
		/// <summary>
		/// Where command errors and the output of show are written.
		/// </summary>
		private readonly TextWriter m_output;
		/// <summary>
		/// Holds the state that commands share: the screen list, pending messages, the current user
		/// and the source id of the next click.
		/// </summary>
		private readonly RunContext m_run;

		// A run of the seeded user, the clerk unless another is named.
		public CommandHost(TextWriter output, string userName = "clerk")
		{
			m_output = output;
			// The store is reset before the run context is built, so each host starts from the
			// store's reset state.
			Store.Reset();
			m_run = new RunContext(new User(userName));
			// the Building module's applets and pages
			typeof(Welririx.CDR.Building.BldgChangeStatusStateApplet).Assembly.GetTypes();
		}

		public static int Main(string[] args)
		{
			// A file path in the first argument is read in place of standard input.
			using (TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
				new CommandHost(Console.Out).Run(input);
			return 0;
		}

		public void Run(TextReader input)
		{
			string line;
			// Reading stops at the end of input or after a quit command.
			while ((line = input.ReadLine()) != null)
				if (!Execute(line)) break;
		}

		// Runs one command; false after quit.
		public bool Execute(string line)
		{
			// A quoted span is kept as one word and its quotes are trimmed after. A word starting
			// with # begins a comment, and TakeWhile drops it and everything after. For example,
			// set Name "Main hall" # note gives set, Name and Main hall. A # inside a word, or a
			// quoted "#x", stays a word.
			List<string> words = Regex.Matches(line, "\"[^\"]*\"|[^\\s#]\\S*|#.*").Cast<Match>().Select(m => m.Value)
				.TakeWhile(word => !word.StartsWith("#")).Select(word => word.Trim('"')).ToList();
			// A blank or comment-only line does nothing.
			if (words.Count == 0) return true;
			string command = words[0];
			words.RemoveAt(0);
			// Any exception, including words[0] on a command given no words, becomes one host:
			// line, and the run continues.
			try
			{
				switch (command)
				{
					case "open": Report(VisualApplet.Create(words[0], m_run).Start(words.Skip(1).Select(Argument).ToArray())); break;
					// A set with no value sets the empty string.
					case "set": Set(words[0], words.Count > 1 ? words[1] : ""); break;
					// Select replaces the whole selection with the given keys. Delete likewise
					// replaces the deleted keys.
					case "select": Grid(words[0]).State.Select(words.Skip(1).ToArray()); break;
					case "delete": Grid(words[0]).State.Delete(words.Skip(1).ToArray()); break;
					case "click": Report(Screen().Dispatch(words[0], words.Skip(1).Select(Argument).ToArray())); break;
					case "zoom": Report(Screen().Zoom(Grid(words[0]), words[1])); break;
					case "close": Report(Screen().Close()); break;
					case "show": Show(words.FirstOrDefault()); break;
					case "quit": return false;
					default: m_output.WriteLine("host: unknown command " + command); break;
				}
			}
			catch (Exception e)
			{
				m_output.WriteLine("host: " + e.Message);
			}
			return true;
		}

		private VisualApplet Screen()
		{
			if (m_run.Screens.Count == 0) throw new InvalidOperationException("no open screen");
			// The last screen in the list is the one commands act on.
			return (VisualApplet)m_run.Screens[m_run.Screens.Count - 1];
		}

		private Grid Grid(string id)
		{
			// A control that exists but is not a grid fails the same way as a missing one.
			Grid grid = Screen().View.Find(id) as Grid;
			if (grid == null) throw new ArgumentException("no grid " + id);
			return grid;
		}

		// An int, true/false, a list [a,b], Moniker:key (a component loaded by its key), or text.
		private object Argument(string word)
		{
			// The checks run in order: int, bool, null, a number with a dot, a list, Moniker:key,
			// and otherwise the text itself. For example, 3 gives an int, 2.5 a double, and 1e5
			// stays text because it has no dot.
			int number;
			bool flag;
			if (int.TryParse(word, out number)) return number;
			if (bool.TryParse(word, out flag)) return flag;
			if (word == "null") return null;
			double point;
			if (word.Contains(".") && double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out point)) return point;
			if (word.StartsWith("[") && word.EndsWith("]"))
			{
				// Items are converted recursively. Empty entries are dropped, so [] gives an empty
				// ArrayList.
				object[] items = word.Trim('[', ']').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Argument).ToArray();
				if (items.Length == 0 || !items.All(item => item is BusinessComponent)) return new ArrayList(items);
				// a list of components is a component list, each by its class name and place
				ComponentList components = new ComponentList();
				// Names are the class name plus the 1-based place. Two components of a class Room
				// become Room1 and Room2.
				for (int i = 0; i < items.Length; i++) components.Add(items[i], items[i].GetType().Name + (i + 1));
				return components;
			}
			string[] parts = word.Split(':');
			// A moniker without a dot is taken from the Building namespace. A key that does not
			// parse, or a created object that is not a BusinessComponent, leaves the word as text.
			BusinessComponent component = parts.Length == 2 && int.TryParse(parts[1], out number)
				? ServerApplication.NewComponent((parts[0].Contains(".") ? "" : "Welririx.CDR.Building.") + parts[0], null, m_run.CurrentUser) as BusinessComponent : null;
			if (component == null) return word;
			component.KeyValue = number;
			component.LoadByKey();
			return component;
		}

		// A control of the open page (the source of the next click), or a property path of a component in the applet's list.
		private void Set(string name, string value)
		{
			VisualApplet screen = Screen();
			IWelririxControl control = screen.View.Find(name);
			if (control != null)
			{
				// The text is converted to the type of the control's current value. A control
				// whose value is null takes the text as it is.
				control.Value = control.Value == null ? value : BusinessComponent.ConvertTo(value, control.Value.GetType());
				// Recorded so that the next click knows its source control.
				m_run.SourceID = control.ID;
				return;
			}
			int dot = name.IndexOf('.');
			// Only the part before the first dot names the component. Bldg1.Address.Street sets
			// the path Address.Street on Bldg1.
			object component = dot < 0 ? null : screen.CompList.GetByID(name.Substring(0, dot));
			if (component == null) throw new ArgumentException("no control or component field " + name);
			// The controls are posted to the components before the path is written, and filled
			// from them after.
			screen.PostBoundControls();
			BusinessComponent.SetPath(component, name.Substring(dot + 1), value);
			screen.FillBoundControls();
		}

		private void Report(Result result)
		{
			// Successful results add nothing. A failure whose description already ends an existing
			// message is not added again. Information severity is shown as a notice, and anything
			// else as an error.
			if (!result.IsSuccess && !m_run.Messages.Any(m => m.EndsWith(result.Description)))
				m_run.Messages.Add((result.Severity == ResultSeverity.Information ? "notice: " : "error: ") + result.Description);
		}

		private void Show(string componentId)
		{
			if (componentId != null)
			{
				BusinessComponent component = Screen().CompList.GetByID(componentId) as BusinessComponent;
				if (component == null) throw new ArgumentException("no component " + componentId);
				m_output.WriteLine(componentId + ":");
				foreach (var field in component.Fields("", true))
					m_output.WriteLine("  " + field.Key + " = " + Text(field.Value));
			}
			else if (m_run.Screens.Count == 0)
				m_output.WriteLine("(no open screen)");
			else
				ShowPage(Screen());
			// Pending messages print after whatever was shown and are then cleared, so each one
			// appears once.
			foreach (string message in m_run.Messages)
				m_output.WriteLine(message);
			m_run.Messages.Clear();
		}

		// Each shown control with its value; a grid with its rows (* selected), a sub-grid's rows under their master row,
		// and the colour of a row or cell where one is set.
		private void ShowPage(VisualApplet screen)
		{
			m_output.WriteLine("[" + screen.View.Title + "] " + screen.GetType().Name);
			if (screen is Welririx.Core.BatchProcessing.ITaskApplet)
				m_output.WriteLine("  TaskConfig = " + ((Welririx.Core.BatchProcessing.ITaskApplet)screen).TaskConfig);
			foreach (IWelririxControl control in screen.View.Controls)
			{
				// A web control hidden by a handler, such as one removed from a group box, is
				// skipped.
				if (control is System.Web.UI.Control && !((System.Web.UI.Control)control).Visible) continue;
				GridState state = control.Value as GridState;
				if (control is TabPane)
				{
					// the tabs shown, * on the current one
					TabPane pane = (TabPane)control;
					// For example, Tabs: *General | Rooms.
					m_output.WriteLine("  " + control.ID + ": " + string.Join(" | ", pane.Pages.Where(p => p.Visible).Select(p => (p == pane.Current ? "*" : "") + p.Title)));
					continue;
				}
				if (state == null)
				{
					// Non-grid controls with a null value are left out.
					if (control.Value != null) m_output.WriteLine("  " + control.ID + " = " + Text(control.Value));
					continue;
				}
				// Sub-grid columns are left out of the header, because their rows print as
				// children under each master row.
				m_output.WriteLine("  " + control.ID + ": " + string.Join(" | ", state.Columns.Cast<GridColumn>().Where(c => !(c is GridSubColumnBind)).Select(c => c.Bind ?? c.DisplayName)));
				foreach (GridState.GridRow row in state.Rows)
				{
					m_output.WriteLine("   " + (state.SelectedRows.Cast<GridState.GridRow>().Contains(row) ? "*" : " ") + Row(row));
					foreach (GridState.GridRow child in row.Children)
						m_output.WriteLine("      > " + Row(child));
				}
			}
		}

		private static string Row(GridState.GridRow row)
		{
			return string.Join(" | ", row.Cells.Cast<GridState.GridCell>().Select(c => Text(c.Value) + Colour(c.Foreground))) + Colour(row.Foreground);
		}

		private static string Colour(System.Drawing.Color colour)
		{
			// An empty colour and black print nothing. Any other colour prints, for example, as
			// {Red}.
			return colour.IsEmpty || colour == System.Drawing.Color.Black ? "" : " {" + colour.Name + "}";
		}

		private static string Text(object value)
		{
			// A DateTime other than MinValue prints as yyyy-MM-dd. Other values go through
			// NullDate and then CastToString.
			return value is DateTime && (DateTime)value != DateTime.MinValue ? ((DateTime)value).ToString("yyyy-MM-dd") : Converter.CastToString(BusinessComponent.NullDate(value));
		}
	}
}
