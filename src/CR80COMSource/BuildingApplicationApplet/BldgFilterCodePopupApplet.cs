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
			this.SaveStateValue(m_PARENTCODE, Converter.CastToString(parentCode).Trim());
			return base.InitView(true, true, PageUrl, new DBOperativeCollection());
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
			if (state.SelectedKey == null)
			{
				return CloseView();
			}
			return CloseView(Converter.CastToString(state.SelectedKey));
		}
	}
}
