/*
 * Drives the building application screens through HostScript's Run. Run takes a script of commands
 * (open an applet with its arguments, set a control, click an action, select or delete grid rows,
 * show) and returns its output as text. Each test then checks that text or the records in Store.
 * The tests cover the job description screen with its work and occupancy type popups, batch
 * changes started from the search screen, contractor licences, and status changes under a limited
 * user.
 */
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Xunit;
using static Welririx.CDR.Building.Tests.HostScript;

namespace Welririx.CDR.Building.Tests
{
	public class ChangeApInfoAndLicencesTests
	{
		[Fact]
		public void TheJobDescriptionIsSavedWithTheWorkTypePickedFromItsPopup()
		{
			// The work type box is emptied before its popup opens. OnSelect then closes the popup
			// and hands back the grid's state with the ADDITION row selected.
			string output = Run(
				"open BldgChangeAPInfoApplet 1001",
				"set WorkTypeEditBox \"\"",
				"click OnWorkTypePopup",
				"select gdSearch ADDITION",
				"click OnSelect",
				"set BuildingApplication.OccupancyType.Code U",
				"set APNameEditBox \"Garage for Okafor\"",
				"set NoOfPgEditBox 12",
				"set PriorityEditBox URGENT",
				"click OnBldgChangeAPInfoSave",
				"show",
				"open BldgChangeAPInfoApplet 1001",
				"show",
				"open BldgChangeStatusStateApplet 1001",
				"show BuildingApplication");
			// The first show, right after the save, is expected to find the screen closed.
			Assert.Contains("(no open screen)", output);
			Assert.Contains("WorkType.Code = ADDITION", output);
			Assert.Contains("OccupancyType.Code = U", output);
			Assert.Contains("ApplicationName = Garage for Okafor", output);
			Assert.Contains("NoOfPgEditBox = 12", output);
			Assert.Contains("Priority.PriorityKey = 0", output);
		}

		[Fact]
		public void TheOccupancyPopupListsTheWorkTypesOccupanciesOrWithoutOneTheApplicationTypes()
		{
			// The occupancy popup opens twice: first with the application's work type in place,
			// then with the work type box emptied.
			string output = Run("open BldgChangeAPInfoApplet 1003", "set OccupancyTypeEditBox \"\"", "click OnOccupancyTypePopup",
				"show", "select gdSearch R-3", "click OnSelect", "show", "set WorkTypeEditBox \"\"", "click OnOccupancyTypePopup", "show");
			// Carriage returns are stripped so the \n-joined expected grid text matches on any
			// platform; the R-3 row carries NEW as its ParentCode.
			Assert.Contains("gdSearch: FilterCode.Code | FilterCode.Description | FilterCode.GroupType | FilterCode.ParentCode | FilterCode.FilterCodeKey\n    R-3 | One and two family dwellings | Occupancy | NEW | 5\n  ", output.Replace("\r", ""));
			Assert.Contains("OccupancyTypeEditBox = R-3", output);
			// With no work type, the listed row's GroupType is ApplTypeOccType rather than
			// Occupancy.
			Assert.Contains("    U | Garages and sheds | ApplTypeOccType | RESIDENTIAL | 9\n", output.Replace("\r", ""));
		}

		[Fact]
		public void AWorkOrOccupancyTypeNotCodedForTheTypeSavesNothing()
		{
			string output = Run(
				"open BldgChangeAPInfoApplet 1001",
				"set WorkTypeEditBox ALTER",
				"click OnBldgChangeAPInfoSave",
				"show",
				"set WorkTypeEditBox NEW",
				"set OccupancyTypeEditBox U",
				"click OnBldgChangeAPInfoSave",
				"show",
				"open BldgChangeStatusStateApplet 1001",
				"show BuildingApplication");
			Assert.Contains("validation WorkTypeEditBox: Invalid Work Type", output);
			Assert.Contains("validation OccupancyTypeEditBox: Invalid Occupancy Type", output);
			// Both saves failed validation, so the application read back shows NEW and an empty
			// occupancy type, which the test takes as unchanged.
			Assert.Contains("WorkType.Code = NEW", output);
			// Environment.NewLine pins the empty value to the end of its line on any platform.
			Assert.Contains("OccupancyType.Code = " + System.Environment.NewLine, output);
		}

