using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;
namespace Welririx.CDR.Building
{
	/// <summary>
	/// The Work Type / Occupancy Type popup: lists the codes of a filter list, under the parent code the caller gives
	/// (the application type of a work type, the work type of an occupancy type); the caller gets the code selected.
	/// Given an application type and a work type, it lists the occupancy types of that work type under that type.
	/// </summary>
	public class BldgFilterCodePopupApplet : SearchApplet
	{
		private const string m_GROUPTYPE = "FilterGroupType";
		private const string m_PARENTCODE = "FilterParentCode";

		public BldgFilterCodePopupApplet():base()
		{
			SearchPerformToWindow = true;
		}

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/BldgFilterCodePopup.ascx";
			}
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue(m_GROUPTYPE);
			this.ClearStateValue(m_PARENTCODE);
		}

		public Result InitView(CDRFilterCodeGroupType groupType, object parentCode, object currentCode)
		{
			this.SaveStateValue(m_GROUPTYPE, groupType);
			// Trimmed, so a parent code of only spaces becomes empty and PerformSearch then lists
			// every code of the group.
			this.SaveStateValue(m_PARENTCODE, Converter.CastToString(parentCode).Trim());
			return base.InitView(true, true, PageUrl, new DBOperativeCollection());
		}

		// The occupancy types of the work type, where the work type is one of the application type's.
		public Result InitView(string applicationType, string workType, string currentCode)
		{
			this.SaveStateValue(m_GROUPTYPE, CDRFilterCodeGroupType.Occupancy);
			this.SaveStateValue(m_PARENTCODE, workType.Trim());
			// Whether the work type belongs to the application type is passed as the second
			// InitView argument. The other overload always passes true there.
			bool typesWorkType = CDRUtils.ValidateFilterCode(CDRProductFamily.Building, CDRFilterCodeGroupType.WorkType, applicationType, workType, CurrentUser);
			return base.InitView(true, typesWorkType, PageUrl, new DBOperativeCollection());
		}

		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			// the codes of the list, under the caller's parent code if it gave one
			if (wheres == null)
			{
				wheres = new DBOperativeCollection();
			}
			wheres.Add(new IDOperativeByCommonID("CDR", "FilterCode.GroupType", ComparisonOperator.Equals, this.GetStateValue(m_GROUPTYPE)));
			string parentCode = (string)this.GetStateValue(m_PARENTCODE);
			// Without a parent code, the search is limited only by the group type.
			if (parentCode.Length > 0)
			{
				wheres.Add(new IDOperativeByCommonID("CDR", "FilterCode.ParentCode", ComparisonOperator.Equals, parentCode));
			}
			return base.PerformSearch(wheres, substitute);
		}

		public override Result OnSelect()
		{
			// the caller gets the code of the row selected
			GridState state = (GridState)GetControlValueContaining("gdSearch");
			// With no row selected the view closes without a value.
			if (state.SelectedKey == null)
			{
				return CloseView();
			}
			return CloseView(Converter.CastToString(state.SelectedKey));
		}
	}
}
