/*
 * Declares a user control that exposes a label, a grid and eighteen grid columns to code-behind as
 * protected fields, which ASP.NET fills from the matching controls in the markup; Page_Load is
 * empty, so the control adds no behaviour of its own when it loads.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;


namespace BusinessLicenseInspectionApplet
{
    #region Overviews
    /// <History_START>
    ///     Table: 
    ///     Modified: Wednesday, January 21, 2004 9:00:58 AM [UID: admin  Name: System Administrator]
    /// </History_END>
    #endregion
    public class LicenseInspectionHistory : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.Label recordResultsLink;
        /// <summary>
        /// Each control field here is set only when the markup has a control with exactly the same
        /// ID; otherwise it stays null, so code that reads it must check first.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid historyGrid;

        #region Grid Column Constants
        protected Welririx.UI.Web.Controls.GridColumn gcKey;
        protected Welririx.UI.Web.Controls.GridColumn gcType;
        protected Welririx.UI.Web.Controls.GridColumn gcTypeNo;
        protected Welririx.UI.Web.Controls.GridColumn gcPartial;
        protected Welririx.UI.Web.Controls.GridColumn gcResult;				
		protected Welririx.UI.Web.Controls.GridColumn	gcResultDate; 
		protected Welririx.UI.Web.Controls.GridColumn	gcResultBy;				
		/// <summary>
		/// Uses a gd prefix, unlike the gc fields around it, so the markup column needs this exact
		/// ID to bind.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn	gdAssignedTo; 
        protected Welririx.UI.Web.Controls.GridColumn gcCallDateTime;
        protected Welririx.UI.Web.Controls.GridColumn gcCallBy;
        protected Welririx.UI.Web.Controls.GridColumn gcScheduleDate;
        protected Welririx.UI.Web.Controls.GridColumn gcScheduledBy;  
        protected Welririx.UI.Web.Controls.GridColumn gcTimePreference;
        protected Welririx.UI.Web.Controls.GridColumn gcInspectedBy;
        protected Welririx.UI.Web.Controls.GridColumn gcStartDateTime;
        protected Welririx.UI.Web.Controls.GridColumn gcCompletedDateTime;
        protected Welririx.UI.Web.Controls.GridColumn gcLocation;
        protected Welririx.UI.Web.Controls.GridColumn gcComments;
        #endregion

        /// <summary>
        /// Does nothing, so the control loads no data by itself.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
