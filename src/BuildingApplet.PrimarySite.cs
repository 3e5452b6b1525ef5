/*
 * Prepares the start page for a new building application, either from a list of chosen sites, from
 * a single asset key, or from an application type plus an asset, and lets the copy overload hand
 * off to a wider overload. The overloads with bodies here first reset the DataMiner start flag and
 * the tab page state in applet state. They then write the site onto the building component fetched
 * from CompList, and finally go to StartBuildingApplication.aspx in a new window or in the current
 * view. The primary site is held as a type word in PrimarySite and as a "type_key" string in
 * PrimarySiteKey, which LastSiteKey mirrors. The private helpers work out that type word from the
 * template setup's property option or from whichever site key on the building component is above
 * 1.
 */
using System;
using System.Collections;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;
using Welririx.AssetManagement;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Provides application agents to build a building application.
	/// </summary>
	public partial class BuildingApplet : CDRStartApplicationAppletBase, ILocationBasedStartProcess
    {
        #region ILocationBasedStart Members

        /// <summary>
        /// Has two modes. When propList holds more than one entry and isCreateMultiple is false,
        /// every entry becomes an associated property and the template setup picks the primary site
        /// type. Otherwise the first enumerated entry becomes the primary site and the keys of
        /// later entries are collected by site type. The chain of fill, state and navigation steps
        /// afterwards stops at the first failing Result, and that Result is returned.
        /// </summary>
        public Result InitView(Welririx.Core.Business.ComponentList propList, bool isCreateMultiple, bool openNewWindow)
        {
            Result result = Result.Success;

            // isFirstRow is really "first row already taken": it turns true once the first entry
            // has been handled, and later entries then only have their keys collected; ide numbers
            // the associated properties starting at 1.
            string propType = "address";
            bool isFirstRow = false;
            int ide = 1;

            // Maps each ApplicationSiteOption to the list of secondary site keys of that type; it
            // is saved to state only after both fill calls succeed.
            System.Collections.Hashtable htPropKeys = new System.Collections.Hashtable();
            ArrayList paKeys = new ArrayList();
            ArrayList addKeys = new ArrayList();
            ArrayList proKeys = new ArrayList();
            ArrayList asKeys = new ArrayList();

            // enforce the uninitialized state of the DataMiner start flag
            SaveStateValue(DATAMINERFLAG, false);

            // A fresh TabPageState replaces whatever a previous start left in state.
            TabPageState oTabPageState = new TabPageState();
            SaveStateValue("TabPageState", oTabPageState);

            // Both branches below write into this component, so the single-site and multi-site
            // paths share the same building object.
            IBuildingApplication oBldg = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);

            //if more than one site is specified for a single application, add each one as an associated property
            if (propList.Count > 1 && !isCreateMultiple)
            {
                // If no template setup component exists, PrimarySite keeps whatever value it
                // already had in state.
                ITemplateSetup occTour = (ITemplateSetup)CompList.GetByID(m_TEMPLATESETUP);
                if (occTour != null)
                {
                    // Defaults to "address" when PropertyOption matches none of the four options
                    // tested below.
                    PrimarySite = "address";
                    if (occTour.PropertyOption == ApplicationSiteOption.Address)
                        PrimarySite = "address";
                    else if (occTour.PropertyOption == ApplicationSiteOption.Parcel)
                        PrimarySite = "parcel";
                    else if (occTour.PropertyOption == ApplicationSiteOption.Property)
                        PrimarySite = "property";
                    else if (occTour.PropertyOption == ApplicationSiteOption.Asset)
                        PrimarySite = "asset";
                }

                foreach (System.Collections.DictionaryEntry de in propList)
                {
                    IAssociatedProperty objAssociate = this.NewComponent<IAssociatedProperty>();
                    if (objAssociate != null)
                    {
                        if (de.Value is IParcel)
                        {
                            objAssociate.Parcel.ParcelKey = ((IParcel)de.Value).ParcelKey;
                            objAssociate.Type = ApplicationSiteOption.Parcel;
                        }
                        else if (de.Value is IAddress)
                        {
                            objAssociate.Address.AddressKey = ((IAddress)de.Value).AddressKey;
                            objAssociate.Type = ApplicationSiteOption.Address;
                        }
                        else if (de.Value is IPropertyInformation)
                        {
                            objAssociate.Property.PropertyKey = ((IPropertyInformation)de.Value).PropertyKey;
                            objAssociate.Type = ApplicationSiteOption.Property;
                        }
                        else if (de.Value is IAsset || de.Value is IBaseAsset)
                        {
                            // IBaseAsset is tested first, so a value that implements both
                            // interfaces supplies its IBaseAsset key.
                            if (de.Value is IBaseAsset)
                                objAssociate.Asset.AssetKey = ((IBaseAsset)de.Value).AssetKey;
                            else
                                objAssociate.Asset.AssetKey = ((IAsset)de.Value).AssetKey;
                            objAssociate.Type = ApplicationSiteOption.Asset;
                        }

                        // Keys follow enumeration order: with three sites the associated
                        // properties get keys 1, 2 and 3. Each one is flagged as not being a
                        // linked location.
                        objAssociate.AssociatedPropertyKey = ide;
                        objAssociate.isLinkedLocation = false;
                        ide++;
                        oBldg.AssociatedProperties.Add(objAssociate);
                    }
                }

                // The suffix is the literal "_1", not a site key; for example a template option of
                // Parcel gives "parcel_1" whatever site types were passed in.
                PrimarySiteKey = PrimarySite + "_1";
            }
            else
            {
                // Covers a single site, an empty list, or group creation. For example, entries
                // address 10, parcel 20 and address 30 give PrimarySiteKey "address_10", addKeys
                // [30] and paKeys [20]. With an empty list no primary site is set here.
                foreach (System.Collections.DictionaryEntry de in propList)
                {
                    if (de.Value is IParcel)
                    {
                        if (isFirstRow)
                        {
                            paKeys.Add(((IParcel)de.Value).ParcelKey);
                        }
                        else
                        {
                            propType = "parcel";
                            PrimarySite = propType;
                            oBldg.Parcel = (IParcel)de.Value;
                            PrimarySiteKey = PrimarySite + "_" + oBldg.Parcel.ParcelKey.ToString();
                        }
                    }
                    else if (de.Value is IAddress)
                    {
                        if (isFirstRow)
                        {
                            addKeys.Add(((IAddress)de.Value).AddressKey);
                        }
                        else
                        {
                            propType = "address";
                            PrimarySite = propType;
                            oBldg.Address = (IAddress)de.Value;
                            PrimarySiteKey = PrimarySite + "_" + oBldg.Address.AddressKey.ToString();
                        }
                    }
                    else if (de.Value is IPropertyInformation)
                    {
                        if (isFirstRow)
                        {
                            proKeys.Add(((IPropertyInformation)de.Value).PropertyKey);
                        }
                        else
                        {
                            propType = "property";
                            PrimarySite = propType;
                            oBldg.Property = (IPropertyInformation)de.Value;
                            PrimarySiteKey = PrimarySite + "_" + oBldg.Property.PropertyKey.ToString();
                        }
                    }
                    else if (de.Value is IAsset || de.Value is IBaseAsset)
                    {
                        // The initial 1 is always overwritten by one of the two branches below.
                        int assetKey = 1;
                        if (de.Value is IBaseAsset)
                            assetKey = ((IBaseAsset)de.Value).AssetKey;
                        else
                            assetKey = ((IAsset)de.Value).AssetKey;

                        if (isFirstRow)
                        {
                            asKeys.Add(assetKey);
                        }
                        else
                        {
                            propType = "asset";
                            PrimarySite = propType;
                            // Unlike the other site types, the asset is set by key on the existing
                            // Asset object instead of replacing the object reference.
                            oBldg.Asset.AssetKey = assetKey;
                            PrimarySiteKey = PrimarySite + "_" + oBldg.Asset.AssetKey.ToString();
                        }
                    }

                    // Flips after the first entry even if its value matched none of the site
                    // types, in which case no primary site is taken from the list.
                    if (!isFirstRow)
                        isFirstRow = true;
                }
            }

            if (result.IsSuccess)
            {

                // Owners of the primary site are filled only after the linked properties load
                // successfully.
                result = oBldg.FillLinkedProperties();

                if (result.IsSuccess)
                {
                    result = oBldg.FillPrimarySiteCurrentOwners();
                    if (result.IsSuccess)
                    {
                        // The primary applicant is reset to a General applicant before any flagged
                        // applicant's details are copied onto it.
                        IApplicant primaryApplicant = (IApplicant)CompList.GetByID(m_COMPID_PRIMARYAPPLICANT);
                        if (primaryApplicant != null)
                        {
                            primaryApplicant.Clear();
                            primaryApplicant.ApplicantType = BuildingApplicantType.General;
                        }

                        // Copies the details of every applicant flagged as primary; if several are
                        // flagged, the last one enumerated wins.
                        foreach (IApplicant objApplicant in oBldg.Applicants)
                        {
                            if (objApplicant.IsPrimaryApplicant)
                            {
                                primaryApplicant.ApplicantType = objApplicant.ApplicantType;
                                primaryApplicant.Capacity = objApplicant.Capacity;
                                primaryApplicant.Comments = objApplicant.Comments;
                                primaryApplicant.Contact = objApplicant.Contact;
                                primaryApplicant.EffectiveDate = objApplicant.EffectiveDate;
                                primaryApplicant.ExpireDate = objApplicant.ExpireDate;
                                primaryApplicant.IsPrimaryApplicant = objApplicant.IsPrimaryApplicant;
                                primaryApplicant.IsRespAccountHolder = objApplicant.IsRespAccountHolder;
                            }
                        }

                        // All four lists are always stored, possibly empty; in the multi-site
                        // branch they all stay empty because sites go to AssociatedProperties
                        // instead.
                        htPropKeys.Add(ApplicationSiteOption.Parcel, paKeys);
                        htPropKeys.Add(ApplicationSiteOption.Address, addKeys);
                        htPropKeys.Add(ApplicationSiteOption.Property, proKeys);
                        htPropKeys.Add(ApplicationSiteOption.Asset, asKeys);
                        SaveStateValue("htPropKeys", htPropKeys);
                        //store information as 'State'
                        SaveStateValue("isGroup", isCreateMultiple);
                        // LastSiteKey starts equal to the primary site key, so later site changes
                        // have a baseline to compare with.
                        LastSiteKey = PrimarySiteKey;
                        AddCurrentPage("StartBuildingApplication.aspx");
                        // Both targets are the same page; only the delivery differs, with the
                        // popup sized 932 by 736.
                        if (openNewWindow)
                            result = OpenWindow(PagePath + "/StartBuildingApplication.aspx", 932, 736);
                        else
                            result = SetViewPage(PagePath + "/StartBuildingApplication.aspx");
                        // Cleared once navigation has been attempted, whether or not navigation
                        // succeeded.
                        SaveStateValue("EstimationName", "");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Starts from a single asset. It sets the asset key on the building component when the
        /// component exists and fills the linked location for that asset, then navigates. It marks
        /// the applet as a popup that has an asset, and HasAsset lets SetInitPrimarySite pick the
        /// asset branch. PrimarySiteKey is not set here.
        /// </summary>
        public Result InitView(int iAssetKey, bool bWndOpen)
        {
            Result result = Result.Success;

            // enforce the uninitialized state of the DataMiner start flag
            SaveStateValue(DATAMINERFLAG, false);

            TabPageState oTabPageState = new TabPageState();
            SaveStateValue("TabPageState", oTabPageState);

            PrimarySite = "asset";

            IBuildingApplication Bapp = (IBuildingApplication)CompList.GetByID(m_CDRBUILDING);
            if (Bapp != null)
            {
                Bapp.Asset.AssetKey = iAssetKey;
            }

            // Replaces the initial Success; the navigation results below are added onto this
            // Result with its + operator rather than overwriting it.
            result = FillLinkedLocation(ApplicationSiteOption.Asset, iAssetKey);

            if (bWndOpen)
                result += OpenWindow(PagePath + "/StartBuildingApplication.aspx", 932, 736);
            else
                result += SetViewPage(PagePath + "/StartBuildingApplication.aspx");

            
            AddCurrentPage("StartBuildingApplication.aspx");

            SaveStateValue("EstimationName", "");

            // These flags are set whatever the fill and navigation results were.
            IsPopup = true;
            HasAsset = true;

            return result;
        }
        

        /// <summary>
        /// Starts from an asset and a preselected application type. When the building component is
        /// missing, nothing is opened and Success is returned.
        /// </summary>
        public Result InitView(string sAppType, int iAssetKey)
        {
            Result result = Result.Success;
            // enforce the uninitialized state of the DataMiner start flag
            SaveStateValue(DATAMINERFLAG, false);

            TabPageState oTabPageState = new TabPageState();
            SaveStateValue("TabPageState", oTabPageState);


            IBuildingApplication Bapp = CompList.GetById<IBuildingApplication>(m_CDRBUILDING);

            if (Bapp != null)
            {
                // Always opens the start page in a new window, because bWndOpen is passed as true.
                result = InitView(iAssetKey, true);
                if (result.IsSuccess)
                {
                    IApplicationType ap = base.NewComponent<IApplicationType>();
                    if (ap != null)
                    {
                        ap.ApplicationType = sAppType;
                        // From here the returned Result is this load's outcome, not the navigation
                        // result from the call above.
                        result = ap.LoadByID();
                        // A successful load that found no row leaves the building's application
                        // type key unchanged.
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            Bapp.ApplicationType.ApplicationTypeKey = ap.ApplicationTypeKey;
                            // Sets the asset key again next to the type key, matching what the
                            // asset overload already wrote.
                            Bapp.Asset.AssetKey = iAssetKey;
                        }
                    }

                }
            }



            return result;
        }
        #endregion

        #region private method

        /// <summary>
        /// Set the primary site. 
        /// </summary>
        /// <param name="propType"></param>
        /// <returns></returns>
        private Result SetPrimarySite(ref string propType)
        {
            Result result = Result.Success;
            ITemplateSetup cpt = (ITemplateSetup)CompList.GetByID(m_TEMPLATESETUP);
            if (cpt != null)
            {
                if (cpt.PropertyOption == ApplicationSiteOption.Address)
                    propType = "address";
                else if (cpt.PropertyOption == ApplicationSiteOption.Parcel)
                    propType = "parcel";
                else if (cpt.PropertyOption == ApplicationSiteOption.Property)
                    propType = "property";
                else if (cpt.PropertyOption == ApplicationSiteOption.Asset)
                    propType = "asset";

            }
            return result;

        }

        /// <summary>
        /// Set initial _PrimarySite
        /// </summary>
        private Result SetInitPrimarySite(IBuildingApplication oBldg)
        {
            Result result = Result.Success;
            SiteStruct curSite = new SiteStruct();
            //set initial _PrimarySite
            if (oBldg.Address.AddressKey > 1)
            {
                PrimarySite = "address";
                PrimarySiteKey = PrimarySite + "_" + oBldg.Address.AddressKey.ToString();
                curSite.SiteOption = ApplicationSiteOption.Address;
                curSite.Key = oBldg.Address.AddressKey;
            }
            else if (oBldg.Parcel.ParcelKey > 1)
            {
                PrimarySite = "parcel";
                PrimarySiteKey = PrimarySite + "_" + oBldg.Parcel.ParcelKey.ToString();
                curSite.SiteOption = ApplicationSiteOption.Parcel;
                curSite.Key = oBldg.Parcel.ParcelKey;
            }
            else if (oBldg.Property.PropertyKey > 1)
            {
                PrimarySite = "property";
                PrimarySiteKey = PrimarySite + "_" + oBldg.Property.PropertyKey.ToString();
                curSite.SiteOption = ApplicationSiteOption.Property;
                curSite.Key = oBldg.Property.PropertyKey;
            }
            else if (oBldg.Asset.AssetKey > 1 && HasAsset)
            {
                PrimarySite = "asset";
                PrimarySiteKey = PrimarySite + "_" + oBldg.Asset.AssetKey.ToString();
                curSite.SiteOption = ApplicationSiteOption.Asset;
                curSite.Key = oBldg.Asset.AssetKey;
            }
            else
            {
                ITemplateSetup cpt = CompList.GetById<ITemplateSetup>(m_TEMPLATESETUP);
                // Defaults to "address" when the template option matches none of the four options
                // tested below.
                PrimarySite = "address";
                if (cpt.PropertyOption == ApplicationSiteOption.Address)
                    PrimarySite = "address";
                else if (cpt.PropertyOption == ApplicationSiteOption.Parcel)
                    PrimarySite = "parcel";
                else if (cpt.PropertyOption == ApplicationSiteOption.Property)
                    PrimarySite = "property";
                else if (cpt.PropertyOption == ApplicationSiteOption.Asset)
                    PrimarySite = "asset";

                PrimarySiteKey = PrimarySite + "_1";
            }

            LastSiteKey = PrimarySiteKey;
            // LastEnteredSite is stored only when one of the four key branches filled curSite with
            // a key above 1; otherwise any stale LastEnteredSite is removed from state.
            if (curSite.Key > 1)
                LastEnteredSite = curSite;
            else
                this.ClearStateValue("LastEnteredSite");

            return result;
        }


        /// <summary>
        /// Starts a new building application as a copy of an existing one.
        /// </summary>
        /// <param name="copyApp">Building application being copied</param>
        /// <param name="copiedDetails">Copied application details</param>
        /// <param name="nEstimateKey">Estimate key</param>
        /// <param name="objCopiedPlanCopies">Copied plan copies</param>
        public Result InitView(IBuildingApplication copyApp, IApplicationDetailCollection copiedDetails, int nEstimateKey, IPlanCopyCollection objCopiedPlanCopies)
        {
            // Passes false as the extra leading argument of the wider overload and forwards every
            // other argument unchanged.
            return InitView(false, copyApp, copiedDetails, nEstimateKey, objCopiedPlanCopies);
        }

        #endregion
    }
}
