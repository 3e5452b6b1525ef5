// Stand-in of the Welririx platform core (Welririx.Core): results, the run's context, conversions and the component list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core.Business;
using Welririx.Core.Security;

namespace Welririx.Core.BatchProcessing
{
	// An applet that configures a task of the batch scheduler: the scheduler keeps its configuration as text.
	public interface ITaskApplet
	{
		string TaskConfig { get; set; }
	}
}

namespace Welririx.Core
{
	// One scale for every caller: the lower, the better; a plain success is Success, Default and Info alike.
	public enum ResultSeverity { Success = 0, Default = 0, Info = 0, Information, Warning, Validation, Error, Severe, Critical }

	// The codes of results that any component or applet gives.
	public static class ResultCodes
	{
		public const long EXCEPTION = -1;
	}

	public class Result
	{
		private const long NoDataCode = 100;

		public static Result Success { get { return new Result(0, ResultSeverity.Success, ""); } }
		public static Result NoDataFound { get { return new Result(NoDataCode, ResultSeverity.Success, "No data found"); } }

		public long Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Description { get; private set; }

		public Result(long code, ResultSeverity severity, string description)
		{
			Code = code;
			Severity = severity;
			Description = description;
		}

		public Result(object sender, long code, ResultSeverity severity, string description) : this(code, severity, description) { }

		public Result(long code, ResultSeverity severity, Exception exception) : this(code, severity, exception.Message, exception) { }

		public Result(long code, ResultSeverity severity, string description, Exception exception) : this(code, severity, description)
		{
			Exception = exception;
		}

		public Exception Exception { get; private set; }

		// Two results are equal where their code and severity are (result != Result.Success).
		public static bool operator ==(Result left, Result right)
		{
			if (ReferenceEquals(left, null) || ReferenceEquals(right, null)) return ReferenceEquals(left, right);
			return left.Code == right.Code && left.Severity == right.Severity;
		}

		public static bool operator !=(Result left, Result right) { return !(left == right); }

		public override bool Equals(object other) { return this == other as Result; }

		public override int GetHashCode() { return Code.GetHashCode() ^ Severity.GetHashCode(); }

		public bool IsSuccess { get { return Severity == ResultSeverity.Success; } }
		public bool IsNoDataFound { get { return Code == NoDataCode; } }
		public bool HasFailed { get { return !IsSuccess; } }

		// A failed result is written to the server's log.
		public void Assert() { if (!IsSuccess) ServerApplication.LogEntry(Severity, Description); }

		// Keeps the worse of the two; of two alike, the one that says more.
		public static Result operator +(Result left, Result right)
		{
			if (left == null) return right;
			if (right == null) return left;
			if (right.Severity > left.Severity || (right.Severity == left.Severity && left.Code == 0)) return right;
			return left;
		}
	}

	// The context of one applet in a run: its instance, the control that raised the event, and the session of the run.
	public class Context
	{
		private static int s_nextInstance;

		public Context(RunContext run)
		{
			Run = run;
			InstanceId = "A" + (++s_nextInstance);
		}

		public RunContext Run { get; private set; }
		public string InstanceId { get; private set; }
		public string SourceID { get { return Run.SourceID; } }
		public Hashtable Session { get { return Run.Session; } }
		public object Data { get { return Run.Session; } }
		public User CurrentUser { get { return Run.CurrentUser; } }
		// The browser's page of the request: the host has none.
		public object Page { get { return null; } }

		// The values of the controls of the page that raised the event (the open screen's), by id.
		public Hashtable ControlValues { get { return Run.Screens.Count == 0 ? new Hashtable() : ((Welririx.UI.Web.VisualApplet)Run.Screens[Run.Screens.Count - 1]).ControlValues(); } }
	}

	// What all applets of one run share: the user, the session, the open screens and the messages raised.
	public class RunContext
	{
		public RunContext(User user)
		{
			CurrentUser = user;
			Session = new Hashtable();
			Screens = new List<object>();
			Messages = new List<string>();
		}

		public User CurrentUser { get; private set; }
		public Hashtable Session { get; private set; }
		public string SourceID { get; set; }
		public List<object> Screens { get; private set; }
		public List<string> Messages { get; private set; }
	}

