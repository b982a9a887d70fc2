/*
 * Exposes one grid and six of its columns as protected fields, so code can reach the markup
 * controls with the same IDs; the class never fills or changes the grid itself.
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
	public class IncTypeViewer_Constraints : System.Web.UI.UserControl 
	{
		protected Welririx.UI.Web.Controls.GridColumn gdTaskKey;
		protected Welririx.UI.Web.Controls.GridColumn gcComments;
		protected Welririx.UI.Web.Controls.Grid IncidentTypeConstraintGrid;
		protected Welririx.UI.Web.Controls.GridColumn gcWorkFlowItemID;
		protected Welririx.UI.Web.Controls.GridColumn gcWorkFlowItem;
		protected Welririx.UI.Web.Controls.GridColumn gcCreateOption;
		protected Welririx.UI.Web.Controls.GridColumn gcEditOption;


		/// <summary>
		/// This handler is empty, so nothing is loaded or bound here on any request.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
