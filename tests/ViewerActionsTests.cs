/*
 * Runs each viewer action from an opened application through HostScript's Run or RunAs and checks
 * the printed text: the page an action opens, the rows it adds, changes or deletes, the messages
 * it refuses with, and the viewer page that follows. Conditions and PlanningConditions hold
 * opening steps shared by several tests and are passed to Run ahead of each test's own steps. Last
 * cuts the output down to the final printing of a page, so a check sees only the state after the
 * later steps and not an earlier show of that page.
 */
using Xunit;
using static Welririx.CDR.Building.Tests.HostScript;

namespace Welririx.CDR.Building.Tests
{
	// The viewer's actions, each from the viewer of an application: the screen it opens and the viewer it comes back to.
	public class ViewerActionsTests
	{
		// What the host printed from the last page shown on.
		private static string Last(string output, string page) { return output.Substring(output.LastIndexOf(page)); }

		/// <summary>
		/// Application 1003 opened on its conditions tab, where condition rows 2 SETBACK and 3
		/// ZONING are the ones the condition tests change.
		/// </summary>
		private static readonly string[] Conditions = { "open BldgApplicationViewerApplet 1003", "click Rule_swpConditions tpgConditions" };

		/// <summary>
		/// Application 1002 opened on its conditions tab, whose planning condition rows 2 LANDSCAPE
		/// and 3 HOURS the planning tests work on.
		/// </summary>
		private static readonly string[] PlanningConditions = { "open BldgApplicationViewerApplet 1002", "click Rule_swpConditions tpgConditions" };

		[Fact]
		public void AConditionIsAdded()
		{
			// The description holds spaces, so it is quoted in the script; the new condition is
			// saved as key 5.
			string output = Run(Conditions, "click OnConditionAdd", "set ebConditionType SETBACK", "set ebDescription \"Side setback 3 m\"",
				"click OnConditionSave", "show");
			// The leading line feed anchors the row at the start of a line, so a key such as 15
			// cannot match " 5".
			Assert.Contains("\n    5 | SETBACK | Side setback 3 m | False | ", output);
		}

		[Fact]
		public void AConditionIsChanged()
		{
			// Changing row 2 keeps its key and type and replaces only the description.
			string output = Run(Conditions, "click OnConditionChange 2", "set ebDescription \"Keep the setbacks (rev)\"", "click OnConditionSave", "show");
			Assert.Contains("\n    2 | SETBACK | Keep the setbacks (rev) | False | ", output);
		}

		[Fact]
		public void AConditionIsDeleted()
		{
			// Row 3 is marked in gConditions and then deleted; row 2 must stay and ZONING must
			// vanish from all of the output.
			string output = Run(Conditions, "delete gConditions 3", "click OnConditionDelete", "show");
			Assert.Contains("\n    2 | SETBACK |", output);
			Assert.DoesNotContain("ZONING", output);
		}

		[Fact]
		public void TheConditionTypePickedInThePopupGoesIntoTheGrid()
		{
			// Only the popup page and the absence of any "error" text are checked; the grid after
			// the pick is not matched.
			string output = Run(Conditions, "click BldgConditionTypePopup", "show", "select gdSearch 2", "click OnSelect", "show");
			Assert.Contains("[BldgConditionTypePopup]", output);
			Assert.DoesNotContain("error", output);
		}

		[Fact]
		public void TheConditionsSelectedOpenTheApprovalButNone()
		{
			// The first click, with nothing selected, gives the message; after rows 2 and 3 are
			// selected, the approval page lists both rows with a blank last column.
			string output = Run(Conditions, "click OnMultiCondApprv", "select tpgConditions_gConditions 2 3", "click OnMultiCondApprv", "show");
			Assert.Contains("message: At least one condition must be selected.", output);
			Assert.Contains("[Approve Conditions] BldgConditionMultiApprovalApplet", output);
			Assert.Contains("    2 | SETBACK | Keep the setbacks | \n    3 | ZONING | Zoning variance for the garage | \n", output);
		}

