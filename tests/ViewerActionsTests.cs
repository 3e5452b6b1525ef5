using Xunit;
using static Welririx.CDR.Building.Tests.HostScript;

namespace Welririx.CDR.Building.Tests
{
	public class ViewerActionsTests
	{
		// What the host printed from the last page shown on.
		private static string Last(string output, string page) { return output.Substring(output.LastIndexOf(page)); }

		[Fact]
		public void ConditionsAreAddedChangedAndDeleted()
		{
			string output = Run("open BldgApplicationViewerApplet 1003", "click Rule_swpConditions tpgConditions", "click OnConditionAdd",
				"set ebConditionType SETBACK", "set ebDescription \"Side setback 3 m\"", "click OnConditionSave", "click OnConditionChange 2",
				"set ebDescription \"Keep the setbacks (rev)\"", "click OnConditionSave", "delete gConditions 3", "click OnConditionDelete", "show");
			Assert.Contains("\n    2 | SETBACK | Keep the setbacks (rev) | False | ", output);
			Assert.Contains("\n    5 | SETBACK | Side setback 3 m | False | ", output);
			Assert.DoesNotContain("ZONING", output.Substring(output.LastIndexOf("[BldgApplicationViewer]")));
		}

		[Fact]
		public void TheConditionTypePickedInThePopupGoesIntoTheGrid()
		{
			string output = Run("open BldgApplicationViewerApplet 1003", "click Rule_swpConditions tpgConditions", "click BldgConditionTypePopup",
				"show", "select gdSearch 2", "click OnSelect", "show");
			Assert.Contains("[BldgConditionTypePopup]", output);
			Assert.DoesNotContain("error", output);
		}

		[Fact]
		public void SeveralConditionsAreApprovedButNotNone()
		{
			string output = Run("open BldgApplicationViewerApplet 1003", "click Rule_swpConditions tpgConditions", "click OnMultiCondApprv",
				"select tpgConditions_gConditions 2 3", "click OnMultiCondApprv", "set ebApproval APPR", "click OnConditionSave",
				"set ebUserName boss", "set ebPassword pw", "click OnConditionSuperSave", "show");
			Assert.Contains("message: At least one condition must be selected.", output);
			Assert.Contains("   *2 | SETBACK | Keep the setbacks | True | APPR | ", output);
			Assert.Contains("   *3 | ZONING | Zoning variance for the garage | True | APPR | ", output);
		}

		[Fact]
		public void PlanningConditionsAreAddedChangedGivenAStatusAndDeletedWhileEditable()
		{
			string output = Run("open BldgApplicationViewerApplet 1002", "click Rule_swpConditions tpgConditions", "click OnPlanCondAdd",
				"click OnSave", "set ebCode PARKING", "click OnSave", "click OnPlanCondUpdate 2", "set ebDescription \"Plant the trees\"", "click OnSave",
				"select gPlanConds 3", "click ChangePlCondStatus", "set ebStatus MET", "click OnSave",
				"delete gPlanConds 3", "click OnPlanCondDelete", "delete gPlanConds 5", "click OnPlanCondDelete", "show");
			Assert.Contains("validation ebCode: Enter the condition's code", output);
			Assert.Contains("gPlanConds: PlanningConditionKey | Code | Description | Status.Code\n    2 | LANDSCAPE | Plant the trees | OPEN\n   *3 | HOURS | Work only from 7 to 19 | MET\n", output);
			Assert.DoesNotContain("PARKING", Last(output, "[BldgApplicationViewer]"));
			Assert.Contains("message: Non text editable planning condition cannot be deleted.", output);
		}

		[Fact]
		public void TheValuationIsTheSumOfTheValuations()
		{
			string output = Run("open BldgApplicationViewerApplet 1001", "click Rule_swpValuations tpgValuations", "click OnValuationAdd",
				"set EBUseGroup R-3", "set EBConstructionType V-B", "set EBModifier HIGH", "click OnValuationSetupChange",
				"set Valuation.BuildingArea 200", "click OnAreaChange", "click OnValuationSave", "click Rule_swpJobDescription tpgApplViewer1", "show",
				"click Rule_swpValuations tpgValuations", "delete GDBldgValuation0 2", "click OnValuationDelete", "show");
			Assert.Contains("tpgApplViewer1_ebCalculatedValuation = 150625.000", output);
			Assert.Contains("tpgApplViewer1_ebCalculatedValuation = 30125.000", Last(output, "[BldgApplicationViewer]"));
		}

