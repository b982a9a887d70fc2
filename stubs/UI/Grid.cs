// Stand-in of the suite's web framework (Welririx.UI.Web.Controls): the grid. A table whose rows come from a CompList
// collection (Bind="<CompList id>"; each GridColumn's Bind is a property path of the item, a leading class name is
// skipped) or from the applet (AddData(DataTable): columns match by Bind = data column name, or by ID; AddRow /
// SetCellData / SetCellValueList). Selection boxes, per-row Edit / Delete / Open buttons and Add / Save / Select
// buttons post their rules; GetControlValue("<grid>") is the GridState (SelectedRows, SelectedKey, UpdatedRows,
// AddedRows, DeletedKeys, cells by column ID / Bind).
// Markup: <wx:Grid ID="TasksGrid1" runat="server" Bind="IncidentTaskCollection" KeyColumn="gdTaskKey"
//            AddRuleId="AddIncTypeTask" EditRuleId="UpdateIncTypeTask" DeleteRuleId="DeleteIncTypeTask">
//           <wx:GridColumn ID="gdTaskKey" runat="server" Bind="IncidentTask.IncidentTaskKey" DisplayName="Col1" Visible="false" />
//           <wx:GridColumn ID="gcTask" runat="server" Bind="IncidentTask.TaskCode" Caption="Task" /> … </wx:Grid>
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    internal sealed class GridRowData
    {
        public string RowId;
        public readonly Dictionary<string, object> Cells = new Dictionary<string, object>();          // by column id
        public readonly Dictionary<string, object> Data = new Dictionary<string, object>();           // by data column name
        public readonly Dictionary<string, ListDictionary> Lists = new Dictionary<string, ListDictionary>();
        public readonly Dictionary<string, string> ListSelected = new Dictionary<string, string>();
        public object ItemKey;    // the business object's key (bound rows)
    }

    [ParseChildren(false), PersistChildren(true)]
    public class Grid : FwBoundControl, IValueControl, ICommandControl
    {
        // Bind: the CompList id of the collection shown.
        // The key column: a column's ID or Bind, or a column of the data table; default the first column.
        public string KeyColumn { get { return fw.Str("KeyColumn"); } set { fw.Set("KeyColumn", value); } }
        public string AddRuleId { get { return fw.Str("AddRuleId"); } set { fw.Set("AddRuleId", value); } }
        public string EditRuleId { get { return fw.Str("EditRuleId"); } set { fw.Set("EditRuleId", value); } }
        public string DeleteRuleId { get { return fw.Str("DeleteRuleId"); } set { fw.Set("DeleteRuleId", value); } }
        public string UpdateRuleId { get { return fw.Str("UpdateRuleId"); } set { fw.Set("UpdateRuleId", value); } }
        public string SelectRuleId { get { return fw.Str("SelectRuleId"); } set { fw.Set("SelectRuleId", value); } }
        public string OnDoubleClickRuleId { get { return fw.Str("OnDoubleClickRuleId"); } set { fw.Set("OnDoubleClickRuleId", value); } }
        // Default: add / edit / delete when the matching rule is set (an info viewer's grid: inline add / edit).
        public bool CanAdd { get { return fw.Get<bool>("CanAdd", !string.IsNullOrEmpty(AddRuleId)); } set { fw.Set("CanAdd", value); } }
        public bool CanEdit { get { return fw.Get<bool>("CanEdit", !string.IsNullOrEmpty(EditRuleId)); } set { fw.Set("CanEdit", value); } }
        public bool CanDelete { get { return fw.Get<bool>("CanDelete", !string.IsNullOrEmpty(DeleteRuleId)); } set { fw.Set("CanDelete", value); } }
        // Rights (CurrentUser.HasAccess) needed to add / edit / delete; 0 = none needed.
        public int AddAccessID { get { return fw.Get<int>("AddAccessID", 0); } set { fw.Set("AddAccessID", value); } }
        public int EditAccessID { get { return fw.Get<int>("EditAccessID", 0); } set { fw.Set("EditAccessID", value); } }
        public int DeleteAccessID { get { return fw.Get<int>("DeleteAccessID", 0); } set { fw.Set("DeleteAccessID", value); } }

        public GridColumn[] Columns { get { return Controls.OfType<GridColumn>().ToArray(); } }

        internal Hashtable Store { get { return fw.Store; } }

        #region data
        public Result AddData(DataTable table) { return GridData.Add(fw.Store, Columns, table); }
        public Result AddData(Welririx.Core.Data.Paging.DataTablePager table) { return AddData(table == null ? null : table.Table); }
        // The first AddRow of a request starts the rows afresh: the applet fills the grid anew (LoadConstraints).
        public string AddRow()
        {
            List<GridRowData> rows = GridData.DataRows(fw.Store, true);
            List<Hashtable> filled = RequestCycle.Current.GridsFilled;
            if (!filled.Contains(fw.Store)) { filled.Add(fw.Store); rows.Clear(); }
            GridRowData r = new GridRowData { RowId = "r" + rows.Count.ToString(CultureInfo.InvariantCulture) };
            rows.Add(r);
            return r.RowId;
        }
        public void SetCellData(string rowId, string columnId, object value)
        {
            GridRowData r = GridData.DataRows(fw.Store, true).FirstOrDefault(x => x.RowId == rowId);
            if (r != null) r.Cells[columnId] = value;
        }
        // values: shown text -> value; selected: the value chosen. The cell is a drop-down; its value is the chosen value.
        public void SetCellValueList(string rowId, string columnId, ListDictionary values, string selected)
        {
            GridRowData r = GridData.DataRows(fw.Store, true).FirstOrDefault(x => x.RowId == rowId);
            if (r == null) return;
            r.Lists[columnId] = values ?? new ListDictionary();
            r.ListSelected[columnId] = selected;
            r.Cells[columnId] = selected;
        }
        #endregion

        internal GridColumn KeyCol
        {
            get
            {
                GridColumn[] cols = Columns;
                string k = KeyColumn;
                if (!string.IsNullOrEmpty(k))
                {
                    GridColumn c = cols.FirstOrDefault(x => x.ID == k) ?? cols.FirstOrDefault(x => x.Bind == k);
                    if (c != null) return c;
                }
                return cols.FirstOrDefault();
            }
        }

        internal object KeyOf(GridRowData r)
        {
            string k = KeyColumn;
            GridColumn kc = KeyCol;
            if (!string.IsNullOrEmpty(k) && (kc == null || (kc.ID != k && kc.Bind != k)) && r.Data.ContainsKey(k)) return r.Data[k];
            if (kc != null && r.Cells.ContainsKey(kc.ID)) return r.Cells[kc.ID];
            return r.ItemKey;
        }

        // The rows as they are now: the data the applet gave, else the bound collection's items.
        internal List<GridRowData> CurrentRows()
        {
            List<GridRowData> data = GridData.DataRows(fw.Store, false);
            if (data != null) return data;
            List<GridRowData> rows = new List<GridRowData>();
            string bind = Bind;
            if (string.IsNullOrEmpty(bind)) return rows;
            string compId, path;
            Binding.Split(bind, out compId, out path);
            object src = Binding.Component(this, compId);
            if (!string.IsNullOrEmpty(path)) src = Binding.Read(src, path);
            IEnumerable items = src as IEnumerable;
            if (items == null || src is string) return rows;
            GridColumn[] cols = Columns;
            int i = 0;
            foreach (object item in items)
            {
                GridRowData r = new GridRowData { RowId = "r" + (i++).ToString(CultureInfo.InvariantCulture) };
                foreach (GridColumn c in cols) r.Cells[c.ID] = string.IsNullOrEmpty(c.Bind) ? null : Binding.Read(item, c.Bind);
                IComponent comp = item as IComponent;
                if (comp != null) { try { r.ItemKey = comp.PrimaryKey; } catch (Exception) { } }
                rows.Add(r);
            }
            return rows;
        }

        bool Allowed(int accessId)
        {
            return accessId <= 0 || Welririx.Core.Security.UserInfo.Current.HasAccess(accessId);
        }
        internal bool AddAllowed { get { return Enabled && CanAdd && Allowed(AddAccessID); } }
        internal bool EditAllowed { get { return Enabled && CanEdit && Allowed(EditAccessID); } }
        internal bool DeleteAllowed { get { return Enabled && CanDelete && Allowed(DeleteAccessID) && !string.IsNullOrEmpty(DeleteRuleId); } }
        bool InlineEdit { get { return EditAllowed && string.IsNullOrEmpty(EditRuleId); } }
        bool InlineAdd { get { return AddAllowed && string.IsNullOrEmpty(AddRuleId); } }
        bool ListsEditable { get { return Enabled && fw.Get<bool>("CanEdit", true) && Allowed(EditAccessID); } }

        object IValueControl.ReadValue(RequestCycle c, NameValueCollection form, bool isPost, List<string> changeRules)
        {
            string key = Names.Decorated(this);
            List<GridRowData> rows = fw.Get("Rows") as List<GridRowData> ?? CurrentRows();
            GridState gs = new GridState(this, key, rows);
            if (!isPost) return gs;
            foreach (GridRowData r in rows)
            {
                if (form[key + "$sel$" + r.RowId] != null) gs.selected.Add(gs.MakeRow(r, null));
                Dictionary<string, object> changed = null;
                foreach (GridColumn col in Columns)
                {
                    string posted = form[key + "$c$" + r.RowId + "$" + col.ID];
                    if (posted == null) continue;
                    object before;
                    r.Cells.TryGetValue(col.ID, out before);
                    string was = r.Lists.ContainsKey(col.ID) ? (r.ListSelected.ContainsKey(col.ID) ? r.ListSelected[col.ID] : null) : Binding.Format(before);
                    if (posted != (was ?? ""))
                    {
                        if (changed == null) changed = new Dictionary<string, object>();
                        changed[col.ID] = posted;
                        if (r.Lists.ContainsKey(col.ID)) { r.ListSelected[col.ID] = posted; r.Cells[col.ID] = posted; }
                    }
                }
                if (changed != null) gs.updated.Add(gs.MakeRow(r, changed));
            }
            Dictionary<string, object> added = null;
            foreach (GridColumn col in Columns)
            {
                string posted = form[key + "$n$" + col.ID];
                if (posted != null && posted.Trim().Length > 0)
                {
                    if (added == null) added = new Dictionary<string, object>();
                    added[col.ID] = posted;
                }
            }
            if (added != null)
            {
                GridRowData empty = new GridRowData { RowId = "new" };
                gs.added.Add(gs.MakeRow(empty, added));
            }
            return gs;
        }
        void IValueControl.SetValue(object value)
        {
            DataTable t = value as DataTable;
            if (t != null) AddData(t);
        }
        bool IValueControl.Validate(RequestCycle c) { return true; }

        Result ICommandControl.OnCommand(RequestCycle c, ChildVisualApplet applet, string[] parts, out string rule, out object[] args)
        {
            rule = null; args = null;
            string key = Names.Decorated(this);
            GridState gs = c.Values[key] as GridState;
            if (gs == null || parts.Length < 2) return Result.Success;
            GridRowData row = parts.Length > 2 ? gs.rows.FirstOrDefault(r => r.RowId == parts[2]) : null;
            InfoViewerApplet viewer = applet as InfoViewerApplet;
            switch (parts[1])
            {
                case "add":
                    if (!AddAllowed) break;
                    if (!string.IsNullOrEmpty(AddRuleId)) rule = AddRuleId;
                    else if (viewer != null && gs.AddedRows.Count > 0) return viewer.FwAddGridRows(gs);
                    else if (viewer == null && GridData.DataRows(fw.Store, false) == null) return GridRules.EditInMemory(this, gs);
                    break;
                case "save":
                    if ((!string.IsNullOrEmpty(UpdateRuleId) || viewer != null) && gs.UpdatedRows.Count > 1)
                    {
                        // the suite's grid sends an edited row as it is left: the rule gets one updated row at a time
                        Result all = Result.Success;
                        foreach (GridState.GridRow u in gs.UpdatedRows.Cast<GridState.GridRow>().ToList())
                        {
                            gs.updated.Clear();
                            gs.updated.Add(u);
                            all += string.IsNullOrEmpty(UpdateRuleId) ? viewer.FwUpdateGridRows(gs) : AppletRuntime.RunRule(applet, UpdateRuleId, new object[0]);
                        }
                        return all;
                    }
                    if (!string.IsNullOrEmpty(UpdateRuleId)) rule = UpdateRuleId;
                    else if (viewer != null && gs.UpdatedRows.Count > 0) return viewer.FwUpdateGridRows(gs);
                    else if (viewer == null && GridData.DataRows(fw.Store, false) == null) return GridRules.EditInMemory(this, gs);
                    break;
                case "edit":
                    if (row == null || !EditAllowed) break;
                    gs.Select(row);
                    rule = EditRuleId;
                    args = new object[] { KeyOf(row) };
                    break;
                case "delete":
                    if (row == null || !DeleteAllowed) break;
                    gs.DeletedKeys.Add(KeyOf(row));
                    rule = DeleteRuleId;
                    args = new object[] { KeyOf(row) };
                    break;
                case "open":
                    if (row == null) break;
                    gs.Select(row);
                    rule = OnDoubleClickRuleId;
                    args = new object[] { KeyOf(row) };
                    break;
                case "select":
                    rule = SelectRuleId;
                    break;
                case "zoom":
                    if (row == null || parts.Length < 4) break;
                    GridColumn col = Columns.FirstOrDefault(x => x.ID == parts[3]);
                    if (col == null || string.IsNullOrEmpty(col.ZoomTarget)) break;
                    gs.Select(row);
                    GridColumn zc = string.IsNullOrEmpty(col.ZoomSource) ? null : Columns.FirstOrDefault(x => x.ID == col.ZoomSource || x.Bind == col.ZoomSource);
                    object value = zc != null && row.Cells.ContainsKey(zc.ID) ? row.Cells[zc.ID] : KeyOf(row);
                    Result res;
                    AppletRuntime.Start(col.ZoomTarget, applet, null, "InitView", new object[] { value }, out res);
                    return res;
            }
            return Result.Success;
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (!Visible) return;
            string key = Names.Decorated(this);
            List<GridRowData> rows = CurrentRows();
            fw.Set("Rows", rows);
            GridColumn[] cols = Columns.Where(x => x.Visible).ToArray();
            GridColumn keyCol = KeyCol;
            bool inline = InlineEdit, lists = ListsEditable;
            bool anyEditable = false;
            w.Write("<div class=\"wx-grid\" id=\"" + Html.A(key) + "\">");
            if (!string.IsNullOrEmpty(Caption)) w.Write("<div class=\"wx-grid-caption\">" + Html.E(Caption) + "</div>");
            w.Write("<table border=\"1\"><thead><tr><th></th>");
            foreach (GridColumn c in cols) w.Write("<th id=\"" + Html.A(key + "$h$" + c.ID) + "\">" + Html.E(c.HeaderText) + "</th>");
            w.Write("<th></th></tr></thead><tbody>");
            RequestCycle cycle = RequestCycle.Current;
            GridState current = cycle.Values[key] as GridState;
            foreach (GridRowData r in rows)
            {
                bool isSel = current != null && current.selected.Any(x => x.data == r) ;
                w.Write("<tr id=\"" + Html.A(key + "$" + r.RowId) + "\"><td><input type=\"checkbox\" name=\"" + Html.A(key + "$sel$" + r.RowId) + "\" value=\"1\"" +
                        (isSel ? " checked=\"checked\"" : "") + " /></td>");
                foreach (GridColumn c in cols)
                {
                    object v;
                    r.Cells.TryGetValue(c.ID, out v);
                    string name = key + "$c$" + r.RowId + "$" + c.ID;
                    w.Write("<td class=\"" + Html.A(c.ID) + "\">");
                    if (r.Lists.ContainsKey(c.ID))
                    {
                        string selected = r.ListSelected.ContainsKey(c.ID) ? r.ListSelected[c.ID] : null;
                        if (lists)
                        {
                            anyEditable = true;
                            w.Write("<select name=\"" + Html.A(name) + "\">");
                            foreach (DictionaryEntry d in r.Lists[c.ID])
                            {
                                string val = Convert.ToString(d.Value, CultureInfo.InvariantCulture);
                                w.Write("<option value=\"" + Html.A(val) + "\"" + (val == selected ? " selected=\"selected\"" : "") + ">" + Html.E(d.Key) + "</option>");
                            }
                            w.Write("</select>");
                        }
                        else
                        {
                            foreach (DictionaryEntry d in r.Lists[c.ID])
                                if (Convert.ToString(d.Value, CultureInfo.InvariantCulture) == selected) w.Write(Html.E(d.Key));
                        }
                    }
                    else if (inline && !c.ReadOnly && c != keyCol)
                    {
                        anyEditable = true;
                        w.Write("<input type=\"text\" name=\"" + Html.A(name) + "\" value=\"" + Html.A(Binding.Format(v)) + "\" />");
                    }
                    else if (!string.IsNullOrEmpty(c.ZoomTarget))
                        w.Write(Html.Cmd(key + "|zoom|" + r.RowId + "|" + c.ID, Binding.Format(v), "wx-zoom"));
                    else
                        w.Write(Html.E(Binding.Format(v)));
                    w.Write("</td>");
                }
                w.Write("<td class=\"wx-row-actions\">");
                if (!string.IsNullOrEmpty(OnDoubleClickRuleId)) w.Write(Html.Cmd(key + "|open|" + r.RowId, "Open", "wx-open") + " ");
                if (EditAllowed && !string.IsNullOrEmpty(EditRuleId)) w.Write(Html.Cmd(key + "|edit|" + r.RowId, "Edit", "wx-edit") + " ");
                if (DeleteAllowed) w.Write(Html.Cmd(key + "|delete|" + r.RowId, "Delete", "wx-delete"));
                w.Write("</td></tr>");
            }
            if (InlineAdd)
            {
                w.Write("<tr class=\"wx-new-row\"><td>new</td>");
                foreach (GridColumn c in cols)
                    w.Write("<td>" + (c.ReadOnly || c == keyCol ? "" : "<input type=\"text\" name=\"" + Html.A(key + "$n$" + c.ID) + "\" />") + "</td>");
                w.Write("<td></td></tr>");
            }
            w.Write("</tbody></table>");
            if (rows.Count == 0) w.Write("<div class=\"wx-grid-empty\">No rows.</div>");
            w.Write("<div class=\"wx-grid-buttons\">");
            if (AddAllowed) w.Write(Html.Cmd(key + "|add", "Add", "wx-add") + " ");
            if (anyEditable) w.Write(Html.Cmd(key + "|save", "Save", "wx-save") + " ");
            if (!string.IsNullOrEmpty(SelectRuleId)) w.Write(Html.Cmd(key + "|select", "Select", "wx-select") + " ");
            w.Write("</div>");
            w.Write(Html.Validation(cycle, this));
            w.Write("</div>");
        }
    }

    internal static class GridData
    {
        public static List<GridRowData> DataRows(Hashtable store, bool create)
        {
            List<GridRowData> rows = store["Data"] as List<GridRowData>;
            if (rows == null && create) { rows = new List<GridRowData>(); store["Data"] = rows; }
            return rows;
        }

        public static Result Add(Hashtable store, GridColumn[] cols, DataTable table)
        {
            List<GridRowData> rows = new List<GridRowData>();
            store["Data"] = rows;
            if (table == null) return Result.NoDataFound;
            int i = 0;
            foreach (DataRow dr in table.Rows)
            {
                GridRowData r = new GridRowData { RowId = "r" + (i++).ToString(CultureInfo.InvariantCulture) };
                foreach (DataColumn dc in table.Columns) r.Data[dc.ColumnName] = dr[dc] is DBNull ? null : dr[dc];
                foreach (GridColumn c in cols)
                {
                    string name = null;
                    if (!string.IsNullOrEmpty(c.Bind) && table.Columns.Contains(c.Bind)) name = c.Bind;
                    else if (c.ID != null && table.Columns.Contains(c.ID)) name = c.ID;
                    if (name != null) r.Cells[c.ID] = r.Data[name];
                }
                rows.Add(r);
            }
            return table.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
        }
    }

    public class GridColumn : FwControl
    {
        public override bool Visible { get { return fw.Get<bool>("Visible", true); } set { fw.Set("Visible", value); } }
        // The item's property path ("IncidentTask.TaskCode"), or the data table's column name.
        public string Bind { get { return fw.Str("Bind"); } set { fw.Set("Bind", value); } }
        // The name the applets test (Column.DisplayName == "Col1"); default the column's ID.
        public string DisplayName { get { return fw.Str("DisplayName") ?? ID; } set { fw.Set("DisplayName", value); } }
        // The header text; default DisplayName.
        public string Caption { get { return fw.Str("Caption"); } set { fw.Set("Caption", value); } }
        public bool ReadOnly { get { return fw.Get<bool>("ReadOnly", false); } set { fw.Set("ReadOnly", value); } }
        // Zoom: the moniker of an applet started with the ZoomColumn cell's value (else the row's key).
        public string Zoom { get { return fw.Str("Zoom"); } set { fw.Set("Zoom", value); } }
        public string ZoomColumn { get { return fw.Str("ZoomColumn"); } set { fw.Set("ZoomColumn", value); } }
        internal string ZoomTarget { get { return Zoom; } }
        internal string ZoomSource { get { return ZoomColumn; } }
        internal string HeaderText { get { return Caption ?? DisplayName; } }
        protected override void Render(HtmlTextWriter writer) { }
    }

    public class GridState
    {
        internal readonly Grid grid;
        internal readonly Hashtable store;
        internal readonly List<GridRowData> rows;
        readonly GridColumn[] columns;
        readonly GridColumn keyColumn;
        readonly string id;
        readonly string bind;
        internal readonly GridRowCollection selected = new GridRowCollection();
        internal readonly GridRowCollection updated = new GridRowCollection();
        internal readonly GridRowCollection added = new GridRowCollection();
        readonly ArrayList deleted = new ArrayList();

        internal GridState(Grid grid, string id, List<GridRowData> rows)
        {
            this.grid = grid;
            store = grid.Store;
            this.rows = rows;
            columns = grid.Columns;
            keyColumn = grid.KeyCol;
            this.id = id;
            bind = grid.Bind;
        }

        internal GridRow MakeRow(GridRowData r, Dictionary<string, object> changed)
        {
            GridRow row = new GridRow(r, grid.KeyOf(r));
            foreach (GridColumn c in columns)
            {
                object v;
                if (changed == null || !changed.TryGetValue(c.ID, out v)) r.Cells.TryGetValue(c.ID, out v);
                row.cells.Add(new GridCell(c, v));
            }
            return row;
        }

        internal void Select(GridRowData r)
        {
            selected.Clear();
            selected.Add(MakeRow(r, null));
        }

        internal string CollectionId { get { return bind; } }

        public Result AddData(DataTable table) { return GridData.Add(store, columns, table); }
        public Result AddData(Welririx.Core.Data.Paging.DataTablePager table) { return AddData(table == null ? null : table.Table); }
        public Result AddData(DataTable table, bool flag) { return AddData(table); }
        public GridRowCollection AddedRows { get { return added; } }
        public ArrayList DeletedKeys { get { return deleted; } }
        // The selected rows by key.
        public Hashtable GetSelectedList()
        {
            Hashtable h = new Hashtable();
            foreach (GridRow r in selected) if (r.Key != null && !h.ContainsKey(r.Key)) h[r.Key] = r;
            return h;
        }
        public class GridCell
        {
            readonly GridColumn column; readonly object value;
            internal GridCell(GridColumn column, object value) { this.column = column; this.value = value; }
            public GridColumn Column { get { return column; } }
            public object Value { get { return value; } }
        }
        public class GridCellCollection : IEnumerable
        {
            internal readonly List<GridCell> list = new List<GridCell>();
            internal void Add(GridCell c) { list.Add(c); }
            // By column ID, by Bind, or by the last part of the Bind ("Description" for "IncidentType.Description").
            public GridCell GetByInternalColumnID(string columnId)
            {
                return this[columnId] ?? list.FirstOrDefault(c => c.Column.Bind != null && c.Column.Bind.Split('.').Last() == columnId);
            }
            public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
            public GridCell this[int index] { get { return index >= 0 && index < list.Count ? list[index] : null; } }
            public GridCell this[string columnId]
            {
                get { return list.FirstOrDefault(c => c.Column.ID == columnId) ?? list.FirstOrDefault(c => c.Column.Bind == columnId); }
            }
        }
        public class GridRow
        {
            internal readonly GridRowData data;
            internal readonly object Key;
            internal readonly GridCellCollection cells = new GridCellCollection();
            internal GridRow(GridRowData data, object key) { this.data = data; Key = key; }
            public GridCellCollection Cells { get { return cells; } }
        }
        public class GridRowCollection : IEnumerable
        {
            readonly List<GridRow> list = new List<GridRow>();
            internal void Add(GridRow r) { list.Add(r); }
            internal void Clear() { list.Clear(); }
            internal bool Any(Func<GridRow, bool> f) { return list.Any(f); }
            public int Count { get { return list.Count; } }
            public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
            public GridRow this[int index] { get { return index >= 0 && index < list.Count ? list[index] : null; } }
        }
        // The grid's decorated name.
        public string ID { get { return id; } }
        // The key column.
        public object PrimaryColumn { get { return keyColumn; } }
        // The grid shows its source afresh at its next rendering (it always does; pending edits are dropped).
        public Result Refresh(bool flag)
        {
            selected.Clear();
            return Result.Success;
        }
        internal void DropDeleted()
        {
            List<GridRowData> data = GridData.DataRows(store, false);
            if (data != null) data.RemoveAll(r => deleted.Cast<object>().Any(k => Binding.Format(k) == Binding.Format(grid.KeyOf(r))));
        }
        public object SelectedKey { get { return selected.Count == 0 ? null : selected[0].Key; } }
        public GridRowCollection SelectedRows { get { return selected; } }
        public GridRowCollection UpdatedRows { get { return updated; } }
    }

    // The default grid rules of an info viewer for a grid bound to a CompList collection.
    internal static class GridRules
    {
        static Type ItemType(object coll)
        {
            for (Type t = coll.GetType(); t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ComponentCollection<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static void Fill(IComponent item, GridState.GridRow row, ref Result res)
        {
            foreach (GridState.GridCell cell in row.Cells)
            {
                if (string.IsNullOrEmpty(cell.Column.Bind) || cell.Value == null) continue;
                string error;
                if (!Binding.Write(item, cell.Column.Bind, cell.Value, out error))
                    res += new Result(-1, ResultSeverity.Error, cell.Column.HeaderText + ": " + error);
            }
        }

        // The grid's collection: a CompList collection, or one of a component's (Bind="Incident.VehiclesIncKey").
        static IComponentCollection Collection(ChildVisualApplet applet, string bind)
        {
            string compId, path;
            if (!Binding.Split(bind, out compId, out path)) return null;
            object comp = applet.CompList.GetByID(compId);
            return (string.IsNullOrEmpty(path) ? comp : Binding.Read(comp, path)) as IComponentCollection;
        }

        public static Result AddRows(ChildVisualApplet applet, GridState gs)
        {
            IComponentCollection coll = Collection(applet, gs.CollectionId);
            Type t = coll == null ? null : ItemType(coll);
            if (t == null) return Result.NoDataFound;
            Result res = Result.Success;
            foreach (GridState.GridRow row in gs.AddedRows)
            {
                IComponent item = ServerApplication.NewComponent(t.FullName, null, applet.CurrentUser);
                Fill(item, row, ref res);
                if (res.HasFailed) return res;
                ComponentCollection child = coll as ComponentCollection;
                if (child != null && child.Owner != null) ((Component)item).SetParent(child.ParentColumn, child.Owner);
                res += item.Add();
                if (res.IsSuccess) coll.Add(item);
            }
            return res;
        }

        // Other applets save the business object the grid's collection belongs to (Bind="Incident.VehiclesIncKey"):
        // inline edits change the items in memory (by row), added rows join the collection unsaved.
        public static Result EditInMemory(Grid grid, GridState gs)
        {
            string compId, path;
            Binding.Split(grid.Bind, out compId, out path);
            IComponentCollection coll = Binding.Read(Binding.Component(grid, compId), path) as IComponentCollection;
            Type t = coll == null ? null : ItemType(coll);
            if (t == null) return Result.NoDataFound;
            Result res = Result.Success;
            List<object> items = coll.Cast<object>().ToList();
            foreach (GridState.GridRow row in gs.UpdatedRows)
            {
                int i = Converter.CastToInt(row.data.RowId.Substring(1));
                if (i < items.Count) Fill((IComponent)items[i], row, ref res);
            }
            foreach (GridState.GridRow row in gs.AddedRows)
            {
                IComponent item = ServerApplication.NewComponent(t.FullName, null, null);
                Fill(item, row, ref res);
                if (res.IsSuccess) res += coll.Add(item);
            }
            return res;
        }

        public static Result UpdateRows(ChildVisualApplet applet, GridState gs)
        {
            IComponentCollection coll = Collection(applet, gs.CollectionId);
            if (coll == null) return Result.NoDataFound;
            Result res = Result.Success;
            foreach (GridState.GridRow row in gs.UpdatedRows)
            {
                IComponent item;
                object key = row.data.ItemKey ?? row.Key;
                if (key == null || !coll.FindByKey(key, out item).IsSuccess || item == null) continue;
                Fill(item, row, ref res);
                if (res.HasFailed) return res;
                res += item.Update();
            }
            return res;
        }
    }
}