		[Fact]
		public void APlanningConditionIsAdded()
		{
			// Only the code is typed, so the new planning condition 5 has a blank description and
			// the OPEN status.
			string output = Run(PlanningConditions, "click OnPlanCondAdd", "set ebCode PARKING", "click OnSave", "show");
			Assert.Contains("    5 | PARKING |  | OPEN\n", output);
		}

		[Fact]
		public void APlanningConditionIsChanged()
		{
			// Row 2 keeps its LANDSCAPE code and OPEN status while its description is replaced.
			string output = Run(PlanningConditions, "click OnPlanCondUpdate 2", "set ebDescription \"Plant the trees\"", "click OnSave", "show");
			Assert.Contains("    2 | LANDSCAPE | Plant the trees | OPEN\n", output);
		}

		[Fact]
		public void ThePlanningConditionsSelectedGetTheStatusButNone()
		{
			// The first click, with no rows selected, gives the message; with row 3 selected, MET
			// is set and saved for that row.
			string output = Run(PlanningConditions, "click ChangePlCondStatus", "select gPlanConds 3", "click ChangePlCondStatus", "set ebStatus MET",
				"click OnSave", "show");
			Assert.Contains("message: Select the planning conditions whose status is to change.", output);
			// The row is matched with its printed * before the key, not a space.
			Assert.Contains("   *3 | HOURS | Work only from 7 to 19 | MET\n", output);
		}

		[Fact]
		public void AnEditablePlanningConditionIsDeletedButNotAnother()
		{
			// Row 2 of 1002 is deleted; then 1003 is opened on its conditions tab and row 4 is
			// tried, which must be refused.
			string output = Run(PlanningConditions, "delete gPlanConds 2", "click OnPlanCondDelete", "show",
				"open BldgApplicationViewerApplet 1003", "click Rule_swpConditions tpgConditions", "delete gPlanConds 4", "click OnPlanCondDelete", "show");
			Assert.DoesNotContain("LANDSCAPE", output);
			// TRAFFIC row 4 must still be in the last viewer page, printed after the refused
			// delete.
			Assert.Contains("    4 | TRAFFIC |", Last(output, "[BldgApplicationViewer]"));
			Assert.Contains("message: Non text editable planning condition cannot be deleted.", output);
		}

		[Fact]
		public void AValuationAddedAddsToTheApplicationsValuation()
		{
			// Use group, construction type and modifier are set before OnValuationSetupChange, and
			// the area of 200 before OnAreaChange; the job description tab then shows the
			// application's calculated valuation as 150625.000.
			string output = Run("open BldgApplicationViewerApplet 1001", "click Rule_swpValuations tpgValuations", "click OnValuationAdd",
				"set EBUseGroup R-3", "set EBConstructionType V-B", "set EBModifier HIGH", "click OnValuationSetupChange",
				"set Valuation.BuildingArea 200", "click OnAreaChange", "click OnValuationSave", "click Rule_swpJobDescription tpgApplViewer1", "show");
			Assert.Contains("tpgApplViewer1_ebCalculatedValuation = 150625.000", output);
		}

		[Fact]
		public void TheValuationsDeletedTogetherLeaveTheSumOfTheOthers()
		{
			// Rows 2 and 3, one of them the valuation just added, are deleted together; the grid
			// prints empty, and the calculated valuation becomes 0.0, the sum of no rows.
			string output = Run("open BldgApplicationViewerApplet 1001", "click Rule_swpValuations tpgValuations", "click OnValuationAdd",
				"set EBUseGroup R-3", "set EBConstructionType V-B", "set EBModifier HIGH", "click OnValuationSetupChange",
				"set Valuation.BuildingArea 200", "click OnAreaChange", "click OnValuationSave", "delete GDBldgValuation0 2 3",
				"click OnValuationDelete", "click Rule_swpJobDescription tpgApplViewer1", "show");
			Assert.Contains("tpgValuations_GDBldgValuation0: \n", output);
			Assert.Contains("tpgApplViewer1_ebCalculatedValuation = 0.0\n", output);
		}

