/*
 * Drives the site-change screens of a building application through HostScript.Run scripts as the
 * clerk user, then checks the printed screen text. Each test opens a screen, sets fields and
 * clicks handlers in sequence. Most tests then reopen application 1006 and show it, so the
 * assertions see what the save stored rather than what was only on screen. Multi-row grid matches
 * strip carriage returns first, because each expected block is a run of consecutive printed lines.
 */
using Xunit;
using static Welririx.CDR.Building.Tests.HostScript;

namespace Welririx.CDR.Building.Tests
{
	public class ChangeSitesTests
	{
		/// <summary>
		/// Column line printed above the linked-site grid rows. The first test prefixes it to the
		/// expected rows, so the match holds only when those rows follow the header directly.
		/// </summary>
		private const string LinkSiteHeader = "grLinkSite: AssociatedPropertyKey | Type | Address.AddressKey | Parcel.ParcelKey | Property.PropertyKey";

		[Fact]
		public void AParcelBecomesThePrimarySiteWithItsLinkedSitesAndTheSearchShowsTheOutcome()
		{
			// The site type is set and its rule clicked before the parcel ID is entered and its
			// change handler run, and only then comes the save. Reopening key 1006 and showing the
			// BuildingApplication record exposes what the save stored.
			string output = Run(
				"open SearchBldgApplicationsApplet",
				"set ebAPNo B2026-0005",
				"click PerformSearch",
				"select gdSearch B2026-0005",
				"click OnChangeSitePropertyInfo",
				"set ddbSiteType parcel",
				"click OnSelectSiteRule",
				"set ebParcelID 2200-010",
				"click OnParcelIDChanged",
				"click OnBldgChangeSitePropertySave",
				"show",
				"open BldgChangeSitePropertyApplet 1006",
				"show",
				"show BuildingApplication");
			Assert.Contains("tbBeginMsg = Successfully changed sites for Application #", output);
			Assert.Contains("ctlInfo_ebParcelID = 2200-010", output);
			// the addresses 503 and 504 on parcel 5 and its property 3, not the address that was primary nor its parcel 6
			Assert.Contains(LinkSiteHeader + "\n    5 | Address | 503 | 0 | 0\n    6 | Address | 504 | 0 | 0\n    7 | Property | 0 | 0 | 3\n", output.Replace("\r", ""));
			Assert.Contains("Address.AddressKey = 1", output);
		}

		[Fact]
		public void AnAssociatedSiteIsPickedAddedAndSavedWithTheScreen()
		{
			// Adds parcel 1234-002 through the add and select-ok pair, saves, then reopens 1006 so
			// the grid lists stored rows only.
			string output = Run(
				"open BldgChangeSitePropertyApplet 1006",
				"click OnAssocPropAdd",
				"set ddbSiteType parcel",
				"set ebSiteID 1234-002",
				"click OnAssocPropSelectOk",
				"click OnBldgChangeSitePropertySave",
				"open BldgChangeSitePropertyApplet 1006",
				"show");
			// Row 4 is the site already present (parcel key 7). The new site is expected as row 5
			// with parcel key 3, matched as the next line.
			Assert.Contains("    4 | Parcel | 0 | 7 | 0\n    5 | Parcel | 0 | 3 | 0\n", output.Replace("\r", ""));
		}

		[Fact]
		public void APrimarySiteThatIsAlsoAnAssociatedSiteOrAnUnknownAddressSavesNothing()
		{
			// Two saves in one run. The first uses address 999, which the validation rejects. The
			// second uses a primary parcel that the error reports as also an associated site.
			// Reopening still shows address 502, so neither save changed the primary site.
			string output = Run(
				"open BldgChangeSitePropertyApplet 1006",
				"set ctlInfo_uccBldgApplicationAddress 999",
				"click OnBldgChangeSitePropertySave",
				"set ddbSiteType parcel",
				"click OnSelectSiteRule",
				"set ebParcelID 3300-002",
				"click OnParcelIDChanged",
				"click OnBldgChangeSitePropertySave",
				"show",
				"open BldgChangeSitePropertyApplet 1006",
				"show");
			Assert.Contains("validation ctlInfo_uccBldgApplicationAddress: Address 999 does not exist", output);
			Assert.Contains("error: The primary site and the associated site cannot be the same.", output);
			Assert.Contains("ctlInfo_uccBldgApplicationAddress = 502", output);
		}

		[Fact]
		public void AnUnknownParcelLeavesNoPrimarySiteAndNoLinkedSites()
		{
			// A known parcel is entered first, filling the linked sites, and is then replaced by
			// an unknown one. The linked grid is expected to print with nothing after its name,
			// and the application's parcel key to read 1.
			string output = Run(
				"open BldgChangeSitePropertyApplet 1006",
				"set ddbSiteType parcel",
				"click OnSelectSiteRule",
				"set ebParcelID 2200-010",
				"click OnParcelIDChanged",
				"set ebParcelID 9999-999",
				"click OnParcelIDChanged",
				"show",
				"show BuildingApplication");
			Assert.Contains("grLinkSite: \n", output.Replace("\r", ""));
			Assert.Contains("Parcel.ParcelKey = 1", output);
		}

		[Fact]
		public void TheSameSiteOrThePrimarySiteIsNotAddedTwice()
		{
			// Address 502 is refused as the primary site, then a parcel is refused as already one
			// of the sites. The grid is expected to hold only row 4, followed at once by the
			// linked-site grid.
			string output = Run(
				"open BldgChangeSitePropertyApplet 1006",
				"click OnAssocPropAdd",
				"set ebSiteID 502",
				"click OnAssocPropSelectOk",
				"click OnAssocPropAdd",
				"set ddbSiteType parcel",
				"set ebSiteID 3300-001",
				"click OnAssocPropSelectOk",
				"show");
			Assert.Contains("message: The primary site cannot also be an associated site.", output);
			Assert.Contains("message: The site is already one of the application's sites.", output);
			Assert.Contains("grAssocProp: AssociatedPropertyKey | Type | Address.AddressKey | Parcel.ParcelKey | Property.PropertyKey\n    4 | Parcel | 0 | 7 | 0\n  grLinkSite",
				output.Replace("\r", ""));
		}

		[Fact]
		public void AStoredSiteDeletedFromTheGridIsDeletedOnSave()
		{
			// Row 4 is deleted in the grid and the delete handler runs before the save. Reopening
			// shows an empty grid, and no output of the run, including the select screen for
			// AssociatedProperty:4, mentions parcel 3300-002.
			string output = Run(
				"open BldgChangeSitePropertyApplet 1006",
				"delete grAssocProp 4",
				"click OnAssocPropDelete",
				"click OnBldgChangeSitePropertySave",
				"open BldgChangeSitePropertyApplet 1006",
				"show",
				"open BldgAssociatedPropertySelectApplet AssociatedProperty:4",
				"show");
			Assert.Contains("grAssocProp: \n", output.Replace("\r", ""));
			Assert.DoesNotContain("3300-002", output);
		}
	}
}
