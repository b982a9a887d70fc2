/*
 * Exposes two labels, a grid and four of its columns as protected fields bound by ID. The class
 * has no handlers beyond the empty Page_Load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Welririx.Incident
{
	public class IncidentViewer_Tasks : System.Web.UI.UserControl 
	{
		/// <summary>
		/// These two labels are plain fields; no click or other handler for them is defined in this
		/// class.
		/// </summary>
		protected Welririx.UI.Web.Controls.Label lblCompleteAllTasks;
		protected Welririx.UI.Web.Controls.Label lblCompleteSelectedTasks;
		protected Welririx.UI.Web.Controls.Grid gIncidentTasks;
		protected Welririx.UI.Web.Controls.GridColumn gcTaskInfoKey;
		protected Welririx.UI.Web.Controls.GridColumn gcTaskCode;
		protected Welririx.UI.Web.Controls.GridColumn gcTaskDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcCompletedDate;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
