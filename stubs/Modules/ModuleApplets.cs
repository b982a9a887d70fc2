// Stand-in for the applets of the suite's other modules that the incident module starts with CallChildApplet
// (Customer Service, Work Management, Asset Management / Resources, Code Enforcement). Each shows the one
// generic page ~/ModuleStandIn.aspx (ModuleStandInPage): a lookup lists the stored rows of its business object and
// closes with the grid's state, as its caller reads it (the lookups started with an incident key link the chosen rows
// to that incident first); a "create" shows a form of a new record and stores it linked to the incident; a viewer shows
// one record. The incident viewer reaches most of them only behind licence checks, which the stand-in refuses.
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Incident;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Framework;

namespace Welririx.UI.Web.Framework
{
    public abstract class ModuleStandInApplet : ChildVisualApplet
    {
        internal const string ItemId = "Item", GridId = "gdRows", OkRule = "OnStandInOk";
        internal string ButtonText;
        internal string[] Fields = new string[0];   // property paths of the record (form) or of each row (lookup)
        internal bool IsList;
        internal int KeyField;                      // the lookup's key column (an index of Fields)

        protected override string PageUrl { get { return "~/ModuleStandIn.aspx"; } }
        protected IComponent Item { get { return CompList.GetByID(ItemId); } }
        protected int IncidentKey { get { return Converter.CastToInt(GetStateValue("IncidentKey")); } }

        // A lookup: every stored row of the collection class.
        protected Result ShowList(string title, string collectionMoniker, int keyField, params string[] fields)
        {
            IComponentCollection rows = (IComponentCollection)NewComponent(collectionMoniker);
            Result res = rows.Load();
            if (res.HasFailed) return res;
            CompList.Add(rows, ItemId);
            IsList = true;
            KeyField = keyField;
            return Show(title, "Select", fields);
        }

        // A form of one record; without a button text it is only shown.
        protected Result ShowForm(string title, IComponent item, string buttonText, params string[] fields)
        {
            CompList.Add(item, ItemId);
            return Show(title, buttonText, fields);
        }

        Result Show(string title, string buttonText, string[] fields)
        {
            ButtonText = buttonText;
            Fields = fields;
            return OpenModalWindow(PageUrl, 600, 400, title);
        }

        // The page's button, and a lookup row's Open.
        public Result OnStandInOk()
        {
            if (!IsList) return Save(Item);
            GridState rows = GetControlValue(GridId) as GridState;
            if (rows == null || rows.SelectedRows.Count == 0) return OpenMessageBox("Select a row.");
            Result res = Choose(rows);
            return res.HasFailed ? res : CloseModalView(rows);
        }

        // What the lookup does with the chosen rows before it closes with them.
        protected virtual Result Choose(GridState rows) { return Result.Success; }
        protected virtual Result Save(IComponent item) { return CloseModalView(false); }

        protected static IEnumerable<int> Keys(GridState rows)
        {
            foreach (object k in rows.GetSelectedList().Keys) yield return Converter.CastToInt(k);
        }

        // Runs change in one transaction of the store: committed when it succeeds, else rolled back.
        protected Result InTransaction(string name, Func<Result> change)
        {
            Result res = CurrentUser.GetProvider().BeginTransaction(name);
            if (res.HasFailed) return res;
            res = change();
            if (res.IsSuccess) return res + CurrentUser.GetProvider().Commit(name);
            CurrentUser.GetProvider().Rollback(name);
            return res;
        }

        // The incident's stored text property (the incident interface only sets them).
        protected static string Text(IIncident incident, string property)
        {
            return Converter.CastToString(incident.GetProperty(property));
        }
    }

    // The page of every module stand-in: the lookup's grid or the record's boxes, and the applet's button.
    public class ModuleStandInPage : Welririx.UI.Web.Controls.Page
    {
        internal override void OnFrameworkInit()
        {
            ModuleStandInApplet a = Cycle == null || Cycle.View == null ? null : Cycle.View.Applet as ModuleStandInApplet;
            System.Web.UI.Control holder = Names.Find(this, "StandInHolder", false);
            if (a == null || holder == null) return;
            if (a.IsList)
            {
                Grid g = new Grid { ID = ModuleStandInApplet.GridId };
                holder.Controls.Add(g);
                g.Bind = ModuleStandInApplet.ItemId;
                g.OnDoubleClickRuleId = ModuleStandInApplet.OkRule;
                for (int i = 0; i < a.Fields.Length; i++)
                {
                    GridColumn c = new GridColumn { ID = "gc" + i };
                    g.Controls.Add(c);
                    c.Bind = a.Fields[i];
                    c.Caption = a.Fields[i];
                }
                g.KeyColumn = "gc" + a.KeyField;
            }
            else
                for (int i = 0; i < a.Fields.Length; i++)
                {
                    EditBox eb = new EditBox { ID = "eb" + i };
                    holder.Controls.Add(eb);
                    eb.Bind = ModuleStandInApplet.ItemId + "." + a.Fields[i];
                    eb.Caption = a.Fields[i];
                    eb.ReadOnly = a.ButtonText == null;
                    holder.Controls.Add(new System.Web.UI.LiteralControl("<br />"));
                }
            if (a.ButtonText == null) return;
            Button b = new Button { ID = "btnOk" };
            holder.Controls.Add(b);
            b.Text = a.ButtonText;
            b.ClickRuleId = ModuleStandInApplet.OkRule;
        }
    }
}

