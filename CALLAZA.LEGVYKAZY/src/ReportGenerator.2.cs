/*
 * Fills the items, grids and matrixes of an SAP Business One form from a report XML file, using a
 * template map XML that says which table and column of the report feeds which form item.
 * CALLAZA_m_LoadVykaz2x reads both files into DataSets and checks that the report matches the
 * expected namespace or table. It then makes two passes over the map: the first sets plain item
 * values, and the second refills the grids and matrixes row by row. The CALLAZA_m_GenerujVykaz
 * overloads form a chain, each adding one default argument and forwarding to the next overload,
 * which takes one more parameter.
 */
using System;
using System.Data;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using System.Collections;
using System.IO.Compression;

namespace CALLAZA.LEGVYKAZY
{
    public partial class ReportGenerator
    {
        /// <summary>
        /// Neither the success path nor the method's start freezes the form; it only calls
        /// Freeze(false) on the mismatch and exception paths. The map must hold the table named by
        /// callaza_i_sTableMAP, or the first column check throws and ends in the catch's message
        /// box.
        /// </summary>
        public void CALLAZA_m_LoadVykaz2x(CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sFileNamePathXml, string callaza_a_sNamespace, string callaza_a_sTableName)
        {
            // These are declared before the try so that the finally block can dispose whichever
            // DataSets were created before a failure.
            DataSet callaza_l_dsVykaz = null;
            DataSet callaza_l_dsMap = null;
            DataRow[] callaza_l_drD = null;

            try
            {
                callaza_l_dsVykaz = new DataSet();
                // ReadXml infers the schema from the file, so nested elements become child tables
                // linked by relations named Parent_Child and by Parent_Id key columns. The
                // parent-relation lookup and the "_Id is not null" filter below rely on that
                // naming.
                callaza_l_dsVykaz.ReadXml(callaza_a_sFileNamePathXml);

                callaza_l_dsMap = new DataSet();
                // The map path is plain string concatenation, so the templates directory value
                // must already end with any separator it needs.
                callaza_l_dsMap.ReadXml(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath + callaza_a_sTemplateName + callaza_i_sMapExtension);

                // Both tests use the non-short-circuit &. The != "" checks are needed because
                // IndexOf("") returns 0, which would let an empty namespace match any report.
                // Either a namespace match or the presence of the named table is enough to accept
                // the file.
                if (((callaza_l_dsVykaz.Namespace.IndexOf(callaza_a_sNamespace) != -1 & callaza_a_sNamespace != "")
                    || (callaza_l_dsVykaz.Tables.Contains(callaza_a_sTableName) & callaza_a_sTableName != "")))
                {
                    string callaza_l_sName = "";
                    object callaza_l_oValue = null;
                    string callaza_l_sOutValue = "";
                    string callaza_l_sTable = "";
                    string callaza_l_sAttr = "";
                    string callaza_l_sSboColumn = "";
                    string callaza_l_sSboRow = "";
                    string callaza_l_sParentRelation = "";
                    // "-1" means no specific row was requested. Later code either takes the first
                    // matching row or row 0.
                    string callaza_l_sRowId = "-1";
                    int callaza_l_iAttr = -1;
                    string callaza_l_sTableP = "";

                    // Each optional map column is checked once, here. If a column is missing, its
                    // feature is off for every map row, and the matching callaza_l_bIs flag is
                    // reset at the start of each row.
                    bool callaza_l_bRadioBtn = callaza_l_dsMap.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColRadioBtn);
                    bool callaza_l_bIsRadioBtn = false;
                    bool callaza_l_bDate = callaza_l_dsMap.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColDate);
                    bool callaza_l_bIsDate = false;
                    bool callaza_l_bFormat = callaza_l_dsMap.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColFormat);
                    bool callaza_l_bIsFormat = false;
                    string callaza_l_sFormat = "";
                    bool callaza_l_bNoLoad = callaza_l_dsMap.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColNoLoad);
                    bool callaza_l_bIsNoLoad = false;
                    bool callaza_l_bStartChar = callaza_l_dsMap.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColStartChar);
                    bool callaza_l_bIsStartChar = false;
                    int callaza_l_iStartChar = -1;
                    bool callaza_l_bParentRelation = callaza_l_dsMap.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColParentRelation);
                    bool callaza_l_bRowId = callaza_l_dsMap.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColRowId);
                    bool callaza_l_bIsSboGrid = callaza_l_dsMap.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColIsSboGrid);
                    bool callaza_l_bIsSboMatrix = callaza_l_dsMap.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColIsSboMatrix);
                    bool callaza_l_bCharForFunction = callaza_l_dsMap.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColCharForFunction);
                    bool callaza_l_bCharForFunction_ToUpper = false;
                    string callaza_l_sCharForFunction = "";
                    int callaza_l_iRowCount = -1;
                    string callaza_l_sFilter = "";

                    // This pass skips rows flagged 'Y' as grid or matrix items, because the second
                    // pass fills those. With both columns present the filter reads
                    // "ISNULL(grid,'')<>'Y' AND ISNULL(matrix,'')<>'Y' AND
                    // ISNULL(dsTable,'')<>''".
                    callaza_l_sFilter = ((callaza_l_bIsSboGrid) ? "ISNULL(" + callaza_i_sColIsSboGrid + ",'')<>'Y' AND " : "");
                    callaza_l_sFilter += ((callaza_l_bIsSboMatrix) ? "ISNULL(" + callaza_i_sColIsSboMatrix + ",'')<>'Y' AND " : "");

                    foreach (DataRow callaza_l_rowItem in callaza_l_dsMap.Tables[callaza_i_sTableMAP].Select(callaza_l_sFilter + "ISNULL(dsTable,'')<>''"))
                    {
                        // The sboItem value is the key into the form's item collection. An item
                        // the form does not hold fails at the assignment and stops the whole load
                        // in the outer catch.
                        callaza_l_sName = callaza_l_rowItem[callaza_i_sColSboItem].ToString();
                        callaza_l_bIsNoLoad = false;
                        // A NoLoad row is never read from the report. The else branch at the end
                        // of this loop clears its item to "".
                        if (callaza_l_bNoLoad && callaza_l_rowItem[callaza_i_sColNoLoad].ToString() == "Y")
                            callaza_l_bIsNoLoad = true;
                        if (!callaza_l_bIsNoLoad)
                        {
                            callaza_l_bIsStartChar = false;
                            callaza_l_iStartChar = -1;
                            if (callaza_l_bStartChar && callaza_l_rowItem[callaza_i_sColStartChar].ToString() != "")
                            {
                                callaza_l_bIsStartChar = true;
                                // The start position counts from 1, because it is applied later as
                                // Substring(start - 1). For example, 3 turns "ABCDE" into "CDE".
                                callaza_l_iStartChar = callaza_i_clsBussiness.CALLAZA_m_ParseInt(callaza_l_rowItem[callaza_i_sColStartChar].ToString());
                            }

                            callaza_l_bCharForFunction_ToUpper = false;
                            callaza_l_sCharForFunction = "";
                            // Any non-empty value in this column sets the flag. Only the value "S"
                            // changes behaviour: it turns off the start-position cut below.
                            if (callaza_l_bCharForFunction && callaza_l_rowItem[callaza_i_sColCharForFunction].ToString() != "")
                            {
                                callaza_l_bCharForFunction_ToUpper = true;
                                callaza_l_sCharForFunction = callaza_l_rowItem[callaza_i_sColCharForFunction].ToString();
                            }

                            callaza_l_bIsRadioBtn = false;
                            if (callaza_l_bRadioBtn && callaza_l_rowItem[callaza_i_sColRadioBtn].ToString() == "Y")
                                callaza_l_bIsRadioBtn = true;
                            callaza_l_sTable = callaza_l_rowItem[callaza_i_sColTable].ToString();
                            callaza_l_sAttr = callaza_l_rowItem[callaza_i_sColAttr].ToString();
                            // A numeric attr is used as a column index. If parsing fails it falls
                            // back to -1, and the text is then used as a column name.
                            try
                            {
                                callaza_l_iAttr = int.Parse(callaza_l_sAttr);
                            }
                            catch
                            {
                                callaza_l_iAttr = -1;
                            }

                            callaza_l_sParentRelation = "";
                            if (callaza_l_bParentRelation)
                                callaza_l_sParentRelation = callaza_l_rowItem[callaza_i_sColParentRelation].ToString();

                            // An empty rowId is treated like a missing column, so both mean "no
                            // specific row".
                            callaza_l_sRowId = "-1";
                            if (callaza_l_bRowId)
                            {
                                callaza_l_sRowId = callaza_l_rowItem[callaza_i_sColRowId].ToString();
                                callaza_l_sRowId = (callaza_l_sRowId == "") ? "-1" : callaza_l_sRowId;
                            }

                            // A numeric attr is a column position; anything else is a column name.
                            // A dsTable missing from the report file leaves the item as it is.
                            if (callaza_l_dsVykaz.Tables.Contains(callaza_l_sTable) && (callaza_l_dsVykaz.Tables[callaza_l_sTable].Columns.Contains(callaza_l_sAttr) | callaza_l_iAttr > -1))
                            {
                                // With a parent relation, only rows that have a parent through
                                // that relation are counted, starting from 0. A rowId of 2 picks
                                // the third such row, and -1 picks the first. If no row qualifies,
                                // the value stays "" and the item is cleared.
                                if (callaza_l_sParentRelation != "")
                                {
                                    callaza_l_oValue = "";
                                    callaza_l_iRowCount = -1;
                                    foreach (DataRow row in callaza_l_dsVykaz.Tables[callaza_l_sTable].Rows)
                                    {
                                        if (row.GetParentRows(callaza_l_sParentRelation).Length > 0)
                                        {
                                            callaza_l_iRowCount++;
                                            // rowId is parsed again on each check. A non-numeric
                                            // rowId throws here and stops the rest of the load in
                                            // the outer catch.
                                            if (int.Parse(callaza_l_sRowId) > -1)
                                            {
                                                if (callaza_l_iRowCount == int.Parse(callaza_l_sRowId))
                                                {
                                                    if (callaza_l_iAttr > -1)
                                                        callaza_l_oValue = row[callaza_l_iAttr].ToString();
                                                    else
                                                        callaza_l_oValue = row[callaza_l_sAttr].ToString();
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                if (callaza_l_iAttr > -1)
                                                    callaza_l_oValue = row[callaza_l_iAttr].ToString();
                                                else
                                                    callaza_l_oValue = row[callaza_l_sAttr].ToString();
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Without a relation, rowId indexes the table's rows directly
                                    // and -1 means row 0. An empty table, or a rowId beyond the
                                    // last row, throws into the outer catch.
                                    if (int.Parse(callaza_l_sRowId) > -1)
                                    {
                                        if (callaza_l_iAttr > -1)
                                            callaza_l_oValue = callaza_l_dsVykaz.Tables[callaza_l_sTable].Rows[int.Parse(callaza_l_sRowId)][callaza_l_iAttr].ToString();
                                        else
                                            callaza_l_oValue = callaza_l_dsVykaz.Tables[callaza_l_sTable].Rows[int.Parse(callaza_l_sRowId)][callaza_l_sAttr].ToString();
                                    }
                                    else
                                    {
                                        if (callaza_l_iAttr > -1)
                                            callaza_l_oValue = callaza_l_dsVykaz.Tables[callaza_l_sTable].Rows[0][callaza_l_iAttr].ToString();
                                        else
                                            callaza_l_oValue = callaza_l_dsVykaz.Tables[callaza_l_sTable].Rows[0][callaza_l_sAttr].ToString();
                                    }
                                }

                                // An empty cell clears the form item instead of leaving its
                                // previous value in place.
                                if (!string.IsNullOrEmpty(callaza_l_oValue.ToString()))
                                {
                                    if (callaza_l_bIsRadioBtn)
                                    {
                                        // Option rows are the map row's children through the
                                        // relation that ReadXml names MAP_option-table, and they
                                        // are taken in document order. The value becomes the
                                        // 1-based position of the first matching outValue: with
                                        // options "A", "B", "C", the value "B" becomes 2. With no
                                        // match, the original text is kept.
                                        DataRow[] callaza_l_rowOption = callaza_l_rowItem.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
                                        int callaza_l_iOption = 0;
                                        if (callaza_l_rowOption.GetLength(0) > 0)
                                        {
                                            callaza_l_iOption = 0;
                                            callaza_i_sValue = "";
                                            foreach (DataRow callaza_l_optionItem in callaza_l_rowOption)
                                            {
                                                callaza_l_sOutValue = callaza_l_optionItem[callaza_i_sColOutValue].ToString();
                                                callaza_l_iOption++;
                                                if (callaza_l_oValue.ToString() == callaza_l_sOutValue)
                                                {
                                                    callaza_l_oValue = callaza_l_iOption;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    else if (callaza_l_bIsStartChar & callaza_l_iStartChar > 0)
                                    {
                                        if (!callaza_l_bCharForFunction_ToUpper || (callaza_l_bCharForFunction_ToUpper && callaza_l_sCharForFunction != "S"))
                                            callaza_l_oValue = callaza_l_oValue.ToString().Substring(callaza_l_iStartChar - 1);
                                    }

                                    // Every branch above leaves either text or a 1-based option
                                    // number. Both are written as a string.
                                    callaza_a_clsForm.CALLAZA_p_Items[callaza_l_sName].CALLAZA_p_Value = callaza_l_oValue.ToString();
                                }
                                else
                                {
                                    callaza_a_clsForm.CALLAZA_p_Items[callaza_l_sName].CALLAZA_p_Value = "";
                                }
                            }
                        }
                        else
                        {
                            callaza_a_clsForm.CALLAZA_p_Items[callaza_l_sName].CALLAZA_p_Value = "";
                        }
                    }

                    // The second pass runs only when the map has at least one of the grid or
                    // matrix columns, even if no row is flagged.
                    if (callaza_l_bIsSboGrid | callaza_l_bIsSboMatrix)
                    {
                        // The table maps each item name to "G" or "M", so an item that appears in
                        // several map rows is handled once. If only the matrix column exists,
                        // every item is "M". If the grid column exists, any item whose first row
                        // is not grid 'Y' counts as a matrix. Hashtable enumeration order is
                        // unspecified, so the items are filled in no fixed order.
                        Hashtable callaza_l_htGridMatrixItems = new Hashtable();
                        callaza_l_iRowCount = 0;

                        // With both columns present the filter is "(grid='Y' OR matrix='Y') AND
                        // ISNULL(dsTable,'')<>''". With only one column, the OR part is left out.
                        callaza_l_sFilter = ((callaza_l_bIsSboGrid) ? callaza_i_sColIsSboGrid + "='Y'" : "");
                        callaza_l_sFilter += ((callaza_l_bIsSboMatrix) ? ((callaza_l_sFilter.Length > 0) ? " OR " : "") + callaza_i_sColIsSboMatrix + "='Y'" : "");

                        foreach (DataRow callaza_l_rowItem in callaza_l_dsMap.Tables[callaza_i_sTableMAP].Select("(" + callaza_l_sFilter + ") AND ISNULL(dsTable,'')<>''"))
                        {
                            callaza_l_sName = callaza_l_rowItem[callaza_i_sColSboItem].ToString();
                            if (!callaza_l_htGridMatrixItems.ContainsKey(callaza_l_sName))
                            {
                                if (callaza_l_bIsSboGrid)
                                    callaza_l_htGridMatrixItems.Add(callaza_l_sName, (callaza_l_rowItem[callaza_i_sColIsSboGrid].ToString() == "Y" ? "G" : "M"));
                                else
                                    callaza_l_htGridMatrixItems.Add(callaza_l_sName, "M");
                            }
                        }

                        // Both targets are reused across items. The matrix reference is set only
                        // for "M" items.
                        SAPbouiCOM.DataTable callaza_l_objSboDataTable = null;
                        CALLAZA.Base.Form.CALLAZA_Matrix callaza_l_objMatrixQuery = null;
                        foreach (DictionaryEntry callaza_l_itemGridMatrix in callaza_l_htGridMatrixItems)
                        {
                            callaza_l_sName = callaza_l_itemGridMatrix.Key.ToString();
                            if (callaza_l_itemGridMatrix.Value.ToString() == "M")
                                callaza_l_objMatrixQuery = callaza_a_clsForm.CALLAZA_p_Matrixes[callaza_l_sName];
                            // This collects every map row for the item, including rows with an
                            // empty dsTable. Those rows skip the fill below, because the report
                            // holds no table with that name.
                            foreach (DataRow callaza_l_rowItem in callaza_l_dsMap.Tables[callaza_i_sTableMAP].Select("sboItem='" + callaza_l_sName + "'"))
                            {
                                callaza_l_sTable = callaza_l_rowItem[callaza_i_sColTable].ToString();
                                if (callaza_l_itemGridMatrix.Value.ToString() == "G")
                                {
                                    // For a grid, this block runs once for each map row of the
                                    // item. It looks up the form data table named by that row's
                                    // dsTable, empties it and restarts the row counter, so each
                                    // run rebuilds the whole table.
                                    callaza_l_objSboDataTable = callaza_a_clsForm.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sTable);
                                    callaza_l_objSboDataTable.Rows.Clear();
                                    callaza_l_iRowCount = 0;
                                }
                                if (callaza_l_dsVykaz.Tables.Contains(callaza_l_sTable))
                                {
                                    callaza_l_sTableP = "";
                                    // The parent-table column is optional. When it holds a table
                                    // name, only rows nested under that parent are kept, which are
                                    // those whose ReadXml-added Parent_Id key is set.
                                    if (callaza_l_rowItem.Table.Columns.Contains(callaza_i_sColTableP))
                                        callaza_l_sTableP = callaza_l_rowItem[callaza_i_sColTableP].ToString();

                                    callaza_l_drD = null;
                                    if (callaza_l_sTableP != "")
                                    {
                                        callaza_l_drD = callaza_l_dsVykaz.Tables[callaza_l_sTable].Select(callaza_l_sTableP + "_Id is not null");
                                    }
                                    else
                                    {
                                        // "''=''" is always true, so every row of the report table
                                        // is selected.
                                        callaza_l_drD = callaza_l_dsVykaz.Tables[callaza_l_sTable].Select("''=''");
                                    }

                                    foreach (DataRow callaza_l_row in callaza_l_drD)
                                    {
                                        // Each report row adds one row to the grid. The counter
                                        // then holds that new row's index for SetValue.
                                        if (callaza_l_itemGridMatrix.Value.ToString() == "G")
                                            callaza_l_objSboDataTable.Rows.Add(1);
                                        // This fills every column mapped to the same report table
                                        // and item from the current report row.
                                        foreach (DataRow callaza_l_rowItemMap in callaza_l_dsMap.Tables[callaza_i_sTableMAP].Select("dsTable='" + callaza_l_sTable + "' and sboItem='" + callaza_l_sName + "'"))
                                        {
                                            callaza_l_bIsDate = false;
                                            if (callaza_l_bDate && callaza_l_rowItemMap[callaza_i_sColDate].ToString() == "Y")
                                                callaza_l_bIsDate = true;
                                            callaza_l_bIsFormat = false;
                                            callaza_l_sFormat = "";
                                            // A format is only used for columns marked as dates.
                                            // On other columns it is ignored.
                                            if (callaza_l_bFormat & callaza_l_bIsDate && callaza_l_rowItemMap[callaza_i_sColFormat].ToString() != "")
                                            {
                                                callaza_l_bIsFormat = true;
                                                callaza_l_sFormat = callaza_l_rowItemMap[callaza_i_sColFormat].ToString();
                                            }
                                            callaza_l_sAttr = callaza_l_rowItemMap[callaza_i_sColAttr].ToString();
                                            try
                                            {
                                                callaza_l_iAttr = int.Parse(callaza_l_sAttr);
                                            }
                                            catch
                                            {
                                                callaza_l_iAttr = -1;
                                            }
                                            callaza_l_sSboColumn = callaza_l_rowItemMap[callaza_i_sColSboColumn].ToString();
                                            callaza_l_sSboRow = callaza_l_rowItemMap[callaza_i_sColSboRow].ToString();
                                            // The same rule as the first pass applies: a numeric
                                            // attr is a column index, otherwise the attr names a
                                            // column. If neither matches, the cell is left
                                            // untouched.
                                            if ((callaza_l_row.Table.Columns.Contains(callaza_l_sAttr) | callaza_l_iAttr > -1))
                                            {
                                                if (callaza_l_iAttr > -1)
                                                    callaza_l_oValue = callaza_l_row[callaza_l_iAttr];
                                                else
                                                    callaza_l_oValue = callaza_l_row[callaza_l_sAttr];

                                                if (!string.IsNullOrEmpty(callaza_l_oValue.ToString()))
                                                {
                                                    if (callaza_l_bIsDate)
                                                    {
                                                        if (callaza_l_bIsFormat)
                                                        {
                                                            // With a format, the text is parsed with it and cast
                                                            // to DateTime. Without one, the general parser is
                                                            // used. In both cases the grid receives a date
                                                            // object, while the matrix receives its ToString
                                                            // text.
                                                            callaza_l_oValue = (DateTime)callaza_i_clsBussiness.CALLAZA_m_ParseDateTime(callaza_l_oValue.ToString(), callaza_l_sFormat);
                                                        }
                                                        else
                                                        {
                                                            callaza_l_oValue = callaza_i_clsBussiness.CALLAZA_m_ParseDateTime(callaza_l_oValue.ToString());
                                                        }
                                                    }
                                                }
                                                // For a matrix, the target row comes from the map's
                                                // sboRow, not from the report-row counter. A sboRow
                                                // that is not numeric throws into the outer catch.
                                                if (callaza_l_itemGridMatrix.Value.ToString() == "M")
                                                    callaza_l_objMatrixQuery.CALLAZA_m_SetCellValue(callaza_l_sSboColumn, int.Parse(callaza_l_sSboRow), callaza_l_oValue.ToString());
                                                else
                                                    callaza_l_objSboDataTable.SetValue(callaza_l_sSboColumn, callaza_l_iRowCount, callaza_l_oValue);
                                            }
                                        }
                                        // The counter advances once per report row for both kinds
                                        // of target. Only the grid branch resets it.
                                        callaza_l_iRowCount++;
                                    }
                                }
                            }
                        }
                    }

                }
                else
                {
                    // The form is unfrozen before the message box. The box shows the localized
                    // error text followed by the expected namespace.
                    callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_03");
                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_a_sNamespace + "!");
                }
            }
            catch (Exception ex)
            {
                // A failure at any point stops the remaining items. Values already written to the
                // form stay as they are.
                callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("LoadVykaz2 :: " + ex.Message);
            }
            finally
            {
                // Both DataSets are released whether the load succeeded, was rejected or threw.
                if (callaza_l_dsVykaz != null)
                {
                    callaza_l_dsVykaz.Dispose();
                }
                if (callaza_l_dsMap != null)
                {
                    callaza_l_dsMap.Dispose();
                }
            }
        }

        /// <summary>
        /// This supplies the defaults: TVJ "", and true for both the diacritical and the new-thread
        /// flags.
        /// </summary>
        public void CALLAZA_m_GenerujVykaz(ReportType callaza_a_eTypVykazu, CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir)
        {
            try
            {
                CALLAZA_m_GenerujVykaz(callaza_a_eTypVykazu, callaza_a_clsForm, callaza_a_sTemplateName, callaza_a_sTemplateDir, callaza_a_sOutputDir, "", true, true);
            }
            catch (Exception ex)
            {
                // Only the inner exception's message is carried into the new exception. Its type
                // and stack trace are not attached.
                throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykaz :: " + ex.Message);
            }
        }

        /// <summary>
        /// This keeps the given TVJ and sets both boolean flags to true.
        /// </summary>
        public void CALLAZA_m_GenerujVykaz(ReportType callaza_a_eTypVykazu, CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, string callaza_a_sTVJ)
        {
            try
            {
                CALLAZA_m_GenerujVykaz(callaza_a_eTypVykazu, callaza_a_clsForm, callaza_a_sTemplateName, callaza_a_sTemplateDir, callaza_a_sOutputDir, callaza_a_sTVJ, true, true);
            }
            catch (Exception ex)
            {
                throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykaz :: " + ex.Message);
            }
        }

        /// <summary>
        /// This keeps the given diacritical flag and sets the new-thread flag to true.
        /// </summary>
        public void CALLAZA_m_GenerujVykaz(ReportType callaza_a_eTypVykazu, CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, string callaza_a_sTVJ, bool callaza_a_bPrepareDiacritical)
        {
            try
            {
                CALLAZA_m_GenerujVykaz(callaza_a_eTypVykazu, callaza_a_clsForm, callaza_a_sTemplateName, callaza_a_sTemplateDir, callaza_a_sOutputDir, callaza_a_sTVJ, callaza_a_bPrepareDiacritical, true);
            }
            catch (Exception ex)
            {
                throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykaz :: " + ex.Message);
            }
        }

        /// <summary>
        /// The last flag is passed on as false, so the next overload receives every argument
        /// explicitly.
        /// </summary>
        public void CALLAZA_m_GenerujVykaz(ReportType callaza_a_eTypVykazu, CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, string callaza_a_sTVJ, bool callaza_a_bPrepareDiacritical, bool callaza_a_sNewThread)
        {
            try
            {
                CALLAZA_m_GenerujVykaz(callaza_a_eTypVykazu, callaza_a_clsForm, callaza_a_sTemplateName, callaza_a_sTemplateDir, callaza_a_sOutputDir, callaza_a_sTVJ, callaza_a_bPrepareDiacritical, callaza_a_sNewThread, false);
            }
            catch (Exception ex)
            {
                // Each overload wraps its own message, so an error passed through the chain gets
                // the same prefix once per level.
                throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykaz :: " + ex.Message);
            }
        }
    }
}
