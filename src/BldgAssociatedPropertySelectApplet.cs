/*
 * Lets the user pick one site for an application and hands it to the parent. InitView stores an
 * AssociatedProperty in the component list, either the one passed in or a new one preset to
 * Address. InitialLoad fills the ID box from it, and the OK handler loads the site of the chosen
 * type into that same component before closing with it.
 */
using System;

using Welririx.CDR;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Building
{
    /// <summary>
    /// Picks one site of an application: its type (address, parcel or property) and its ID, and hands the parent the
    /// AssociatedProperty. Given an AssociatedProperty, it changes that one.
    /// </summary>
    public class BldgAssociatedPropertySelectApplet : ChildVisualApplet
    {
        #region Business Object
        /// <summary>
        /// Component-list ID under which InitView stores the AssociatedProperty that InitialLoad
        /// and both handlers read back.
        /// </summary>
        private const string m_ASSOCPROP = "AssociatedProperty";
        #endregion

        public override Result InitView(object objKey)
        {
            Result res = Result.Success;
            try
            {
                // Any key that is not an IAssociatedProperty, null included, is treated as adding
                // a new site.
                IAssociatedProperty oAssocProp = objKey as IAssociatedProperty;
                if (oAssocProp == null)
                {
                    oAssocProp = NewComponent<IAssociatedProperty>();
                    oAssocProp.Type = ApplicationSiteOption.Address;
                }
                CompList.Add(oAssocProp, m_ASSOCPROP);
                res = OpenWindow(PagePath + "/BldgAssociatedPropertySelect.aspx", 500, 250);
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return res;
        }

        protected override Result InitialLoad()
        {
            IAssociatedProperty oAssocProp = (IAssociatedProperty)CompList.GetByID(m_ASSOCPROP);
            string strSiteID = "";
            switch (oAssocProp.Type)
            {
                case ApplicationSiteOption.Address:
                    // An address is shown by its key, but only when the key is above 1; a key of 0
                    // or 1 leaves the box empty.
                    strSiteID = oAssocProp.Address.AddressKey > 1 ? oAssocProp.Address.AddressKey.ToString() : "";
                    break;
                case ApplicationSiteOption.Parcel:
                    strSiteID = oAssocProp.Parcel.ParcelID;
                    break;
                case ApplicationSiteOption.Property:
                    strSiteID = oAssocProp.Property.PropertyID;
                    break;
            }
            return SetControlValue("ebSiteID", strSiteID);
        }

        #region Event Handlers
        /// <summary>
        /// Finds the site of the type chosen by its ID (an address by its key) and returns it to the parent.
        /// </summary>
        public Result OnAssocPropSelectOk()
        {
            Result res = Result.Success;
            IAssociatedProperty oAssocProp = (IAssociatedProperty)CompList.GetByID(m_ASSOCPROP);
            string strSiteID = (string)GetControlValue("ebSiteID");

            switch (oAssocProp.Type)
            {
                case ApplicationSiteOption.Address:
                    // The text is cast to an int key, so an address is found by its key while
                    // parcels and properties are found by their ID strings.
                    oAssocProp.Address.AddressKey = Converter.CastToInt(strSiteID);
                    res = oAssocProp.Address.LoadByKey();
                    break;
                case ApplicationSiteOption.Parcel:
                    oAssocProp.Parcel.ParcelID = strSiteID;
                    res = oAssocProp.Parcel.LoadByID();
                    break;
                case ApplicationSiteOption.Property:
                    oAssocProp.Property.PropertyID = strSiteID;
                    res = oAssocProp.Property.LoadByID();
                    break;
                default:
                    res = Result.NoDataFound;
                    break;
            }

            // Only a load that succeeded and found a row closes the view. A failure or NoDataFound
            // keeps the view open with the message, which names the site type in lower case.
            if (res.IsSuccess && !res.IsNoDataFound)
            {
                res = CloseView(oAssocProp);
            }
            else
            {
                SetValidationMessage("ebSiteID", "There is no " + Converter.CastToString(oAssocProp.Type).ToLower() + " with this ID.");
            }
            return res;
        }

        public Result OnAssocPropSelectCancel()
        {
            // Closes with an array holding one null, where OK closes with the AssociatedProperty.
            return CloseView(new object[] { null });
        }
        #endregion
    }
}