		[Fact]
		public void ApplicationDetailsAreAddedEditedViewedAndDeleted()
		{
			string output = Run("open BldgApplicationViewerApplet 1001", "click Rule_swpApplicationDetails tpgApplDetails", "click OnAddDetail",
				"select gDetailTypes 5", "click OnSelectDetailType", "click OnEditDetail", "select gDetails 31", "click OnSelectDetail",
				"set ebDescription \"Sprinklers in the garage too\"", "click OnSaveDetail", "delete gridApplicationDetails 32",
				"click OnDeleteGridRows gridApplicationDetails", "show", "open BldgApplicationViewerDetailApplet 31", "click OnSelectComments",
				"set hcComments \"checked on site\"", "click OnClickSaveAndClose", "open BldgApplicationViewerDetailApplet 31", "click Rule_swpDetails",
				"click OnSelectComments", "show");
			Assert.Contains("gridApplicationDetails: ApplicationDetailKey | ApplicationDetailType.Description | Description\n    31 | Fire sprinkler | Sprinklers in the garage too\n", output);
			Assert.DoesNotContain("    32 |", output.Substring(output.LastIndexOf("gridApplicationDetails:")));
			Assert.Contains("tbComment_hcComments = checked on site", output);
		}

		[Fact]
		public void AFeeIsAddedAndTheLastPaymentReversedOrVoided()
		{
			string output = Run("open BldgApplicationViewerApplet 1003", "click Rule_swpFees tpgFees", "click OnFeeAddRow", "click OnSaveFee",
				"set ebFeeDescription \"Reinspection fee\"", "set ebFeeAmount abc", "click OnSaveFee", "set ebFeeAmount 75.50", "click OnSaveFee", "click OnVoidLastPayment",
				"click OnReverseLastPayment", "click OnReversePayment", "show", "open BldgApplicationViewerApplet 1002",
				"click OnReverseLastPayment", "click OnVoidLastPayment", "click OnManageAccount", "show");
			Assert.Contains("validation ebFeeDescription: Enter the fee's description", output);
			Assert.Contains("validation ebFeeAmount: Enter the fee's amount", output);
			Assert.Contains("message: Only a payment made ahead of its fee can be voided.", output);
			Assert.Contains("uccHeader_labelAppStat3 = Unpaid fees: 1,625.50", output);
			Assert.Contains("    5 | Reinspection fee | 75.50 | N\n", output);
			Assert.Contains("message: Only a paid payment can be reversed.", output);
			Assert.Contains("uccHeader_labelAppStat3 = Unpaid fees: 350.00", Last(output, "[BldgApplicationViewer]"));
			Assert.EndsWith("message: No Account Available\n", output);
		}

		[Fact]
		public void InspectionResultsAreRecordedWithTheConditionsAndReviewsCreated()
		{
			string output = Run("open BldgApplicationViewerApplet 1003", "click Rule_swpInspections tpgInspections", "click OnRecordInspectionResults",
				"select tpgInspections_gInspections 2", "click OnRecordInspectionResults", "delete gConditions 3", "click OnConditionDelete",
				"set ebResult Passed", "click OnSaveResult", "click OnCreateReview", "set ebDescription \"Fire review\"", "click OnSaveActivity",
				"click Rule_swpReviews tpgReviews", "select tpgReviews_gReviews 2 3", "click OnRecordReviewResults", "set ebResult Approved",
				"click OnSaveResult", "click Rule_swpConditions tpgConditions", "show");
			Assert.Contains("message: Select at least one row of the grid.", output);
			Assert.Contains("    2 | Footing | Passed\n", output);
			Assert.Contains("    3 | Fire review | Approved\n", output);
			Assert.DoesNotContain("ZONING", Last(output, "[BldgApplicationViewer]"));
		}

		[Fact]
		public void PlanCopiesAreMovedFromTheViewer()
		{
			string output = Run("open BldgApplicationViewerApplet 1001", "click OnCopyInfo", "select gPlanCopy 1 3", "set cbLocation true",
				"set ebLocation VAULT", "set ebLocationDate 2026-12-09", "click OnSavePlanCopy", "select gPlanCopy 2", "set ebLocation INTAKE",
				"click OnSavePlanCopy", "set ebLocation DESK", "click OnSavePlanCopy", "click OnClosePlanCopy", "click OnCopyStatus", "show");
			Assert.Contains("    2 | A | 1 | 1 | ARCH | CheckedOut | VAULT |", output);
			Assert.Contains("    3 | A | 1 | 2 | ARCH | CheckedIn | INTAKE |", output);
			Assert.Contains("    4 | B | 1 | 3 | STR | Outsource | VAULT |", output);
		}

