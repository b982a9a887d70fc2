/*
 * Shows a modal list of incident event types with their page class names in the EventDetailGrid
 * grid and returns the chosen row to the caller. SetDefaultValues registers an event-type
 * component, and InitView(key) can set its incident type key before the window opens. InitialLoad
 * then queries the event types, filtered by that key, into the grid. Both selection handlers split
 * the chosen class name at its last dot and close the window with the parts and the selected key.
 */
#region Using directives

using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.AgencyUtils;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

#endregion

namespace Welririx.Incident
{
	/// <summary>
	/// Summary description for EventDetailsPopupApplet.
	/// </summary>
	[System.Runtime.InteropServices.GuidAttribute("947EB32F-4F38-4f50-A66A-B850D1678B42")]
	public class EventDetailsPopupApplet : Welririx.UI.Web.ChildVisualApplet
	{
		/// <summary>
		/// Serves as both the component's id in CompList and the table name added to the query.
		/// </summary>
		private	const	string	m_DETAIL	=	"IncidentEventType";

		#region	Constructors

		public EventDetailsPopupApplet()
			:base()
		{
		}
		#endregion constructors

		#region Override properties

		protected override string PageUrl
		{
			get
			{
				return PagePath + @"/EventDetailsPopup.aspx";
			}
		}

		#endregion Override properties

		#region Override methods

		/// <summary>
		/// The component registered here is later fetched by InitView(key) and InitialLoad. Nothing
		/// is added if base setup fails.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result	result	=	base.SetDefaultValues();

			if (result.IsSuccess)
			{
				CompList.Add("Welririx.Incident.IncidentEventType",m_DETAIL);
			}

			return result;
		}

		#endregion Override methods

		#region CleanUpStateSettings

		protected override void CleanUpStateSettings() 
		{
			base.CleanUpStateSettings();
		}

		#endregion CleanUpStateSettings



		#region Web Visual Methods

		/// <summary>
		/// Opens the list without setting an incident type key, so the filter in LoadDetailType
		/// depends on the key the component already holds.
		/// </summary>
		public override Result InitView()
		{
			Result	result	=	Result.Success;

			try
			{
				string szTitle = "Event Detail Types";

				result = LoadLocalString(ref szTitle, "EventDetailTypes");
				if (result.IsSuccess == false || result.IsNoDataFound == true)
				{
					String strBadLoad = "International String Not Found (61)";
					result = LoadLocalString(ref strBadLoad, "StringNotFound", szTitle);
					OpenMessageBox(strBadLoad);
				}

				result = OpenModalWindow(PageUrl, 625, 296,szTitle);
				
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return	result;
		}

		/// <summary>
		/// Key must be an int. It is copied into the component's incident type so that InitialLoad
		/// lists only that incident's event types when the key is above 1.
		/// </summary>
		public override Result InitView(Object key)
		{
			Result	result	=	Result.Success;

			string szTitle = "Event Detail Types";

			result = LoadLocalString(ref szTitle, "EventDetailTypes");
			if (result.IsSuccess == false || result.IsNoDataFound == true)
			{
				String strBadLoad = "International String Not Found (62)";
				result = LoadLocalString(ref strBadLoad, "StringNotFound", szTitle);
				OpenMessageBox(strBadLoad);
			}

			IIncidentEventType	typ	=	(IIncidentEventType) CompList.GetByID(m_DETAIL);

			if	(typ	!=	null)
			{
				typ.IncidentType.IncidentTypeKey	=	(int)key;
			}

			result = OpenModalWindow(PageUrl, 625, 296,szTitle);

			return	result;
		}

		/// <summary>
		/// Results are combined with +=. The grid is filled only when the component was registered.
		/// </summary>
		protected override Welririx.Core.Result InitialLoad()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			result += base.InitialLoad();

			IIncidentEventType	typ	=	(IIncidentEventType) CompList.GetByID(m_DETAIL);

			if	(typ	!=	null)
			{
				result				+=	LoadDetailType(typ);
			}


			return	result;
		}