	public static class Converter
	{
		public static int CastToInt(object value)
		{
			if (value == null || value is DBNull) return 0;
			if (value is Enum) return System.Convert.ToInt32(value);
			int number;
			return int.TryParse(value.ToString(), out number) ? number : 0;
		}

		public static decimal CastToDecimal(object value)
		{
			decimal number;
			return value != null && decimal.TryParse(value.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out number) ? number : 0;
		}

		// An enum value by the name declared first for it (Address, not its other spelling cdrAsscAddress).
		public static string CastToString(object value)
		{
			if (value is Enum)
				return value.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
					.Where(field => Equals(field.GetValue(null), value)).Select(field => field.Name).DefaultIfEmpty(value.ToString()).First();
			return value == null || value is DBNull ? "" : value.ToString();
		}
	}

	public static class ServerApplication
	{
		// Creates the stand-in component whose full class name is the moniker; an unknown moniker gives null.
		public static object NewComponent(string moniker, object parent, User user)
		{
			Type type = typeof(BusinessComponent).Assembly.GetType(moniker);
			return type == null || type.IsAbstract ? null : Activator.CreateInstance(type);
		}

		public static object NewComponent(string moniker, User user) { return NewComponent(moniker, null, user); }

		// The module's strings (LoadLocalString reads them from the seed data).
		public static LocalStrings Strings { get { return new LocalStrings(); } }

		// The component (or collection) of an interface IX is the stand-in class X beside it.
		public static T NewComponent<T>()
		{
			Type type = BusinessComponent.ComponentType(typeof(T)) ?? typeof(T).Assembly.GetType(typeof(T).Namespace + "." + typeof(T).Name.Substring(1));
			return (T)Activator.CreateInstance(type);
		}

		// The agency's event handlers and formulas: the stand-in's agency has none, so no event changes the answer.
		public static Result InvokeSpecificEvent(int handlerKey, User user, ref object result, object[] args) { return Result.NoDataFound; }

		public static Result InvokeSpecificEvent<T>(int handlerKey, User user, out T result, object[] args)
		{
			result = default(T);
			return Result.NoDataFound;
		}

		public static Result InvokeAllAgencyEvents(string moniker, string eventName, User user, ref object result, object[] args) { return Result.Success; }

		public static Result InvokeAllAgencyEvents<T>(string moniker, string eventName, User user, out T result, object[] args)
		{
			result = default(T);
			return Result.Success;
		}

		// The page extensions of those classes, one for each.
		public static Result GetPageExtensionCollection(ArrayList classNames, out Welririx.CDR.AgencyPageExtensionColl extensions)
		{
			extensions = new Welririx.CDR.AgencyPageExtensionColl();
			foreach (string className in classNames) extensions.Add(new Welririx.CDR.AgencyPageExtension { ClassName = className });
			return Result.Success;
		}

		// The server's log: the host writes it to the error stream.
		public static void LogEntry(ResultSeverity severity, string message) { Console.Error.WriteLine(severity + ": " + message); }

		public static DateTime GetDateToday() { return DateTime.Today; }

		public static DateTime GetDateNow() { return DateTime.Now; }
	}

	// The module's strings, from the seed data; the id where there is none.
	public class LocalStrings
	{
		public string LoadLocalString(string id, object owner)
		{
			Dictionary<string, object> record = Store.Records("LocalString").Values.FirstOrDefault(r => (string)r["Id"] == id);
			return record == null ? id : (string)record["Text"];
		}
	}

	// The values that stand for "not set".
	public static class NullDefault
	{
		public const string StringDefault = "";
		public const int IntDefault = 0;
		public static readonly DateTime DateTimeDefault = DateTime.MinValue;
	}

	// The codes of results that the CDR components give.
	public static class ResultCode
	{
		public const long APPLICATION_ERROR = 2001;
		public const long CDR_MISSING_COMPONENTLIST = 2004;
		// An application number that is not in the database.
		public const long CDR_INVALID_PLANNINGAPPL = 2005;
	}

	// The key that stands for no record.
	public static class ComponentBase
	{
		public const int NullPrimaryKey = 1;
	}

	// The platform's list of items of one type.
	public class GenericCollection<T> : List<T>
	{
	}

}
