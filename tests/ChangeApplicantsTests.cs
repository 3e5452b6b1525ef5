/*
 * Drives the change-applicants screen through scripted host commands and checks the printed screen
 * text. The tests cover adding an applicant to one application or to several picked in the search,
 * refusing an unknown capacity code or a missing contact, confirming a second primary applicant,
 * deleting non-primary applicants, and removing a contact from several applications. Each test
 * passes its command lines to Run from HostScript and asserts on substrings of the single output
 * string it returns. The expected lines must therefore match the printed format exactly, including
 * leading spaces and newlines.
 */
using Xunit;
using static Welririx.CDR.Building.Tests.HostScript;

namespace Welririx.CDR.Building.Tests
{
	public class ChangeApplicantsTests
	{
		[Fact]
		public void AnApplicantIsAddedToAnApplication()
		{
			// The first save uses a misspelled capacity code and must fail. The second save, with
			// the corrected code, succeeds, and reopening application 1001 prints the stored row.
			string output = Run(
				"open BldgChangeApplicantsApplet 1001 SEARCHBLDGAPPLICATIONS",
				"click OnAddApplicant",
				"set Applicant.Contact.ContactKey 4",
				"set ebCapacityType ARCHTECT",
				"click OnBldgApplicantEditSave",
				"show",
				"set ebCapacityType ARCHITECT",
				"click OnBldgApplicantEditSave",
				"click OnBldgChangeApplicantsFinish",
				"show",
				"open BldgChangeApplicantsApplet 1001 SEARCHBLDGAPPLICATIONS",
				"show");
			// a capacity that does not exist keeps the applicant page open
			Assert.Contains("[Building Applicant] BldgChangeApplicantsApplet", output);
			// Field errors print as "validation", the field name, a colon and the message.
			Assert.Contains("validation ebCapacityType: Capacity ARCHTECT does not exist.", output);
			// Finish closes the screen, so the show right after it prints this placeholder.
			Assert.Contains("(no open screen)", output);
			// Columns follow the grid header shown in the test below: key, type, primary flag,
			// capacity code, contact key, last name, first name. The new applicant gets key 5 and
			// is not primary.
			Assert.Contains("    5 | Owner | False | ARCHITECT | 4 | Haddad | Omar\n", output);
		}

		[Fact]
		public void OneApplicationFromTheSearchOpensWhereItsMilestoneLetsIt()
		{
			// B2026-0001 opens the change screen, while B2026-0003 is refused with the message
			// asserted below.
			string output = Run("open SearchBldgApplicationsApplet", "click PerformSearch", "select gdSearch B2026-0001",
				"click OnChangeApplicants", "show", "open SearchBldgApplicationsApplet", "click PerformSearch", "select gdSearch B2026-0003",
				"click OnChangeApplicants", "show");
			Assert.Contains("[Change Applicants] BldgChangeApplicantsApplet\n  ebApNumber = B2026-0001", output);
			Assert.Contains("message: User has restricted constraint to Change Applicant.", output);
		}

		[Fact]
		public void AnApplicantIsAddedToTheApplicationsSelectedInTheSearch()
		{
			string output = Run(
				"open SearchBldgApplicationsApplet",
				"click PerformSearch",
				"select gdSearch B2026-0001 B2026-0003",
				"click OnChangeApplicants",
				"set Applicant.Contact.ContactKey 4",
				"set ebCapacityType ARCHITECT",
				"click OnChangeMultipleApplicants",
				"show",
				"open BldgChangeApplicantsApplet 1001 SEARCHBLDGAPPLICATIONS",
				"show",
				"open BldgChangeApplicantsApplet 1003 SEARCHBLDGAPPLICATIONS",
				"show");
			// Changing several applications at once reports one success message for all of them.
			Assert.Contains("message: The applications were updated successfully.", output);
			Assert.Contains("    5 | Contractor | False | ARCHITECT | 4 | Haddad | Omar\n", output);
			// Each application gets its own new row with its next key: 5 on 1001 and 6 on 1003.
			Assert.Contains("ebApNumber = B2026-0003\n  gChangeApplicants: ApplicantKey | ApplicantType | IsPrimaryApplicant | Capacity.Code | Contact.ContactKey | Contact.LastName | Contact.FirstName\n    6 | Contractor | False | ARCHITECT | 4 | Haddad | Omar\n",
				output);
		}

