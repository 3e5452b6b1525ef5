/*
 * Tests the model-home screens: generating a batch of applications from a subdivision's model
 * project, and changing or adding the base model and options of an existing application.
 * NewBatchRow holds the lines that open the batch screen with subdivision SUB1 and type MODELHOME
 * and start a new row. Tests pass it as the first part of HostScript.Run, followed by their own
 * lines. Grid rows are matched as exact printed text, where a leading * marks the model currently
 * on the application.
 */
using Xunit;
using static Welririx.CDR.Building.Tests.HostScript;

namespace Welririx.CDR.Building.Tests
{
	public class ModelHomesTests
	{
		/// <summary>
		/// Both required boxes are filled before their change handler runs, and only then is a new
		/// batch row started.
		/// </summary>
		private static readonly string[] NewBatchRow =
		{
			"open BldgGenerateModelHomeBatchApplet", "set SubdivisionEditBox SUB1", "set BuildingApplicationTypeEditBox MODELHOME",
			"click OnRequiredEditBoxTextChanged", "click OnNewBatchApplication"
		};

		[Fact]
		public void GenerateSavesAnApplicationForTheRowWithItsModelsProjectSiteAndTheProjectsApplicants()
		{
			// The row gets project PRJ-1, option 12 and two sites: address 505, and parcel 8 found
			// by its ID. Generating makes one application per site, 1007 and 1008, numbered
			// NewNumber(1) and NewNumber(2).
			string output = Run(NewBatchRow, "set ModelProjectApplicationEditBox PRJ-1", "click OnModelProjectTextChanged",
				"select ModelOptionsGrid 12", "click OnNewLocation", "set ucAddress 505", "click OnBatchAddressSave",
				"click OnNewLocation", "set ddbSiteType parcel", "click OnSelectSiteRule", "set ebParcelID 4400-001", "click OnSearchLotBlock",
				"select gParcelList 8", "click OnBatchAddressSave", "click OnBatchApplicationSave", "click GenerateApplications", "show",
				"open AddModelOptionsApplet BuildingApplication:1007", "show",
				"open BldgChangeApplicantsApplet 1007 SEARCHBLDGAPPLICATIONS", "show");
			Assert.Contains("GeneratedLabel = 2 model home application(s) generated in batch 2.", output);
			Assert.Contains("    1007 | " + NewNumber(1) + " | PRJ-1 | 2 Maple Ct | \n    1008 | " + NewNumber(2) + " | PRJ-1 |  | 4400-001\n  Gen", output);
			// base model 11 and option 12 are on it: of 11's options only 13 is left to add
			Assert.Contains("gModelOptions: ModelKey | ModelOption | Bedrooms | Comments\n    13 | Patio | 0 | \n", output);
			// The project's developer applicant is expected on the new application as primary
			// owner.
			Assert.Contains(" | Developer | True | OWNER | 3 | ", output);
		}

		[Fact]
		public void NothingIsGeneratedWithoutRowsNorFromAProjectOfAnotherSubdivision()
		{
			// PRJ-2 belongs to another subdivision, so it is refused and the base model grid stays
			// empty. After the row page is closed, generating with no rows gives a validation
			// error and no summary page.
			string output = Run(NewBatchRow, "set ModelProjectApplicationEditBox PRJ-2", "click OnModelProjectTextChanged",
				"click OnBatchApplicationSave", "show", "close", "click GenerateApplications", "show");
			Assert.Contains("validation ModelProjectApplicationEditBox: The model project is not in subdivision SUB1.", output);
			Assert.Contains("  BaseModelsGrid: \n", output);
			Assert.Contains("[BldgBatchApplicationPage]", output);
			Assert.Contains("validation ApplicationsGrid: No applications generated - no Model Building Application criteria present", output);
			Assert.DoesNotContain("[BldgGenerateModelHomeBatchSummaryPage]", output);
		}

