// Stand-in for the suite's event maintenance at work: ServerApplication.InvokeSpecificEvent evaluates a condition
// formula (an EventHandler's Expression, see Modules/CoreEvents.cs) over a business object with System.Data's
// expression evaluator, and Welririx.EventMaintenance.CodeEventApplet codes a new formula or edits one (its name and
// expression, stored) on ~/CodeEvent.aspx.
using System;
using System.Data;
using System.Reflection;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.Core
{
    internal static class ConditionFormulas
    {
        // The expression's value over obj: a one-row table of obj's scalar properties (strings never null) and a
        // computed column. Throws on a syntax error or an unknown name.
        public static object Evaluate(string expression, object obj)
        {
            DataTable t = new DataTable("Formula");
            DataRow row = t.NewRow();
            if (obj != null)
                foreach (PropertyInfo p in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    Type pt = p.PropertyType;
                    if (!p.CanRead || p.GetIndexParameters().Length > 0 || t.Columns.Contains(p.Name)) continue;
                    if (pt != typeof(string) && pt != typeof(int) && pt != typeof(double) && pt != typeof(decimal) && pt != typeof(bool) && pt != typeof(DateTime)) continue;
                    object v;
                    try { v = p.GetValue(obj, null); } catch (Exception) { continue; }
                    t.Columns.Add(p.Name, pt);
                    row[p.Name] = v ?? (pt == typeof(string) ? (object)"" : DBNull.Value);
                }
            t.Rows.Add(row);
            t.Columns.Add("__value", typeof(object), expression);
            object result = t.Rows[0]["__value"];
            return result is DBNull ? null : result;
        }

        // The handler's formula over parameters[0]; no such handler: NoDataFound and no value.
        public static Result Invoke(int handlerKey, ref object returnValue, object[] parameters)
        {
            returnValue = null;
            EventHandler handler = new EventHandler { HandlerKey = handlerKey };
            Result res = handler.LoadByKey();
            if (res.HasFailed || res.IsNoDataFound || string.IsNullOrEmpty(handler.Expression)) return Result.NoDataFound;
            try
            {
                returnValue = Evaluate(handler.Expression, parameters == null || parameters.Length == 0 ? null : parameters[0]);
                return Result.Success;
            }
            catch (Exception e)
            {
                return new Result(null, -1, ResultSeverity.Error, "Condition formula " + handler.HandlerDisplayName + ": " + e.Message, e);
            }
        }
    }
}

namespace Welririx.EventMaintenance
{
    using EventHandler = Welririx.Core.EventHandler;

    // Codes a new condition formula of an event (owner moniker, event name) or edits one (its key as text).
    public class CodeEventApplet : ChildVisualApplet
    {
        protected override string PageUrl { get { return "~/CodeEvent.aspx"; } }

        public Result InitView(string owner, string evtName, string context) { return Open(owner, evtName, null); }
        public Result InitView(string owner, string evtName, string context, string unused, string methodName) { return Open(owner, evtName, methodName); }

        Result Open(string owner, string evtName, string handlerKey)
        {
            EventHandler handler = new EventHandler();
            Result res = Result.Success;
            if (!string.IsNullOrEmpty(handlerKey))
            {
                handler.HandlerKey = Converter.CastToInt(handlerKey);
                res = handler.LoadByKey();
                if (res.IsNoDataFound) return new Result(-1, ResultSeverity.Error, "No condition formula " + handlerKey + ".");
            }
            else
            {
                WelririxEvent evt = new WelririxEvent { ProductFamilyName = Moniker.GetFamilyName(owner), BusinessObjectName = Moniker.GetCompName(owner), Name = evtName };
                res = evt.Load();
                if (res.IsNoDataFound) res = evt.Add();
                handler.WelririxEvent.WelririxEventKey = evt.WelririxEventKey;
            }
            if (res.HasFailed) return res;
            CompList.Add(handler, "EventHandler");
            SaveStateValue("owner", owner);
            return OpenModalWindow(PageUrl, 500, 300, "Condition formula");
        }

        // Stores the formula once it evaluates over a new object of the owner's class.
        public Result OnSaveEvent()
        {
            if (!ValidatePageControls()) return Result.Success;
            EventHandler handler = (EventHandler)CompList.GetByID("EventHandler");
            try { ConditionFormulas.Evaluate(handler.Expression, NewComponent((string)GetStateValue("owner"))); }
            catch (Exception e) { return SetValidationMessage("ebExpression", e.Message); }
            Result res = handler.Stored ? handler.Update() : handler.Add();
            if (res.HasFailed) return OpenMessageBox(res.Description);
            return CloseModalView();
        }
    }
}
