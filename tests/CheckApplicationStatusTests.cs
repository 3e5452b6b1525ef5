/*
 * Opens the application status check with true and an application key, then matches the exact text
 * of its grids. Summary rows sit at one indent, with detail rows below them marked by a '>'. A
 * {Red} mark flags failed rows. Showing the BuildingApplication record afterwards verifies that
 * the check moves the milestone only when every check passes. Zoom tests open a viewer on a grid
 * row and close it to return to the check.
 */
using Xunit;
using static Welririx.CDR.Building.Tests.HostScript;

namespace Welririx.CDR.Building.Tests
{
	public class CheckApplicationStatusTests
	{
		[Fact]
		public void AnUnpaidFeeShowsRedInTheFeeGridAndKeepsTheMilestone()
		{
			string output = Run(
				"open BldgCheckApplicationStatusApplet true 1003",
				"show",
				"show BuildingApplication");
			Assert.Contains("ebAPNo = B2026-0003", output);
			Assert.Contains("ebProcessState = PLANREVIEW", output);
			// The fee summary row is marked {Red}: one detail fee is unpaid and fails, while
			// another is paid and succeeds.
			Assert.Contains("    Failed {Red} | Plan review | Fee | Failed | Fee | 0 |", output);
			Assert.Contains("      > Failed | Plan review | Plan check fee | Unpaid | Fee | 3 |  | 3 |  |  |  |  |  |  {Red}", output);
			Assert.Contains("      > Successful | Plan review | Permit fee | Paid | Fee | 4 |", output);
			Assert.Contains("uccStatusGrids_grevStatus", output);
			Assert.DoesNotContain("uccStatusGrids_gInspStatus", output);
			Assert.Contains("ProcessState.Code = PLANREVIEW", output);
		}

		[Fact]
		public void AReviewRowZoomsIntoItsReviewAndTheCheckComesBackWhenItCloses()
		{
			// Row 2 of the review grid zooms into a review viewer, and closing it returns to the
			// check. Row 9 does not exist, so the zoom gives an error instead.
			string output = Run("open BldgCheckApplicationStatusApplet true 1003", "zoom grevStatus 2", "show", "close", "show",
				"zoom grevStatus 9", "show");
			Assert.Contains("[BldgActivityViewer] BldgReviewViewerApplet\n  ebDescription = Structural review\n  ebStatus = Approved\n", output.Replace("\r", ""));
			// Only the output after the viewer's status line is searched, so this passes only if
			// the check screen printed again after the close.
			Assert.Contains("[BldgCheckApplicationStatus] BldgCheckApplicationStatusApplet", output.Substring(output.IndexOf("ebStatus = Approved")));
			Assert.Contains("error: No row 9 to zoom into in uccStatusGrids_grevStatus", output);
		}

		[Fact]
		public void OnTheLastMilestoneAnInspectionRowZoomsIntoItsInspectionAndConditionsAndLicencesAreListed()
		{
			// Application 1003 is first moved to FINALINSP, because at PLANREVIEW the first test
			// finds no inspection grid. The zooms then repeat the review test's pattern on the
			// inspection grid.
			string output = Run("open BldgChangeStatusStateApplet 1003", "set BuildingApplication.ProcessState.Code FINALINSP",
				"set BuildingApplication.BuildingApplicationStatus.Code FINALED", "click OnChangeStateStatusSave",
				"open BldgCheckApplicationStatusApplet true 1003", "show", "zoom gInspStatus 2", "show", "close", "show", "zoom gInspStatus 9", "show");
			Assert.Contains("      > Failed | Final inspection | Footing | Pending | Inspection | 2 |", output);
			Assert.Contains("      > Failed | Final inspection | Zoning variance for the garage | Not approved | Condition | 3 |", output);
			Assert.Contains("    Successful | Final inspection | Required License | Successful | Required License | 0 |", output);
			Assert.Contains("[BldgActivityViewer] BldgInspectionViewerApplet\n  ebDescription = Footing\n  ebStatus = Pending\n", output);
			Assert.Contains("[BldgCheckApplicationStatus] BldgCheckApplicationStatusApplet", output.Substring(output.IndexOf("ebStatus = Pending")));
			Assert.Contains("error: No row 9 to zoom into in uccStatusGrids_gInspStatus", output);
		}

		[Fact]
		public void AnApplicationWhoseChecksAllPassMovesOn()
		{
			string output = Run(
				"open BldgCheckApplicationStatusApplet true 1002",
				"show BuildingApplication");
			// All of 1002's checks pass, so opening the check alone leaves it at FINALINSP with
			// status FINALED.
			Assert.Contains("ProcessState.Code = FINALINSP", output);
			Assert.Contains("BuildingApplicationStatus.Code = FINALED", output);
		}

		[Fact]
		public void ShowAllListsTheRowsOfEveryMilestone()
		{
			string output = Run(
				"open BldgCheckApplicationStatusApplet true 1003",
				"set cbShowAll true",
				"click OnShowAllChecked",
				"show");
			// With cbShowAll ticked, rows of the later Permit issuance milestone also appear,
			// while the inspection row Footing still does not.
			Assert.Contains("    Failed {Red} | Permit issuance | Fee | Failed | Fee | 0 |  | 4 |", output);
			Assert.DoesNotContain("Footing", output);
		}

		[Fact]
		public void AMilestoneNotOfTheTypeShowsOnlyTheMiscellaneousGrid()
		{
			string output = Run(
				"open BldgCheckApplicationStatusApplet true 1005",
				"show");
			// Application 1005's milestone INTAKE is not of its RESIDENTIAL type, so only the
			// miscellaneous row prints and no fee grid appears.
			Assert.Contains("Milestone INTAKE is not one of type RESIDENTIAL | Pending", output);
			Assert.DoesNotContain("uccStatusGrids_gFeeStatus", output);
		}
	}
}
