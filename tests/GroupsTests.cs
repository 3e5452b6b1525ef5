/*
 * Tests the group actions reached from the application search: leaving a group, setting a parent,
 * copying planning conditions and bulk-adding copies of an application. Search builds the lines
 * that open the search, run it and select rows by application number. HostScript.Concat joins
 * these with each test's own lines into one run, so each action screen opens on the selected
 * applications. Bulk-add tests find the new applications by keys 1007 and 1008, and by NewNumber
 * where the number matters.
 */
using Xunit;
using static Welririx.CDR.Building.Tests.HostScript;

namespace Welririx.CDR.Building.Tests
{
	public class GroupsTests
	{
		/// <summary>
		/// Joins the numbers with spaces into one select command, so several rows are selected at
		/// once. With no numbers, the command ends at gdSearch.
		/// </summary>
		private static string[] Search(params string[] rows)
		{
			return new[] { "open SearchBldgApplicationsApplet", "click PerformSearch", "select gdSearch " + string.Join(" ", rows) };
		}

		[Fact]
		public void AnApplicationLeavesTheSelectedGroupOnly()
		{
			// The remove button is clicked once with no group picked. Then 1002 is found and
			// removed from group 2. The first grid lists groups 2 and 3, and the last, after
			// reopening, lists only 3.
			string output = Run(Concat(new[] { "open BldgRemoveFromGroupApplet 1002", "click OnRemoveFromApplicationGroup" },
				Search("B2026-0002"), new[] { "click OnRemoveFromGroup", "show", "select gApplicationGroups 2", "click OnRemoveFromApplicationGroup",
				"open BldgRemoveFromGroupApplet 1002", "show" }));
			Assert.Contains("gApplicationGroups: ApplicationGroup.ApplicationGroupKey | ApplicationGroup.ApplicationGroupName\n    2 | Maple Ridge Phase 1\n    3 | Harbor Plaza\n", output);
			Assert.EndsWith("gApplicationGroups: ApplicationGroup.ApplicationGroupKey | ApplicationGroup.ApplicationGroupName\n    3 | Harbor Plaza\n", output);
		}

		[Fact]
		public void SeveralApplicationsGetOneParent()
		{
			// First 0003 and 0004 get 0001 as their parent, returning to the search screen. Then
			// making 0004 the parent of 0001 and 0005 is refused, because 0004 is already a child
			// of 0001.
			string output = Run(Concat(Search("B2026-0003", "B2026-0004"),
				new[] { "click OnSetParent", "set ebAppNo B2026-0001", "click OnParentChildSave", "show" },
				Search("B2026-0001", "B2026-0005"), new[] { "click OnSetParent", "set ebAppNo B2026-0004", "click OnParentChildSave", "show" }));
			Assert.Contains("[SearchBldgApplications]", output);
			Assert.Contains("validation ebAppNo: Cannot set Application #B2026-0004 as a parent because it is already associated as a child to Application #B2026-0001.", output);
		}

		[Fact]
		public void TheParentMustExistAndNotBeTheApplicationItself()
		{
			// An unknown number is refused, then one of the selected applications as its own
			// parent is refused, and the parent screen stays open.
			string output = Run(Concat(Search("B2026-0003", "B2026-0004"), new[] {
				"click OnSetParent", "set ebAppNo NOPE", "click OnParentChildSave",
				"set ebAppNo B2026-0004", "click OnParentChildSave", "show" }));
			Assert.Contains("validation ebAppNo: Application does not exist.", output);
			Assert.Contains("validation ebAppNo: Cannot set the parent relationship with itself. (Application #B2026-0004)", output);
			Assert.Contains("[Parent Relationship]", output);
		}

		[Fact]
		public void PlanningConditionsAreCopiedToTheSelectedApplications()
		{
			// An unknown application lists no planning conditions. Condition 3 of 0002 is copied
			// to 0003 and 0004, and a later look at 0004 lists the copy as row 6.
			string output = Run(Concat(Search("B2026-0003", "B2026-0004"),
				new[] { "click OnCopyPlanningConditions", "set ebAppNo B2026-9999", "click OnApplicationChanged", "show",
					"set ebAppNo B2026-0002", "click OnApplicationChanged", "select gPlanConds 3", "click OnCopyConditions" },
				Search("B2026-0001", "B2026-0005"), new[] { "click OnCopyPlanningConditions", "set ebAppNo B2026-0004", "click OnApplicationChanged", "show" }));
			Assert.Contains("gPlanConds: \n  ebAppNo = B2026-9999", output);
			Assert.Contains("    6 | HOURS | Work only from 7 to 19\n  ebAppNo = B2026-0004", output);
		}
	

