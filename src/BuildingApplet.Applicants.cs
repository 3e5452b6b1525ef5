/*
 * Manages the applicants, site location, estimation and follow-up actions of a building
 * application held in CompList under m_CDRBUILDING. Adding or changing an applicant first settles
 * the primary applicant, then opens BldgApplicantEditApplet with two callbacks.
 * SaveApplicantValues snapshots the applicant collection into a temporary collection under
 * m_COMPID_TEMPAPPLICANTS. OnBldgApplicantEditSave rebuilds the application's applicants only when
 * that snapshot exists, re-caches the primary applicant under m_COMPID_PRIMARYAPPLICANT, and then
 * drops the snapshot. Map drawer events turn selected addresses, parcels, properties or assets
 * into site data. The estimation popup hands its picked key to NewAppSameInfo through the
 * "EstimationKey" state value.
 */
using Welririx.Core.Business;
using Welririx.Core;
using Welririx.Resources;
using Welririx.Property;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using System;
using System.Web.UI;
using System.Collections;
using Welririx.UI.Web.Controls;
using System.Web.UI.WebControls;
using Welririx.AssetManagement;
using Welririx.CDR;
using System.Collections.Generic;
namespace Welririx.CDR.Building
{
	public partial class BuildingApplet : Welririx.CDR.CDRStartApplicationAppletBase , ILocationBasedStartProcess
	{
        #region Events

        //Check for Responsible Account Holder Changed While Applying for a Bldg Applicatin
        protected override Result HasResponsibleAccountHolderChanged(ref bool hasRespAccountHolderChanged)
        {
            // The flag starts false and is set only when a cached primary applicant exists and the
            // application reports a responsible account holder; every other path returns with
            // false.
            Result retVal = Result.Success;
            hasRespAccountHolderChanged = false;
            IApplicant primaryApplicant;

            ICommonApplicant primaryappl = this.CompList.GetById<ICommonApplicant>(m_COMPID_PRIMARYAPPLICANT);
            IBuildingApplication bldgapp = this.CompList.GetById<IBuildingApplication>(m_CDRBUILDING);

            // With no primary applicant cached under m_COMPID_PRIMARYAPPLICANT, nothing is
            // compared and Success is returned.
            if (primaryappl != null)
            {
                retVal += bldgapp.Applicants.GetRespAccountHolder(out primaryApplicant);

                // A NoDataFound result means no responsible account holder is recorded, so the
                // flag stays false even though the call succeeded.
                if ((retVal.IsSuccess) && (!retVal.IsNoDataFound))
                {
                    // CompareApplicant reports a match, so its result is negated: a matching
                    // holder gives false and a different holder gives true.
                    hasRespAccountHolderChanged = !primaryappl.CompareApplicant(primaryApplicant as ICommonApplicant);
                }
            }
            return retVal;
        }

		#region "Applicant Applet"
		public Result OnApplicantModalClose()
		{
			// The modal view is closed before the applicant child applets are removed; only the
			// grid reload result is merged into the close result with +=.
			Result retVal = CloseView(false);
			RemoveApplicantChildApplets();
			//if the grid is not refreshed, a weird grid slection possible cause weird loading home page and error
			retVal += LoadApplicantsGrid();

			return retVal;
		}
		#endregion
		#region "button events to open up popup applet"

        /// <summary>
        /// Checks if primary applicant has empty values
        /// </summary>
        /// <returns>True if Primary has empty values</returns>
        private bool EmptyPrimaryApplicant()
        {
            // Starts as true and becomes false once any matching name control holds real text, so
            // having no matching controls at all counts as empty.
            bool emptyVal = true;
            IDictionaryEnumerator CtrlEnum = VContext.ControlValues.GetEnumerator();
            if (CtrlEnum != null)
            {
                while (CtrlEnum.MoveNext())
                {
                    string sKey = CtrlEnum.Key.ToString();
                    // The key is uppercased so the substring tests below ignore case, whatever
                    // casing the control IDs have.
                    sKey = sKey.ToUpper();

                    if ((sKey.ToUpper().Contains("UCCAPPLICANTSWAP")) && (sKey.ToUpper().Contains("NAME")))
                    {
                        string TempStr;
                        TempStr = CtrlEnum.Value.ToString();
                        // Only an empty string or a single space counts as blank; a value of two
                        // spaces, for example, marks the primary applicant as filled.
                        if ((TempStr.Length > 0) && (TempStr != " "))
                        {
                            emptyVal = false;
                        }
                    }
                }
            }
            return emptyVal;
        }
		
