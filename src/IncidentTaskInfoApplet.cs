/*
 * Runs a modal editor for one incident task-info record. SetDefaultValues creates the business
 * component and stores it in the component list. InitView then loads it by key and opens the
 * viewer page. OnSave checks the task code against the incident type before it adds or updates the
 * record. The record key survives postbacks through the state value "SV_TaskInfoKey", which is
 * saved, read back and cleared by the three state overrides. OnSelectTaskCode opens a search
 * applet, and its callback copies the chosen code into ebTaskCode.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Incident
{
	/// <summary>
	/// Summary description for IncidentTaskInfoApplet.
	/// </summary>
	public class IncidentTaskInfoApplet : ChildVisualApplet
	{

		protected const string bo_IncidentTaskInfo = "IncidentTaskInfo";
		private int m_TaskInfoKey;

		private const string m_csDefaultPage = "/IncidentTaskInfoviewer.aspx";

		protected override string PageUrl
		{
			get
			{
				return PagePath +  "//IncidentTaskInfoviewer.aspx";
			}
		}

		protected override Result SetDefaultValues()
		{
			Result res = base.SetDefaultValues();
			if (res.IsSuccess)
			{
				// The component has to be in the list under bo_IncidentTaskInfo, because InitView,
				// OnSave and OnSelectTaskCode all fetch it by that ID.
				IIncidentTaskInfo taskInfo = (IIncidentTaskInfo) NewComponent("Welririx.Incident.IncidentTaskInfo");
				CompList.Add(taskInfo, bo_IncidentTaskInfo);
			}
			return res;
		}

		
		protected override Result InitialLoad()
		{ 
			Result res = Result.Success;

			res = base.InitialLoad();

			return res;
		}

		public override Result InitView(object key)
		{ 
			Result res = Result.Success;	
			
			IIncidentTaskInfo taskInfo = (IIncidentTaskInfo) CompList.GetByID(bo_IncidentTaskInfo);
			// A non-int key skips the load. The window then opens or not depending only on res as
			// it was initialised.
			if (res.IsSuccess && (key is int))
			{
				m_TaskInfoKey = Converter.CastToInt(key);
				taskInfo.IncidentTaskInfoKey = m_TaskInfoKey; 
				res = taskInfo.LoadByKey();
			}

			// A load that succeeds but finds no row does not open the window.
			if (res.IsSuccess && !res.IsNoDataFound)
			{
				res += OpenModalWindow(PageUrl, 650, 500, "Incident Task Info");
			}

			return res; 
		}

		
		protected override void CleanUpStateSettings()
		{       
			base.CleanUpStateSettings();
			ClearStateValue("SV_TaskInfoKey"); 
		}
     
     
		protected override Result RetrieveStateSettings()
		{                        
			Result res = Result.Success;                                         
       
			base.RetrieveStateSettings();      

			// Restores the key that SaveStateSettings stored, so OnSave can tell an existing
			// record from a new one after a postback.
			m_TaskInfoKey = (int) GetStateValue("SV_TaskInfoKey");

			return res;
		}          

		protected override void SaveStateSettings()
		{       
			base.SaveStateSettings();                     
         
			SaveStateValue("SV_TaskInfoKey", m_TaskInfoKey);
		}

		public Result OnSave()
		{
			Result res = Result.Success;


			IIncidentTaskInfo taskInfo = (IIncidentTaskInfo) CompList.GetByID(bo_IncidentTaskInfo);
			// The save runs only when the page controls pass validation. If they fail, res stays
			// Success and the window stays open.
			if (taskInfo != null && ValidatePageControls())
			{
				if(ValidateTaskCode(taskInfo.TaskCode, taskInfo.Incident.IncidentType.IncidentTypeKey))
				{
					// A stored key greater than 1 updates the record. Any other value, such as 0
					// when nothing was loaded, adds a new one.
					if (m_TaskInfoKey > 1)
					{
						res = taskInfo.Update();
					}
					else
					{
						res = taskInfo.Add();
					}

					if (res.IsSuccess)
					{
						CloseModalView();
					}

				}
				else
				{
					// set validation message
					string sValidationMessage = "InvalidTaskCode";
					sValidationMessage = LoadLocalString(sValidationMessage, new string[]{""});
					// Attaches the localised "InvalidTaskCode" text to ebTaskCode. The record is
					// not saved and the window stays open.
					res = SetValidationMessage("ebTaskCode", sValidationMessage);
				}
			}

			return res;
		}
		
		/// <summary>
		/// Checks that the code exists for the incident type by loading a fresh IncidentTask with
		/// that type key and code. It returns true only on a successful load that found data, and
		/// false when the component cannot be created.
		/// </summary>
		private bool ValidateTaskCode(string sTaskCode, int iIncidentTypeKey)
		{
			bool bExist = false;
			Result res = Result.Success;
			
			IIncidentTask newTask = (IIncidentTask)NewComponent("Welririx.Incident.IncidentTask");
			if (newTask != null)
			{
				newTask.IncidentType.IncidentTypeKey = iIncidentTypeKey;
				newTask.TaskCode = sTaskCode;
				res = newTask.LoadByID();

				if (res.IsSuccess && !res.IsNoDataFound)
				{
					bExist = true;
				}
			}		

			return bExist;	
		}

		public Result OnClose()
		{		
			Result res = Result.Success;

			res = CloseModalView();
		
			return res;
		}


		/// <summary>
		/// opens the Task Code look up window
		/// </summary>
		/// <returns></returns>
		public Result OnSelectTaskCode()
		{
			Result res = Result.Success;

			IIncidentTaskInfo taskInfo = (IIncidentTaskInfo) CompList.GetByID(bo_IncidentTaskInfo);
			// Passes the incident type key, so the search applet can work within that type. The
			// result arrives in OnSelectTaskCodeClosed.
			res = CallChildApplet("Welririx.Incident.IncidentTaskSearchApplet", new EventDelegate(OnSelectTaskCodeClosed), taskInfo.Incident.IncidentType.IncidentTypeKey,true);

			return res;
		}

		/// <summary>
		/// Handles the OnReturn event for the Task Code search
		/// </summary>
		/// <returns></returns>
		public Result OnSelectTaskCodeClosed(params object[] info)
		{
			Result res = Result.Success;

			if (info != null && info.Length > 0 && info[0] is GridState)
			{
				GridState selKeys = (GridState) info[0];
				// The break leaves only the cell loop. Each selected row writes its task code in
				// turn, so with several rows the last one's code ends up in ebTaskCode.
				foreach (GridState.GridRow selRow in selKeys.SelectedRows)
				{
					foreach (GridState.GridCell gridColumn in selRow.Cells)
					{
						if (gridColumn.Column.Bind == "IncidentTask.TaskCode")
						{
							SetControlValue("ebTaskCode", gridColumn.Value.ToString());
							break;
						}
					}
				}
			}
			return res; 

		}
	}
}
