/*
 * Fills a caller-supplied DataSet from an SAP Business One form and writes it as an XML report,
 * following an XML map read from the template folder. For each table and column, the map rows
 * naming them choose a source: a form item, a cached matrix snapshot or a cached grid snapshot.
 * The value is then shaped as a radio option, checkbox, number, combo description or date and
 * stored in rows linked to parent rows. Unmapped columns may take constants. Instance fields such
 * as callaza_i_sValue and the output path fields carry values between steps and stay set after the
 * call.
 */
using System.IO;

namespace CALLAZA.LEGVYKAZY
{
    public partial class ReportGenerator
    {
        #region metody
        /// <summary>
        /// GenerujXMLfromDataSet
        /// </summary>
        /// <param name="callaza_a_bNullRow">True-vytvorenie nulového riadku z tabuľky DataSetu</param>
        public void CALLAZA_m_GenerujXMLFromDataSet3(CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, System.Data.DataSet callaza_a_dsVykaz, System.Data.DataTable callaza_a_dtKonstanty, bool callaza_a_bNullRow, string callaza_a_sCondValue, bool callaza_a_bDataSetNameRemove, int callaza_a_iParam)
        {
            // Fills every table of callaza_a_dsVykaz from the map file for
            // callaza_a_sTemplateName. Form items and constants go into one row per table.
            // Matrices and grids go into one row per source row. The dataset is then written as
            // XML and, if asked, its root element is removed and Obdobie is moved in front of
            // Nazov.
            System.Data.DataSet callaza_tmp_dsMAP = null;
            // Receives each option row's output value in the radio branch. It is declared at
            // method level, so after the option loop it still holds the last option read, whether
            // or not that option matched.
            string SBO_Item_Val = "";
            // One table per item id, kept for the whole call. Because the cache spans every output
            // table and column, a matrix or grid is copied from the form once, and every later map
            // row naming the same id reads that same snapshot, even when it fills a different
            // output table.
            System.Data.DataSet callaza_tmp_dsMatrix = new System.Data.DataSet("Matrix");
            // Holds the STATIC flag of the current map row. For a single item, "Y" makes the value
            // come from the item's static text caption instead of its value properties.
            string callaza_tmp_sValueSTATIC = "";

            #region init

            // These instance fields keep state between calls, so they are cleared before each run.
            callaza_i_sTemplateDirPath = "";
            callaza_i_sOutputDirPath = "";
            callaza_i_sDateExtension = "";
            callaza_i_sYearMonthExtension = "";
            callaza_i_sOutputFileName = "";
            callaza_i_sValue = "";
            callaza_i_sTemplateString = "";

            #endregion

            // Everything runs inside this try, including reading the map, filling the tables and
            // writing the file. The catch below rewraps any failure, and the finally disposes the
            // map dataset whatever the outcome.
            try
            {

                //nastavenie hodnôt atribútov
                callaza_i_sTemplateDirPath = callaza_a_sTemplateDir;
                // The business layer's output folder wins; the argument is used only when that
                // returns an empty string.
                callaza_i_sOutputDirPath = callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();

                if (callaza_i_sOutputDirPath == "")
                {
                    callaza_i_sOutputDirPath = callaza_a_sOutputDir;
                }

                // Reading the map, filling the tables and writing the file all happen only when
                // the chosen output folder exists. The else branch at the end handles the other
                // case.
                if (callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(callaza_i_sOutputDirPath))
                {
                    // These two fields are set from the current time. The file name suffix further
                    // down calls CALLAZA_m_GetDateExtension again rather than reading
                    // callaza_i_sDateExtension.
                    callaza_i_sDateExtension = CALLAZA_m_GetDateExtension(System.DateTime.Now);
                    callaza_i_sYearMonthExtension = CALLAZA_m_GetDateExtension(System.DateTime.Now, "110");
                    // The output name starts as the template name. The condition value and the
                    // date suffix are appended only after every table has been filled.
                    callaza_i_sOutputFileName = callaza_a_sTemplateName;

                    // The map's table named callaza_i_sTableMAP holds one row per mapped output
                    // cell. The radio branch needs a relation from it to callaza_i_sTableFdfOption
                    // in this dataset, because GetChildRows with a relation name throws when that
                    // name is unknown.
                    callaza_tmp_dsMAP = new System.Data.DataSet();
                    // No separator is inserted here, so the template folder must end with one.
                    callaza_tmp_dsMAP.ReadXml(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sMapExtension);

                    System.Data.DataRow callaza_tmp_row;
                    bool callaza_tmp_bValues, callaza_tmp_bCell;
                    string callaza_tmp_value, callaza_tmp_sValueChecked, callaza_tmp_sValueNoChecked, callaza_tmp_sNumZero, callaza_tmp_sDecSeparator, callaza_tmp_sDecDigits;
                    string callaza_tmp_sNoEmptyString, callaza_tmp_sDate, callaza_tmp_sSboColumn, callaza_tmp_sIsSboMatrix, callaza_tmp_sIsSboGrid, callaza_tmp_sFormat;
                    bool callaza_tmp_bStartChar, callaza_tmp_bCutStart;
                    int callaza_tmp_iStartChar;
                    bool callaza_tmp_bEndChar, callaza_tmp_bCutEnd;
                    int callaza_tmp_iEndChar;
                    bool callaza_tmp_bCharFunct, callaza_tmp_bCharFunctChange;
                    string callaza_tmp_sCharFunct;

                    //Kontrola podmienok
                    if (callaza_tmp_dsMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColCondCheck) &&
                        callaza_tmp_dsMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColCondValue))
                    {
                        // Drops map rows flagged for a condition whose value differs from
                        // callaza_a_sCondValue, so only unconditional rows and rows matching this
                        // run remain. A null condition compares as an empty string. Single quotes
                        // are doubled so the value stays a valid filter literal. Select skips
                        // deleted rows, so later lookups never see them. Example: condition "A"
                        // removes a flagged row with value "B" and keeps one with value "A".
                        foreach (System.Data.DataRow callaza_tmp_drMAP in callaza_tmp_dsMAP.Tables[callaza_i_sTableMAP].Select(callaza_i_sColCondCheck + "='Y' AND " + callaza_i_sColCondValue + "<>'" + (callaza_a_sCondValue ?? "").Replace("'", "''") + "'"))
                        {
                            callaza_tmp_drMAP.Delete();
                        }
                    }

                    // The per-map-row settings set up here are reassigned for every map row before
                    // they are used. Between columns, the ones not reset per column keep whatever
                    // the most recent map row set.
                    callaza_tmp_row = null;

                    callaza_tmp_bValues = false;
                    callaza_tmp_bCell = false;

                    callaza_tmp_value = "";
                    callaza_tmp_sValueChecked = "";
                    callaza_tmp_sValueNoChecked = "";
                    callaza_tmp_sNumZero = "";
                    callaza_tmp_sDecSeparator = "";
                    callaza_tmp_sDecDigits = "";
                    callaza_tmp_sNoEmptyString = "";
                    callaza_tmp_sDate = "";
                    callaza_tmp_sSboColumn = string.Empty;
                    callaza_tmp_sIsSboMatrix = string.Empty;
                    callaza_tmp_sIsSboGrid = "";
                    callaza_tmp_sFormat = "";

                    callaza_tmp_bStartChar = false;
                    callaza_tmp_bCutStart = false;
                    callaza_tmp_iStartChar = -1;

                    callaza_tmp_bEndChar = false;
                    callaza_tmp_bCutEnd = false;
                    callaza_tmp_iEndChar = -1;

                    callaza_tmp_bCharFunct = false;
                    callaza_tmp_bCharFunctChange = false;
                    callaza_tmp_sCharFunct = "";

                    // Used only for the default date format "d". Under this culture that gives
                    // day, month and year separated by dots, with a two-digit day and month and a
                    // four-digit year.
                    System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("de-DE");

                    System.DateTime callaza_tmp_date;
                    // Holds the current map row's item id. It is not reset per column, so at the
                    // start of each map row it still names the item of the previous map row
                    // processed, and that id is copied into callaza_tmp_sName before being
                    // overwritten.
                    string callaza_tmp_sSboItem = null;
                    string callaza_tmp_sRadioBtn = null;
                    string callaza_tmp_sCheckBox = null;
                    string callaza_tmp_sComboDesc = null;
                    string callaza_tmp_sNum = null;
                    string callaza_tmp_sNumNoDecimal = null;
                    string callaza_tmp_sNumNoSign = null;
                    // Receives the grid's row count from the form data table and sets how many row
                    // indexes are listed for the snapshot copy.
                    int callaza_tmp_iDetailLine = 0;

                    // callaza_tmp_dtTable is replaced for each grid snapshot. callaza_tmp_dtbl
                    // holds the last form data table fetched and stays null until the first grid
                    // is read.
                    System.Data.DataTable callaza_tmp_dtTable = new System.Data.DataTable();
                    string callaza_tmp_sName = "";
                    SAPbouiCOM.DataTable callaza_tmp_dtbl = null;

                    // The two lists run in parallel: entry i of the first names the table and
                    // entry i of the second names the column. Together they record every column
                    // that rejected nulls before this call.
                    System.Collections.ArrayList callaza_tmp_talTable = new System.Collections.ArrayList();
                    System.Collections.ArrayList callaza_tmp_talColumn = new System.Collections.ArrayList();
                    foreach (System.Data.DataTable dt_tmp_DT in callaza_a_dsVykaz.Tables)
                    {
                        foreach (System.Data.DataColumn dc_tmp_DC in dt_tmp_DT.Columns)
                        {
                            // Only columns declared non-null are recorded and relaxed, so the
                            // restore loop at the end changes no other column.
                            if (!dc_tmp_DC.AllowDBNull)
                            {
                                callaza_tmp_talTable.Add(dt_tmp_DT.TableName);
                                callaza_tmp_talColumn.Add(dc_tmp_DC.ColumnName);
                                // Rows are added to their tables while some of their columns are
                                // still unset. Adding a row with a null in a non-null column
                                // throws NoNullAllowedException, so the constraint is lifted for
                                // the whole fill.
                                dc_tmp_DC.AllowDBNull = true;
                            }
                        }
                    }

                    //prejde všetky tabuľky v DataSete
                    foreach (System.Data.DataTable callaza_tmp_dtVykaz in callaza_a_dsVykaz.Tables)
                    {
                        // A fresh detached row that collects single-item and constant values for
                        // this table. Matrix and grid passes point callaza_tmp_row at rows chosen
                        // by position, so after such a column this variable no longer holds the
                        // fresh row.
                        callaza_tmp_row = callaza_tmp_dtVykaz.NewRow();
                        // Becomes true once any cell of the single-item row is set, and then
                        // decides, together with callaza_a_bNullRow, whether that row is added
                        // after the last column.
                        callaza_tmp_bValues = false;

                        //prejde všetky stlpce tabuľky
                        foreach (System.Data.DataColumn callaza_tmp_dcVykaz in callaza_tmp_dtVykaz.Columns)
                        {
                            // Reset for each column. Within a column, the value accumulates over
                            // that column's map rows.
                            callaza_tmp_bCell = false;
                            callaza_tmp_value = "";
                            callaza_tmp_sIsSboMatrix = "";
                            callaza_tmp_sIsSboGrid = "";

                            // A column counts as mapped when at least one map row has dsTable
                            // equal to the table name and dsAttr equal to the column name. The
                            // same filter runs again to drive the loop below.
                            if (callaza_tmp_dsMAP.Tables[callaza_i_sTableMAP].Select("dsTable='" + callaza_tmp_dtVykaz.TableName + "' AND dsAttr='" + callaza_tmp_dcVykaz.ColumnName + "'").GetLength(0) > 0)
                            {
                                // Whether the optional trim and function columns exist is checked
                                // once per column. Their values are reset for every map row below.
                                callaza_tmp_bStartChar = callaza_tmp_dsMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColStartChar);
                                callaza_tmp_bCutStart = false;
                                callaza_tmp_iStartChar = -1;
                                callaza_tmp_bEndChar = callaza_tmp_dsMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColEndChar);
                                callaza_tmp_bCutEnd = false;
                                callaza_tmp_iEndChar = -1;
                                callaza_tmp_bCharFunct = callaza_tmp_dsMAP.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColCharForFunction);
                                callaza_tmp_bCharFunctChange = false;
                                callaza_tmp_sCharFunct = "";

                                //hladá prvky v mape na základe nazvu tabulky a stlpca
                                foreach (System.Data.DataRow callaza_tmp_drMAP in callaza_tmp_dsMAP.Tables[callaza_i_sTableMAP].Select("dsTable='" + callaza_tmp_dtVykaz.TableName + "' AND dsAttr='" + callaza_tmp_dcVykaz.ColumnName + "'"))
                                {
                                    // callaza_tmp_sName keeps the previous map row's item id. The
                                    // grid branch compares it with the new id to decide whether
                                    // the form data table must be fetched again.
                                    callaza_tmp_sName = string.IsNullOrEmpty(callaza_tmp_sSboItem) ? "" : callaza_tmp_sSboItem;
                                    callaza_tmp_sSboItem = null;
                                    callaza_tmp_sRadioBtn = null;
                                    callaza_tmp_sCheckBox = null;
                                    callaza_tmp_sComboDesc = null;
                                    callaza_tmp_sNum = null;
                                    callaza_tmp_sNumNoDecimal = null;
                                    callaza_tmp_sNumNoSign = null;

                                    // The item id picks the form item, matrix or grid that
                                    // supplies the value. For matrices and grids it also names
                                    // their snapshot table in callaza_tmp_dsMatrix.
                                    callaza_tmp_sSboItem = callaza_tmp_drMAP[callaza_i_sColSboItem].ToString();
                                    callaza_tmp_drMAP[callaza_i_sColTemplateValue].ToString();
                                    callaza_tmp_drMAP[callaza_i_sColExtraSign].ToString();
                                    // SboItem, RadioBtn, CheckBox, ComboDesc, Num, NumNoDecimal
                                    // and NumNoSign are read without an existence check. The map
                                    // table must contain them, because the DataRow indexer throws
                                    // when a column name is not found.
                                    callaza_tmp_sRadioBtn = callaza_tmp_drMAP[callaza_i_sColRadioBtn].ToString();
                                    callaza_tmp_sCheckBox = callaza_tmp_drMAP[callaza_i_sColCheckBox].ToString();

                                    callaza_tmp_sValueChecked = "";
                                    // Optional map columns are read only when the map table has
                                    // them. A missing column leaves its setting empty, and every
                                    // check below treats an empty setting as not "Y".
                                    if (callaza_tmp_drMAP.Table.Columns.IndexOf(callaza_i_sColValueChecked) > -1)
                                    {
                                        callaza_tmp_sValueChecked = callaza_tmp_drMAP[callaza_i_sColValueChecked].ToString();
                                    }

                                    callaza_tmp_sValueNoChecked = "";
                                    if (callaza_tmp_drMAP.Table.Columns.IndexOf(callaza_i_sColValueNoChecked) > -1)
                                    {
                                        callaza_tmp_sValueNoChecked = callaza_tmp_drMAP[callaza_i_sColValueNoChecked].ToString();
                                    }

                                    callaza_tmp_sComboDesc = callaza_tmp_drMAP[callaza_i_sColComboDesc].ToString();
                                    callaza_tmp_sNum = callaza_tmp_drMAP[callaza_i_sColNum].ToString();
                                    callaza_tmp_sNumZero = "";
                                    if (callaza_tmp_drMAP.Table.Columns.IndexOf(callaza_i_sColNumZero) > -1)
                                    {
                                        callaza_tmp_sNumZero = callaza_tmp_drMAP[callaza_i_sColNumZero].ToString();
                                    }
                                    callaza_tmp_sNumNoDecimal = callaza_tmp_drMAP[callaza_i_sColNumNoDecimal].ToString();
                                    callaza_tmp_sNumNoSign = callaza_tmp_drMAP[callaza_i_sColNumNoSign].ToString();
                                    callaza_tmp_sDecSeparator = "";
                                    if (callaza_tmp_drMAP.Table.Columns.IndexOf(callaza_i_sColDecSeparator) > -1)
                                    {
                                        callaza_tmp_sDecSeparator = callaza_tmp_drMAP[callaza_i_sColDecSeparator].ToString();
                                    }
                                    callaza_tmp_sDecDigits = "";
                                    if (callaza_tmp_drMAP.Table.Columns.IndexOf(callaza_i_sColDecDigits) > -1)
                                    {
                                        callaza_tmp_sDecDigits = callaza_tmp_drMAP[callaza_i_sColDecDigits].ToString();
                                    }

                                    callaza_tmp_sNoEmptyString = "";
                                    if (callaza_tmp_drMAP.Table.Columns.IndexOf(callaza_i_sColNoEmptyString) > -1)
                                    {
                                        callaza_tmp_sNoEmptyString = callaza_tmp_drMAP[callaza_i_sColNoEmptyString].ToString();
                                    }

                                    callaza_tmp_sDate = "";
                                    if (callaza_tmp_drMAP.Table.Columns.IndexOf(callaza_i_sColDate) > -1)
                                    {
                                        callaza_tmp_sDate = callaza_tmp_drMAP[callaza_i_sColDate].ToString();
                                    }

                                    callaza_tmp_sSboColumn = "";
                                    if (callaza_tmp_drMAP.Table.Columns.IndexOf(callaza_i_sColSboColumn) > -1)
                                    {
                                        callaza_tmp_sSboColumn = callaza_tmp_drMAP[callaza_i_sColSboColumn].ToString();
                                    }

                                    callaza_tmp_sIsSboMatrix = "";
                                    if (callaza_tmp_drMAP.Table.Columns.IndexOf(callaza_i_sColIsSboMatrix) > -1)
                                    {
                                        callaza_tmp_sIsSboMatrix = callaza_tmp_drMAP[callaza_i_sColIsSboMatrix].ToString();
                                    }

                                    callaza_tmp_sIsSboGrid = "";
                                    if (callaza_tmp_drMAP.Table.Columns.IndexOf(callaza_i_sColIsSboGrid) > -1)
                                    {
                                        callaza_tmp_sIsSboGrid = callaza_tmp_drMAP[callaza_i_sColIsSboGrid].ToString();
                                    }

                                    callaza_tmp_sValueSTATIC = "";
                                    // STATIC is optional like the others. Only the exact text "Y"
                                    // switches a single item to its static text caption.
                                    if (callaza_tmp_drMAP.Table.Columns.IndexOf(callaza_i_sColSboSTATIC) > -1)
                                    {
                                        callaza_tmp_sValueSTATIC = callaza_tmp_drMAP[callaza_i_sColSboSTATIC].ToString();
                                    }

                                    callaza_tmp_sFormat = "";
                                    // Format matters only in the date branch. Left empty, dates
                                    // fall back to the de-DE short date.
                                    if (callaza_tmp_drMAP.Table.Columns.IndexOf(callaza_i_sColFormat) > -1)
                                    {
                                        callaza_tmp_sFormat = callaza_tmp_drMAP[callaza_i_sColFormat].ToString();
                                    }

                                    callaza_tmp_bCutStart = false;
                                    callaza_tmp_iStartChar = -1;
                                    // A non-empty StartChar cell turns on cutting from that
                                    // position, with its text parsed by CALLAZA_m_ParseInt. A
                                    // parsed value below 1 makes every trimming branch skip.
                                    if (callaza_tmp_bStartChar && callaza_tmp_drMAP[callaza_i_sColStartChar].ToString() != "")
                                    {
                                        callaza_tmp_bCutStart = true;
                                        callaza_tmp_iStartChar = callaza_i_clsBussiness.CALLAZA_m_ParseInt(callaza_tmp_drMAP[callaza_i_sColStartChar].ToString());
                                    }

                                    callaza_tmp_bCutEnd = false;
                                    callaza_tmp_iEndChar = -1;
                                    // EndChar works like StartChar and is read the same way.
                                    // Whether start, end or both are set decides which of the
                                    // three trimming branches applies.
                                    if (callaza_tmp_bEndChar && callaza_tmp_drMAP[callaza_i_sColEndChar].ToString() != "")
                                    {
                                        callaza_tmp_bCutEnd = true;
                                        callaza_tmp_iEndChar = callaza_i_clsBussiness.CALLAZA_m_ParseInt(callaza_tmp_drMAP[callaza_i_sColEndChar].ToString());
                                    }

                                    callaza_tmp_bCharFunctChange = false;
                                    callaza_tmp_sCharFunct = "";
                                    // A non-empty CharForFunction is kept as text. The trimming
                                    // code skips only when that text is exactly "L".
                                    if (callaza_tmp_bCharFunct && callaza_tmp_drMAP[callaza_i_sColCharForFunction].ToString() != "")
                                    {
                                        callaza_tmp_bCharFunctChange = true;
                                        callaza_tmp_sCharFunct = callaza_tmp_drMAP[callaza_i_sColCharForFunction].ToString();
                                    }

                                    // iRow counts matrix passes and iRow2 counts grid passes for
                                    // this map row. Both restart at 0 for every map row, so each
                                    // map row that reads the same matrix walks its rows from the
                                    // first one.
                                    bool callaza_tmp_bSingleItem = false;
                                    int iRow = 0;
                                    int iRow2 = 0;
                                    // Neither matrix nor grid: the value comes from one form item
                                    // and is read once, here, before the loop below.
                                    if (callaza_tmp_sIsSboMatrix != "Y" && callaza_tmp_sIsSboGrid != "Y")
                                    {
                                        callaza_tmp_bSingleItem = true;

                                        // Where the value comes from: with STATIC "Y" it is the
                                        // static text caption, otherwise with Date "Y" it is
                                        // CALLAZA_p_ValueConverted, otherwise it is
                                        // CALLAZA_p_Value. All three look the item up by the map's
                                        // item id as written.
                                        if (callaza_tmp_sValueSTATIC == "Y")
                                        {
                                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[callaza_tmp_sSboItem].CALLAZA_p_SboStaticText.Caption;
                                        }
                                        else if (callaza_tmp_sDate == "Y")
                                        {
                                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[callaza_tmp_sSboItem].CALLAZA_p_ValueConverted;
                                        }
                                        else
                                        {
                                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[callaza_tmp_sSboItem].CALLAZA_p_Value;
                                        }

                                        // A character function of "L" turns trimming off; any
                                        // other value, or none, allows it. Positions are 1-based
                                        // and inclusive. With "ABCDEF", start 3 alone gives
                                        // "CDEF", end 4 alone gives "ABCD", and start 2 with end 4
                                        // gives "BCD". A value shorter than the start becomes
                                        // empty, and a value shorter than an end-only limit is
                                        // kept. A start greater than the end, or a position below
                                        // 1, leaves the value unchanged.
                                        if (!callaza_tmp_bCharFunctChange || (callaza_tmp_bCharFunctChange && callaza_tmp_sCharFunct != "L"))
                                        {
                                            if (callaza_tmp_bCutStart && callaza_tmp_iStartChar > 0 && !callaza_tmp_bCutEnd)
                                            {
                                                if (callaza_i_sValue.Length >= callaza_tmp_iStartChar)
                                                {
                                                    callaza_i_sValue = callaza_i_sValue.Substring(callaza_tmp_iStartChar - 1);
                                                }
                                                else
                                                {
                                                    callaza_i_sValue = "";
                                                }
                                            }
                                            else
                                            if (callaza_tmp_bCutEnd && callaza_tmp_iEndChar > 0 && !callaza_tmp_bCutStart)
                                            {
                                                if (callaza_i_sValue.Length >= callaza_tmp_iEndChar)
                                                {
                                                    callaza_i_sValue = callaza_i_sValue.Substring(0, callaza_tmp_iEndChar);
                                                }
                                            }
                                            else
                                            if (callaza_tmp_bCutStart && callaza_tmp_iStartChar > 0 && callaza_tmp_bCutEnd && callaza_tmp_iEndChar > 0 && callaza_tmp_iStartChar <= callaza_tmp_iEndChar)
                                            {
                                                if (callaza_i_sValue.Length >= callaza_tmp_iEndChar)
                                                {
                                                    callaza_i_sValue = callaza_i_sValue.Substring(callaza_tmp_iStartChar - 1, callaza_tmp_iEndChar - callaza_tmp_iStartChar + 1);
                                                }
                                                else
                                                {
                                                    if (callaza_i_sValue.Length >= callaza_tmp_iStartChar)
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue.Substring(callaza_tmp_iStartChar - 1);
                                                    }
                                                    else
                                                    {
                                                        callaza_i_sValue = "";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (callaza_tmp_sIsSboMatrix == "Y" && !callaza_tmp_dsMatrix.Tables.Contains(callaza_tmp_sSboItem))
                                    {
                                        // An empty matrix still gets an empty table under its id.
                                        // The cache check then succeeds on later map rows, and the
                                        // loop below makes no passes.
                                        if (callaza_a_clsForm.CALLAZA_p_Matrixes[callaza_tmp_sSboItem].CALLAZA_m_RowsCount() > 0)
                                        {
                                            callaza_tmp_dsMatrix.Tables.Add(callaza_a_clsForm.CALLAZA_p_Matrixes[callaza_tmp_sSboItem].CALLAZA_m_GetRecords());
                                            // The table from CALLAZA_m_GetRecords is renamed to
                                            // the item id after it is added, so later lookups by
                                            // id find it.
                                            callaza_tmp_dsMatrix.Tables[callaza_tmp_dsMatrix.Tables.Count - 1].TableName = callaza_tmp_sSboItem;
                                        }
                                        else
                                        {
                                            callaza_tmp_dsMatrix.Tables.Add(callaza_tmp_sSboItem);
                                        }
                                    }
                                    else if (callaza_tmp_sIsSboGrid == "Y" && !callaza_tmp_dsMatrix.Tables.Contains(callaza_tmp_sSboItem))
                                    {
                                        // The form data table is fetched again only when this map
                                        // row names a different item than the previous one.
                                        // Otherwise the table already held in callaza_tmp_dtbl is
                                        // used.
                                        if (callaza_tmp_sName != callaza_tmp_sSboItem)
                                        {
                                            // The form data table's id is the item id with every
                                            // "CALLAZA_G" removed.
                                            callaza_tmp_dtbl = callaza_a_clsForm.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_tmp_sSboItem.Replace("CALLAZA_G", ""));
                                        }

                                        if (callaza_tmp_dtbl.Rows.Count > 0)
                                        {
                                            // Holds the row indexes 0 to n−1 in ascending order. A
                                            // grid with three rows gives 0, 1, 2, so the snapshot
                                            // keeps the grid's row order.
                                            System.Collections.ArrayList callaza_tmp_alRow = new System.Collections.ArrayList();
                                            callaza_tmp_iDetailLine = callaza_tmp_dtbl.Rows.Count;
                                            for (int iDL = 0; iDL < callaza_tmp_iDetailLine; iDL++)
                                            {
                                                callaza_tmp_alRow.Add(iDL);
                                            }

                                            // Each grid needs a fresh table because a DataTable
                                            // can belong to only one DataSet, and the previous one
                                            // was added to callaza_tmp_dsMatrix under another item
                                            // id.
                                            callaza_tmp_dtTable = new System.Data.DataTable();
                                            System.Data.DataRow callaza_tmp_dtrow = null;
                                            try
                                            {
                                                // Snapshot columns take the grid columns' names, in
                                                // the grid's column order. The caption is set to the
                                                // same name.
                                                foreach (SAPbouiCOM.DataColumn callaza_tmp_dc in callaza_tmp_dtbl.Columns)
                                                {
                                                    // Columns are added without a type, so they are
                                                    // string columns and every grid value is kept in its
                                                    // string form.
                                                    callaza_tmp_dtTable.Columns.Add(callaza_tmp_dc.Name).Caption = callaza_tmp_dc.Name;
                                                }

                                                // For every listed index, one snapshot row is built
                                                // by copying each column, by name and row index,
                                                // through GetValue.
                                                foreach (int callaza_tmp_alR in callaza_tmp_alRow)
                                                {
                                                    callaza_tmp_dtrow = callaza_tmp_dtTable.NewRow();
                                                    foreach (System.Data.DataColumn callaza_tmp_dc in callaza_tmp_dtTable.Columns)
                                                    {
                                                        callaza_tmp_dtrow[callaza_tmp_dc.ColumnName] = callaza_tmp_dtbl.GetValue(callaza_tmp_dc.ColumnName, callaza_tmp_alR);
                                                    }
                                                    callaza_tmp_dtTable.Rows.Add(callaza_tmp_dtrow);
                                                }

                                                // The snapshot is renamed to the item id after it is
                                                // added, as with matrices, so the while loop and
                                                // later map rows can find it.
                                                callaza_tmp_dsMatrix.Tables.Add(callaza_tmp_dtTable);
                                                callaza_tmp_dsMatrix.Tables[callaza_tmp_dsMatrix.Tables.Count - 1].TableName = callaza_tmp_sSboItem;
                                            }
                                            catch (System.Exception Ex)
                                            {
                                                // The message names the grid's item id so a failing
                                                // copy can be traced to its map row.
                                                throw new System.Exception("CALLAZA_m_GenerujXMLFromDataSet3 :: {" + callaza_tmp_sSboItem + "} " + Ex.Message);
                                            }
                                        }
                                        else
                                        {
                                            // An empty grid is cached as an empty table under its
                                            // id, so no passes run and later map rows do not fetch
                                            // it again.
                                            callaza_tmp_dsMatrix.Tables.Add(callaza_tmp_sSboItem);
                                        }
                                    }

                                    // The && operators bind tighter than ||. So the loop runs once
                                    // for a single item, over the cached matrix rows by iRow, or
                                    // over the cached grid rows by iRow2. An item whose cached
                                    // table is empty gives no passes and writes nothing.
                                    while (callaza_tmp_bSingleItem || (callaza_tmp_sIsSboMatrix == "Y" && iRow < callaza_tmp_dsMatrix.Tables[callaza_tmp_sSboItem].Rows.Count || callaza_tmp_sIsSboGrid == "Y" && iRow2 < callaza_tmp_dsMatrix.Tables[callaza_tmp_sSboItem].Rows.Count))
                                    {
                                        // Each pass first picks the target row and reads the cell.
                                        // The shared formatting below then runs, and the matrix or
                                        // grid write block stores the result.
                                        if (callaza_tmp_sIsSboMatrix == "Y")
                                        {
                                            // Output rows are matched by position: matrix row i
                                            // goes into table row i. When several map rows take
                                            // columns from the same matrix, the first one creates
                                            // the rows and the later ones fill their columns into
                                            // rows that already exist.
                                            if (callaza_tmp_dtVykaz.Rows.Count < iRow + 1)
                                            {
                                                // The new row stays detached until the write step
                                                // decides whether it holds a value or
                                                // callaza_a_bNullRow asks for it.
                                                callaza_tmp_row = callaza_tmp_dtVykaz.NewRow();
                                            }
                                            else
                                            {
                                                callaza_tmp_row = callaza_tmp_dtVykaz.Rows[iRow];
                                            }

                                            // Cleared on every pass, so one matrix row's value is
                                            // not appended to the next one's.
                                            callaza_tmp_bValues = false;
                                            callaza_tmp_bCell = false;
                                            callaza_tmp_value = "";

                                            // The cell comes from snapshot row iRow, in the column
                                            // named by the map's SboColumn. A DBNull cell gives an
                                            // empty string through ToString.
                                            callaza_i_sValue = callaza_tmp_dsMatrix.Tables[callaza_tmp_sSboItem].Rows[iRow][callaza_tmp_sSboColumn].ToString();

                                            // Same trimming rules as for single items; the
                                            // single-item, matrix and grid copies must stay in
                                            // step.
                                            if (!callaza_tmp_bCharFunctChange || (callaza_tmp_bCharFunctChange && callaza_tmp_sCharFunct != "L"))
                                            {
                                                if (callaza_tmp_bCutStart && callaza_tmp_iStartChar > 0 && !callaza_tmp_bCutEnd)
                                                {
                                                    if (callaza_i_sValue.Length >= callaza_tmp_iStartChar)
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue.Substring(callaza_tmp_iStartChar - 1);
                                                    }
                                                    else
                                                    {
                                                        callaza_i_sValue = "";
                                                    }
                                                }
                                                else
                                                if (callaza_tmp_bCutEnd && callaza_tmp_iEndChar > 0 && !callaza_tmp_bCutStart)
                                                {
                                                    if (callaza_i_sValue.Length >= callaza_tmp_iEndChar)
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue.Substring(0, callaza_tmp_iEndChar);
                                                    }
                                                }
                                                else
                                                if (callaza_tmp_bCutStart && callaza_tmp_iStartChar > 0 && callaza_tmp_bCutEnd && callaza_tmp_iEndChar > 0 && callaza_tmp_iStartChar <= callaza_tmp_iEndChar)
                                                {
                                                    if (callaza_i_sValue.Length >= callaza_tmp_iEndChar)
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue.Substring(callaza_tmp_iStartChar - 1, callaza_tmp_iEndChar - callaza_tmp_iStartChar + 1);
                                                    }
                                                    else
                                                    {
                                                        if (callaza_i_sValue.Length >= callaza_tmp_iStartChar)
                                                        {
                                                            callaza_i_sValue = callaza_i_sValue.Substring(callaza_tmp_iStartChar - 1);
                                                        }
                                                        else
                                                        {
                                                            callaza_i_sValue = "";
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else if (callaza_tmp_sIsSboGrid == "Y")
                                        {
                                            // Same positional matching as for matrices, counted by
                                            // iRow2.
                                            if (callaza_tmp_dtVykaz.Rows.Count < iRow2 + 1)
                                            {
                                                callaza_tmp_row = callaza_tmp_dtVykaz.NewRow();
                                            }
                                            else
                                            {
                                                callaza_tmp_row = callaza_tmp_dtVykaz.Rows[iRow2];
                                            }

                                            callaza_tmp_bValues = false;
                                            callaza_tmp_bCell = false;
                                            callaza_tmp_value = "";
                                            // Same read as for matrices, but taken from snapshot
                                            // row iRow2 of the grid table.
                                            callaza_i_sValue = callaza_tmp_dsMatrix.Tables[callaza_tmp_sSboItem].Rows[iRow2][callaza_tmp_sSboColumn].ToString();

                                            // Same trimming rules as for single items and
                                            // matrices.
                                            if (!callaza_tmp_bCharFunctChange || (callaza_tmp_bCharFunctChange && callaza_tmp_sCharFunct != "L"))
                                            {
                                                if (callaza_tmp_bCutStart && callaza_tmp_iStartChar > 0 && !callaza_tmp_bCutEnd)
                                                {
                                                    if (callaza_i_sValue.Length >= callaza_tmp_iStartChar)
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue.Substring(callaza_tmp_iStartChar - 1);
                                                    }
                                                    else
                                                    {
                                                        callaza_i_sValue = "";
                                                    }
                                                }
                                                else
                                                if (callaza_tmp_bCutEnd && callaza_tmp_iEndChar > 0 && !callaza_tmp_bCutStart)
                                                {
                                                    if (callaza_i_sValue.Length >= callaza_tmp_iEndChar)
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue.Substring(0, callaza_tmp_iEndChar);
                                                    }
                                                }
                                                else
                                                if (callaza_tmp_bCutStart && callaza_tmp_iStartChar > 0 && callaza_tmp_bCutEnd && callaza_tmp_iEndChar > 0 && callaza_tmp_iStartChar <= callaza_tmp_iEndChar)
                                                {
                                                    if (callaza_i_sValue.Length >= callaza_tmp_iEndChar)
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue.Substring(callaza_tmp_iStartChar - 1, callaza_tmp_iEndChar - callaza_tmp_iStartChar + 1);
                                                    }
                                                    else
                                                    {
                                                        if (callaza_i_sValue.Length >= callaza_tmp_iStartChar)
                                                        {
                                                            callaza_i_sValue = callaza_i_sValue.Substring(callaza_tmp_iStartChar - 1);
                                                        }
                                                        else
                                                        {
                                                            callaza_i_sValue = "";
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Items that are neither matrix nor grid clear the
                                            // flag here, so the loop runs exactly once for them.
                                            callaza_tmp_bSingleItem = false;
                                        }

                                        // The form value is a 1-based option number, and the nth
                                        // child row reached through the relation named map table +
                                        // "_" + option table supplies the output. Example: value
                                        // "2" with three options gives the second option's output
                                        // value. If options exist, an empty value or a number with
                                        // no matching option gives an empty string. If there are
                                        // no options, the value is kept. A non-numeric value makes
                                        // Int32.Parse throw.
                                        if (callaza_tmp_sRadioBtn == "Y")
                                        {
                                            // Option rows are numbered in the order GetChildRows
                                            // returns them: the first child row is option 1, the
                                            // second is option 2.
                                            System.Data.DataRow[] drFDFOption = callaza_tmp_drMAP.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
                                            int pocitadlo = 0;
                                            int pocitadlo2 = 0;
                                            // With an empty value, pocitadlo2 stays 0. No option
                                            // can match 0, because the counter is already 1 when
                                            // the first option is compared.
                                            if (callaza_i_sValue != "")
                                            {
                                                pocitadlo2 = System.Int32.Parse(callaza_i_sValue);
                                            }
                                            if (drFDFOption.GetLength(0) > 0)
                                            {
                                                pocitadlo = 0;
                                                callaza_i_sValue = "";
                                                foreach (System.Data.DataRow callaza_tmp_drFDF in drFDFOption)
                                                {
                                                    SBO_Item_Val = callaza_tmp_drFDF[callaza_i_sColOutValue].ToString();
                                                    pocitadlo++;
                                                    if (pocitadlo2 == pocitadlo)
                                                    {
                                                        callaza_i_sValue = SBO_Item_Val;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        if (callaza_tmp_sCheckBox == "Y")
                                        {
                                            // "Y" means checked. Explicit checked and unchecked
                                            // outputs take priority, and the unchecked one may be
                                            // empty. Otherwise a numeric field gives "1" or "0",
                                            // and a plain field keeps "Y" or becomes empty.
                                            if (callaza_tmp_sValueChecked != "" || callaza_tmp_sValueNoChecked != "")
                                            {
                                                // The comparison is exact and case-sensitive, so any
                                                // value other than "Y", including "y", counts as
                                                // unchecked.
                                                if (callaza_i_sValue == "Y")
                                                {
                                                    callaza_i_sValue = callaza_tmp_sValueChecked;
                                                }
                                                else
                                                {
                                                    callaza_i_sValue = callaza_tmp_sValueNoChecked;
                                                }
                                            }
                                            else
                                            if (callaza_tmp_sNum == "Y")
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
                                            else
                                            {
                                                if (callaza_i_sValue != "Y") callaza_i_sValue = "";
                                            }
                                        }
                                        else
                                        if (callaza_tmp_sNum == "Y")
                                        {
                                            // An empty input skips parsing and goes straight to
                                            // the NumZero rule at the end of this branch.
                                            if (callaza_i_sValue != "")
                                            {
                                                decimal callaza_tmp_decValue;
                                                callaza_tmp_decValue = 0.0M;
                                                // Values from form items go through the SAP-to-SQL
                                                // number conversion and are parsed under US culture.
                                                // Grid values are parsed as they come from the data
                                                // table.
                                                if (callaza_tmp_sIsSboGrid != "Y")
                                                {
                                                    // Single-item and matrix values both take this path,
                                                    // since only grids are excluded. The converted text
                                                    // replaces callaza_i_sValue, so the decimal and
                                                    // separator steps below work on it.
                                                    callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);

                                                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                                                    callaza_tmp_decValue = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);
                                                }
                                                else
                                                {
                                                    callaza_tmp_decValue = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);
                                                }

                                                // Zero is judged on the parsed decimal, not the
                                                // text. So any text that parses to zero, such as
                                                // "0.00", becomes "0" or "", never a formatted zero.
                                                if (callaza_tmp_decValue == 0.0M)
                                                {
                                                    if (callaza_tmp_sNumZero != "Y")
                                                        callaza_i_sValue = "";
                                                    else
                                                        callaza_i_sValue = "0";
                                                }
                                                else
                                                {

                                                    // Cuts at the first "." without rounding, so "12.75"
                                                    // becomes "12". This path also skips the separator
                                                    // replacement below.
                                                    if (callaza_tmp_sNumNoDecimal == "Y")
                                                    {
                                                        // Only "." is looked for. Text with no point is kept
                                                        // whole, so "12" stays "12".
                                                        int decsign = callaza_i_sValue.IndexOf(".");
                                                        if (decsign > -1)
                                                        {
                                                            callaza_i_sValue = callaza_i_sValue.Substring(0, decsign);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (callaza_tmp_sDecDigits != "")
                                                        {
                                                            // Truncates or pads to the given number of decimals,
                                                            // without rounding. With 2 digits, "12.345" (length
                                                            // 6, point at index 2) becomes "12.34", "12.5" gets
                                                            // one zero and becomes "12.50", and "12" becomes
                                                            // "12.00".
                                                            int desatinne = System.Int32.Parse(callaza_tmp_sDecDigits);
                                                            int dlzkacisla = callaza_i_sValue.Length;
                                                            int pozicia = callaza_i_sValue.IndexOf(".");
                                                            // The check compares length − point index with the
                                                            // digit count. So a value that already has exactly
                                                            // the requested digits takes the first branch
                                                            // unchanged: "12.34" with 2 digits gives 5 − 2 = 3 >
                                                            // 2, and Substring(0, 5) is the full text.
                                                            if (pozicia > -1 && dlzkacisla - pozicia > desatinne)
                                                            {
                                                                callaza_i_sValue = callaza_i_sValue.Substring(0, pozicia + desatinne + 1);
                                                            }
                                                            else if (pozicia > -1)
                                                            {
                                                                callaza_i_sValue = callaza_i_sValue + "".PadRight(desatinne - (dlzkacisla - pozicia - 1), '0');
                                                            }
                                                            else
                                                            {
                                                                callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(desatinne, '0');
                                                            }
                                                        }

                                                        // The decimal point becomes the configured
                                                        // separator, or a comma when none is set, so "12.50"
                                                        // becomes "12,50".
                                                        if (callaza_tmp_sDecSeparator != "")
                                                        {
                                                            callaza_i_sValue = callaza_i_sValue.Replace(".", callaza_tmp_sDecSeparator);
                                                        }
                                                        else
                                                        {
                                                            callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
                                                        }
                                                    }

                                                    // Removes every minus sign, so "-12,50" becomes
                                                    // "12,50".
                                                    if (callaza_tmp_sNumNoSign == "Y")
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue.Replace("-", "");
                                                    }

                                                }
                                            }
                                            else if (callaza_tmp_sNumZero != "Y")
                                                callaza_i_sValue = "";
                                            else
                                                callaza_i_sValue = "0";
                                        }
                                        else
                                        if (callaza_tmp_sComboDesc == "Y") //ComboDesc
                                        {
                                            // Replaces the value with the combo description from
                                            // the form item of the same id.
                                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[callaza_tmp_sSboItem].CALLAZA_p_ComboDescription;
                                        }
                                        else if (callaza_tmp_sDate == "Y" && callaza_i_sValue != "" && callaza_i_sValue != "0")
                                        {
                                            if (callaza_tmp_sIsSboGrid != "Y" && callaza_tmp_sIsSboMatrix != "Y")
                                            {
                                                // Single items go through
                                                // CALLAZA_m_ConvertDateSqlToDateTime. Matrix and
                                                // grid cells go through Convert.ToDateTime, which
                                                // parses under the current culture and throws
                                                // FormatException on text it cannot read.
                                                callaza_tmp_date = callaza_i_clsBussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_i_sValue);
                                            }
                                            else
                                            {
                                                callaza_tmp_date = System.Convert.ToDateTime(callaza_i_sValue);
                                            }

                                            if (callaza_tmp_sFormat == "")
                                            {
                                                callaza_i_sValue = callaza_tmp_date.ToString("d", provider);
                                            }
                                            else
                                            {
                                                // A non-empty Format is passed with the date to
                                                // CALLAZA_m_ConvertDateTimeToFormat, whose result
                                                // replaces the value.
                                                callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertDateTimeToFormat(callaza_tmp_date, callaza_tmp_sFormat);
                                            }
                                        }

                                        // A numeric field whose formatted result is empty leaves
                                        // the cell unset, so the column stays null instead of
                                        // holding an empty string. Every other kind of value,
                                        // empty or not, marks the cell as filled. For single items
                                        // the value is appended, so several map rows for the same
                                        // column are joined without a separator.
                                        if (!(callaza_tmp_sCheckBox != "Y" &&
                                            callaza_tmp_sNum == "Y" &&
                                            callaza_i_sValue == ""))
                                        {
                                            callaza_tmp_bCell = true;
                                            callaza_tmp_value = callaza_tmp_value + callaza_i_sValue;
                                        }

                                        // Matrix rows are written on every pass. A new row is
                                        // added only when its index is beyond the rows already in
                                        // the table and it holds a value or callaza_a_bNullRow is
                                        // set. It is then linked to the last row of each parent
                                        // table.
                                        if (callaza_tmp_sIsSboMatrix == "Y")
                                        {
                                            // With NoEmptyString "Y", an empty value leaves the
                                            // cell null rather than an empty string.
                                            if (callaza_tmp_sNoEmptyString == "Y" && callaza_tmp_value == "")
                                            {
                                                callaza_tmp_bCell = false;
                                            }

                                            // The accumulated value goes into this pass's row.
                                            // callaza_tmp_bValues is marked so the add check below
                                            // sees that the row holds something.
                                            if (callaza_tmp_bCell)
                                            {
                                                callaza_tmp_bValues = true;
                                                callaza_tmp_row[callaza_tmp_dcVykaz.ColumnName] = callaza_tmp_value;
                                            }

                                            if ((callaza_tmp_bValues || callaza_a_bNullRow) && callaza_tmp_dtVykaz.Rows.Count < iRow + 1)
                                            {
                                                // The row is added before it is linked, so it is the
                                                // table's last row, which the Count − 1 index in the
                                                // link step relies on.
                                                callaza_tmp_dtVykaz.Rows.Add(callaza_tmp_row);

                                                foreach (System.Data.DataRelation callaza_tmp_drRelation in callaza_tmp_dtVykaz.ParentRelations)
                                                {
                                                    if (callaza_tmp_dtVykaz.TableName == callaza_tmp_drRelation.ChildTable.TableName)
                                                    {
                                                        int callaza_tmp_iDtVykaz = callaza_tmp_dtVykaz.Rows.Count - 1;
                                                        string callaza_tmp_tableParentName = callaza_tmp_drRelation.ParentTable.TableName;
                                                        // All child rows added while this table is filled go
                                                        // to the parent table's current last row. With two
                                                        // parent rows, every child is linked to index 1.
                                                        int callaza_tmp_iParentRow = callaza_a_dsVykaz.Tables[callaza_tmp_tableParentName].Rows.Count - 1;
                                                        if (callaza_tmp_iParentRow == -1)
                                                        {
                                                            System.Data.DataRow callaza_tmp_parentrow = callaza_a_dsVykaz.Tables[callaza_tmp_tableParentName].NewRow();
                                                            callaza_a_dsVykaz.Tables[callaza_tmp_tableParentName].Rows.Add(callaza_tmp_parentrow);
                                                            callaza_tmp_iParentRow = callaza_tmp_iParentRow + 1;
                                                        }
                                                        // SetParentRow copies the parent row's key values
                                                        // into this row's related columns, which ties the
                                                        // elements together.
                                                        callaza_tmp_dtVykaz.Rows[callaza_tmp_iDtVykaz].SetParentRow(callaza_a_dsVykaz.Tables[callaza_tmp_tableParentName].Rows[callaza_tmp_iParentRow]);
                                                    }
                                                }
                                            }
                                            // Cleared so the next pass decides about its own row
                                            // from scratch.
                                            callaza_tmp_bValues = false;
                                        }

                                        // For single items callaza_tmp_bSingleItem is already
                                        // false by this point, so in practice only matrix passes
                                        // move iRow forward.
                                        if (callaza_tmp_bSingleItem || callaza_tmp_sIsSboMatrix == "Y")
                                            iRow = iRow + 1;

                                        // The grid write step mirrors the matrix one, using iRow2
                                        // for the row index and the add check.
                                        if (callaza_tmp_sIsSboGrid == "Y")
                                        {
                                            if (callaza_tmp_sNoEmptyString == "Y" && callaza_tmp_value == "")
                                            {
                                                callaza_tmp_bCell = false;
                                            }

                                            if (callaza_tmp_bCell)
                                            {
                                                callaza_tmp_bValues = true;
                                                callaza_tmp_row[callaza_tmp_dcVykaz.ColumnName] = callaza_tmp_value;
                                            }

                                            // Rows.Count < iRow2 + 1 holds only when no row exists
                                            // yet at index iRow2. With three rows present, pass 3
                                            // adds a row and passes 0 to 2 reuse existing ones.
                                            if ((callaza_tmp_bValues || callaza_a_bNullRow) && callaza_tmp_dtVykaz.Rows.Count < iRow2 + 1)
                                            {
                                                callaza_tmp_dtVykaz.Rows.Add(callaza_tmp_row);

                                                foreach (System.Data.DataRelation callaza_tmp_drRelation in callaza_tmp_dtVykaz.ParentRelations)
                                                {
                                                    if (callaza_tmp_dtVykaz.TableName == callaza_tmp_drRelation.ChildTable.TableName)
                                                    {
                                                        int callaza_tmp_iDtVykaz = callaza_tmp_dtVykaz.Rows.Count - 1;
                                                        string callaza_tmp_tableParentName = callaza_tmp_drRelation.ParentTable.TableName;
                                                        int callaza_tmp_iParentRow = callaza_a_dsVykaz.Tables[callaza_tmp_tableParentName].Rows.Count - 1;
                                                        // An empty parent table first gets a blank row; the
                                                        // index moves from -1 to 0, so SetParentRow has a
                                                        // row to link to.
                                                        if (callaza_tmp_iParentRow == -1)
                                                        {
                                                            System.Data.DataRow callaza_tmp_parentrow = callaza_a_dsVykaz.Tables[callaza_tmp_tableParentName].NewRow();
                                                            callaza_a_dsVykaz.Tables[callaza_tmp_tableParentName].Rows.Add(callaza_tmp_parentrow);
                                                            callaza_tmp_iParentRow = callaza_tmp_iParentRow + 1;
                                                        }
                                                        callaza_tmp_dtVykaz.Rows[callaza_tmp_iDtVykaz].SetParentRow(callaza_a_dsVykaz.Tables[callaza_tmp_tableParentName].Rows[callaza_tmp_iParentRow]);
                                                    }
                                                }
                                            }
                                            callaza_tmp_bValues = false;
                                        }

                                        // Likewise, only grid passes reach here with a true
                                        // condition, so only they move iRow2 forward.
                                        if (callaza_tmp_bSingleItem || callaza_tmp_sIsSboGrid == "Y")
                                        {
                                            iRow2 = iRow2 + 1;
                                        }
                                    }
                                }
                            }
                            else if (callaza_a_dtKonstanty != null)
                            {
                                // Constants fill only columns that have no map rows. Several
                                // matching constants are joined with one space, so "A" and "B"
                                // give "A B".
                                foreach (System.Data.DataRow callaza_tmp_drKonstanta in callaza_a_dtKonstanty.Select("Tabulka='" + callaza_tmp_dtVykaz.TableName + "' AND Stlpec='" + callaza_tmp_dcVykaz.ColumnName + "'"))
                                {
                                    // Any matching constant marks the cell as filled, even one
                                    // whose Hodnota is empty.
                                    callaza_tmp_bCell = true;
                                    callaza_tmp_value = callaza_tmp_value + (callaza_tmp_value == "" ? "" : " ") + callaza_tmp_drKonstanta["Hodnota"].ToString();
                                }
                            }

                            // After a column's map loop, the accumulated value goes into
                            // callaza_tmp_row unless the column's last map row was a matrix. For
                            // single items and constants that is the fresh table row. After a grid
                            // column, callaza_tmp_row is still the last grid row handled, so the
                            // last grid value is written there once more.
                            if (callaza_tmp_sIsSboMatrix != "Y")
                            {
                                if (callaza_tmp_sNoEmptyString == "Y" &&
                                    callaza_tmp_value == "")
                                {
                                    callaza_tmp_bCell = false;
                                }

                                if (callaza_tmp_bCell)
                                {
                                    callaza_tmp_bValues = true;
                                    callaza_tmp_row[callaza_tmp_dcVykaz.ColumnName] = callaza_tmp_value;
                                }
                            }
                        }

                        // The one row per table built from items and constants is added only when
                        // it got a value or callaza_a_bNullRow is set, only when the last column
                        // was neither matrix nor grid, and only when it is not yet in the table
                        // (after a matrix or grid column it is the last row handled there). It is
                        // linked to the last row of each parent table. An empty parent table first
                        // gets a blank row, so the index moves from -1 to 0.
                        if ((callaza_tmp_bValues || callaza_a_bNullRow) && callaza_tmp_sIsSboMatrix != "Y" && callaza_tmp_sIsSboGrid != "Y" && callaza_tmp_row.RowState == System.Data.DataRowState.Detached)
                        {
                            // Added before the relation loop, so Count − 1 names this row when it
                            // is linked.
                            callaza_tmp_dtVykaz.Rows.Add(callaza_tmp_row);

                            foreach (System.Data.DataRelation callaza_tmp_drRelation in callaza_tmp_dtVykaz.ParentRelations)
                            {
                                if (callaza_tmp_dtVykaz.TableName == callaza_tmp_drRelation.ChildTable.TableName)
                                {
                                    int callaza_tmp_iDtVykaz = callaza_tmp_dtVykaz.Rows.Count - 1;
                                    string callaza_tmp_tableParentName = callaza_tmp_drRelation.ParentTable.TableName;
                                    int callaza_tmp_iParentRow = callaza_a_dsVykaz.Tables[callaza_tmp_tableParentName].Rows.Count - 1;
                                    if (callaza_tmp_iParentRow == -1)
                                    {
                                        System.Data.DataRow callaza_tmp_parentrow = callaza_a_dsVykaz.Tables[callaza_tmp_tableParentName].NewRow();
                                        callaza_a_dsVykaz.Tables[callaza_tmp_tableParentName].Rows.Add(callaza_tmp_parentrow);
                                        callaza_tmp_iParentRow = callaza_tmp_iParentRow + 1;
                                    }
                                    callaza_tmp_dtVykaz.Rows[callaza_tmp_iDtVykaz].SetParentRow(callaza_a_dsVykaz.Tables[callaza_tmp_tableParentName].Rows[callaza_tmp_iParentRow]);
                                }
                            }
                        }
                    }

                    // A column that some row still leaves null (unfilled, or a blank parent row)
                    // stays relaxed.
                    for (int iii = 0; iii < callaza_tmp_talColumn.Count; iii++)
                    {
                        // The brackets let column names with spaces or symbols work in the filter.
                        // AllowDBNull is set back to false only when no row holds a null in that
                        // column, because setting it while nulls exist throws.
                        if (callaza_a_dsVykaz.Tables[callaza_tmp_talTable[iii].ToString()].Select("[" + callaza_tmp_talColumn[iii].ToString() + "] IS NULL").Length == 0)
                        {
                            callaza_a_dsVykaz.Tables[callaza_tmp_talTable[iii].ToString()].Columns[callaza_tmp_talColumn[iii].ToString()].AllowDBNull = false;
                        }
                    }

                    // Output name: the template name, then "_" and the condition value when it is
                    // not empty, then "_" and the date extension.
                    callaza_i_sOutputFileName = callaza_i_sOutputFileName + (!string.IsNullOrEmpty(callaza_a_sCondValue) ? "_" + callaza_a_sCondValue : "") + "_" + CALLAZA_m_GetDateExtension(System.DateTime.Now);

                    // CALLAZA_m_SetFile receives the folder, the built name and "xml", and its
                    // result is the full path used for every write below. Template "V1" with
                    // condition "A" gives a name of "V1_A_" followed by the date extension.
                    string OutputFileName = callaza_i_clsBussiness.CALLAZA_m_SetFile(callaza_i_sOutputDirPath, callaza_i_sOutputFileName, "xml");

                    // An empty path from CALLAZA_m_SetFile means nothing is written.
                    if (OutputFileName != "")
                    {
                        // Splits the full path at its last backslash into the folder, with its
                        // trailing backslash, and the file name.
                        callaza_i_sOutputDirPath = OutputFileName.Substring(0, OutputFileName.LastIndexOf("\\") + 1);
                        // Removing the folder text from the full path leaves the bare file name,
                        // which is passed with the folder to CALLAZA_m_GetTemplateString.
                        callaza_i_sOutputFileName = OutputFileName.Replace(callaza_i_sOutputDirPath, "");

                        // Indentation is on. The same encoding choice, callaza_i_Encoding when set
                        // and otherwise callaza_i_EncodingDefault, is made for writing, reading
                        // back and saving, so all three steps use one encoding.
                        System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
                        settings.Indent = true;
                        if (callaza_i_Encoding != null)
                        {
                            settings.Encoding = callaza_i_Encoding;
                        }
                        else
                        {
                            settings.Encoding = callaza_i_EncodingDefault;
                        }

                        // The dataset is written first, then read back as text for the edits
                        // below, then saved again.
                        using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(OutputFileName, settings))
                        {
                            // The using block closes the writer before the file is read back, so
                            // the text read below holds the complete document.
                            callaza_a_dsVykaz.WriteXml(writer);
                        }

                        if (callaza_i_Encoding != null)
                        {
                            // The written file is loaded into callaza_i_sTemplateString, and every
                            // edit below works on that string only.
                            callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_i_sOutputFileName, callaza_i_sOutputDirPath, ReportType.Xml2, callaza_i_Encoding, true);
                        }
                        else
                        {
                            callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_i_sOutputFileName, callaza_i_sOutputDirPath, ReportType.Xml2, callaza_i_EncodingDefault, true);
                        }

                        // Removes the dataset's root element: the bare opening tag, an opening tag
                        // with attributes up to its next ">", the closing tag and the self-closing
                        // form. The child elements then stand at top level.
                        if (callaza_a_bDataSetNameRemove)
                        {
                            // Tag removal is plain text replacement, so each exact form is removed
                            // wherever it appears in the document.
                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("<" + callaza_a_dsVykaz.DataSetName + ">", "");
                            // The test is > 0, so an occurrence at index 0 is left in place.
                            if (callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName) > 0)
                            {
                                // Takes the text from the first "<" plus the dataset name up to
                                // the next ">", inclusive, such as an opening tag that carries
                                // attributes. Replace then removes every copy of that exact text.
                                callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_i_sTemplateString.Substring(callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName)
                                    , (callaza_i_sTemplateString.IndexOf(">", callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName)) - callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName)) + 1)
                                    , "");
                            }
                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("</" + callaza_a_dsVykaz.DataSetName + ">", "");
                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("<" + callaza_a_dsVykaz.DataSetName + "/>", "");
                        }

                        //presunie element <Obdobie> pred element <Nazov>
                        if (callaza_a_iParam == 1)
                        {
                            // Moves the whole Obdobie element in front of Nazov. Only the first
                            // occurrence of each is used. Both must exist, with Nazov first, or
                            // Substring throws.
                            System.String Nazov = "Nazov";
                            System.String Obdobie = "Obdobie";
                            // Each offset is the first match of its tag. IndexOf gives −1 when a
                            // tag is absent.
                            int offsetNazov = callaza_i_sTemplateString.IndexOf("<" + Nazov);
                            int offsetObdobie = callaza_i_sTemplateString.IndexOf("<" + Obdobie);
                            // "</Obdobie>" is Obdobie.Length + 3 = 10 characters, so
                            // endOffsetObdobie points just past its ">".
                            int endOffsetObdobie = callaza_i_sTemplateString.IndexOf("</" + Obdobie) + Obdobie.Length + 3;

                            // Obdobie now holds the element's full text rather than its name.
                            Obdobie = callaza_i_sTemplateString.Substring(offsetObdobie, endOffsetObdobie - offsetObdobie);

                            callaza_i_sTemplateString = callaza_i_sTemplateString.Substring(0, offsetNazov - 1) + Obdobie
                                + callaza_i_sTemplateString.Substring(offsetNazov, offsetObdobie - (offsetNazov + 1)) + callaza_i_sTemplateString.Substring(endOffsetObdobie + 1);
                        }

                        if (callaza_i_Encoding != null)
                        {
                            // Overwrites the file written above with the edited text, using the
                            // encoding chosen there.
                            CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, OutputFileName, callaza_i_Encoding);
                        }
                        else
                        {
                            CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, OutputFileName, callaza_i_EncodingDefault);
                        }
                    }
                }
                else
                {
                    // A missing folder only shows a message; nothing is written and no exception
                    // is raised.
                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár " + callaza_i_sOutputDirPath + " neexistuje!", 1, "", "", "");
                }
            }
            catch (System.Exception Ex)
            {
                // Every failure is rethrown with only its message, prefixed by the method name.
                // The original exception is not attached.
                throw new System.Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujXMLFromDataSet :: " + Ex.Message);
            }
            finally
            {
                // Runs on success, on failure and when the folder is missing. The map is null only
                // if the folder check failed before it was created.
                if (callaza_tmp_dsMAP != null)
                {
                    callaza_tmp_dsMAP.Dispose();
                }
            }
        }
        #endregion
    }
}
