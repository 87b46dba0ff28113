// Stands in for the ERP client's UI API: matrices (rows of cells under columns bound to data
// sources), their columns, cells and cell settings.
using System;
using System.Collections.Generic;

namespace SAPbouiCOM
{
    public class CellPosition
    {
        public int ColumnIndex { get; set; }
        public int rowIndex { get; set; }
    }

    public class ColumnTitle
    {
        private readonly Action<BoGridSortType> callaza_i_sort;

        internal ColumnTitle(Action<BoGridSortType> sort) { callaza_i_sort = sort; }

        public string Caption { get; set; } = "";
        public bool Sortable { get; set; }

        public void Sort(BoGridSortType SortType) { if (callaza_i_sort != null) callaza_i_sort(SortType); }
    }

    /// <summary>Colours, editability and lines of single cells (kept, not drawn).</summary>
    public class CommonSetting
    {
        private readonly Dictionary<string, int> callaza_i_fontColors = new Dictionary<string, int>();
        internal readonly Dictionary<string, bool> Editable = new Dictionary<string, bool>();
        internal readonly Dictionary<string, int> BackColors = new Dictionary<string, int>();

        public void SetCellFontColor(int Row, int Col, int Color) { callaza_i_fontColors[Row + "/" + Col] = Color; }

        public int GetCellFontColor(int Row, int Col)
        {
            int c;
            return callaza_i_fontColors.TryGetValue(Row + "/" + Col, out c) ? c : 0;
        }

        public void SetCellBackColor(int Row, int Col, int Color) { BackColors[Row + "/" + Col] = Color; }

        public void SetCellEditable(int Row, int Col, bool Editable) { this.Editable[Row + "/" + Col] = Editable; }

        public void SetRowEditable(int Row, bool Editable) { this.Editable[Row + "/*"] = Editable; }

        /// <summary>
        /// SeparateLine and MergeCell do nothing in this stub, while the client draws the separator
        /// line and merges the cells.
        /// </summary>
        public void SeparateLine(int row, int color, BoSeparateLineType lineType, bool dashedLine) { }

        public void MergeCell(int Row, int Col, bool Merge) { }
    }

    public class Matrix
    {
        internal readonly Item Item;
        internal readonly List<Dictionary<string, string>> Rows = new List<Dictionary<string, string>>();
        private readonly List<int> callaza_i_selected = new List<int>();
        private readonly CellPosition callaza_i_focus = new CellPosition { rowIndex = -1, ColumnIndex = -1 };

        internal Matrix(Item item)
        {
            Item = item;
            Columns = new Columns(this);
            CommonSetting = new CommonSetting();
        }

        public Columns Columns { get; private set; }
        public CommonSetting CommonSetting { get; private set; }
        public int RowCount { get { return Rows.Count; } }
        public BoMatrixSelect SelectionMode { get; set; } = BoMatrixSelect.ms_Auto;

        /// <summary>
        /// Does nothing in this stub, unlike the client's matrix, which fits each column's width to
        /// its contents; every Width keeps the value it was given.
        /// </summary>
        public void AutoResizeColumns() { }

        /// <summary>Adds rows (at the end, or before the 0-based Position); cells bound to user data sources take their values.</summary>
        public void AddRow(int RowCount = 1, int Position = -1)
        {
            for (int n = 0; n < RowCount; n++)
            {
                var row = new Dictionary<string, string>();
                foreach (Column c in Columns.List)
                    row[c.UniqueID] = c.DataBind.DataBound && c.DataBind.TableName == "" ? c.BoundValue(-1) : "";
                if (Position < 0 || Position >= Rows.Count) Rows.Add(row); else Rows.Insert(Position + n, row);
            }
        }

        public void DeleteRow(int lRow)
        {
            if (lRow < 1 || lRow > Rows.Count) throw new Exception("Matrix - Row out of range (" + lRow + ")");
            Rows.RemoveAt(lRow - 1);
            callaza_i_selected.Remove(lRow);
            for (int i = 0; i < callaza_i_selected.Count; i++) if (callaza_i_selected[i] > lRow) callaza_i_selected[i]--;
        }

        public void Clear()
        {
            Rows.Clear();
            callaza_i_selected.Clear();
        }

        /// <summary>Fills the rows from the DB data source or the data table that the columns are bound to.</summary>
        public void LoadFromDataSource()
        {
            int count = -1;
            foreach (Column c in Columns.List)
            {
                int n = c.SourceSize();
                if (n > count) count = n;
            }
            if (count < 0) return;
            Clear();
            for (int r = 0; r < count; r++)
            {
                var row = new Dictionary<string, string>();
                foreach (Column c in Columns.List) row[c.UniqueID] = c.DataBind.DataBound ? c.BoundValue(r) : "";
                Rows.Add(row);
            }
        }

