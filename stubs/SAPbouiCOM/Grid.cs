// Stands in for the ERP client's UI API: grids showing a data table of the form, with typed columns.
using System;
using System.Collections.Generic;

namespace SAPbouiCOM
{
    public class Grid
    {
        internal readonly Item Item;
        private DataTable callaza_i_table;
        internal readonly List<int> Selected = new List<int>();

        internal Grid(Item item)
        {
            Item = item;
            Columns = new GridColumns(this);
            Rows = new GridRows(this);
            CommonSetting = new CommonSetting();
        }

        public GridColumns Columns { get; private set; }
        public GridRows Rows { get; private set; }
        public CommonSetting CommonSetting { get; private set; }
        public int CollapseLevel { get; set; }
        public BoMatrixSelect SelectionMode { get; set; } = BoMatrixSelect.ms_Auto;

        /// <summary>The data table shown; setting it shows its columns as edit text columns.</summary>
        public DataTable DataTable
        {
            get { return callaza_i_table; }
            set
            {
                callaza_i_table = value;
                Columns.List.Clear();
                Selected.Clear();
            }
        }

        /// <summary>
        /// Does nothing in this stub, unlike the client's grid, which fits each column's width to
        /// its contents; every Width keeps the value it was given.
        /// </summary>
        public void AutoResizeColumns() { }

        /// <summary>The data table row of a grid row (rows are not collapsed here, so the same index).</summary>
        public int GetDataTableRowIndex(int RowIndex) { return RowIndex; }
    }

    public class GridRows
    {
        private readonly Grid callaza_i_grid;

        internal GridRows(Grid grid) { callaza_i_grid = grid; }

        public int Count { get { return callaza_i_grid.DataTable != null ? callaza_i_grid.DataTable.Rows.Count : 0; } }

        /// <summary>
        /// ExpandAll and CollapseAll do nothing here, because this stub never groups rows by
        /// CollapseLevel, whereas the client's grid opens and closes its grouped rows.
        /// </summary>
        public void ExpandAll() { }

        public void CollapseAll() { }

        public void SelectedRowsAdd(int row) { if (!callaza_i_grid.Selected.Contains(row)) callaza_i_grid.Selected.Add(row); }

        public bool IsSelected(int RowIndex) { return callaza_i_grid.Selected.Contains(RowIndex); }
    }

    /// <summary>The columns of a grid: one for each column of its data table, in the same order.</summary>
    public class GridColumns : IEnumerable<GridColumn>
    {
        private readonly Grid callaza_i_grid;
        internal readonly List<GridColumn> List = new List<GridColumn>();

        internal GridColumns(Grid grid) { callaza_i_grid = grid; }

        private List<GridColumn> Sync()
        {
            DataTable t = callaza_i_grid.DataTable;
            var names = new List<string>();
            if (t != null) foreach (DataColumn c in t.Columns) names.Add(c.Name);
            List.RemoveAll(c => !names.Contains(c.UniqueID));
            foreach (string n in names)
                if (!List.Exists(c => c.UniqueID == n)) List.Add(new EditTextColumn(callaza_i_grid, n));
            List.Sort((a, b) => names.IndexOf(a.UniqueID).CompareTo(names.IndexOf(b.UniqueID)));
            return List;
        }

        public int Count { get { return Sync().Count; } }

        public GridColumn Item(object Index)
        {
            List<GridColumn> list = Sync();
            GridColumn c = Index is string ? list.Find(x => x.UniqueID == (string)Index) : list[Convert.ToInt32(Index)];
            if (c == null) throw new Exception("Grid column - Not found (" + Index + ")");
            return c;
        }

