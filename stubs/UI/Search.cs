// Stand-in of the suite's web framework (Welririx.Search): the search applet. Its page holds criteria controls
// (EditBox / CheckBox / RadioButtonArray / SearchRange whose Bind is a query path such as "IncidentType.IncidentCode";
// an AssetControl's Bind is the path of an asset reference: its asset code and type code are matched)
// and a result Grid whose columns' Bind are the paths to show (the first path's first segment is the class searched).
// PerformSearch turns the filled criteria into path operatives (EqualsWithWildcard: * and % are wildcards), runs the
// store's path query (SqlBuilder over Welririx.Core.Data.DataStore) and puts the rows in the grid; DefaultSelectRule
// closes with the grid's state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;

namespace Welririx.Search
{
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    public abstract class SearchApplet : Welririx.UI.Web.ChildVisualApplet
    {
        const string SV_Modal = "__Search_Modal", SV_Family = "__Search_Family", SV_Expire = "__Search_ExpireColumn", SV_ShowExpired = "__Search_ShowExpired";

        // Closes with the result grid's state (the caller reads SelectedRows / SelectedKey).
        public virtual Result DefaultSelectRule()
        {
            GridState gs = ResultState();
            if (gs == null || gs.SelectedRows.Count == 0)
            {
                OpenMessageBox("Select a row from the grid.");
                return Result.Success;
            }
            object modal = GetStateValue(SV_Modal);
            if (modal is bool && (bool)modal) return CloseModalView(true, gs);
            return CloseView(true, gs);
        }
        public System.Web.UI.Control GetByID(string controlId) { return FindControl(controlId); }
        public Result InitView(bool modal, string url) { return InitView(modal, false, url); }
        public Result InitView(bool modal, bool flag, string url) { return InitView(modal, flag, url, false, null, null); }
        // modal: a modal view (else the applet's page); flag2: show rows whose expireColumn date has passed;
        // family: the query family ("Incident").
        public Result InitView(bool modal, bool flag, string url, bool flag2, string family, string expireColumn)
        {
            SaveStateValue(SV_Modal, modal);
            SaveStateValue(SV_Family, family);
            SaveStateValue(SV_Expire, expireColumn);
            SaveStateValue(SV_ShowExpired, flag2);
            if (modal) return OpenModalWindow(url, 0, 0, null);
            return SetViewPage(url);
        }
        public virtual Result PerformSearch() { return PerformSearch(new DBOperativeCollection(), false); }
        public Result PerformSearch(DBOperativeCollection where, bool flag)
        {
            Grid grid = ResultGrid();
            if (grid == null) return new Result(-1, ResultSeverity.Error, "The search page has no result grid.");
            List<string> paths = grid.Columns.Select(c => c.Bind).Where(b => !string.IsNullOrEmpty(b)).Distinct().ToList();
            if (paths.Count == 0) return new Result(-1, ResultSeverity.Error, "The result grid has no bound columns.");
            string root = paths[0].Split('.')[0];
            string family = (GetStateValue(SV_Family) as string) ?? FamilyOf(root);

            DBOperativeCollection ops = new DBOperativeCollection();
            if (where != null) foreach (object o in where) ops.Add(o);
            List<KeyValuePair<string, DateTime[]>> ranges = new List<KeyValuePair<string, DateTime[]>>();
            foreach (System.Web.UI.Control c in Criteria(grid))
            {
                EditBox eb = c as EditBox;
                if (eb != null)
                {
                    string text = (eb.Text ?? "").Trim();
                    if (text.Length == 0) continue;
                    if (string.Equals(eb.Type, "Date", StringComparison.OrdinalIgnoreCase))
                    {
                        DateTime d;
                        if (Welririx.UI.Web.Controls.Binding.TryParseDate(text, out d)) ranges.Add(new KeyValuePair<string, DateTime[]>(eb.Bind, new[] { d, d.AddDays(1).AddTicks(-1) }));
                    }
                    else ops.Add(new IDOperativeByCommonID(family, eb.Bind, ComparisonOperator.EqualsWithWildcard, text));
                    continue;
                }
                CheckBox cb = c as CheckBox;
                if (cb != null)
                {
                    if (cb.Checked) ops.Add(new IDOperativeByCommonID(family, cb.Bind, ComparisonOperator.Equal, true));
                    continue;
                }
                RadioButtonArray rb = c as RadioButtonArray;
                if (rb != null)
                {
                    if (!string.IsNullOrEmpty(rb.Value)) ops.Add(new IDOperativeByCommonID(family, rb.Bind, ComparisonOperator.Equal, rb.Value));
                    continue;
                }
                AssetControl ac = c as AssetControl;
                if (ac != null)
                {
                    if (ac.Code.Trim().Length > 0) ops.Add(new IDOperativeByCommonID(family, ac.Bind + ".AssetID", ComparisonOperator.EqualsWithWildcard, ac.Code.Trim()));
                    if (ac.TypeCode.Trim().Length > 0) ops.Add(new IDOperativeByCommonID(family, ac.Bind + ".AssetType.Code", ComparisonOperator.EqualsWithWildcard, ac.TypeCode.Trim()));
                    continue;
                }
                SearchRange sr = c as SearchRange;
                if (sr != null)
                {
                    List<EditBox> boxes = sr.Boxes;
                    DateTime from = DateTime.MinValue, to = DateTime.MaxValue;
                    bool any = false;
                    if (boxes.Count > 0 && Welririx.UI.Web.Controls.Binding.TryParseDate(boxes[0].Text, out from) && from != DateTime.MinValue) any = true;
                    else from = DateTime.MinValue;
                    DateTime t;
                    if (boxes.Count > 1 && Welririx.UI.Web.Controls.Binding.TryParseDate(boxes[1].Text, out t) && t != DateTime.MinValue)
                    {
                        to = t.TimeOfDay == TimeSpan.Zero ? t.AddDays(1).AddTicks(-1) : t;
                        any = true;
                    }
                    if (any) ranges.Add(new KeyValuePair<string, DateTime[]>(sr.Bind, new[] { from, to }));
                }
            }

            string expire = GetStateValue(SV_Expire) as string;
            object showExpired = GetStateValue(SV_ShowExpired);
            bool hideExpired = !string.IsNullOrEmpty(expire) && !(showExpired is bool && (bool)showExpired);
            List<string> select = new List<string>(paths);
            foreach (KeyValuePair<string, DateTime[]> r in ranges) if (!select.Contains(r.Key)) select.Add(r.Key);
            if (hideExpired && !select.Contains(expire)) select.Add(expire);

            // the store's path query (Welririx.Core.Data.DataStore through the suite's SqlBuilder)
            SqlBuilder sb = new SqlBuilder(CurrentUser.GetProvider());
            sb.InitializeQuery();
            sb.AddTableToQuery(family, root);
            sb.SetAllWhereOperatives(ops);
            foreach (string p in select) sb.AddSelectColumn(family, p);
            sb.AddOrderBy(family, paths[0]);
            DataSet ds;
            Result res = sb.ExecuteSql(out ds);
            if (res.HasFailed) return res;
            DataTable table = ds == null || ds.Tables.Count == 0 ? new DataTable() : ds.Tables[0];

            DateTime now = ServerApplication.GetDateNow();
            foreach (DataRow row in table.Rows.Cast<DataRow>().ToList())
            {
                bool keep = true;
                foreach (KeyValuePair<string, DateTime[]> r in ranges)
                {
                    DateTime? d = AsDate(row, r.Key);
                    if (d == null || d.Value < r.Value[0] || d.Value > r.Value[1]) keep = false;
                }
                if (keep && hideExpired)
                {
                    DateTime? d = AsDate(row, expire);
                    if (d != null && d.Value != DateTime.MinValue && d.Value < now) keep = false;
                }
                if (!keep) table.Rows.Remove(row);
            }
            grid.AddData(table);
            if (table.Rows.Count == 0) OpenMessageBox("No records found.");
            return Result.Success;
        }
        // The rule of a "Select" / "OK" button of a search page.
        public virtual Result SelectRecord() { return DefaultSelectRule(); }

        static DateTime? AsDate(DataRow row, string column)
        {
            if (column == null || !row.Table.Columns.Contains(column)) return null;
            object v = row[column];
            if (v is DateTime) return (DateTime)v;
            DateTime d;
            if (v != null && !(v is DBNull) && Welririx.UI.Web.Controls.Binding.TryParseDate(Convert.ToString(v), out d)) return d;
            return null;
        }

        string FamilyOf(string root)
        {
            string[] parts = GetType().Namespace.Split('.');
            return parts.Length >= 2 && parts[0] == "Welririx" ? parts[1] : root;
        }

        // The result grid: the first grid of the page (inside a SearchGridLayout when there is one).
        internal Grid ResultGrid()
        {
            Page p = Page;
            if (p == null || !PageIsMine) return null;
            SearchGridLayout layout = Names.Walk(p).OfType<SearchGridLayout>().FirstOrDefault();
            return Names.Walk((System.Web.UI.Control)layout ?? p).OfType<Grid>().FirstOrDefault();
        }

        GridState ResultState()
        {
            Grid g = ResultGrid();
            if (g != null) return GetControlValue(Names.Decorated(g)) as GridState;
            foreach (DictionaryEntry e in VContext.ControlValues) if (e.Value is GridState) return (GridState)e.Value;
            return null;
        }

        // The criteria: bound input controls of the page outside the result grid (a range's boxes count as the range).
        IEnumerable<System.Web.UI.Control> Criteria(Grid grid)
        {
            Page p = Page;
            List<System.Web.UI.Control> inRanges = Names.Walk(p).OfType<SearchRange>().SelectMany(r => r.Boxes).Cast<System.Web.UI.Control>().ToList();
            foreach (System.Web.UI.Control c in Names.Walk(p))
            {
                if (c is Grid || c is GridColumn || inRanges.Contains(c)) continue;
                string bind = c is EditBox ? ((EditBox)c).Bind : c is CheckBox ? ((CheckBox)c).Bind
                            : c is RadioButtonArray ? ((RadioButtonArray)c).Bind : c is SearchRange ? ((SearchRange)c).Bind
                            : c is AssetControl ? ((AssetControl)c).Bind : null;
                if (!string.IsNullOrEmpty(bind) && bind.Contains(".")) yield return c;
            }
        }
    }

    // The suite's generic popup search (ChildVisualApplet.SystemPopupSearch): the stored rows of one business-object
    // class, filtered by one column; closes with the grid's state.
    internal sealed class SystemSearchApplet : SearchApplet
    {
        protected override string PageUrl { get { return "~/SystemSearch.aspx"; } }

        public override Result InitView() { return InitView("", ""); }
        public Result InitView(string componentClass, string column)
        {
            SaveStateValue("Class", componentClass);
            SaveStateValue("Column", column);
            return InitView(true, false, PageUrl);
        }

        internal string ComponentClass { get { return GetStateValue("Class") as string; } }
        internal string Column { get { return GetStateValue("Column") as string; } }

        protected override Result InitialLoad() { return PerformSearch(); }
    }
}