        /// <summary>Writes the rows back into the DB data sources and data tables of the columns.</summary>
        public void FlushToDataSource()
        {
            foreach (Column c in Columns.List) c.ResizeSource(Rows.Count);
            for (int r = 0; r < Rows.Count; r++)
                foreach (Column c in Columns.List) if (c.DataBind.DataBound && c.DataBind.TableName != "") c.SetBoundValue(r, Rows[r][c.UniqueID]);
        }

        /// <summary>Copies a row into the bound data sources (the DB data sources move to the row's record).</summary>
        public void GetLineData(int lRow)
        {
            CheckRow(lRow);
            foreach (Column c in Columns.List)
                if (c.DataBind.DataBound) { c.ResizeSource(lRow); c.SetBoundValue(lRow - 1, Rows[lRow - 1][c.UniqueID]); }
        }

        /// <summary>Copies the bound data sources (the DB data sources at their offset) into a row.</summary>
        public void SetLineData(int lRow)
        {
            CheckRow(lRow);
            foreach (Column c in Columns.List)
                if (c.DataBind.DataBound) Rows[lRow - 1][c.UniqueID] = c.BoundValue(c.IsTable ? lRow - 1 : -1);
        }

        private void CheckRow(int lRow)
        {
            if (lRow < 1 || lRow > Rows.Count) throw new Exception("Matrix - Row out of range (" + lRow + ")");
        }

        public void SelectRow(int Row, bool Select, bool MultiSelect)
        {
            if (Select && !MultiSelect) callaza_i_selected.Clear();
            callaza_i_selected.Remove(Row);
            if (Select) callaza_i_selected.Add(Row);
        }

        public void ClearSelections() { callaza_i_selected.Clear(); }

        public bool IsRowSelected(int Row) { return callaza_i_selected.Contains(Row); }

        /// <summary>The next selected row after AfterRow (0 = the first), or -1.</summary>
        public int GetNextSelectedRow(int AfterRow = 0, BoOrderType OrderType = BoOrderType.ot_SelectionOrder)
        {
            var rows = new List<int>(callaza_i_selected);
            if (OrderType == BoOrderType.ot_RowOrder)
            {
                rows.Sort();
                foreach (int r in rows) if (r > AfterRow) return r;
                return -1;
            }
            int i = AfterRow <= 0 ? 0 : rows.IndexOf(AfterRow) + 1;
            return i > 0 || AfterRow <= 0 ? (i < rows.Count ? rows[i] : -1) : -1;
        }

        public CellPosition GetCellFocus() { return callaza_i_focus; }

        public void SetCellFocus(int lRow, int lCol)
        {
            callaza_i_focus.rowIndex = lRow;
            callaza_i_focus.ColumnIndex = lCol;
        }

        internal void Sort(Column col, BoGridSortType type)
        {
            Rows.Sort((a, b) => string.CompareOrdinal(a[col.UniqueID], b[col.UniqueID]) * (type == BoGridSortType.gst_Ascending ? 1 : -1));
        }
    }

    public class Columns : IEnumerable<Column>
    {
        private readonly Matrix callaza_i_matrix;
        internal readonly List<Column> List = new List<Column>();

        internal Columns(Matrix matrix) { callaza_i_matrix = matrix; }

        public int Count { get { return List.Count; } }

        public Column Item(object Index)
        {
            Column c = Index is string ? List.Find(x => x.UniqueID == (string)Index) : List[Convert.ToInt32(Index)];
            // A missing column raises a plain Exception here. Through the client's COM interface
            // the error arrives as a COMException, so a catch for that type will not catch this
            // one.
            if (c == null) throw new Exception("Column - Not found (" + Index + ")");
            return c;
        }

        public Column Add(string UniqueID, BoFormItemTypes ColType)
        {
            var c = new Column(callaza_i_matrix, UniqueID, ColType);
            List.Add(c);
            foreach (Dictionary<string, string> row in callaza_i_matrix.Rows) row[UniqueID] = "";
            return c;
        }