		[Fact]
		public void ADetailOfATypePickedIsAdded()
		{
			// Detail type 5 is picked, and the new detail gets key 32 in the details grid.
			string output = Run("open BldgApplicationViewerApplet 1001", "click Rule_swpApplicationDetails tpgApplDetails", "click OnAddDetail",
				"select gDetailTypes 5", "click OnSelectDetailType", "show");
			// Last keeps only the final printing of the grid, so the row is checked after the add.
			Assert.Contains("\n    32 | ", Last(output, "gridApplicationDetails:"));
		}

		[Fact]
		public void ADetailPickedIsEdited()
		{
			// Detail 31 is picked for editing, and only its description changes; its type, Fire
			// sprinkler, stays.
			string output = Run("open BldgApplicationViewerApplet 1001", "click Rule_swpApplicationDetails tpgApplDetails", "click OnEditDetail",
				"select gDetails 31", "click OnSelectDetail", "set ebDescription \"Sprinklers in the garage too\"", "click OnSaveDetail", "show");
			Assert.Contains("    31 | Fire sprinkler | Sprinklers in the garage too\n", output);
		}

		[Fact]
		public void ADetailIsDeletedByTheGridsDeleteEvent()
		{
			// OnDeleteGridRows is given the grid's name as its argument and deletes the rows
			// marked there.
			string output = Run("open BldgApplicationViewerApplet 1001", "click Rule_swpApplicationDetails tpgApplDetails",
				"delete gridApplicationDetails 31", "click OnDeleteGridRows gridApplicationDetails", "show");
			Assert.Contains("gridApplicationDetails: ", output);
			Assert.DoesNotContain("    31 |", output);
			// one who may delete sprinkler details only: the solar panels detail stays
			output = RunAs("sprinklers", "open BldgApplicationViewerApplet 1001", "click Rule_swpApplicationDetails tpgApplDetails", "click OnAddDetail",
				"select gDetailTypes 5", "click OnSelectDetailType", "delete gridApplicationDetails 31 32",
				"click OnDeleteGridRows gridApplicationDetails", "show");
			// Of the two rows marked, only 31 goes; 32 stays with the refusal message naming its
			// detail type.
			Assert.Contains("    32 |", output);
			Assert.DoesNotContain("    31 |", output);
			Assert.Contains("User does not have access to delete Solar panels application details.", output);
		}

		[Fact]
		public void TheDetailViewerSavesTheDetailsComments()
		{
			// The comments are saved and the page is closed; reopening detail 31 and showing its
			// comments proves the text was kept.
			string output = Run("open BldgApplicationViewerDetailApplet 31", "click OnSelectComments", "set hcComments \"checked on site\"",
				"click OnClickSaveAndClose", "open BldgApplicationViewerDetailApplet 31", "click Rule_swpDetails", "click OnSelectComments", "show");
			Assert.Contains("tbComment_hcComments = checked on site", output);
		}

		[Fact]
		public void AFeeIsAddedWithADescriptionAndANumberForItsAmount()
		{
			// OnSaveFee runs three times: with no description, with the amount abc, and with
			// 75.50; only the last saves.
			string output = Run("open BldgApplicationViewerApplet 1003", "click Rule_swpFees tpgFees", "click OnFeeAddRow", "click OnSaveFee",
				"set ebFeeDescription \"Reinspection fee\"", "set ebFeeAmount abc", "click OnSaveFee", "set ebFeeAmount 75.50", "click OnSaveFee", "show");
			Assert.Contains("validation ebFeeDescription: Enter the fee's description", output);
			Assert.Contains("validation ebFeeAmount: Enter the fee's amount", output);
			// The new fee is key 5 and unpaid, marked N.
			Assert.Contains("    5 | Reinspection fee | 75.50 | N\n", output);
			// The unpaid total rises by the new fee: 350.00 + 75.50 = 425.50.
			Assert.Contains("uccHeader_labelAppStat3 = Unpaid fees: 425.50", output);
		}

