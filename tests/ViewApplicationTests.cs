/*
 * Drives the building application viewer through HostScript's Run and RunAs, which take a script
 * of open, click, set, select, delete and show steps and return the text the host printed; every
 * test then matches lines of that text. The tests cover the header and tabs of an opened
 * application, the narrower view for the intake user, the search with its next and previous
 * stepping, and parent and child links. They also cover project link deletion behind a
 * confirmation page, event log rows and the types procedure. Each printed page starts with its
 * bracketed name, which the tests use to cut the output into the part before and after a given
 * page.
 */
using Xunit;
using static Welririx.CDR.Building.Tests.HostScript;

namespace Welririx.CDR.Building.Tests
{
	public class ViewApplicationTests
	{
		[Fact]
		public void AnApplicationOpensWithItsHeaderAndTabs()
		{
			// Both the conditions tab and the reviews tab are clicked before the single show, so
			// that one printed page holds the header and both grids.
			string output = Run("open BldgApplicationViewerApplet 1003", "click Rule_swpConditions tpgConditions",
				"click Rule_swpReviews tpgReviews", "show");
			// The header is matched as consecutive lines, each with two spaces of indent, so the
			// order status, milestone, unpaid fees is part of what is checked.
			Assert.Contains("GBInformation = Application B2026-0003\n  uccHeader_labelAppStat1 = Status: INREVIEW\n  uccHeader_labelAppStat2 = Milestone: PLANREVIEW\n  uccHeader_labelAppStat3 = Unpaid fees: 350.00\n", output);
			// The tab strip prints as one line with the names split by " | "; with the view right
			// all fifteen tabs are listed.
			Assert.Contains("uccTabPages_tpApplInfo: Job Description | Application Details | Reviews | Inspections | Conditions | Required Licenses | Fees | Bonds | Valuations | Applicants | Sites | Employees | Related Records | Logs | Attachments\n", output);
			// Condition row 3 is matched only up to the column after False, leaving the rest of
			// that row unchecked.
			Assert.Contains("    3 | ZONING | Zoning variance for the garage | False | ", output);
			Assert.Contains("    2 | Structural review | Approved\n", output);
		}

		[Fact]
		public void WithoutTheViewRightTheHeaderlessViewOpens()
		{
			// The intake user opens 1001 and then 1003, with a show after each; only the split
			// below tells the two pages apart.
			string output = RunAs("intake", "open BldgApplicationViewerApplet 1001", "show", "open BldgApplicationViewerApplet 1003", "show");
			// Everything before the last viewer header comes from the 1001 open and show, so
			// denied holds that page and the remainder holds 1003's.
			string denied = output.Substring(0, output.LastIndexOf("[BldgApplicationViewer]"));
			Assert.Contains("uccHeader_labelNoAccess = You do not have the right to view this application.", denied);
			// The refused page must print no tab strip at all.
			Assert.DoesNotContain("tpApplInfo", denied);
			Assert.Contains("uccHeader_labelAppStat1 = Status: INREVIEW", output.Substring(denied.Length));
			// the tabs need their own view rights, which intake does not hold
			Assert.Contains("uccTabPages_tpApplInfo: Job Description\n", output.Substring(denied.Length).Replace("\r", ""));
		}

		[Fact]
		public void TheSearchFindsApplicationsAndStepsThroughThemInOrder()
		{
			// The first search runs before anything is typed, which gives the prompt message;
			// B2025 is then searched, and the view steps next, next, previous, previous, with a
			// show after the first step and after the last.
			string output = Run("open BldgApplicationViewerApplet", "click OnSearchApplications", "set EBApplicationNumber B2025",
				"click OnSearchApplications", "click OnViewNext", "show", "click OnViewNext", "click OnViewPrevious", "click OnViewPrevious", "show");
			Assert.Contains("message: Enter an application number or name to search for.", output);
			// last starts at the final search page header, the one from the second show; the text
			// before it holds the first show.
			string last = output.Substring(output.LastIndexOf("[BuildingInformationViewerSearch]"));
			Assert.Contains("GBSearch = 2 application(s) found", output);
			Assert.Contains("uccInformationSwap_GBInformation = Application B2025-0107\n", output.Substring(0, output.Length - last.Length));
			Assert.Contains("uccInformationSwap_GBInformation = Application B2025-0201\n", last);
			// The output must end with the two boundary messages in this order, each on its own
			// line.
			Assert.EndsWith("message: This is the last application found.\nmessage: This is the first application found.\n", output);
		}

