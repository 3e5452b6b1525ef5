using System;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;
namespace Welririx.CDR.Building
{
	/// <summary>
	/// The Milestone popup: lists the process states, of one application type where the caller gives one;
	/// the caller gets the grid's state, keyed by the milestone code.
	/// </summary>
	public class BldgProcessStatePopupApplet : SearchApplet
	{
		private const string m_PROCESSSTATE = "ApplicationProcessState";
		private const string m_APPLTYPEKEY = "BldgApplTypeKey";

		public BldgProcessStatePopupApplet():base()
		{
			SearchPerformToWindow = true;
		}

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/BldgProcessStatePopup.ascx";
			}
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// The type key is kept in state between requests. Clearing it with the rest keeps a
			// later opening from inheriting it.
			this.ClearStateValue(m_APPLTYPEKEY);
		}

		public Result InitView(bool modal, object applTypeKey)
		{
			// the Application Type Key of the caller, if any, restricts the milestones
			this.SaveStateValue(m_APPLTYPEKEY, Converter.CastToInt(applTypeKey));
			return base.InitView(modal, true, PageUrl, new DBOperativeCollection());
		}

		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			// Substring(1) drops the first character of PageUrl, which is the leading '/' where
			// PagePath begins with one.
			BusObjColl.Add(new BusObjPageItem(PageUrl.Substring(1), "Welririx.CDR.Building.ApplicationProcessState", m_PROCESSSTATE));
			return Result.Success;
		}

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			if (CompList != null)
			{
				// The list is cleared first, so it holds only the one ApplicationProcessState that
				// PerformSearch fills.
				CompList.Clear();
			}
			CompList.Add(NewComponent("Welririx.CDR.Building.ApplicationProcessState", this.Context.CurrentUser), m_PROCESSSTATE);
			return result;
		}

		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			// the milestone code typed in, of the caller's Application Type
			IApplicationProcessState state = CompList.GetById<IApplicationProcessState>(m_PROCESSSTATE);
			state.Code = GetControlValContaining<string>("ebCode");
			int applTypeKey = Converter.CastToInt(this.GetStateValue(m_APPLTYPEKEY));
			// A key of 1 or less leaves the type unset, so milestones of every type matching the
			// code are found.
			if (applTypeKey > 1)
			{
				state.ApplicationType.ApplicationTypeKey = applTypeKey;
			}
			return base.PerformSearch(wheres, substitute);
		}
	}
}
