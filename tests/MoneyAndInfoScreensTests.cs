/*
 * Tests the valuation screen, the transactions page, the outcome window, several read-only
 * information screens and the next-state task configuration. Most tests run one script as the
 * clerk. The visibility tests also run a second script as the intake user and compare which
 * application numbers each user sees. The valuation tests read the stored Valuation records
 * through Store.Records as well as the printed fields.
 */
using System.Linq;
using Welririx.Core.Business;
using Xunit;
using static Welririx.CDR.Building.Tests.HostScript;

namespace Welririx.CDR.Building.Tests
{
	public class MoneyAndInfoScreensTests
	{
		[Fact]
		public void AValuationIsCalculatedSavedAndAddedToTheApplication()
		{
			// The setup fields are set and their change handler runs before the area, so the
			// multiplier is known when the area handler computes. After the save, the
			// BuildingApplication record's Valuation is expected to carry the same 301250.0.
			string output = Run(
				"open BldgValuationApplet 1 1003 Add",
				"set EBUseGroup R-3",
				"set EBConstructionType V-B",
				"set EBModifier HIGH",
				"click OnValuationSetupChange",
				"set Valuation.BuildingArea 2000",
				"click OnAreaChange",
				"show",
				"click OnValuationSave",
				"open BldgChangeStatusStateApplet 1003",
				"show BuildingApplication");
			Assert.Contains("[Valuation] BldgValuationApplet", output);
			Assert.Contains("EBMultiplier = 120.5", output);
			Assert.Contains("EBCalculatedValuation = 301250.0", output);
			Assert.Contains("  Valuation = 301250.0", output);
			// Scans the stored Valuation records for one on application 1003 with the expected
			// calculated value, converting each field with Converter before comparing.
			Assert.Contains(Store.Records("Valuation").Values, v => Welririx.Core.Converter.CastToInt(v["BuildingApplication"]) == 1003 && Welririx.Core.Converter.CastToDecimal(v["CalculatedValuation"]) == 301250m);
		}

		[Fact]
		public void TheFormulaCountsTheAreaOnlyWhereTheSetupUsesSquareFootageAndASetupThatIsNotThereGivesNothing()
		{
			// Setup B, V-B, STD is expected to give multiplier 95000 with a calculated valuation
			// of 0 despite area 2000. Changing the modifier to XX finds no setup, and the
			// multiplier becomes 0.
			string output = Run(
				"open BldgValuationApplet 1 1003 Add",
				"set Valuation.BuildingArea 2000",
				"set EBUseGroup B",
				"set EBConstructionType V-B",
				"set EBModifier STD",
				"click OnValuationSetupChange",
				"show Valuation",
				"set EBModifier XX",
				"click OnValuationSetupChange",
				"show Valuation");
			// Everything before the last 'Valuation:' belongs to the first show, so each show is
			// checked apart from the other.
			string byUnit = output.Substring(0, output.LastIndexOf("Valuation:"));
			Assert.Contains("  Multiplier = 95000", byUnit);
			Assert.Contains("  CalculatedValuation = 0", byUnit);
			Assert.Contains("  Multiplier = 0", output.Substring(byUnit.Length));
		}

		[Fact]
		public void TheSetupPickedInItsPopupGivesTheValuationItsMultiplier()
		{
			// Filtering the setup popup by HIGH lists setup 3 and not setup 2. Selecting 3 sets
			// the valuation's setup key and its multiplier, 120.5.
			string output = Run("open BldgValuationApplet 1 1002 Add", "click OnValuationSetupPopup", "set ebModifier HIGH",
				"click PerformSearch", "show", "select gdSearch 3", "click OnSelect", "show Valuation");
			Assert.Contains("    3 | 2 | R-3 | 2 | V-B | 3 | HIGH |", output);
			Assert.DoesNotContain("    2 | 2 | R-3 |", output);
			Assert.Contains("ValuationSetup.ValuationSetupKey = 3", output);
			Assert.Contains("\n  Multiplier = 120.5", output.Replace("\r", ""));
		}

		[Fact]
		public void WithoutTheBillingLicenceTheTransactionsPageOpensEmpty()
		{
			// The fee transaction grid of 1003 is expected to be the last thing printed, with no
			// rows.
			string output = Run("open BuildingViewTransactionApplet 1003", "show");
			Assert.Contains("[Transactions] BuildingViewTransactionApplet", output);
			Assert.EndsWith("gFeeTransactions: " + System.Environment.NewLine, output);
		}

