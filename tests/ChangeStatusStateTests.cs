/*
 * Exercises the screen that changes an application's status and milestone (process state), running
 * scripts as the clerk. Saves are verified by reopening the screen and showing the
 * BuildingApplication record. The status log is read straight from Store.Records. The popup tests
 * cut the output at the main screen's title so that only the popup's list is searched.
 */
using Welririx.Core.Business;
using Xunit;
using static Welririx.CDR.Building.Tests.HostScript;

namespace Welririx.CDR.Building.Tests
{
	public class ChangeStatusStateTests
	{
		[Fact]
		public void SavesTheNewStatusAndMilestoneWithALogAndClosesTheWindow()
		{
			// Typing PERMIT in the milestone box and running its change handler is expected to
			// fill the status box with ISSUED. The record fields are then set directly before the
			// save, which closes the window.
			string output = Run(
				"open BldgChangeStatusStateApplet 1001",
				"set ebProcessStatus PERMIT",
				"click OnProcessStateTextChanged",
				"show",
				"set BuildingApplication.ProcessState.Code PERMIT",
				"set BuildingApplication.BuildingApplicationStatus.Code ISSUED",
				"click OnChangeStateStatusSave",
				"show",
				"open BldgChangeStatusStateApplet 1001",
				"show BuildingApplication");
			Assert.Contains("ebApplicationState = ISSUED", output);
			Assert.Contains("(no open screen)", output);
			Assert.Contains("BuildingApplicationStatus.Code = ISSUED", output);
			Assert.Contains("ProcessState.Code = PERMIT", output);
			Assert.Contains("ProcessState.ProcessStateKey = 4", output);
			// Scans the stored StatusLog records for one carrying status ISSUED against
			// application 1001.
			Assert.Contains(Store.Records("StatusLog").Values, log => (string)log["StatusCode"] == "ISSUED" && (int)log["BuildingApplicationKey"] == 1001);
		}

		[Fact]
		public void AStatusNotLinkedToTheTypeSavesNothing()
		{
			// FINALED is not linked to application 1002's type, so the save is rejected. Reopening
			// still shows the INREVIEW status and the PLANREVIEW milestone.
			string output = Run(
				"open BldgChangeStatusStateApplet 1002",
				"set BuildingApplication.ProcessState.Code FINALINSP",
				"set BuildingApplication.BuildingApplicationStatus.Code FINALED",
				"click OnChangeStateStatusSave",
				"show",
				"open BldgChangeStatusStateApplet 1002",
				"show BuildingApplication");
			Assert.Contains("validation ebApplicationState: Invalid Status Code", output);
			Assert.Contains("BuildingApplicationStatus.Code = INREVIEW", output);
			Assert.Contains("ProcessState.Code = PLANREVIEW", output);
		}

		[Fact]
		public void AProcessStatusThatDoesNotExistLeavesTheApplicationStatusAsItWas()
		{
			// An unknown milestone code leaves the status box holding what was typed into it
			// before, APPLIED.
			string output = Run(
				"open BldgChangeStatusStateApplet 1001",
				"set ebApplicationState APPLIED",
				"set ebProcessStatus NOSUCHSTEP",
				"click OnProcessStateTextChanged",
				"show");
			Assert.Contains("ebApplicationState = APPLIED", output);
		}

		[Fact]
		public void ThePopupListsOnlyTheStatusesLinkedToTheTypeAndFillsTheFieldThatOpenedIt()
		{
			string output = Run(
				"open BldgChangeStatusStateApplet 1002",
				"set ebApplicationState \"\"",
				"click OnApplicationStatusPopup",
				"show",
				"select gdSearch ISSUED",
				"click OnSelect",
				"show");
			// The text before the main screen's title is the popup output. If that title never
			// printed, IndexOf would return -1 and Substring would throw, failing the test.
			string popup = output.Substring(0, output.IndexOf("[Change Application Status"));
			Assert.Contains("ISSUED | Permit issued", popup);
			Assert.Contains("APPLIED", popup);
			Assert.DoesNotContain("FINALED", popup);
			Assert.DoesNotContain("HOLD", popup);
			Assert.Contains("ebApplicationState = ISSUED", output);
		}

		[Fact]
		public void ThePopupSearchesTheStatusCodeTypedIn()
		{
			// Setting the code filter and searching again narrows the popup list to INREVIEW
			// alone.
			string output = Run(
				"open BldgChangeStatusStateApplet 1001",
				"set ebApplicationState \"\"",
				"click OnApplicationStatusPopup",
				"set ebStatusCode INREVIEW",
				"click PerformSearch",
				"show");
			Assert.Contains("INREVIEW | Plans in review", output);
			Assert.DoesNotContain("APPLIED", output);
		}

		[Fact]
		public void TheMilestonePopupListsTheMilestonesOfTheTypeAndFillsTheMilestoneAndItsStatus()
		{
			// Picking milestone INTAKE in its popup fills the milestone box and also the status
			// tied to it, APPLIED.
			string output = Run(
				"open BldgChangeStatusStateApplet 1002",
				"set ebProcessStatus \"\"",
				"click ProcessStatePopup",
				"show",
				"select gdSearch INTAKE",
				"click OnSelect",
				"show");
			string popup = output.Substring(0, output.IndexOf("[Change Application Status"));
			Assert.Contains("INTAKE | Intake | 3 | COMMERCIAL", popup);
			Assert.DoesNotContain("PERMIT", popup);
			Assert.Contains("ebProcessStatus = INTAKE", output);
			Assert.Contains("ebApplicationState = APPLIED", output);
		}
	}
}
