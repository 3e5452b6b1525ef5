// Stand-in of the platform's security and access control: the users with their access rights, passwords and employees,
// as seeded; the signed-in user is one of them.
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.Core.AccessControl
{
	public interface IEmployeeBase : IComponent
	{
		DateTime ExpireDate { get; }
	}

	public interface IEmployee : IEmployeeBase
	{
		string EmployeeID { get; set; }
		bool IsSupervisor { get; }
	}

	// The employee that a user is; a supervisor signs off what others may not do alone.
	public class Employee : BusinessComponent, IEmployee
	{
		public int EmployeeKey { get; set; }
		public string EmployeeID { get; set; }
		public bool IsSupervisor { get; set; }
		public DateTime ExpireDate { get; set; }
		protected override string[] IdProperties { get { return new[] { "EmployeeID" }; } }
	}

	public interface IAccessUserBase : IComponent
	{
		IEmployee Employee { get; }
	}

	public interface IAccessUser : IAccessUserBase
	{
		string UserName { get; set; }
		Result ComparePassword(string password, ref bool matches);
		bool HaveAccRight(params string[] paths);
		bool HasAccess(params string[] segments);
	}

	// A user as access control keeps it: found by user name, with the rights held (separated by ';').
	public class AccessUser : BusinessComponent, IAccessUser
	{
		public int UserKey { get; set; }
		public string UserName { get; set; }
		public string Rights { get; set; }
		public string Password { get; set; }
		public IEmployee Employee { get; set; }

		internal override string Entity { get { return "User"; } }
		protected override string[] IdProperties { get { return new[] { "UserName" }; } }

		// Loads the user of the user name, and nothing else.
		public override Result Load()
		{
			string name = UserName;
			Clear();
			UserName = name;
			return LoadByID();
		}

		public Result ComparePassword(string password, ref bool matches)
		{
			matches = Password.Length > 0 && Password == password;
			return Result.Success;
		}

		// True where the user holds every path given; a held right grants the paths below it. A path with an empty part
		// (no type, no status) names no right.
		public bool HaveAccRight(params string[] paths)
		{
			string[] rights = Rights.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			return paths.All(path => !path.Contains("//") && rights.Any(right => path == right || path.StartsWith(right + "/")));
		}

		// True where the user holds the path of the segments.
		public bool HasAccess(params string[] segments) { return HaveAccRight(string.Join("/", segments)); }

		// The access paths the run has asked about, numbered from 2 (as keys are); 0 and 1 are none.
		private static readonly List<string> s_accessPaths = new List<string>();

		public int GetAccessId(string path, out Result result)
		{
			result = Result.Success;
			return AccessIdOf(path);
		}

		internal static int AccessIdOf(string path)
		{
			if (string.IsNullOrEmpty(path)) return 0;
			if (!s_accessPaths.Contains(path)) s_accessPaths.Add(path);
			return s_accessPaths.IndexOf(path) + 2;
		}

		// The segments of the access path of that id.
		public Result GetAccessPath(int accessId, out IList<string> segments)
		{
			segments = PathOf(accessId) == null ? null : PathOf(accessId).Split('/').ToList();
			return segments == null ? Result.NoDataFound : Result.Success;
		}

		public bool HasAccess(IList<string> segments) { return HasAccess(segments.ToArray()); }

		public bool HasAccess(int accessId) { return PathOf(accessId) != null && HaveAccRight(PathOf(accessId)); }

		private static string PathOf(int accessId) { return accessId > 1 && accessId - 2 < s_accessPaths.Count ? s_accessPaths[accessId - 2] : null; }
	}
}

namespace Welririx.Core.Security
{
	// The signed-in user.
	public class User : AccessUser
	{
		public User(string name)
		{
			UserName = name;
			LoadByID();
		}

		public User UserInfo { get { return this; } }

		// The database the user's searches go to: the one store of the run.
		public string UsersDefaultProvider { get { return "store"; } }
		public string GetProvider() { return UsersDefaultProvider; }

		// The licence server's stand-in refuses every licence: the code's unlicensed branch runs.
		public bool HasLicense(string product) { return false; }

		public bool HasPurchasedServerLicense(string product) { return false; }
	}
}
