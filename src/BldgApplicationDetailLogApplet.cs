/*
 * Loads the log entries of one application detail and shows them in BldgApplicationDetailLog.aspx.
 * InitView creates an ApplicationDetail and its log collection, registers them as "Detail" and
 * "DetailLog", loads both by the given key and then opens the window. Exceptions are caught and
 * shown in an error box.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for BldgApplicationDetailLogApplet.
	/// </summary>
	public class BldgApplicationDetailLogApplet : ChildVisualApplet
	{
		#region Component Names
		const string m_DETAIL = "Detail";
		const string m_DETAILLOG = "DetailLog";
		#endregion

		#region SetDefaultValues
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			try
			{
				result = base.SetDefaultValues();
			}
			catch(Exception oExp)
			{
				// If errors, display the message.
				base.OpenErrorBox(oExp);
			}
			
			return result;
		}
		#endregion
		
		#region InitView
		public override Result InitView(object oKey)
		{
			Result result = Result.Success;
			try
			{
				string strKey = oKey.ToString();
				IApplicationDetail oWorkType = (IApplicationDetail) NewComponent("Welririx.CDR.Building.ApplicationDetail");
				IApplicationDetailLogCollection oWorkTypeLog = (IApplicationDetailLogCollection) NewComponent("Welririx.CDR.Building.ApplicationDetailLogCollection");

				if(oWorkType != null && oWorkTypeLog != null)
				{
					CompList.Add(oWorkType, m_DETAIL);
					CompList.Add(oWorkTypeLog, m_DETAILLOG);

					// An empty key skips both loads but still opens the window, while a
					// non-numeric key makes int.Parse throw into the catch.
					if(strKey.Length > 0)
					{
						oWorkType.ApplicationDetailKey = int.Parse(strKey);
						oWorkTypeLog.ApplicationDetail = int.Parse(strKey);

						result = oWorkType.LoadByKey();

						// The log loads only if the detail loaded successfully, and the result
						// returned is that of the last load, not of opening the window.
						if(result.IsSuccess)
						{
							result = oWorkTypeLog.Load();
						}
					}

					OpenWindow(PagePath + "/BldgApplicationDetailLog.aspx", 673, 536);
				}
			}
			catch(Exception oExp)
			{
				// If errors, display the message.
				base.OpenErrorBox(oExp);
			}

			return result;
		}
		#endregion
	}
}