		public Result OnApplicantRowAdd()
		{
            Result result = Result.Success;

            // Child applets are validated first; both a failure and an Information-severity result
            // stop the add before the editor opens.
            result = ValidateChildApplets();
            if (result.IsSuccess == false || result.Severity == ResultSeverity.Information)
            {
                return result;
            }

			try
			{
				// The primary applicant must be settled successfully before the editor opens, so
				// the edit applet sees the current primary in the collection.
				result = SetPrimaryApplicant();
                if (result.IsSuccess)
				{
					MakeKey();
					IBuildingApplication BuildingApp = (IBuildingApplication) this.CompList.GetByID(m_CDRBUILDING);
					// Opens the applicant editor on the whole application with no applicant
					// argument. OnBldgApplicantEditSave is the save callback and
					// SaveApplicantValues is the snapshot callback.
					result = CallChildApplet("Welririx.CDR.Building.BldgApplicantEditApplet",
						new Welririx.UI.Web.Events.EventDelegate(OnBldgApplicantEditSave), 
						BuildingApp, new Welririx.UI.Web.Events.EventDelegate(SaveApplicantValues));
				}	
			} 
			catch (Exception exc)
			{
				// Any exception becomes an Error result with code 1, so the caller receives a
				// Result instead of an exception.
				result = new Result(1, ResultSeverity.Error, exc);
			}	
			
            return result;
		}

		/// <summary>
		/// This event handler method is called when the user clicks change on the grid row
		/// it opens up the Edit Applicant page in a modal applet 
		/// sending a BuildingApplication object as a parameter for popup applet Building Applicant page
		/// </summary>
		public Result OnApplicantRowChange(object key)
		{
			Result retVal = Result.Success;
            // Unlike the add handler, only an Information result ends the handler here; any other
            // validation outcome is replaced by the SetPrimaryApplicant result below.
            retVal = ValidateChildApplets();
            if (retVal.Severity == ResultSeverity.Information)
            {
                return retVal;
            }

            retVal = SetPrimaryApplicant();

            if (retVal.IsSuccess)
            {

                IBuildingApplication BuildingApp = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
                if (BuildingApp != null)
                {
                    IApplicant applicant = null;
                    // The grid row key is resolved to the applicant in the application's
                    // collection; a missing key leaves applicant null, and the editor does not
                    // open.
                    retVal = BuildingApp.Applicants.FindByKey<IApplicant>(key, ref applicant);

                    if ((retVal.IsSuccess) && (applicant != null))
                    {
                        // Same editor and callbacks as a row add, but the found applicant is
                        // passed before the application so the editor opens on that row.
                        retVal = CallChildApplet("Welririx.CDR.Building.BldgApplicantEditApplet",
                            new Welririx.UI.Web.Events.EventDelegate(OnBldgApplicantEditSave),
                            applicant, BuildingApp, new Welririx.UI.Web.Events.EventDelegate(SaveApplicantValues));
                    }
                }
            }
			return retVal;
		}

		public void OnApplicantRowDelete()
		{
            IBuildingApplication buildingApp = this.CompList.GetById<IBuildingApplication>(m_CDRBUILDING);
			// Deletion is handed to the shared generic DeleteApplicant, with the grid ID naming
			// which grid row selection to act on.
			DeleteApplicant<IApplicantCollection>(buildingApp.Applicants, "gBldgApplicantGrid");
		}
		
		public void OnBldgPrimaryCheckBoxSelect()
		{
			string strApplicantID = m_APBLDGAPL;
			// Marks the applicant held under m_APBLDGAPL as primary; if nothing is stored under
			// that ID, the checkbox has no effect.
			Welririx.CDR.Building.IApplicant tApplicant = (Welririx.CDR.Building.IApplicant) this.CompList.GetByID(strApplicantID);
			if (tApplicant != null)
			{
				tApplicant.IsPrimaryApplicant = true;
			}
		}

		public void OnBldgPrimaryCheckBoxDeselect()
		{
			string strApplicantID = m_APBLDGAPL;
			// Mirror of the select handler: clears the primary flag on the applicant under
			// m_APBLDGAPL, if one is held.
			Welririx.CDR.Building.IApplicant tApplicant = (Welririx.CDR.Building.IApplicant) this.CompList.GetByID(strApplicantID);
			if (tApplicant != null)
			{
				tApplicant.IsPrimaryApplicant = false;
			}		
		}

