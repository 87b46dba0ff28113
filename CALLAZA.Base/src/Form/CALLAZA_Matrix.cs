using System;
using System.Collections;
using System.Data;
using System.Globalization;
using SAPbouiCOM;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// A matrix of a CALLAZA form. Rows are numbered from 1. Data tables map to the matrix by
    /// column: a table column named as the matrix column's data binding alias (or, failing that,
    /// as the column UID) fills that column. Records read back are data tables whose columns are
    /// the matrix column UIDs.
    /// </summary>
    public class CALLAZA_Matrix
    {
        private CALLAZA_Form callaza_i_clsForm;
        private SAPbouiCOM.Item callaza_i_sboItem;
        private CALLAZA.Base.CALLAZA_ColumnsMtx callaza_i_clsColumns;

        public CALLAZA_Matrix(CALLAZA_Form callaza_a_clsForm, SAPbouiCOM.Item callaza_a_sboItem)
        {
            callaza_i_clsForm = callaza_a_clsForm;
            callaza_i_sboItem = callaza_a_sboItem;
            callaza_i_clsColumns = new CALLAZA.Base.CALLAZA_ColumnsMtx();
            foreach (Column callaza_l_sboColumn in CALLAZA_p_SboMatrix.Columns)
            {
                CALLAZA.Base.CALLAZA_ColumnMtx callaza_l_clsColumn = new CALLAZA.Base.CALLAZA_ColumnMtx(callaza_l_sboColumn.UniqueID, callaza_i_clsColumns);
                callaza_l_clsColumn.CALLAZA_p_SboColumn = callaza_l_sboColumn;
                if (callaza_l_sboColumn.DataBind.DataBound && callaza_l_sboColumn.DataBind.TableName == "")
                {
                    callaza_l_clsColumn.CALLAZA_p_SboUserDataSource = callaza_a_clsForm.CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_l_sboColumn.DataBind.Alias);
                }
                callaza_i_clsColumns.CALLAZA_m_Add(callaza_l_clsColumn);
            }
        }

        public SAPbouiCOM.Item CALLAZA_p_SboItem { get { return callaza_i_sboItem; } }
        public SAPbouiCOM.Matrix CALLAZA_p_SboMatrix { get { return (SAPbouiCOM.Matrix)callaza_i_sboItem.Specific; } }
        public CALLAZA.Base.CALLAZA_ColumnsMtx CALLAZA_p_ColumnsMtx { get { return callaza_i_clsColumns; } }

        public int CALLAZA_m_RowsCount()
        {
            return CALLAZA_p_SboMatrix.RowCount;
        }

        public void CALLAZA_m_Clear()
        {
            CALLAZA_p_SboMatrix.Clear();
        }

        public void CALLAZA_m_Update()
        {
            callaza_i_sboItem.Update();
        }

        public void CALLAZA_m_SelectionModeAuto()
        {
            CALLAZA_p_SboMatrix.SelectionMode = BoMatrixSelect.ms_Auto;
        }

        public void CALLAZA_m_AddRow()
        {
            CALLAZA_p_SboMatrix.AddRow(1, -1);
        }

        public void CALLAZA_m_DeleteRow(int callaza_a_iRow)
        {
            CALLAZA_p_SboMatrix.DeleteRow(callaza_a_iRow);
        }

        /// <summary>
        /// Copies a row into the data sources the columns are bound to.
        /// </summary>
        public void CALLAZA_m_GetLineData(int callaza_a_iRow)
        {
            CALLAZA_p_SboMatrix.GetLineData(callaza_a_iRow);
        }

        /// <summary>The value of a cell as the user sees it.</summary>
        public string CALLAZA_m_GetCellValue(string callaza_a_sColumn, int callaza_a_iRow)
        {
            object callaza_l_oCell = CALLAZA_p_SboMatrix.Columns.Item(callaza_a_sColumn).Cells.Item(callaza_a_iRow).Specific;
            if (callaza_l_oCell is EditText) return ((EditText)callaza_l_oCell).String;
            return CALLAZA_m_CellValue(callaza_l_oCell);
        }

        /// <summary>The value of a cell as its data source holds it.</summary>
        public string CALLAZA_m_GetCellValueConverted(string callaza_a_sColumn, int callaza_a_iRow)
        {
            return CALLAZA_m_CellValue(CALLAZA_p_SboMatrix.Columns.Item(callaza_a_sColumn).Cells.Item(callaza_a_iRow).Specific);
        }

        public void CALLAZA_m_SetCellValue(string callaza_a_sColumn, int callaza_a_iRow, string callaza_a_sValue)
        {
            CALLAZA_m_SetCell(CALLAZA_p_SboMatrix.Columns.Item(callaza_a_sColumn).Cells.Item(callaza_a_iRow).Specific, callaza_a_sValue);
        }

        /// <summary>
        /// The values of some columns (by UID or position) in one row.
        /// </summary>
        public ArrayList CALLAZA_m_GetCellsValues(ArrayList callaza_a_alColumns, int callaza_a_iRow)
        {
            ArrayList callaza_l_alValues = new ArrayList();
            foreach (object callaza_l_oColumn in callaza_a_alColumns)
            {
                callaza_l_alValues.Add(CALLAZA_m_CellValue(CALLAZA_p_SboMatrix.Columns.Item(callaza_l_oColumn).Cells.Item(callaza_a_iRow).Specific));
            }
            return callaza_l_alValues;
        }

        /// <summary>
        /// The first row whose column holds the value (0 when none).
        /// </summary>
        public int CALLAZA_m_GetRowContainValue(string callaza_a_sColumn, string callaza_a_sValue)
        {
            for (int callaza_l_iRow = 1; callaza_l_iRow <= CALLAZA_m_RowsCount(); callaza_l_iRow++)
            {
                if (CALLAZA_m_GetCellValueConverted(callaza_a_sColumn, callaza_l_iRow) == callaza_a_sValue)
                {
                    return callaza_l_iRow;
                }
            }
            return 0;
        }

        /// <summary>
        /// The numbers of the selected rows, in ascending order.
        /// </summary>
        public ArrayList CALLAZA_m_GetSelectedRows()
        {
            ArrayList callaza_l_alRows = new ArrayList();
            for (int callaza_l_iRow = 1; callaza_l_iRow <= CALLAZA_m_RowsCount(); callaza_l_iRow++)
            {
                if (CALLAZA_p_SboMatrix.IsRowSelected(callaza_l_iRow))
                {
                    callaza_l_alRows.Add(callaza_l_iRow);
                }
            }
            return callaza_l_alRows;
        }

        /// <summary>All rows as a data table (columns: the matrix column UIDs).</summary>
        public System.Data.DataTable CALLAZA_m_GetRecords()
        {
            ArrayList callaza_l_alRows = new ArrayList();
            for (int callaza_l_iRow = 1; callaza_l_iRow <= CALLAZA_m_RowsCount(); callaza_l_iRow++)
            {
                callaza_l_alRows.Add(callaza_l_iRow);
            }
            return CALLAZA_m_GetRecords(callaza_l_alRows);
        }

        /// <summary>Some rows as a data table.</summary>
        public System.Data.DataTable CALLAZA_m_GetRecords(ArrayList callaza_a_alRows)
        {
            System.Data.DataTable callaza_l_dt = new System.Data.DataTable();
            foreach (Column callaza_l_sboColumn in CALLAZA_p_SboMatrix.Columns)
            {
                callaza_l_dt.Columns.Add(callaza_l_sboColumn.UniqueID, typeof(string));
            }
            foreach (object callaza_l_oRow in callaza_a_alRows)
            {
                int callaza_l_iRow = Convert.ToInt32(callaza_l_oRow);
                DataRow callaza_l_dr = callaza_l_dt.NewRow();
                foreach (Column callaza_l_sboColumn in CALLAZA_p_SboMatrix.Columns)
                {
                    callaza_l_dr[callaza_l_sboColumn.UniqueID] = CALLAZA_m_CellValue(callaza_l_sboColumn.Cells.Item(callaza_l_iRow).Specific);
                }
                callaza_l_dt.Rows.Add(callaza_l_dr);
            }
            return callaza_l_dt;
        }

        /// <summary>One row as a data table.</summary>
        public System.Data.DataTable CALLAZA_m_GetRecord(int callaza_a_iRow)
        {
            return CALLAZA_m_GetRecords(new ArrayList { callaza_a_iRow });
        }

        /// <summary>
        /// Fills the matrix from a data table (callaza_a_bClear: remove the rows it has first).
        /// </summary>
        public void CALLAZA_m_SetMatrixFromDataTable(System.Data.DataTable callaza_a_dt, bool callaza_a_bClear = true)
        {
            CALLAZA_m_SetMatrixFromDataRows(callaza_a_dt != null ? callaza_a_dt.Select() : new DataRow[0], callaza_a_bClear);
        }

        public void CALLAZA_m_SetMatrixFromDataRows(DataRow[] callaza_a_adr, bool callaza_a_bClear)
        {
            CALLAZA_m_FillMatrix(CALLAZA_p_SboMatrix, callaza_a_adr, callaza_a_bClear);
        }

        /// <summary>
        /// Adds rows to a client matrix (callaza_a_bClear: remove the rows it has first).
        /// </summary>
        public static void CALLAZA_m_FillMatrix(SAPbouiCOM.Matrix callaza_a_sboMatrix, DataRow[] callaza_a_adr, bool callaza_a_bClear)
        {
            if (callaza_a_bClear)
            {
                callaza_a_sboMatrix.Clear();
            }
            foreach (DataRow callaza_l_dr in callaza_a_adr)
            {
                callaza_a_sboMatrix.AddRow(1, -1);
                int callaza_l_iRow = callaza_a_sboMatrix.RowCount;
                foreach (Column callaza_l_sboColumn in callaza_a_sboMatrix.Columns)
                {
                    string callaza_l_sSource = CALLAZA_m_SourceColumn(callaza_l_dr.Table, callaza_l_sboColumn);
                    if (callaza_l_sSource != null)
                    {
                        CALLAZA_m_SetCell(callaza_l_sboColumn.Cells.Item(callaza_l_iRow).Specific, CALLAZA.Base.Bussiness.CALLAZA_Bussiness.CALLAZA_m_ToText(callaza_l_dr[callaza_l_sSource]));
                    }
                }
            }
        }

        /// <summary>
        /// Fills the matrix with the rows of a query (the rows it had are removed).
        /// </summary>
        public void CALLAZA_m_SetMatrixFromDataSupply(string callaza_a_sSelect)
        {
            CALLAZA_m_SetMatrixFromDataTable(callaza_i_clsForm.CALLAZA_p_BussinessBase.CALLAZA_m_GetDataTable(callaza_a_sSelect), true);
        }

        private static string CALLAZA_m_SourceColumn(System.Data.DataTable callaza_a_dt, Column callaza_a_sboColumn)
        {
            if (callaza_a_sboColumn.DataBind.DataBound && callaza_a_dt.Columns.Contains(callaza_a_sboColumn.DataBind.Alias))
            {
                return callaza_a_sboColumn.DataBind.Alias;
            }
            return callaza_a_dt.Columns.Contains(callaza_a_sboColumn.UniqueID) ? callaza_a_sboColumn.UniqueID : null;
        }

        internal static string CALLAZA_m_CellValue(object callaza_a_oCell)
        {
            if (callaza_a_oCell is EditText) return ((EditText)callaza_a_oCell).Value;
            if (callaza_a_oCell is ComboBox) return ((ComboBox)callaza_a_oCell).Value;
            if (callaza_a_oCell is CheckBox) return ((CheckBox)callaza_a_oCell).Checked ? ((CheckBox)callaza_a_oCell).ValOn : ((CheckBox)callaza_a_oCell).ValOff;
            return "";
        }

        internal static void CALLAZA_m_SetCell(object callaza_a_oCell, string callaza_a_sValue)
        {
            if (callaza_a_oCell is EditText) ((EditText)callaza_a_oCell).Value = callaza_a_sValue ?? "";
            else if (callaza_a_oCell is ComboBox) CALLAZA_Item.CALLAZA_m_SelectCombo((ComboBox)callaza_a_oCell, callaza_a_sValue ?? "");
            else if (callaza_a_oCell is CheckBox) ((CheckBox)callaza_a_oCell).Checked = callaza_a_sValue == ((CheckBox)callaza_a_oCell).ValOn;
        }
    }
}