		[Fact]
		public void AParentIsLinkedButNeverTheApplicationItselfOrAnUnknownOne()
		{
			// The application's own number and then a number with no application must each be
			// refused; after that, B2026-0002 is saved as a parent and B2026-0003 as a child.
			string output = Run("open BldgApplicationViewerApplet 1001", "click Rule_swpJobDescription tpgApplViewer1", "click OnParentAdd",
				"set ebAppNo B2026-0001", "click OnParentChildSave Parent", "set ebAppNo B2099-0001", "click OnParentChildSave Parent",
				"set ebAppNo B2026-0002", "click OnParentChildSave Parent", "click OnChildAdd", "set ebAppNo B2026-0003", "click OnParentChildSave Child", "show");
			Assert.Contains("validation ebAppNo: Cannot make an application a parent or a child of itself.", output);
			Assert.Contains("validation ebAppNo: No application exists with this number.", output);
			// Each grid prints a line of column names and then its rows; the two new links get
			// keys 2 and 3 with blank comments.
			Assert.Contains("grParents: ParentChildRelationshipKey | ParentApplication.ApplicationNumber | Comments\n    2 | B2026-0002 | \n", output);
			Assert.Contains("grChildren: ParentChildRelationshipKey | ChildApplication.ApplicationNumber | Comments\n    3 | B2026-0003 | \n", output);
		}

		[Fact]
		public void AProjectLinkWithInheritedConditionsIsDeletedOnceConfirmed()
		{
			// Project rows 2 and 3 are marked and deleted one at a time, with a show before OK on
			// the confirmation page and another after it.
			string output = Run("open BldgApplicationViewerApplet 1003", "click Rule_swpRelatedRecords tpgRelatedRecords",
				"delete grProjects 2", "click OnProjectDelete", "delete grProjects 3", "click OnProjectDelete", "show", "click OnLinkDeleteConfirmOK", "show");
			Assert.Contains("[Delete the project link] BldgApplicationViewerApplet", output);
			// From the confirmation page onward, row 2 with PRJ-1 no longer appears, so its
			// deletion went through without being asked about.
			Assert.DoesNotContain("    2 | PRJ-1", output.Substring(output.IndexOf("[Delete")));
			// PRJ-2 is checked only in the last viewer page, which is printed after OK.
			Assert.DoesNotContain("PRJ-2", output.Substring(output.LastIndexOf("[BldgApplicationViewer]")));
		}

		[Fact]
		public void AnEventLogEntryIsAddedAndChanged()
		{
			// The log row is added with SITEVISIT and 3h and saved; row 2 is then changed to 4h
			// and saved again.
			string output = Run("open BldgApplicationViewerApplet 1001", "click Rule_swpLogs tpgLogs", "click OngEventLogRowAdd",
				"set ebLogType SITEVISIT", "set ebTotalTime 3h", "click OnClickSaveEventLog", "click OngEventLogRowChange 2", "set ebTotalTime 4h",
				"click OnClickSaveEventLog", "show");
			// Row 2 shows 4h and not 3h, with blank dates, users and comments, so the change
			// replaced the value in the same row instead of adding another.
			Assert.Contains("gEventLog: LogKey | LogType | FromDate | ToDate | StartedBy | StoppedBy | TotalTime | Comments\n    2 | SITEVISIT |  |  |  |  | 4h | \n", output);
			Assert.Contains("uccHeader_labelAppStat2 = Milestone: PERMIT", output);
		}

		[Fact]
		public void TheTypesProcedureOpens()
		{
			// OpenSOP from application 1002 shows the procedure text for that application's type.
			string output = Run("open BldgApplicationViewerApplet 1002", "click OpenSOP", "show");
			Assert.Contains("spbStdOpProc = A commercial permit goes to fire review before plan review.", output);
		}
	}
}
