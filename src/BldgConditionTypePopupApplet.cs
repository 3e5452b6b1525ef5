/*
 * Runs the condition type search for the popup, limited to one building application type and,
 * unless the effective-only box is unchecked, to types in effect today. The type key passes from
 * InitView(bool, int) to PerformSearch through this instance's session entry, which
 * CleanUpStateSettings removes.
 */
using System;

using Welririx.Core;
using Welririx.Core.Data;

using Welririx.Search;

using Welririx.UI;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	public class BldgConditionTypePopupApplet : SearchApplet
	{

		protected string SessionApplTypeKey
		{
			get{return ((Context)VContext).InstanceId + "_APPLTYPEKEY";}
		}

		#region InitView

		//this function has only to be overridden when custom initialization is required;
		public override Result InitView()
		{
			return InitView( true,  PagePath + "/BldgConditionTypePopup.ascx");
		}

		public Result InitView(bool modal)
		{
			return InitView( modal, true,  PagePath + "/BldgConditionTypePopup.ascx");
		}

		public Result InitView(bool modal, int nBldgApplTypeKey)
		{
			Result result     = InitView(modal);
			VContext.Session[this.SessionApplTypeKey] = nBldgApplTypeKey;
			return result;
		}
		#endregion
		
		/// <summary>
		/// Requires the key stored by InitView(bool, int), since unboxing a missing session value
		/// throws. An empty first criterion is dropped before the type filter is added.
		/// </summary>
		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{		
			Result result = Result.Success;
			
			//Create a new where collection
			int nBldgApplTypeKey = (int) VContext.Session[this.SessionApplTypeKey];
			
			if (wheres == null)
				wheres = new DBOperativeCollection();
			else if (wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
				wheres.RemoveAt(0);
			if (wheres != null) 
			{
				wheres.Add(new IDOperativeByCommonID ("CDR.Building", "ConditionType.ApplicationType.ApplicationTypeKey", ComparisonOperator.EqualsTo, nBldgApplTypeKey));
			
				
				string value = GetDecoratedName("cbEffectiveOnly");

				// The date filter also applies when the checkbox has no decorated name. A type
				// qualifies when its EffectiveDate is null or on or before today, and its
				// ExpireDate is null or after today; a type expiring today is excluded.
				if ( value == null ||  (bool) GetControlValue(value) )
				{
					String component     = "CDR.Building";
					String entity        = "ConditionType";

					DBOperativeCollection pwheres = new DBOperativeCollection();
						pwheres.Add(new IDOperativeByCommonID(component, entity + ".EffectiveDate", ComparisonOperator.IsNull, "null"));	
						pwheres.Add(new IDOperativeByCommonID(component, entity + ".EffectiveDate", ComparisonOperator.IsLessThanOrEqualTo, ServerApplication.GetDateToday()));
					wheres.Add(new IDOpNestCollection(pwheres, Concatinator.Or, Concatinator.And));

					DBOperativeCollection swheres = new DBOperativeCollection();
						swheres.Add(new IDOperativeByCommonID(component, entity + ".ExpireDate", ComparisonOperator.IsNull, "null"));	
						swheres.Add(new IDOperativeByCommonID(component, entity + ".ExpireDate", ComparisonOperator.IsGreaterThan, ServerApplication.GetDateToday()));
					wheres.Add(new IDOpNestCollection(swheres, Concatinator.Or, Concatinator.And));
				}
				
				result = base.PerformSearch(wheres, substitute);
			}
			return result;
		}		

		protected override void CleanUpStateSettings()
		{
			if ( VContext.Session != null && VContext.Session[this.SessionApplTypeKey] != null )
				VContext.Session.Remove(this.SessionApplTypeKey);

			base.CleanUpStateSettings();
		}
	}
}