		private Result SetEnhancedComponents(AgencyPageExtensionColl coll)
		{
			// Only the Result of the last RemoveAgencyChildren call survives, because each call
			// overwrites retVal.
			Result retVal = Result.Success;
			
			foreach (AgencyPageExtension tempColl in coll)
			{
				Welririx.Core.Business.Component tparentComp = tempColl.ParentComponent as Welririx.Core.Business.Component;
				if (tparentComp != null)    
				//if the child component is null then the extension is declared at the second level agency page. remove the second level component.
				{
					// Only extensions without a child component are handled. Extensions whose
					// parent is not a Component, or that already have a child, are left unchanged.
					if (tempColl.ChildComponent == null)
					{                       
						// The loop does not break, so when several children are
						// IEnhancedComponent, the last one enumerated becomes the extension's
						// ChildComponent.
						foreach (System.Collections.DictionaryEntry chidOne in ((Welririx.Core.Business.Component) tparentComp).Children)
						{
							if (chidOne.Value is IEnhancedComponent)
							{
								tempColl.ChildComponent = (Welririx.Core.Business.IComponent) chidOne.Value;
							}
						}
						// The agency children are removed after the enhanced child reference has
						// been captured, so the extension still points to it.
						retVal = tparentComp.RemoveAgencyChildren();                                        
					}
				}

			}
			return retVal;
		}


        public Result OnCheckApplicationStatus()
        {
            Result result = Result.Success;
            IBuildingApplication app = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
            // A key above 1 marks a saved application; for keys 0 or 1, or with no application,
            // nothing opens and Success is returned.
            if (app != null && app.BuildingApplicationKey > 1)
            {
                // The status applet receives true followed by the application key as its
                // arguments, and no close callback is registered.
                result = base.CallChildApplet("Welririx.CDR.Building.BldgCheckApplicationStatusApplet",
                    null, new object[] { true, app.BuildingApplicationKey });
            }

            return result;
        }

        public Result NewApp()
        {
            Result result = Result.Success;

            // Outside popup mode the applet first goes home, then opens a fresh BuildingApplet
            // that inherits the current popup flag.
            if (!IsPopup)
            {
                OnHomeClick();
            }

            result = CallChildApplet("Welririx.CDR.Building.BuildingApplet", null, IsPopup);

            return result;
        }

        public Result OnApplicationInfoViewer()
        {
            Result result = Result.Success;
            IBuildingApplication app = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
            // Same saved-application test as the status check: the viewer opens only for a key
            // above 1.
            if (app != null && app.BuildingApplicationKey > 1)
            {
                result = base.CallChildApplet("Welririx.CDR.Building.BldgApplicationViewerApplet",
                    null, app.BuildingApplicationKey);
            }

            return result;
        }

        public Result PayFee()
        {
            Result result = Result.Success;
            IBuildingApplication app = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
            // Fee payment opens only for a saved application and receives just its key.
            if (app != null && app.BuildingApplicationKey > 1)
            {
                result = base.CallChildApplet("Welririx.CDR.Building.BldgFeePayApplet",
                    null, app.BuildingApplicationKey);
            }

            return result;
        }
		#endregion

        #endregion	

         #region override methods
        protected override Result GetAgencyPageExtension(out AgencyPageExtensionColl coll, out string linkedPageName)
        {
            // Pure pass-through to the base implementation, with no added behaviour.
            return base.GetAgencyPageExtension(out coll, out linkedPageName);
        }

		/// <summary>
		/// This event handler method is called when the popup applicant page save button is clicked.
		/// it checks for the required questions and saves the new applicants
		/// </summary>
		public Result OnApplicantFinishClick()
		{
            Result result = Result.Success;
			ValidatePageControls();
			IBuildingApplication buildApp = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
			if (buildApp != null)
			{
                // ValidatePrimaryApplicant places the validated primary applicant into the
                // collection, or flags it as a duplicate.
                result = ValidatePrimaryApplicant();
                if (result.IsSuccess)
                {
                    // A duplicate comes back as a successful result with Information severity,
                    // recognised here only by the exact description text set in
                    // ValidatePrimaryApplicant.
                    if (result.Severity == ResultSeverity.Information && result.Description == "Duplicate Applicant")
                    {
                        string desc = "";
                        // The localized text under "PriApplDuplicate" is used when found;
                        // otherwise the fixed English fallback is shown beside the ebCapacityType
                        // control.
                        Result messageResult = LoadLocalString(ref desc, "PriApplDuplicate");
                        if (messageResult.IsNoDataFound)
                        {
                            desc = "Duplicate of primary applicant";
                        }
                        SetValidationMessage("ebCapacityType", desc);
                    }

                    #region "Custom Validate"

                    object retval = null;
                    // Every agency's CustomValidate event runs with the application as its
                    // argument. Its Result replaces the earlier one, so the method returns the
                    // agency outcome.
                    result = ServerApplication.InvokeAllAgencyEvents(
                                    "Welririx.CDR.Building.BuildingApplication",
                                    "CustomValidate",
                                    base.CurrentUser,
                                    ref retval,
                                    new object[] { buildApp });
                    #endregion

                    #region "For Loop to remove invalid applicants"
                    //does not add incomplete applicants in grid, this has been handled in AddArea
                    if (buildApp.Applicants.Count > 0)
                    {
                        // Incomplete applicants are gathered first and removed in a second loop,
                        // so the collection is not changed while the foreach enumerates it.
                        ArrayList removeapps = new ArrayList();
                        // First identify the incomplete applicants
                        foreach (IApplicant tApp in buildApp.Applicants)
                        {
                            // A ContactKey of 1 or less means no saved contact, matching the "> 1"
                            // tests used for saved keys elsewhere.
                            if (tApp.Contact.ContactKey <= 1)
                            {
                                removeapps.Add(tApp);
                            }
                        }


                        // Now remove the incomplete objects
                        foreach (Object theAppl in removeapps)
                        {
                            buildApp.Applicants.Remove((IApplicant)theAppl);
                        }
                    }

                    #endregion
                }
			}
			return result;
        }

