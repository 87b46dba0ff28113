/*
 * Fills one new row per table of a form's report DataSet, then writes the DataSet to an XML file
 * without its enclosing root element. A map file drives the filling: for each column, its map rows
 * name a form item and flags that choose how the item's value is converted (option index,
 * checkbox, number, combo description or date). A column with no map row takes its value from the
 * constants table. The instance fields reset at the start carry the output folder, file name and
 * XML text between this method and the helpers it calls. The file is written, read back as text,
 * cut and saved again in that order. Any failure is rethrown with the method name in front.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.IO.Compression;
using System.Xml;
using System.Xml.Serialization;

using System.Text;
using System.Globalization;
using System.Data;

using dfxb = CALLAZA.Base;
using sapb = SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    public partial class ReportGenerator
    {
        /// <summary>
        /// Metóda vytvorenia XML súboru (bez šablóny) s pripojením VZORu MAP
        /// </summary>
        /// <param name="callaza_a_clsForm">Formulár</param>
        /// <param name="callaza_a_sTemplateName">Názov VZORu XSL (zároveň aj názov XML)</param>
        /// <param name="callaza_a_sTemplateDir">Adresár VZORu XSL</param>
        /// <param name="callaza_a_sOutputDir">Výstupný adresár XML</param>
        /// <param name="callaza_a_dsVykaz">DataSet tabuliek z formulára</param>
        /// <param name="callaza_a_dtKonstanty">DataTabla konštánt</param>
        /// <param name="callaza_a_bNullRow">Boolean výnimky prázdnych dátových riadkov</param>
        public void CALLAZA_m_GenerujXMLFromDataSet(dfxb.Form.CALLAZA_Form callaza_a_clsForm
                                                , string callaza_a_sTemplateName
                                                , string callaza_a_sTemplateDir
                                                , string callaza_a_sOutputDir
                                                , DataSet callaza_a_dsVykaz
                                                , DataTable callaza_a_dtKonstanty
                                                , Boolean callaza_a_bNullRow)
        {
            // Created only after the output folder check passes, so it can still be null when the
            // finally block runs.
            DataSet callaza_ldsMap = null;
            string callaza_lsAttrValue = "";

            // Shared instance fields are cleared first, so a run that stops early leaves them
            // empty rather than holding values from an earlier call.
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
                // A folder from the business layer takes priority; the folder passed in is only a
                // fallback when that returns an empty string.
                this.callaza_i_sOutputDirPath = this.callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();
                if (this.callaza_i_sOutputDirPath == "")
                {
                    this.callaza_i_sOutputDirPath = callaza_a_sOutputDir;
                }
                // When the folder is missing, the else branch at the end shows a message box and
                // nothing is generated; no exception is raised.
                if (this.callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(this.callaza_i_sOutputDirPath))
                {
                    this.callaza_i_sDateExtension = this.CALLAZA_m_GetDateExtension(DateTime.Now);
                    // Stored in a field with the "110" format variant; the file name below uses
                    // the default variant instead.
                    this.callaza_i_sYearMonthExtension = this.CALLAZA_m_GetDateExtension(DateTime.Now, "110");
                    this.callaza_i_sOutputFileName = callaza_a_sTemplateName;

                    // The path is joined with no separator between the folder and the template
                    // name, so the template folder is expected to end with one.
                    callaza_ldsMap = new DataSet();

                    // načítaj MAPu
                    callaza_ldsMap.ReadXml(this.callaza_i_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sMapExtension);

                    // Per-column and per-map-row working values. The optional settings are reset
                    // to "" before each map row, so a map without those columns behaves as if each
                    // flag is off.
                    DataRow callaza_ldrTbl = null;
                    Boolean callaza_lbR = false;
                    Boolean callaza_lbC = false;
                    string callaza_lsGetRow = "";
                    string callaza_lsColValue = "";
                    string callaza_lsCheckValue = "";
                    string callaza_lsNoCheckValue = "";
                    string callaza_lsSeparator = "";
                    string callaza_lsDecimals = "";
                    string callaza_lsNoCount = "";
                    string callaza_lsNullValue = "";
                    
                    // Used only to format date fields below, which gives the day.month.year
                    // pattern with dots.
                    CultureInfo provider = new CultureInfo("de-DE");
                    DateTime callaza_ldtValue;

                    // do výstupného daset-u pridaj riadok s atribútmi
                    foreach (DataTable callaza_ldt in callaza_a_dsVykaz.Tables)
                    {
                        // Each call appends at most one row to every table of callaza_a_dsVykaz.
                        callaza_ldrTbl = callaza_ldt.NewRow();
                        // Becomes true once any column of this table receives a value.
                        callaza_lbR = false;
                        foreach (DataColumn callaza_ldc in callaza_ldt.Columns)
                        {
                            // The column is written only when this ends true. A column left
                            // unassigned stays DBNull, and DataSet.WriteXml omits null values, so
                            // no element is written for it.
                            callaza_lbC = false;
                            // Collects the values of all map rows or constants for this column,
                            // joined by single spaces.
                            callaza_lsGetRow = "";
                            // If the map file has no table with this name, the Tables indexer
                            // yields null and the call throws, which the catch block wraps.
                            if (callaza_ldsMap.Tables[callaza_i_sTableMAP].Select("dsTable='" + callaza_ldt.TableName + "' AND dsAttr='" + callaza_ldc.ColumnName + "'").GetLength(0) > 0)
                            {
                                // One column may have several map rows; each adds its converted
                                // value to the joined string. For example, two rows giving "AB"
                                // and "CD" produce "AB CD".
                                foreach (DataRow callaza_ldrMap in callaza_ldsMap.Tables[callaza_i_sTableMAP].Select("dsTable='" + callaza_ldt.TableName + "' AND dsAttr='" + callaza_ldc.ColumnName + "'"))
                                {
                                    // These columns are read directly, so a map file without any
                                    // of them makes the indexer throw.
                                    string callaza_lsSboItem = callaza_ldrMap[callaza_i_sColSboItem].ToString();
                                    string callaza_lsValueInTemplate = callaza_ldrMap[callaza_i_sColTemplateValue].ToString();
                                    string callaza_lsExtraSign = callaza_ldrMap[callaza_i_sColExtraSign].ToString();
                                    string callaza_lsRadioButton = callaza_ldrMap[callaza_i_sColRadioBtn].ToString();
                                    string callaza_lsCheckBox = callaza_ldrMap[callaza_i_sColCheckBox].ToString();
                                    
                                    callaza_lsCheckValue = "";
                                    // Optional map columns are looked up by index first, so older
                                    // map files without them still load and the setting stays "".
                                    if (callaza_ldrMap.Table.Columns.IndexOf(callaza_i_sColValueChecked) > -1)
                                    {
                                        callaza_lsCheckValue = callaza_ldrMap[callaza_i_sColValueChecked].ToString();
                                    }
                                    callaza_lsNoCheckValue = "";
                                    if (callaza_ldrMap.Table.Columns.IndexOf(callaza_i_sColValueNoChecked) > -1)
                                    {
                                        callaza_lsNoCheckValue = callaza_ldrMap[callaza_i_sColValueNoChecked].ToString();
                                    }
                                    
                                    string callaza_lsComboDesc = callaza_ldrMap[callaza_i_sColComboDesc].ToString();
                                    string callaza_lsNumber = callaza_ldrMap[callaza_i_sColNum].ToString();
                                    string callaza_lsNoDec = callaza_ldrMap[callaza_i_sColNumNoDecimal].ToString();
                                    string callaza_lsNoSign = callaza_ldrMap[callaza_i_sColNumNoSign].ToString();

                                    callaza_lsSeparator = "";
                                    if (callaza_ldrMap.Table.Columns.IndexOf(callaza_i_sColDecSeparator) > -1)
                                    {
                                        callaza_lsSeparator = callaza_ldrMap[callaza_i_sColDecSeparator].ToString();
                                    }
                                    callaza_lsDecimals = "";
                                    if (callaza_ldrMap.Table.Columns.IndexOf(callaza_i_sColDecDigits) > -1)
                                    {
                                        callaza_lsDecimals = callaza_ldrMap[callaza_i_sColDecDigits].ToString();
                                    }
                                    callaza_lsNoCount = "";
                                    if (callaza_ldrMap.Table.Columns.IndexOf(callaza_i_sColNoEmptyString) > -1)
                                    {
                                        callaza_lsNoCount = callaza_ldrMap[callaza_i_sColNoEmptyString].ToString();
                                    }
                                    callaza_lsNullValue = "";
                                    // This map column flags a date field: the item's converted
                                    // value is read instead of its raw value, and the date branch
                                    // below reformats it.
                                    if (callaza_ldrMap.Table.Columns.IndexOf(callaza_i_sColDate) > -1)
                                    {
                                        callaza_lsNullValue = callaza_ldrMap[callaza_i_sColDate].ToString();
                                    }
                                    callaza_lsColValue = "";
                                    // This flag decides whether an empty number becomes "0"
                                    // instead of being left out.
                                    if (callaza_ldrMap.Table.Columns.IndexOf(callaza_i_sColNumZero) > -1)
                                    {
                                        callaza_lsColValue = callaza_ldrMap[callaza_i_sColNumZero].ToString();
                                    }
                                    if(callaza_lsNullValue == "Y") { 
                                        this.callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items.Item(callaza_lsSboItem).CALLAZA_p_ValueConverted;
                                    } else { 
                                        this.callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items.Item(callaza_lsSboItem).CALLAZA_p_Value;
                                    }
                                    

                                    // The branches form one chain, so a row flagged as both
                                    // checkbox and number is handled as a checkbox. The date
                                    // branch is reached only when no other flag is set.
                                    if (callaza_lsRadioButton == "Y")
                                    {
                                        // ReadXml names a relation inferred from nested elements
                                        // parent_child, so this returns the option rows nested
                                        // under this map row. A missing relation makes the call
                                        // throw.
                                        DataRow[] callaza_ldrRows = callaza_ldrMap.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
                                        int callaza_liCountRows = 0;
                                        int callaza_piRadioButton = 0;

                                        // The item value is the 1-based index of the chosen
                                        // option. A non-numeric value makes int.Parse throw.
                                        if (this.callaza_i_sValue != "")
                                        {
                                            callaza_piRadioButton = int.Parse(this.callaza_i_sValue);
                                        }

                                        // With no option rows the raw item value is kept. With
                                        // option rows the value is reset to "" and stays so when
                                        // the index is 0 or larger than the count.
                                        if (callaza_ldrRows.GetLength(0) > 0)
                                        {
                                            callaza_liCountRows = 0;
                                            this.callaza_i_sValue = "";
                                            // Counts rows in map order until the count equals the
                                            // index. For example, index "2" over options "A", "B",
                                            // "C" yields "B".
                                            foreach (DataRow callaza_ldrGetRow in callaza_ldrRows)
                                            {
                                                callaza_lsAttrValue = callaza_ldrGetRow[callaza_i_sColOutValue].ToString();
                                                callaza_liCountRows += 1;
                                                if (callaza_piRadioButton == callaza_liCountRows)
                                                {
                                                    this.callaza_i_sValue = callaza_lsAttrValue;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else if (callaza_lsCheckBox == "Y")
                                    {
                                        // Explicit checked and unchecked texts take priority. Any
                                        // item value other than "Y" counts as unchecked.
                                        if (callaza_lsCheckValue != "" || callaza_lsNoCheckValue != "")
                                        {
                                            if (this.callaza_i_sValue == "Y")
                                            {
                                                this.callaza_i_sValue = callaza_lsCheckValue;
                                            }
                                            else
                                            {
                                                this.callaza_i_sValue = callaza_lsNoCheckValue;
                                            }
                                        }
                                        else if(callaza_lsNumber == "Y")
                                        {
                                            // Without those texts, a checkbox also flagged as
                                            // number becomes "1" or "0".
                                            if (this.callaza_i_sValue == "Y")
                                            {
                                                this.callaza_i_sValue = "1";
                                            }
                                            else
                                            {
                                                this.callaza_i_sValue = "0";
                                            }
                                        }
                                        else if (this.callaza_i_sValue != "Y")
                                        {
                                            // A plain checkbox keeps "Y" when checked and becomes
                                            // "" otherwise.
                                            this.callaza_i_sValue = "";
                                        }
                                    }
                                    else if (callaza_lsNumber == "Y")
                                    {
                                        if (this.callaza_i_sValue != "")
                                        {
                                            // Afterwards the value is expected to use "." as
                                            // decimal separator, since every step below searches
                                            // for ".".
                                            this.callaza_i_sValue = this.callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(this.callaza_i_sValue);

                                            // The add-on's culture is switched before the value is
                                            // parsed as a decimal.
                                            this.callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                                            // Zero is turned into "", and the check at the end of
                                            // the loop then drops it, so a zero number writes
                                            // nothing for this map row.
                                            if (this.callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(this.callaza_i_sValue) == decimal.Zero)
                                            {
                                                this.callaza_i_sValue = "";
                                            }
                                            else
                                            {
                                                // Cuts everything from the first "." onward without
                                                // rounding: "12.75" becomes "12".
                                                if (callaza_lsNoDec == "Y")
                                                {
                                                    int callaza_piSeparatorIndex = this.callaza_i_sValue.IndexOf(".");
                                                    if (callaza_piSeparatorIndex > -1)
                                                    {
                                                        this.callaza_i_sValue = this.callaza_i_sValue.Substring(0, callaza_piSeparatorIndex);
                                                    }
                                                }
                                                else
                                                {
                                                    if (callaza_lsDecimals != "")
                                                    {
                                                        // Pads or cuts the fraction to the given digit count
                                                        // without rounding. With 2 digits: "12.3456" has
                                                        // length 7 and "." at index 2, 7 - 2 = 5 > 2, so it
                                                        // is cut to 5 characters, "12.34".
                                                        int callaza_piRange = int.Parse(callaza_lsDecimals);
                                                        int callaza_piLen = this.callaza_i_sValue.Length;
                                                        int callaza_piSeparatorIndex = this.callaza_i_sValue.IndexOf(".");
                                                        if (callaza_piSeparatorIndex > -1 && callaza_piLen - callaza_piSeparatorIndex > callaza_piRange)
                                                        {
                                                            this.callaza_i_sValue = this.callaza_i_sValue.Substring(0, callaza_piSeparatorIndex + callaza_piRange + 1);
                                                        }
                                                        else if (callaza_piSeparatorIndex > -1)
                                                        {
                                                            // Fewer digits than required: "12.3" has length 4
                                                            // and "." at index 2, so 2 - (4 - 2 - 1) = 1 zero is
                                                            // added, giving "12.30".
                                                            this.callaza_i_sValue = this.callaza_i_sValue + "".PadRight(callaza_piRange - (callaza_piLen - callaza_piSeparatorIndex - 1), '0');
                                                        }
                                                        else
                                                        {
                                                            // No fraction at all: "12" becomes "12.00".
                                                            this.callaza_i_sValue += "." + "".PadRight(callaza_piRange, '0');
                                                        }
                                                    }

                                                    // The map's separator replaces "."; with none given
                                                    // the comma is used, so "12.34" becomes "12,34".
                                                    if (callaza_lsSeparator != "")
                                                    {
                                                        this.callaza_i_sValue = this.callaza_i_sValue.Replace(".", callaza_lsSeparator);
                                                    }
                                                    else
                                                    {
                                                        this.callaza_i_sValue = this.callaza_i_sValue.Replace(".", ",");
                                                    }
                                                }
                                                
                                                // Removes the minus sign, so "-5,00" is written as
                                                // "5,00". This applies whether or not the fraction
                                                // was cut off.
                                                if (callaza_lsNoSign == "Y")
                                                {
                                                    this.callaza_i_sValue = this.callaza_i_sValue.Replace("-", "");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // An empty number is written as "0" only when the zero
                                            // flag is "Y". Otherwise it is "" and skipped at the
                                            // end of the loop.
                                            if (callaza_lsColValue != "Y")
                                            {
                                                this.callaza_i_sValue = "";
                                            }
                                            else
                                            {
                                                this.callaza_i_sValue = "0";
                                            }
                                        }

                                    }
                                    else if (callaza_lsComboDesc == "Y")
                                    {
                                        // Replaces the item value with the description of the
                                        // chosen combo entry instead of its key.
                                        this.callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items.Item(callaza_lsSboItem).CALLAZA_p_ComboDescription;
                                    }
                                    else if (callaza_lsNullValue == "Y" && this.callaza_i_sValue != "")
                                    {
                                        // Empty dates are skipped here and stay "", which is then
                                        // written as an empty value.
                                        callaza_ldtValue = this.callaza_i_clsBussiness.CALLAZA_m_ConvertDateSqlToDateTime(this.callaza_i_sValue);
                                        this.callaza_i_sValue = callaza_ldtValue.ToString("d", provider);
                                    }

                                    // Only a non-checkbox number that ended empty is left out.
                                    // Every other result, including an empty text, marks the
                                    // column as filled.
                                    if (!(callaza_lsCheckBox != "Y" && callaza_lsNumber == "Y" && this.callaza_i_sValue == ""))
                                    {
                                        callaza_lbC = true;
                                        callaza_lsGetRow += (callaza_lsGetRow == "" ? "" : " ") + this.callaza_i_sValue;
                                    }
                                }
                            }
                            else
                            {
                                // Columns with no map row are filled from the constants table,
                                // matched on its Tabulka and Stlpec columns. Every matching
                                // Hodnota is joined with spaces.
                                foreach (DataRow callaza_ldrKonst in callaza_a_dtKonstanty.Select("Tabulka='" + callaza_ldt.TableName + "' AND Stlpec='" + callaza_ldc.ColumnName + "'"))
                                {
                                    callaza_lbC = true;
                                    callaza_lsGetRow += (callaza_lsGetRow == "" ? "" : " ") + callaza_ldrKonst["Hodnota"].ToString();
                                }
                            }
                            // With this flag set, an empty joined result leaves the column
                            // unassigned instead of storing "". The flag holds the value read from
                            // the last map row handled.
                            if (callaza_lsNoCount == "Y")
                            {
                                if (callaza_lsGetRow == "")
                                {
                                    callaza_lbC = false;
                                }
                            }
                            if (callaza_lbC == true)
                            {
                                callaza_lbR = true;
                                // All values are stored as strings, whatever the column's data
                                // type.
                                callaza_ldrTbl[callaza_ldc.ColumnName] = callaza_lsGetRow;
                            }
                        }
                        // The new row is kept only when at least one column got a value, or when
                        // callaza_a_bNullRow allows empty rows. Otherwise it is never added to the
                        // table.
                        if (callaza_lbR == true || callaza_a_bNullRow == true)
                        {
                            // Rows are added table by table in DataSet order, so the parent lookup
                            // below sees only rows added up to this point.
                            callaza_ldt.Rows.Add(callaza_ldrTbl);

                            // Each added row is linked to the last row currently in every parent
                            // table. Tables are filled in DataSet order, so that last row is the
                            // one added for this call only when the parent table comes before the
                            // child. A parent table with no rows gets an empty row for the child.
                            foreach (DataRelation callaza_ldreRelation in callaza_ldt.ParentRelations)
                            {
                                if (callaza_ldt.TableName == callaza_ldreRelation.ChildTable.TableName)
                                {
                                    // The row just added is the last one in the child table.
                                    int callaza_piRow = callaza_ldt.Rows.Count - 1;
                                    string callaza_psParentTable = callaza_ldreRelation.ParentTable.TableName;
                                    int callaza_piParentRow = callaza_a_dsVykaz.Tables[callaza_psParentTable].Rows.Count - 1;
                                    if (callaza_piParentRow == -1)
                                    {
                                        // An empty parent row is created so the child row has a
                                        // row to attach to and is written nested under it.
                                        callaza_a_dsVykaz.Tables[callaza_psParentTable].Rows.Add(callaza_a_dsVykaz.Tables[callaza_psParentTable].NewRow());
                                        callaza_piParentRow++;
                                    }
                                    // Sets the foreign key through the relation, so WriteXml can
                                    // nest this row under that parent when the relation is nested.
                                    callaza_ldt.Rows[callaza_piRow].SetParentRow(callaza_a_dsVykaz.Tables[callaza_psParentTable].Rows[callaza_piParentRow]);
                                }
                            }
                        }
                    }
                    // The file name is the template name plus "_" and the date extension taken at
                    // this moment.
                    this.callaza_i_sOutputFileName += "_" + CALLAZA_m_GetDateExtension(DateTime.Now);
                    // The returned path decides where the file goes. An empty result skips
                    // writing, reading back and saving.
                    string callaza_lsFilePath = this.callaza_i_clsBussiness.CALLAZA_m_SetFile(this.callaza_i_sOutputDirPath, this.callaza_i_sOutputFileName, "xml");

                    if (callaza_lsFilePath != "")
                    {
                        // The folder and file name are taken from the path CALLAZA_m_SetFile
                        // returned, which is then used for reading back and saving. An empty path
                        // means nothing is written.
                        this.callaza_i_sOutputDirPath = callaza_lsFilePath.Substring(0, callaza_lsFilePath.LastIndexOf("\\") + 1);
                        // Removes the folder part from the path, leaving only the file name with
                        // its extension.
                        this.callaza_i_sOutputFileName = callaza_lsFilePath.Replace(this.callaza_i_sOutputDirPath, "");

                        // The writer uses the instance encoding, or the default encoding when none
                        // is set. The same choice is repeated when reading and saving, so the text
                        // is read back with the encoding it was written in.
                        using (XmlWriter writer = XmlWriter.Create(callaza_lsFilePath, new XmlWriterSettings { Indent = true, Encoding = this.callaza_i_Encoding == null ? this.callaza_i_EncodingDefault : this.callaza_i_Encoding }))
                        {
                            // WriteXml puts every table row inside one root element named after
                            // the DataSet, which the steps below remove.
                            callaza_a_dsVykaz.WriteXml(writer);
                        }

                        // Reads the written file back as text, so the root tags can be removed by
                        // plain string replacement.
                        if (this.callaza_i_Encoding != null)
                        {
                            this.callaza_i_sTemplateString = this.CALLAZA_m_GetTemplateString(this.callaza_i_sOutputFileName, this.callaza_i_sOutputDirPath, ReportType.Xml2, this.callaza_i_Encoding, true);
                        }
                        else
                        {
                            this.callaza_i_sTemplateString = this.CALLAZA_m_GetTemplateString(this.callaza_i_sOutputFileName, this.callaza_i_sOutputDirPath, ReportType.Xml2, this.callaza_i_EncodingDefault, true);
                        }

                        // vyhodíme označenia <DataSetName> a </DataSetName>
                        this.callaza_i_sTemplateString = this.callaza_i_sTemplateString.Replace("<" + callaza_a_dsVykaz.DataSetName + ">", "");

                        // Removes a root opening tag that carries attributes, from "<" plus the
                        // DataSet name up to the first ">" after it. The index must be above 0
                        // because the XML declaration comes first in the text.
                        if (this.callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName) > 0)
                        {
                            this.callaza_i_sTemplateString = this.callaza_i_sTemplateString.Replace(this.callaza_i_sTemplateString.Substring(this.callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName), this.callaza_i_sTemplateString.IndexOf(">", this.callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName)) - this.callaza_i_sTemplateString.IndexOf("<" + callaza_a_dsVykaz.DataSetName) + 1), "");
                        }
                        // The closing tag is removed, and so is the self-closing form WriteXml
                        // produces when the DataSet holds no rows.
                        this.callaza_i_sTemplateString = this.callaza_i_sTemplateString.Replace("</" + callaza_a_dsVykaz.DataSetName + ">", "");
                        // After these steps the saved text holds the table elements directly after
                        // the declaration, with no enclosing element.
                        this.callaza_i_sTemplateString = this.callaza_i_sTemplateString.Replace("<" + callaza_a_dsVykaz.DataSetName + "/>", "");

                        // uložíme nazad
                        if (this.callaza_i_Encoding != null)
                        {
                            // Overwrites the same file with the edited text, using the same
                            // encoding as the read.
                            this.CALLAZA_m_SaveTemplateString(this.callaza_i_sTemplateString, callaza_lsFilePath, this.callaza_i_Encoding);
                        }
                        else
                        {
                            this.CALLAZA_m_SaveTemplateString(this.callaza_i_sTemplateString, callaza_lsFilePath, this.callaza_i_EncodingDefault);
                        }
                    }
                }
                else
                {
                    ((sapb.Application)this.callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox("Adresár " + this.callaza_i_sOutputDirPath + " neexistuje!");
                }



            }
            catch (Exception callaza_ex)
            {
                // Only the message is carried over, with the method name in front, so callers see
                // one flat message whichever step failed.
                throw new Exception("ReportGenerator.CALLAZA_m_GenerujXMLFromDataSet :: " + callaza_ex.Message);
            }
            finally
            {
                // The map DataSet is released on success and on failure. It is still null when the
                // folder did not exist or the failure came before it was created.
                if (callaza_ldsMap != null) { callaza_ldsMap.Dispose(); }
            }
        }
    }
}