		[Fact]
		public void ManyApplicationsGetTheJobDescriptionButThoseWhoseMilestoneMakesItReadOnly()
		{
			string output = Run(
				"open SearchBldgApplicationsApplet",
				"click PerformSearch",
				"select gdSearch B2026-0001 B2026-0003 B2026-0002",
				"click OnChangeAPInfo",
				"set APNameEditBox \"Harbor batch\"",
				"click OnBldgChangeAPInfoSave",
				"show");
			// Of the three selected, only B2026-0002 is refused; the other two are reported as
			// updated.
			Assert.Contains("message: The following application(s) cannot be updated: \nB2026-0002", output);
			Assert.Contains("message: The applications were updated successfully.", output);
			// A record without an ApplicationName field maps to "", so the refused application
			// 1002 compares as empty.
			var names = Store.Records("BuildingApplication").ToDictionary(r => r.Key, r => r.Value.ContainsKey("ApplicationName") ? Converter.CastToString(r.Value["ApplicationName"]) : "");
			Assert.Equal("Harbor batch", names[1001]);
			Assert.Equal("Harbor batch", names[1003]);
			Assert.Equal("", names[1002]);
		}

		[Fact]
		public void AContractorLicenceIsAddedToAndRemovedFromTheApplication()
		{
			string output = Run(
				"open BldgChangeContractorLicenseApplet 1001",
				"click OnChangeContractorLicenseNext",
				"show",
				"select GDBldgContractorLicenseGrid0 3",
				"click OnChangeContractorLicenseNext",
				"click OnContractorLicenseAdd",
				"select gdSearch 2",
				"click OnSelect",
				"show",
				"open BldgApplicationViewerApplet 1001",
				"click Rule_swpProfLicense tpgProfLic",
				"show");
			// Next with no applicant row selected gives this message before row 3 is picked.
			Assert.Contains("message: There is no selected applicant.", output);
			Assert.Contains("    2 | GC-4411 | Lindqvist | 2027-06-30", output);
			Assert.Contains("    GC-4411 | GENERAL | Lindqvist | Per |", output);
			// Exactly one check links application 1001 to licence 2.
			Assert.Single(Store.Records("ApplicantLicenseCheck").Values, check => (int)check["BuildingApplication"] == 1001 && (int)check["RequiredContractorLicense"] == 2);
			// A second script adds licence 3, then deletes row 3 from the edit grid; afterwards no
			// ApplicantLicenseCheck record is expected at all.
			Run(
				"open BldgChangeContractorLicenseApplet 1001",
				"select GDBldgContractorLicenseGrid0 3",
				"click OnChangeContractorLicenseNext",
				"click OnContractorLicenseAdd",
				"select gdSearch 3",
				"click OnSelect",
				"delete GDBldgContractorLicenseGridEdit0 3",
				"click OnContractorLicenseDelete");
			Assert.Empty(Store.Records("ApplicantLicenseCheck"));
		}

		[Fact]
		public void ManyApplicationsOfOneTypeGetTheStatusAndMilestoneWithALogEach()
		{
			string output = Run(
				"open SearchBldgApplicationsApplet",
				"click PerformSearch",
				"select gdSearch B2026-0001 B2026-0003",
				"click OnChangeStatusState",
				"set BuildingApplication.ProcessState.Code PERMIT",
				"set BuildingApplication.BuildingApplicationStatus.Code ISSUED",
				"click OnChangeStateStatusSave",
				"show");
			Assert.Contains("message: The applications were updated successfully.", output);
			// One StatusLog per updated application, compared in key order.
			Assert.Equal(new[] { 1001, 1003 }, Store.Records("StatusLog").Values.Select(log => (int)log["BuildingApplicationKey"]).OrderBy(key => key));
			// ProcessState is stored as key 4 after PERMIT is picked.
			Assert.Equal(4, Store.Records("BuildingApplication")[1003]["ProcessState"]);
		}

		[Fact]
		public void TheStatusOfManyApplicationsChangesOnlyWhereTheUserMay()
		{
			// RunAs runs the script as the seeded user "intake"; the bracketed keys open two
			// applications at once.
			string output = RunAs("intake",
				"open BldgChangeStatusStateApplet [1001,1003] true 2",
				"set BuildingApplication.BuildingApplicationStatus.Code ISSUED",
				"click OnChangeStateStatusSave",
				"show");
			Assert.Contains("message: User has insufficient access to change all the applications' status", output);
			// The refusal writes no log for either application.
			Assert.Empty(Store.Records("StatusLog"));
		}
	}
}