        /// <summary>
        /// Copy popup applet data (1 row only) to local collection
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public Result SaveApplicantValues(params object[] args)
        {
            // The args are ignored. The method only copies the current applicants into a new
            // collection, so later edits can be rebuilt from this snapshot.
            Result result = Result.Success;

            IBuildingApplication build = this.CompList.GetById<IBuildingApplication>(m_CDRBUILDING);
            if (build != null)
            {
                IApplicantCollection tempApplicants = NewComponent<IApplicantCollection>();
                if (tempApplicants != null)
                {
                    tempApplicants.CopyFrom(build.Applicants);
                    // OnBldgApplicantEditSave reads the snapshot back from this ID and then
                    // removes it.
                    CompList.Add(tempApplicants, m_COMPID_TEMPAPPLICANTS);
                }
            }
            return result;
        }

        /// <summary>
        ///  this event handler method is called when the bldg popup applicant page save button is clicked.
        ///  it checks for the required questions and saves the new applicants
        /// </summary>
        /// 
        public Result OnBldgApplicantEditSave(params object[] args)
		{
			Result result = Result.Success;

			IBuildingApplication build = this.CompList.GetById<IBuildingApplication>(m_CDRBUILDING);
            IApplicantCollection tempApplicants = this.CompList.GetById<IApplicantCollection>(m_COMPID_TEMPAPPLICANTS);

			// Without both the application and the snapshot, the collection is left untouched and
			// only the grid is reloaded.
			if ((build != null) && (tempApplicants != null)) 
			{
				ICommonApplicant primaryAppl = null;

                // The collection is cleared and refilled from the snapshot, and each applicant's
                // back-reference is pointed at this application. Only the Clear result gates the
                // primary lookup; Add results are not checked.
                result = build.Applicants.Clear();
                foreach (IApplicant applicant in tempApplicants)
                {
                    applicant.BuildingApplication = build;
                    build.Applicants.Add(applicant);
                }

                if (result.IsSuccess)
                {
                    // The primary applicant is read through the shared ICommonApplication
                    // interface, so it comes back as an ICommonApplicant.
                    result = ((ICommonApplication)build).GetPrimaryApplicant(ref primaryAppl);
                }
		
                if (result.IsSuccess && primaryAppl != null)
                {
                    // Removing before adding replaces the cached primary applicant under the same
                    // ID instead of leaving the old entry in place.
                    this.CompList.RemoveByID(m_COMPID_PRIMARYAPPLICANT);
                    this.CompList.Add(primaryAppl, m_COMPID_PRIMARYAPPLICANT);

                    // When a contact control child is present, it is reloaded with the new
                    // primary's contact key so the displayed contact follows the change.
                    VisualDelegate childApplicantContact = this.FindChild("Welririx.Resources.ContactControlApplet");
                    if (childApplicantContact != null)
                    {
                        result = CallChildApplet(childApplicantContact, "LoadContact", ((IApplicant)primaryAppl).Contact.ContactKey);
                    }
                }
                else
                {
                    // Set the first person in the applicant list as the accountholder if he/she is not the accountholder already
                    result = ResetAccountHolder((ICommonApplication)build, m_COMPID_PRIMARYAPPLICANT);
                }

                // The snapshot is dropped so the next edit takes a fresh copy.
                this.CompList.RemoveByID(m_COMPID_TEMPAPPLICANTS);
			}
            // The grid reloads on every path, and its result is merged into whatever the save
            // produced.
            result += LoadApplicantsGrid();
			return result;
        }