        public IEnumerator<Column> GetEnumerator() { return List.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Column
    {
        internal readonly Matrix Matrix;

        internal Column(Matrix matrix, string uid, BoFormItemTypes type)
        {
            Matrix = matrix;
            UniqueID = uid;
            Type = type;
            Cells = new Cells(this);
            DataBind = new DataBind();
            ValidValues = new ValidValues();
            TitleObject = new ColumnTitle(t => matrix.Sort(this, t));
            if (type == BoFormItemTypes.it_LINKED_BUTTON) ExtendedObject = new LinkedButton();
        }

        public string UniqueID { get; private set; }
        public BoFormItemTypes Type { get; private set; }
        public Cells Cells { get; private set; }
        public DataBind DataBind { get; private set; }
        public ValidValues ValidValues { get; private set; }
        public ColumnTitle TitleObject { get; private set; }
        public dynamic ExtendedObject { get; private set; }
        public string Title { get { return TitleObject.Caption; } set { TitleObject.Caption = value; } }
        public string Description { get; set; } = "";
        public int Width { get; set; } = 50;
        public bool Editable { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool RightJustified { get; set; }
        public bool AffectsFormMode { get; set; } = true;
        public BoExpandType ExpandType { get; set; } = BoExpandType.et_DescriptionOnly;
        public string ChooseFromListUID { get; set; } = "";
        public string ChooseFromListAlias { get; set; } = "";
        public int BackColor { get; set; } = -1;
        public int ForeColor { get; set; } = -1;
        public string ValOn { get; set; } = "Y";
        public string ValOff { get; set; } = "N";

        private Form Form { get { return Matrix.Item.Form; } }

        internal bool IsTable { get { return DataBind.DataBound && Form.DataSources.DataTables.Find(DataBind.TableName) != null; } }

        internal bool IsDate
        {
            get
            {
                if (!DataBind.DataBound) return false;
                if (DataBind.TableName == "")
                {
                    UserDataSource u = Form.DataSources.UserDataSources.Find(DataBind.Alias);
                    return u != null && u.DataType == BoDataType.dt_DATE;
                }
                DBDataSource db = Form.DataSources.DBDataSources.Find(DataBind.TableName);
                if (db != null) return db.FieldType(DataBind.Alias) == BoFieldsType.ft_Date;
                DataTable t = Form.DataSources.DataTables.Find(DataBind.TableName);
                int i = t != null ? t.Columns.IndexOf(DataBind.Alias) : -1;
                return i >= 0 && t.Columns.List[i].Type == BoFieldsType.ft_Date;
            }
        }

        /// <summary>The number of records of the bound DB data source or data table (-1 when none).</summary>
        internal int SourceSize()
        {
            if (!DataBind.DataBound || DataBind.TableName == "") return -1;
            DBDataSource db = Form.DataSources.DBDataSources.Find(DataBind.TableName);
            if (db != null) return db.Size;
            DataTable t = Form.DataSources.DataTables.Find(DataBind.TableName);
            return t != null ? t.Rows.Count : -1;
        }

        /// <summary>The bound value of a record (record -1: a DB data source's current offset).</summary>
        internal string BoundValue(int record)
        {
            if (DataBind.TableName == "")
            {
                UserDataSource u = Form.DataSources.UserDataSources.Find(DataBind.Alias);
                return u != null ? u.ValueEx : "";
            }
            DBDataSource db = Form.DataSources.DBDataSources.Find(DataBind.TableName);
            if (db != null)
            {
                int r = record < 0 ? db.Offset : record;
                return r < db.Size ? db.GetValue(DataBind.Alias, r) : "";
            }
            DataTable t = Form.DataSources.DataTables.Find(DataBind.TableName);
            if (t == null || record < 0 || record >= t.Rows.Count) return "";
            int c = t.Columns.Pos(DataBind.Alias);
            return Db.ToText(t.RowList[record][c], t.Columns.List[c].Type);
        }

        internal void SetBoundValue(int record, string value)
        {
            if (DataBind.TableName == "")
            {
                UserDataSource u = Form.DataSources.UserDataSources.Find(DataBind.Alias);
                if (u != null) u.ValueEx = value;
                return;
            }
            DBDataSource db = Form.DataSources.DBDataSources.Find(DataBind.TableName);
            if (db != null) { db.Offset = record; db.SetValue(DataBind.Alias, record, value); return; }
            DataTable t = Form.DataSources.DataTables.Find(DataBind.TableName);
            if (t != null) t.SetValue(DataBind.Alias, record, value);
        }

        /// <summary>Makes the bound DB data source or data table hold at least the given number of records.</summary>
        internal void ResizeSource(int size)
        {
            if (!DataBind.DataBound || DataBind.TableName == "") return;
            DBDataSource db = Form.DataSources.DBDataSources.Find(DataBind.TableName);
            if (db != null) { while (db.Size < size) db.InsertRecord(db.Size); return; }
            DataTable t = Form.DataSources.DataTables.Find(DataBind.TableName);
            if (t != null && t.Rows.Count < size) t.Rows.Add(size - t.Rows.Count);
        }
    }

    public class Cells : IEnumerable<Cell>
    {
        private readonly Column callaza_i_column;

        internal Cells(Column column) { callaza_i_column = column; }

        public int Count { get { return callaza_i_column.Matrix.RowCount; } }

        /// <summary>The cell of a row (1 = the first row).</summary>
        public Cell Item(object Index)
        {
            int row = Convert.ToInt32(Index);
            if (row < 1 || row > callaza_i_column.Matrix.RowCount) throw new Exception("Cell - Row out of range (" + row + ")");
            return new Cell(callaza_i_column, row);
        }

        public IEnumerator<Cell> GetEnumerator()
        {
            for (int r = 1; r <= callaza_i_column.Matrix.RowCount; r++) yield return new Cell(callaza_i_column, r);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Cell
    {
        private readonly Column callaza_i_column;
        private readonly int callaza_i_row;

        internal Cell(Column column, int row)
        {
            callaza_i_column = column;
            callaza_i_row = row;
        }

        /// <summary>The cell as the object of its column's type: EditText, ComboBox or CheckBox.</summary>
        public dynamic Specific { get { return Obj; } }

        internal object Obj
        {
            get
            {
                Column c = callaza_i_column;
                Dictionary<string, string> row = c.Matrix.Rows[callaza_i_row - 1];
                var slot = new Slot(() => row.ContainsKey(c.UniqueID) ? row[c.UniqueID] : "", v => Set(row, v), () => c.IsDate);
                switch (c.Type)
                {
                    case BoFormItemTypes.it_COMBO_BOX: return new ComboBox(slot, c.ValidValues);
                    case BoFormItemTypes.it_CHECK_BOX: return new CheckBox(slot, c.ValOn, c.ValOff);
                    default: return new EditText(slot);
                }
            }
        }

        // The client's own line matrices that keep an empty last line: form type / matrix / key column.
        private static readonly string[] callaza_s_growing = { "392/76/1" };

        /// <summary>
        /// A changed value puts a form in OK mode into Update mode when the column affects the form
        /// mode; the key of the last line of a growing matrix (the journal entry's account) adds an empty line.
        /// </summary>
        private void Set(Dictionary<string, string> row, string value)
        {
            Column c = callaza_i_column;
            Form form = c.Matrix.Item.Form;
            string old;
            row.TryGetValue(c.UniqueID, out old);
            row[c.UniqueID] = value;
            if (value == (old ?? "")) return;
            if (c.AffectsFormMode && form.Mode == BoFormMode.fm_OK_MODE) form.Mode = BoFormMode.fm_UPDATE_MODE;
            if (value != "" && callaza_i_row == c.Matrix.RowCount && Array.IndexOf(callaza_s_growing, form.TypeEx + "/" + c.Matrix.Item.UniqueID + "/" + c.UniqueID) >= 0) c.Matrix.AddRow(1, -1);
        }

        /// <summary>
        /// Clicks the cell as a user does: et_CLICK (et_DOUBLE_CLICK, et_MATRIX_LINK_PRESSED for those
        /// clicks); a regular click also presses the cell (et_ITEM_PRESSED), which toggles a check box cell.
        /// </summary>
        public void Click(BoCellClickType ClickType = BoCellClickType.ct_Regular, int modifiers = 0)
        {
            Column c = callaza_i_column;
            Item item = c.Matrix.Item;
            Form form = item.Form;
            BoEventTypes type = ClickType == BoCellClickType.ct_Double ? BoEventTypes.et_DOUBLE_CLICK
                : ClickType == BoCellClickType.ct_Linked ? BoEventTypes.et_MATRIX_LINK_PRESSED : BoEventTypes.et_CLICK;
            int row = callaza_i_row;
            if (!form.RaiseAround(form.NewEvent(type, true, item.UniqueID, c.UniqueID, row), () =>
            {
                form.ActiveItem = item.UniqueID;
                c.Matrix.SetCellFocus(row, c.Matrix.Columns.List.IndexOf(c));
                if (c.Matrix.SelectionMode != BoMatrixSelect.ms_None) c.Matrix.SelectRow(row, true, false);
            })) return;
            if (type != BoEventTypes.et_CLICK) return;
            var pVal = form.NewEvent(BoEventTypes.et_ITEM_PRESSED, true, item.UniqueID, c.UniqueID, row);
            form.RaiseAround(pVal, () =>
            {
                if (c.Type != BoFormItemTypes.it_CHECK_BOX) return;
                var chk = (CheckBox)Obj;
                chk.Checked = !chk.Checked;
                pVal.ItemChanged = true;
            });
        }
    }
}
