/*
 * Declares one grid and fifteen grid columns as protected fields that ASP.NET binds to the user
 * control's markup by ID. Page_Load is empty, so this class neither loads data into the grid nor
 * changes its columns.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using System.Data.SqlClient;


namespace Welririx.Incident
{
	public class IncTypeViewer_Details : System.Web.UI.UserControl 
	{
		protected Welririx.UI.Web.Controls.GridColumn gcConditionKey;
		/// <summary>
		/// The numbered names are not in order here; for example, gridColumn2 is declared after
		/// gridColumn8. Match each field to its column by ID in the markup, not by position or
		/// number.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn6;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn7;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn8;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
		protected Welririx.UI.Web.Controls.Grid gridIncidentDetails;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
		protected Welririx.UI.Web.Controls.GridColumn gcCondition;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn11;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn12;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn9;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn10;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
