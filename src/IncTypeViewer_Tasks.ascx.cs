/*
 * Exposes a grid and four of its columns as protected fields bound by ID. Two field names repeat
 * those in the constraints viewer, which is harmless because the classes are separate.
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
	public class IncTypeViewer_Tasks : System.Web.UI.UserControl 
	{
		protected Welririx.UI.Web.Controls.GridColumn gdTaskKey;
		protected Welririx.UI.Web.Controls.GridColumn gcComments;
		protected Welririx.UI.Web.Controls.Grid TasksGrid1;
		protected Welririx.UI.Web.Controls.GridColumn gcTask;
		protected Welririx.UI.Web.Controls.GridColumn gcTaskDescription;

		protected void Page_Load(object sender, System.EventArgs e)
		{

		}
	}
}
