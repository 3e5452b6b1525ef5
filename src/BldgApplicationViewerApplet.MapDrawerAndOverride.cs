/*
 * Turns a list of selected components into associated sites for the building application viewer,
 * opens a supervisor override for the loaded building application, and gives the base applet that
 * application's underlying application record. Each selected component becomes an associated
 * property and is passed to the same handler that runs when the association popup closes. The
 * override and the record lookup both fetch the building application from the component list under
 * the same ID, so it must already have been added there.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.Property;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;
using Welririx.CDR.Building;
using Welririx.AssetManagement;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// This applet displays all information related to the
	/// Building Application viewer.
	/// </summary>
	public partial class BldgApplicationViewerApplet : ApplicationViewerBaseApplet
	{
        /// <summary>
        /// Result codes
        /// </summary>
        public enum CustomResultCodes
		{
			GridStateIsNull				= 0,
			ComponentFromCompListIsNull = 1
		}
        string m_BuildingApp = "ProjectBuildingApplication";
        string m_BldgPlanApp = "BuildingPlanningApplication";
        /// <summary>
        /// Both URL fields start as empty strings rather than null, so string operations on them do
        /// not throw before they are assigned.
        /// </summary>
        string m_PageURL = "";
        string m_PropertyTabURL = "";
        string m_KeyFromPopup = "KeyFromPopup";

        #region Event Handlers



        public Result OnSelectAssocSitesFromMapDrawer(ComponentList complist)
        {
            Result result = Result.Success;
            // The list is walked as a dictionary and only each entry's Value is used; the cast
            // throws InvalidCastException if the enumerator is not a dictionary enumerator.
            System.Collections.IDictionaryEnumerator enumer = (System.Collections.IDictionaryEnumerator)complist.GetEnumerator();
            if (enumer != null)
            {
                while (enumer.MoveNext())
                {
                    object[] objArray = new object[1];
                    IComponent comp = enumer.Value as IComponent;
                    // A new associated property is created for each entry, so every selected
                    // component produces its own record.
                    IAssociatedProperty asst = NewComponent<IAssociatedProperty>();
                    if (comp != null)
                    {
                        // The type checks run in this order, so a component that implements more
                        // than one of these interfaces is recorded by its first match; for
                        // example, an address that is also a parcel becomes an Address site.
                        if (comp is IAddress)
                        {
                            asst.Address.AddressKey = ((IAddress)comp).AddressKey;
                            asst.Type = ApplicationSiteOption.Address;
                        }
                        else if (comp is IParcel)
                        {
                            asst.Parcel.ParcelKey = ((IParcel)comp).ParcelKey;
                            asst.Type = ApplicationSiteOption.Parcel;
                        }
                        else if (comp is IPropertyInformation)
                        {
                            asst.Property.PropertyKey = ((IPropertyInformation)comp).PropertyKey;
                            asst.Type = ApplicationSiteOption.Property;
                        }
                        else if (comp is IAsset)
                        {
                            asst.Asset.AssetKey = ((IAsset)comp).AssetKey;
                            asst.Type = ApplicationSiteOption.Asset;
                        }
                        // The property is wrapped in a one-element array because the popup-closed
                        // handler takes the object array a popup returns, and the handler is
                        // called once per component.
                        objArray[0] = asst;
                        this.OnAssocPopupClosed(objArray);
                    }
                    else
                    {
                        // A null value, or one that is not an IComponent, only shows a message,
                        // and the loop moves on to the next entry.
                        this.OpenMessageBox("Unable to get the Component from the CompList.");
                    }
                }
            }
            return result;
        }

        public Result OnSupervisorOverride()
        {
            Result result = Result.Success;
            IBuildingApplication bldgappl = (IBuildingApplication)this.CompList.GetByID(m_APPL);

            // Keys of 1 or less are skipped without a message; for example, a key of 1 returns
            // Success and opens nothing.
            if (bldgappl != null && bldgappl.BuildingApplicationKey > 1)
            {
                IApplicationProcessState nextstate;
                // The status from fetching the next state is later replaced by the child-applet or
                // message result, so only the nextstate value decides which branch runs.
                result = bldgappl.GetNextProcessState(out nextstate);
                if (nextstate != null && !bldgappl.ProcessState.IsCompletedProcessState)
                {
                    // The child applet receives the application key and gets OnApplicationReload
                    // as its callback, so the viewer reloads after the override.
                    result = CallChildApplet("Welririx.CDR.Building.BldgSupervisorOverrideApplet", new EventDelegate(this.OnApplicationReload), new object[] { bldgappl.BuildingApplicationKey });
                }
                else
                {
                    // This message is shown when there is no next state or when the current state
                    // is already a completed one.
                    string message = "";
                    message = LoadLocalString("OverrideNextStateNotAvailable");
                    result = OpenMessageBox(message);
                }
            }
            return result;
        }


         protected override IApplication GetCDRApplicationObject()
         {
            Result result = Result.Success;
            IBuildingApplication bldgappl = (IBuildingApplication)this.CompList.GetByID(m_APPL);
            if (bldgappl != null)
            {
                // Returns the general application record held by the building application, or null
                // when nothing is stored under that ID.
                return bldgappl.Application;
            }
            else
            {
                return null;
            }
         }

        #endregion Event Handlers
	}
}