namespace Welririx.CRM
{
    // The service-request lookup (the service-request box of the incident lookup and viewer): the caller reads the
    // chosen request's number as the grid state's SelectedKey.
    public class SRLookupApplet : ModuleStandInApplet
    {
        internal static readonly string[] Columns = { "ServiceRequestNumber", "Description", "Location", "CallerName", "RequestDate" };
        public Result InitView(bool fetch, bool multiSelect, int serviceRequestNumber)
        {
            return ShowList("Service requests", "Welririx.CRM.ServiceRequestCollection", 0, Columns);
        }
    }

    // The viewer's "link a service request": the chosen requests are linked to the incident.
    public class SRLookupLiteApplet : ModuleStandInApplet
    {
        public Result InitView(int incidentKey)
        {
            SaveStateValue("IncidentKey", incidentKey);
            return ShowList("Service requests", "Welririx.CRM.ServiceRequestCollection", 0, SRLookupApplet.Columns);
        }
        protected override Result Choose(GridState rows)
        {
            return InTransaction("LinkServiceRequests", () =>
            {
                Result res = Result.Success;
                foreach (int sr in Keys(rows)) if (res.IsSuccess) res = Link(IncidentKey, sr);
                return res;
            });
        }
        internal static Result Link(int incidentKey, int serviceRequestNumber)
        {
            IncidentServiceRequest link = new IncidentServiceRequest();
            if (link.LinkExists(incidentKey, serviceRequestNumber)) return Result.Success;
            link.Incident.IncidentKey = incidentKey;
            link.ServiceRequest.ServiceRequestNumber = serviceRequestNumber;
            return link.Add();
        }
    }

    // Take a call: a new service request from the incident (its location, address and comments), linked to it.
    public class TakeACallApplet : ModuleStandInApplet
    {
        public Result InitView(IIncident incident)
        {
            SaveStateValue("IncidentKey", incident.IncidentKey);
            ServiceRequest sr = new ServiceRequest { RequestDate = DateTime.Now, Location = Text(incident, "Location"), Comments = Text(incident, "Comments") };
            sr.Address.AddressKey = incident.Address.AddressKey;
            return ShowForm("Take a call", sr, "Save", "CallerName", "Description", "Location", "Comments", "RequestDate");
        }
        protected override Result Save(IComponent item)
        {
            ServiceRequest sr = (ServiceRequest)item;
            Result res = InTransaction("TakeACall", () =>
            {
                Result r = sr.Add();
                return r.IsSuccess ? SRLookupLiteApplet.Link(IncidentKey, sr.ServiceRequestNumber) : r;
            });
            return res.HasFailed ? res : CloseModalView(sr);
        }
    }
}

namespace Welririx.WorkManagement
{
    // The work-order lookup; started with (incident key, "Incident", true) it links the chosen work orders to it.
    public class WorkOrderLookupApplet : ModuleStandInApplet
    {
        public Result InitView(int key, string keyType, bool link)
        {
            SaveStateValue("IncidentKey", keyType == "Incident" && link ? key : 0);
            return ShowList("Work orders", "Welririx.WorkManagement.WorkOrderCollection", 0, "WorkOrderNumber", "Description", "Status", "CreationDate", "Incident.IncidentKey");
        }
        protected override Result Choose(GridState rows)
        {
            if (IncidentKey <= 1) return Result.Success;
            return InTransaction("LinkWorkOrders", () =>
            {
                Result res = Result.Success;
                foreach (int number in Keys(rows))
                {
                    WorkOrder wo = new WorkOrder { WorkOrderNumber = number };
                    if (res.IsSuccess) res = wo.LoadByKey();
                    if (res.IsSuccess && !res.IsNoDataFound)
                    {
                        wo.Incident.IncidentKey = IncidentKey;
                        res = wo.Update();
                    }
                }
                return res;
            });
        }
    }

