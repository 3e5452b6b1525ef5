/*
 * Runs scripts against the building application search screen and its popups, then checks the
 * printed text and, through Store.Records, the stored records. Grid cuts the output from the last
 * search grid on, so its asserts see only the final show. To look at an earlier show, tests cut
 * the output at the second occurrence of a screen header. The tests cover the search criteria,
 * what user intake may see and do, status and milestone changes, deletes, planning conditions,
 * groups, project links, the lookup popups and the bulk status change.
 */
using System.Linq;
using Welririx.Core.Business;
using Xunit;
using static Welririx.CDR.Building.Tests.HostScript;

namespace Welririx.CDR.Building.Tests
{
	public class SearchAndPopupsTests
	{
		/// <summary>
		/// LastIndexOf gives -1 when no "gdSearch:" was printed, and Substring(-1) then throws, so
		/// a test that uses this fails if no search grid appears.
		/// </summary>
		private static string Grid(string output)
		{
			return output.Substring(output.LastIndexOf("gdSearch:"));
		}

		[Fact]
		public void TheSearchListsTheApplicationsThatMeetTheCriteria()
		{
			string output = Run(
				"open SearchBldgApplicationsApplet",
				"set ebAPNo B2026-0001",
				"click PerformSearch",
				"show",
				"set ebAPNo \"\"",
				"set srExpireDate ..2025-12-31",
				"click PerformSearch",
				"show");
			// Starting the search at index 10 passes over the first header, so byNumber ends where
			// the second show begins and holds only the search by number.
			string byNumber = output.Substring(0, output.IndexOf("[SearchBldgApplications]", 10));
			Assert.Contains("B2026-0001 | 2 | RESIDENTIAL", Grid(byNumber));
			Assert.DoesNotContain("B2026-0003", Grid(byNumber));
			// The second search uses only an upper bound on the expiry date (".." with nothing
			// before it). It finds B2025-0107 and drops B2026-0001.
			Assert.Contains("B2025-0107", Grid(output));
			Assert.DoesNotContain("B2026-0001", Grid(output));
		}

		[Fact]
		public void TheCriteriaOnTheApplicantsAreMetByOneApplicant()
		{
			// The first two searches pair a last name with an applicant type, or a last name with
			// primary-only. Both leave out B2026-0001. The third pairs the first last name with
			// primary-only and finds it.
			string output = Run("open SearchBldgApplicationsApplet", "set ebLastName Okafor", "set ddbApplicantType Contractor",
				"click PerformSearch", "show", "set ebLastName Lindqvist", "set ddbApplicantType \"\"", "set cbPrimaryOnly true", "click PerformSearch",
				"show", "set ebLastName Okafor", "click PerformSearch", "show");
			// RemoveEmptyEntries drops the empty piece before the first header, so shows[0],
			// shows[1] and shows[2] are the three searches in order.
			string[] shows = output.Split(new[] { "[SearchBldgApplications]" }, System.StringSplitOptions.RemoveEmptyEntries);
			Assert.DoesNotContain("B2026-0001", shows[0]);
			Assert.DoesNotContain("B2026-0001", shows[1]);
			Assert.Contains("B2026-0001", shows[2]);
		}

		[Fact]
		public void ASaveOfSeveralApplicationsReportedBackRefreshesTheSearch()
		{
			// OnCallApplicationStatus with true and Save stands for a return from the status
			// screen. It yields the success message and a refreshed grid that still holds the
			// criterion's application.
			string output = Run(
				"open SearchBldgApplicationsApplet",
				"set ebAPNo B2026-0002",
				"click OnCallApplicationStatus true Save",
				"show");
			Assert.Contains("message: The applications were updated successfully.", output);
			Assert.Contains("B2026-0002", Grid(output));
		}

		[Fact]
		public void TheGroupNameFindsTheApplicationsOfThatGroup()
		{
			// B2026-0003 is added to the group on popup row 2. The % in "Maple%" then acts as a
			// wildcard, and the search finds that application but not B2026-0001.
			string output = Run(
				"open SearchBldgApplicationsApplet",
				"click PerformSearch",
				"select gdSearch B2026-0003",
				"click OnAddToGroup",
				"select gdSearch 2",
				"click OnSelect",
				"set ebGroupName \"Maple%\"",
				"click PerformSearch",
				"show");
			Assert.Contains("B2026-0003", Grid(output));
			Assert.DoesNotContain("B2026-0001", Grid(output));
		}

