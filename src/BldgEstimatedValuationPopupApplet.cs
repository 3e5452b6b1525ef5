using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;
namespace Welririx.CDR.Building
{
	/// <summary>
	/// The Job Estimation popup: lists the job estimates of the application type the caller gives; the caller gets the
	/// grid with the estimate selected.
	/// </summary>
	public class BldgEstimatedValuationPopupApplet : SearchApplet
	{
		private const string m_APPLICATIONTYPE = "EstimateApplicationType";

		public BldgEstimatedValuationPopupApplet():base()
		{
			// Search results are shown in the popup window itself.
			SearchPerformToWindow = true;
		}

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/BldgEstimatedValuationPopup.ascx";
			}
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue(m_APPLICATIONTYPE);
		}

		public Result InitView(bool isPopup, int applicationTypeKey)
		{
			// Kept in state so that every search, not only the first, is limited to this
			// application type.
			this.SaveStateValue(m_APPLICATIONTYPE, applicationTypeKey);
			return base.InitView(true, true, PageUrl, new DBOperativeCollection());
		}

		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			// the estimates of the caller's application type
			if (wheres == null)
			{
				wheres = new DBOperativeCollection();
			}
			// Added on every search, including those where the caller gave no conditions.
			wheres.Add(new IDOperativeByCommonID("CDR.Building", "EstimatedValuation.ApplicationType.ApplicationTypeKey", ComparisonOperator.Equals, this.GetStateValue(m_APPLICATIONTYPE)));
			return base.PerformSearch(wheres, substitute);
		}
	}
}