		/// <summary>
		/// Returns {namespace part, class part, selected key}, or {"", "", 1} when no row is
		/// selected. For example, "A.B.Page" splits into "A.B" and "Page".
		/// </summary>
		public Result OnEventSelect()
		{
			object[] retValue	=	new object[3];

			retValue[0]		=	"";
			retValue[1]		=	"";
			retValue[2]		=	1;

			GridState grdState = (GridState)GetControlValue("EventDetailGrid");
			if ( grdState.SelectedRows.Count > 0 )
			{
				string val = grdState.SelectedRows[0].Cells["IncidentEventType.ClassName"].Value.ToString();

				if (val.Length > 0)
				{
					retValue[0] = val.Substring(0,val.LastIndexOf(@"."));
					retValue[1] = val.Substring(val.LastIndexOf(@".")+1);
				}

				retValue[2] = grdState.SelectedKey;

			}

			return CloseModalView(retValue);
		}


		/// <summary>
		/// Does the same as OnEventSelect, for the grid's own selection event.
		/// </summary>
		public Result OnGridSelect()
		{
			object[] retValue	=	new object[3];

			retValue[0]		=	"";
			retValue[1]		=	"";
			retValue[2]		=	1;

			GridState grdState = (GridState)GetControlValue("EventDetailGrid");
			if ( grdState.SelectedRows.Count > 0 )
			{
				string val = grdState.SelectedRows[0].Cells["IncidentEventType.ClassName"].Value.ToString();

				if (val.Length > 0)
				{
					retValue[0] = val.Substring(0,val.LastIndexOf(@"."));
					retValue[1] = val.Substring(val.LastIndexOf(@".")+1);
				}

				retValue[2] = grdState.SelectedKey;

			}

			return CloseModalView(retValue);
		}
		#endregion Web visual methods


		#region	Private methods

		/// <summary>
		/// Selects the key, description and class name of event types, ordered by description, and
		/// loads them into EventDetailGrid.
		/// </summary>
		private	Result	LoadDetailType(IIncidentEventType dtlType)
		{
			Result			result;
			SqlBuilder		qb	=	new SqlBuilder(dtlType.UserInfo.UsersDefaultProvider);
			DataSet			ds;

			qb.InitializeQuery();

			Welririx.Core.Data.DBOperativeCollection whereOperatives = new Welririx.Core.Data.DBOperativeCollection();

			// A key of 5 lists event types whose Incident column is 5. A key of 0 or 1 instead
			// lists every event type whose ClassName differs from the text "null".
			if (dtlType.IncidentType.IncidentTypeKey > 1)
			{
				whereOperatives.Add(new Welririx.Core.Data.IDOperativeByCommonID("Incident", "IncidentEventType.Incident", Welririx.Core.Data.ComparisonOperator.Equal, dtlType.IncidentType.IncidentTypeKey));
			}
			else
			{
				whereOperatives.Add(new Welririx.Core.Data.IDOperativeByCommonID("Incident", "IncidentEventType.ClassName", Welririx.Core.Data.ComparisonOperator.NotEqual, @"null"));
			}

			if (whereOperatives.Count > 0)
			{
				qb.SetAllWhereOperatives(whereOperatives);
			}

			qb.AddTableToQuery("Incident", m_DETAIL);
			qb.AddSelectColumn("Incident", "IncidentEventType.IncidentEventTypeKey");
			qb.AddSelectColumn("Incident","IncidentEventType.Description");
			qb.AddSelectColumn("Incident","IncidentEventType.ClassName");
			qb.AddOrderBy("Incident", "IncidentEventType.Description");

			result					=	qb.ExecuteSql(out ds);

			if	(result.IsSuccess)
			{
				GridState	grdState	=	(GridState)	GetControlValue("EventDetailGrid");

				if	( ds.Tables.Count > 0 )
				{
					DataTable	dt			=	ds.Tables[0];

					// An existing grid state receives the rows; otherwise the Grid control on the
					// page is filled. If neither exists, the rows are dropped.
					if	(grdState	!=	null)
					{
						grdState.AddData(dt);
					}
					else if	(grdState	==	null)
					{
						Grid	grd	=	(Grid)	FindControl("EventDetailGrid");

						if	(grd	!=	null)
						{
							grd.AddData(dt);
						}
					}

				}

			}

			return	result;
		}

		#endregion
	}
}