		[Fact]
		public void AParcelFindsTheApplicationsOnItAndThoseWithASiteOnIt()
		{
			string output = Run(
				"open SearchBldgApplicationsApplet",
				"set ebParcel 1234",
				"click PerformSearch",
				"show",
				"set ddbApplicantType Contractor",
				"set ebParcel \"\"",
				"click PerformSearch",
				"show");
			// The first search, by parcel 1234, returns B2026-0001 and B2026-0003. The second, by
			// type Contractor with the parcel cleared, keeps B2026-0001. Neither returns
			// B2026-0002.
			string parcels = output.Substring(0, output.IndexOf("[SearchBldgApplications]", 10));
			Assert.Contains("B2026-0001", Grid(parcels));
			Assert.Contains("B2026-0003", Grid(parcels));
			Assert.DoesNotContain("B2026-0002", Grid(parcels));
			Assert.Contains("B2026-0001", Grid(output));
			Assert.DoesNotContain("B2026-0002", Grid(output));
		}

		[Fact]
		public void TheLookupsBesideTheCriteriaFillTheirField()
		{
			string output = Run(
				"open SearchBldgApplicationsApplet",
				"set ebApplType RESIDENTIAL",
				"set ebWorkType \"\"",
				"click OnWorkTypePopup",
				"show",
				"select gdSearch ADDITION",
				"click OnSelect",
				"set ebApplStatus \"\"",
				"click OnApplicationStatusPopup",
				"set ebSearch APP%",
				"click PerformSearch",
				"select gdSearch APPLIED",
				"click OnSelect",
				"set ebGroupName Harbor%",
				"click OnGroupNamePopup",
				"select gdSearch 3",
				"click OnSelect",
				"show");
			// Everything before the first search-screen header is the work type popup's show. With
			// type RESIDENTIAL set, it lists no ALTER.
			Assert.DoesNotContain("ALTER", output.Substring(0, output.IndexOf("[SearchBldgApplications]")));
			Assert.Contains("ebWorkType = ADDITION", output);
			Assert.Contains("ebApplStatus = APPLIED", output);
			Assert.Contains("ebGroupName = Harbor Plaza", output);
		}

		[Fact]
		public void AUserSeesAndChangesOnlyWhatTheRightsAllow()
		{
			string output = RunAs("intake",
				"open SearchBldgApplicationsApplet",
				"click PerformSearch",
				"show",
				"select gdSearch B2026-0001",
				"click OnChangeStatusState",
				"open BldgApplicationsPopupApplet true",
				"show",
				"open BldgApplTypePopupApplet true \"/Application/Start Application/Start Application\"",
				"show");
			// search ends at the popup's header, and popup runs from there to the type popup's
			// header. The final Grid(output) therefore reads the type popup alone.
			string search = output.Substring(0, output.IndexOf("[BldgApplicationsPopup]"));
			string popup = output.Substring(search.Length, output.IndexOf("[BldgApplTypePopup]") - search.Length);
			Assert.Contains("B2026-0001", Grid(search));
			Assert.DoesNotContain("B2026-0003", Grid(search));
			// This message text is matched exactly as the screen prints it, spelling included.
			Assert.Contains("message: User has insufficent access to Change Application Status/Milestone.", output);
			Assert.Contains("B2025-0107", Grid(popup));
			Assert.DoesNotContain("B2026-0002", Grid(popup));
			Assert.Contains("2 | RESIDENTIAL", Grid(output));
			Assert.DoesNotContain("COMMERCIAL", Grid(output));
		}

		[Fact]
		public void AStatusChangedFromTheSearchShowsTheOutcome()
		{
			string output = Run(
				"open SearchBldgApplicationsApplet",
				"click PerformSearch",
				"select gdSearch B2026-0001",
				"click OnChangeStatusState",
				"set BuildingApplication.ProcessState.Code PERMIT",
				"set BuildingApplication.BuildingApplicationStatus.Code ISSUED",
				"click OnChangeStateStatusSave",
				"show");
			// After OnChangeStateStatusSave with milestone PERMIT and status ISSUED, the status
			// screen opens. It shows the success text and the application number as its zoom link.
			Assert.Contains("[Building Application Status] BuildingApplicationStatusApplet", output);
			Assert.Contains("tbBeginMsg = Successfully changed the Application Status and Milestone for Application #", output);
			Assert.Contains("tbZoomMsg = B2026-0001", output);
		}

		[Fact]
		public void ApplicationsOfDifferentTypesDoNotOpenTheStatusChange()
		{
			string output = Run(
				"open SearchBldgApplicationsApplet",
				"click PerformSearch",
				"select gdSearch B2026-0001 B2026-0002",
				"click OnChangeStatusState",
				"show",
				"select gdSearch",
				"click OnChangeStatusState",
				"show");
			Assert.Contains("message: Milestone and Application Status cannot be changed for selected applications with different application types", output);
			Assert.Contains("message: Select an entry from the grid first.", output);
			// Two applications of different types and an empty selection each stop at a message,
			// so the status change screen never appears in the output.
			Assert.DoesNotContain("BldgChangeStatusStateApplet", output);
		}

