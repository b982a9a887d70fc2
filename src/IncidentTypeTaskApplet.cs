using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Web;
using Welririx.Core.Security;
using Welririx.Core.Business;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Incident
{
	/// <summary>
	/// Summary description for IncidentTypeTaskApplet.
	/// </summary>
	public class IncidentTypeTaskApplet : ChildVisualApplet
	{
		private const string bo_Tasks = "IncidentTask";
		private const string bo_TaskCol = "IncidentTaskCollection";
		private const string m_csDefaultPage = "/IncidentTypeTask.aspx";
		
		protected override string PageUrl
		{
			get
			{
				return PagePath + m_csDefaultPage;
			}
		}


		/// <summary>
		/// Initalize any private variables on the Applet
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result res = Result.Success;
			
			// Base class default values
			res = base.SetDefaultValues();
			
			if (res.IsSuccess)
			{
				// Clear the entire CompList creation
				res = CompList.Clear();
				
				if (res.IsSuccess)
				{
					// Add Incident Task Business Object to Component List
					IIncidentTask incidentTasks = (IIncidentTask) NewComponent("Welririx.Incident.IncidentTask");
					// These IDs must match the ones later passed to CompList.GetByID.
					CompList.Add(incidentTasks, bo_Tasks);

					// Add Incident Task collection
					IIncidentTaskCollection incidentTaskCol = (IIncidentTaskCollection) NewComponent("Welririx.Incident.IncidentTaskCollection");
					CompList.Add(incidentTaskCol, bo_TaskCol);
				}
			}
			
			return res;
		}


		/// <summary>
		/// Performs whatever operations are necessary to close the view when OK is clicked.
		/// </summary>
		public Result OnPersonClose()
		{				
			return CloseView();
		}


		/// <summary>
		/// Load the description view with no parameters
		/// </summary>
		public override Result InitView()
		{
			return OpenWindow(PageUrl, (int)Welririx.UI.Web.Controls.WindowOptions.Scrollbars | (int)Welririx.UI.Web.Controls.WindowOptions.Resizable | (int)Welririx.UI.Web.Controls.WindowOptions.Menubar |
				(int)Welririx.UI.Web.Controls.WindowOptions.Statusbar | (int)Welririx.UI.Web.Controls.WindowOptions.Toolbar |
				(int)Welririx.UI.Web.Controls.WindowOptions.Location | (int)Welririx.UI.Web.Controls.WindowOptions.Fullscreen);
		}

		
		/// <summary>
		/// Load the task view for the given task or task key
		/// </summary>
		public override Result InitView(object objKeys)
		{
			Result res = Result.Success;
			
			IIncidentTask task = (IIncidentTask) CompList.GetByID(bo_Tasks);
			
			// A passed task already carries its incident type, so the type key is saved before
			// loading. For an int key, the type is only known after LoadByKey.
			if (objKeys is IIncidentTask)
			{
				IIncidentTask task2 = (IIncidentTask) objKeys;

				task.IncidentTaskKey = task2.IncidentTaskKey;

				SaveStateValue("IncidentTypeKey", task2.IncidentType.IncidentTypeKey);

				res = task.LoadByKey();
			}
			else if (objKeys is int)
			{
				task.IncidentTaskKey = (int) objKeys;

				res = task.LoadByKey();
				SaveStateValue("IncidentTypeKey", task.IncidentType.IncidentTypeKey);
			}
			// Any other kind of objKeys skips loading and opens the view with whatever task is
			// already in the component list.
			if (res.IsSuccess)
			{
				// IView - Opens a view
				string sTitle = "";
				sTitle = LoadLocalString(bo_Tasks);

				// += keeps an earlier result in the combined result rather than replacing it.
				res += OpenModalWindow(PageUrl, 750, 511, sTitle);
			}
			return res;
		}

		
		/// <summary>
		/// Load the task view for the given task or task key
		/// </summary>
		public Result InitView(object oKey, string sInstanceId)
		{
			Result res = Result.Success;
			
			// sInstanceId is not used, so this behaves exactly like InitView(oKey).
			res = InitView(oKey);
			
			return res;
		}


		/// <summary>
		/// Removes and sets any private variables on the Applet for cleanup
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue("Incident");
			// The save rule reads this key, so it must not outlive the view.
			ClearStateValue("IncidentTypeKey");
		}


		/// <summary>
		/// Retrieve all state settings from cache (from the private variables set).
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			Result res = Welririx.Core.Result.Success;

			res = base.RetrieveStateSettings(); 
			return res;
		}

		/// <summary>
		/// Save all the state variables (from the private variables set).
		/// </summary>
		protected override void SaveStateSettings()
		{	
			base.SaveStateSettings(); 
		}


		/// <summary>
		/// Determine what kind of view to display initially
		/// </summary>
		protected override Result InitialLoad()
		{			
			Result res = Result.Success;
			
			return res;
		}


		/// <summary>
		/// Determine what kind of view to display initially for the given type
		/// </summary>
		protected override Result InitialLoad(string sType)
		{
			Result res = Result.Success;

			return res;
		}


		/// <summary>
		/// Perform the business rules of the CreateTask functionality
		/// </summary>
		public virtual Result CreateTaskSaveRule()
		{
			Result res = Result.Success;

			IIncidentTask task = (IIncidentTask) CompList.GetByID(bo_Tasks);

			// Clean control values for transfer to Incident Entity
			task.TaskCode = (string) GetControlValueContaining("ebTaskCode");
			task.TaskDescription = (string) GetControlValueContaining("ebDescription");
			task.Comments = (string) GetControlValueContaining("HTMLComments1");
			
			DateTime d1;
			// An empty or unparseable date leaves d1 at DateTime.MinValue, so ExpireDate keeps its
			// current value instead of being cleared.
			DateTime.TryParse(Convert.ToString(GetControlValueContaining("ebExpireDate")), out d1);
			if (d1 != DateTime.MinValue)
			{
				task.ExpireDate = d1;				
			}

			int sIncidentType = Converter.CastToInt(GetStateValue("IncidentTypeKey"));

			// update
			if ((task.IncidentTaskKey > 1) && (sIncidentType == task.IncidentType.IncidentTypeKey))
			{
				bool canUpdate = true;
				// check if it doesn't already exist
				IIncidentTask taskCopy = (IIncidentTask) NewComponent("Welririx.Incident.IncidentTask");
				taskCopy.TaskCode = task.TaskCode;
			
				IIncidentType incidentType = (IIncidentType) NewComponent("Welririx.Incident.IncidentType");
				incidentType.IncidentTypeKey = sIncidentType;
				res = incidentType.LoadByKey();
			
				taskCopy.IncidentType  = incidentType;
			
				if (res.IsSuccess)
					res = taskCopy.Load();
				// A task found with the same code counts as a clash only when its key differs, so
				// saving a task under its own unchanged code passes.
				if (res.IsSuccess && !res.IsNoDataFound 
					&& taskCopy.IncidentTaskKey != task.IncidentTaskKey)
				{
					// task with same ID exists but doesn't have same key - can't update
					res = this.Page.AddCommand(new CmdSetValidationMsg("ebTaskCode", task.TaskCode + " is already taken."));
					canUpdate = false;
				}
			
				if (canUpdate)
				{
					// The same transaction name must be passed to BeginTransaction, Commit and
					// Rollback, and "AddTask" below follows the same rule.
					res += task.GetProvider().BeginTransaction("UpdateTask");

					if (res.IsSuccess)
					{
						res += task.Update();
					} 

					if (res.IsSuccess)
					{
						res += task.GetProvider().Commit("UpdateTask");
						CloseModalView();
					}
					else
					{
						task.GetProvider().Rollback("UpdateTask");
						this.OpenMessageBox("Task ( " + task.TaskCode + " ) update failed.");
					}
				}
			
			}
			else if (ValidatePageControls())
			{
				// check if it doesn't already exist
				if (!DoesTaskCodeExist(task.TaskCode))
				{
					task.ProcessCollectionsRecursively = true;
					// With no incident type in state, nothing is added, no message is shown, and
					// the result stays successful.
					if (GetStateValue("IncidentTypeKey") != null)
					{
						IIncidentType incident = (IIncidentType) NewComponent("Welririx.Incident.IncidentType");
						incident.IncidentTypeKey = (int) GetStateValue("IncidentTypeKey");
						res = incident.LoadByKey();

						if (res.IsSuccess && !res.IsNoDataFound)
						{
							task.IncidentType = incident;

							res += task.GetProvider().BeginTransaction("AddTask");

							if (res.IsSuccess)
							{
								res += task.Add();
							}
						}

						// A key lookup that succeeds but finds no incident type goes to the
						// rollback and failure message, just like a real error.
						if (res.IsSuccess && !res.IsNoDataFound)
						{
							res += task.GetProvider().Commit("AddTask");
							CloseModalView();
						}
						else
						{
							task.GetProvider().Rollback("AddTask");
							this.OpenMessageBox("Task ( " + task.TaskCode + " ) creation failed.");
						}
					}
				}
				else
				{
					res = this.Page.AddCommand(new CmdSetValidationMsg("ebTaskCode", task.TaskCode + " is already taken."));
				}
			}

			return res;
		}

		/// <summary>
		/// Checks to see if a TaskCode already exists
		/// </summary>
		protected bool DoesTaskCodeExist(string taskCode)
		{
			IIncidentTaskCollection taskCol = (IIncidentTaskCollection)NewComponent("Welririx.Incident.IncidentTaskCollection");
			int iIncidentTypeKey = Converter.CastToInt(GetStateValue("IncidentTypeKey"));

			if (taskCol != null)
			{
				Result res = Result.Success;
				taskCol.IncidentType = iIncidentTypeKey;

				res = taskCol.Load(true);
				if (res.IsSuccess)
				{
					// Codes are compared with ==, which is exact and case-sensitive, and only
					// among tasks of the incident type held in state.
					foreach (IIncidentTask taskRetrieved in taskCol) 
					{
						if (taskRetrieved.TaskCode == taskCode)
						{
							return true;
						}				
					}
				}
				else
				{
					// A failed load is reported as "does not exist", so the add can go ahead.
					return false;
				}
			}

			return false;
		}
		
		public Result TaskCloseRule()
		{
			return CloseView((object[])null);
		}

		protected string GetControlName(string sName)
		{
			string sCode = "";

			IDictionaryEnumerator ide = VContext.ControlValues.GetEnumerator();

			if (ide != null)
			{
				// If several control keys end with sName, the one returned depends on the
				// dictionary's enumeration order. An empty string is returned when none match.
				while (ide.MoveNext())
				{
					if (ide.Key.ToString().EndsWith(sName))
					{
						sCode = ide.Key.ToString();
						break;
					}
				}
			}

			return sCode;
		}

		public Result UpdatePersonEntry(params object[] Keys)
		{
			Result res = Result.Success;

			if (res.IsSuccess)
			{
				res = SetViewPage(PagePath + "/CreatePersonEntry.aspx");
			}

			return res;
		}
	}
}