		/// <summary>
		/// This event handler method is called when the message for the foundling applicants on
		/// the popup page is Continue. This basically loads all the relavent controls on the
		/// foundling applicant page
		/// </summary>
		public void OnApplicantMsgContinueClick()
		{
			IApplicant gApplicants		= (IApplicant)this.CompList.GetByID(m_APBLDGAPL);
            // A new, blank Applicant component is created; the applicant under m_APBLDGAPL is read
            // only for its contact key.
            IApplicant gApplicants2 = (IApplicant)ServerApplication.NewComponent("Welririx.CDR.Building.Applicant", null, CurrentUser);
			// Collection work happens only when the held applicant has a saved contact (key above
			// 1).
			if ((gApplicants2 != null) && (gApplicants.Contact.ContactKey > 1))
			{
				bool retstatus = AddToCollection(gApplicants2);
				if (retstatus)
				{
					// When AddToCollection succeeds, the held applicant and its contact are
					// cleared, ready for the next entry.
					gApplicants.Clear();
					gApplicants.Contact.Clear();
				}
			}
			// The grid reload and child applet removal run whether or not anything was added.
			LoadApplicantsGrid();
			RemoveApplicantChildApplets();
		}


        #region Private methods

        private Result ValidatePrimaryApplicant()
        {
            Result result = Result.Success;
            IBuildingApplication app = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
            IApplicant primaryApplicant = (IApplicant)this.CompList.GetByID(m_COMPID_PRIMARYAPPLICANT);
            // A fresh Applicant serves as a placeholder until the collection's current primary, if
            // any, is found below.
            IApplicant tempprimary = (IApplicant)this.NewComponent("Welririx.CDR.Building.Applicant");

            if (app != null && primaryApplicant != null && tempprimary != null)
            {
                string cId = "";
                string[] Bindings = { "", "" };
                // The cached applicant is flagged primary before validation, so the binding and
                // duplicate check treat it as the primary.
                primaryApplicant.IsPrimaryApplicant = true;

                cId = "Welririx.Resources.ContactControlApplet";
                Bindings[0] = "PrimaryApplicant.Contact.ContactKey";
                Bindings[1] = "PrimaryApplicant.Contact";
                // Searches for the contact control child bound to either the contact key or the
                // contact itself; the loop stops at the first such delegate.
                if (this.ChildDelegates.Count > 0)
                {
                    VisualDelegate childAppletDelegate;
                    foreach (VisualDelegate tchildAppletDelegate in this.ChildDelegates)
                    {
                        if (tchildAppletDelegate.Moniker == cId)
                        {
                            if ((tchildAppletDelegate.Bind == Bindings[0]) || (tchildAppletDelegate.Bind == Bindings[1]))
                            {
                                childAppletDelegate = (VisualDelegate)tchildAppletDelegate;

                                // now check for valid Applicant Data. The post back data may not have been updated
                                result = CallChildApplet(childAppletDelegate, "OnValidate");
                                if (result.IsSuccess == false)
                                {
                                    break;
                                }

                                // The child's PrimaryKey is written into the bound property, such
                                // as PrimaryApplicant.Contact.ContactKey, so the component carries
                                // the contact chosen on the page.
                                this.SetComponentProperty(childAppletDelegate.Bind, this.GetDelegateProperty(childAppletDelegate, "PrimaryKey"));
                                break;
                            }
                        }
                    }
                }


                // Validation is successful. Continue ...

                bool duplicateApplicant = false;

                if (result.IsSuccess)
                {
                    // The existing primary's ApplicantKey is copied onto the cached primary so
                    // both stand for the same row. For example, key 10 in the collection becomes
                    // key 10 on the cached applicant.
                    foreach (IApplicant tApp in app.Applicants)
                    {
                        if (tApp.IsPrimaryApplicant)
                        {
                            primaryApplicant.ApplicantKey = tApp.ApplicantKey;
                            break;
                        }
                    }

                    // A duplicate returns at once with code 3510004 and Information severity.
                    // OnApplicantFinishClick recognises this by its description.
                    duplicateApplicant = CheckDuplicateApplicant(primaryApplicant);
                    if (duplicateApplicant)
                    {
                        result += new Result(3510004, ResultSeverity.Information, "Duplicate Applicant");
                        return result;
                    }
                    else
                    {
                        // The placeholder is cleared, then replaced by the collection's current
                        // primary when one exists.
                        tempprimary.Clear();
                        foreach (IApplicant tApp in app.Applicants)
                        {
                            if (tApp.IsPrimaryApplicant)
                            {
                                tempprimary = tApp;
                                break;
                            }
                        }

                        // The old primary is removed only when it has a saved contact, so the new
                        // primary takes its place.
                        if (tempprimary.Contact.ContactKey > 1)
                        {
                            // Remove from collection
                            result += app.Applicants.Remove(tempprimary);
                        }
                    }
                }

                // The cached primary is added back only when validation passed, it is not a
                // duplicate, and it has a saved contact. Example: old primary with contact 55 is
                // removed, then the cached one with contact 77 is added under key 10.
                if (result.IsSuccess && duplicateApplicant == false)
                {

                    primaryApplicant.IsPrimaryApplicant = true;
                    if (primaryApplicant.Contact.ContactKey > 1)
                    {
                        // Add
                        app.Applicants.Add(primaryApplicant);
                    }
                }
            }
            return result;
        }
        #endregion	