		[Fact]
		public void DeletingAnApplicationAsksFirstAndKeepsTheFeesOfOneThatHasThem()
		{
			string output = Run(
				"open SearchBldgApplicationsApplet",
				"click PerformSearch",
				"select gdSearch B2026-0001 B2026-0003",
				"click OnDeleteApplication",
				"show",
				"select gdSearch B2025-0107",
				"click OnDeleteApplication",
				"show",
				"click OnDeleteConfirmOK",
				"select gdSearch B2026-0002",
				"click OnDeleteApplication",
				"click OnDeleteConfirmOK",
				"show");
			// Selecting two applications is refused before any confirmation. B2025-0107 then gets
			// the confirm text and is deleted, and B2026-0002, which has fees, is kept with its
			// fees.
			Assert.Contains("message: Select only one entry from the grid for this action.", output);
			Assert.Contains("tbBldgDeleteConfirm =   Delete A/P # B2025-0107?", output);
			Assert.Contains("message: The application was deleted.", output);
			Assert.Contains("message: The application has fees: it was marked as deleted and its fees kept.", output);
			Assert.DoesNotContain("B2025-0107", Grid(output));
			// These store checks expect record 1002 gone and fee record 2 still present after the
			// script.
			Assert.False(Store.Records("BuildingApplication").ContainsKey(1002));
			Assert.True(Store.Records("Fee").ContainsKey(2));
		}

		[Fact]
		public void ThePlanningConditionsOfTheSelectedApplicationsGetTheStatus()
		{
			string output = Run("open SearchBldgApplicationsApplet", "click PerformSearch", "click OnChangePlanningConditions", "show",
				"select gdSearch B2026-0002 B2026-0003", "click OnChangePlanningConditions", "set ebStatus DONE", "click OnSave", "show",
				"set ebStatus MET", "click OnSave", "open BldgApplicationViewerApplet 1003", "click Rule_swpConditions tpgConditions", "show",
				"open BldgApplicationViewerApplet 1002", "click Rule_swpConditions tpgConditions", "show");
			// OnChangePlanningConditions with nothing selected gives the selection message. The
			// unknown status DONE is refused. MET is then saved, and each viewer's conditions tab
			// shows MET on that application's condition.
			Assert.Contains("message: Select an entry from the grid first.", output);
			Assert.Contains("validation ebStatus: No such status", output);
			Assert.Contains("    4 | TRAFFIC | Traffic plan of the project | MET", output);
			Assert.Contains("    3 | HOURS | Work only from 7 to 19 | MET", output);
		}

		[Fact]
		public void TheSelectedApplicationsJoinTheGroupOnce()
		{
			Run(
				"open SearchBldgApplicationsApplet",
				"click PerformSearch",
				"select gdSearch B2026-0001 B2026-0003",
				"click OnAddToGroup",
				"select gdSearch 3",
				"click OnSelect",
				"click OnAddToGroup",
				"select gdSearch 3",
				"click OnSelect");
			// the seed links B2026-0002 (keys 2 and 3)
			var links = Store.Records("ApplicationGroupLink").Where(record => record.Key > 3).Select(record => record.Value).ToList();
			// The same two applications are added to group 3 twice, yet only two links exist
			// beyond the seeded keys 2 and 3, one per application. The second add therefore
			// creates none.
			Assert.Equal(2, links.Count);
			Assert.All(links, link => Assert.Equal(3, link["ApplicationGroup"]));
			Assert.Equal(new[] { 3001, 3003 }, links.Select(link => (int)link["Application"]).OrderBy(key => key));
		}

		[Fact]
		public void LinkingToAProjectMovesTheApplicationOnAndNamesThoseLinkedAlready()
		{
			string output = Run(
				"open SearchBldgApplicationsApplet",
				"click PerformSearch",
				"select gdSearch B2026-0001 B2026-0002",
				"click OnSetProject",
				"set ebRelatedApplication 9999",
				"click OnSave",
				"show",
				"set ebRelatedApplication 3900",
				"click OnSave",
				"show",
				"open BldgChangeStatusStateApplet 1001",
				"show BuildingApplication");
			// 9999 is refused as no such application. With 3900, the message names B2026-0002 as
			// linked already, and application 1001 moves to milestone PLANREVIEW with status
			// INREVIEW.
			Assert.Contains("validation ebRelatedApplication: No such application", output);
			Assert.Contains("message: Application(s) B2026-0002 already linked to Project application.", output);
			Assert.Contains("ProcessState.Code = PLANREVIEW", output);
			Assert.Contains("BuildingApplicationStatus.Code = INREVIEW", output);
		}