		[Fact]
		public void ModelOptionsAreAddedAndDeleted()
		{
			string output = Run("open BldgApplicationViewerApplet 1000", "click Rule_swpModelHomes tpgModelHomes", "click OnAddModelOption",
				"select gModelOptions 13", "click OnSave", "show", "delete tpgModelHomes_gOptions 12", "click OnDeleteModelOption", "show");
			Assert.Contains("gOptions: ModelKey | ModelOption | Bedrooms | Comments\n    12 | Bay window | 0 | \n    13 | Patio | 0 | \n", output);
			Assert.Contains("gOptions: ModelKey | ModelOption | Bedrooms | Comments\n    13 | Patio | 0 | \n", Last(output, "[BldgApplicationViewer]"));
		}

		[Fact]
		public void SitesAreChangedAndAssociatedSitesAddedAndDeleted()
		{
			string output = Run("open BldgApplicationViewerApplet 1006", "click Rule_swpProperty tpgSites", "click OnAssocPropAdd",
				"set ddbSiteType parcel", "set ebSiteID 1234-002", "click OnAssocPropSelectOk", "delete tpgSites_grAssocProp 4",
				"click OnAssocPropDelete", "click OnChangeAddress", "set ddbSiteType parcel", "click OnSelectSiteRule", "set ebParcelID 2200-010",
				"click OnParcelIDChanged", "click OnBldgChangeSitePropertySave", "show");
			Assert.Contains("grAssocProp: AssociatedPropertyKey | Type | Address.FullAddress | Parcel.ParcelID | Property.PropertyID\n    5 | Parcel |  | 1234-002 | \n", output);
			Assert.Contains("    8 | Property |  |  | P-200\n", output);
		}

		[Fact]
		public void ABondIsPickedAndOneRemoved()
		{
			string output = Run("open BldgApplicationViewerApplet 1003", "click Rule_swpBonds tpgBonds", "set ebBondApplication \"\"",
				"click OnBondPopup", "select gRecord 3", "click OnSelect", "delete tpgBonds_grBonds 2", "click OnRemoveBond", "show");
			Assert.Contains("tpgBonds_ebBondApplication = 3", output);
			Assert.DoesNotContain("BND-100", output.Substring(output.IndexOf("[BldgApplicationViewer]")));
		}

		[Fact]
		public void TheActionMenuScreensReloadTheViewer()
		{
			string output = Run("open BldgApplicationViewerApplet 1001", "click OnChangeStatusState", "set BuildingApplication.ProcessState.Code PERMIT",
				"set BuildingApplication.BuildingApplicationStatus.Code ISSUED", "click OnChangeStateStatusSave", "show",
				"open BldgApplicationViewerApplet 1005", "click OnSupervisorOverride", "click OnSupervisorOverrideSave", "click OnGroupAdd",
				"set ddbSite CopyPrimarySite", "click OnSelectSiteRule", "set ebNumberToCreate 2", "set APTypeEditBox RESIDENTIAL",
				"click OnCreateApplicationGroup", "click OnCheckStatus", "show");
			Assert.Contains("uccHeader_labelAppStat2 = Milestone: FINALINSP", output);
			Assert.Contains("message: Successfully created 2 RESIDENTIAL application(s).", output);
			Assert.Contains("[BldgCheckApplicationStatus] BldgCheckApplicationStatusApplet\n  ebAPNo = B2026-0004\n", output);
		}

		[Fact]
		public void TheRecordViewersOpenOnTheRecord()
		{
			string output = Run("open BldgApplicationViewerApplet 1003", "click OnParcelInfoViewer", "show", "open BldgApplicationViewerApplet 1004",
				"click OnPropertyInfoViewer", "show", "open BldgApplicationViewerApplet 1001", "click OnGenerateNotification", "show");
			Assert.Contains("[RecordViewer] ParcelViewerApplet\n  gRecord: ParcelKey | ParcelID", output);
			Assert.Contains("    4 | 5678-001 |", output);
			Assert.Contains("    2 | P-100\n", output);
			Assert.Contains("[RecordViewer] BldgNotificationsApplet\n  gRecord: ApplicationNumber", output);
		}
	}
}
