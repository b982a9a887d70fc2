/*
 * Declares the grid and its columns for a user control that lists an incident's assets. Each asset
 * row has columns for the asset, its involvement, where it was sent and its replacement, plus a
 * key column. ASP.NET binds each field to the markup control with the same ID, and Page_Load is
 * empty.
 */
using System;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.Incident
{
	/// <summary>
	///		Incident Viewer Asset.
	/// </summary>
	public class IncidentViewer_Assets : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gAssetsGrid;
		protected Welririx.UI.Web.Controls.GridColumn gcAssetType;
		protected Welririx.UI.Web.Controls.GridColumn gcAssetID;
		protected Welririx.UI.Web.Controls.GridColumn gcDesc;
		protected Welririx.UI.Web.Controls.GridColumn gcInvolve;
		protected Welririx.UI.Web.Controls.GridColumn gcSentTo;
		protected Welririx.UI.Web.Controls.GridColumn gcSentAssetType;
		protected Welririx.UI.Web.Controls.GridColumn gcSentLoc;
		protected Welririx.UI.Web.Controls.GridColumn gcReplBy;
		protected Welririx.UI.Web.Controls.GridColumn gcReplacementAssetType;
		protected Welririx.UI.Web.Controls.GridColumn gcReplDesc;
		protected Welririx.UI.Web.Controls.GridColumn gcReplLoc;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;

		protected void Page_Load(object sender, System.EventArgs e)
		{

		}
	}
}
