namespace Welririx.CDR.Building
{
  /// <summary>
  /// Used to track the tab which are loaded already
  /// This class also contains the properties that is
  /// used when the user click on first or next and 
  /// cancel button in the actFilter
  /// </summary>
  public class TabPageState
  {
    /// <summary>
    /// Constructor for the TabPageState
    /// </summary>
    public TabPageState()
    {
      // The constructor and later resets share one definition of the starting state, so a new flag
      // only needs to be cleared in ResetTabPages.
      ResetTabPages();
    }


    #region private member variables
    /// <summary>
    /// Each flag has a public setter, so callers can mark a single tab loaded or unloaded without
    /// resetting the others.
    /// </summary>
    private bool _SiteIsLoaded;
    private bool _ApplicantIsLoaded;
    private bool _DescriptionIsLoaded;
    private bool _ModelHomeIsLoaded;
    private bool _DetailsIsLoaded;
    #endregion
    
    #region Properties
    /// <summary>
    /// Return True if the Site panel is loaded already
    /// </summary>
   public bool SiteIsLoaded
   {
     get{return _SiteIsLoaded;}
     set{_SiteIsLoaded = value;}
   }
    /// <summary>
    /// Return True if the Applicant panel is loaded already
    /// </summary>
    public bool ApplicantIsLoaded
    {
      get{return _ApplicantIsLoaded;}
      set{_ApplicantIsLoaded = value;}
    }

    /// <summary>
    /// Return True if the Description panel is loaded already
    /// </summary>
    public bool DescriptionIsLoaded
    {
      get{return _DescriptionIsLoaded;}
      set{_DescriptionIsLoaded = value;}
    }

    /// <summary>
    /// Return True if the Model Home panel is loaded already
    /// </summary>
    public bool ModelHomeIsLoaded
    {
      get{return _ModelHomeIsLoaded;}
      set{_ModelHomeIsLoaded = value;}
    }

    /// <summary>
    /// Return True if the Costs and Fees panel is loaded already
    /// </summary>
    public bool DetailsIsLoaded
    {
      get{return _DetailsIsLoaded;}
      set{_DetailsIsLoaded = value;}
    }

    #endregion

    /// <summary>
    /// set all the IsRetrieved properties to false
    /// </summary>
    public void ResetTabPages()
    {
      // Every flag must be listed here. A flag left out keeps reporting true after a reset, for
      // example after the cancel action in the actFilter.
      _SiteIsLoaded = false;
      _ApplicantIsLoaded = false;
      _DescriptionIsLoaded = false;
      _ModelHomeIsLoaded = false;
      _DetailsIsLoaded = false;
      
    }   
  }
}
