using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CrystalDecisions.CrystalReports.Engine;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_Vykazy
    {
        // *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** ***
        // *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** ***
        // *** *** *** GENEROVANIE VYKAZU V FORMATE XML - POMOCOU MAPOVACIEHO SUBORU I. ***
        /// <summary>
        /// Vyplni vykaz (vyplnene riadky) podla mapovacieho suboru
        /// </summary>
        /// <param name="callaza_a_clsForm">Formular so zdrojovymi udajmi pre vypis</param>
        /// <param name="callaza_a_sTemplateName">Nazov mapovacieho suboru</param>
        public void CALLAZA_m_GenerujXMLFromDataSet5(CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, DataSet callaza_a_dsVykaz, DataTable callaza_a_dtKonstanty, bool callaza_a_bNullRow, string callaza_a_sCondValue, bool callaza_a_bDataSetNameRemove, int callaza_a_iParam)
        {
            // Declared outside the try block so the finally clause can dispose it even when
            // reading the map file fails.
            DataSet callaza_l_dsMap = null; // Dataset s mapovanim
            string fdf_sFdfOptionValue = "";
            // Cache of matrix and grid contents, one table per item UID used as the table name.
            // Each source is read once per call, and later map rows for the same UID read from
            // this copy instead of from the form.
            DataSet callaza_l_dsMatrix = new DataSet("Matrix");
            // The instance fields are cleared before anything else, so if the method stops early
            // they hold empty strings rather than values left from an earlier call.
            this.callaza_i_sTemplateDirPath = "";
            this.callaza_i_sOutputDirPath = "";
            this.callaza_i_sDateExtension = "";
            this.callaza_i_sYearMonthExtension = "";
            this.callaza_i_sOutputFileName = "";
            this.callaza_i_sValue = "";
            this.callaza_i_sTemplateString = "";

            try
            {
                this.callaza_i_sTemplateDirPath = callaza_a_sTemplateDir;

                // The directory from the business settings takes precedence; the caller's output
                // directory is used only when that call returns an empty string.
                this.callaza_i_sOutputDirPath = callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();

                //Ak nie je definovany adresar v nastaveni, pouzije sa default
                if (this.callaza_i_sOutputDirPath == "") this.callaza_i_sOutputDirPath = callaza_a_sOutputDir;

                // When the directory is missing, nothing is read or written; the else branch at
                // the end only shows a message box, and the method returns normally.
                if (this.callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(this.callaza_i_sOutputDirPath) == true)
                {
                    this.callaza_i_sDateExtension = this.CALLAZA_m_GetDateExtension(DateTime.Now);
                    this.callaza_i_sYearMonthExtension = this.CALLAZA_m_GetDateExtension(DateTime.Now, "110");
                    // The template name is the stem of the output file name; the condition value
                    // and a date extension are appended after all rows are built.
                    this.callaza_i_sOutputFileName = callaza_a_sTemplateName;

                    // *100*  Nacitanie Datasetu z mapovaciho suboru
                    callaza_l_dsMap = new DataSet();
                    // The path is a plain concatenation of directory, template name and map
                    // extension, so the template directory must already end with a path separator.
                    callaza_l_dsMap.ReadXml(this.callaza_i_sTemplateDirPath + callaza_a_sTemplateName + this.callaza_i_sMapExtension);

                    //Odstranenie podmienenych zaznamov
                    if (callaza_l_dsMap.Tables[this.callaza_i_sTableMAP].Columns.Contains(this.callaza_i_sColCondCheck) && callaza_l_dsMap.Tables[this.callaza_i_sTableMAP].Columns.Contains(this.callaza_i_sColCondValue))
                    {
                        // Select returns an array, so rows can be deleted inside the loop.
                        // Example: with condition value A, a row marked Y with value B is deleted,
                        // a row marked Y with value A stays, and rows not marked Y stay. Deleted
                        // rows no longer match the later Select calls on this table.
                        foreach (DataRow drMap in callaza_l_dsMap.Tables[callaza_i_sTableMAP].Select(this.callaza_i_sColCondCheck + "='Y' AND " + this.callaza_i_sColCondValue + "<>'" + callaza_a_sCondValue + "'"))
                        {
                            drMap.Delete();
                        }
                    }

                    // These working values are declared outside the table and column loops, so any
                    // of them not reset per column or per map row carries over to the next one.
                    DataRow drowVykaz = null; // Riadok dat. vykazu
                    bool bHasValue = false;
                    bool bColFill = false;
                    string sCelkValue = "";
                    string sValueChecked = "";
                    string sValueNoChecked = "";
                    string sComDesc = "";
                    string sNum = "";
                    string sNumZero = "";   // Cislo - ak je nula tak ponechava nulu
                    string sNumNoDecimal = "";   // Cislo bez desatin
                    string sNumNoSign = "";   // Cislo bez znamienka (bez plus a m
                    string sDecSeparator = "";   // Oddelovac desatin
                    string sDecDigits = "";   // Pocet desatinnych znakov
                    string sNoEmptyString = "";   // Preskoci riadok, ak nie je zadany
                    string sDate = "";   // Datum
                    string sSboColumn = "";   // Stlpec zo zdrojovej Matrix
                    string sIsSboMatrix = "";   // Priznak, ze sa jedna o matrix
                    string sIsSboGrid = "";   // Priznak, ze sa jedna o grid
                    string sFormat = "";   // datumovy format XML fr. p. 2009
                    string sSboSTATIC = "";   // Ak sa jedna o StaticText nacitat Caption
                    string sSboRow = "";   // hodnota riadku

                    // The default date output uses this culture's short pattern: two-digit day and
                    // two-digit month separated by dots, then the four-digit year.
                    CultureInfo ciDeDE = new CultureInfo("de-DE");

                    // Nasejvanie do atributov, ktore default nepovolovali Null
                    // Musi byt povoleny PRED prvou transformaciou
                    ArrayList strTable = new ArrayList();
                    ArrayList strColumn = new ArrayList();

                    // NewRow leaves unmapped columns null, and Rows.Add would reject that for
                    // non-nullable columns. So nullability is relaxed on every table first and
                    // restored after all rows are added, on each column that no row left null.
                    foreach (DataTable dt in callaza_a_dsVykaz.Tables)
                    {
                        foreach (DataColumn dc in dt.Columns)
                        {
                            // Only columns that were non-nullable are recorded, so the restore
                            // loop cannot turn a column that already allowed nulls into a required
                            // one.
                            if (!dc.AllowDBNull)
                            {
                                strTable.Add(dt.TableName);
                                strColumn.Add(dc.ColumnName);
                                dc.AllowDBNull = true;
                            }
                        }
                    }

                    // LOOP: Tabulky do XML
                    foreach (DataTable dt in callaza_a_dsVykaz.Tables)
                    {
                        // At most one row per table is produced in each call. The row stays
                        // detached until Rows.Add further down, so if it is not added it is simply
                        // dropped.
                        drowVykaz = dt.NewRow();
                        // Set by any column that receives a value; together with
                        // callaza_a_bNullRow, it decides whether the row is added.
                        bHasValue = false;  // Riadok sa zaklada

                        // LOOP: Stlpce tabulky 
                        foreach (DataColumn dc in dt.Columns)
                        {
                            // Per-column reset. Settings such as sNoEmptyString and sDecDigits are
                            // reset only when a map row is read, not here.
                            bColFill = false;
                            sCelkValue = "";
                            sIsSboMatrix = "";
                            sIsSboGrid = "";

                            // Najdenie zaznamu v mapovacom subore
                            if (callaza_l_dsMap.Tables[callaza_i_sTableMAP].Select("dsTable='" + dt.TableName + "' AND dsAttr='" + dc.ColumnName + "'").GetLength(0) > 0)
                            {
                                // Several map rows for one column are processed in map order. For
                                // form items, their results are appended to sCelkValue, so rows
                                // giving AB and 12 yield AB12. Matrix and grid rows clear
                                // sCelkValue first, so each one overwrites the column and the last
                                // filled one remains.
                                foreach (DataRow drFRow in callaza_l_dsMap.Tables[callaza_i_sTableMAP].Select("dsTable='" + dt.TableName + "' AND dsAttr='" + dc.ColumnName + "'"))
                                {
                                    // Columns read here without an existence check, such as item,
                                    // radio button, check box, combo, number, no-decimal, no-sign
                                    // and SBO row, must exist in the map table, because the
                                    // DataRow indexer throws for an unknown column name.
                                    string sItemUID1 = drFRow[callaza_i_sColSboItem].ToString();
                                    string sTemplateValue1 = drFRow[callaza_i_sColTemplateValue].ToString();
                                    string sExtraSign1 = drFRow[callaza_i_sColExtraSign].ToString();
                                    string sRadioBtn = drFRow[callaza_i_sColRadioBtn].ToString();
                                    string sTxtCheckBox = drFRow[callaza_i_sColCheckBox].ToString();
                                    sValueChecked = "";
                                    // Optional settings: when the map table lacks the column,
                                    // IndexOf returns -1 and the setting stays an empty string.
                                    if (drFRow.Table.Columns.IndexOf(this.callaza_i_sColValueChecked) > -1) sValueChecked = drFRow[callaza_i_sColValueChecked].ToString();
                                    sValueNoChecked = "";
                                    if (drFRow.Table.Columns.IndexOf(this.callaza_i_sColValueNoChecked) > -1) sValueNoChecked = drFRow[callaza_i_sColValueNoChecked].ToString();
                                    sComDesc = drFRow[callaza_i_sColComboDesc].ToString();
                                    sNum = drFRow[callaza_i_sColNum].ToString();
                                    sNumZero = "";
                                    if (drFRow.Table.Columns.IndexOf(this.callaza_i_sColNumZero) > -1) sNumZero = drFRow[callaza_i_sColNumZero].ToString();
                                    sNumNoDecimal = drFRow[callaza_i_sColNumNoDecimal].ToString();
                                    sNumNoSign = drFRow[callaza_i_sColNumNoSign].ToString();
                                    sDecSeparator = "";
                                    if (drFRow.Table.Columns.IndexOf(this.callaza_i_sColDecSeparator) > -1) sDecSeparator = drFRow[callaza_i_sColDecSeparator].ToString();
                                    sDecDigits = "";
                                    if (drFRow.Table.Columns.IndexOf(this.callaza_i_sColDecDigits) > -1) sDecDigits = drFRow[callaza_i_sColDecDigits].ToString();
                                    sNoEmptyString = "";
                                    if (drFRow.Table.Columns.IndexOf(this.callaza_i_sColNoEmptyString) > -1) sNoEmptyString = drFRow[callaza_i_sColNoEmptyString].ToString();
                                    sDate = "";
                                    if (drFRow.Table.Columns.IndexOf(this.callaza_i_sColDate) > -1) sDate = drFRow[callaza_i_sColDate].ToString();
                                    sSboColumn = "";
                                    if (drFRow.Table.Columns.IndexOf(this.callaza_i_sColSboColumn) > -1) sSboColumn = drFRow[callaza_i_sColSboColumn].ToString();

                                    sSboRow = drFRow[callaza_i_sColSboRow].ToString();

                                    sIsSboMatrix = "";

                                    if (drFRow.Table.Columns.IndexOf(this.callaza_i_sColIsSboMatrix) > -1) sIsSboMatrix = drFRow[callaza_i_sColIsSboMatrix].ToString();
                                    sIsSboGrid = "";
                                    if (drFRow.Table.Columns.IndexOf(this.callaza_i_sColIsSboGrid) > -1) sIsSboGrid = drFRow[callaza_i_sColIsSboGrid].ToString();
                                    sSboSTATIC = "";
                                    if (drFRow.Table.Columns.IndexOf(this.callaza_i_sColSboSTATIC) > -1) sSboSTATIC = drFRow[callaza_i_sColSboSTATIC].ToString();
                                    sFormat = "";
                                    if (drFRow.Table.Columns.IndexOf(this.callaza_i_sColFormat) > -1) sFormat = drFRow[callaza_i_sColFormat].ToString();

                                    // bValue marks a value read directly from a form item; matrix
                                    // and grid rows leave it false and depend on a row index
                                    // instead.
                                    bool bValue = false;
                                    // Nacitanie hodnoty zo zdrojoveho objektu - kontrolu matrix vynechat !!!!
                                    if ((sIsSboMatrix != "Y") && (sIsSboGrid != "Y"))
                                    {
                                        bValue = true;
                                        // A map row flagged as static text takes the item's
                                        // caption; otherwise the item's current value is used.
                                        if (sSboSTATIC == "Y")
                                        {
                                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sItemUID1].CALLAZA_p_SboStaticText.Caption;
                                        }
                                        else
                                        {
                                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sItemUID1].CALLAZA_p_Value;
                                        }
                                    }
                                    // Nacitanie hodnoty z Matrix (Do inej datove struktury, ktoru potom priradime k matici) 
                                    else if ((sIsSboMatrix == "Y") && (callaza_l_dsMatrix.Tables.Contains(sItemUID1) == false))
                                    {
                                        if (callaza_a_clsForm.CALLAZA_p_Matrixes[sItemUID1].CALLAZA_m_RowsCount() > 0)
                                        {
                                            // The added table is renamed to the item UID right
                                            // after it is added, which is how the later lookups by
                                            // sItemUID1 find it.
                                            callaza_l_dsMatrix.Tables.Add(callaza_a_clsForm.CALLAZA_p_Matrixes[sItemUID1].CALLAZA_m_GetRecords());
                                            callaza_l_dsMatrix.Tables[callaza_l_dsMatrix.Tables.Count - 1].TableName = sItemUID1;
                                        }
                                        else
                                        {
                                            callaza_l_dsMatrix.Tables.Add(sItemUID1);
                                        }
                                    }
                                    // Nacitanie hodnoty z Grid (Do inej datove struktury, ktoru potom priradime k matici) 
                                    else if ((sIsSboGrid == "Y") && (callaza_l_dsMatrix.Tables.Contains(sItemUID1) == false))
                                    {
                                        // The grid is reached through the raw form's item
                                        // collection and read cell by cell, whereas a matrix is
                                        // copied by its wrapper in one call.
                                        SAPbouiCOM.Grid objSboGrid = (SAPbouiCOM.Grid)callaza_a_clsForm.CALLAZA_p_SboForm.Items.Item(sItemUID1).Specific;

                                        if (objSboGrid.Rows.Count > 0)
                                        {
                                            // Vytvorenie zoznamu indexov vsetkych riadkov
                                            ArrayList alRows = new ArrayList();
                                            // Indexes from 0 to Count-1 are collected, so every
                                            // grid row is copied in index order.
                                            int iRows = objSboGrid.Rows.Count;
                                            for (int iI = 0; iI < iRows; iI++) alRows.Add(iI);

                                            System.Data.DataTable tDTable = new System.Data.DataTable();

                                            try
                                            {
                                                // Vytvorenie struktury tabulky
                                                foreach (GridColumn gc in objSboGrid.Columns)
                                                {
                                                    // Table columns are named after each grid column's
                                                    // UniqueID, with its title as the caption, so the
                                                    // map's SBO column setting must hold the UniqueID.
                                                    // Columns added by name alone are string columns.
                                                    tDTable.Columns.Add(gc.UniqueID).Caption = gc.TitleObject.Caption;
                                                }
                                                // Naplnenie datovej struktury hodnotami
                                                foreach (int iRow in alRows)
                                                {
                                                    DataRow tDRow = tDTable.NewRow();
                                                    foreach (DataColumn tDColumn in tDTable.Columns)
                                                    {
                                                        // Each cell is read from the grid's data table by
                                                        // column UID and row index.
                                                        tDRow[tDColumn.ColumnName] = objSboGrid.DataTable.GetValue(tDColumn.ColumnName, iRow);
                                                    }
                                                    tDTable.Rows.Add(tDRow);
                                                }

                                                callaza_l_dsMatrix.Tables.Add(tDTable);
                                                callaza_l_dsMatrix.Tables[callaza_l_dsMatrix.Tables.Count - 1].TableName = sItemUID1;
                                            }
                                            catch (Exception e)
                                            {
                                                // The item UID goes into the message. The outer
                                                // catch then adds its own prefix, so the caller sees
                                                // both prefixes followed by the original message.
                                                throw new Exception("CALLAZA_m_GenerujXMLFromDataSet5 :: {" + sItemUID1 + "} " + e.Message);
                                            }
                                        }
                                        else
                                        {
                                            callaza_l_dsMatrix.Tables.Add(sItemUID1);
                                        }
                                    }

                                    // && binds tighter than ||, so this reads as: a form item
                                    // value, or a matrix or grid row that names a source row.
                                    // Matrix and grid map rows with an empty row setting only load
                                    // the cache and write nothing.
                                    if (bValue || (sIsSboMatrix == "Y" && sSboRow != "" || sIsSboGrid == "Y" && sSboRow != ""))
                                    {
                                        // ak existuju Sbo podklady zo zdrojovej matrix, tak pouzivam tie
                                        if (sIsSboMatrix == "Y")
                                        {
                                            bColFill = false;
                                            sCelkValue = "";
                                            // The row setting is a zero-based index into the
                                            // cached table, and the SBO column setting names a
                                            // column in it; for example, row 2 reads the third
                                            // row. Non-numeric text makes int.Parse throw.
                                            int iRow = int.Parse(sSboRow);
                                            callaza_i_sValue = callaza_l_dsMatrix.Tables[sItemUID1].Rows[iRow][sSboColumn].ToString();
                                        }
                                        // Ak existuju Sbo podklady zo zdrojovej Grid, tak pouzivam tie
                                        else if (sIsSboGrid == "Y")
                                        {
                                            bColFill = false;
                                            sCelkValue = "";
                                            int iRow = int.Parse(sSboRow);
                                            callaza_i_sValue = callaza_l_dsMatrix.Tables[sItemUID1].Rows[iRow][sSboColumn].ToString();
                                        }
                                        // Ak nie je hrodnota zadaná, tak preskakujeme na 
                                        // nasledujúcu hodnotu v prípade MATRIX a GRIDu
                                        else if ((sIsSboMatrix != "Y") && (sIsSboGrid != "Y"))
                                        {
                                            bValue = false;
                                        }

                                        // Only one transformation applies per map row, tried in
                                        // this order: radio button, check box, number, combo
                                        // description, date.
                                        if (sRadioBtn == "Y")
                                        {
                                            // The options are the child rows through the relation
                                            // named map table plus underscore plus option table,
                                            // which is the name ReadXml infers when option
                                            // elements are nested inside a map element.
                                            DataRow[] drFdfOptions = drFRow.GetChildRows(this.callaza_i_sTableMAP + "_" + this.callaza_i_sTableFdfOption);
                                            int iOptionCount = 0;
                                            int iOptionChecked = 0;
                                            // An empty value leaves iOptionChecked at 0, which
                                            // matches no option position.
                                            if (callaza_i_sValue != "") iOptionChecked = int.Parse(callaza_i_sValue);
                                            // The value is a one-based option position. Example:
                                            // value 2 with three options gives the output value of
                                            // the second option, while value 0 or 5 gives an empty
                                            // string. With no options, the number text is kept
                                            // unchanged.
                                            if (drFdfOptions.GetLength(0) > 0)
                                            {
                                                iOptionCount = 0;
                                                callaza_i_sValue = "";
                                                foreach (DataRow drFdfOption in drFdfOptions)
                                                {
                                                    fdf_sFdfOptionValue = drFdfOption[this.callaza_i_sColOutValue].ToString();
                                                    iOptionCount += 1;
                                                    if (iOptionChecked == iOptionCount)
                                                    {
                                                        callaza_i_sValue = fdf_sFdfOptionValue;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else if (sTxtCheckBox == "Y")
                                        {
                                            // A check box value of Y counts as checked. Custom
                                            // texts take precedence when either is set; an unset
                                            // one yields an empty string for its state.
                                            if ((sValueChecked != "") || (sValueNoChecked != ""))
                                            {
                                                if (callaza_i_sValue == "Y")
                                                {
                                                    callaza_i_sValue = sValueChecked;
                                                }
                                                else
                                                {
                                                    callaza_i_sValue = sValueNoChecked;
                                                }
                                            }
                                            else if (sNum == "Y")
                                            {
                                                // Without custom texts, a numeric check box becomes
                                                // 1 when checked and 0 otherwise.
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
                                                // Otherwise only Y is kept, and any other value,
                                                // such as N, becomes an empty string.
                                                callaza_i_sValue = "";
                                            }
                                        }

                                        else if (sNum == "Y")
                                        {
                                            if (callaza_i_sValue != "")
                                            {
                                                decimal dValue = 0;
                                                if (sIsSboGrid != "Y")
                                                {
                                                    // Form values are first normalised to a dot decimal,
                                                    // and the culture is switched to US before parsing.
                                                    // Grid values skip the normalisation and are parsed
                                                    // as they stand. The text kept in callaza_i_sValue
                                                    // is the normalised string, not the parsed decimal.
                                                    callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);
                                                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                                                    dValue = this.callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);
                                                }
                                                else
                                                {
                                                    dValue = this.callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);
                                                }

                                                // Zero is tested on the parsed decimal, so text like
                                                // 0.00 also counts as zero. It becomes an empty
                                                // string, or 0 when keeping zero is set.
                                                if (dValue == 0)
                                                {
                                                    if (sNumZero != "Y") callaza_i_sValue = "";
                                                    else callaza_i_sValue = "0";
                                                }
                                                else
                                                {
                                                    // Decimals are cut at the dot, not rounded: 12.75
                                                    // becomes 12. This branch does not apply the
                                                    // separator setting.
                                                    if (sNumNoDecimal == "Y")
                                                    {
                                                        int iPosition = callaza_i_sValue.IndexOf(".");
                                                        if (iPosition > -1) callaza_i_sValue = callaza_i_sValue.Substring(0, iPosition);
                                                    }
                                                    else
                                                    {
                                                        if (sDecDigits != "")
                                                        {
                                                            // Digits are cut or padded as text, without
                                                            // rounding. With iDigits 2, 12.345 becomes 12.34,
                                                            // 12.3 becomes 12.30 and 12 becomes 12.00.
                                                            int iDigits = Int32.Parse(sDecDigits);
                                                            int iLength = callaza_i_sValue.Length;
                                                            int iPosition = callaza_i_sValue.IndexOf(".");
                                                            // iLength - iPosition counts the dot plus the digits
                                                            // after it, so 12.34 gives 5 - 2 = 3 > 2 and is cut
                                                            // to its own length, staying unchanged.
                                                            if (iPosition > -1 && (iLength - iPosition) > iDigits)
                                                            {
                                                                callaza_i_sValue = callaza_i_sValue.Substring(0, iPosition + iDigits + 1);
                                                            }
                                                            else if (iPosition > -1)
                                                            {
                                                                // Pads by the count of missing digits: for 12.3, 2 -
                                                                // (4 - 2 - 1) = 1 zero.
                                                                callaza_i_sValue += "".PadRight((iDigits - (iLength - iPosition - 1)), '0');
                                                            }
                                                            else
                                                            {
                                                                callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(iDigits, '0');
                                                            }
                                                        }
                                                        // The dot is replaced last: with no separator set,
                                                        // 12.30 becomes 12,30.
                                                        if (sDecSeparator != "")
                                                        {
                                                            callaza_i_sValue = callaza_i_sValue.Replace(".", sDecSeparator);
                                                        }
                                                        else
                                                        {
                                                            callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
                                                        }
                                                    }

                                                    if (sNumNoSign == "Y")
                                                    {
                                                        // The minus sign is removed after formatting, so
                                                        // -12,30 becomes 12,30.
                                                        callaza_i_sValue = callaza_i_sValue.Replace("-", "");
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // An empty number is treated like zero.
                                                if (sNumZero != "Y") callaza_i_sValue = "";
                                                else callaza_i_sValue = "0";
                                            }
                                        }

                                        else if (sComDesc == "Y")
                                        {
                                            // The combo description is read from the form item
                                            // named by the map row, replacing whatever value was
                                            // read above.
                                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sItemUID1].CALLAZA_p_ComboDescription;
                                        }
                                        else if ((sDate == "Y") && (callaza_i_sValue != "") && (callaza_i_sValue != "0"))
                                        {
                                            DateTime dtValue;
                                            if (sIsSboGrid != "Y")
                                            {
                                                dtValue = callaza_i_clsBussiness.CALLAZA_m_ConvertDateSapToDateTime(callaza_i_sValue);
                                            }
                                            else
                                            {
                                                dtValue = System.Convert.ToDateTime(callaza_i_sValue);
                                            }
                                            // With no format set, the de-DE short date is written;
                                            // otherwise the format setting is passed to the
                                            // business conversion.
                                            if (sFormat == "")
                                            {
                                                callaza_i_sValue = dtValue.ToString("d", ciDeDE);
                                            }
                                            else
                                            {
                                                callaza_i_sValue = this.callaza_i_clsBussiness.CALLAZA_m_ConvertDateTimeToFormat(dtValue, sFormat);
                                            }
                                        }

                                        // The value is appended unless it is a non-check-box
                                        // number that ended up empty. Any other result, even an
                                        // empty string, sets bColFill, so an empty text item still
                                        // writes an empty string and counts as a value unless the
                                        // no-empty setting is Y.
                                        if (!((sTxtCheckBox != "Y") && (sNum == "Y") && (callaza_i_sValue == "")))
                                        {
                                            bColFill = true;
                                            sCelkValue += callaza_i_sValue;
                                        }
                                        // Matrix and grid values are written to the row at once
                                        // for each map row; form item values are written after the
                                        // loop, once all of the column's map rows are combined.
                                        if ((sIsSboMatrix == "Y") || (sIsSboGrid == "Y"))
                                        {
                                            if (sNoEmptyString == "Y")
                                            {
                                                // With the no-empty setting, an empty result leaves
                                                // the column null and does not count toward
                                                // bHasValue.
                                                if (sCelkValue == "") bColFill = false;
                                            }

                                            if (bColFill)
                                            {
                                                bHasValue = true;

                                                drowVykaz[dc.ColumnName] = sCelkValue;
                                            }
                                        }
                                    }
                                }
                            }
                            // V subore nenamapovany - hladam v zozname konstant
                            else if (callaza_a_dtKonstanty != null)
                            {
                                // The constants table must have Tabulka, Stlpec and Hodnota
                                // columns. Several matching constants are joined with one space: A
                                // and B give A B.
                                foreach (DataRow drKonstanta in callaza_a_dtKonstanty.Select("Tabulka='" + dt.TableName + "' AND Stlpec='" + dc.ColumnName + "'"))
                                {
                                    bColFill = true;
                                    sCelkValue += (sCelkValue == "" ? "" : " ") + drKonstanta["Hodnota"].ToString();
                                }
                            }

                            // The flags tested here are the ones left by the last map row read
                            // for this column, and are empty when this column had no map entry.
                            if ((sIsSboMatrix != "Y") && (sIsSboGrid != "Y"))
                            {
                                if (sNoEmptyString == "Y")
                                {
                                    if (sCelkValue == "") bColFill = false;
                                }

                                if (bColFill)
                                {
                                    bHasValue = true;
                                    // The combined value of the column's form items or constants
                                    // is written here.
                                    drowVykaz[dc.ColumnName] = sCelkValue;
                                }
                            }
                        }

                        // The row is kept when any column was filled or when the caller asks for
                        // rows without values; otherwise it is dropped.
                        if ((bHasValue) || (callaza_a_bNullRow))
                        {
                            dt.Rows.Add(drowVykaz);

                            // The new row is linked to the last row of each parent table. Tables
                            // are processed in DataSet order, so a parent table that comes earlier
                            // already holds the parent row from this call.
                            foreach (DataRelation dr in dt.ParentRelations)
                            {
                                if (dt.TableName == dr.ChildTable.TableName)
                                {
                                    // The row just added is the last one. Example: a parent table
                                    // with three rows links the child to the row at index 2.
                                    int iRChild = dt.Rows.Count - 1;
                                    string sTabParent = dr.ParentTable.TableName;
                                    int iRParent = callaza_a_dsVykaz.Tables[sTabParent].Rows.Count - 1;
                                    // A parent table with no rows gets a blank row first so that
                                    // the link has a target; that blank row keeps nulls in its
                                    // columns.
                                    if (iRParent == -1)
                                    {
                                        DataRow drowEmpty = callaza_a_dsVykaz.Tables[sTabParent].NewRow();
                                        callaza_a_dsVykaz.Tables[sTabParent].Rows.Add(drowEmpty);
                                        iRParent += 1;
                                    }
                                    // SetParentRow copies the parent's key values into the child's
                                    // related columns.
                                    dt.Rows[iRChild].SetParentRow(callaza_a_dsVykaz.Tables[sTabParent].Rows[iRParent]);
                                }
                            }
                        }
                    }

                    // Nastavenie hodnoty AllowDBNull na povodnu hodnotu pred DataSetom. 
                    //Nasledujuce metody typu GetSchema budu pracovat s povodnym nastavenim.
                    // A column that some row still leaves null (unfilled, or a blank parent
                    // row) stays relaxed.
                    for (int i = 0; i < strColumn.Count; i++)
                    {
                        // The brackets let the filter accept column names that contain spaces or
                        // other special characters.
                        if (callaza_a_dsVykaz.Tables[strTable[i].ToString()].Select("[" + strColumn[i].ToString() + "] IS NULL").Length == 0)
                        {
                            callaza_a_dsVykaz.Tables[strTable[i].ToString()].Columns[strColumn[i].ToString()].AllowDBNull = false;
                        }
                    }

                    // Dokoncim nazov vystupneho suboru
                    callaza_i_sOutputFileName = callaza_i_sOutputFileName
                                            + (callaza_a_sCondValue.Length > 0 ? "_" + callaza_a_sCondValue : "")
                                            + "_" + this.CALLAZA_m_GetDateExtension(DateTime.Now);

                    #region Generujem Finalny subor XML

                    // CALLAZA_m_SetFile returns the full path to write to; an empty path skips
                    // writing, and the method ends without an error.
                    string callaza_l_sFilePath = callaza_i_clsBussiness.CALLAZA_m_SetFile(callaza_i_sOutputDirPath, callaza_i_sOutputFileName, "xml");
                    if (callaza_l_sFilePath != "")
                    {

                        // Splits the chosen path at the last separator (\ or /), so the directory keeps its
                        // trailing separator and the file name is what is left.
                        callaza_i_sOutputDirPath = callaza_l_sFilePath.Substring(0, callaza_l_sFilePath.LastIndexOfAny(new[] { '\\', '/' }) + 1);
                        // Removing the directory prefix leaves the bare file name, which the
                        // template string read below needs together with the directory.
                        callaza_i_sOutputFileName = callaza_l_sFilePath.Replace(callaza_i_sOutputDirPath, "");

                        XmlWriterSettings xmlWrSettings = new XmlWriterSettings();
                        xmlWrSettings.Indent = true;
                        // The configured encoding is used when set, otherwise the default one. The
                        // same choice is repeated for reading and saving, so the file is written,
                        // read and rewritten in one encoding.
                        if (callaza_i_Encoding != null)
                        {
                            xmlWrSettings.Encoding = callaza_i_Encoding;
                        }
                        else
                        {
                            xmlWrSettings.Encoding = callaza_i_EncodingDefault;
                        }
                        // The using block closes the writer, which flushes the file before it is
                        // read back as text.
                        using (XmlWriter xmlWr = XmlWriter.Create(callaza_l_sFilePath, xmlWrSettings))
                        {
                            // WriteXml with an XmlWriter writes the data only, with no inline
                            // schema.
                            callaza_a_dsVykaz.WriteXml(xmlWr);
                        }
                        if (callaza_i_Encoding != null)
                        {
                            // The written file is read back as a string so the text edits below
                            // can be made; the result is then saved over the same file.
                            callaza_i_sTemplateString = this.CALLAZA_m_GetTemplateString(callaza_i_sOutputFileName, callaza_i_sOutputDirPath, callaza_TypVykazu.xml, callaza_i_Encoding, true);

                        }
                        else
                        {
                            callaza_i_sTemplateString = this.CALLAZA_m_GetTemplateString(callaza_i_sOutputFileName, callaza_i_sOutputDirPath, callaza_TypVykazu.xml, callaza_i_EncodingDefault, true);
                        }

                        if (callaza_a_bDataSetNameRemove == true)
                        {
                            // Removes the DataSet's root element from the text: the plain open tag
                            // first, then any open tag with attributes, then the closing and
                            // self-closing forms. Example: with the name Vykaz, <Vykaz> and
                            // </Vykaz> disappear and only the table elements remain.
                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("<" + callaza_a_dsVykaz.DataSetName + ">", "");
                            // An open tag that carries attributes is cut from its < up to the next
                            // >.
                            if (callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName) > 0)
                            {
                                callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_i_sTemplateString.Substring(callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName), (callaza_i_sTemplateString.IndexOf(">", callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName)) - callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName) + 1)), "");
                            }
                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("</" + callaza_a_dsVykaz.DataSetName + ">", "");
                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace("<" + callaza_a_dsVykaz.DataSetName + "/>", "");
                        }

                        //Priklad upravy XML pre FRMS s riadnou schemou
                        if (callaza_a_iParam == 1)
                        {
                            //Vyhladam reazec "Nazov" a zaciatok "Obdobie"
                            string sFrp_Client1 = "Nazov";
                            string sFrp_Period1 = "Obdobie";
                            // Both elements must be present, with Nazov before Obdobie; a missing
                            // tag gives index -1 and Substring throws, which the outer catch
                            // rethrows.
                            int iClientDeclare = callaza_i_sTemplateString.IndexOf("<" + sFrp_Client1); //od kade na kuso chcem vystrihnut
                            int iPeriodDeclare = callaza_i_sTemplateString.IndexOf("<" + sFrp_Period1);
                            // The end index is the start of </Obdobie plus 7 for the name plus 3
                            // for </ and >, which points just past the closing tag. It uses the
                            // tag name's length, so it must be computed before sFrp_Period1 is
                            // reused for the element text.
                            int iPeriodDeclareEnd = callaza_i_sTemplateString.IndexOf("</" + sFrp_Period1) + sFrp_Period1.Length + 3;
                            // sFrp_Period1 now holds the whole Obdobie element. The text is then
                            // rebuilt as everything before Nazov, the Obdobie element, Nazov up to
                            // Obdobie, and what follows the closing tag, leaving out the single
                            // character before each open tag and the one after the closing tag.
                            sFrp_Period1 = callaza_i_sTemplateString.Substring(iPeriodDeclare, iPeriodDeclareEnd - iPeriodDeclare); //text na vyrezanie obsah vyrezu

                            // Zmenim poradie riadkov na to, ktore vyzaduje SAP Frp_Client a Frp_Period
                            callaza_i_sTemplateString = callaza_i_sTemplateString.Substring(0, iClientDeclare - 1)
                                + sFrp_Period1  // Priradenie Obdobie namiesto Nazov
                                + callaza_i_sTemplateString.Substring(iClientDeclare, iPeriodDeclare - (iClientDeclare + 1))
                                + callaza_i_sTemplateString.Substring(iPeriodDeclareEnd + 1);
                        }

                        if (callaza_i_Encoding != null)
                        {
                            // The edited text overwrites the file written by WriteXml, in the same
                            // encoding.
                            this.CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, callaza_l_sFilePath, callaza_i_Encoding);

                        }
                        else
                        {
                            this.CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, callaza_l_sFilePath, callaza_i_EncodingDefault);
                        }
                        #endregion Generujem Finalny subor XML
                    }
                }
                else
                {
                    // No exception is raised here; the caller gets control back with no file
                    // written.
                    this.callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár " + this.callaza_i_sOutputDirPath + " neexistuje!");
                }

            }
            catch (Exception ex)
            {
                // Every failure, including the inner grid ones, is rethrown with this prefix; only
                // the message text is passed on, not the original exception.
                throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujXMLFromDataSet :: " + ex.Message);
            }
            finally
            {
                // Only the map DataSet is disposed here; the report DataSet is the caller's and
                // keeps the rows added above.
                if (callaza_l_dsMap != null) callaza_l_dsMap.Dispose();
            }
        }
        // *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** *** ***

    }
}
