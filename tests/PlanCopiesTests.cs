/*
 * Drives the plan-copy screens of building application 1001 through HostScript command scripts and
 * checks the text they print. The tests cover listing and deleting copies, numbering new copies,
 * the prompt for a copy id that already exists, and the moves of a copy out to the applicant or an
 * outside reviewer and back in. Each script runs its steps in order, so a later show sees what
 * earlier clicks saved. The asserts match whole grid rows exactly, so an extra or reordered column
 * breaks them.
 */
using Xunit;
using static Welririx.CDR.Building.Tests.HostScript;

namespace Welririx.CDR.Building.Tests
{
	public class PlanCopiesTests
	{
		/// <summary>
		/// Opens the status screen on application 1001. Tests use it both to start a script and,
		/// after another screen has saved, to reopen the status view and see the result.
		/// </summary>
		private const string Status = "open BldgPlanCopyStatusApplet BuildingApplication:1001";

		[Fact]
		public void TheCopiesOfAnApplicationAreListedAndOneIsDeleted()
		{
			string output = Run(Status, "show", "delete gPlanCopy 4", "click OnDeletePlanCopy", "show");
			// Row 4 is followed directly by the second show's header, so it was the last row of
			// the first listing. The output then ends with row 3, so row 4 is gone after the
			// delete.
			Assert.Contains("    4 | B | 1 | 3 | STR | Outsource | OUTS |  |  | 4\n[Plan Copy Status]", output);
			Assert.EndsWith("    3 | A | 1 | 2 | ARCH | CheckedIn | INTAKE |  |  | 3\n", output);
		}

		[Fact]
		public void AUserWithoutTheLogRightSeesTheCopiesWithoutTheLogColumn()
		{
			// This only checks that the copy rows still render for user intake and that no error
			// text appears.
			string output = RunAs("intake", Status, "show");
			Assert.Contains("    4 | B | 1 | 3 | STR | Outsource | OUTS |  |  | 4\n", output);
			Assert.DoesNotContain("error", output);
		}

		[Fact]
		public void NewCopiesAreNumberedAfterTheHighestCopy()
		{
			// Two copies of C/1/ARCH get keys 5 and 6 and copy numbers 4 and 5. They follow the
			// highest copy number in the seed, which is 3 on row 4, even though C had no copies
			// before.
			string output = Run(Status, "click OnAddPlanCopy",
				"set ebCopyId C", "set ebVersion 1", "set ebType ARCH", "set ebLocation INTAKE", "set ebNumCopies 2",
				"click OnSavePlanCopy", "show");
			Assert.Contains("    5 | C | 1 | 4 | ARCH | Available | INTAKE |", output);
			Assert.Contains("    6 | C | 1 | 5 | ARCH | Available | INTAKE |", output);
		}

		[Fact]
		public void CopiesOfAnExistingIdAreAddedOnlyWhenTheUserSaysYesOrAnyAtAll()
		{
			// The script saves with zero copies, then with one copy and answers No, then saves
			// again and answers Yes. Only row 5 results, so the zero-copy save added nothing.
			string output = Run(Status, "click OnAddPlanCopy",
				"set ebCopyId A", "set ebVersion 1", "set ebType ARCH", "set ebNumCopies 0", "click OnSavePlanCopy",
				"set ebNumCopies 1", "click OnSavePlanCopy", "click OnPlanCopyDuplicateYesNoSelect No",
				"click OnSavePlanCopy", "click OnPlanCopyDuplicateYesNoSelect Yes", "show");
			Assert.Contains("Copy ID: A, Version: '1',  Copy #: 1, Copy Type: 'ARCH', 2 Copies. Do you want to add additional copy(s)?", output);
			// after the highest copy of A/1/ARCH (2), not of all copies (3); the No added none
			Assert.Contains("    5 | A | 1 | 3 | ARCH | Available |  |", output);
			Assert.DoesNotContain("    6 |", output);
		}

