using System;
using Welririx.Core;
using Welririx.Search;
namespace Welririx.CDR.Building
{
	/// <summary>
	/// The Valuation Setup popup: lists the valuation setups, by use group, construction type and modifier;
	/// the caller gets the grid's state, whose ValuationSetup.ValuationSetupKey column names the setup selected.
	/// </summary>
	public class BldgValuationSetupPopupApplet : SearchApplet
	{
		/// <summary>
		/// SearchPerformToWindow is set in the constructor, before any InitView call, as in the
		/// status code popup.
		/// </summary>
		public BldgValuationSetupPopupApplet():base()
		{
			SearchPerformToWindow = true;
		}

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/BldgValuationSetupPopup.ascx";
			}
		}

		public Result InitView(bool modal)
		{
			return base.InitView(modal, true, PageUrl);
		}
	}
}