		[Fact]
		public void ABatchRowsSitesComeFromTheSubdivisionsLotsOrAParcelSearchAndOneCanBeDeleted()
		{
			// One site comes from the lot/block search on lot 2 and one from a parcel search. Grid
			// row 1 is then deleted, leaving only the parcel row, which keeps its key 2.
			string output = Run(NewBatchRow, "click OnNewLocation", "set ddbSiteType lotblock", "click OnSelectSiteRule",
				"set ebLot 2", "click OnSearchLotBlock", "show", "select gLotBlock 1", "click OnBatchAddressSave",
				"click OnNewLocation", "set ddbSiteType parcel", "click OnSelectSiteRule", "set ebParcelID 4400-001",
				"click OnSearchLotBlock", "select gParcelList 8", "click OnBatchAddressSave", "show",
				"delete LocationsGrid 1", "click OnDeleteLocation", "show");
			// lot 2 of SUB1 is parcel 9, which has an address: the address is the site
			Assert.Contains("gLotBlock: GridKey | Type | Description\n    1 | Address | 2 Maple Ct\n", output);
			Assert.Contains("LocationsGrid: GridKey | Key | Description\n    1 | 505 | 2 Maple Ct\n    2 | 8 | 4400-001 - Maple Court 1\n", output);
			Assert.EndsWith("LocationsGrid: GridKey | Key | Description\n    2 | 8 | 4400-001 - Maple Court 1\n  ProjectApplicationEditBox = \n  BaseModelsGrid: \n", output);
		}

		[Fact]
		public void ChangeModelReplacesTheBaseModelAndOptions()
		{
			// Before the change, the application has base model 11 and option 12. Picking base 21
			// and option 22 and saving replaces both, as the * marks show after reopening.
			string output = Run("open ChangeModelHomeApplet BuildingApplication:1000", "click OnNext", "show",
				"select gModelHomeBase 21", "click OnSelectBaseModel", "select gModelHomeOptions 22", "click OnSave",
				"open ChangeModelHomeApplet BuildingApplication:1000", "click OnNext", "show");
			Assert.Contains("   *11 | Aspen | 3 | Two storey\n    21 | Birch | 2 | Single storey\n  gModelHomeOptions: ProjectModelKey | Option | Bedrooms | Comments\n   *12 | Bay window", output);
			Assert.EndsWith("    11 | Aspen | 3 | Two storey\n   *21 | Birch | 2 | Single storey\n  gModelHomeOptions: ProjectModelKey | Option | Bedrooms | Comments\n   *22 | Loft | 1 | \n", output);
		}

		[Fact]
		public void ClearingTheProjectRemovesTheModelsAndTheProject()
		{
			// Emptying the project and saving removes the models, so the options screen lists none
			// and the change screen shows an empty project.
			string output = Run("open ChangeModelHomeApplet BuildingApplication:1000", "set ebModelProject \"\"",
				"click OnNext", "click OnSave", "open AddModelOptionsApplet BuildingApplication:1000", "show",
				"open ChangeModelHomeApplet BuildingApplication:1000", "show");
			Assert.Contains("[Add Model Options] AddModelOptionsApplet\n  gModelOptions: \n", output);
			Assert.EndsWith("[Change Model] ChangeModelHomeApplet\n  ebModelProject = \n", output);
		}

		[Fact]
		public void AddModelOptionsOffersTheBaseModelsOtherOptionsAndAddsTheSelected()
		{
			// Only option 13 is offered at first; once it is added, the grid prints its header
			// with no rows.
			string output = Run("open AddModelOptionsApplet BuildingApplication:1000", "show", "select gModelOptions 13",
				"click OnSave", "open AddModelOptionsApplet BuildingApplication:1000", "show");
			Assert.Contains("gModelOptions: ModelKey | ModelOption | Bedrooms | Comments\n    13 | Patio | 0 | \n", output);
			Assert.EndsWith("gModelOptions: ModelKey | ModelOption | Bedrooms | Comments\n", output);
		}
	}
}