namespace CALLAZA.Base
{
    /// <summary>
    /// A column of a CALLAZA matrix, with the user data source it is bound to (its value is the
    /// value of the row last copied by GetLineData).
    /// </summary>
    public class CALLAZA_ColumnMtx
    {
        private CALLAZA_ColumnsMtx callaza_i_clsColumns;

        public CALLAZA_ColumnMtx(string callaza_a_sColumnUID, CALLAZA_ColumnsMtx callaza_a_clsColumns)
        {
            CALLAZA_p_ColumnUID = callaza_a_sColumnUID;
            callaza_i_clsColumns = callaza_a_clsColumns;
            CALLAZA_p_MandatoryErrMsg = "";
        }

        public string CALLAZA_p_ColumnUID { get; private set; }
        public SAPbouiCOM.Column CALLAZA_p_SboColumn { get; set; }
        public SAPbouiCOM.UserDataSource CALLAZA_p_SboUserDataSource { get; set; }
        public bool CALLAZA_p_Mandatory { get; set; }
        public string CALLAZA_p_MandatoryErrMsg { get; set; }

        /// <summary>The bound alias of the column (its UID when unbound).</summary>
        public string CALLAZA_p_ColumnAlias
        {
            get
            {
                if (CALLAZA_p_SboColumn != null && CALLAZA_p_SboColumn.DataBind.DataBound && CALLAZA_p_SboColumn.DataBind.Alias != "")
                {
                    return CALLAZA_p_SboColumn.DataBind.Alias;
                }
                return CALLAZA_p_SboUserDataSource != null ? CALLAZA_p_SboUserDataSource.UID : CALLAZA_p_ColumnUID;
            }
        }

