/*
 * Code-behind of the Pay Fees page that BldgFeePayApplet opens: it declares the navigation bar and
 * the fee grid, and wires an empty Load handler.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
  /// <summary>
  /// Pay Fees: the unpaid fees of the application.
  /// </summary>
  public class BldgFeePay : Welririx.UI.Web.Controls.Page
  {
    protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
    protected Welririx.UI.Web.Controls.Grid gFees;

    private void Page_Load(object sender, System.EventArgs e)
    {
    }

    protected override void OnInit(EventArgs e)
    {
      InitializeComponent();
      base.OnInit(e);
    }

    private void InitializeComponent()
    {
      this.Load += new System.EventHandler(this.Page_Load);
    }
  }
}
