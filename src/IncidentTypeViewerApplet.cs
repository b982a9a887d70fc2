/*
 * Drives a tabbed web viewer for one incident type and its child records: tasks, event types,
 * detail types and workflow constraints. SetDefaultValues registers one business object per role
 * in CompList under the bo_ IDs, and every later method fetches those shared objects by ID.
 * InitView loads the incident type and the workflow config, then saves "IncidentTypeKey" and
 * "_WorkFlowConfig" in state. The StockUp*, Load* and save or delete rules all read those two
 * state values, so InitView or LoadIncidentTypeByCode must run first. Child applets and modal
 * pages get a StockUp* method as their close callback, which reloads the matching collection and
 * refreshes its grid.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Caching;
using System.Web.Configuration;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Incident
{
  public class IncidentTypeViewerApplet : InfoViewerApplet
  {
    /// <summary>
    /// The bo_ constants are the IDs under which SetDefaultValues registers the shared components
    /// in CompList, and under which every other method looks them up with GetByID.
    /// </summary>
    protected const string bo_Incident = "IncidentType";
    protected const string bo_Tasks = "IncidentTask";
    protected const string bo_TaskCol = "IncidentTaskCollection";
    protected const string bo_Event = "IncidentEventType";
    protected const string bo_EventColl = "IncidentEventTypeCollection";
    private const string IDS_VIEW_INCIDENT = "View Incident";
    protected const string IDC_INCIDENT_TREE = "Tree1";
    private const string m_csDefaultPage = "/IncidentTypeViewer.aspx";
    protected const string bo_IncDetailType = "IncidentDetailType";
    protected const string bo_IncDetailTypeCol = "IncidentDetailTypeCollection";

    protected override string PageUrl
    {
      get
      {
        return PagePath + m_csDefaultPage;
      }
    }

    /// <summary>
    /// Base defaults must succeed before any component is created. If they fail, none of the seven
    /// bo_ IDs is registered, and GetByID lookups in later methods find nothing for them.
    /// </summary>
    protected override Result SetDefaultValues()
    {
      Result result = base.SetDefaultValues();

      if (result.IsSuccess)
      {
        IIncidentType incType = (IIncidentType)NewComponent("Welririx.Incident.IncidentType");
        CompList.Add(incType, bo_Incident);

        IIncidentTask incTask = (IIncidentTask)NewComponent("Welririx.Incident.IncidentTask");
        CompList.Add(incTask, bo_Tasks);

        IIncidentTaskCollection incTaskColl = (IIncidentTaskCollection)NewComponent("Welririx.Incident.IncidentTaskCollection");
        CompList.Add(incTaskColl, bo_TaskCol);

        IIncidentEventType incEvent = (IIncidentEventType)NewComponent("Welririx.Incident.IncidentEventType");
        CompList.Add(incEvent, bo_Event);

        IIncidentEventTypeCollection incEventColl = (IIncidentEventTypeCollection)NewComponent("Welririx.Incident.IncidentEventTypeCollection");
        CompList.Add(incEventColl, bo_EventColl);

        IIncidentDetailType incDetType = (IIncidentDetailType)NewComponent("Welririx.Incident.IncidentDetailType");
        CompList.Add(incDetType, bo_IncDetailType);

        IIncidentDetailTypeCollection incDetTypeCol = (IIncidentDetailTypeCollection)NewComponent("Welririx.Incident.IncidentDetailTypeCollection");
        CompList.Add(incDetTypeCol, bo_IncDetailTypeCol);

      }

      return result;
    }

    protected override Result InitialLoad()
    {
      Result result = Result.Success;
      result = base.InitialLoad();
      return result;
    }

    /// <summary>
    /// The tab panel is populated only when ID is null; for any other ID, Success is returned and
    /// nothing loads. Each TabPage whose ID matches a case gets its .ascx loaded; other tab IDs are
    /// left empty here.
    /// </summary>
    protected override Result InitialLoad(string ID)
    {
      Result result = Result.Success;

      if (ID == null)
      {
        TabPane tabpanel = (TabPane)FindControl("tpnIncidentInfo");
        if (tabpanel != null)
        {
          // ID is null on this path, so the panel's reference value is set to null.
          tabpanel.ReferenceValue = ID;
          foreach (TabPage tabpage in tabpanel.Pages)
          {
            // Each page is tied to this applet instance before its content loads.
            tabpage.AppletId = Context.InstanceId;
            switch (tabpage.ID)
            {
              case "tpgInformation":
                result = tabpage.LoadContent(PagePath + "/IncTypeViewer_Info.ascx");
                break;

              case "tpgTasks":
                result = tabpage.LoadContent(PagePath + "/IncTypeViewer_Tasks.ascx");
                break;

              case "tpgWorkFlowItems":
                result = tabpage.LoadContent(PagePath + "/IncTypeViewer_Constraints.ascx");
                break;

              case "tpgEvents":
                result = tabpage.LoadContent(PagePath + "/IncTypeViewer_Events.ascx");
                break;

              case "tpgDetails":
                result = tabpage.LoadContent(PagePath + "/IncTypeViewer_Details.ascx");
                break;

              default:
                break;

            }
          }
        }

        // The data loads only run if every tab content load succeeded. Each later step is skipped
        // once an earlier one fails.
        if (result.IsSuccess)
        {
          result += LoadTasks();

          if (result.IsSuccess)
            result = LoadConstraints();

          if (result.IsSuccess)
            result += LoadEvents();

          if (result.IsSuccess)
            result += LoadDetailTypes();

        }

        // Any failure is replaced by a single Abort result with a generic message, so the specific
        // cause is not passed to the caller.
        if (result.HasFailed)
        {
          result = new Result(0, ResultSeverity.Abort, "Error loading the Incident Type tabs. ");
        }
      }
      return result;
    }

    /// <summary>
    /// The key's runtime type picks the lookup. An int is used as IncidentTypeKey, and a string is
    /// used as IncidentCode. Any other type loads nothing and goes on with Success.
    /// </summary>
    public override Result InitView(object key)
    {
      Result result = Result.Success;

      InitInfoViewer(key, bo_Incident);
      IIncidentType incType = (IIncidentType)CompList.GetByID(bo_Incident);

      if (key is int)
      {
        incType.IncidentTypeKey = (int)key;
        result = incType.LoadByKey();
      }
      else if (key is string)
      {
        incType.IncidentCode = (string)key;
        result = incType.LoadByID();
      }

      if (result.IsSuccess)
      {
        // The workflow config is stored in state here, and LoadConstraints needs it later.
        result += LoadIncWorkFlowConfig();
        // Assigning the OpenWindow result replaces the config result, so a config failure does not
        // stop the window from opening at 850 by 636.
        result = OpenWindow(PageUrl, 850, 636);
        // These state values are read by nearly every other method. They are saved after the load,
        // so they hold the key and code the database returned, not the raw input.
        SaveStateValue("IncidentTypeCode", incType.IncidentCode);
        SaveStateValue("IncidentTypeKey", incType.IncidentTypeKey);
      }

      return result;
    }

    /// <summary>
    /// Clears the keys set in InitView, LoadIncWorkFlowConfig and DetailWizardClosed, along with
    /// CurrentPage and CurrentMode.
    /// </summary>
    protected override void CleanUpStateSettings()
    {
      base.CleanUpStateSettings();
      ClearStateValue("IncidentTypeCode");
      ClearStateValue("IncidentTypeKey");
      ClearStateValue("CurrentPage");
      ClearStateValue("CurrentMode");
      ClearStateValue("IsPageDeleted");
      ClearStateValue("ClassName");
      ClearStateValue("_WorkFlowConfig");
    }

    public Result CloseViewerRule()
    {
      IIncidentType incType = (IIncidentType)CompList.GetByID(bo_Incident);
      return CloseView(incType.IncidentTypeKey);
    }

    /// <summary>
    /// Saves the shared incident type inside the "UpdateInc" transaction. Keys of 1 or less, or a
    /// missing component, skip everything and return Success.
    /// </summary>
    public Result UpdateRule()
    {
      Result result = Result.Success;
      IIncidentType incType = (IIncidentType)CompList.GetByID(bo_Incident);
      if ((incType != null) && (incType.IncidentTypeKey > 1))
      {
        result = incType.GetProvider().BeginTransaction("UpdateInc");

        if (result.IsSuccess)
        {
          result = incType.Update();
        }

        if (result.IsSuccess)
        {
          result += incType.GetProvider().Commit("UpdateInc");
          result += Page.AddCommand(new CmdUpdateRecordSuccess());
        }
        else
        {
          // A duplicate or invalid code becomes a validation message on the code edit box, then
          // the transaction is rolled back.
          if ((result.Code == IncidentType.CodeTaken) || (result.Code == IncidentType.BadCode))
            result = SetValidationMessage("ebIncidentCode", result.Description);

          result += incType.GetProvider().Rollback("UpdateInc");
        }
      }
      return result;
    }

    /// <summary>
    /// A non-empty value is treated as an incident code and loaded directly. A null value, or one
    /// whose text is empty, falls back to the base navigation. InfoNextButtonClicked follows the
    /// same rule.
    /// </summary>
    public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
    {
      Result result = Result.Success;

      if (val != null && !string.IsNullOrEmpty(val.ToString()))
      {
        result = LoadIncidentTypeByCode(val.ToString());
      }
      else
      {
        result = base.InfoPreviousButtonClicked(val, windowClosed);
      }

      return result;
    }

    public override Result InfoNextButtonClicked(object val, bool windowClosed)
    {
      Result result = Result.Success;

      if (val != null && !string.IsNullOrEmpty(val.ToString()))
      {
        result = LoadIncidentTypeByCode(val.ToString());
      }
      else
      {
        result = base.InfoNextButtonClicked(val, windowClosed);
      }

      return result;
    }

    /// <summary>
    /// Reloads the shared incident type by code and saves its key to state before the child loads,
    /// because each StockUp* method reads "IncidentTypeKey" from state. Each load runs even if an
    /// earlier one failed.
    /// </summary>
    private Result LoadIncidentTypeByCode(string incidentCode)
    {
      Result result = Result.Success;

      IIncidentType incType = (IIncidentType)CompList.GetByID(bo_Incident);
      if (incType != null)
      {
        incType.IncidentCode = incidentCode;
        result += incType.LoadByID();
        if (result.IsSuccess)
        {
          SaveStateValue("IncidentTypeKey", incType.IncidentTypeKey);
          result += LoadTasks();
          result += LoadConstraints();
          result += LoadEvents();
          result += LoadDetailTypes();
        }
      }

      return result;
    }

    private Result LoadTasks()
    {
      Result result = Result.Success;

      result += StockUpIncidentTasks(null);

      return result;
    }

    private Result LoadDetailTypes()
    {
      Result result = Result.Success;

      result += StockUpIncidentDetails(null);

      return result;
    }

    private Result LoadEvents()
    {
      Result result = Result.Success;

      result += StockUpEvents(null);

      return result;
    }

    /// <summary>
    /// Reads the workflow config from the application path. An empty item list shows a localized
    /// "Check Config File" box and returns NoDataFound, and nothing is saved to state.
    /// LoadConstraints then finds no config and adds no rows.
    /// </summary>
    private Result LoadIncWorkFlowConfig()
    {
      Result result = Result.Success;

      String aPath = ServerApplication.SysConfig.ApplicationPath;
      IncWorkFlowConfig workFlowConfig = new IncWorkFlowConfig();
      result = workFlowConfig.Load(aPath);
      if (result.IsSuccess)
      {
        if (workFlowConfig.Items.Count <= 0)
        {
          String localizedMessage = "Check Config File";
          // The text filled in here is shown in the box; the result of the lookup is replaced just
          // below.
          result = LoadLocalString(ref localizedMessage, "CheckConfigFile", new string[0]);

          OpenMessageBox(localizedMessage);
          result = Result.NoDataFound;
        }
        else
        {
          SaveStateValue("_WorkFlowConfig", workFlowConfig);
        }
      }

      return result;
    }

    public Result TaskCloseRule()
    {
      return CloseModalView();
    }

    public Result EventCloseRule()
    {
      return CloseModalView();
    }

    /// <summary>
    /// keys[0] must be the tab name. The workflow and details tabs reload their data before the tab
    /// is filled. An unrecognized name leaves pageFile empty, so no FillTab runs and NoDataFound is
    /// returned.
    /// </summary>
    public Result SwapTabPaneRule(params object[] keys)
    {
      Result result = Result.NoDataFound;
      string pageFile = "";
      string TabName = (string)keys[0];

      switch (TabName)
      {
        case "tpgInformation":
          pageFile = "/IncTypeViewer_Info.ascx";
          break;

        case "tpgComments":
          pageFile = "/IncTypeViewer_Comments.ascx";
          break;

        case "tpgTasks":
          pageFile = "/IncTypeViewer_Tasks.ascx";
          break;

        case "tpgEvents":
          pageFile = "/IncTypeViewer_Events.ascx";
          break;

        case "tpgWorkFlowItems":
          pageFile = "/IncTypeViewer_Constraints.ascx";
          LoadConstraints();
          break;

        case "tpgDetails":
          pageFile = "/IncTypeViewer_Details.ascx";
          LoadDetailTypes();
          break;

        default:
          break;
      }

      if (pageFile.Length > 0 && pageFile != null)
      {
        result = FillTab(VContext.SourceID, TabName, PagePath + pageFile);
      }

      // The comments tab is shown read-only: the HTMLComments control is disabled while
      // DisabledCanEdit is set.
      if (TabName == "tpgComments")
      {
        Welririx.UI.Web.Controls.HTMLComments htmlComment = (Welririx.UI.Web.Controls.HTMLComments)FindControl("HTMLComments1");
        if (htmlComment != null)
        {
          htmlComment.DisabledCanEdit = true;
          htmlComment.Enabled = false;
        }
      }

      return result;
    }

    /// <summary>
    /// The parameter is ignored; the EventDelegate signature needs it, so this method can serve as
    /// a child applet close callback. The shared task collection is cleared and reloaded for the
    /// key in state, then TasksGrid1 is refreshed if its state is found.
    /// </summary>
    public Result StockUpIncidentTasks(params object[] Task)
    {
      Result result = Result.Success;

      IIncidentTaskCollection incTaskColl = (IIncidentTaskCollection)CompList.GetByID(bo_TaskCol);

      if (incTaskColl != null)
      {
        incTaskColl.Clear();

        // Precondition: "IncidentTypeKey" must be in state, because unboxing a missing value
        // throws.
        int incTypeKey = (int)GetStateValue("IncidentTypeKey");

        incTaskColl.IncidentType = incTypeKey;

        result += incTaskColl.Load();

        string control = GetControlName("TasksGrid1");
        GridState myGrid = GetControlValue(control) as GridState;

        if (myGrid != null)
        {
          myGrid.Refresh(true);
        }
      }

      return result;
    }

    public Result StockUpEvents(params object[] Event)
    {
      Result result = Result.Success;

      IIncidentEventTypeCollection incEventColl = (IIncidentEventTypeCollection)CompList.GetByID(bo_EventColl);

      if (incEventColl != null)
      {
        incEventColl.Clear();

        int incTypeKey = (int)GetStateValue("IncidentTypeKey");

        incEventColl.IncidentType = incTypeKey;

        result += incEventColl.Load();

        // The reloaded collection is registered again under the same ID after loading.
        this.CompList.Add(incEventColl, bo_EventColl);

        string control = GetControlName("EventsGrid1");
        GridState myGrid = GetControlValue(control) as GridState;

        if (myGrid != null)
        {
          myGrid.Refresh(true);
        }
      }

      return result;
    }

    /// <summary>
    /// Rebuilds the shared detail type list. Every incident type the IncidentTypeCollection returns
    /// for the stored key is loaded, and each of its detail types is appended. Each Load or Add
    /// replaces result, so the grid refresh depends only on the last step's outcome.
    /// </summary>
    public Result StockUpIncidentDetails(params object[] Detail)
    {
      Result result = Result.Success;
      IIncidentDetailTypeCollection incDetTypeCol = (IIncidentDetailTypeCollection)CompList.GetByID(bo_IncDetailTypeCol);
      if (incDetTypeCol != null)
      {
        // The result of Clear decides whether anything is rebuilt; a failed Clear returns at once.
        result = incDetTypeCol.Clear();
        if (result.IsSuccess)
        {
          IIncidentTypeCollection incTypeCol = (IIncidentTypeCollection)NewComponent("Welririx.Incident.IncidentTypeCollection");
          incTypeCol.IncidentTypeKey = (int)GetStateValue("IncidentTypeKey");
          incTypeCol.Load();

          foreach (IIncidentType incType in incTypeCol)
          {
            IIncidentDetailTypeCollection incDetTypeCol2 = (IIncidentDetailTypeCollection)NewComponent("Welririx.Incident.IncidentDetailTypeCollection");
            incDetTypeCol2.IncidentType = incType.IncidentTypeKey;
            result = incDetTypeCol2.Load();
            foreach (IIncidentDetailType det in incDetTypeCol2)
            {
              result = incDetTypeCol.Add(det);
            }
          }
          CompList.Add(incDetTypeCol, bo_IncDetailTypeCol);
          if (result.IsSuccess)
          {
            String control = GetControlName("gridIncidentDetails");
            GridState myGrid = GetControlValue(control) as GridState;
            if (myGrid != null)
            {
              myGrid.Refresh(true);
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Fills IncidentTypeConstraintGrid with one read-only row per workflow item in the config
    /// saved by LoadIncWorkFlowConfig. Each row shows the constraint key, the item name, the create
    /// option text and the edit option. Without the grid or the config, nothing is added. The
    /// returned result reflects only the last load or lookup.
    /// </summary>
    public Result LoadConstraints()
    {
      Result result = Result.Success;

      if (result.IsSuccess)
      {
        Grid constraintsGrid = (Grid)FindControl("IncidentTypeConstraintGrid");
        if (constraintsGrid != null)
        {
          constraintsGrid.CanEdit = false;
          // Load our Work Flow Categories and Items from the Config File
          IncWorkFlowConfig workFlowConfig = (IncWorkFlowConfig)GetStateValue("_WorkFlowConfig");
          if (workFlowConfig != null)
          {
            IIncidentType incType = (IIncidentType)CompList.GetByID(bo_Incident);
            IIncidentConstraint incWorkflowConstraint = (IIncidentConstraint)NewComponent("Welririx.Incident.IncidentConstraint");

            if (incWorkflowConstraint != null)
            {
              for (int i = 0; i < workFlowConfig.Items.Count; i++)
              {
                // index restarts at 0 for each item, because both option searches below use it.
                int index = 0;
                string constraintsGridRow = constraintsGrid.AddRow();

                IncWorkFlowItem workFlowItem = (IncWorkFlowItem)workFlowConfig.Items[i];
                String ItemName = workFlowItem.DisplayName;

                // Get our Incident Constraint related to the selected Incident Type
                // Incident Type is 'Not Restricted' if the Constraint is Null.
                incWorkflowConstraint.Clear();
                incWorkflowConstraint.IncidentType = incType;
                incWorkflowConstraint.WorkFlowItem = workFlowItem.ID;
                result = incWorkflowConstraint.LoadByID();

                string optionValue = incWorkflowConstraint.CreateOption;
                string editValue = incWorkflowConstraint.EditOption;

                // An empty CreateOption shows the item's default create option, wrapped in the
                // localized "Default" format. For example, if that text is "Default ({0})" and the
                // default option's ItemValue is "Allowed", the cell shows "Default (Allowed)". If
                // the lookup leaves it empty, the cell stays empty.
                if (optionValue == "")
                {
                  while (index < workFlowItem.CreateOptions.Count)
                  {
                    IncWorkFlowCreateOption incCreateOption = (IncWorkFlowCreateOption)workFlowItem.CreateOptions[index];
                    if (incCreateOption.ID == workFlowItem.DefaultCreate)
                    {
                      //make sure we do a lookup if its in the show list!
                      string strNameVar = "Default";
                      result = LoadLocalString(ref strNameVar, "Default", new string[0]);
                      if (strNameVar != null && strNameVar.Length > 0)
                      {
                        optionValue = string.Format(strNameVar, incCreateOption.ItemValue);
                      }
                      break;
                    }
                    index++;
                  }
                }
                else
                {
                  // A stored option ID is mapped to its display ItemValue. If no option has that
                  // ID, the raw ID is shown unchanged.
                  while (index < workFlowItem.CreateOptions.Count)
                  {
                    IncWorkFlowCreateOption incWorkFlowOption = (IncWorkFlowCreateOption)workFlowItem.CreateOptions[index];
                    if (incWorkFlowOption.ID == optionValue)
                    {
                      optionValue = incWorkFlowOption.ItemValue;
                      break;
                    }
                    index++;
                  }
                }

                constraintsGrid.SetCellData(constraintsGridRow, "gcWorkFlowItemID", incWorkflowConstraint.IncidentConstraintKey);
                constraintsGrid.SetCellData(constraintsGridRow, "gcWorkFlowItem", ItemName);
                constraintsGrid.SetCellData(constraintsGridRow, "gcCreateOption", optionValue);
                constraintsGrid.SetCellData(constraintsGridRow, "gcEditOption", editValue);
              }
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Returns the first ControlValues key, in enumeration order, that ends with sName, or "" if
    /// none does. For example, "ctl00_TasksGrid1" matches "TasksGrid1". Because matching is by
    /// suffix, a second control whose ID ends with the same text could be returned instead.
    /// </summary>
    protected String GetControlName(String sName)
    {
      String control = "";
      IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();
      if (enumerator != null)
      {
        while (enumerator.MoveNext())
        {
          if (enumerator.Key.ToString().EndsWith(sName))
          {
            control = enumerator.Key.ToString();
            break;
          }
        }
      }
      return control;
    }

    /// <summary>
    /// Finds the task key from the grid's updated rows, loads that task into the shared bo_Tasks
    /// object and opens the task child applet. StockUpIncidentTasks is passed as the callback so
    /// that closing the applet refreshes the grid. The Result is not returned to the caller.
    /// </summary>
    public void AddIncTypeTask()
    {
      Result result = Result.Success;
      int keyVal = 0;

      IIncidentTask incTask = (IIncidentTask)CompList.GetByID(bo_Tasks);

      if (incTask != null)
      {
        String control = GetControlName("TasksGrid1");
        GridState myGrid = GetControlValue(control) as GridState;
        String myCol = "";

        // keyVal ends up as the Col1 value of the last updated row. For example, rows with "7" and
        // then "9" give 9, and no updated rows leaves 0. Rows are only read when the grid has a
        // primary column, and int.Parse throws on non-numeric text.
        foreach (GridState.GridRow row in myGrid.UpdatedRows)
        {
          // check for the primary key
          if (myGrid.PrimaryColumn != null)
          {
            foreach (Welririx.UI.Web.Controls.GridState.GridCell cell in row.Cells)
            {
              myCol = cell.Column.DisplayName;
              if (myCol.CompareTo("Col1") == 0)
              {
                keyVal = int.Parse(cell.Value.ToString());
              }
            }
          }
        }

        incTask.IncidentTaskKey = keyVal;

        incTask.IncidentType.IncidentTypeKey = (int)(GetStateValue("IncidentTypeKey"));

        result += incTask.LoadByKey();

        if (result.IsSuccess)
        {
          result = CallChildApplet("Welririx.Incident.IncidentTypeTaskApplet", new EventDelegate(StockUpIncidentTasks), incTask);
        }
      }
    }


    /// <summary>
    /// Uses the same key lookup as AddIncTypeTask, but opens the IncidentTypeDetails.aspx modal
    /// page instead of a child applet.
    /// </summary>
    public void AddIncTypeDetail()
    {
      Result result = Result.Success;
      int keyVal = 0;

      IIncidentDetailType incDetType = (IIncidentDetailType)CompList.GetByID(bo_IncDetailType);

      if (incDetType != null)
      {
        String control = GetControlName("gridIncidentDetails");
        GridState myGrid = GetControlValue(control) as GridState;
        String myCol = "";

        foreach (GridState.GridRow row in myGrid.UpdatedRows)
        {
          // check for the primary key
          if (myGrid.PrimaryColumn != null)
          {
            foreach (Welririx.UI.Web.Controls.GridState.GridCell cell in row.Cells)
            {
              myCol = cell.Column.DisplayName;
              if (myCol.CompareTo("Col1") == 0)
              {
                keyVal = int.Parse(cell.Value.ToString());
              }
            }
          }
        }

        incDetType.IncidentDetailTypeKey = keyVal;

        incDetType.IncidentType.IncidentTypeKey = (int)(GetStateValue("IncidentTypeKey"));

        result += incDetType.LoadByKey();

        if (result.IsSuccess)
        {
          result = OpenModalWindow(PagePath + "/IncidentTypeDetails.aspx", 750, 511, "Incident Details");
        }
      }
    }

    /// <summary>
    /// Keys[0] must be a boxed int detail type key. The modal page opens only after the shared
    /// detail type loads successfully.
    /// </summary>
    public Result UpdateIncTypeDetail(params object[] Keys)
    {
      Result result = Result.Success;

      IIncidentDetailType incDetType = (IIncidentDetailType)CompList.GetByID(bo_IncDetailType);

      incDetType.IncidentDetailTypeKey = (int)Keys[0];

      result = incDetType.LoadByKey();

      if (result.IsSuccess)
      {
        result = OpenModalWindow(PagePath + "/IncidentTypeDetails.aspx", 750, 511, "Incident Details");
      }

      return result;
    }

    /// <summary>
    /// Uses the same key lookup as AddIncTypeTask, and opens the event child applet with
    /// StockUpEvents as its close callback.
    /// </summary>
    public void AddIncTypeEvent()
    {
      Result result = Result.Success;
      int keyVal = 0;

      IIncidentEventType incEvent = (IIncidentEventType)CompList.GetByID(bo_Event);

      if (incEvent != null)
      {
        String control = GetControlName("EventsGrid1");
        GridState myGrid = GetControlValue(control) as GridState;
        String myCol = "";

        foreach (GridState.GridRow row in myGrid.UpdatedRows)
        {
          // check for the primary key
          if (myGrid.PrimaryColumn != null)
          {
            foreach (Welririx.UI.Web.Controls.GridState.GridCell cell in row.Cells)
            {
              myCol = cell.Column.DisplayName;
              if (myCol.CompareTo("Col1") == 0)
              {
                keyVal = int.Parse(cell.Value.ToString());
              }
            }
          }
        }

        incEvent.IncidentEventTypeKey = keyVal;

        incEvent.IncidentType.IncidentTypeKey = (int)(GetStateValue("IncidentTypeKey"));

        result += incEvent.LoadByKey();

        if (result.IsSuccess)
        {
          result = CallChildApplet("Welririx.Incident.IncidentTypeEventApplet", new EventDelegate(StockUpEvents), incEvent);
        }
      }
    }
    
    public Result UpdateIncTypeEvent(params object[] Keys)
    {
      Result result = Result.Success;

      IIncidentEventType incEvent = (IIncidentEventType)CompList.GetByID(bo_Event);

      incEvent.IncidentEventTypeKey = (int)Keys[0];

      result = incEvent.LoadByKey();

      if (result.IsSuccess)
      {
        result = OpenModalWindow(PagePath + "/IncidentTypeEvent.aspx", 750, 511, "Incident Event");
      }

      return result;
    }

    /// <summary>
    /// Deletes the event type whose key is the first entry in the grid's DeletedKeys; any further
    /// entries are not handled in this call. A fresh component is used, so the shared bo_Event
    /// object is left unchanged.
    /// </summary>
    public Result DeleteIncTypeEvent()
    {
      Result result = Result.Success;

      IIncidentEventType incEvent = (IIncidentEventType)NewComponent("Welririx.Incident.IncidentEventType");
      int keyVal = 0;

      incEvent.IncidentEventTypeKey = keyVal;

      String control = GetControlName("EventsGrid1");
      GridState myGrid = GetControlValue(control) as GridState;

      keyVal = int.Parse(myGrid.DeletedKeys[0].ToString());

      incEvent.IncidentEventTypeKey = keyVal;

      result = incEvent.LoadByKey();

      // The extra code check stops a NoDataFound load from reaching the delete.
      if (result.IsSuccess && result.Code != Result.NoDataFound.Code)
      {
        result = incEvent.GetProvider().BeginTransaction("DeleteEvent");
        if (result.IsSuccess)
        {
          result = incEvent.Delete();
          if (result.IsSuccess)
          {
            result = incEvent.GetProvider().Commit("DeleteEvent");
          }
          else
          {
            result += incEvent.GetProvider().Rollback("DeleteEvent");
          }
        }
        // The grid is reloaded only when both the delete and the commit succeeded.
        if (result.IsSuccess)
        {
          StockUpEvents(null);
        }
      }
      return result;
    }

    public Result UpdateIncTypeTask(params object[] Keys)
    {
      Result result = Result.Success;

      IIncidentTask incTask = (IIncidentTask)CompList.GetByID(bo_Tasks);

      incTask.IncidentTaskKey = (int)Keys[0];

      result = incTask.LoadByKey();

      if (result.IsSuccess)
      {
        result = OpenModalWindow(PagePath + "/IncidentTypeTask.aspx", 750, 511, "Incident Task");
      }

      return result;
    }

    /// <summary>
    /// Follows the same steps as DeleteIncTypeEvent, applied to tasks and TasksGrid1.
    /// </summary>
    public Result DeleteIncTypeTask()
    {
      Result result = Result.Success;

      IIncidentTask incTask = (IIncidentTask)NewComponent("Welririx.Incident.IncidentTask");
      int keyVal = 0;

      incTask.IncidentTaskKey = keyVal;

      String control = GetControlName("TasksGrid1");
      GridState myGrid = GetControlValue(control) as GridState;

      keyVal = int.Parse(myGrid.DeletedKeys[0].ToString());

      incTask.IncidentTaskKey = keyVal;

      result = incTask.LoadByKey();

      if (result.IsSuccess && result.Code != Result.NoDataFound.Code)
      {
        result = incTask.GetProvider().BeginTransaction("DeleteTask");
        if (result.IsSuccess)
        {
          result = incTask.Delete();
          if (result.IsSuccess)
          {
            result = incTask.GetProvider().Commit("DeleteTask");
          }
          else
          {
            result += incTask.GetProvider().Rollback("DeleteTask");
          }
        }
        if (result.IsSuccess)
        {
          StockUpIncidentTasks(null);
        }
      }

      return result;
    }

    /// <summary>
    /// Follows the same steps as DeleteIncTypeEvent, applied to detail types and
    /// gridIncidentDetails.
    /// </summary>
    public Result DeleteIncTypeDetail()
    {
      Result result = Result.Success;

      IIncidentDetailType incDetType = (IIncidentDetailType)NewComponent("Welririx.Incident.IncidentDetailType");
      int keyVal = 0;

      incDetType.IncidentDetailTypeKey = keyVal;

      String control = GetControlName("gridIncidentDetails");
      GridState myGrid = GetControlValue(control) as GridState;

      keyVal = int.Parse(myGrid.DeletedKeys[0].ToString());

      incDetType.IncidentDetailTypeKey = keyVal;

      result = incDetType.LoadByKey();

      if (result.IsSuccess && result.Code != Result.NoDataFound.Code)
      {
        result = incDetType.GetProvider().BeginTransaction("DeleteDetail");
        if (result.IsSuccess)
        {
          result = incDetType.Delete();
          if (result.IsSuccess)
          {
            result = incDetType.GetProvider().Commit("DeleteDetail");
          }
          else
          {
            result += incDetType.GetProvider().Rollback("DeleteDetail");
          }
        }
        if (result.IsSuccess)
        {
          StockUpIncidentDetails();
        }
      }

      return result;
    }

    /// <summary>
    /// Copies the task fields from the page controls into the shared task. A loaded task (key above
    /// 1) that belongs to the stored incident type is updated; anything else is added as a new task
    /// to that type. On success the modal view closes with the OnCloseTaskSaveRule callback, which
    /// reloads the task grid.
    /// </summary>
    public virtual Result CreateTaskSaveRule()
    {
      Result result = Result.Success;
      IIncidentTask incTask = (IIncidentTask)CompList.GetByID(bo_Tasks);

      // now get the data for the task from all the Task controls.
      incTask.TaskCode = (string)GetControlValueContaining("ebTaskCode");
      incTask.TaskDescription = (string)GetControlValueContaining("ebDescription");
      incTask.Comments = (string)GetControlValueContaining("HTMLComments1");

      DateTime expireDate;
      // Blank or unparsable text leaves expireDate at DateTime.MinValue, so ExpireDate keeps its
      // earlier value.
      DateTime.TryParse(Convert.ToString(GetControlValueContaining("ebExpireDate")), out expireDate);
      if (expireDate != DateTime.MinValue)
      {
        incTask.ExpireDate = expireDate;
      }

      int keyVal = (int)GetStateValue("IncidentTypeKey");

      //handle the updating of a task

      if ((incTask.IncidentTaskKey > 1) && (keyVal == incTask.IncidentType.IncidentTypeKey))
      {
        Boolean proceed = true;

        // need this to check if the task name is already taken for an update.
        IIncidentTask checkTask = (IIncidentTask)NewComponent("Welririx.Incident.IncidentTask");
        checkTask.TaskCode = incTask.TaskCode;

        IIncidentType incType = (IIncidentType)NewComponent("Welririx.Incident.IncidentType");
        incType.IncidentTypeKey = keyVal;
        result = incType.LoadByKey();

        checkTask.IncidentType = incType;

        if (result.IsSuccess)
          result = checkTask.Load();

        // NoDataFound means no task has this code, so the update goes ahead.
        if (result.IsSuccess && !result.IsNoDataFound)
        {
          if (checkTask.IncidentTaskKey != incTask.IncidentTaskKey)
          {
            result = Page.AddCommand(new CmdSetValidationMsg("ebTaskCode", incTask.TaskCode + " is already taken."));
            proceed = false;
          }
        }
        if (proceed)
        {
          // now change the changeable values in the db
          result += incTask.GetProvider().BeginTransaction("UpdateTask");

          if (result.IsSuccess)
          {
            result += incTask.Update();
          }

          if (result.IsSuccess)
          {
            result += incTask.GetProvider().Commit("UpdateTask");
            OpenMessageBox("Task ( " + incTask.TaskCode + " ) has been updated successfully.");
            CloseModalView("OnCloseTaskSaveRule");
          }
          else
          {
            incTask.GetProvider().Rollback("UpdateTask");
            OpenMessageBox("Task ( " + incTask.TaskCode + " ) update failed.");
          }
        }
      }
      // this handles the creation of a task.
      else
      {
        // The create path runs only after page validation passes and DoesTaskCodeExist finds no
        // clash.
        if (ValidatePageControls())
        {
          if (DoesTaskCodeExist(incTask.TaskCode) == false)
          {
            incTask.ProcessCollectionsRecursively = true;
            if (GetStateValue("IncidentTypeKey") != null)
            {
              IIncidentType incType = (IIncidentType)NewComponent("Welririx.Incident.IncidentType");
              incType.IncidentTypeKey = keyVal;
              result = incType.LoadByKey();
              if (result.IsSuccess && !result.IsNoDataFound)
              {
                incTask.IncidentType = incType;
                result += incTask.GetProvider().BeginTransaction("AddTask");
                if (result.IsSuccess)
                {
                  result += incTask.Add();
                }
              }
              if (result.IsSuccess && !result.IsNoDataFound)
              {
                result += incTask.GetProvider().Commit("AddTask");
                CloseModalView("OnCloseTaskSaveRule");
              }
              else
              {
                incTask.GetProvider().Rollback("AddTask");
                OpenMessageBox("Task ( " + incTask.TaskCode + " ) creation failed.");
              }
            }
          }
          else
          {
            result = Page.AddCommand(new CmdSetValidationMsg("ebTaskCode", incTask.TaskCode + " is already taken."));
          }
        }
      }

      return result;
    }

    public Result OnCloseTaskSaveRule(params object[] Value)
    {
      Result result = Result.Success;

      result += StockUpIncidentTasks(null);

      return result;
    }

    /// <summary>
    /// Follows the same update-or-create steps as CreateTaskSaveRule, applied to event types. It
    /// also takes ClassName from the ebDetail control and closes with OnCloseEventSaveRule.
    /// </summary>
    public virtual Result CreateEventTypeSaveRule()
    {
      Result result = Result.Success;
      IIncidentEventType incEvent = (IIncidentEventType)CompList.GetByID(bo_Event);

      // now get the data for the event from all the Event Type controls.
      incEvent.EventCode = (string)GetControlValueContaining("ebEventCode");
      incEvent.Description = (string)GetControlValueContaining("ebDescription");
      incEvent.Comments = (string)GetControlValueContaining("HTMLComments1");
      incEvent.ClassName = (string)GetControlValueContaining("ebDetail");

      DateTime expireDate;
      DateTime.TryParse(Convert.ToString(GetControlValueContaining("ebExpireDate")), out expireDate);
      if (expireDate != DateTime.MinValue)
      {
        incEvent.ExpireDate = expireDate;
      }

      int keyVal = (int)GetStateValue("IncidentTypeKey");

      //handle the updating of an event type

      if ((incEvent.IncidentEventTypeKey > 1) && (keyVal == incEvent.IncidentType.IncidentTypeKey))
      {
        Boolean proceed = true;

        // need this to check if the event name is already taken for an update.
        IIncidentEventType checkEvent = (IIncidentEventType)NewComponent("Welririx.Incident.IncidentEventType");
        checkEvent.EventCode = incEvent.EventCode;

        IIncidentType incType = (IIncidentType)NewComponent("Welririx.Incident.IncidentType");
        incType.IncidentTypeKey = keyVal;
        result = incType.LoadByKey();

        checkEvent.IncidentType = incType;

        if (result.IsSuccess)
          result = checkEvent.Load();

        if (result.IsSuccess && !result.IsNoDataFound)
        {
          if (checkEvent.IncidentEventTypeKey != incEvent.IncidentEventTypeKey)
          {
            result = Page.AddCommand(new CmdSetValidationMsg("ebEventCode", incEvent.EventCode + " is already taken."));
            proceed = false;
          }
        }
        if (proceed)
        {
          // now change the changeable values in the db
          result += incEvent.GetProvider().BeginTransaction("UpdateEvent");

          if (result.IsSuccess)
          {
            result += incEvent.Update();
          }

          if (result.IsSuccess)
          {
            result += incEvent.GetProvider().Commit("UpdateEvent");
            OpenMessageBox("Event ( " + incEvent.EventCode + " ) has been updated successfully.");
            CloseModalView("OnCloseEventSaveRule");
          }
          else
          {
            incEvent.GetProvider().Rollback("UpdateEvent");
            OpenMessageBox("Event ( " + incEvent.EventCode + " ) update failed.");
          }
        }
      }
      // this handles the creation of an event type.
      else
      {
        if (ValidatePageControls())
        {
          if (DoesEventCodeExist(incEvent.EventCode) == false)
          {
            incEvent.ProcessCollectionsRecursively = true;
            if (GetStateValue("IncidentTypeKey") != null)
            {
              IIncidentType incType = (IIncidentType)NewComponent("Welririx.Incident.IncidentType");
              incType.IncidentTypeKey = keyVal;
              result = incType.LoadByKey();
              if (result.IsSuccess && !result.IsNoDataFound)
              {
                incEvent.IncidentType = incType;
                result += incEvent.GetProvider().BeginTransaction("AddEvent");
                if (result.IsSuccess)
                {
                  result += incEvent.Add();
                }
              }
              if (result.IsSuccess && !result.IsNoDataFound)
              {
                result += incEvent.GetProvider().Commit("AddEvent");
                CloseModalView("OnCloseEventSaveRule");
              }
              else
              {
                incEvent.GetProvider().Rollback("AddEvent");
                OpenMessageBox("Event ( " + incEvent.EventCode + " ) creation failed.");
              }
            }
          }
          else
          {
            result = Page.AddCommand(new CmdSetValidationMsg("ebEventCode", incEvent.EventCode + " is already taken."));
          }
        }
      }

      return result;
    }

    public Result OnCloseEventSaveRule(params object[] Value)
    {
      Result result = Result.Success;

      result += StockUpEvents();

      return result;
    }

    /// <summary>
    /// Loads the event types for the stored incident type and compares codes with ==, which is
    /// ordinal and case-sensitive, so "EVT1" does not clash with "evt1". A failed load returns
    /// false, so the code counts as free. DoesTaskCodeExist follows the same rules for task codes.
    /// </summary>
    protected bool DoesEventCodeExist(string eventCode)
    {
      bool nameTakenFlag = false;

      IIncidentEventTypeCollection EventCol = (IIncidentEventTypeCollection)NewComponent("Welririx.Incident.IncidentEventTypeCollection");
      int keyVal = (int)GetStateValue("IncidentTypeKey");

      if (EventCol != null)
      {
        Result result = Result.Success;
        EventCol.IncidentType = keyVal;
        result = EventCol.Load(true);

        if (result.IsSuccess)
        {
          foreach (IIncidentEventType Event in EventCol)
          {
            if (Event.EventCode == eventCode)
            {
              nameTakenFlag = true;
              break;
            }
          }
        }
        else
        {
          return false;
        }
      }
      return nameTakenFlag;
    }

    protected bool DoesTaskCodeExist(string taskCode)
    {
      bool nameTakenFlag = false;

      IIncidentTaskCollection TaskCol = (IIncidentTaskCollection)NewComponent("Welririx.Incident.IncidentTaskCollection");
      int keyVal = (int)GetStateValue("IncidentTypeKey");

      if (TaskCol != null)
      {
        Result result = Result.Success;
        TaskCol.IncidentType = keyVal;
        result = TaskCol.Load(true);

        if (result.IsSuccess)
        {
          foreach (IIncidentTask Task in TaskCol)
          {
            if (Task.TaskCode == taskCode)
            {
              nameTakenFlag = true;
              break;
            }
          }
        }
        else
        {
          return false;
        }
      }
      return nameTakenFlag;
    }

    /// <summary>
    /// Points the shared detail type at the reloaded incident type. The key is taken from the gcKey
    /// column of the last updated grid row, or 0 if there is none. Then the detail type child
    /// applet opens with StockUpIncidentDetails as its close callback.
    /// </summary>
    public void AddDetailTypeToIncident()
    {
      Result result = Result.Success;
      IIncidentType incType = (IIncidentType)CompList.GetByID(bo_Incident);
      IIncidentDetailType incDetType = (IIncidentDetailType)CompList.GetByID(bo_IncDetailType);
      if (incType != null && incDetType != null)
      {
        if (result.IsSuccess)
        {
          int keyVal = 0;
          incType.IncidentTypeKey = (int)GetStateValue("IncidentTypeKey");
          incType.LoadByKey();
          incDetType.IncidentType = incType;
          incDetType.IncidentDetailTypeKey = keyVal;
          String control = GetControlName("gridIncidentDetails");
          GridState myGrid = GetControlValue(control) as GridState;
          String myCol = "";

          foreach (GridState.GridRow row in myGrid.UpdatedRows)
          {
            // check for the primary key
            if (myGrid.PrimaryColumn != null)
            {
              foreach (Welririx.UI.Web.Controls.GridState.GridCell cell in row.Cells)
              {
                myCol = cell.Column.DisplayName;
                if (myCol.CompareTo("gcKey") == 0)
                {
                  keyVal = int.Parse(cell.Value.ToString());
                }
              }
            }
          }

          incDetType.IncidentDetailTypeKey = keyVal;
          result = CallChildApplet("Welririx.Incident.IncidentDetailTypeApplet", new EventDelegate(StockUpIncidentDetails), incDetType);
        }
      }
    }
    
    /// <summary>
    /// Keys[0] must be a boxed int. The child applet opens only after the shared detail type loads.
    /// </summary>
    public Result UpdateDetailTypeOfIncident(params object[] Keys)
    {
      Result result = Result.Success;

      IIncidentDetailType incDetType = (IIncidentDetailType)CompList.GetByID(bo_IncDetailType);
      incDetType.IncidentDetailTypeKey = (int)Keys[0];
      result = incDetType.LoadByKey();

      if (result.IsSuccess)
      {
        result = CallChildApplet("Welririx.Incident.IncidentDetailTypeApplet", new EventDelegate(StockUpIncidentDetails), incDetType);
      }

      return result;
    }

    /// <summary>
    /// Unlike DeleteIncTypeDetail, this uses the shared bo_IncDetailType object, so its key and
    /// loaded values are left at the deleted record's values afterwards.
    /// </summary>
    public Result DeleteDetailTypeOfIncident()
    {
      Result result = Result.Success;
      IIncidentDetailType incDetType = (IIncidentDetailType)CompList.GetByID(bo_IncDetailType);
      int keyVal = 0;
      incDetType.IncidentDetailTypeKey = keyVal;

      String control = GetControlName("gridIncidentDetails");
      GridState myGrid = GetControlValue(control) as GridState;
      keyVal = int.Parse(myGrid.DeletedKeys[0].ToString());
      incDetType.IncidentDetailTypeKey = keyVal;
      result = incDetType.LoadByKey();

      if (result.IsSuccess && result.Code != Result.NoDataFound.Code)
      {
        result = incDetType.GetProvider().BeginTransaction("DeleteIncType");
        if (result.IsSuccess)
        {
          result = incDetType.Delete();
        }
        if (result.IsSuccess)
        {
          result += incDetType.GetProvider().Commit("DeleteIncType");
          if (result.IsSuccess)
          {
            result += StockUpIncidentDetails();
          }
        }
        else
        {
          result += incDetType.GetProvider().Rollback("DeleteIncType");
        }
      }

      return result;
    }

    /// <summary>
    /// Passes the shared event type to the detail page wizard. DetailWizardClosed then receives the
    /// wizard's values.
    /// </summary>
    public void OnDetailPagePopup()
    {
      IIncidentEventType e = (IIncidentEventType)CompList.GetByID(bo_Event);
      CallChildApplet("Welririx.Incident.DetailPageWiz", new EventDelegate(DetailWizardClosed), e);
    }

    /// <summary>
    /// With two or more values, val[0] becomes the event type's ClassName. When val[1] equals 4,
    /// "IsPageDeleted" and val[2] as "ClassName" are also saved to state. A single value, or none,
    /// changes nothing.
    /// </summary>
    public Result DetailWizardClosed(params object[] val)
    {
      Result result = Result.Success;
      if (val.Length > 1)
      {
        IIncidentEventType e = (IIncidentEventType)CompList.GetByID(bo_Event);
        if (e != null)
        {
          if ((int)val[1] == 4)
          {
            SaveStateValue("IsPageDeleted", true);
            SaveStateValue("ClassName", (string)val[2]);
          }
          e.ClassName = (string)val[0];
        }
      }
      return result;
    }
  }
}
