/*
 * Exposes an edit box and a group box as protected fields bound to the markup by ID; Page_Load is
 * empty.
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
	public class IncTypeViewer_Info : System.Web.UI.UserControl 
	{
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