        public string CALLAZA_p_ValueConverted
        {
            get { return CALLAZA_p_SboUserDataSource != null ? CALLAZA_p_SboUserDataSource.ValueEx : ""; }
            set
            {
                if (CALLAZA_p_SboUserDataSource != null)
                {
                    CALLAZA_p_SboUserDataSource.ValueEx = value ?? "";
                }
            }
        }
    }

    /// <summary>
    /// The columns of a CALLAZA matrix.
    /// </summary>
    public class CALLAZA_ColumnsMtx : CALLAZA.Base.Form.CALLAZA_Collection<CALLAZA_ColumnMtx>
    {
        public void CALLAZA_m_Add(CALLAZA_ColumnMtx callaza_a_clsColumn)
        {
            CALLAZA_m_Add(callaza_a_clsColumn.CALLAZA_p_ColumnUID, callaza_a_clsColumn);
        }

        /// <summary>The columns that must have a value.</summary>
        public ArrayList CALLAZA_p_MandatoryColumns
        {
            get
            {
                ArrayList callaza_l_al = new ArrayList();
                foreach (CALLAZA_ColumnMtx callaza_l_clsColumn in this)
                {
                    if (callaza_l_clsColumn.CALLAZA_p_Mandatory)
                    {
                        callaza_l_al.Add(callaza_l_clsColumn);
                    }
                }
                return callaza_l_al;
            }
        }
    }
}