    // A new work order for the incident.
    public class CreateWorkOrderApplet : ModuleStandInApplet
    {
        public Result InitView(IIncident incident, bool fromTemplate)
        {
            WorkOrder wo = new WorkOrder { Status = "Open", CreationDate = DateTime.Today, Description = Text(incident, "Comments") };
            wo.Incident.IncidentKey = incident.IncidentKey;
            return ShowForm("New work order", wo, "Save", "Description", "Status", "CreationDate");
        }
        protected override Result Save(IComponent item)
        {
            Result res = item.Add();
            return res.HasFailed ? res : CloseModalView(item);
        }
    }
}

namespace Welririx.Resources
{
    // The asset-inspection lookup: the caller reads the chosen inspection's key from the row's tenth cell (Cells[9]).
    public class AssetInspectionLookupApplet : ModuleStandInApplet
    {
        public Result InitView(string filter, bool multiSelect)
        {
            return ShowList("Asset inspections", "Welririx.AssetManagement.AssetInspectionCollection", 9, "InspectionNumber", "Description",
                "InspectionDate", "Asset.AssetID", "Asset.Description", "Asset.Location", "Asset.AssetType.Code", "Asset.AssetType.Description",
                "Incident.IncidentKey", "CommonInspectionKey");
        }
    }
}

namespace Welririx.AssetManagement
{
    // One asset inspection, shown (BaseClassUtil.GetAssetInspectionAppletMoniker names it for every asset type).
    public class AssetInspectionApplet : ModuleStandInApplet
    {
        public Result InitView(int commonInspectionKey)
        {
            AssetInspection inspection = new AssetInspection { CommonInspectionKey = commonInspectionKey };
            Result res = inspection.LoadByKey();
            if (res.HasFailed || res.IsNoDataFound) return new Result(-1, ResultSeverity.Error, "No asset inspection " + commonInspectionKey + ".");
            return ShowForm("Asset inspection", inspection, null, "InspectionNumber", "Description", "InspectionDate", "Asset.AssetID", "Asset.Description", "Incident.IncidentKey");
        }
    }
}

namespace Welririx.CDR.CodeEnforcement
{
    // The case lookup; started with (incident key, "Incident", true, …) it links the chosen cases' applications to it.
    public class LookupCodeEnforcementApplet : ModuleStandInApplet
    {
        public Result InitView(int key, string keyType, bool link, bool multiSelect)
        {
            SaveStateValue("IncidentKey", keyType == "Incident" && link ? key : 0);
            return ShowList("Code enforcement cases", "Welririx.CDR.CodeEnforcement.CaseCollection", 0, "CaseKey", "CaseNumber", "Description", "Status");
        }
        protected override Result Choose(GridState rows)
        {
            if (IncidentKey <= 1) return Result.Success;
            return InTransaction("LinkCases", () =>
            {
                Result res = Result.Success;
                foreach (int caseKey in Keys(rows))
                {
                    Case c = new Case { CaseKey = caseKey };
                    if (res.IsSuccess) res = c.LoadByKey();
                    if (res.IsSuccess && !res.IsNoDataFound) res = Link(IncidentKey, c.Application.ApplicationKey);
                }
                return res;
            });
        }
        internal static Result Link(int incidentKey, int applicationKey)
        {
            Welririx.CDR.ApplicationIncidentLink link = new Welririx.CDR.ApplicationIncidentLink();
            if (link.LinkExists(incidentKey, applicationKey)) return Result.Success;
            link.Incident.IncidentKey = incidentKey;
            link.Application.ApplicationKey = applicationKey;
            return link.Add();
        }
    }

    // Open a case from the incident: its application (numbered as the case), the case, and the link to the incident.
    public class CreateCodeEnforcementApplet : ModuleStandInApplet
    {
        public Result InitView(IIncident incident, bool link)
        {
            SaveStateValue("IncidentKey", link ? incident.IncidentKey : 0);
            return ShowForm("Open a case", new Case { Status = "Open", Description = Text(incident, "Comments") }, "Save", "CaseNumber", "Description", "Status");
        }
        protected override Result Save(IComponent item)
        {
            Case c = (Case)item;
            if (string.IsNullOrEmpty(c.CaseNumber)) return OpenMessageBox("A case number is required.");
            Result res = InTransaction("OpenCase", () =>
            {
                Welririx.CDR.Application app = new Welririx.CDR.Application { ApplicationNumber = c.CaseNumber, Description = c.Description };
                Result r = app.Add();
                if (r.IsSuccess)
                {
                    c.Application.ApplicationKey = app.ApplicationKey;
                    r = c.Add();
                }
                if (r.IsSuccess && IncidentKey > 1) r = LookupCodeEnforcementApplet.Link(IncidentKey, app.ApplicationKey);
                return r;
            });
            return res.HasFailed ? res : CloseModalView(c);
        }
    }
}
