/*
 * Shows the status of one building application on a page with begin, zoom and end message buttons.
 * InitView saves the messages and keys into applet state, loads the registered
 * BuildingApplication, and opens BuildingApplicationStatus.aspx either modally or as the view
 * page. InitialLoad reads that state back into the buttons, and CleanUpStateSettings removes the
 * same six keys. The check-status path hands OnCheckApplicationStatus to CloseModalView. That
 * method then calls the check applet for the loaded key.
 */
using System;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{

  public class BuildingApplicationStatusApplet : ChildVisualApplet
  {
    #region "Constants"

    /// <summary>
    /// ID of the single BuildingApplication component in the list. SetDefaultValues,
    /// GetMainBusObjPageCollection, InitView and OnCheckApplicationStatus all use it.
    /// </summary>
    private const string m_APBLDG = "BuildingApplication";

    #endregion

    #region "Constructors"

    public BuildingApplicationStatusApplet()
    {
    }

    #endregion

    #region "Protected overridable"

    protected override Result RetrieveStateSettings()
    {
      Result result = base.RetrieveStateSettings();

      return result;
    }
    
    protected override void SaveStateSettings(bool final)
    {
      base.SaveStateSettings(final);
    }
    
    protected override void CleanUpStateSettings()
    {
      base.CleanUpStateSettings();
      // These are the six keys that InitView writes. Clearing them stops messages or keys from an
      // earlier view showing up in a new one.
      this.ClearStateValue("BeginMessage");
      this.ClearStateValue("EndMessage");
      this.ClearStateValue("ZoomMessage");
      this.ClearStateValue("TheKey");
      this.ClearStateValue("ZoomMoniker");
      this.ClearStateValue("ZoomKey");
    }

    /// <summary>
    /// Rebuilds the component list so it holds one fresh BuildingApplication. Any exception is
    /// shown in an error box, and the base Result is returned.
    /// </summary>
    protected override Result SetDefaultValues()
    {
      Result result = Result.Success;

      try
      {
        result = base.SetDefaultValues();
        if (CompList != null)
          CompList.Clear();

        CompList.Add(this.NewComponent("Welririx.CDR.Building.BuildingApplication", Context.CurrentUser), m_APBLDG);
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }

      return result;
    }

    /// <summary>
    /// Ties BuildingApplicationStatus.aspx to the BuildingApplication type and to the component
    /// list ID used by this applet.
    /// </summary>
    public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
    {
      BusObjColl = new BusObjPageCollection();
      BusObjColl.Add(new BusObjPageItem("BuildingApplicationStatus.aspx", "Welririx.CDR.Building.BuildingApplication", BuildingApplicationStatusApplet.m_APBLDG));
      return Result.Success;
    }

    protected override Result InitialLoad()
    {
      Result result = Result.Success;

      result += base.InitialLoad();

      if (result.IsSuccess)
      {
        string sBeginMessage = (string)GetStateValue("BeginMessage");
        string sZoom         = (string)GetStateValue("ZoomMessage");
        string sEndMessage   = (string)GetStateValue("EndMessage");
        string sZoomMoniker  = (string)GetStateValue("ZoomMoniker");
        // A key that was never saved, or that isn't a boxed int, reads as 0. A 0 keeps the zoom
        // text hidden below.
        int TheKey           = GetStateValue("TheKey") as int? ?? 0;
        int ZoomKey          = GetStateValue("ZoomKey") as int? ?? 0;

        TextButton tbBeginMsg = (TextButton)FindControl("tbBeginMsg");
        TextButton tbEndMsg = (TextButton)FindControl("tbEndMsg");
        TextButton tbZoomMsg = (TextButton)FindControl("tbZoomMsg");

        if (tbBeginMsg != null)
        {
          // A null or empty message leaves the button's markup text and underline as they are. A
          // saved message replaces the text and removes the underline.
          if ((sBeginMessage != null) && (sBeginMessage.Length > 0))
          {
            tbBeginMsg.Text = sBeginMessage;
            tbBeginMsg.Font.Underline = false;
          }    
        }

        if (tbZoomMsg != null)
        {
          // The text is set only when ZoomKey is above 1 and both the zoom message and the moniker
          // are non-empty. For example, ZoomKey 1 with both strings set still shows the markup
          // text. Unlike the other two buttons, the underline is not changed here.
          if ((ZoomKey > 1) && (sZoom != null) && ((sZoom.Length > 0) && ((sZoomMoniker != null) && (sZoomMoniker.Length > 0))))
          {
            tbZoomMsg.Text = sZoom;
          }
        }

        if (tbEndMsg != null)
        {
          if ((sEndMessage != null) && (sEndMessage.Length > 0))
          {
            tbEndMsg.Text = sEndMessage;
            tbEndMsg.Font.Underline = false;
          }
        }
      }
      return result;
    }
    #endregion

    #region Public events
 
    /// <summary>
    /// Saves the display state, loads the application for objKey and opens the status page. Errors
    /// are caught and shown in an error box, not passed to the caller.
    /// </summary>
    public Result InitView( 
      bool bModal, 
      bool bAddZoom, 
      object objKey,
      string sBeginMessage,
      string sZoom,
      string sEndMessage,
      string sZoomMoniker,
      object objZoomKey)
    { 
      Result result = Result.Success;

      try
      {
        // Message One
        if (sBeginMessage != null)
          SaveStateValue("BeginMessage", sBeginMessage);

        // Shift Zoom message two/three
        if (sZoom != null)
        {
          // The zoom message is saved only when bAddZoom is true. With bAddZoom false, InitialLoad
          // never shows the message even if sZoom is given.
          if (bAddZoom)
            SaveStateValue("ZoomMessage", sZoom);
        }

        // Final message (could be two or three)
        if (sEndMessage != null)
          SaveStateValue("EndMessage", sEndMessage);
 
        // Each value is saved only when it is non-null. A null argument leaves whatever value an
        // earlier call stored until CleanUpStateSettings clears it.
        if (objKey != null)
          SaveStateValue("TheKey", (int)objKey);

        if (sZoomMoniker != null)
          SaveStateValue("ZoomMoniker", sZoomMoniker);

        if (objZoomKey != null)
          SaveStateValue("ZoomKey", (int)objZoomKey);

        int nAppKey = (int)objKey;
  
        IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APBLDG);

        bldgApp.BuildingApplicationKey = nAppKey;
        result = bldgApp.LoadByKey();  
  
        // A failed load is thrown as an exception so that the catch block shows it. The failed
        // Result is still the one returned.
        if (result.IsSuccess)
        {
          // bModal chooses between a 770 by 386 modal window and replacing the current view page
          // with the same page.
          if (bModal)
          {
            result = OpenModalWindow( this.PagePath + 
              "/BuildingApplicationStatus.aspx",
              770,386,
              "Building Application Status");
          }       
          else
            SetViewPage(this.PagePath + "/BuildingApplicationStatus.aspx");
        }
        else 
          throw new System.Exception(result.Description);
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }
      return result;
    }

    /// <summary>
    /// Empties the component list, dropping the loaded BuildingApplication, before the view closes.
    /// </summary>
    public void OnAPStatusClose()
    {
      CompList.Clear();
      CloseView();
    }

    public Result OnCheckStatus()
    {
      Result result = Result.Success;
      // Passes the name OnCheckApplicationStatus to CloseModalView. The method checks nothing
      // itself and always returns Success.
      CloseModalView("OnCheckApplicationStatus");
      return result;
    }
    
    public Result OnCheckApplicationStatus()
    {
      Result result = Result.Success;

      IBuildingApplication bldgApp = (IBuildingApplication)CompList.GetByID(m_APBLDG);
      
      if (bldgApp != null)
      {
        // Keys of 0 or 1 are skipped, and then Success is returned without opening the check
        // applet. Otherwise the applet receives true followed by the application key.
        if (bldgApp.BuildingApplicationKey > 1)
        {
          result = this.CallChildApplet("Welririx.CDR.Building.BldgCheckApplicationStatusApplet", null, 
            new object[]{true, bldgApp.BuildingApplicationKey});
        }
      }

      return result;
    }
    #endregion
  }
}