		[Fact]
		public void GroupAddCreatesCopiesOfAnApplicationWithItsSiteApplicantsAndGroup()
		{
			// Copies 1001 twice with its primary site, its applicants and a group named Harbor
			// Plaza. The second copy, key 1008, is expected to carry both applicants, group 3 and
			// address 501, and to start at PLANREVIEW.
			string output = Run("open BldgBulkAddApplet 1001", "set ddbSite CopyPrimarySite", "click OnSelectSiteRule",
				"set ebNumberToCreate 2", "set APTypeEditBox RESIDENTIAL",
				"set cbApplicants true", "click OnSelectCheckBox", "set cbCreateAsGroup true", "click OnSelectCheckBox",
				"set ebApGroupName \"Harbor Plaza\"", "click OnCreateApplicationGroup", "show",
				"open BldgChangeApplicantsApplet 1008 SEARCHBLDGAPPLICATIONS", "show",
				"open BldgRemoveFromGroupApplet 1008", "show", "open BldgChangeStatusStateApplet 1008", "show BuildingApplication");
			Assert.Contains("message: Successfully created 2 RESIDENTIAL application(s).", output);
			// NewNumber(2) is "B", the current year and "-", followed by this year's seeded count
			// plus 2 in four digits; with 5 seeded that gives 0007.
			Assert.Contains("ebApNumber = " + NewNumber(2) + "\n  gChangeApplicants: ApplicantKey | ApplicantType | IsPrimaryApplicant | Capacity.Code | Contact.ContactKey | Contact.LastName | Contact.FirstName\n    7 | Owner | True | OWNER | 3 | Okafor | Ada\n    8 | Contractor | False | CONTRACTOR | 2 | Lindqvist | Per\n", output);
			Assert.Contains("    3 | Harbor Plaza", output);
			Assert.Contains("ProcessState.Code = PLANREVIEW", output);
			Assert.Contains("Address.AddressKey = 501", output);
		}

		[Fact]
		public void TheSourcesBondsGoWithTheApplicationsWhereTicked()
		{
			// Copying 1003 with cbBonds ticked carries bond BND-100 of 5000.00 to the new
			// application 1007, read on the viewer's bonds tab.
			string output = Run("open BldgBulkAddApplet 1003", "set ddbSite CopyPrimarySite", "click OnSelectSiteRule",
				"set ebNumberToCreate 1", "set APTypeEditBox RESIDENTIAL", "set cbBonds true", "click OnSelectCheckBox", "click OnCreateApplicationGroup",
				"open BldgApplicationViewerApplet 1007", "click Rule_swpBonds tpgBonds", "show");
			Assert.Contains(" | BND-100 | 5000.00\n", output);
		}

		[Fact]
		public void EachSiteTypedInGetsAnApplicationOfAKnownTypeWithoutTheUncheckedParts()
		{
			// One parcel site is entered. Type XYZ is refused, then an unknown group name is
			// refused. With the group box cleared, the save creates one application on parcel
			// 2200-010 with no address and no applicants.
			string output = Run("open BldgBulkAddApplet 1001", "set ddbSite EnterPrimarySites", "click OnSelectSiteRule",
				"click OnSitePropAdd", "set ddbSiteType parcel", "set ebSiteID 2200-010", "click OnAssocPropSelectOk",
				"set APTypeEditBox XYZ", "click OnCreateApplicationGroup", "show",
				"set APTypeEditBox RESIDENTIAL", "set cbCreateAsGroup true", "click OnSelectCheckBox", "set ebApGroupName Nowhere",
				"click OnCreateApplicationGroup", "show",
				"set cbCreateAsGroup false", "click OnDeSelectCheckBox", "click OnCreateApplicationGroup",
				"open BldgChangeApplicantsApplet 1007 SEARCHBLDGAPPLICATIONS", "show", "open BldgChangeStatusStateApplet 1007", "show BuildingApplication");
			Assert.Contains("validation APTypeEditBox: Invalid Application Type", output);
			Assert.Contains("validation ebApGroupName: Invalid Application Group Name", output);
			Assert.Contains("message: Successfully created 1 RESIDENTIAL application(s).", output);
			Assert.Contains("gChangeApplicants: \n", output);
			Assert.Contains("Parcel.ParcelID = 2200-010", output);
			Assert.Contains("Address.AddressKey = 0", output);
		}
	}
}
