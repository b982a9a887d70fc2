/*
 * Declares the grids of a user control that shows what an incident is associated with. There are
 * five grids, one each for linked incidents, work orders, asset inspections, cases and service
 * requests, and each is followed by the fields for its own columns. Several grids carry a key
 * column, such as INCKEY, gridInspKey and gcolCaseKey, next to their display columns. ASP.NET ties
 * every field to the markup control with the same ID. Page_Load is empty, so the control has no
 * behaviour of its own.
 */
using System;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.Incident
{
	/// <summary>
	///		Incident Viewer Associations.
	/// </summary>
	public class IncidentViewer_Associations : System.Web.UI.UserControl
	{
		protected Grid gdLinkedIncidents;
		protected GridColumn INCKEY;
		protected GridColumn INCCODE;
		protected GridColumn PROB;
		protected GridColumn INCDTTM;
		protected GridColumn STAT;
		protected Grid gdWorkOrders;
		protected GridColumn gcWorkOrderNumber;
		protected GridColumn gcMilestone;
		protected GridColumn gcActivity;
		protected GridColumn gcScheduleDate;
		protected GridColumn gcCompletedDate;
		protected GridColumn gcAsset;
		protected GridColumn gcUnitID;
		protected Grid gdAssetInsp;
		protected GridColumn gridInspKey;
		protected GridColumn gridAssetTypeValue;
		protected GridColumn gridInspType;
		protected GridColumn gridAssetType;
		protected GridColumn gridAsset;
		protected GridColumn gridScheduledTime;
		protected GridColumn gridStartDate;
		protected GridColumn gridCompletedDate;
		protected GridColumn gridCrewLeader;
		protected GridColumn gridCrew;
		protected GridColumn gridCommonInspKey;
		protected Grid gdCases;
		protected GridColumn gcolCaseNo;
		protected GridColumn gcolCaseName;
		protected GridColumn gcolCaseType;
		protected GridColumn gcolStatus;
		protected GridColumn gcolResolvedDate;
		protected GridColumn gcolLocation;
		protected GridColumn gcolCaseKey;
		protected Grid gdServiceRequests;
		protected GridColumn gcServno;
		protected GridColumn gcReqType;
		protected GridColumn gcPri;
		protected GridColumn gcResp;
		protected GridColumn gcInspector;

		protected void Page_Load(object sender, System.EventArgs e)
		{

		}
	}
}
