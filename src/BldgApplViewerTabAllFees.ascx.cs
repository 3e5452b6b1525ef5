/*
 * Code-behind for the all-fees tab user control. It declares the gAllFees grid with one column per
 * fee field, along with template and label pairs for the fee action links. Apart from attaching an
 * empty Load handler during OnInit, it contains no logic.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;
using Welririx.Resources;
using Welririx.Property;
using Welririx.CDR;
using Welririx.CDR.Building;

namespace Welririx.CDR.Building
{
	public class BldgApplViewerTabAllFees : System.Web.UI.UserControl
	{
		/// <summary>
		/// Each fee action, namely pay, refund, recalculate, waive, create and adjust, is declared
		/// as a TextTemplate paired with a Label for its link.
		/// </summary>
		protected Welririx.UI.Web.Controls.TextTemplate ttActFeesPayFeesLink;
		protected Welririx.UI.Web.Controls.Label labelActFeesPayFeesLink;
		protected Welririx.UI.Web.Controls.TextTemplate ttActFeesRefundFeeLink;
		protected Welririx.UI.Web.Controls.Label labelActFeesRefundFeeLink;
		protected Welririx.UI.Web.Controls.TextTemplate ttMaintRecalculateFee;
		protected Welririx.UI.Web.Controls.Label labelMaintRecalcFeeLink;
		protected Welririx.UI.Web.Controls.TextTemplate ttMaintWaiveFee;
		protected Welririx.UI.Web.Controls.Label labelMaintWaiveFeeLink;
		protected Welririx.UI.Web.Controls.TextTemplate ttActFeesCreateFeeLink;
		protected Welririx.UI.Web.Controls.Label labelActFeesCreateFeeLink;
		protected Welririx.UI.Web.Controls.TextTemplate ttMaintAdjustFee;
		protected Welririx.UI.Web.Controls.Label labelMaintAdjustFeeLink;
		/// <summary>
		/// The columns that follow belong to this grid and run from key and status through value,
		/// quantity, amounts, budget numbers, lien and waived flags, dates and comments.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gAllFees;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeKey ;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeStatus ;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeCode ;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeDescription ;
		protected Welririx.UI.Web.Controls.GridColumn gcValue ;
		protected Welririx.UI.Web.Controls.GridColumn gcQuantity ;
		protected Welririx.UI.Web.Controls.GridColumn gcAmount ;
		protected Welririx.UI.Web.Controls.GridColumn gcUnpaidAmount ;
		protected Welririx.UI.Web.Controls.GridColumn gcDestinationBudgetNumber ;
		protected Welririx.UI.Web.Controls.GridColumn gcSourceBudgetNumber ;
		protected Welririx.UI.Web.Controls.GridColumn gcLien ;
		protected Welririx.UI.Web.Controls.GridColumn gcWaived ;
		protected Welririx.UI.Web.Controls.GridColumn gcPaidDateTime ;
		protected Welririx.UI.Web.Controls.GridColumn gcAppliedDate ;
		protected Welririx.UI.Web.Controls.GridColumn gcComments ;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load handler is attached before Load
		/// fires.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.Load +=new EventHandler(Page_Load);
		}

	}
}
