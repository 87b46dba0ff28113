/*
 * Fills a report DataSet from the values on a form, guided by an XML map file, then writes that
 * DataSet out as an XML file. The map file is read into a DataSet, and rows whose condition does
 * not match the given condition value are deleted. Each table of the report DataSet then gets one
 * new row. Each column is filled from the matching map rows, or failing that from a table of
 * constants, and the new row is linked to the last row of each parent table. The written file is
 * read back as text, optionally reshaped, and saved again over the same path, so the second save
 * is the file's final content.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using System.IO;
using System.Globalization;
using System.Collections;
using System.IO.Compression;

namespace CALLAZA.LEGVYKAZY
{
    public partial class ReportGenerator
    {
        /// <summary>
        /// Generates one XML report file. The template name is both the stem of the map file read
        /// from the template directory and the start of the output file name. The condition value
        /// selects which conditional map rows apply and is added to the file name. The NullRow flag
        /// makes each table get a row even when nothing was filled. The flag to remove the DataSet
        /// name strips the root element from the output, and a parameter value of 1 moves the
        /// Obdobie element in front of the Nazov element. Rows are added to the caller's DataSet,
        /// so it holds them after the call.
        /// </summary>
        public void CALLAZA_m_GenerujXMLFromDataSet5(CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm,
            String callaza_a_sTemplateName, String callaza_a_sTemplateDir, String callaza_a_sOutputDir, DataSet callaza_a_dsVykaz, DataTable callaza_a_dtKonstanty, 
            Boolean callaza_a_bNullRow, String callaza_a_sCondValue,
            Boolean callaza_a_bDataSetNameRemove, int callaza_a_iParam)
        {
            // Map DataSet read from the map file. It is disposed in the finally block whether or
            // not generation succeeds.
            DataSet callaza_l_ds = null;
            // Scratch text, used only to hold each radio-button option's output value while the
            // options are scanned.
            String callaza_l_sQry = "";
            // Cache of matrix and grid contents, one table per form item id. Each item is read
            // from the form once, on the first map row that names it, and later map rows index
            // into the cached copy. Matrices and grids share this one namespace of table names.
            DataSet callaza_l_dsSboMatrix = new DataSet("Matrix");
            String callaza_l_sColStatic = "";
            
            // These instance fields are cleared so that nothing from an earlier run carries over.
            // They outlive the call and keep this run's paths, file name and final XML text
            // afterwards.
            callaza_i_sTemplateDirPath = "";
            callaza_i_sOutputDirPath = "";
            callaza_i_sDateExtension = "";
            callaza_i_sYearMonthExtension = "";
            callaza_i_sOutputFileName = "";
            callaza_i_sValue = "";
            callaza_i_sTemplateString = "";

            try
            {
                DataRow callaza_l_row;
                Boolean callaza_l_bMaxRows;
                Boolean callaza_l_bAddColumnValue;
                String callaza_l_sValue;
                String callaza_l_sValueChecked;
                String callaza_l_sValueNoChecked;

                String callaza_l_sColIsMatrix;
                String callaza_l_sColIsGrid;
                String callaza_l_sColNoEmptyString;
                String callaza_l_sColDate;
                String callaza_l_sColFormat;
                String callaza_l_sColDecSeparator;
                String callaza_l_sColDecDigits;

                callaza_i_sTemplateDirPath = callaza_a_sTemplateDir;

                // The directory supplied by the business object takes precedence. The output
                // directory argument is used only when that call returns an empty string.
                callaza_i_sOutputDirPath = callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();

                if (callaza_i_sOutputDirPath == "")
                {
                    callaza_i_sOutputDirPath = callaza_a_sOutputDir;
                }

                // If the directory is missing, no map is read and no file is written. The user is
                // only shown a message box.
                if (callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(callaza_i_sOutputDirPath))
                {
                    // The date extension computed here is not the one used in the file name. The
                    // file name calls CALLAZA_m_GetDateExtension again just before the file is
                    // created.
                    callaza_i_sDateExtension = CALLAZA_m_GetDateExtension(DateTime.Now);
                    callaza_i_sYearMonthExtension = CALLAZA_m_GetDateExtension(DateTime.Now, "110");

                    callaza_i_sOutputFileName = callaza_a_sTemplateName;

                    // MAP + Handling
                    //    1. Donacitam mapovaci format zo suboru definicie, nie z databazy
                    callaza_l_ds = new DataSet();
                    // The path is a plain concatenation, so the template directory must already
                    // end with a separator. A missing or malformed map file makes ReadXml throw,
                    // and the outer catch rewraps the error.
                    callaza_l_ds.ReadXml(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sMapExtension);
                                       
                    {
                        //2. Iterujem riadky a podla hodnot vypocitam hodnotu, ktora sa vlozi do MAP.DataSet-u
                        //
                        if (callaza_l_ds.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColCondCheck) &&
                            callaza_l_ds.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColCondValue))
                        {
                            // Only rows flagged for a condition and carrying a different condition
                            // value are removed, and rows not flagged for a condition always stay.
                            // Deleted rows drop out of the later Select calls, because Select
                            // returns only current rows. If the map has no condition columns,
                            // every row applies.
                            foreach (DataRow callaza_l_rw in callaza_l_ds.Tables[callaza_i_sTableMAP].Select(callaza_i_sColCondCheck + "='Y' AND " +
                                callaza_i_sColCondValue + "<>'" + callaza_a_sCondValue + "'"))
                            {
                                // Deleting while iterating is allowed here because Select returned
                                // a separate array of rows, not a live view of the table.
                                callaza_l_rw.Delete();
                            }
                        }

                        callaza_l_row = null;

                        callaza_l_bMaxRows = false;
                        callaza_l_bAddColumnValue = false;
                        callaza_l_sValue = "";
                        callaza_l_sValueChecked = "";
                        callaza_l_sValueNoChecked = "";
                        callaza_l_sColDecSeparator = "";
                        callaza_l_sColDecDigits = "";
                        callaza_l_sColNoEmptyString = "";
                        callaza_l_sColDate = "";
                        callaza_l_sColIsMatrix = string.Empty;
                        callaza_l_sColIsGrid = "";
                        callaza_l_sColFormat = "";

                        // This culture is used only for the default date format, the "d" short
                        // pattern, which in de-DE gives day.month.year with two-digit day and
                        // month.
                        CultureInfo callaza_l_cl = new CultureInfo("de-DE");

                        // The two lists run in parallel: entry i of the first holds a table name
                        // and entry i of the second holds one of its columns. Each pair is a
                        // column that was non-nullable on entry. Each one is relaxed so that a new
                        // row with unfilled columns can be added, and the pairs are used at the
                        // end to restore the setting.
                        ArrayList callaza_l_ss1 = new ArrayList();
                        ArrayList callaza_l_ss2 = new ArrayList();
                        foreach (DataTable callaza_l_dt in callaza_a_dsVykaz.Tables)
                        {
                            foreach (DataColumn callaza_l_cc in callaza_l_dt.Columns)
                            {
                                if (!callaza_l_cc.AllowDBNull)
                                {
                                    callaza_l_ss1.Add(callaza_l_dt.TableName);
                                    callaza_l_ss2.Add(callaza_l_cc.ColumnName);
                                    callaza_l_cc.AllowDBNull = true;
                                }
                            }
                        }

                        // Tables are handled in the order of the DataSet's table collection. A
                        // parent row added for an earlier table is therefore already there when
                        // its child table is processed. A parent table that comes later gets a
                        // blank row created for it instead.
                        foreach (DataTable callaza_l_dt in callaza_a_dsVykaz.Tables)
                        {
                            // One candidate row per table per call. It is added only if at least
                            // one column received a value or the NullRow flag is set.
                            callaza_l_row = callaza_l_dt.NewRow();
                            callaza_l_bMaxRows = false;

                            foreach (DataColumn callaza_l_col in callaza_l_dt.Columns)
                            {

                                // Per-column state. The value accumulates across all map rows of
                                // the column, and the add flag records whether anything should be
                                // written.
                                callaza_l_bAddColumnValue = false;
                                callaza_l_sValue = "";
                                callaza_l_sColIsMatrix = "";
                                callaza_l_sColIsGrid = "";

                                // A column with at least one map row is filled from the form. A
                                // column with no map row falls back to the constants table in the
                                // else branch.
                                if (callaza_l_ds.Tables[callaza_i_sTableMAP].Select("dsTable='" + callaza_l_dt.TableName +
                                    "' AND " + "dsAttr='" + callaza_l_col.ColumnName + "'").GetLength(0) > 0)
                                {
                                    String callaza_l_sDsColumn;
                                    String callaza_l_sDsRows;

                                    foreach (DataRow callaza_l_row_MAP in callaza_l_ds.Tables[callaza_i_sTableMAP].Select
                                        ("dsTable='" + callaza_l_dt.TableName + "' AND "
                                        + "dsAttr='" + callaza_l_col.ColumnName + "'"))
                                    {
                                        // The item id names the form item, matrix or grid the
                                        // value is taken from. It is also the key used in the
                                        // matrix and grid cache.
                                        String callaza_l_sColTableName = callaza_l_row_MAP[callaza_i_sColSboItem].ToString();
                                        String callaza_l_sTemplateValue = callaza_l_row_MAP[callaza_i_sColTemplateValue].ToString();
                                        String callaza_l_sExtraSign = callaza_l_row_MAP[callaza_i_sColExtraSign].ToString();
                                        String callaza_l_sRadioButton = callaza_l_row_MAP[callaza_i_sColRadioBtn].ToString();
                                        String callaza_l_sCheckBox = callaza_l_row_MAP[callaza_i_sColCheckBox].ToString();

                                        callaza_l_sValueChecked = "";
                                        // Optional map columns are tested with IndexOf and default
                                        // to an empty string when absent. Columns read without
                                        // such a test, like the item id or the number flag, must
                                        // exist in the map file, or the indexer throws.
                                        if (callaza_l_row_MAP.Table.Columns.IndexOf(callaza_i_sColValueChecked) > -1)
                                        {
                                            callaza_l_sValueChecked = callaza_l_row_MAP[callaza_i_sColValueChecked].ToString();
                                        }

                                        callaza_l_sValueNoChecked = "";
                                        if (callaza_l_row_MAP.Table.Columns.IndexOf(callaza_i_sColValueNoChecked) > -1)
                                        {
                                            callaza_l_sValueNoChecked = callaza_l_row_MAP[callaza_i_sColValueNoChecked].ToString();
                                        }

                                        String callaza_l_sComboDesc = callaza_l_row_MAP[callaza_i_sColComboDesc].ToString();
                                        String callaza_l_sNum = callaza_l_row_MAP[callaza_i_sColNum].ToString();
                                        String callaza_l_sNumZero = "";
                                        if (callaza_l_row_MAP.Table.Columns.IndexOf(callaza_i_sColNumZero) > -1)
                                        {
                                            callaza_l_sNumZero = callaza_l_row_MAP[callaza_i_sColNumZero].ToString();
                                        }

                                        String callaza_l_sNumNoDecimal = callaza_l_row_MAP[callaza_i_sColNumNoDecimal].ToString();
                                        String callaza_l_sNumNoSign = callaza_l_row_MAP[callaza_i_sColNumNoSign].ToString();

                                        callaza_l_sColDecSeparator = "";
                                        if (callaza_l_row_MAP.Table.Columns.IndexOf(callaza_i_sColDecSeparator) > -1)
                                        {
                                            callaza_l_sColDecSeparator = callaza_l_row_MAP[callaza_i_sColDecSeparator].ToString();
                                        }

                                        callaza_l_sColDecDigits = "";
                                        if (callaza_l_row_MAP.Table.Columns.IndexOf(callaza_i_sColDecDigits) > -1)
                                        {
                                            callaza_l_sColDecDigits = callaza_l_row_MAP[callaza_i_sColDecDigits].ToString();
                                        }

                                        callaza_l_sColNoEmptyString = "";
                                        if (callaza_l_row_MAP.Table.Columns.IndexOf(callaza_i_sColNoEmptyString) > -1)
                                        {
                                            callaza_l_sColNoEmptyString = callaza_l_row_MAP[callaza_i_sColNoEmptyString].ToString();
                                        }

                                        callaza_l_sColDate = "";
                                        if (callaza_l_row_MAP.Table.Columns.IndexOf(callaza_i_sColDate) > -1)
                                        {
                                            callaza_l_sColDate = callaza_l_row_MAP[callaza_i_sColDate].ToString();
                                        }

                                        callaza_l_sDsColumn = "";
                                        if (callaza_l_row_MAP.Table.Columns.IndexOf(callaza_i_sColSboColumn) > -1)
                                        {
                                            callaza_l_sDsColumn = callaza_l_row_MAP[callaza_i_sColSboColumn].ToString();
                                        }

                                        // The row index as text. For matrix and grid values it is
                                        // parsed as a zero-based row number into the cached table.
                                        // When it is empty, the map row only triggers the caching
                                        // and supplies no value.
                                        callaza_l_sDsRows = callaza_l_row_MAP[callaza_i_sColSboRow].ToString();

                                        callaza_l_sColIsMatrix = "";
                                        if (callaza_l_row_MAP.Table.Columns.IndexOf(callaza_i_sColIsSboMatrix) > -1)
                                        {
                                            callaza_l_sColIsMatrix = callaza_l_row_MAP[callaza_i_sColIsSboMatrix].ToString();
                                        }

                                        callaza_l_sColIsGrid = "";
                                        if (callaza_l_row_MAP.Table.Columns.IndexOf(callaza_i_sColIsSboGrid) > -1)
                                        {
                                            callaza_l_sColIsGrid = callaza_l_row_MAP[callaza_i_sColIsSboGrid].ToString();
                                        }

                                        callaza_l_sColStatic = "";
                                        if (callaza_l_row_MAP.Table.Columns.IndexOf(callaza_i_sColSboSTATIC) > -1)
                                        {
                                            callaza_l_sColStatic = callaza_l_row_MAP[callaza_i_sColSboSTATIC].ToString();
                                        }

                                        callaza_l_sColFormat = "";
                                        if (callaza_l_row_MAP.Table.Columns.IndexOf(callaza_i_sColFormat) > -1)
                                        {
                                            callaza_l_sColFormat = callaza_l_row_MAP[callaza_i_sColFormat].ToString();
                                        }

                                        // Set only for plain form items, meaning neither matrix
                                        // nor grid. Such rows always yield a value, while matrix
                                        // and grid rows yield one only when they carry a row
                                        // index.
                                        Boolean callaza_l_Br = false;

                                        // For a plain item, a static-text item contributes its
                                        // caption and any other item contributes its value.
                                        if (callaza_l_sColIsMatrix != "Y" && callaza_l_sColIsGrid != "Y")
                                        {
                                            callaza_l_Br = true;

                                            if (callaza_l_sColStatic == "Y")
                                            {
                                                callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[callaza_l_sColTableName].CALLAZA_p_SboStaticText.Caption;
                                            }
                                            else
                                            {
                                                callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[callaza_l_sColTableName].CALLAZA_p_Value;
                                            }
                                        }
                                        else if (callaza_l_sColIsMatrix == "Y" && callaza_l_dsSboMatrix.Tables.Contains(callaza_l_sColTableName) == false)
                                        {
                                            //2. Vytvorim tabulku, ktora sa bude skladat z datasetu z matrixu
                                            if (callaza_a_clsForm.CALLAZA_p_Matrixes[callaza_l_sColTableName].CALLAZA_m_RowsCount() > 0)
                                            {
                                                callaza_l_dsSboMatrix.Tables.Add(callaza_a_clsForm.CALLAZA_p_Matrixes[callaza_l_sColTableName]
                                                    .CALLAZA_m_GetRecords());
                                                // The added table is renamed to the item id, so that
                                                // later lookups in the cache by item id find it.
                                                callaza_l_dsSboMatrix.Tables[callaza_l_dsSboMatrix.Tables.Count - 1].TableName = callaza_l_sColTableName;
                                            }
                                            else
                                            {
                                                callaza_l_dsSboMatrix.Tables.Add(callaza_l_sColTableName);
                                            }
                                        }
                                        else if (callaza_l_sColIsGrid == "Y" && !callaza_l_dsSboMatrix.Tables.Contains(callaza_l_sColTableName))
                                        {
                                            // A grid is read through the form's item collection,
                                            // and its grid object is converted into a DataTable by
                                            // hand. The conversion takes one column per grid
                                            // column, named by its unique id and captioned by its
                                            // title, and one row per grid row.
                                            SAPbouiCOM.Item callaza_l_it;
                                            SAPbouiCOM.Grid callaza_l_gr;

                                            callaza_l_it = callaza_a_clsForm.CALLAZA_p_SboForm.Items.Item(callaza_l_sColTableName);
                                            callaza_l_gr = (SAPbouiCOM.Grid)callaza_l_it.Specific;

                                            if (callaza_l_gr.Rows.Count > 0)
                                            {
                                                // This list holds the indices 0 to the row count
                                                // minus 1. The row loop below walks it to read each
                                                // grid row by position.
                                                ArrayList callaza_l_rw = new ArrayList();
                                                Int32 callaza_l_iCnt;
                                                DataTable callaza_l_dt11;

                                                callaza_l_iCnt = callaza_l_gr.Rows.Count;
                                                for (int i = 0; i < callaza_l_iCnt; i++)
                                                {
                                                    callaza_l_rw.Add(i);
                                                }

                                                callaza_l_dt11 = new DataTable();

                                                try
                                                {
                                                    foreach (SAPbouiCOM.GridColumn
                                                        callaza_l_gridcol in callaza_l_gr.Columns)
                                                    {
                                                        callaza_l_dt11.Columns.Add(callaza_l_gridcol.UniqueID).Caption =
                                                            callaza_l_gridcol.TitleObject.Caption;
                                                    }

                                                    foreach (Int32 callaza_l_i1 in callaza_l_rw)
                                                    {
                                                        DataRow callaza_l_dr;

                                                        callaza_l_dr = callaza_l_dt11.NewRow();

                                                        foreach (DataColumn callaza_l_col1 in callaza_l_dt11.Columns)
                                                        {
                                                            // Each value comes from the grid's own data table,
                                                            // by column unique id and row index. The column
                                                            // names of the copy therefore have to match the
                                                            // grid's column ids exactly.
                                                            callaza_l_dr[callaza_l_col1.ColumnName] = callaza_l_gr.DataTable.GetValue(callaza_l_col1.ColumnName, callaza_l_i1);
                                                        }
                                                        callaza_l_dt11.Rows.Add(callaza_l_dr);
                                                    }

                                                    callaza_l_dsSboMatrix.Tables.Add(callaza_l_dt11);
                                                    callaza_l_dsSboMatrix.Tables[callaza_l_dsSboMatrix.Tables.Count - 1].TableName = callaza_l_sColTableName;
                                                }
                                                catch (Exception Ex)
                                                {
                                                    // A failure while copying the grid is reported with
                                                    // the item id in braces. The outer catch then adds
                                                    // its own prefix to that message.
                                                    throw new Exception("CALLAZA_m_GenerujXMLFromDataSet5 :: {"
                                                        + callaza_l_sColTableName + "} " + Ex.Message);
                                                }
                                            }
                                            else
                                            {
                                                callaza_l_dsSboMatrix.Tables.Add(callaza_l_sColTableName);
                                            }
                                        }

                                        // Plain items always go on to formatting. Matrix and grid
                                        // rows go on only when they name a row. For example, a
                                        // matrix map row with row "3" and column "Qty" reads row
                                        // index 3, column Qty, of the cached table.
                                        if (callaza_l_Br || ((callaza_l_sColIsMatrix == "Y" && callaza_l_sDsRows != "")
                                            || (callaza_l_sColIsGrid == "Y" && callaza_l_sDsRows != "")))
                                        {
                                            if (callaza_l_sColIsMatrix == "Y")
                                            {

                                                // Clearing these drops values from earlier map rows
                                                // of this column.
                                                callaza_l_bAddColumnValue = false;
                                                callaza_l_sValue = "";
                                                // Int32.Parse throws on text that is not a number.
                                                // The cached table must also have at least that many
                                                // plus one rows, otherwise the row indexer throws
                                                // and the whole report fails through the outer
                                                // catch.
                                                Int32 callaza_l_iRow = Int32.Parse(callaza_l_sDsRows);

                                                callaza_i_sValue = callaza_l_dsSboMatrix.Tables[callaza_l_sColTableName].Rows[callaza_l_iRow][callaza_l_sDsColumn].ToString();
                                            }
                                            else if (callaza_l_sColIsGrid == "Y")
                                            {

                                                callaza_l_bAddColumnValue = false;
                                                callaza_l_sValue = "";
                                                Int32 callaza_l_iRow = Int32.Parse(callaza_l_sDsRows);

                                                callaza_i_sValue = callaza_l_dsSboMatrix.Tables[callaza_l_sColTableName].Rows[callaza_l_iRow][callaza_l_sDsColumn].ToString();

                                            }


                                            // Radio button
                                            if (callaza_l_sRadioButton == "Y")
                                            {

                                                // The option rows are the child rows of this map
                                                // row, found through the relation named by the map
                                                // table and the option table joined with an
                                                // underscore. ReadXml creates such relations from
                                                // nested elements.
                                                DataRow[] callaza_l_cll = callaza_l_row_MAP.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);

                                                int row_count = 0;
                                                int index_value = 0;


                                                if (callaza_i_sValue != "")
                                                {
                                                    // The raw value is taken as a one-based option
                                                    // position. A value that is not an integer makes
                                                    // Parse throw.
                                                    index_value = Int32.Parse(callaza_i_sValue);
                                                }

                                                // The options are counted from 1 in child-row order.
                                                // For example, the value "2" with options whose
                                                // output values are A, B and C yields B. A position
                                                // of 0, or one beyond the last option, leaves an
                                                // empty string. With no options at all, the raw
                                                // value is kept.
                                                if (callaza_l_cll.GetLength(0) > 0)
                                                {
                                                    row_count = 0;
                                                    callaza_i_sValue = "";
                                                    foreach (DataRow callaza_l_r in callaza_l_cll)
                                                    {
                                                        callaza_l_sQry = callaza_l_r[callaza_i_sColOutValue].ToString();

                                                        row_count += 1;
                                                        if (index_value == row_count)
                                                        {

                                                            callaza_i_sValue = callaza_l_sQry;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            else if (callaza_l_sCheckBox == "Y")
                                            {
                                                // For a checkbox, a form value of "Y" means checked.
                                                // If the map gives output texts, they are used. If
                                                // not, the number flag turns the state into "1" or
                                                // "0". Otherwise a checked box stays "Y" and an
                                                // unchecked one becomes an empty string.
                                                if (callaza_l_sValueChecked != "" || callaza_l_sValueNoChecked != "")
                                                {


                                                    if (callaza_i_sValue == "Y")
                                                    {
                                                        callaza_i_sValue = callaza_l_sValueChecked;
                                                    }
                                                    else
                                                    {
                                                        callaza_i_sValue = callaza_l_sValueNoChecked;
                                                    }
                                                }
                                                else if (callaza_l_sNum == "Y")
                                                {


                                                    if (callaza_i_sValue == "Y")
                                                    {
                                                        callaza_i_sValue = "1";
                                                    }
                                                    else
                                                    {
                                                        callaza_i_sValue = "0";
                                                    }
                                                }
                                                else if (callaza_i_sValue != "Y")
                                                {


                                                    callaza_i_sValue = "";
                                                }
                                            }
                                            else if (callaza_l_sNum == "Y")
                                            {
                                                // An empty numeric value is never parsed. The else
                                                // branch turns it into an empty string or "0",
                                                // depending on the zero option.
                                                if (callaza_i_sValue != "")
                                                {
                                                    Decimal callaza_l_ii;

                                                    callaza_l_ii = 0;

                                                    // Values from a plain item or a matrix go through
                                                    // the business conversion, and the culture is
                                                    // switched before parsing. Grid values are parsed as
                                                    // they were copied from the grid.
                                                    if (callaza_l_sColIsGrid != "Y")
                                                    {
                                                        callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);
                                                        callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                                                        callaza_l_ii = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);
                                                    }
                                                    else
                                                    {
                                                        callaza_l_ii = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);
                                                    }

                                                    // The zero test uses the parsed decimal. The later
                                                    // formatting steps, however, edit the text, and they
                                                    // assume "." marks the decimal point in it.
                                                    if (callaza_l_ii == 0)
                                                    {
                                                        // Option to display 0
                                                        if (callaza_l_sNumZero != "Y")
                                                        {
                                                            callaza_i_sValue = "";
                                                        }
                                                        else
                                                        {
                                                            callaza_i_sValue = "0";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (callaza_l_sNumNoDecimal == "Y")
                                                        {
                                                            int callaza_l_iI;

                                                            // The value is cut at the first dot without
                                                            // rounding, so "12.75" becomes "12". The decimal
                                                            // separator replacement below is skipped on this
                                                            // path.
                                                            callaza_l_iI = callaza_i_sValue.IndexOf(".");

                                                            if (callaza_l_iI > -1)
                                                            {
                                                                callaza_i_sValue = callaza_i_sValue.Substring(0, callaza_l_iI);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Fill positions after dot with zeros
                                                            if (callaza_l_sColDecDigits != "")
                                                            {
                                                                int callaza_l_iCount;
                                                                int callaza_l_iVlenght;
                                                                int callaza_l_iDot;

                                                                // The digit count must be an integer, or Parse
                                                                // throws. For example, with 2 digits, "12.5" is
                                                                // padded to "12.50", "12.345" is cut to "12.34"
                                                                // without rounding, and "12" becomes "12.00".
                                                                callaza_l_iCount = int.Parse(callaza_l_sColDecDigits);

                                                                callaza_l_iVlenght = callaza_i_sValue.Length;

                                                                callaza_l_iDot = callaza_i_sValue.IndexOf(".");

                                                                if (callaza_l_iDot > -1)
                                                                {
                                                                    // The difference between the length and the dot
                                                                    // position is the number of decimals plus one. For
                                                                    // "12.345" it is 6 − 2 = 4, which exceeds 2, so the
                                                                    // text keeps the first 2 + 2 + 1 = 5 characters.
                                                                    if (callaza_l_iVlenght - callaza_l_iDot > callaza_l_iCount)
                                                                    {
                                                                        callaza_i_sValue = callaza_i_sValue.Substring(0, callaza_l_iDot + callaza_l_iCount+1);
                                                                    }
                                                                    else
                                                                    {
                                                                        // For "12.5" the text has 4 − 2 − 1 = 1 decimal, so
                                                                        // 2 − 1 = 1 zero is appended.
                                                                        callaza_i_sValue = callaza_i_sValue + "".PadRight(callaza_l_iCount - (callaza_l_iVlenght - callaza_l_iDot - 1), '0');
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(callaza_l_iCount, '0');
                                                                }
                                                            }


                                                            // If the map gives no separator, a comma is used, so
                                                            // "12.50" is written as "12,50".
                                                            if (callaza_l_sColDecSeparator != "")
                                                            {
                                                                callaza_i_sValue = callaza_i_sValue.Replace(".", callaza_l_sColDecSeparator);
                                                            }
                                                            else
                                                            {
                                                                callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
                                                            }
                                                        }

                                                        if (callaza_l_sNumNoSign == "Y")
                                                        {
                                                            // Removing the minus sign turns "-12,50" into
                                                            // "12,50". This is the only sign handling, and it
                                                            // applies to every non-zero number.
                                                            callaza_i_sValue = callaza_i_sValue.Replace("-", "");
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Option to display 0
                                                    if (callaza_l_sNumZero != "Y")
                                                    {
                                                        callaza_i_sValue = "";
                                                    }
                                                    else
                                                    {
                                                        callaza_i_sValue = "0";
                                                    }
                                                }
                                            }
                                            else if (callaza_l_sComboDesc == "Y")
                                            {
                                                // The combo description is read from the form item
                                                // itself, replacing whatever value was obtained
                                                // above.
                                                callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[callaza_l_sColTableName].CALLAZA_p_ComboDescription;
                                            }
                                            else if (callaza_l_sColDate == "Y")
                                            {
                                                // An empty string or "0" is taken as no date and
                                                // passes through unchanged. Any other text that
                                                // cannot be converted makes the conversion throw.
                                                if (callaza_i_sValue != "" && callaza_i_sValue != "0")
                                                {
                                                    DateTime callaza_l_date;

                                                    // Plain and matrix values go through the business
                                                    // date conversion. Grid values use
                                                    // Convert.ToDateTime, which parses with the current
                                                    // culture.
                                                    if (callaza_l_sColIsGrid != "Y")
                                                    { callaza_l_date = callaza_i_clsBussiness.CALLAZA_m_ConvertDateSapToDateTime(callaza_i_sValue); }

                                                    else
                                                    { callaza_l_date = Convert.ToDateTime(callaza_i_sValue); }

                                                    // If no format is given, the de-DE short date is
                                                    // used. Otherwise the map's format text is handed to
                                                    // the business formatter.
                                                    if (callaza_l_sColFormat == "")
                                                    {
                                                        callaza_i_sValue = callaza_l_date.ToString("d", callaza_l_cl);
                                                    }
                                                    else
                                                    {
                                                        callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertDateTimeToFormat(callaza_l_date, callaza_l_sColFormat);
                                                    }

                                                }
                                            }

                                            // A numeric field that ended up empty, for example a
                                            // zero without the zero option, is left out and does
                                            // not mark the column as filled. Checkbox output, even
                                            // when empty, is always appended. For plain items, the
                                            // values of several map rows are concatenated, so "AB"
                                            // followed by "12" gives "AB12".
                                            if (!(callaza_l_sCheckBox != "Y" && callaza_l_sNum == "Y" && callaza_i_sValue == ""))
                                            {
                                                callaza_l_bAddColumnValue = true;
                                                callaza_l_sValue += callaza_i_sValue;
                                            }

                                            // A matrix or grid value is written at once for each
                                            // map row. If several such map rows target one column,
                                            // the last one that produced a value wins.
                                            if (callaza_l_sColIsMatrix == "Y" || callaza_l_sColIsGrid == "Y")
                                            {
                                                // With the no-empty option, an empty matrix or grid
                                                // value leaves the column untouched instead of
                                                // writing an empty string.
                                                if (callaza_l_sColNoEmptyString == "Y" && callaza_l_sValue == "")
                                                {
                                                    callaza_l_bAddColumnValue = false;
                                                }

                                                if (callaza_l_bAddColumnValue == true)
                                                {
                                                    callaza_l_bMaxRows = true;
                                                    callaza_l_row[callaza_l_col.ColumnName] = callaza_l_sValue;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Constants are matched on table name and column name. All
                                    // matches are joined with single spaces, so values "A" and "B"
                                    // give "A B". If no constants table is passed, such columns
                                    // stay unfilled.
                                    if (callaza_a_dtKonstanty != null)
                                    {
                                        foreach (DataRow callaza_l_row1 in callaza_a_dtKonstanty.Select("Tabulka='" + callaza_l_dt.TableName
                                            + "' AND " + "Stlpec='" + callaza_l_col.ColumnName + "'"))
                                        {
                                            callaza_l_bAddColumnValue = true;
                                            callaza_l_sValue = callaza_l_sValue + (callaza_l_sValue == "" ? "" : " ") + callaza_l_row1["Hodnota"].ToString();
                                        }
                                    }
                                }

                                // The matrix, grid and no-empty flags tested here are left over
                                // from the last map row read. For a column with no map rows the
                                // matrix and grid flags are empty, and the no-empty flag belongs
                                // to an earlier column, possibly of an earlier table.
                                if (callaza_l_sColIsMatrix != "Y" && callaza_l_sColIsGrid != "Y")
                                {
                                    // For plain and constant columns, the no-empty option turns an
                                    // empty result into no write at all.
                                    if (callaza_l_sColNoEmptyString == "Y" && callaza_l_sValue == "")
                                    {
                                        callaza_l_bAddColumnValue = false;
                                    }

                                    if (callaza_l_bAddColumnValue == true)
                                    {
                                        // Writing any single column is enough to mark the row for
                                        // adding.
                                        callaza_l_bMaxRows = true;
                                        callaza_l_row[callaza_l_col.ColumnName] = callaza_l_sValue;
                                    }

                                }
                            }

                            // Blank rows are added under NullRow. Their columns stay null, which
                            // is why the relaxed columns may remain nullable at the end.
                            if (callaza_l_bMaxRows || callaza_a_bNullRow)
                            {
                                callaza_l_dt.Rows.Add(callaza_l_row);

                                // The child-table check holds for every entry of ParentRelations.
                                // So, for each parent relation, the new row is attached to the
                                // parent table's current last row.
                                foreach (DataRelation callaza_l_ptr in callaza_l_dt.ParentRelations)
                                {
                                    if (callaza_l_dt.TableName == callaza_l_ptr.ChildTable.TableName)
                                    {
                                        int callaza_l_i01;
                                        String callaza_l_sParentTable;
                                        int callaza_l_i02;

                                        callaza_l_i01 = callaza_l_dt.Rows.Count - 1;
                                        callaza_l_sParentTable = callaza_l_ptr.ParentTable.TableName;
                                        // The parent's last row is the one added most recently,
                                        // either earlier in this call or before it. A row count of
                                        // zero gives -1.
                                        callaza_l_i02 = callaza_a_dsVykaz.Tables[callaza_l_sParentTable].Rows.Count - 1;

                                        // Hack for reflect not existing parent row
                                        if (callaza_l_i02 == -1)
                                        {
                                            // When the parent table has no rows, a blank one is
                                            // added so that the child still has a parent to link
                                            // to.
                                            DataRow x1 = callaza_a_dsVykaz.Tables[callaza_l_sParentTable].NewRow();
                                            callaza_a_dsVykaz.Tables[callaza_l_sParentTable].Rows.Add(x1);
                                            callaza_l_i02++;
                                        }

                                        // The link sets the child row's foreign-key columns from
                                        // the parent row through the relation. When several parent
                                        // relations exist, each is linked in turn.
                                        callaza_l_dt.Rows[callaza_l_i01].SetParentRow(callaza_a_dsVykaz.Tables[callaza_l_sParentTable].Rows[callaza_l_i02]);
                                    }

                                }
                            }
                        }
                        
                        // Vratime primarne nastavenia
                        for (int i = 0; i < callaza_l_ss2.Count; i++)
                        {
                            // AllowDBNull goes back to false only when no row still holds null in
                            // that column. A column left null, as in blank rows added under NullRow
                            // or for a missing parent, stays relaxed.
                            if (callaza_a_dsVykaz.Tables[callaza_l_ss1[i].ToString()].Select("[" + callaza_l_ss2[i].ToString() + "] IS NULL").Length == 0)
                            {
                                // The setting is restored from the recorded pairs, looking tables
                                // and columns up by name.
                                callaza_a_dsVykaz.Tables[callaza_l_ss1[i].ToString()].Columns[callaza_l_ss2[i].ToString()].AllowDBNull = false;
                            }
                        }

                        // DONE. MAP + Handling

                        callaza_i_sOutputFileName = callaza_i_sOutputFileName + (callaza_a_sCondValue.Length > 0 ? "_" + callaza_a_sCondValue : "") + "_" + CALLAZA_m_GetDateExtension(DateTime.Now);
                        // An empty result from this call skips all writing, and the method returns
                        // without an error. Otherwise the full file path is returned, which is
                        // then split at the last backslash into directory and file name.
                        String callaza_l_sOutputFilestream = callaza_i_clsBussiness.CALLAZA_m_SetFile(callaza_i_sOutputDirPath, callaza_i_sOutputFileName, "xml"); 
                        if (callaza_l_sOutputFilestream != "")
                        {

                            // The directory part keeps its trailing backslash. The replacement on
                            // the next line then leaves only the file name.
                            callaza_i_sOutputDirPath = callaza_l_sOutputFilestream.Substring(0, callaza_l_sOutputFilestream.LastIndexOf("\\")+1);
                            callaza_i_sOutputFileName = callaza_l_sOutputFilestream.Replace(callaza_i_sOutputDirPath, "");

                            // The chosen encoding is used for both the first write and the final
                            // save, so the re-read and the rewrite use the same encoding.
                            XmlWriterSettings settings = new XmlWriterSettings();
                            settings.Indent = true;
                            if (callaza_i_Encoding != null)
                            {
                                settings.Encoding = callaza_i_Encoding;
                            }
                            else
                            {
                                settings.Encoding = callaza_i_EncodingDefault;
                            }

                            using (XmlWriter writer = XmlWriter.Create(callaza_l_sOutputFilestream, settings))
                            {
                                // WriteXml writes every table of the report DataSet, including
                                // rows that existed before this call.
                                callaza_a_dsVykaz.WriteXml(writer);
                            }

                            if (callaza_i_Encoding != null)
                            {
                                // The file just written is read back as text, so that the string
                                // edits below can be made on the whole document.
                                callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_i_sOutputFileName, callaza_i_sOutputDirPath, ReportType.Xml2,
                                    callaza_i_Encoding, true);
                            }
                            else
                            {
                                callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_i_sOutputFileName, callaza_i_sOutputDirPath, ReportType.Xml2,
                                    callaza_i_EncodingDefault, true);
                            }

                            if (callaza_a_bDataSetNameRemove == true)
                            {
                                // The bare opening tag of the DataSet name is removed first. If
                                // the tag still appears with attributes, everything from "<"
                                // through the next ">" is cut out. Matches at position 0 are not
                                // handled by that second step. Finally the closing tag and any
                                // self-closing form are removed.
                                callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("<" + callaza_a_dsVykaz.DataSetName + ">", "");
                                if (callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName) > 0)
                                {
                                    callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_i_sTemplateString.Substring(callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName),
                                        callaza_i_sTemplateString.IndexOf(">", callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName)) -
                                        callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName) + 1), "");
                                }
                                callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("</" + callaza_a_dsVykaz.DataSetName + ">", "");
                                callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("<" + callaza_a_dsVykaz.DataSetName + "/>", "");
                            }

                            if (callaza_a_iParam == 1)
                            {
                                // The variable names are crossed: Data holds "Nazov" and Nazov
                                // holds "Obdobie". The code locates the Obdobie element and moves
                                // it in front of the Nazov element.
                                String Data = "Nazov";
                                String Nazov = "Obdobie";

                                int i1 = callaza_i_sTemplateString.IndexOf("<" + Data);
                                int i2 = callaza_i_sTemplateString.IndexOf("<" + Nazov);
                                // The closing tag "</Obdobie>" is 10 characters long, and 7 + 3 =
                                // 10, so i3 points just past its ">". The text from i2 to i3 is
                                // therefore the whole Obdobie element. Both tags must be present,
                                // or the indices become invalid and Substring throws.
                                int i3 = callaza_i_sTemplateString.IndexOf("</" + Nazov) + Nazov.Length + 3;

                                Nazov = callaza_i_sTemplateString.Substring(i2, i3 - i2);

                                // The new text is everything before i1 minus one character, then
                                // the Obdobie element, then Nazov up to one character before
                                // Obdobie, then the rest after i3, skipping one character. The
                                // single characters at each join are dropped.
                                callaza_i_sTemplateString = callaza_i_sTemplateString.Substring(0, i1 - 1) + Nazov +
                                    callaza_i_sTemplateString.Substring(i1, i2 - i1 - 1) +
                                    callaza_i_sTemplateString.Substring(i3 + 1);
                            }

                            if (callaza_i_Encoding != null)
                            {
                                // The edited text overwrites the file that WriteXml produced at
                                // the same path.
                                CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, callaza_l_sOutputFilestream, callaza_i_Encoding);
                            }
                            else
                            {
                                CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, callaza_l_sOutputFilestream, callaza_i_EncodingDefault);
                            }
                        }
                    }
                }
                else
                {
                    // The message box names the missing directory. Nothing is thrown, so the
                    // caller cannot tell this outcome from success.
                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár " +
                        callaza_i_sOutputDirPath + " neexistuje!" , 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Every failure, including those from the grid copy, reaches the caller as a plain
                // Exception whose message carries this prefix. The original exception type and
                // stack are not kept as an inner exception.
                throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujXMLFromDataSet :: "
                    + ex.Message);
            }
            finally
            {
                if (callaza_l_ds != null)
                {
                    // The map DataSet is disposed. The matrix cache and the report DataSet are not
                    // disposed here.
                    callaza_l_ds.Dispose();
                }
            }
        }
    }
}