        #region SiteLocation

        /// <summary>
        /// Event Invoked from Map Drawer control. This event will read the selected addresses and auto fill an address in the applio page
        /// </summary>
        /// <param name="complist"></param>
        /// <returns></returns>
        public Result OnSelectFromMapDrawer(ComponentList complist)
        {
            Result result = Result.Success;
            IBuildingApplication app = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);

            System.Collections.IDictionaryEnumerator myEnumerator = complist.GetEnumerator() as System.Collections.IDictionaryEnumerator;
            // Each entry in the passed list is turned into its own associated property and handed
            // on separately.
            if (myEnumerator != null)
            {
                while (myEnumerator.MoveNext())
                {
                    object[] info = new object[1];
                    IComponent selectedComp = myEnumerator.Value as IComponent;
                    // A new associated property is created for each entry, even for entries that
                    // turn out not to be components.
                    IAssociatedProperty assocProp = this.NewComponent<IAssociatedProperty>();
                    if (selectedComp != null)
                    {
                        if (selectedComp is IAddress)
                        {
                            assocProp.Address.AddressKey = ((IAddress)selectedComp).AddressKey;
                            assocProp.Type = ApplicationSiteOption.Address;
                        }
                        else if (selectedComp is IParcel)
                        {
                            assocProp.Parcel.ParcelKey = ((IParcel)selectedComp).ParcelKey;
                            assocProp.Type = ApplicationSiteOption.Parcel;
                        }
                        else if (selectedComp is IPropertyInformation)
                        {
                            assocProp.Property.PropertyKey = ((IPropertyInformation)selectedComp).PropertyKey;
                            assocProp.Type = ApplicationSiteOption.Property;
                        }
                        else if (selectedComp is IBaseAsset && HasAsset)
                        {
                            assocProp.Asset.AssetKey = ((IBaseAsset)selectedComp).AssetKey;
                            assocProp.Type = ApplicationSiteOption.Asset;
                        }
                        info[0] = assocProp;
                        // The property is delivered through the same handler the association popup
                        // uses, as a one-element info array.
                        this.OnAssocPopupClosed(info);
                    }
                    else
                    {
                        // A non-component entry shows a message, and the loop goes on to the next
                        // entry.
                        OpenMessageBox("Unable to get Component from the CompList.");
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Event Invoked from Map Drawer control. This event will read the removed selected addresses and auto delete the association with the building application
        /// </summary>
        /// <param name="complist"></param>
        /// <returns></returns>
        public Result OnRemoveFromMapDrawer(ComponentList complist)
        {
            Result result = Result.Success;
            IBuildingApplication app = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);

            System.Collections.IDictionaryEnumerator myEnumerator = complist.GetEnumerator() as System.Collections.IDictionaryEnumerator;
            // A single deletion collection is shared by all entries in the passed list.
            IAssociatedPropertyCollection assocPropsToDel = (IAssociatedPropertyCollection)this.NewComponent("Welririx.CDR.Building.AssociatedPropertyCollection");
            if (myEnumerator != null)
            {
                while (myEnumerator.MoveNext())
                {
                    IComponent selectedComp = myEnumerator.Value as IComponent;
                    if (selectedComp != null)
                    {

                        // An association matches when its site type and the selected component's
                        // type agree and their keys are equal.
                        foreach (IAssociatedProperty assocProp in app.AssociatedProperties)
                        {
                            switch (assocProp.Type)
                            {
                                case ApplicationSiteOption.Address:
                                    if ((selectedComp is IAddress) && assocProp.Address.AddressKey == ((IAddress)selectedComp).AddressKey)
                                    {
                                        assocPropsToDel.Add(assocProp);
                                    }
                                    break;
                                case ApplicationSiteOption.Parcel:
                                    if ((selectedComp is IParcel) && assocProp.Parcel.ParcelKey == ((IParcel)selectedComp).ParcelKey)
                                    {
                                        assocPropsToDel.Add(assocProp);
                                    }
                                    break;
                                case ApplicationSiteOption.Property:
                                    if ((selectedComp is IPropertyInformation) && assocProp.Property.PropertyKey == ((IPropertyInformation)selectedComp).PropertyKey)
                                    {
                                        assocPropsToDel.Add(assocProp);
                                    }
                                    break;
                                case ApplicationSiteOption.Asset:
                                    if ((selectedComp is IBaseAsset) && assocProp.Asset.AssetKey == ((IBaseAsset)selectedComp).AssetKey)
                                    {
                                        assocPropsToDel.Add(assocProp);
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        OpenMessageBox("Unable to get BuildingApplication from the CompList.");
                    }

                    // Removal happens outside the foreach over AssociatedProperties, so that
                    // collection is not changed while it is enumerated.
                    foreach (IAssociatedProperty assocProp in assocPropsToDel)
                    {
                        app.AssociatedProperties.Remove(assocProp);
                    }
                    // Removal and the grid refresh run once per entry. Matches accumulate, so
                    // later passes call Remove again with earlier matches, and result keeps only
                    // the last refresh.
                    result = RefreshAssocPropGrid();
                }
            }
            return result;
        }

        public Result OnMapDrawerSetLocationXY(double X, double Y)
        {
            Result result = Result.Success;
            IBuildingApplication BuildingApp = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
            if (BuildingApp != null)
            {
                // The coordinates are stored as given with no range check; with no application
                // held, the call does nothing and still succeeds.
                BuildingApp.XCoordinate = X;
                BuildingApp.YCoordinate = Y;
            }
            return result;
        }

        public Result OnMapDrawerSetLocation(IComponent SelectedComp)
        {
            Result result = Result.Success;
            IBuildingApplication BuildingApp = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
            if (BuildingApp != null)
            {
                // Only a loaded component whose primary key is an int above 1 changes the site;
                // any other input skips straight to the tab reset below.
                if ((SelectedComp != null) && (SelectedComp.IsLoaded) && (SelectedComp.PrimaryKey is int) && Welririx.Core.Converter.CastToInt(SelectedComp.PrimaryKey)>1)
                {
                    // All existing site data is cleared first, so only the newly selected kind of
                    // site remains set.
                    result = ClearAllSiteInformation();
                    if (result.IsSuccess)
                    {
                        if (SelectedComp is IAddress)
                        {
                            // The key goes onto the matching sub-component, and the ddbSiteType
                            // dropdown is set to the same site kind.
                            BuildingApp.Address.PrimaryKey = SelectedComp.PrimaryKey;
                            result = this.SetControlValue(this.GetDecoratedName("ddbSiteType"), "address");
                        }
                        else if (SelectedComp is IParcel)
                        {
                            BuildingApp.Parcel.PrimaryKey = SelectedComp.PrimaryKey;
                            result = this.SetControlValue(this.GetDecoratedName("ddbSiteType"), "parcel");
                        }
                        else if (SelectedComp is IPropertyInformation)
                        {
                            BuildingApp.Property.PrimaryKey = SelectedComp.PrimaryKey;
                            result = this.SetControlValue(this.GetDecoratedName("ddbSiteType"), "property");
                        }
                        else if (SelectedComp is IBaseAsset)
                        {
                            // An asset without HasAsset leaves the site cleared with nothing set,
                            // yet the site rule and linked location still run.
                            if (HasAsset)
                            {
                                BuildingApp.Asset.PrimaryKey = SelectedComp.PrimaryKey;
                                result = this.SetControlValue(this.GetDecoratedName("ddbSiteType"), "asset");
                            }
                        }
                        else
                        { 
                            // An unrecognised component type returns here after the site was
                            // already cleared, which also skips the tab reset below.
                            return result; 
                        }
                        this.OnSelectSiteRule();
                        this.FillLinkedLocation();
                    }
                }
            }
            else
            {
                OpenMessageBox("Unable to get BuildingApplication from the CompList.");
            }

            // The loaded flags are reset so the site and applicant tabs rebuild from the new
            // location.
            TabPageState state = this.GetStateValue("TabPageState") as TabPageState;
            if (state != null)
            {
                state.SiteIsLoaded = false;
                state.ApplicantIsLoaded = false;
            }
            string currState = (string)this.GetStateValue(m_CurrentTab);
            if (currState != null)
            {
                // Maps the current outer tab to the matching page of the tpApplInfo tab control.
                // For example, "tpgSites" becomes "tpgApplSites".
                switch (currState)
                {
                    case "tpgSites":
                        this.SetCurrentTab(this.GetDecoratedName("tpApplInfo"), "tpgApplSites");
                        break;
                    case "tpgContacts":
                        this.SetCurrentTab(this.GetDecoratedName("tpApplInfo"), "tpgApplApplicants");
                        break;
                }
            }

            return result;
        }
        #endregion SiteLocation
		#endregion

        #region Edit/Delete Pro

        public Result OnEstimationPopup()
        {
            Result retVal = Result.Success;
            // The popup arguments are true and the application type key; the key stays null when
            // no application is held.
            object[] pInfo	= new object[2];

            pInfo[0]		= true;

            IBuildingApplication app	= (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
            if (app != null)
            {
                pInfo[1]	= app.ApplicationType.ApplicationTypeKey;
            }

            // The control that opened the popup is recorded in session, so EstimationPopupClosed
            // knows which control receives the selected name.
            VContext.Session[this.SessionPopupSource] = VContext.SourceID;

            retVal = CallChildApplet("Welririx.CDR.Building.BldgEstimatedValuationPopupApplet", 
                new EventDelegate(EstimationPopupClosed), pInfo);

            return retVal;
        }

        public Result EstimationPopupClosed(params object[] info)
        {
            // Only a GridState result is read; any other close result still clears the session
            // entry and runs OnEstimationChange.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string pVisualCompID = (string)VContext.Session[SessionPopupSource];
                    GridState pState = info[0] as GridState;
                    if (pState != null && pState.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridRow row in pState.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                // Cells whose column control has no ID are skipped.
                                if (((Control)cell.Column).ID != null)
                                {
                                    if (cell.Column.Bind.CompareTo("EstimatedValuation.EstimatedValuationKey") == 0)
                                    {
                                        // The key cell is parsed with int.Parse and saved as
                                        // "EstimationKey" even when it is 1 or less;
                                        // NewAppSameInfo reads it later.
                                        int pEstimatedValuationKey = int.Parse(cell.Value.ToString());
                                        SaveStateValue("EstimationKey", pEstimatedValuationKey);
                                        // Only a key above 1 loads the valuation and copies its
                                        // details onto the application, recording the copy and the
                                        // valuation's name in state.
                                        if (pEstimatedValuationKey > 1)
                                        {
                                            IBuildingApplication app = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
                                            IEstimatedValuation pEstimatedValuation =
                                                    (IEstimatedValuation)ServerApplication.NewComponent("Welririx.CDR.Building.EstimatedValuation", null, CurrentUser);

                                            if (pEstimatedValuation != null)
                                            {
                                                pEstimatedValuation.EstimatedValuationKey = pEstimatedValuationKey;
                                                pEstimatedValuation.LoadByKey();
                                                pEstimatedValuation.CopyEstimatedValuationDetails(app);
                                                SaveStateValue("ValuationCopied", true);
                                                SaveStateValue("EstimationName", pEstimatedValuation.Name);
                                            }
                                        }
                                    }
                                    else if (cell.Column.Bind.CompareTo("EstimatedValuation.Name") == 0)
                                    {
                                        // The selected name is written into the control recorded
                                        // when the popup opened.
                                        SetControlValue(pVisualCompID, cell.Value.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The session entry is removed on every path, and the estimation change handler always
            // runs afterwards.
            VContext.Session.Remove(SessionPopupSource);
            return OnEstimationChange();
        }
        #endregion

        #region "newEntityCopy"
        public Result NewAppSameInfo()
        {
            Result result = Result.Success;
            IBuildingApplication app = (IBuildingApplication)this.CompList.GetByID(m_CDRBUILDING);
            // Copying is offered only for a saved application, a key above 1; otherwise Success is
            // returned and nothing opens.
            if (app != null && app.BuildingApplicationKey > 1)
            {
                // We need to reload the app. 
                result = app.LoadByKey();

                if ((result.IsSuccess) && (!result.IsNoDataFound))
                {
                    // Details come from the "DetailCollection" state value when present, else from
                    // a new empty collection; plan copies are handled the same way from CompList.
                    IApplicationDetailCollection cDetails = (IApplicationDetailCollection)GetStateValue("DetailCollection");
                    if (cDetails == null)
                        cDetails = (IApplicationDetailCollection)this.NewComponent("Welririx.CDR.Building.ApplicationDetailCollection");
                    IPlanCopyCollection planCopies = (IPlanCopyCollection)CompList.GetByID(m_COMPID_PLANCOPIES);
                    if (planCopies == null)
                        planCopies = (IPlanCopyCollection)this.NewComponent("Welririx.CDR.PlanCopyCollection");
                    // Reads the estimation key that EstimationPopupClosed saved in state.
                    int estimationKey = (int)GetStateValue("EstimationKey");
                    CopyEnhancedCompDetails copy = new CopyEnhancedCompDetails(this);
                    // The start details are copied into cDetails, but this Result is overwritten
                    // by the applet call on the next line.
                    result = copy.CopyStartDetails<IApplicationDetailTypeCollection>(cDetails, app.ApplicationDetails, true);
                    // A new BuildingApplet opens with the popup flag, the reloaded application,
                    // the copied details, the estimation key and the plan copies, in that order.
                    result = CallChildApplet("Welririx.CDR.Building.BuildingApplet", null, IsPopup, app, cDetails, estimationKey, planCopies);
                }
            }

            return result;
        }
        #endregion
    }
}