		[Fact]
		public void TheOutcomeWindowShowsItsMessagesAndOpensTheCheck()
		{
			// The open arguments include the begin message, the application number shown as the
			// zoom text and a viewer class with key 1003. Clicking OnCheckStatus then opens the
			// check screen, which shows milestone PLANREVIEW.
			string output = Run(
				"open BuildingApplicationStatusApplet true true 1003 \"Changed the sites of application #\" B2026-0003 \"\" Welririx.CDR.Building.BldgApplicationViewerApplet 1003",
				"show",
				"click OnCheckStatus",
				"show");
			Assert.Contains("tbBeginMsg = Changed the sites of application #", output);
			Assert.Contains("tbZoomMsg = B2026-0003", output);
			Assert.Contains("ebProcessState = PLANREVIEW", output);
			Assert.Contains("[BldgCheckApplicationStatus] BldgCheckApplicationStatusApplet", output);
		}

		[Fact]
		public void TheApplicationsAtAnAddressOrOfAContractorAreListedLessTheStatusesTheUserMayNotView()
		{
			string output = Run(
				"open BldgAPInfoExternalApplet",
				"click DMTabBldgAppAddr tpBldgApps 501",
				"show",
				"click DMTabBldgAppContractor tpBldgApps C123",
				"show",
				"click DMTabBldgAppContractor tpBldgApps",
				"show");
			// Splitting on the screen title gives one part per show: address 501's list,
			// contractor C123's list and the contractor tab with no code. RemoveEmptyEntries drops
			// the empty text before the first title.
			string[] shows = output.Split(new[] { "[BldgAPInfoExternal]" }, System.StringSplitOptions.RemoveEmptyEntries);
			Assert.Contains("B2026-0001", shows[0]);
			Assert.Contains("B2026-0002", shows[0]);
			Assert.Contains("B2026-0001", shows[1]);
			Assert.DoesNotContain("B2026-0002", shows[1]);
			Assert.DoesNotContain("B2026-", shows[2]);
			// The intake user sees 0002 at address 501 but not 0001, which the clerk does see, so
			// each list depends on the user.
			string intake = RunAs("intake", "open BldgAPInfoExternalApplet", "click DMTabBldgAppAddr tpBldgApps 501", "show");
			Assert.Contains("B2026-0002", intake);
			Assert.DoesNotContain("B2026-0001", intake);
		}

		[Fact]
		public void ThePermitBrowserShowsTheApplicationOfAKeyOrOfAnApplicantOrTheBlankPage()
		{
			// A key of 1003 and a key of 2 with row 0 each fill the application number. The
			// argument true gives the key-type message.
			string output = Run(
				"open BldgPermitBrowserInfoApplet 1003 row 1",
				"show",
				"open BldgPermitBrowserInfoApplet 2 row 0",
				"show",
				"open BldgPermitBrowserInfoApplet true row 1",
				"show");
			Assert.Contains("BldgPermitBrowserInfo_ebAPNo = B2026-0003", output);
			Assert.Contains("BldgPermitBrowserInfo_ebAPNo = B2026-0001", output);
			Assert.Contains("message: Check the key's type.", output);
			// For intake, application 1001 opens the blank no-access page, with none of the state
			// fields.
			string intake = RunAs("intake", "open BldgPermitBrowserInfoApplet 1001 row 1", "show");
			Assert.Contains("BldgPermitBrowserInfoBlank_labelNoAccess", intake);
			Assert.DoesNotContain("ebState", intake);
		}

		[Fact]
		public void TheChangeLogOfADetailIsListed()
		{
			// Detail 31 shows its description and lists its change log row.
			string output = Run(
				"open BldgApplicationDetailLogApplet 31",
				"show");
			Assert.Contains("ebDescription = Work type: new construction", output);
			Assert.Contains("2 | 31 | 2026-03-02 | clerk | Work type set to NEW", output);
		}

		[Fact]
		public void TheNextStateTaskKeepsAConfigurationWhoseTypeWorkTypeAndPriorityExist()
		{
			// A valid configuration is echoed as XML, including the record count of 50. Then the
			// type, the work type and the priority are each swapped in turn for one that does not
			// exist, with the previous field restored first, so each validation finds exactly one
			// error.
			string output = Run(
				"open ProcessNextStateControlApplet 1 tasks \"\"",
				"set ebApplType RESIDENTIAL",
				"set ebWorkType NEW",
				"set ebPriority HIGH",
				"set ebNumOfRec 50",
				"click OnValidate",
				"show",
				"set ebApplType NOPE",
				"click OnValidate",
				"set ebApplType RESIDENTIAL",
				"set ebWorkType DEMOLISH",
				"click OnValidate",
				"set ebWorkType NEW",
				"set ebPriority URGENT",
				"click OnValidate",
				"show");
			Assert.Contains("<ApplicationType>RESIDENTIAL</ApplicationType>", output);
			Assert.Contains("<nNumOfRecsToCommit>50</nNumOfRecsToCommit>", output);
			Assert.Contains("error: The application type does not exist.", output);
			Assert.Contains("error: The work type does not exist.", output);
			Assert.Contains("error: The priority does not exist.", output);
		}
	}
}
