/*
 * Declares the condition formula popup form: a grid with a display-name column and an
 * internal-name column, plus a navigation bar. ConditionFormulaPopupApplet fills the grid by
 * casting its Page to this class and going through SelectionGrid.
 */
#region constructors and destructors
namespace Welririx.Incident
{
	using System;
	
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.UI.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.WebControls.WebParts;
	using Welririx.UI.Web.Controls;
	using Welririx.Inspection;
	using Welririx.AssetManagement;
	using Welririx.Permit;

	#region public class ConditionFormulaPopup
	/// <summary>
	/// Program generated Web Form.
	/// </summary>
    public class ConditionFormulaPopup : Welririx.UI.Web.Controls.Page
	{   
		#region public members
		protected System.Web.UI.HtmlControls.HtmlForm CondFrmlaPopup;
		/// <summary>
		/// Holds one row per event handler. The column names dispName and intName are the same as
		/// the DataTable columns the applet builds, and the applet makes intName the key column.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid CalcGrid;
		protected Welririx.UI.Web.Controls.GridColumn dispName;
		protected Welririx.UI.Web.Controls.GridColumn intName;
		protected Welririx.UI.Web.Controls.NavigationBar PageNavBar;

		#endregion public members
		#region Web page events
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
		#endregion Web page events

        #region exposed properties
        /// <summary>
        /// Exposes the protected CalcGrid so the applet can add data and set the key column and
        /// access IDs.
        /// </summary>
        public Grid SelectionGrid
        {
            get { return this.CalcGrid; }
        }
        #endregion exposed properties
        
	}
	#endregion public class ConditionFormulaPopup

}
#endregion constructors and destructors
