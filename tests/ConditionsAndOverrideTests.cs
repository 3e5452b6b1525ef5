/*
 * Covers adding and approving application conditions and the supervisor override that moves an
 * application to its next milestone. Approving a condition that needs a supervisor leads to a
 * second step where a supervisor name and password are entered. The tests check each way that step
 * can fail and read the saved conditions back through the condition screen. One test runs as the
 * intake user, for whom the override's user name starts empty and must be a supervisor's.
 */
using Xunit;
using static Welririx.CDR.Building.Tests.HostScript;

namespace Welririx.CDR.Building.Tests
{
	public class ConditionsAndOverrideTests
	{
		/// <summary>
		/// Opens the multi-approval screen for conditions 2 and 3 of application 1003; several
		/// tests start their script with it.
		/// </summary>
		private const string Approve = "open BldgConditionMultiApprovalApplet [2,3] 1003";

		[Fact]
		public void AConditionOfOneOfTheApplicationTypesConditionTypesIsAdded()
		{
			// FENCEX is not one of the application type's condition types, so the first save keeps
			// the page open. SETBACK then saves, and the new condition is read back as key 5 with
			// the description still filled.
			string output = Run(
				"open BldgConditionApplet 1 1003 Add",
				"set ebConditionType FENCEX", "set ebDescription \"Fence the site\"", "click OnConditionSave", "show",
				"set ebConditionType SETBACK", "click OnConditionSave", "show",
				"open BldgConditionApplet 5 1003 Update", "show");
			// the page stays until the type is one of the application type's
			Assert.Contains("[Building Application Condition] BldgConditionApplet", output.Substring(0, output.IndexOf("(no open screen)")));
			Assert.Contains("ebConditionType = SETBACK\n  ebDescription = Fence the site\n", output.Replace("\r", ""));
		}

		[Fact]
		public void ConditionsNeedingASupervisorAreApprovedWithTheSupervisorsSignOff()
		{
			// The first save opens the supervisor step, and the boss sign-off closes it. Each
			// condition keeps its own approver, E100 and E300. The new comment is appended after
			// two <br /> breaks to any existing comment.
			string output = Run(Approve,
				"set ebApproval APPR", "set HTMLComments2 \"checked on site\"", "click OnConditionSave", "show",
				"set ebUserName boss", "set ebPassword pw", "click OnConditionSuperSave", "show",
				"open BldgConditionApplet 2 1003 Update", "show", "open BldgConditionApplet 3 1003 Update", "show");
			Assert.Contains("[Supervisor Approval] BldgConditionMultiApprovalApplet", output);
			Assert.Contains("(no open screen)", output);
			Assert.Contains("ebApproval = APPR\n  ebAssignedTo = \n  ebApprovedBy = E100\n  HTMLComments = From the plan check<br /><br />checked on site", output.Replace("\r", ""));
			Assert.Contains("ebApproval = APPR\n  ebAssignedTo = \n  ebApprovedBy = E300\n  HTMLComments = checked on site", output.Replace("\r", ""));
		}

		[Fact]
		public void ConditionsWithoutASupervisorTypeAreApprovedAtOnceAndTheApplicationGoesOn()
		{
			// Condition 4 has no supervisor type, so the save approves it without the supervisor
			// screen, and the application is expected at PLANREVIEW afterwards.
			string output = Run("open BldgConditionMultiApprovalApplet [4] 1001",
				"set ebApproval APPR", "click OnConditionSave", "show",
				"open BldgChangeStatusStateApplet 1001", "show BuildingApplication");
			Assert.DoesNotContain("Supervisor Approval", output);
			Assert.Contains("ProcessState.Code = PLANREVIEW", output);
		}

		[Fact]
		public void TheSupervisorMustBeNamedKnowTheirPasswordBeASupervisorAndNotHaveExpired()
		{
			// Four sign-off attempts fail in turn: no name, a wrong password, a non-supervisor and
			// an expired supervisor. Condition 3 is then still unapproved.
			string output = Run(Approve, "set ebApproval APPR", "click OnConditionSave",
				"click OnConditionSuperSave",
				"set ebUserName boss", "set ebPassword nope", "click OnConditionSuperSave",
				"set ebUserName clerk", "set ebPassword clerk1", "click OnConditionSuperSave",
				"set ebUserName oldboss", "set ebPassword pw", "click OnConditionSuperSave", "show",
				"open BldgConditionApplet 3 1003 Update", "show");
			Assert.Contains("validation ebUserName: A supervisor user name is required", output);
			Assert.Contains("validation ebPassword: Invalid Password", output);
			Assert.Contains("validation ebUserName: This user name does not belong to a supervisor", output);
			Assert.Contains("validation ebUserName: This supervisor has expired", output);
			Assert.Contains("ebApproval = \n", output.Replace("\r", ""));
		}

		[Fact]
		public void ASupervisorMovesAnApplicationToItsNextMilestone()
		{
			// Key 1 is not an application and gives a message. For 1003, the clerk's name is
			// filled in and the next milestone after PLANREVIEW is PERMIT, which the save applies.
			string output = Run("open BldgSupervisorOverrideApplet 1", "open BldgSupervisorOverrideApplet 1003", "show",
				"click OnSupervisorOverrideSave", "open BldgChangeStatusStateApplet 1003", "show BuildingApplication");
			Assert.Contains("message: Invalid Building Application Key", output);
			Assert.Contains("ebUserName = clerk\n  ebPassword = *********\n  ebMilestoneFrom = PLANREVIEW\n  ebMilestoneTo = PERMIT", output.Replace("\r", ""));
			Assert.Contains("ProcessState.Code = PERMIT", output);
		}

		[Fact]
		public void WithoutTheRightASupervisorSignsTheOverrideAndThereMustBeANextMilestone()
		{
			// As intake, the name starts empty. A wrong password is refused, and the right one
			// saves and closes the screen. Application 1005 has no next milestone, so 'Not
			// Available' shows and the last printed screen is still the override.
			string output = RunAs("intake", "open BldgSupervisorOverrideApplet 1001", "show",
				"set ebUserName boss", "set ebPassword wrong", "click OnSupervisorOverrideSave", "show",
				"set ebPassword pw", "click OnSupervisorOverrideSave", "show",
				"open BldgSupervisorOverrideApplet 1005", "show", "set ebUserName boss", "set ebPassword pw", "click OnSupervisorOverrideSave", "show");
			Assert.Contains("ebUserName = \n", output.Replace("\r", ""));
			Assert.Contains("validation ebPassword: Invalid Password", output);
			Assert.Contains("(no open screen)", output);
			Assert.Contains("ebMilestoneTo = Not Available", output);
			Assert.StartsWith("[Supervisor Override] BldgSupervisorOverrideApplet", output.Substring(output.LastIndexOf("[")));
		}
	}
}