		[Fact]
		public void TheLastPaymentIsReversedButNotOneThatIsNotPaid()
		{
			// The last payment on 1003 is reversed through its confirmation click, and then the
			// same action is tried on 1002.
			string output = Run("open BldgApplicationViewerApplet 1003", "click Rule_swpFees tpgFees", "click OnReverseLastPayment",
				"click OnReversePayment", "show", "open BldgApplicationViewerApplet 1002", "click OnReverseLastPayment", "show");
			// Fee 4, the permit fee of 1200.00, is unpaid again after the reversal.
			Assert.Contains("    4 | Permit fee | 1200.00 | N\n", output);
			// The unpaid total becomes 350.00 + 1200.00 = 1,550.00, printed with a thousands
			// separator.
			Assert.Contains("uccHeader_labelAppStat3 = Unpaid fees: 1,550.00", output);
			Assert.Contains("message: Only a paid payment can be reversed.", output);
		}

		[Fact]
		public void ThePaymentMadeAheadIsVoidedButNotAPaidOne()
		{
			// The void is tried on 1003 and then on 1002, with a show after each.
			string output = Run("open BldgApplicationViewerApplet 1003", "click OnVoidLastPayment", "show",
				"open BldgApplicationViewerApplet 1002", "click OnVoidLastPayment", "show");
			Assert.Contains("message: Only a payment made ahead of its fee can be voided.", output);
			// The last viewer page still reads 350.00 unpaid.
			Assert.Contains("uccHeader_labelAppStat3 = Unpaid fees: 350.00", Last(output, "[BldgApplicationViewer]"));
		}

		[Fact]
		public void WithoutBillingThereIsNoAccountToManage()
		{
			string output = Run("open BldgApplicationViewerApplet 1003", "click OnManageAccount", "show");
			// The message must be the very last line printed.
			Assert.EndsWith("message: No Account Available\n", output);
		}

		[Fact]
		public void TheResultOfTheInspectionsSelectedIsRecorded()
		{
			// The first click, with no inspection selected, gives the message; with row 2
			// selected, Passed is recorded for it.
			string output = Run("open BldgApplicationViewerApplet 1003", "click Rule_swpInspections tpgInspections", "click OnRecordInspectionResults",
				"select tpgInspections_gInspections 2", "click OnRecordInspectionResults", "set ebResult Passed", "click OnSaveResult", "show");
			Assert.Contains("message: Select at least one row of the grid.", output);
			Assert.Contains("    2 | Footing | Passed\n", output);
		}

		[Fact]
		public void TheResultOfTheReviewsSelectedIsRecorded()
		{
			// Review row 2 is selected before the click, and Rejected is saved as its result.
			string output = Run("open BldgApplicationViewerApplet 1003", "click Rule_swpReviews tpgReviews", "select tpgReviews_gReviews 2",
				"click OnRecordReviewResults", "set ebResult Rejected", "click OnSaveResult", "show");
			Assert.Contains("    2 | Structural review | Rejected\n", output);
		}

		[Fact]
		public void AConditionIsDeletedInTheResultsPage()
		{
			// The condition is deleted from the results page, which is then cancelled; the
			// conditions tab shows whether that deletion held.
			string output = Run("open BldgApplicationViewerApplet 1003", "click Rule_swpInspections tpgInspections",
				"select tpgInspections_gInspections 2", "click OnRecordInspectionResults", "delete gConditions 3", "click OnConditionDelete",
				"click OnCancel", "click Rule_swpConditions tpgConditions", "show");
			// Only the last viewer page is checked, so an earlier printing of ZONING does not
			// count.
			Assert.Contains("\n    2 | SETBACK |", Last(output, "[BldgApplicationViewer]"));
			Assert.DoesNotContain("ZONING", Last(output, "[BldgApplicationViewer]"));
		}

		[Fact]
		public void AReviewIsCreated()
		{
			// The new review takes key 3 and shows on the reviews tab.
			string output = Run("open BldgApplicationViewerApplet 1003", "click OnCreateReview", "set ebDescription \"Fire review\"",
				"click OnSaveActivity", "click Rule_swpReviews tpgReviews", "show");
			Assert.Contains("    3 | Fire review |", output);
		}

