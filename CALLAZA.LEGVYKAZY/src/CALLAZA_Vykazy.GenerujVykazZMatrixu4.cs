/*
 * Fills the text template of a report with values from an SAP Business One form and its grids,
 * then writes it out as an FDF file or passes it on as XML. An XML map beside the template is read
 * into a DataSet. Each map row names a form item or grid cell, the placeholder it fills, and flags
 * that choose how the value is formatted, and an optional option table lists one placeholder per
 * radio button choice. The rows are applied in turn to one template string kept in an instance
 * field, each through String.Replace, so the order of rows matters. For fdf the filled text is
 * written over a copy of the template file in the output directory, a blank PDF may be copied next
 * to it when the map has a PDF path row, and the result is opened in a PDF reader; for xml and
 * xml1 the text goes to the add-on's save dialog. Instance fields serve as working storage and are
 * cleared at the start of each call, and any failure other than a failed file copy is rethrown
 * with the method's name.
 */
using System;
using System.Linq;
using System.IO;
using System.Data;
using System.Windows.Forms;

using CALLAZA.Base;
using CALLAZA.Base.Form;

using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_Vykazy
    {
        /// <summary>
        /// Generuje vykaz z matrixu
        /// </summary>
        /// <param name="callaza_a_eTypVykazu">typ výkazu</param>
        /// <param name="callaza_a_clsForm">třída form</param>
        /// <param name="callaza_a_sTemplateName">jméno šablony</param>
        /// <param name="callaza_a_sTemplateDir">adresář šablony</param>
        /// <param name="callaza_a_sOutputDir">výstupní adresář</param>
        /// <param name="callaza_a_bPrepareDiacritical">bude se připravovat diakritika pro fdf soubory</param>
        /// <param name="callaza_a_sNewThread">bude se vytvářet nové vlákno pro zpracování</param>
        /// <param name="callaza_a_sTVJ">Přidávaná koncová přípona souboru TVJ (u KV DPH), např. KH1P</param>
        public void CALLAZA_m_GenerujVykazZMatrixu4(callaza_TypVykazu callaza_a_eTypVykazu, CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, bool callaza_a_bPrepareDiacritical, bool callaza_a_sNewThread, string callaza_a_sTVJ)
        {
            // Working variables for one map row, all overwritten on each pass of the loop below.
            // v_sMatrixId holds the map's item id, which is the key into either the form's grid
            // collection or its item collection.
            string v_sMatrixId = string.Empty;
            string v_sItemColumnId = string.Empty;
            string v_sRow = string.Empty;
            string v_sColumnName = string.Empty;
            string v_sTemplateValue = string.Empty;
            // Formatting flags read from the current map row. A flag counts as on only when it is
            // exactly "Y", case-sensitive, so any other text, including an empty cell, leaves it
            // off.
            string v_sDecSeparator;
            string v_sDecDigits;
            string v_sExtraSign;
            string v_sComboDescription;
            string v_sRadioBtn;
            string v_sCheckBox;
            string v_sNum;
            string v_sNumNoDecimal;
            string v_sNumNoSign;
            string v_sSboStatic;
            string v_sIsSboMatrix;
            // Declared outside the try so the finally block can dispose it even when reading the
            // map fails. It stays null when the output directory check fails first.
            DataSet v_dsXmlMap = null;
            // Set once per call when the map has the option table. Radio rows check it to decide
            // whether option placeholders exist.
            bool v_bContainsFdfOption = false;
            // These instance fields carry state through the whole call and are cleared first, so a
            // value, path or template from an earlier report cannot leak into this one. Because
            // they are fields, two runs on the same instance share them.
            callaza_i_sTemplateDirPath = "";
            callaza_i_sOutputDirPath = "";
            callaza_i_sDateExtension = "";
            callaza_i_sYearMonthExtension = "";
            callaza_i_sOutputFileName = "";
            // Holds the value of the current map row and is rewritten for each row before it goes
            // into the template.
            callaza_i_sValue = "";
            // Holds the whole template text. Every map row edits it through String.Replace, and
            // the final string is what gets saved or handed to the dialog.
            callaza_i_sTemplateString = "";

            // Any exception from file reading, parsing or form access goes to the catch at the
            // end. Only file copy errors are caught locally, and they end the method with a
            // message instead.
            try
            {
                // Directories are joined to file names by plain concatenation, for example
                // template directory plus template name plus map extension, so both directory
                // values must already end with a path separator.
                callaza_i_sTemplateDirPath = callaza_a_sTemplateDir;
                // An output directory set elsewhere takes precedence. The argument is used only
                // when that one is empty.
                callaza_i_sOutputDirPath = callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();
                if (callaza_i_sOutputDirPath == "")
                {
                    callaza_i_sOutputDirPath = callaza_a_sOutputDir;
                }
                // Nothing is read or written unless this directory exists. Otherwise the else
                // branch only shows a message, and the method returns without an exception.
                if (callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(callaza_i_sOutputDirPath))
                {
                    // Two suffixes are taken from the current time. The date extension goes into
                    // xml output names, and the one built with the "110" argument goes into fdf
                    // and pdf output names.
                    callaza_i_sDateExtension = CALLAZA_m_GetDateExtension(DateTime.Now);
                    callaza_i_sYearMonthExtension = CALLAZA_m_GetDateExtension(DateTime.Now, "110");
                    // The output base name starts as the template name, and the suffixes above are
                    // appended to it when output files are named.
                    callaza_i_sOutputFileName = callaza_a_sTemplateName;
                    // The instance encoding is used when set, and the default encoding otherwise.
                    // The same choice is made again when the fdf is saved and when the xml save
                    // dialog is called, so reading and writing use one encoding.
                    if (callaza_i_Encoding != null)
                    {
                        // The xml1 type shares its template with xml. Only the filling rules
                        // differ.
                        callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName, callaza_i_sTemplateDirPath, ((callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1) ? CALLAZA_Vykazy.callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_Encoding);
                    }
                    else
                    {
                        callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName, callaza_i_sTemplateDirPath, ((callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1) ? CALLAZA_Vykazy.callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_EncodingDefault);
                    }
                    // The map is a separate file beside the template, named as template directory
                    // plus template name plus map extension. A missing or malformed file makes
                    // ReadXml throw, which ends in the outer catch.
                    v_dsXmlMap = new DataSet();
                    v_dsXmlMap.ReadXml(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sMapExtension);

                    // The option table is optional. Without it, radio rows skip all option
                    // handling and fall through to the common replacement, which writes the raw
                    // value into the row's own placeholder.
                    if (v_dsXmlMap.Tables.Contains(callaza_i_sTableFdfOption))
                    {
                        v_bContainsFdfOption = true;
                    }

                    // Only map rows naming a form item are used. Sorting by isSboMatrix puts rows
                    // with an empty or "N" flag before "Y", so plain form items replace their
                    // placeholders before grid cells do.
                    DataRow[] v_drMap = v_dsXmlMap.Tables[callaza_i_sTableMAP].Select("sboItem<>''", "isSboMatrix");
                    // Used only in the grid branch, where it is parsed anew for each grid row of
                    // the map.
                    int v_iRow;
                    // Rows are handled one at a time, and each edits the shared template string,
                    // so a later row sees the template as earlier rows left it.
                    foreach (DataRow v_dr in v_drMap)
                    {
                        // The item id from the map names a grid in the grid branch and a form item
                        // in the plain branch. The combo description case of the grid branch also
                        // looks it up as an item.
                        v_sMatrixId = v_dr[callaza_i_sColSboItem].ToString();
                        // The placeholder text searched for in the template. The radio loops below
                        // reuse this variable for each option's placeholder, so after them it
                        // holds the last option's placeholder.
                        v_sTemplateValue = v_dr[callaza_i_sColTemplateValue].ToString();
                        // These columns are read without a presence check, so the map table must
                        // define each of them or the DataRow indexer throws. An empty cell is read
                        // as an empty string, since DBNull converts to an empty string.
                        v_sExtraSign = v_dr[callaza_i_sColExtraSign].ToString();
                        v_sRadioBtn = v_dr[callaza_i_sColRadioBtn].ToString();
                        // Radio button, checkbox, number and combo description flags choose the
                        // branch, and the remaining flags only tune number output.
                        v_sCheckBox = v_dr[callaza_i_sColCheckBox].ToString();
                        v_sComboDescription = v_dr[callaza_i_sColComboDesc].ToString();
                        v_sNum = v_dr[callaza_i_sColNum].ToString();
                        v_sNumNoDecimal = v_dr[callaza_i_sColNumNoDecimal].ToString();
                        v_sNumNoSign = v_dr[callaza_i_sColNumNoSign].ToString();
                        // Column and row name a grid cell. They matter only in the grid branch and
                        // are ignored for plain items.
                        v_sColumnName = v_dr[callaza_i_sColSboColumn].ToString();
                        v_sRow = v_dr[callaza_i_sColSboRow].ToString();
                        v_sIsSboMatrix = v_dr[callaza_i_sColIsSboMatrix].ToString();
                        // Separator, digit count and static flag are optional map columns. When a
                        // column is absent the value stays empty, which means the default comma,
                        // no fixed digit count and a normal item.
                        v_sDecSeparator = "";
                        if (v_dr.Table.Columns.IndexOf(callaza_i_sColDecSeparator) > -1) { v_sDecSeparator = v_dr[callaza_i_sColDecSeparator].ToString(); }
                        v_sDecDigits = "";
                        if (v_dr.Table.Columns.IndexOf(callaza_i_sColDecDigits) > -1) { v_sDecDigits = v_dr[callaza_i_sColDecDigits].ToString(); }
                        v_sSboStatic = "";
                        // Only a "Y" static flag makes the plain branch read a caption. The grid
                        // branch ignores this flag.
                        if (v_dr.Table.Columns.IndexOf(callaza_i_sColSboSTATIC) > -1) { v_sSboStatic = v_dr[callaza_i_sColSboSTATIC].ToString(); }

                        // A grid row is used only when the map gives a row index. A row flagged as
                        // grid but with an empty row falls to the plain-item branch, which reads
                        // the item's value instead of a cell.
                        if (v_sIsSboMatrix == "Y" && v_sRow != "")
                        {
                            // An empty grid leaves the placeholder in the template untouched, so
                            // the raw placeholder text stays in the output.
                            if (callaza_a_clsForm.CALLAZA_p_Matrixes[v_sMatrixId].CALLAZA_m_RowsCount() > 0)
                            {
                                // The row index from the map must be an integer string, or
                                // int.Parse throws and the whole report fails through the outer
                                // catch.
                                v_iRow = int.Parse(v_sRow);
                                // The cell is read by the column id from the map and the parsed
                                // row number. Whether rows count from 0 or 1 depends on
                                // CALLAZA_m_GetCellValue, so the map's numbers must follow that
                                // method.
                                callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Matrixes[v_sMatrixId].CALLAZA_m_GetCellValue(v_sColumnName, v_iRow);

                                // Only the first matching flag applies, in the order radio button,
                                // checkbox, number, combo description. A row marked as both
                                // checkbox and number is handled as a checkbox.
                                if (v_sRadioBtn == "Y")
                                {
                                    // Without the option table no option placeholder is touched
                                    // here, and the common replacement below decides the output.
                                    if (v_bContainsFdfOption)
                                    {
                                        // The child rows come from the relation the DataSet builds
                                        // between the map table and the option table when it reads
                                        // the nested XML. Their order is the option order, and the
                                        // 1-based position is matched against the stored value.
                                        DataRow[] v_drChild = v_dr.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);

                                        // For fdf each option is a separate placeholder and gets
                                        // either the FDF true mark or nothing.
                                        if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.fdf)
                                        {
                                            int v_iCount = 0;
                                            int v_iTemplateValue = 0;

                                            // An empty value leaves the target at 0. No option
                                            // position equals 0, so every option placeholder is
                                            // cleared.
                                            if (callaza_i_sValue != "")
                                            {
                                                // The cell value must be an integer option number.
                                                // Text such as "A" throws here.
                                                v_iTemplateValue = int.Parse(callaza_i_sValue);
                                            }
                                            // The counter starts at 0 for each map row, so option
                                            // positions are counted from 1 within this row's
                                            // options only.
                                            v_iCount = 0;
                                            // When the option table has no child rows for this map
                                            // row, the loop does nothing and no option placeholder
                                            // changes.
                                            foreach (DataRow dr in v_drChild)
                                            {
                                                // Each child row supplies its own placeholder. The
                                                // option's position in the list, not a stored value,
                                                // decides which one is marked.
                                                v_sTemplateValue = dr[callaza_i_sColTemplateValue].ToString();
                                                v_iCount = (v_iCount + 1);
                                                // A value larger than the number of options matches
                                                // none of them, so every option placeholder is
                                                // cleared, as with an empty value.
                                                if ((v_iTemplateValue == v_iCount))
                                                {
                                                    // Each option has its own placeholder. The chosen
                                                    // one gets the FDF true mark and the others are
                                                    // removed. For example, value 2 with three options
                                                    // marks the second option and blanks the first and
                                                    // third.
                                                    callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue, callaza_i_sFdfTrue);
                                                }
                                                else
                                                {
                                                    callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue, "");
                                                }
                                            }
                                        }
                                        else if ((callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml) || (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1))
                                        {
                                            // The two xml types part here. xml writes the value as
                                            // text, and xml1 marks options as fdf does, with its
                                            // own numeric variant.
                                            if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml)
                                            {
                                                // For xml the value itself goes into the first
                                                // option's placeholder, so the map must define at
                                                // least one option row, or indexing [0] throws.
                                                v_sTemplateValue = v_drChild[0][callaza_i_sColTemplateValue].ToString();
                                                // The raw cell value is written unchanged, so the
                                                // template decides how the option number looks in
                                                // the xml.
                                                callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue, callaza_i_sValue);

                                            }
                                            else if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1)
                                            {
                                                int v_iCount = 0;
                                                int v_iTemplateValue = 0;

                                                // As in fdf, an empty value leaves the target at 0
                                                // and no option matches, so numeric options all get
                                                // 0 and the others are cleared.
                                                if (callaza_i_sValue != "")
                                                {
                                                    // Text that is not an integer throws here and fails
                                                    // the whole report through the outer catch.
                                                    v_iTemplateValue = int.Parse(callaza_i_sValue);
                                                }
                                                foreach (DataRow dr in v_drChild)
                                                {
                                                    v_sTemplateValue = dr[callaza_i_sColTemplateValue].ToString();
                                                    v_iCount = (v_iCount + 1);
                                                    // Example: value 3 with four numeric options writes
                                                    // 0, 0, 1 and 0 into their placeholders in order.
                                                    // Options without the numeric flag get the FDF true
                                                    // mark when chosen and nothing otherwise.
                                                    if ((v_iTemplateValue == v_iCount))
                                                    {
                                                        // An option flagged as numeric is written as 1 or 0
                                                        // instead of the FDF mark or an empty string.
                                                        if (dr[callaza_i_sColNum].ToString() == "Y")
                                                        {
                                                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue, "1");
                                                        }
                                                        else
                                                        {
                                                            // A chosen option without the numeric flag gets the
                                                            // same FDF true mark as in fdf reports, even though
                                                            // the output is xml.
                                                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue, callaza_i_sFdfTrue);
                                                        }
                                                    }
                                                    else if (dr[callaza_i_sColNum].ToString() == "Y")
                                                    {
                                                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue, "0");
                                                    }
                                                    else
                                                    {
                                                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue, "");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (v_sCheckBox == "Y")
                                {
                                    // A numeric checkbox outside fdf becomes 1 for "Y" and 0 for
                                    // anything else, including an empty cell.
                                    if (v_sNum == "Y" && callaza_a_eTypVykazu != CALLAZA_Vykazy.callaza_TypVykazu.fdf)
                                    {
                                        if (callaza_i_sValue == "Y")
                                            callaza_i_sValue = "1";
                                        else
                                            callaza_i_sValue = "0";
                                    }
                                    else if (callaza_i_sValue == "Y")
                                    {
                                        // For xml with a non-numeric checkbox, "Y" is kept
                                        // unchanged. Only fdf turns it into the FDF true mark.
                                        if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.fdf)
                                        {
                                            callaza_i_sValue = callaza_i_sFdfTrue;
                                        }
                                    }
                                    else
                                    {
                                        // Any value other than "Y" clears the field, so an
                                        // unchecked box leaves no text.
                                        callaza_i_sValue = "";
                                    }
                                }
                                else if (v_sNum == "Y")
                                {
                                    // An empty value skips all number handling, so it is written
                                    // as empty. In fdf the sign placeholder is then left untouched
                                    // on this grid path.
                                    if (callaza_i_sValue != "")
                                    {
                                        // Declared at this level so the fdf sign step below can
                                        // use the parsed amount after the text has been reshaped.
                                        decimal v_decParseVariable = 0;
                                        // The number is converted to a dot-decimal form first, and
                                        // the culture is switched before parsing, because every
                                        // later step looks for "." as the separator.
                                        callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);
                                        // This call has no matching restore in this method, so
                                        // whatever setting it changes stays in effect after the
                                        // report.
                                        callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                                        // The decimal is used only to test for zero and to pick
                                        // the sign. The output is built from the text, not from
                                        // this decimal, so no rounding happens.
                                        v_decParseVariable = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);
                                        // A zero amount is written as an empty field, not "0".
                                        // This includes any value that parses to zero.
                                        if (v_decParseVariable == 0)
                                            callaza_i_sValue = "";
                                        else
                                        {
                                            // Dropping decimals skips both the digit fitting and
                                            // the separator change, so the value ends up with no
                                            // separator at all.
                                            if (v_sNumNoDecimal == "Y")
                                            {
                                                // This cuts at the decimal point without rounding,
                                                // for example "1234.56" becomes "1234". A value
                                                // without "." is kept as it is.
                                                var v_iDecPosition = callaza_i_sValue.IndexOf(".");
                                                if (v_iDecPosition > -1)
                                                    callaza_i_sValue = callaza_i_sValue.Substring(0, v_iDecPosition);
                                            }
                                            else
                                            {
                                                // An empty digit count keeps the fraction as the
                                                // converted text has it and only swaps the
                                                // separator.
                                                if (v_sDecDigits != "")
                                                {
                                                    // The map's digit count must be an integer string.
                                                    // Other text throws and fails the whole report.
                                                    int v_iDigits = int.Parse(v_sDecDigits);
                                                    int v_iLength; int v_iPoint;
                                                    v_iLength = callaza_i_sValue.Length;
                                                    // Length minus point position is the fraction length
                                                    // plus one, because it counts the point too. The
                                                    // tests below compare against that count.
                                                    v_iPoint = callaza_i_sValue.IndexOf(".");
                                                    // The fraction is fitted to the given number of
                                                    // digits by cutting or padding, never by rounding.
                                                    // With 2 digits, "12.345" becomes "12.34", "12.5"
                                                    // becomes "12.50", and "12" becomes "12.00".
                                                    if (v_iPoint > -1 && (v_iLength - v_iPoint) > v_iDigits)
                                                    {
                                                        // Example: "12.345" with 2 digits has length 6 and
                                                        // the point at 2, so it keeps 2 + 2 + 1 = 5
                                                        // characters, giving "12.34". "12.34" also lands
                                                        // here and keeps all 5 characters, so it stays
                                                        // unchanged.
                                                        callaza_i_sValue = callaza_i_sValue.Substring(0, (v_iPoint + v_iDigits + 1));
                                                    }
                                                    else if (v_iPoint > -1)
                                                    {
                                                        // Example: "12.5" with 2 digits has length 4 and the
                                                        // point at 2, so 2 - (4 - 2 - 1) = 1 zero is added.
                                                        // With 0 digits, a value with a point always takes
                                                        // the cut branch and keeps only the point, as in
                                                        // "12.".
                                                        callaza_i_sValue = callaza_i_sValue + "".PadRight(v_iDigits - (v_iLength - v_iPoint - 1), '0');
                                                    }
                                                    else
                                                    {
                                                        // A whole number such as "12" with 3 digits becomes
                                                        // "12.000" here, and "12," with a default comma
                                                        // after the separator step.
                                                        callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(v_iDigits, '0');
                                                    }
                                                }
                                                // The map's own separator is used when given.
                                                // Otherwise the value gets a decimal comma, for
                                                // example "12.50" becomes "12,50".
                                                if (v_sDecSeparator != "")
                                                    callaza_i_sValue = callaza_i_sValue.Replace(".", v_sDecSeparator);
                                                else
                                                    callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
                                            }
                                            // This runs after separator handling, so the minus is
                                            // removed from the final text, for example "-12,50"
                                            // becomes "12,50".
                                            if (v_sNumNoSign == "Y")
                                            {
                                                // The minus sign is dropped, so the sign must come
                                                // from a separate field when one is needed.
                                                callaza_i_sValue = callaza_i_sValue.Replace("-", "");
                                            }
                                        }
                                        // For fdf, a separate sign placeholder (the field's
                                        // placeholder followed by the sign suffix) receives "+" or
                                        // "-". It is taken from the parsed amount, so it is
                                        // correct even when the minus was stripped from the value.
                                        if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.fdf)
                                        {
                                            if (v_sExtraSign == "Y")
                                            {
                                                string v_sSign;
                                                v_sSign = "";
                                                // A zero amount also reaches this step and gets an
                                                // empty sign, so its sign placeholder is cleared
                                                // together with its value.
                                                if (v_decParseVariable > 0)
                                                    v_sSign = "+";
                                                else if (v_decParseVariable < 0)
                                                    v_sSign = "-";
                                                else if (v_decParseVariable == 0)
                                                    v_sSign = "";
                                                // The field's own placeholder is the start of the
                                                // sign placeholder, so the sign must be replaced
                                                // here, before the common replacement below, or that
                                                // replacement would consume the start of the sign
                                                // placeholder.
                                                callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue + callaza_i_sFdfSign, v_sSign);
                                            }
                                        }
                                    }
                                }
                                else if (v_sComboDescription == "Y")
                                {
                                    // The combo description is read from the form item named in
                                    // the map, not from the grid cell.
                                    callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[v_sMatrixId].CALLAZA_p_ComboDescription;
                                }
                                // The value is converted to character entities and then put into
                                // the template. On this grid path this happens for every report
                                // type, fdf included.
                                v_sItemColumnId = v_sTemplateValue;
                                // Conversion runs after all formatting, so the separator, sign and
                                // FDF marks written above pass through it as well.
                                CALLAZA_m_ZnakoveEntity(ref callaza_i_sValue);
                                // Every occurrence of the placeholder is replaced, so the template
                                // can repeat one placeholder to show a value several times.
                                callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sItemColumnId, callaza_i_sValue);
                            }
                        }
                        else
                        {
                            // This branch covers plain form items and also grid-flagged rows that
                            // have no row number.
                            if (v_sSboStatic == "Y")
                            {
                                // A static text item carries no value, so its caption is read
                                // instead.
                                callaza_i_sValue = ((IStaticText)callaza_a_clsForm.CALLAZA_p_Items[v_sMatrixId].CALLAZA_p_SboStaticText).Caption;
                            }
                            else
                            {
                                // The item's current value is taken as text, and all formatting
                                // below works on this string.
                                callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[v_sMatrixId].CALLAZA_p_Value;
                            }
                            // These rules mirror the grid branch, except that an empty number
                            // still clears its fdf sign placeholder and that only xml gets entity
                            // conversion.
                            if (v_sRadioBtn == "Y")
                            {
                                if (v_bContainsFdfOption)
                                {
                                    DataRow[] v_drChild = v_dr.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
                                    // The fdf option loop works as in the grid branch, but it is
                                    // fed by the item's value instead of a cell.
                                    if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.fdf)
                                    {
                                        int v_iCount = 0;
                                        int v_iTemplateValue = 0;
                                        if (callaza_i_sValue != "")
                                        {
                                            // Text in the item that is not an integer throws here,
                                            // as in the grid branch.
                                            v_iTemplateValue = int.Parse(callaza_i_sValue);
                                        }
                                        foreach (DataRow dr in v_drChild)
                                        {
                                            v_sTemplateValue = dr[callaza_i_sColTemplateValue].ToString();
                                            v_iCount = (v_iCount + 1);
                                            if ((v_iTemplateValue == v_iCount))
                                            {
                                                callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue, callaza_i_sFdfTrue);
                                            }
                                            else
                                            {
                                                callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue, "");
                                            }
                                        }
                                    }
                                    else if ((callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml) || (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1))
                                    {
                                        // Declared for both xml variants but counted only in the
                                        // xml1 loop.
                                        int v_iCount = 0;

                                        if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml)
                                        {
                                            // As in the grid branch, xml writes the raw value into
                                            // the first option's placeholder and needs at least
                                            // one option row.
                                            v_sTemplateValue = v_drChild[0][callaza_i_sColTemplateValue].ToString();
                                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue, callaza_i_sValue);
                                        }
                                        else if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1)
                                        {
                                            int v_iTemplateValue = 0;
                                            if (callaza_i_sValue != "")
                                            {
                                                v_iTemplateValue = int.Parse(callaza_i_sValue);
                                            }
                                            foreach (DataRow dr in v_drChild)
                                            {
                                                v_sTemplateValue = dr[callaza_i_sColTemplateValue].ToString();
                                                v_iCount = (v_iCount + 1);
                                                if ((v_iTemplateValue == v_iCount))
                                                {
                                                    if (dr[callaza_i_sColNum].ToString() == "Y")
                                                    {
                                                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue, "1");
                                                    }
                                                    else
                                                    {
                                                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue, callaza_i_sFdfTrue);
                                                    }
                                                }
                                                else if (dr[callaza_i_sColNum].ToString() == "Y")
                                                {
                                                    callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue, "0");
                                                }
                                                else
                                                {
                                                    callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue, "");
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (v_sCheckBox == "Y")
                            {
                                // For fdf the number flag is ignored, so "Y" becomes the FDF true
                                // mark and any other value becomes empty, as in the grid branch.
                                if (v_sNum == "Y" && callaza_a_eTypVykazu != CALLAZA_Vykazy.callaza_TypVykazu.fdf)
                                {
                                    if (callaza_i_sValue == "Y")
                                        callaza_i_sValue = "1";
                                    else
                                        callaza_i_sValue = "0";
                                }
                                else if (callaza_i_sValue == "Y")
                                {
                                    if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.fdf)
                                    {
                                        callaza_i_sValue = callaza_i_sFdfTrue;
                                    }
                                }
                                else
                                {
                                    callaza_i_sValue = "";
                                }
                            }
                            else if (v_sNum == "Y")
                            {
                                if (callaza_i_sValue != "")
                                {
                                    decimal v_decParseVariable = 0;
                                    // As in the grid branch, the text is brought to dot-decimal
                                    // form before it is parsed and reshaped.
                                    callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);
                                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                                    v_decParseVariable = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);
                                    if (v_decParseVariable == 0)
                                        callaza_i_sValue = "";
                                    else
                                    {
                                        if (v_sNumNoDecimal == "Y")
                                        {
                                            var v_iDecPosition = callaza_i_sValue.IndexOf(".");
                                            if (v_iDecPosition > -1)
                                                callaza_i_sValue = callaza_i_sValue.Substring(0, v_iDecPosition);
                                        }
                                        else
                                        {
                                            if (v_sDecDigits != "")
                                            {
                                                int v_iDigits = int.Parse(v_sDecDigits);
                                                int v_iLength; int v_iPoint;
                                                v_iLength = callaza_i_sValue.Length;
                                                v_iPoint = callaza_i_sValue.IndexOf(".");
                                                // The digit fitting is the same as in the grid
                                                // branch. It cuts when the fraction is at least as
                                                // long as the digit count, pads when shorter, and
                                                // adds a point and zeros when there is none.
                                                if (v_iPoint > -1 && (v_iLength - v_iPoint) > v_iDigits)
                                                {
                                                    callaza_i_sValue = callaza_i_sValue.Substring(0, (v_iPoint + v_iDigits + 1));
                                                }
                                                else if (v_iPoint > -1)
                                                {
                                                    callaza_i_sValue = callaza_i_sValue + "".PadRight(v_iDigits - (v_iLength - v_iPoint - 1), '0');
                                                }
                                                else
                                                {
                                                    callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(v_iDigits, '0');
                                                }
                                            }
                                            if (v_sDecSeparator != "")
                                                callaza_i_sValue = callaza_i_sValue.Replace(".", v_sDecSeparator);
                                            else
                                                callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
                                        }
                                        if (v_sNumNoSign == "Y")
                                        {
                                            callaza_i_sValue = callaza_i_sValue.Replace("-", "");
                                        }
                                    }
                                    if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.fdf)
                                    {
                                        if (v_sExtraSign == "Y")
                                        {
                                            string v_sSign;
                                            v_sSign = "";
                                            if (v_decParseVariable > 0)
                                                v_sSign = "+";
                                            else if (v_decParseVariable < 0)
                                                v_sSign = "-";
                                            else if (v_decParseVariable == 0)
                                                v_sSign = "";
                                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue + callaza_i_sFdfSign, v_sSign);
                                        }
                                    }
                                }
                                else if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.fdf && v_sExtraSign == "Y")
                                {
                                    // An empty item value clears the sign placeholder too, so no
                                    // leftover placeholder text stays in the fdf. The grid branch
                                    // has no such step.
                                    callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue + callaza_i_sFdfSign, "");
                                }
                            }
                            else if (v_sComboDescription == "Y")
                            {
                                callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[v_sMatrixId].CALLAZA_p_ComboDescription;
                            }
                            else if (v_sTemplateValue == callaza_i_sPdfPath)
                            {
                                // The PDF path placeholder gets a path only for fdf. For xml it is
                                // filled with the item's value like any other row.
                                if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.fdf)
                                {
                                    string v_sPath = "";
                                    // The second report kind decides where the blank PDF goes and
                                    // how the FDF refers to it. Only save uses a fixed name, while
                                    // save1 and save2 take the name from CALLAZA_m_SetPath.
                                    switch (callaza_i_TypVykazu2)
                                    {
                                        // The source PDF is the template name plus the optional
                                        // TVJ suffix in the template directory, so each TVJ
                                        // variant needs its own blank PDF there.
                                        case callaza_TypVykazu2.save:
                                            // The blank PDF is copied next to the output with a
                                            // year-month suffix, plus the TVJ suffix when one is
                                            // given. An existing file of the same name is
                                            // overwritten.
                                            v_sPath = callaza_i_sOutputDirPath + callaza_a_sTemplateName + "_" + callaza_i_sYearMonthExtension + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension;
                                            try
                                            {
                                                // If the copy fails, the user is told and the report
                                                // is not written at all.
                                                File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension, v_sPath, true);
                                            }
                                            catch (Exception ex)
                                            {
                                                // The message text comes from the language table and
                                                // holds %par1% for the path and %par2% for a line
                                                // break. The exception message is appended after it.
                                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", v_sPath);
                                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + ex.Message;
                                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                                // The finally block still runs and disposes the map.
                                                // The template string stays partly filled, and
                                                // nothing is saved or opened.
                                                return;
                                            }
                                            // Backslashes are doubled because the FDF file format
                                            // treats a backslash as an escape character.
                                            callaza_i_sValue = v_sPath.Replace("\\", "\\\\");
                                            break;
                                        case callaza_TypVykazu2.save1:
                                            // The path is built by CALLAZA_m_SetPath from a prefix
                                            // and an extension without the dot.
                                            v_sPath = callaza_i_clsBussiness.CALLAZA_m_SetPath(callaza_i_sOutputDirPath + callaza_a_sTemplateName + "_" + callaza_i_sYearMonthExtension + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + "_", callaza_i_sPdfExtension.TrimStart(new char[] { '.' }));
                                            try
                                            {
                                                File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension, v_sPath, true);
                                            }
                                            catch (Exception ex)
                                            {
                                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", v_sPath);
                                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + ex.Message;
                                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                                return;
                                            }
                                            callaza_i_sValue = v_sPath.Replace("\\", "\\\\");
                                            break;
                                        // The file is named and copied as in save1, and only the
                                        // value written into the FDF differs.
                                        case callaza_TypVykazu2.save2:
                                            v_sPath = callaza_i_clsBussiness.CALLAZA_m_SetPath(callaza_i_sOutputDirPath + callaza_a_sTemplateName + "_" + callaza_i_sYearMonthExtension + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + "_", callaza_i_sPdfExtension.TrimStart(new char[] { '.' }));
                                            try
                                            {
                                                File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension, v_sPath, true);
                                            }
                                            catch (Exception ex)
                                            {
                                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", v_sPath);
                                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + ex.Message;
                                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                                return;
                                            }
                                            // Here the output directory is cut from the path, so
                                            // the FDF is left with the file name alone.
                                            callaza_i_sValue = v_sPath.Replace(callaza_i_sOutputDirPath, "");
                                            break;
                                        // No file is copied here. The template name, optional TVJ
                                        // suffix and PDF extension are appended to the escaped
                                        // template directory.
                                        default:
                                            // By default the FDF points to the template PDF
                                            // itself, with only the directory part escaped.
                                            v_sPath = callaza_i_sTemplateDirPath.Replace("\\", "\\\\");
                                            callaza_i_sValue = v_sPath + callaza_a_sTemplateName + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension;
                                            break;
                                    }
                                }
                            }
                            // On the plain-item path, entity conversion is applied only to xml
                            // reports.
                            if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml || callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1)
                            {
                                CALLAZA_m_ZnakoveEntity(ref callaza_i_sValue);
                            }

                            // String.Replace changes every occurrence. If one placeholder is a
                            // prefix of another, the longer one would be damaged, so placeholders
                            // must be unique and not overlap.
                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(v_sTemplateValue, callaza_i_sValue);
                        }
                    }

                    //uložení nebo otevření TEMPLATE souboru (fdf nebo pdf)
                    if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.fdf)
                    {
                        // The target name depends on the second report kind. save1 gets it from
                        // CALLAZA_m_SetPath, and every other kind uses output directory, base
                        // name, the "110" suffix and the report type as extension.
                        string v_sFileName = "";
                        switch (callaza_i_TypVykazu2)
                        {
                            case callaza_TypVykazu2.save1:
                                // The template file is copied first so the output exists, and then
                                // its content is overwritten with the filled string.
                                v_sFileName = callaza_i_clsBussiness.CALLAZA_m_SetPath(callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "_", callaza_a_eTypVykazu.ToString());
                                try
                                {
                                    // The source is the template whose extension is the report
                                    // type name, that is, template name plus ".fdf".
                                    File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + "." + callaza_a_eTypVykazu.ToString(), v_sFileName, true);
                                }
                                catch (Exception ex)
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", v_sFileName);
                                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + ex.Message;
                                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    // As with the PDF copy, a failure here ends the method before
                                    // anything is saved or opened.
                                    return;
                                }
                                break;
                            default:
                                // Unlike the PDF copy, this name carries no TVJ suffix, so reports
                                // that differ only by TVJ share one fdf name.
                                v_sFileName = callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString();
                                try
                                {
                                    // Overwriting is allowed, so a second run with the same suffix
                                    // replaces the earlier file of the same name.
                                    File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + "." + callaza_a_eTypVykazu.ToString(), v_sFileName, true);
                                }
                                catch (Exception ex)
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", v_sFileName);
                                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + ex.Message;
                                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    return;
                                }
                                break;
                        }
                        // Diacritics are prepared on the whole filled string just before saving,
                        // so substituted values are included.
                        if (callaza_a_bPrepareDiacritical) { CALLAZA_m_PrepareDiacriticalFdf(ref callaza_i_sTemplateString); }
                        if (callaza_i_Encoding != null)
                        {
                            CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, v_sFileName, callaza_i_Encoding);
                        }
                        else
                        {
                            CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, v_sFileName, callaza_i_EncodingDefault);
                        }
                        // Process.Start with a bare program name depends on the system finding
                        // that program. Any exception from the first start moves on to the second.
                        try
                        {
                            // The file is opened in Adobe Reader first and, failing that, in
                            // Acrobat. If both fail, the user only gets a message and the saved
                            // file is kept.
                            System.Diagnostics.Process.Start("AcroRd32.exe", v_sFileName);
                        }
                        catch
                        {
                            // Acrobat is tried only when starting the reader throws. A reader that
                            // starts but cannot show the file does not lead here.
                            try
                            {
                                System.Diagnostics.Process.Start("Acrobat.exe", v_sFileName);
                            }

                            catch
                            {
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpenPDF_01"), 1, "", "", "");
                            }
                        }
                    }
                    else if ((callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml) || (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1))
                    {

                        // The xml is not written here. The filled string, the output directory, a
                        // name from base name and date suffix, a language table text with ".xml"
                        // appended, and the extension go to the add-on's save dialog.
                        if (callaza_i_Encoding != null)
                        {
                            // When running on another thread, a null form is passed to the dialog
                            // instead of a form object.
                            if (!callaza_a_sNewThread)
                            {
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_i_sTemplateString, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", callaza_i_Encoding);
                            }
                            else
                            {
                                // The cast to SAPbouiCOM.Form picks the overload that takes a form
                                // parameter, and that overload receives null here.
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_i_sTemplateString, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", (SAPbouiCOM.Form)null, callaza_i_Encoding);
                            }
                        }
                        else
                        {
                            if (!callaza_a_sNewThread)
                            {
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_i_sTemplateString, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", callaza_i_EncodingDefault);
                            }
                            else
                            {
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_i_sTemplateString, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", (SAPbouiCOM.Form)null, callaza_i_EncodingDefault);
                            }
                        }

                    }
                }
                else
                {
                    // No report is made when the output directory does not exist.
                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár " + callaza_i_sOutputDirPath + " neexistuje!", 1, "", "", "");
                }

            }
            catch (Exception ex)
            {
                // Every failure is rethrown with this method's name, but only the message is kept,
                // not the original stack.
                throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykazZMatrixu4 :: " + ex.Message);
            }
            finally
            {

                // Runs on every exit, including the early returns after failed copies and the
                // rethrow from the catch.
                if (v_dsXmlMap != null) v_dsXmlMap.Dispose();

            }
        }
    }
}
