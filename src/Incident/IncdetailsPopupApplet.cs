using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Incident 
{
	/// <summary>
	/// Summary description for IncDetailsPopupApplet.
	/// </summary>
	public class IncDetailsPopupApplet : ChildVisualApplet
	{
		#region Data Members
		///Incident Details Popup Applet Component Names
		private const string m_DETAIL 	= "IncidentDetailType";
		#endregion

		#region Overrides
		protected override string PageUrl
		{
			get
			{
				return PagePath + @"/IncidentDetailsPopup.aspx";
			}
		}

		protected bool RestrictResults
		{
			get
			{
				return GetStateValue("RestrictResults") != null && (bool)GetStateValue("RestrictResults");
			}
			set
			{
				SaveStateValue("RestrictResults", value);
			}
		}

		/// <summary>
		/// This method loads the information into the components.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result eResult = base.SetDefaultValues();
			if (eResult.IsSuccess)
				CompList.Add("Welririx.Incident.IncidentDetailType", m_DETAIL);
			return eResult;
		}

		/// <summary>
		/// This method cleans up the save state valuses
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
		
			ClearStateValue("RestrictResults");
		}


		/// <summary>
		/// This method load all Incident Type form
		/// </summary>
		public override Result InitView()
		{
					
			Result eResult = Result.Success;
			try
			{
				String strCaption = "Incident Detail Types";
				eResult = LoadLocalString(ref strCaption, "IncidentDetailTypes");

				if(!eResult.IsSuccess || eResult.IsNoDataFound)
				{
					String strMessage = "International String Not Found (61)";
					eResult = LoadLocalString(ref strMessage, "StringNotFound", strCaption);
					OpenMessageBox(strMessage);
				}

				eResult = OpenModalWindow(PageUrl, 625, 296, strCaption);
			}
			catch(Exception eErr)
			{
				OpenErrorBox(eErr);
			}
			return eResult;
		}

		/// <summary>
		/// This method load incident type based on the key value
		/// </summary>
		public override Result InitView(object key)
		{
					
			Result eResult = Result.Success;

			// Get the Localized Caption
			String strCaption = "Incident Detail Types";
			eResult = LoadLocalString(ref strCaption, "IncidentDetailTypes");

			if(!eResult.IsSuccess || eResult.IsNoDataFound)
			{
				String strMessage = "International String Not Found (62)";
				eResult = LoadLocalString(ref strMessage, "StringNotFound", strCaption);
				OpenMessageBox(strMessage);
			}

			IIncidentDetailType ODetailType = (IIncidentDetailType)CompList.GetByID(m_DETAIL);
			if (ODetailType != null)
				ODetailType.IncidentType.IncidentTypeKey = (int)key;

			eResult = OpenModalWindow(PageUrl, 625, 296, strCaption);
			return eResult;

		}

		public Result InitView(object key, bool restrictResults)
		{
			RestrictResults = restrictResults;
			return InitView(key);	
		}

		/// <summary>
		/// /// This method performs the data retrieval for the incident detail types page
		/// </summary>
		protected override Result InitialLoad()
		{
			Result eResult = Result.Success;
			eResult = eResult + base.InitialLoad();
			IIncidentDetailType ODetailType = (IIncidentDetailType)CompList.GetByID(m_DETAIL);

			if (ODetailType != null)
				eResult = eResult + LoadDetailType(ODetailType);


			return eResult;
		}


		/// <summary>
		/// This event is raised when a detail type is selected from the listgrid.
		/// </summary>
		public Result OnSelect()
		{
			object[] arr = new object[3] {"", "", 1};
			GridState Grid = (GridState)GetControlValue("DetailTypeGrid");
			
			if(Grid.SelectedRows.Count > 0)
			{
				string sClassName = Grid.SelectedRows[0].Cells["IncidentDetailType.ClassName"].Value.ToString();
				
				if(sClassName.Length > 0)
				{
					arr[0] = sClassName.Substring(0, sClassName.LastIndexOf("."));
					arr[1] = sClassName.Substring(sClassName.LastIndexOf(".") + 1);
				}
				arr[2] = Grid.SelectedKey;
			}

			return CloseModalView(arr);
		}

		/// <summary>
		/// This event is called when the user double clicks on a detail type from the grid.  If a detail 
		/// type was selected then it will close the model window and return the selected detail type key
		/// </summary>
	    public Result OnGridSelect() 
		{
			object[] oArray = new object[] {"", "", 1};
			GridState oDataGrid = (GridState)GetControlValue("DetailTypeGrid");

			if (oDataGrid.SelectedRows.Count > 0) 
			{
				string sClassName 	= oDataGrid.SelectedRows[0].Cells["IncidentDetailType.ClassName"].Value.ToString();
				
				if (sClassName.Length > 0)
				{
					oArray[0] = sClassName.Substring(0, sClassName.LastIndexOf("."));
					oArray[1] = sClassName.Substring(sClassName.LastIndexOf(".")+1);
				}

				oArray[2] = oDataGrid.SelectedKey;
			}

			return CloseModalView(oArray);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Loads the components for the Add or Update Incident Detail Types.
		/// </summary>
		/// <param name="dtlType">Parent for the detail type</param>
		private Result LoadDetailType(IIncidentDetailType dtlType)
		{

			// Initialize Error and the DataSet
			Result eErr = Result.Success;
			SqlBuilder SB = new SqlBuilder(dtlType.UserInfo.UsersDefaultProvider);
			SB.InitializeQuery();
			DataSet DS = null;

			DBOperativeCollection whereOps = new DBOperativeCollection();

			if (dtlType.IncidentType.IncidentTypeKey > 1)
				whereOps.Add(new IDOperativeByCommonID("Incident", "IncidentDetailType.Incident", ComparisonOperator.Equal, dtlType.IncidentType.IncidentTypeKey));
			else
				whereOps.Add(new IDOperativeByCommonID("Incident", "IncidentDetailType.ClassName", ComparisonOperator.NotEqual, "null"));

			if (whereOps.Count > 0)
			{
				SB.SetAllWhereOperatives(whereOps);
			}

			SB.AddTableToQuery("Incident", m_DETAIL);
			SB.AddTableToQuery("Incident", "IncidentDetailType.AddOnConditionFormula");
			SB.AddSelectColumn("Incident", "IncidentDetailType.IncidentDetailTypeKey");
			SB.AddSelectColumn("Incident", "IncidentDetailType.Description");
			SB.AddSelectColumn("Incident", "IncidentDetailType.AddOnConditionFormula.HandlerDisplayName");
			SB.AddSelectColumn("Incident", "IncidentDetailType.ClassName");
			SB.AddOrderBy("Incident", "IncidentDetailType.Description");	

			eErr = SB.ExecuteSql(out DS);

			if (eErr.IsSuccess)
			{
				GridState ctrlDataGrid = (GridState)GetControlValue("DetailTypeGrid");

				if (DS.Tables.Count > 0 )
				{
					DataTable dt = DS.Tables[0];
					if (ctrlDataGrid != null)
					{
						ctrlDataGrid.AddData(dt);
					}
					else if (ctrlDataGrid == null)
					{
						Grid grd = (Grid)FindControl("DetailTypeGrid");
						if (grd != null)
						{
							grd.AddData(dt);
						}
					}

				}
			}

			return eErr;
		}
 
		#endregion

	}
}
