using System;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;

using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Base for the condition type popup. ASP.NET assigns the protected control fields from the
	/// markup, and this class adds no search logic of its own.
	/// </summary>
	public abstract class BldgConditionTypePopup : System.Web.UI.UserControl
    {
		protected EditBox ebConditionType;
		protected EditBox ebDesc;
		protected SearchGridLayout SearchGridLayout1;
		/// <summary>
		/// The applet looks this checkbox up by the name cbEffectiveOnly, so renaming it makes the
		/// effective-date filter always apply.
		/// </summary>
		protected Welririx.UI.Web.Controls.CheckBox cbEffectiveOnly;
		protected Grid gdSearch;

        private void Page_Load(object sender, System.EventArgs e)
        {  
        }

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            // Page_Load is attached before base.OnInit, so it is registered well before Load is
            // raised.
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        ///    Required method for Designer support - do not modify
        ///    the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
			this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

	}
}
