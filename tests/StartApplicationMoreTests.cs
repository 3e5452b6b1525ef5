/*
 * Drives the start-application screen through scripted host commands and checks the printed
 * output. The tests cover associated sites, project and planning number checks, the work type,
 * occupancy, estimate and project popups, plan copies, model homes, detail rows, group add,
 * starting again with the same information, fee payment, start parameters, the start tab from
 * template setup, and the operating procedure text. Most tests put the shared Started script
 * first, which leaves an unsaved application ready to save, and then assert on substrings of the
 * one string Run returns. One test builds its own CommandHost instead, so it can change a
 * TemplateSetup record in Store before opening the screen.
 */
using System.IO;
using Welririx.Core.Business;
using Welririx.Host;
using Xunit;
using static Welririx.CDR.Building.Tests.HostScript;

namespace Welririx.CDR.Building.Tests
{
	public class StartApplicationMoreTests
	{
		// A RESIDENTIAL application on parcel 2200-010 for contact 3, not saved yet.
		private static readonly string[] Started =
		{
			"open BuildingApplet", "click Rule_swpSites tpgApplSites", "set APTypeEditBox RESIDENTIAL", "click OnApplicationTypeChange",
			"click OnSelectSitesTab", "set ebParcelID 2200-010", "click OnParcelIDChanged", "set PrimaryApplicant.Contact.ContactKey 3"
		};

		[Fact]
		public void AnAssociatedSiteIsAddedAndSavedButNotThePrimarySite()
		{
			// The first associated parcel is accepted. The second reuses the primary parcel and is
			// refused. After saving, the application is reopened as 1007 on the site change
			// screen, which lists only the one accepted parcel.
			string output = Run(Started, "click OnAssocPropAdd", "set ddbSiteType parcel", "set ebSiteID 1234-002", "click OnAssocPropSelectOk",
				"click OnAssocPropAdd", "set ddbSiteType parcel", "set ebSiteID 2200-010", "click OnAssocPropSelectOk", "show",
				"click OnSaveClick", "open BldgChangeSitePropertyApplet 1007", "show");
			Assert.Contains("message: The primary site cannot also be an associated site.", output);
			// Address and property keys print 0 because this associated site is a parcel.
			Assert.Contains("grAssocProp: AssociatedPropertyKey | Type | Address.AddressKey | Parcel.ParcelKey | Property.PropertyKey\n    5 | Parcel | 0 | 3 | 0\n", output);
		}

		[Fact]
		public void AProjectGivesItsSiteWhereNoneIsEnteredAndAPlanningNumberMustBeKnownAndCurrent()
		{
			// PRJ-9 is refused and PRJ-1 accepted. PL-0000 is unknown and PL-2025-9 is known but
			// expired, which gives the two planning messages. With no site entered, the accepted
			// project supplies address key 502 to the application.
			string output = Run("open BuildingApplet", "click Rule_swpSites tpgApplSites", "set APTypeEditBox RESIDENTIAL",
				"click OnApplicationTypeChange", "set ebProjNumber PRJ-9", "click OnProjectNumberValidate",
				"set ebProjNumber PRJ-1", "click OnProjectNumberValidate", "set ebPlanNumber PL-0000", "click OnPlanningNumberValidate",
				"set ebPlanNumber PL-2025-9", "click OnPlanningNumberValidate", "show", "show BuildingApplication");
			Assert.Contains("validation ebProjNumber: Invalid Project Number", output);
			Assert.Contains("validation ebPlanNumber: Invalid Planning Number", output);
			Assert.Contains("validation ebPlanNumber: Expired Planning Application", output);
			Assert.Contains("Address.AddressKey = 502", output);
		}

		[Fact]
		public void TheWorkTypeAndOccupancyPopupsFillTheirFields()
		{
			// Each popup is opened on an emptied field, and the grid row picked with select is
			// copied into that field on OnSelect. Fields on tab pages print with the tab name as a
			// prefix.
			string output = Run("open BuildingApplet", "set APTypeEditBox RESIDENTIAL", "click OnApplicationTypeChange",
				"set WorkTypeEditBox \"\"", "click OnWorkTypePopup", "select gdSearch ADDITION", "click OnSelect",
				"set OccupancyTypeEditBox \"\"", "click OnOccupancyTypePopup", "select gdSearch U", "click OnSelect", "show");
			Assert.Contains("tpgApplJobDescription_WorkTypeEditBox = ADDITION", output);
			Assert.Contains("tpgApplJobDescription_OccupancyTypeEditBox = U", output);
		}

