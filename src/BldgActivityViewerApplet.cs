using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Shows the review (inspection) of the key it is opened with, on a page of its own: the status check zooms into it
	/// from a review (inspection) row, and reloads the application when it closes.
	/// </summary>
	public abstract class BldgActivityViewerApplet<T> : ChildVisualApplet where T : BusinessComponent, new()
	{
		/// <summary>
		/// CompList key under which the loaded activity is kept for the viewer page.
		/// </summary>
		private const string m_Activity = "Activity";

		public override Result InitView(object key)
		{
			// The new() constraint on T is what allows creating it here.
			T activity = new T();
			activity.PrimaryKey = key;
			Result result = activity.LoadByKey();
			CompList.Add(activity, m_Activity);
			// The window opens even if LoadByKey fails. The combined Result carries that failure.
			return result + OpenWindow(PagePath + "/BldgActivityViewer.aspx", 500, 300);
		}
	}

	public class BldgReviewViewerApplet : BldgActivityViewerApplet<Review> { }

	public class BldgInspectionViewerApplet : BldgActivityViewerApplet<Inspection> { }
}