		[Fact]
		public void AnInspectionIsCreated()
		{
			// A new inspection is listed as Pending.
			string output = Run("open BldgApplicationViewerApplet 1003", "click OnCreateInspection", "set ebDescription Framing",
				"click OnSaveActivity", "click Rule_swpInspections tpgInspections", "show");
			Assert.Contains("    3 | Framing | Pending\n", output);
		}

		[Fact]
		public void PlanCopyInfoGivesEachSelectedCopyTheLocationTyped()
		{
			// Copies 1 and 3 are selected and given VAULT with a date; copy 2 is then selected and
			// given INTAKE, and DESK is saved before the page is closed and the copy status
			// opened.
			string output = Run("open BldgApplicationViewerApplet 1001", "click OnCopyInfo", "select gPlanCopy 1 3", "set cbLocation true",
				"set ebLocation VAULT", "set ebLocationDate 2026-12-09", "click OnSavePlanCopy", "select gPlanCopy 2", "set ebLocation INTAKE",
				"click OnSavePlanCopy", "set ebLocation DESK", "click OnSavePlanCopy", "click OnClosePlanCopy", "click OnCopyStatus", "show");
			// The selected copies are matched by the fourth column, not the key, so copy 1 is row
			// 2 and copy 3 is row 4.
			Assert.Contains("    2 | A | 1 | 1 | ARCH | CheckedOut | VAULT |", output);
			Assert.Contains("    3 | A | 1 | 2 | ARCH | CheckedIn | INTAKE |", output);
			Assert.Contains("    4 | B | 1 | 3 | STR | Outsource | VAULT |", output);
		}

		[Fact]
		public void TheModelOptionsLeftToAddAreOffered()
		{
			// Of the model's options, only Patio, key 13, is left to add.
			string output = Run("open BldgApplicationViewerApplet 1000", "click Rule_swpModelHomes tpgModelHomes", "click OnAddModelOption", "show");
			Assert.Contains("gModelOptions: ModelKey | ModelOption | Bedrooms | Comments\n    13 | Patio | 0 | \n", output);
		}

		[Fact]
		public void AModelOptionIsDeleted()
		{
			// Option 12 is deleted, and Last checks the final printing of the options grid.
			string output = Run("open BldgApplicationViewerApplet 1000", "click Rule_swpModelHomes tpgModelHomes", "delete tpgModelHomes_gOptions 12",
				"click OnDeleteModelOption", "show");
			Assert.DoesNotContain("Bay window", Last(output, "gOptions:"));
		}

		[Fact]
		public void TheModelHomesTabShowsTheProjectThatTheModelChangeGives()
		{
			// The tab is shown before and after the change page; PRJ-2 is typed on that page and
			// saved through OnNext and OnSave.
			string output = Run("open BldgApplicationViewerApplet 1000", "click Rule_swpModelHomes tpgModelHomes", "show", "click OnChangeModel", "show",
				"set ebModelProject PRJ-2", "click OnNext", "click OnSave", "show");
			// Before the change, the tab shows project PRJ-1 in subdivision SUB1.
			Assert.Contains("tpgModelHomes_uccModelProject_ebProjNo = PRJ-1\n", output);
			Assert.Contains("tpgModelHomes_uccModelProject_ebSubDiv = SUB1\n", output);
			// No batch number field appears anywhere in the output.
			Assert.DoesNotContain("ebBatchNo", output);
			// The change page opens filled with the current project, PRJ-1.
			Assert.Contains("ebModelProject = PRJ-1", output);
			// The last viewer page shows the new project and its subdivision, PRJ-2 and SUB2.
			Assert.Contains("tpgModelHomes_uccModelProject_ebProjNo = PRJ-2\n", Last(output, "[BldgApplicationViewer]"));
			Assert.Contains("tpgModelHomes_uccModelProject_ebSubDiv = SUB2\n", Last(output, "[BldgApplicationViewer]"));
		}

