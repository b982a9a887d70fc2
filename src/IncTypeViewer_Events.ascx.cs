/*
 * Exposes a grid and four of its columns as protected fields bound to the markup by ID; the class
 * itself adds no behaviour.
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
	public class IncTypeViewer_Events : System.Web.UI.UserControl 
	{
		protected Welririx.UI.Web.Controls.Grid EventsGrid1;
		protected Welririx.UI.Web.Controls.GridColumn gdEventTypeKey;
		protected Welririx.UI.Web.Controls.GridColumn gcEvent;
		protected Welririx.UI.Web.Controls.GridColumn gcEventDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcDetail;

		/// <summary>
		/// This handler is empty, so the grid is never populated from this class.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
