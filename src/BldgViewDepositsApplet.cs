/*
 * Opens a modal deposits window for one building application. SetDefaultValues registers a
 * BuildingApplication component in the component list. InitView later looks that component up,
 * loads it by the given key, fetches a localized title and opens BldgViewDeposits.aspx under
 * PagePath. So InitView needs SetDefaultValues to have run first.
 */
using System;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.Building
{

  public class BldgViewDepositsApplet : ChildVisualApplet
  {
    #region "Constants"

    /// <summary>
    /// SetDefaultValues stores the component under this ID, and InitView uses the same ID to look
    /// it up.
    /// </summary>
    private const string m_Building = "BuildingApplication";

    #endregion

    
    #region "Constructors"

    public BldgViewDepositsApplet()
    {
    }

    #endregion
    

    #region "Private overridable"

    protected override Result InitialLoad()
    {
      Result result = Result.Success;
      result += base.InitialLoad();
      return result;
    }

    protected override Result SetDefaultValues()
    {
      Result result = Result.Success;

      result = base.SetDefaultValues();
      // The component is added only when NewComponent returns one. InitView depends on this
      // registration being in place.
      IBuildingApplication _bldg = (IBuildingApplication)ServerApplication.NewComponent("Welririx.CDR.Building.BuildingApplication", null, this.CurrentUser);
      if (_bldg != null)
        CompList.Add(_bldg, m_Building);

      return result;
    }

    #endregion

    #region "Public overridable"
    public override Result InitView(object objKey)
    {
      Result result = Result.Success;

      // Convert.ToInt32 accepts a boxed int or a numeric string such as "42", and a null key
      // becomes 0.
      int nAppKey = System.Convert.ToInt32(objKey);

      IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_Building);

      bldgApp.BuildingApplicationKey = nAppKey;
      result = bldgApp.LoadByKey();
      if (result.IsSuccess)
      {
        string txt = "Deposits";
        // The title starts as "Deposits" and is passed by ref to LoadLocalString with the
        // DepositTitle key. The 750 by 536 window opens only if the load and this lookup both
        // succeed.
        result += this.LoadLocalString(ref txt, "DepositTitle");
        if (result.IsSuccess)
          result = this.OpenModalWindow(this.PageUrl, 750, 536, txt);
      }
      return result;
    }

    #endregion

    protected override string PageUrl
    {
      get { return this.PagePath + "/BldgViewDeposits.aspx"; }
    }
  }
}