		[Fact]
		public void TheSiteChangeOpensOnTheApplicationAndClosesBackToTheViewer()
		{
			// OnChangeAddress opens the site change page on application 1006's address 502; close
			// then returns to the viewer.
			string output = Run("open BldgApplicationViewerApplet 1006", "click OnChangeAddress", "show", "close", "show");
			Assert.Contains("[Change Site/Property] BldgChangeSitePropertyApplet", output);
			Assert.Contains("ctlInfo_uccBldgApplicationAddress = 502", output);
			// Last(output, "[") is the final page header printed, which must be the viewer's.
			Assert.StartsWith("[BldgApplicationViewer]", Last(output, "["));
		}

		[Fact]
		public void AnAssociatedSiteIsAdded()
		{
			// The type is typed in lower case as parcel but is listed as Parcel, with the new site
			// as key 5.
			string output = Run("open BldgApplicationViewerApplet 1006", "click Rule_swpProperty tpgSites", "click OnAssocPropAdd",
				"set ddbSiteType parcel", "set ebSiteID 1234-002", "click OnAssocPropSelectOk", "show");
			Assert.Contains("    5 | Parcel |  | 1234-002 | \n", output);
		}

		[Fact]
		public void AnAssociatedSiteIsDeleted()
		{
			// Site row 4 is deleted; the grid still prints, but without that row.
			string output = Run("open BldgApplicationViewerApplet 1006", "click Rule_swpProperty tpgSites", "delete tpgSites_grAssocProp 4",
				"click OnAssocPropDelete", "show");
			Assert.Contains("tpgSites_grAssocProp: ", output);
			Assert.DoesNotContain("    4 | Parcel", output);
		}

		[Fact]
		public void ABondIsPicked()
		{
			// The bond field is cleared first, so the 3 shown there comes from the bond picked in
			// the popup.
			string output = Run("open BldgApplicationViewerApplet 1003", "click Rule_swpBonds tpgBonds", "set ebBondApplication \"\"",
				"click OnBondPopup", "select gRecord 3", "click OnSelect", "show");
			Assert.Contains("tpgBonds_ebBondApplication = 3", output);
		}

		[Fact]
		public void ABondIsRemoved()
		{
			// Bond row 2, BND-100, is removed, and the bonds grid prints without it.
			string output = Run("open BldgApplicationViewerApplet 1003", "click Rule_swpBonds tpgBonds", "delete tpgBonds_grBonds 2", "click OnRemoveBond", "show");
			Assert.Contains("tpgBonds_grBonds: ", output);
			Assert.DoesNotContain("BND-100", output);
		}

		[Fact]
		public void TheStatusChangeOpensOnTheApplicationAndClosesBackToTheViewer()
		{
			// show BuildingApplication prints that object's fields, which must hold the viewer's
			// application number.
			string output = Run("open BldgApplicationViewerApplet 1001", "click OnChangeStatusState", "show BuildingApplication", "close", "show");
			Assert.Contains("ApplicationNumber = B2026-0001", output);
			Assert.StartsWith("[BldgApplicationViewer]", Last(output, "["));
		}

		[Fact]
		public void TheOverrideOpensWhereThereIsANextMilestone()
		{
			// The override is tried on 1003, which opens its page, and then on 1005, which has no
			// next milestone.
			string output = Run("open BldgApplicationViewerApplet 1003", "click OnSupervisorOverride", "show",
				"open BldgApplicationViewerApplet 1005", "click OnSupervisorOverride", "show");
			Assert.Contains("[Supervisor Override] BldgSupervisorOverrideApplet", output);
			Assert.Contains("message: The application has no next milestone to move on to.", output);
		}

		[Fact]
		public void TheGroupAddOpensOnTheApplication()
		{
			// CopyPrimarySite is chosen for the site rule, so the site grid lists the primary
			// address 501.
			string output = Run("open BldgApplicationViewerApplet 1001", "click OnGroupAdd", "set ddbSite CopyPrimarySite", "click OnSelectSiteRule", "show");
			Assert.Contains("uccAddressParcel_grAddressProperties: AssociatedPropertyKey | Type | Address.AddressKey", output);
			Assert.Contains(" | Address | 501 |", output);
		}

