using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Welririx.Core.Business;
using Welririx.Host;

namespace Welririx.CDR.Building.Tests
{
	// Runs host commands, one a line, and gives what the host printed, its lines ended by \n.
	public static class HostScript
	{
		public static string Run(params string[] lines)
		{
			return RunAs("clerk", lines);
		}

		// The lines of the first part, then the others.
		public static string Run(string[] first, params string[] then)
		{
			return Run(Concat(first, then));
		}

		public static string RunAs(string userName, params string[] lines)
		{
			StringWriter output = new StringWriter();
			new CommandHost(output, userName).Run(new StringReader(string.Join("\n", lines)));
			// Dropping \r lets the assertions match on \n on every platform.
			return output.ToString().Replace("\r", "");
		}

		public static string[] Concat(params string[][] parts)
		{
			return parts.SelectMany(part => part).ToArray();
		}

		// The number of the nth application that a run adds: the next of this year's, after those of the seed.
		public static string NewNumber(int nth)
		{
			string year = "B" + DateTime.Today.Year + "-";
			XDocument seed = XDocument.Load(typeof(Store).Assembly.GetManifestResourceStream("seed.xml"));
			int seeded = seed.Root.Elements("BuildingApplication").Count(application => ((string)application.Attribute("ApplicationNumber")).StartsWith(year));
			return year + (seeded + nth).ToString("0000");
		}
	}
}
