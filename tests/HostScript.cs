using System.IO;
using Welririx.Host;

namespace Welririx.CDR.Building.Tests
{
	// Runs host commands, one a line, and gives what the host printed.
	public static class HostScript
	{
		public static string Run(params string[] lines)
		{
			return RunAs("clerk", lines);
		}

		public static string RunAs(string userName, params string[] lines)
		{
			StringWriter output = new StringWriter();
			new CommandHost(output, userName).Run(new StringReader(string.Join("\n", lines)));
			return output.ToString();
		}
	}
}