        /// <summary>A column given another type is replaced by a column object of that type.</summary>
        internal void Retype(GridColumn old, BoGridColumnType type)
        {
            GridColumn c;
            switch (type)
            {
                case BoGridColumnType.gct_ComboBox: c = new ComboBoxColumn(callaza_i_grid, old.UniqueID); break;
                case BoGridColumnType.gct_CheckBox: c = new CheckBoxColumn(callaza_i_grid, old.UniqueID); break;
                case BoGridColumnType.gct_Picture: c = new GridColumn(callaza_i_grid, old.UniqueID, type); break;
                default: c = new EditTextColumn(callaza_i_grid, old.UniqueID); break;
            }
            c.CopyFrom(old);
            List[List.IndexOf(old)] = c;
        }

        public IEnumerator<GridColumn> GetEnumerator() { return new List<GridColumn>(Sync()).GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GridColumn
    {
        internal readonly Grid Grid;
        private BoGridColumnType callaza_i_type;

        internal GridColumn(Grid grid, string uid, BoGridColumnType type)
        {
            Grid = grid;
            UniqueID = uid;
            callaza_i_type = type;
            TitleObject = new ColumnTitle(Sort) { Caption = uid };
        }

        public string UniqueID { get; private set; }
        public ColumnTitle TitleObject { get; private set; }
        public string Description { get; set; } = "";
        public bool Visible { get; set; } = true;
        public bool Editable { get; set; } = true;
        public bool RightJustified { get; set; }
        public bool AffectsFormMode { get; set; } = true;
        public int Width { get; set; } = 50;
        public int ForeColor { get; set; } = -1;
        public int BackColor { get; set; } = -1;

        /// <summary>The column's type; a new type makes the grid hold a column object of that type.</summary>
        public BoGridColumnType Type
        {
            get { return callaza_i_type; }
            set { if (value != callaza_i_type) Grid.Columns.Retype(this, value); }
        }

        internal void CopyFrom(GridColumn o)
        {
            TitleObject.Caption = o.TitleObject.Caption;
            TitleObject.Sortable = o.TitleObject.Sortable;
            Description = o.Description; Visible = o.Visible; Editable = o.Editable; RightJustified = o.RightJustified;
            AffectsFormMode = o.AffectsFormMode; Width = o.Width; ForeColor = o.ForeColor; BackColor = o.BackColor;
        }

        private void Sort(BoGridSortType type)
        {
            DataTable t = Grid.DataTable;
            if (t == null) return;
            int c = t.Columns.Pos(UniqueID);
            t.RowList.Sort((a, b) => Comparer<object>.Default.Compare(Text(a[c]), Text(b[c])) * (type == BoGridSortType.gst_Ascending ? 1 : -1));
        }

        private static object Text(object o) { return o is IComparable ? o : Convert.ToString(o); }
    }

    public class EditTextColumn : GridColumn
    {
        internal EditTextColumn(Grid grid, string uid) : base(grid, uid, BoGridColumnType.gct_EditText) { }

        /// <summary>The object type that the column's link arrow opens ("" = no link).</summary>
        public string LinkedObjectType { get; set; } = "";
        public string ChooseFromListUID { get; set; } = "";
        public string ChooseFromListAlias { get; set; } = "";

        /// <summary>Presses the link arrow of a row: et_MATRIX_LINK_PRESSED on the grid.</summary>
        public void PressLink(int RowIndex)
        {
            Form form = Grid.Item.Form;
            form.RaiseAround(form.NewEvent(BoEventTypes.et_MATRIX_LINK_PRESSED, true, Grid.Item.UniqueID, UniqueID, RowIndex), null);
        }
    }

    public class ComboBoxColumn : GridColumn
    {
        internal ComboBoxColumn(Grid grid, string uid) : base(grid, uid, BoGridColumnType.gct_ComboBox) { ValidValues = new ValidValues(); }

        public ValidValues ValidValues { get; private set; }
        public BoExpandType DisplayType { get; set; } = BoExpandType.et_DescriptionOnly;
    }

    public class CheckBoxColumn : GridColumn
    {
        internal CheckBoxColumn(Grid grid, string uid) : base(grid, uid, BoGridColumnType.gct_CheckBox) { }
    }
}
