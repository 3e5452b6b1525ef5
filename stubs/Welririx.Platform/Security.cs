// Stand-in of the platform's security: the signed-in user and the access rights seeded for it.
using System;
using System.Collections.Generic;
using Welririx.Core.Business;

namespace Welririx.Core.Security
{
	public class User
	{
		public User(string name)
		{
			Rights = new List<string>();
			foreach (Dictionary<string, object> record in Store.Records("User").Values)
				if (Converter.CastToString(record["UserName"]) == name)
					Rights.AddRange(Converter.CastToString(record["Rights"]).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
		}

		public List<string> Rights { get; private set; }

		public User UserInfo { get { return this; } }

		// The database the user's searches go to: the one store of the run.
		public string UsersDefaultProvider { get { return "store"; } }

		// True where the user holds every path given; a held right grants the paths below it.
		public bool HaveAccRight(params string[] paths)
		{
			foreach (string path in paths)
				if (!Rights.Exists(right => path == right || path.StartsWith(right + "/"))) return false;
			return true;
		}

		// True where the user holds the path of the segments.
		public bool HasAccess(params string[] segments) { return HaveAccRight(string.Join("/", segments)); }

		// The licence server's stand-in refuses every licence: the code's unlicensed branch runs.
		public bool HasLicense(string product) { return false; }

		public bool HasPurchasedServerLicense(string product) { return false; }
	}
}

namespace Welririx.Core.AccessControl
{
	// A user of the platform as its access control keeps it.
	public interface IAccessUser : IComponent
	{
		string UserName { get; set; }
		IEmployee Employee { get; }
		Result ComparePassword(string password, ref bool matches);
		bool HaveAccRight(params string[] paths);
	}

	public interface IEmployee
	{
		bool IsSupervisor { get; }
	}
}