		[Fact]
		public void AnApplicantWithoutAContactIsNotSaved()
		{
			// Only the text from the last "[" onward is checked, so the assertion covers the
			// screen printed by the final show and not earlier ones.
			string output = Run(
				"open BldgChangeApplicantsApplet 1001 SEARCHBLDGAPPLICATIONS",
				"click OnAddApplicant",
				"click OnBldgApplicantEditSave",
				"show");
			// the contact picker refuses: the applicant page stays
			Assert.StartsWith("[Building Applicant] BldgChangeApplicantsApplet", output.Substring(output.LastIndexOf("[")));
		}

		[Fact]
		public void ASecondPrimaryApplicantIsSavedOnlyOnceTheUserConfirms()
		{
			// The first save with the primary box set is declined with No, which returns to the
			// applicant page with the box cleared. The second save is confirmed with Yes and goes
			// through.
			string output = Run(
				"open BldgChangeApplicantsApplet 1001 SEARCHBLDGAPPLICATIONS",
				"click OnAddApplicant",
				"set Applicant.Contact.ContactKey 4",
				"set PrimaryApplCheckBox true",
				"click OnBldgApplicantEditSave",
				"show",
				"click OnPrimaryCheckNoClick",
				"show",
				"set PrimaryApplCheckBox true",
				"click OnBldgApplicantEditSave",
				"click OnPrimaryCheckYesClick",
				"show");
			Assert.Contains("[Primary Applicant Confirmation] BldgChangeApplicantsApplet\nnotice: Displaying Change Applicant confirmation message box.", output);
			Assert.Contains("[Building Applicant] BldgChangeApplicantsApplet", output);
			Assert.Contains("PrimaryApplCheckBox = False", output);
			// After confirmation the new row 5 is the only primary; row 2, printed as primary in
			// the delete test, now prints False. Its capacity is empty because none was set.
			Assert.Contains("    2 | Owner | False | OWNER | 3 | Okafor | Ada\n    3 | Contractor | False | CONTRACTOR | 2 | Lindqvist | Per\n    5 | Owner | True |  | 4 | Haddad | Omar\n", output);
		}

		[Fact]
		public void AnApplicantIsDeletedButThePrimaryOneStays()
		{
			// Rows 2 and 3 are both marked for deletion, but row 2 is the primary applicant, so
			// only row 3 disappears.
			string output = Run(
				"open BldgChangeApplicantsApplet 1001 SEARCHBLDGAPPLICATIONS",
				"delete gChangeApplicants 2 3",
				"click OnDeleteApplicant",
				"click OnBldgChangeApplicantsFinish",
				"open BldgChangeApplicantsApplet 1001 SEARCHBLDGAPPLICATIONS",
				"show");
			Assert.Contains("    2 | Owner | True | OWNER | 3 | Okafor | Ada\n", output);
			Assert.DoesNotContain("Lindqvist", output);
		}

		[Fact]
		public void RemovingAContactListsTheApplicationsItIsNotOn()
		{
			// The bracketed list opens the screen over both applications at once. Removing contact
			// 2 lists B2026-0003 under Failed Applications, and 1001 no longer shows that contact.
			string output = Run(
				"open BldgChangeApplicantsApplet [1001,1003]",
				"set Applicant.Contact.ContactKey 2",
				"set ddbChangeType Remove",
				"click OnChangeMultipleApplicants",
				"show",
				"open BldgChangeApplicantsApplet 1001 SEARCHBLDGAPPLICATIONS",
				"show");
			Assert.Contains("[Failed Applications] BldgChangeApplicantsApplet\n  ebApNumber = \n  gApplicants: ApplicationNumber\n    B2026-0003\n", output);
			Assert.DoesNotContain("Lindqvist", output);
		}
	}
}