		[Fact]
		public void AnEstimateOfTheTypeFillsTheJobDescriptionAndAnUnknownOneIsNamed()
		{
			// NOPE fails validation. The popup search on an empty name then lists estimates
			// without OFFICE-2000 anywhere in the output, and picking row 2 fills square feet,
			// calculated value and name.
			string output = Run("open BuildingApplet", "set APTypeEditBox RESIDENTIAL", "click OnApplicationTypeChange",
				"set ebEstimateName NOPE", "click OnEstimationChange", "set ebEstimateName \"\"", "click OnEstimationPopup",
				"click PerformSearch", "show", "select gdSearch 2", "click OnSelect", "show");
			Assert.Contains("validation tpgApplJobDescription_ebEstimateName: Invalid Job Estimation Name", output);
			Assert.DoesNotContain("OFFICE-2000", output);
			Assert.Contains("tpgApplJobDescription_SquareFtEditBox = 400", output);
			Assert.Contains("tpgApplJobDescription_ebCalculatedVal = 48200", output);
			Assert.Contains("tpgApplJobDescription_ebEstimateName = GARAGE-400", output);
		}

		[Fact]
		public void PlanCopiesAreSizedEditedAtAFreeLocationAndSavedWithTheApplication()
		{
			// Two plan copies are created and both rows are edited together, with each cb check
			// box set beside its value. VAULT is refused as in use and INTAKE is accepted, then
			// the application is saved and its plan copy status read back under key 1007.
			string output = Run(Started, "set NoOfPlanEditBox 2", "click OnChangeNumberOfPlanCopies", "click OnCopyInfo",
				"select gPlanCopy 1 2", "set ebCopyId A", "set cbCopyId true", "set ebType ARCH", "set cbType true",
				"set ebLocation VAULT", "set ebLocationDate 2026-12-01", "set cbLocation true", "click OnSavePlanCopy",
				"set ebLocation INTAKE", "click OnSavePlanCopy", "click OnClosePlanCopy", "click OnSaveClick",
				"open BldgPlanCopyStatusApplet BuildingApplication:1007", "show");
			Assert.Contains("validation ebLocation: Location is in use", output);
			// The match stops after the location column, so the date printed after it is not
			// checked.
			Assert.Contains("    5 | A |  | 1 | ARCH | InReview | INTAKE |", output);
			Assert.Contains("    6 | A |  | 2 | ARCH | InReview | INTAKE |", output);
		}

		[Fact]
		public void AModelHomeApplicationIsSavedWithTheBaseModelAndOptionChosen()
		{
			// A model home application picks base model 21 and option 22, is saved, and is
			// reopened on the change model home screen.
			string output = Run("open BuildingApplet", "click Rule_swpSites tpgApplSites", "set APTypeEditBox MODELHOME",
				"click OnApplicationTypeChange", "click OnSelectSitesTab", "set ebParcelID 4400-001", "click OnParcelIDChanged",
				"set PrimaryApplicant.Contact.ContactKey 3", "click Rule_swpModels tpgApplModels", "click OnSelectModelsTab",
				"set ebModelProject PRJ-1", "click OnModelProjectChange", "select gModelHomeBase 21", "click OnSelectBaseModel",
				"select gModelHomeOptions 22", "click OnSaveClick", "open ChangeModelHomeApplet BuildingApplication:1007", "click OnNext", "show");
			// The asterisk before a key marks the selected row in each grid.
			Assert.EndsWith("   *21 | Birch | 2 | Single storey\n  gModelHomeOptions: ProjectModelKey | Option | Bedrooms | Comments\n   *22 | Loft | 1 | \n", output);
		}

		[Fact]
		public void TheDetailsTabHasADetailOfEachKindTheTypeAsksForAtStart()
		{
			string output = Run("open BuildingApplet", "set APTypeEditBox COMMERCIAL", "click OnApplicationTypeChange",
				"click Rule_swpDetails tpgApplDetails", "click OnSelectWorkbenchTab", "show");
			// The commercial type starts the details grid with one row of detail type 2 and an
			// empty description.
			Assert.Contains("tpgApplDetails_gDetails: ApplicationDetailKey | ApplicationDetailType.ApplicationDetailTypeKey | Description\n    2 | 2 | \n", output);
		}

