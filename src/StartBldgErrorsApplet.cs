/*
 * Shows building-application validation errors as rows in a modal grid. InitView saves a
 * primary-site label and a copy of three parallel error tables in state, then opens
 * StartBldgErrors.aspx. InitialLoad reads the tables back and adds one grid row per error, turning
 * each error code into a short field label through ValidationErrorsToString. CleanUpStateSettings
 * removes both state keys.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for StartBldgErrorsApplet.
	/// </summary>
	public class StartBldgErrorsApplet : ChildVisualApplet
	{
		public StartBldgErrorsApplet()
		{
		}

		/// <summary>
		/// ValidationErrorList is three parallel tables keyed by row index 0 to n-1: table 0 holds
		/// eValidationErrors codes, table 1 descriptions and table 2 details, with n taken from the
		/// count of table 0.
		/// </summary>
		public Result InitView(string sPrimarySite, Hashtable[] ValidationErrorList)
		{
            if (sPrimarySite != null)
            {
                SaveStateValue("PrimarySite", sPrimarySite);
            }
            else
            {
                // A null site name falls back to "address", so the PrimarySiteError label reads
                // "Primary address".
                SaveStateValue("PrimarySite", "address");
            }

			// Make a local copy of the array and store it in memory
			Hashtable[] ValidationErrorArray = new Hashtable[3] {new Hashtable(), new Hashtable(), new Hashtable()};
            // Only keys 0 to Count-1 of table 0 are copied from the first three tables, and a key
            // missing from table 1 or 2 is stored as null. A null list leaves the three empty
            // tables, which give an empty grid.
            if (ValidationErrorArray != null && ValidationErrorList != null)
            {
                int hashSize = ValidationErrorList[0].Count;
                for (int i = 0; i < hashSize; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        ValidationErrorArray[j][i] = ValidationErrorList[j][i];
                    }
                }
            }

			SaveStateValue("ValidationErrorList", ValidationErrorArray);

            return OpenModalWindow(PagePath + "/StartBldgErrors.aspx", 510, 336, "Building Application Errors");
        }

	    protected override void CleanUpStateSettings()
	    {
	        base.CleanUpStateSettings();

            ClearStateValue("ValidationErrorList");
            ClearStateValue("PrimarySite");
	    }

		protected override Result InitialLoad() 
		{
			Grid gdErrors = (Grid)FindControl(GetDecoratedName("gdErrors"));
			Hashtable[] errorList = (Hashtable[])GetStateValue("ValidationErrorList");

            if (gdErrors != null && errorList != null)
            {
                for (int i = 0; i < errorList[0].Count; i++)
                {
                    // The row id is the error's index, so rows follow the order of the keys 0 to
                    // n-1.
                    string rowId = gdErrors.AddRow(i.ToString());

                    string strDescription = errorList[1][i].ToString();
                    string strDetails = errorList[2][i].ToString();
                    // Details are appended only when non-empty: description "Missing" with details
                    // "lot 4" shows "Missing: lot 4", and with empty details just "Missing".
                    if (strDetails.Length > 0)
                    {
                        strDescription = strDescription + ": " + strDetails;
                    }
                    gdErrors.SetCellData(rowId, "colError", ValidationErrorsToString((BuildingApplet.eValidationErrors)errorList[0][i]));
                    gdErrors.SetCellData(rowId, "colDescription", strDescription);
                }
            }

            return Result.Success;
		}

		private string ValidationErrorsToString(BuildingApplet.eValidationErrors valError)
		{
            string siteProperty = GetStateValue("PrimarySite").ToString();
			string toWriteString = "Invalid Value";

            if (siteProperty == null) siteProperty = "address";

            // Any code not matched by one of these branches shows "Invalid Value".
            if (valError == BuildingApplet.eValidationErrors.ApplicationTypeError) toWriteString = "Application Type";
			else if (valError == BuildingApplet.eValidationErrors.ProjectNumberError) toWriteString = "Project #";
			else if (valError == BuildingApplet.eValidationErrors.PlanningNumberError) toWriteString = "Planning #";
			else if (valError == BuildingApplet.eValidationErrors.ApplicantError) toWriteString = "Applicant";
			else if (valError == BuildingApplet.eValidationErrors.InvalidJobEstimationError) toWriteString = "Valuation";
			else if (valError == BuildingApplet.eValidationErrors.ModelProjectError) toWriteString = "Model Project";
			else if (valError == BuildingApplet.eValidationErrors.PrimarySiteError) toWriteString = "Primary " + siteProperty;
			else if (valError == BuildingApplet.eValidationErrors.AssociatedSiteError) toWriteString = "Associated Site";
			else if (valError == BuildingApplet.eValidationErrors.ConstraintError) toWriteString = "Constraint";
			else if (valError == BuildingApplet.eValidationErrors.AgencyError) toWriteString = "Agency";
            else if (valError == BuildingApplet.eValidationErrors.ApplicationError) toWriteString = "Add Application";
			else toWriteString = "Invalid Value";
			
			return toWriteString;
		}
	}
}