		[Fact]
		public void TheApplicationPopupLeavesOutExpiredApplicationsWhenAsked()
		{
			string output = Run(
				"open BldgApplicationsPopupApplet true false",
				"show",
				"open BldgApplicationsPopupApplet true",
				"show");
			// The first popup is opened with false as its second argument and leaves out the
			// expired B2025-0107. The second omits that argument and lists it.
			string withoutExpired = output.Substring(0, output.IndexOf("[BldgApplicationsPopup]", 10));
			Assert.Contains("B2026-0001", withoutExpired);
			Assert.DoesNotContain("B2025-0107", withoutExpired);
			Assert.Contains("B2025-0107", Grid(output));
		}

		[Fact]
		public void TheTypePopupListsEffectiveTypesAndModelHomeTypesWhenAsked()
		{
			string output = Run(
				"open BldgApplTypePopupApplet true \"/Application/Start Application/Start Application\"",
				"show",
				"open BldgApplTypePopupApplet true /x true",
				"show");
			// "/Application/Start Application/Start Application" lists effective types, so
			// COMMERCIAL appears and SIGN does not. "/x true" lists only model home types, so
			// MODELHOME appears and RESIDENTIAL does not.
			string all = output.Substring(0, output.IndexOf("[BldgApplTypePopup]", 10));
			Assert.Contains("3 | COMMERCIAL", all);
			Assert.DoesNotContain("SIGN", all);
			Assert.Contains("4 | MODELHOME", Grid(output));
			Assert.DoesNotContain("RESIDENTIAL", Grid(output));
		}

		[Fact]
		public void TheConditionTypePopupListsTheTypesConditionsInEffectOrAll()
		{
			string output = Run(
				"open BldgConditionTypePopupApplet true 2",
				"show",
				"set cbEffectiveOnly false",
				"click PerformSearch",
				"show");
			// For type 2 with effective-only, SETBACK shows and FENCE does not. Clearing
			// cbEffectiveOnly and searching again adds FENCE. PARKING appears in neither show.
			string effective = output.Substring(0, output.IndexOf("[BldgConditionTypePopup]", 10));
			Assert.Contains("SETBACK", effective);
			Assert.DoesNotContain("FENCE", effective);
			Assert.DoesNotContain("PARKING", output);
			Assert.Contains("FENCE", Grid(output));
		}

		[Fact]
		public void TheBulkChangeGivesEachSelectedApplicationTheStatusWithALog()
		{
			string output = Run(
				"open BldgBulkStateChangeSearchApplet",
				"click OnChangeAPState",
				"show",
				"set ebApplType RESIDENTIAL",
				"click PerformSearch",
				"select gdSearch B2026-0001 B2026-0003",
				"click OnChangeAPState",
				"set ebApplicationState NOPE",
				"click OnBulkChangeStateSave",
				"show",
				"set ebApplicationState FINALED",
				"set ebStateReason \"all inspections passed\"",
				"click OnBulkChangeStateSave",
				"show",
				"set ebApplType \"\"",
				"click PerformSearch",
				"select gdSearch B2026-0002",
				"click OnChangeAPState",
				"set ebApplicationState FINALED",
				"click OnBulkChangeStateSave",
				"show");
			// With no selection the bulk change stops at a message. NOPE is refused as an invalid
			// status code. FINALED with a reason writes one status log each for 1001 and 1003.
			Assert.Contains("message: Select at least one entry from the grid.", output);
			Assert.Contains("validation ebApplicationState: Invalid Status Code", output);
			// After the first refusal the bulk search screen shows again, so a failed save leaves
			// the user on the search.
			Assert.Contains("[BldgBulkStateChangeSearch] BldgBulkStateChangeSearchApplet", output.Substring(output.IndexOf("validation ebApplicationState")));
			// The output ends with the validation line, so the last save, on B2026-0002 with no
			// type filter, failed. Record 1002 keeps status "3".
			Assert.EndsWith("validation ebApplicationState: Invalid Status Code" + System.Environment.NewLine, output);
			var logs = Store.Records("StatusLog").Values.ToList();
			Assert.Equal(new[] { 1001, 1003 }, logs.Select(log => (int)log["BuildingApplicationKey"]).OrderBy(key => key));
			Assert.All(logs, log => Assert.Equal("all inspections passed", log["Comments"]));
			Assert.Equal(5, Store.Records("BuildingApplication")[1003]["BuildingApplicationStatus"]);
			Assert.Equal("3", Store.Records("BuildingApplication")[1002]["BuildingApplicationStatus"]);
		}
	}
}