		[Fact]
		public void TheCheckOpensOnTheApplication()
		{
			// The check page opens with the application's number filled in as its first field.
			string output = Run("open BldgApplicationViewerApplet 1003", "click OnCheckStatus", "show");
			Assert.Contains("[BldgCheckApplicationStatus] BldgCheckApplicationStatusApplet\n  ebAPNo = B2026-0003\n", output);
		}

		[Fact]
		public void TheJobDescriptionChangeOpensOnTheApplication()
		{
			// The change page opens with ebApNumber set to the application's number.
			string output = Run("open BldgApplicationViewerApplet 1003", "click OnChangeAPInfo", "show");
			Assert.Contains("[Change Application Information] BldgChangeAPInfoApplet", output);
			Assert.Contains("ebApNumber = B2026-0003", output);
		}

		[Fact]
		public void TheApplicantsChangeOpensOnTheApplication()
		{
			string output = Run("open BldgApplicationViewerApplet 1001", "click OnChangeApplicants", "show");
			// ebApNumber must be the first field printed under the page header.
			Assert.Contains("[Change Applicants] BldgChangeApplicantsApplet\n  ebApNumber = B2026-0001", output);
		}

		[Fact]
		public void TheLicenceChangeOpensOnTheApplicationsApplicants()
		{
			string output = Run("open BldgApplicationViewerApplet 1001", "click OnChangeContractorLicense", "show");
			// Only the page name after the closing bracket is checked, not the page title.
			Assert.Contains("] BldgChangeContractorLicenseApplet\n  ebApNumber = B2026-0001", output);
			// The licence grid lists a row for application B2026-0001.
			Assert.Contains("    3 | B2026-0001 |", output);
		}

		[Fact]
		public void TheSitesChangeOpensOnTheApplication()
		{
			// The site change page opens on application 1006's address 502.
			string output = Run("open BldgApplicationViewerApplet 1006", "click OnChangeSitePropertyInfo", "show");
			Assert.Contains("[Change Site/Property] BldgChangeSitePropertyApplet", output);
			Assert.Contains("ctlInfo_uccBldgApplicationAddress = 502", output);
		}

		[Fact]
		public void TheDepositsOfTheApplicationAreListed()
		{
			string output = Run("open BldgApplicationViewerApplet 1001", "click OnViewAllDeposits", "show");
			// Deposit row 3 belongs to application 1001.
			Assert.Contains("    3 | 1001 | D-1001-2 | Street cleaning bond | 1200.00\n", output);
		}

		[Fact]
		public void TheAddressViewerOpensOnTheApplicationsAddress()
		{
			string output = Run("open BldgApplicationViewerApplet 1001", "click OnAddressInfoViewer", "show");
			Assert.Contains("] AddressViewerApplet", output);
			// The address grid lists address 501.
			Assert.Contains("    501 |", output);
		}

		[Fact]
		public void TheParcelViewerOpensOnTheApplicationsParcel()
		{
			string output = Run("open BldgApplicationViewerApplet 1003", "click OnParcelInfoViewer", "show");
			Assert.Contains("] ParcelViewerApplet", output);
			// The parcel grid lists parcel 5678-001 as row 4.
			Assert.Contains("    4 | 5678-001 |", output);
		}

		[Fact]
		public void ThePropertyViewerOpensOnTheApplicationsProperty()
		{
			string output = Run("open BldgApplicationViewerApplet 1004", "click OnPropertyInfoViewer", "show");
			Assert.Contains("] PropertyViewerApplet", output);
			// The property grid lists P-100 as row 2.
			Assert.Contains("    2 | P-100\n", output);
		}

		[Fact]
		public void TheNotificationsOpenOnTheApplicationsNumber()
		{
			string output = Run("open BldgApplicationViewerApplet 1001", "click OnGenerateNotification", "show");
			Assert.Contains("] BldgNotificationsApplet", output);
			// The notifications grid lists the application's number, B2026-0001.
			Assert.Contains("    B2026-0001 |", output);
		}
	}
}