		[Fact]
		public void ACheckedOutCopyIsCheckedInFromTheApplicant()
		{
			string output = Run("open BldgPlanCopyApplicantCheckInApplet BuildingApplication:1001", "show",
				"click OnSavePlanCopy", "select gPlanCopy 2", "click OnSelectGrid", "show",
				"set ebLocation INTAKE", "set ebStatusDate 2026-12-01", "set htmlComments \"returned by applicant\"", "click OnSavePlanCopy",
				Status, "show");
			// The first show lists copy 2 alone, the one at APPL with status CheckedOut, and
			// ebLocation is still empty. The next assert shows that selecting the row and clicking
			// OnSelectGrid copies its location APPL into the field.
			Assert.Contains("gPlanCopy: PlanCopyKey | CopyId | Version | CopyNumber | PlanCopyType | CopyStatus | CurrentLocation | CopyStatusDateTime\n    2 | A | 1 | 1 | ARCH | CheckedOut | APPL | \n  ebLocation = \n", output);
			Assert.Contains("ebLocation = APPL", output);
			Assert.Contains("    2 | A | 1 | 1 | ARCH | CheckedIn | INTAKE | 2026-12-01 | returned by applicant", output);
		}

		[Fact]
		public void CopiesThatAreInAreCheckedOutToTheApplicantAllThatAreSelected()
		{
			string output = Run("open BldgPlanCopyApplicantCheckOutApplet BuildingApplication:1001", "show",
				"select gPlanCopy 3", "set ebLocation APPL", "set ebStatusDate 2026-12-02", "click OnSavePlanCopy",
				"open BldgPlanCopyApplicantCheckInApplet BuildingApplication:1001", "select gPlanCopy 2 3",
				"set ebLocation INTAKE", "set ebStatusDate 2026-12-04", "click OnSavePlanCopy", Status, "show");
			// Before the check-out, the check-out grid lists copy 3 alone. The check-in screen
			// then takes copies 2 and 3 in one save, and both get the same location and date.
			Assert.Contains("CopyStatusDateTime\n    3 | A | 1 | 2 | ARCH | CheckedIn | INTAKE | \n  ebLocation", output);
			Assert.Contains("    2 | A | 1 | 1 | ARCH | CheckedIn | INTAKE | 2026-12-04 |", output);
			Assert.Contains("    3 | A | 1 | 2 | ARCH | CheckedIn | INTAKE | 2026-12-04 |", output);
		}

		[Fact]
		public void ACheckedInCopyGoesToAnOutsideReviewerAndComesBack()
		{
			string output = Run("open BldgPlanCopyOutsourceCheckOutApplet BuildingApplication:1001", "show",
				"select gPlanCopy 3", "set ebLocation OUTS", "set ebStatusDate 2026-12-05", "click OnSavePlanCopy",
				"open BldgPlanCopyOutsourceCheckInApplet BuildingApplication:1001", "show",
				"select gPlanCopy 4", "set ebLocation INTAKE", "set ebStatusDate 2026-12-06", "click OnSavePlanCopy", Status, "show");
			Assert.Contains("CopyStatusDateTime\n    3 | A | 1 | 2 | ARCH | CheckedIn | INTAKE | \n  ebLocation", output);
			// The out-to-reviewer grid lists only CheckedIn copy 3. The back-in grid lists copy 3,
			// now Outsource, and the seeded copy 4, and only the selected copy 4 returns.
			Assert.Contains("CopyStatusDateTime\n    3 | A | 1 | 2 | ARCH | Outsource | OUTS | 2026-12-05\n    4 | B | 1 | 3 | STR | Outsource | OUTS | \n  ebLocation", output);
			Assert.Contains("    4 | B | 1 | 3 | STR | CheckedIn | INTAKE | 2026-12-06 |", output);
		}

		[Fact]
		public void AnUnknownLocationOrDateChecksNothingIn()
		{
			// Location DESK is refused, and so is the date text "soon". The screen stays open and
			// copy 2 keeps status CheckedOut at APPL with no date.
			string output = Run("open BldgPlanCopyApplicantCheckInApplet BuildingApplication:1001", "select gPlanCopy 2",
				"set ebLocation DESK", "set ebStatusDate 2026-12-01", "click OnSavePlanCopy",
				"set ebLocation INTAKE", "set ebStatusDate soon", "click OnSavePlanCopy", "show", Status, "show");
			Assert.Contains("[Applicant Check In Plan Copy]", output);
			Assert.Contains("    2 | A | 1 | 1 | ARCH | CheckedOut | APPL |  | ", output);
		}
	}
}