		[Fact]
		public void AGroupAddFromTheSavedApplicationListsTheApplicationsItCreated()
		{
			// After saving, group add copies the primary site and creates two RESIDENTIAL
			// applications, 1008 and 1009. The zoom then opens 1009, whose information line names
			// it. NewNumber from HostScript gives the expected application numbers, so they are
			// not written out in full here.
			string output = Run(Started, "click OnSaveClick", "click OnGroupAdd", "set ddbSite CopyPrimarySite", "click OnSelectSiteRule",
				"set ebNumberToCreate 2", "set APTypeEditBox RESIDENTIAL", "click OnCreateApplicationGroup", "show",
				"select uccBulkAddApplications_gdApplication 1009", "click OnZoomLinkedApp 0", "show");
			Assert.Contains("    1008 | " + NewNumber(2) + " | Building\n    1009 | " + NewNumber(3) + " | Building\n", output);
			Assert.Contains("GBInformation = Application " + NewNumber(3), output);
		}

		[Fact]
		public void AfterSavingANewApplicationCanStartWithTheSameInformationAndFeesArePaid()
		{
			// NewAppSameInfo keeps the parcel but leaves the application number empty. Paying fees
			// on 1003 leaves its fee grid empty when the screen is reopened.
			string output = Run(Started, "click OnSaveClick", "click NewAppSameInfo", "show BuildingApplication",
				"open BldgFeePayApplet 1003", "show", "click OnPayFees", "open BldgFeePayApplet 1003", "show");
			Assert.Contains("Parcel.ParcelID = 2200-010", output);
			Assert.Contains("ApplicationNumber = \n", output);
			Assert.Contains("gFees: FeeKey | Description | Paid\n    3 | Plan check fee | N\n", output);
			Assert.EndsWith("gFees: \n", output);
		}

		[Fact]
		public void TheStartScreenOpensOnSitesOrKeysGivenElsewhere()
		{
			// The first open passes a bracketed list of typed keys plus two flags, giving one
			// parcel site and one address site. The second passes positional values, and 501 ends
			// up as the application's address key.
			string output = Run("open BuildingApplet [Welririx.Property.Parcel:4,Welririx.Property.Address:501] false false",
				"click Rule_swpSites tpgApplSites", "show", "open BuildingApplet 501 0 0 3 2", "show BuildingApplication");
			Assert.Contains("    1 | Parcel | 0 |  | \n    2 | Address | 501 |  | \n", output);
			Assert.Contains("Address.AddressKey = 501", output);
		}

		[Fact]
		public void TheStartScreenOpensOnTheTabTheTemplateSetupNames()
		{
			// Each pass writes StartTab into TemplateSetup record 2 in Store before the screen
			// opens, so this test drives its own CommandHost. The asterisk in the printed tab list
			// marks the tab that opened.
			foreach (string tab in new[] { "JobDescription", "Applicant" })
			{
				StringWriter output = new StringWriter();
				CommandHost host = new CommandHost(output);
				Store.Records("TemplateSetup")[2]["StartTab"] = tab;
				host.Run(new StringReader("open BuildingApplet\nshow"));
				Assert.Contains(tab == "Applicant" ? "tpApplInfo: Sites | *Applicants | Job Description" : "tpApplInfo: Sites | Applicants | *Job Description", output.ToString());
			}
		}

		[Fact]
		public void TheProjectPopupFillsTheProjectNumberPicked()
		{
			// PRJ-9 finds nothing, so the popup grid prints empty. The PRJ% search lists projects,
			// and picking row 2 fills PRJ-1.
			string output = Run(Started, "set ebProjNumber \"\"", "click OnProjectPopup", "set ebApplicationNumber PRJ-9", "click PerformSearch", "show",
				"set ebApplicationNumber PRJ%", "click PerformSearch", "select gdSearch 2", "click OnSelect", "show");
			Assert.Contains("ProjApplicationsPopup_gdSearch: \n", output);
			Assert.Contains("ebProjNumber = PRJ-1", output);
		}

		[Fact]
		public void TheTypesOperatingProcedureIsShown()
		{
			// The commercial operating procedure text is shown. After close, setting another type
			// prints the start screen carrying the new value.
			string output = Run("open BuildingApplet", "set APTypeEditBox COMMERCIAL", "click OnApplicationTypeChange",
				"click OpenStartInstructions", "show", "close", "set APTypeEditBox RESIDENTIAL", "show");
			Assert.Contains("spbStdOpProc = A commercial permit goes to fire review before plan review.", output);
			Assert.Contains("[Start Application] BuildingApplet\n  APTypeEditBox = RESIDENTIAL", output);
		}
	}
}
