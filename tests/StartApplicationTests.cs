/*
 * Checks the main save of a new building application and the cases that stop it: an expired type,
 * a type user intake may not start, an unknown parcel and empty required fields. It also covers
 * adding and deleting an applicant. Each script fills the start screen tab by tab before
 * OnSaveClick. After a save it reopens application 1007 in the viewer, applicant and status
 * screens to check what was stored.
 */
using Xunit;
using static Welririx.CDR.Building.Tests.HostScript;

namespace Welririx.CDR.Building.Tests
{
	public class StartApplicationTests
	{
		[Fact]
		public void ANewApplicationIsSavedWithItsTypeSiteJobDescriptionAndPrimaryApplicant()
		{
			string output = Run("open BuildingApplet", "click Rule_swpSites tpgApplSites",
				"set APTypeEditBox RESIDENTIAL", "click OnApplicationTypeChange", "click OnSelectSitesTab",
				"set ebParcelID 2200-010", "click OnParcelIDChanged", "click OnSelectApplicantsTab",
				"set PrimaryApplicant.Contact.ContactKey 3", "set ebCapacityType OWNER", "click OnSelectJobDescriptionTab",
				"set APNameEditBox \"Smith garage\"", "set SquareFtEditBox 400", "set PriorityEditBox HIGH", "click OnSaveClick", "show",
				"open BldgApplicationViewerApplet 1007", "show",
				"open BldgChangeApplicantsApplet 1007 SEARCHBLDGAPPLICATIONS", "show",
				"open BldgChangeStatusStateApplet 1007", "show BuildingApplication");
			// The number expected is NewNumber(1), and the header shows status APPLIED at
			// milestone INTAKE.
			Assert.Contains("lblApplicationNumber = " + NewNumber(1), output);
			Assert.Contains("Status: APPLIED\n  uccHeader_labelAppStat2 = Milestone: INTAKE", output);
			// Row 5 is the primary applicant stored with capacity OWNER for contact 3.
			Assert.Contains("    5 | Applicant | True | OWNER | 3 | Okafor | Ada", output);
			Assert.Contains("Priority.Code = HIGH", output);
			Assert.Contains("ApplicationType.ApplicationType = RESIDENTIAL", output);
			Assert.Contains("Parcel.ParcelID = 2200-010", output);
			Assert.Contains("ApplicationName = Smith garage", output);
		}

		[Fact]
		public void AnExpiredTypeOrOneTheUserMayNotStartIsRefusedAndNothingIsSaved()
		{
			string expired = Run("open BuildingApplet", "set APTypeEditBox SIGN", "click OnApplicationTypeChange",
				"set PrimaryApplicant.Contact.ContactKey 3", "click OnSaveClick", "show");
			// SIGN is refused as expired, and no application number is printed, so nothing was
			// saved. User intake is refused COMMERCIAL outright.
			Assert.Contains("validation APTypeEditBox: Expired Application Type", expired);
			Assert.DoesNotContain("lblApplicationNumber", expired);
			string noRight = RunAs("intake", "open BuildingApplet", "set APTypeEditBox COMMERCIAL",
				"click OnApplicationTypeChange", "show");
			Assert.Contains("validation APTypeEditBox: User does not have access rights to this application type.", noRight);
		}

		[Fact]
		public void AnUnknownParcelIdIsNamedAndLeavesNoSite()
		{
			string output = Run("open BuildingApplet", "click Rule_swpSites tpgApplSites", "click OnSelectSitesTab",
				"set ebParcelID 9999-999", "click OnParcelIDChanged", "show", "show BuildingApplication");
			// The unknown parcel id is named in the message and the application's parcel key stays
			// 0.
			Assert.Contains("9999-999 is an invalid value for Parcel", output);
			Assert.Contains("Parcel.ParcelKey = 0", output);
		}

		[Fact]
		public void AnApplicantIsAddedToTheGridThroughTheApplicantScreenAndDeleted()
		{
			string output = Run("open BuildingApplet", "set APTypeEditBox RESIDENTIAL", "click OnApplicationTypeChange",
				"click OnSelectApplicantsTab", "set PrimaryApplicant.Contact.ContactKey 3", "click OnApplicantRowAdd",
				"set Applicant.Contact.ContactKey 4", "click OnBldgApplicantEditSave", "show",
				"delete gBldgApplicantGrid 0", "click OnApplicantRowDelete", "show");
			// The added applicant shows with key 0 as a non-primary Agent beside primary key 2.
			// Deleting grid row 0 removes it and leaves only the primary.
			Assert.Contains("    2 | True | Applicant |  | 3 | Okafor | Ada\n    0 | False | Agent |  | 4 | Haddad | Omar\n", output);
			Assert.Contains("Contact.FirstName\n    2 | True | Applicant |  | 3 | Okafor | Ada\n  tpgApplJobDescription", output);
		}

		[Fact]
		public void RequiredFieldsOfTheTypesConstraintsThatAreEmptyAreListedInsteadOfSaving()
		{
			string output = Run("open BuildingApplet", "click Rule_swpSites tpgApplSites",
				"set APTypeEditBox COMMERCIAL", "click OnApplicationTypeChange", "click OnSelectSitesTab",
				"set ebParcelID 1234-002", "click OnParcelIDChanged", "set PrimaryApplicant.Contact.ContactKey 4",
				"click OnSaveClick", "show", "close", "click OnSelectJobDescriptionTab", "set WorkTypeEditBox ALTER", "set SquareFtEditBox 900",
				"click OnSaveClick", "show");
			// The first save lists the two empty required fields of COMMERCIAL as errors. After
			// work type and square footage are filled, the second save gets number NewNumber(1).
			Assert.Contains("[Building Application Errors] StartBldgErrorsApplet\n  gdErrors: colError | colDescription\n    Constraint | Work Type is required\n    Constraint | Square Footage is required\n", output);
			Assert.Contains("lblApplicationNumber = " + NewNumber(1), output);
		}
	}
}
