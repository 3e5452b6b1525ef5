using Welririx.CDR;

namespace Welririx.CDR.Building
{
  /// <summary>
  /// This class is used to store the Key and ApplicationSiteOption enum 
  /// that is taken from the Xml File name
  /// </summary>
  public class SiteStruct
  {
    #region private member variables
    /// <summary>
    /// Starts at 1, not 0, so an instance whose Key is never set reports 1.
    /// </summary>
    private int _Key = 1;
    /// <summary>
    /// Until it is set, this holds the enum's zero value.
    /// </summary>
    private ApplicationSiteOption _SiteOption;
    #endregion
    
    #region Properties

    /// <summary>
    /// return the Key from the Xml file name
    /// </summary>
    public int Key
    {
      get{return _Key;}
      set{_Key = value;}
    }
    /// <summary>
    /// return the ApplicationSiteOption from Xml file name
    /// </summary>
    public ApplicationSiteOption SiteOption
    {
      get{return _SiteOption;}
      set{_SiteOption = value;}
    }

    #endregion
  }
}
