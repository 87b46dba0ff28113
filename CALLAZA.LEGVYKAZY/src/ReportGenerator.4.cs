/*
 * Fills a multi-page form template by plain text replacement, driven by an XML map that pairs each
 * placeholder with either a form item or a column of a form matrix. The three page texts are read
 * from the template directory, and then the map rows are walked once. A header row puts one item
 * value into pages 1 to 3 and into every page copy made so far. A matrix row walks the matrix
 * records and writes each cell into the page-2 copy chosen by the running row number. Radio,
 * checkbox, number and combo rows are first turned into their output text, and in fdf save mode a
 * PDF path row also copies the template PDF into the output directory. For fdf, the pages are then
 * joined, optionally passed through CALLAZA_m_PrepareDiacriticalFdf, saved with the same encoding
 * used for reading, and opened in a viewer; path, date and value state lives in instance fields
 * that each call resets first.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections;
using System.Data;
using System.Diagnostics;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

using CALLAZA.Base;

using CALLAZA.Base.Attribute;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Tvorba vykazov
    /// </summary>
    public partial class ReportGenerator
    {
        /// <summary>
        /// Fills the three page templates "&lt;name&gt;_1", "_2" and "_3" from the form's items and
        /// matrices, following the map file "&lt;name&gt;" + map extension. Page 2 is copied once
        /// per page of matrix rows, and each copy takes rows 1 to callaza_a_iCountRowsOnPage. Only
        /// the fdf type is written out and opened. callaza_a_iCountRowsOnPage must be above zero,
        /// because it is used as a divisor.
        /// </summary>
        public void CALLAZA_m_GenerujVykazZMatrixu(ReportType callaza_a_eTypVykazu, CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, int callaza_a_iCountRowsOnPage, string callaza_a_sTVJ, bool callaza_a_bPrepareDiacritical)
        {
            // Declared outside the try so that the finally block can dispose it, even after the
            // early return on a failed PDF copy.
            DataSet callaza_l_clsDataSetVykaz = null;

            // Set only when the map file contains the option table. Both radio branches check it
            // before asking a map row for its option rows, because the relation to that table
            // exists only when the table does.
            bool callaza_l_bIsFdfOption = false;
            // Pages 1 and 3 exist once and receive every replacement. Page 2 is also the working
            // text that matrix rows swap in and out of the page-copy list.
            string callaza_l_sTemplateStringPage1 = string.Empty;
            string callaza_l_sTemplateStringPage2 = string.Empty;
            string callaza_l_sTemplateStringPage3 = string.Empty;
            // These hold the current map row's columns and are reloaded at the start of each loop
            // pass, so nothing read from one map row carries over to the next.
            string callaza_l_sSboItem = string.Empty;
            string callaza_l_sTemplateValue = string.Empty;
            string callaza_l_sExtraSign = string.Empty;
            string callaza_l_sRadioBox = string.Empty;
            string callaza_l_sCheckBox = string.Empty;
            string callaza_l_sComboDesc = string.Empty;
            string callaza_l_sNum = string.Empty;
            string callaza_l_sNumNoDecimal = string.Empty;
            string callaza_l_sNumNoSign = string.Empty;
            string callaza_l_sSboColumn = string.Empty;
            // "Y" marks a map row that belongs to a matrix. Both the sort of the map rows and the
            // choice of branch key on this value.
            string callaza_l_sIsSboMatrix = string.Empty;
            string callaza_l_sSboColumnRow = string.Empty;
            string callaza_l_sSboColumnRowNumber = string.Empty;

            // Receives the placeholder after any star has been replaced by a padded row number. It
            // is reused for every matrix record and for every blanking pass.
            string callaza_l_sPlaceHolder = string.Empty;

            // Holds one copy of the page-2 template per output page. If no matrix has rows, page 2
            // itself is written once.
            ArrayList callaza_l_aTemplateStringPageMatrix = new ArrayList();
            // Index into the page-copy list of the copy now loaded into page 2. It stays -1 until
            // a matrix with rows is met, and it is reset to 0 at the start of each such matrix.
            int callaza_l_iActTemplateStringPageMatrix = -1;

            // These instance fields are cleared on every call; the paths and file names built
            // below are read from them.
            callaza_i_sTemplateDirPath = "";
            callaza_i_sOutputDirPath = "";
            callaza_i_sDateExtension = "";
            callaza_i_sYearMonthExtension = "";
            callaza_i_sOutputFileName = "";
            // Holds the text that each replace step writes. Each header row, matrix cell and
            // formatting step overwrites it in turn, so it keeps the last value written after the
            // call.
            callaza_i_sValue = "";

            // Any exception below, apart from a failed PDF copy, which is handled on its own,
            // leaves through the catch at the end as a new exception that carries only the
            // message.
            try
            {
                // The template directory is used exactly as passed, with no existence check. A
                // missing map file makes the ReadXml call below throw.
                callaza_i_sTemplateDirPath = callaza_a_sTemplateDir;
                // The directory from the business layer wins; the argument is used only when that
                // returns an empty string.
                callaza_i_sOutputDirPath = callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();

                if (callaza_i_sOutputDirPath == "")
                {
                    // Any non-empty path from the business layer is used as it is, even when it
                    // names a missing directory. That case ends in the missing-directory message
                    // further down.
                    callaza_i_sOutputDirPath = callaza_a_sOutputDir;
                }

                // Paths are joined by plain concatenation, so this directory and the template
                // directory must end with a separator.
                if (callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(callaza_i_sOutputDirPath))
                {
                    // The clock is read separately for each of the two extensions. The value
                    // stored in the year-month field is the one built into the output file names
                    // below.
                    callaza_i_sDateExtension = CALLAZA_m_GetDateExtension(DateTime.Now);
                    callaza_i_sYearMonthExtension = CALLAZA_m_GetDateExtension(DateTime.Now, "110");
                    // Output files take the template name as their base. The TVJ suffix goes only
                    // into the PDF names, never into the fdf file name.
                    callaza_i_sOutputFileName = callaza_a_sTemplateName;

                    // The same encoding is used again when saving, so the output keeps the
                    // encoding the templates were read with.
                    if (callaza_i_Encoding != null)
                    {
                        // Each page template is read by its own name, the base name plus "_1",
                        // "_2" or "_3", and the report type is passed along with it.
                        callaza_l_sTemplateStringPage1 = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_1", callaza_i_sTemplateDirPath, callaza_a_eTypVykazu, callaza_i_Encoding);
                        callaza_l_sTemplateStringPage2 = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_2", callaza_i_sTemplateDirPath, callaza_a_eTypVykazu, callaza_i_Encoding);
                        callaza_l_sTemplateStringPage3 = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_3", callaza_i_sTemplateDirPath, callaza_a_eTypVykazu, callaza_i_Encoding);
                    }
                    else
                    {
                        // Falls back to the default encoding field, which the matching save branch
                        // below uses again.
                        callaza_l_sTemplateStringPage1 = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_1", callaza_i_sTemplateDirPath, callaza_a_eTypVykazu, callaza_i_EncodingDefault);
                        callaza_l_sTemplateStringPage2 = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_2", callaza_i_sTemplateDirPath, callaza_a_eTypVykazu, callaza_i_EncodingDefault);
                        callaza_l_sTemplateStringPage3 = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_3", callaza_i_sTemplateDirPath, callaza_a_eTypVykazu, callaza_i_EncodingDefault);
                    }

                    // Created here and released in the finally block, whether the method returns
                    // early, throws or runs to the end.
                    callaza_l_clsDataSetVykaz = new DataSet();
                    // The map file sits beside the templates and has the template name plus the
                    // map extension.
                    callaza_l_clsDataSetVykaz.ReadXml(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sMapExtension);

                    // If the option table is missing, radio rows skip the option handling and fall
                    // through to a plain replace with the raw value.
                    if (callaza_l_clsDataSetVykaz.Tables.Contains(callaza_i_sTableFdfOption))
                    {
                        callaza_l_bIsFdfOption = true;
                    }

                    // Rows with an empty item are skipped. Sorting by isSboMatrix puts values that
                    // sort before "Y", such as "N" or empty, first. Header values are therefore
                    // already in page 2 when it is copied per page, so every copy carries them.
                    DataRow[] callaza_l_aRowsMap = callaza_l_clsDataSetVykaz.Tables[callaza_i_sTableMAP].Select("sboItem<>''", "isSboMatrix");
                    // Declared outside the loop but reset for each map row before it is used.
                    string callaza_l_StringDecSeparator = "";
                    string callaza_l_sStringDecDigits = "";

                    // Each pass handles one map row, and all replacements for that row finish
                    // before the next row starts. Later rows therefore see the text that earlier
                    // rows already filled.
                    foreach (DataRow callaza_l_RowMap in callaza_l_aRowsMap)
                    {
                        // Names either a header item in the form's item collection or a matrix in
                        // its matrix collection, depending on the matrix flag read below.
                        callaza_l_sSboItem = callaza_l_RowMap[callaza_i_sColSboItem].ToString();
                        // The placeholder text searched for in the page texts. For matrix rows it
                        // may contain a star that stands for the row number.
                        callaza_l_sTemplateValue = callaza_l_RowMap[callaza_i_sColTemplateValue].ToString();
                        // Each flag column counts as set only when its text is exactly "Y". Any
                        // other text, including an empty cell, leaves that handling off.
                        callaza_l_sExtraSign = callaza_l_RowMap[callaza_i_sColExtraSign].ToString();
                        // Radio, checkbox, number and combo flags are tested in that order in both
                        // branches. A row with several flags set is handled only by the first one
                        // that matches.
                        callaza_l_sRadioBox = callaza_l_RowMap[callaza_i_sColRadioBtn].ToString();
                        callaza_l_sCheckBox = callaza_l_RowMap[callaza_i_sColCheckBox].ToString();
                        callaza_l_sComboDesc = callaza_l_RowMap[callaza_i_sColComboDesc].ToString();
                        callaza_l_sNum = callaza_l_RowMap[callaza_i_sColNum].ToString();
                        // The no-decimal and no-sign flags act only on number rows, and only when
                        // the parsed value is not zero.
                        callaza_l_sNumNoDecimal = callaza_l_RowMap[callaza_i_sColNumNoDecimal].ToString();
                        callaza_l_sNumNoSign = callaza_l_RowMap[callaza_i_sColNumNoSign].ToString();
                        // For matrix rows, names the column of the matrix records whose cell is
                        // written for each record.
                        callaza_l_sSboColumn = callaza_l_RowMap[callaza_i_sColSboColumn].ToString();
                        callaza_l_sIsSboMatrix = callaza_l_RowMap[callaza_i_sColIsSboMatrix].ToString();
                        // The star is removed so that the rest names the row-number column in the
                        // matrix records.
                        callaza_l_sSboColumnRow = callaza_l_RowMap[callaza_i_sColSboColumnRow].ToString().Replace("*", "");
                        // Reset for every row, so a row with an empty cell, or a map without this
                        // column, ends up with the comma fallback.
                        callaza_l_StringDecSeparator = "";

                        // Separator and digit columns are optional in the map. Without them the
                        // separator falls back to a comma and no padding or cutting is done.
                        if (callaza_l_RowMap.Table.Columns.IndexOf(callaza_i_sColDecSeparator) > -1)
                        {
                            // Any text is accepted, and every dot in the formatted number is
                            // replaced by it. A separator of "." therefore leaves the dot
                            // unchanged.
                            callaza_l_StringDecSeparator = callaza_l_RowMap[callaza_i_sColDecSeparator].ToString();
                        }

                        // Reset in the same way as the separator, so an empty digit cell means
                        // that no cutting or padding is done.
                        callaza_l_sStringDecDigits = "";

                        if (callaza_l_RowMap.Table.Columns.IndexOf(callaza_i_sColDecDigits) > -1)
                        {
                            // When set, the value must be integer text. The digit handling parses
                            // it with int.Parse, which throws on anything else and ends the report
                            // through the outer catch.
                            callaza_l_sStringDecDigits = callaza_l_RowMap[callaza_i_sColDecDigits].ToString();
                        }

                        // Map rows with no placeholder are ignored.
                        if (callaza_l_sTemplateValue != "")
                        {
                            // "Y" sends the row to the per-record matrix handling. Any other value
                            // treats the item as a single header field.
                            if (callaza_l_sIsSboMatrix == "Y")
                            {
                                // An empty matrix goes to the branch further down that blanks its
                                // placeholders on pages that already exist, or on page 2 itself
                                // before any exist.
                                if (callaza_a_clsForm.CALLAZA_p_Matrixes[callaza_l_sSboItem].CALLAZA_m_RowsCount() > 0)
                                {
                                    // The records must contain the column named by sboColumn and
                                    // the row-number column, or reading a record below throws.
                                    DataTable callaza_l_dtMatrixRecords = callaza_a_clsForm.CALLAZA_p_Matrixes[callaza_l_sSboItem].CALLAZA_m_GetRecords();

                                    // The page count is fixed by the first matrix with rows; later
                                    // matrices reuse the same copies.
                                    if (callaza_l_aTemplateStringPageMatrix.Count == 0)
                                    {
                                        // One page per started page. For example, 25 rows at 10
                                        // per page give 3 pages, and 20 rows give 2 pages.
                                        for (int callaza_l_i = 0; callaza_l_i <= (callaza_l_dtMatrixRecords.Rows.Count - 1) / callaza_a_iCountRowsOnPage; callaza_l_i++ )
                                        {
                                            // Every copy starts from the same text and holds the
                                            // same starred placeholders, so each page can fill its
                                            // own slots from 1 up to the page size.
                                            callaza_l_aTemplateStringPageMatrix.Add(callaza_l_sTemplateStringPage2);
                                        }
                                    }

                                    // Each map row, which is one matrix column, starts again at
                                    // the first page copy, so all columns of a row land on the
                                    // same page.
                                    callaza_l_iActTemplateStringPageMatrix = 0;
                                    // The working text is replaced by the first copy. Once copies
                                    // exist, earlier page-2 content reaches the output only
                                    // through what was stored in the list.
                                    callaza_l_sTemplateStringPage2 = callaza_l_aTemplateStringPageMatrix[callaza_l_iActTemplateStringPageMatrix].ToString();

                                    // Records are taken in table order. The slot each record fills
                                    // comes from its own row-number cell, not from its position in
                                    // the table.
                                    foreach (DataRow callaza_l_dtRow in callaza_l_dtMatrixRecords.Rows)
                                    {
                                        // The cell is read as text, and a DBNull cell gives an
                                        // empty string, which the steps below treat like an empty
                                        // value.
                                        callaza_i_sValue = callaza_l_dtRow[callaza_l_sSboColumn].ToString();
                                        // Used both to build the starred placeholder and to detect
                                        // the last row of a page.
                                        callaza_l_sSboColumnRowNumber = callaza_l_dtRow[callaza_l_sSboColumnRow].ToString();

                                        // A radio row with no option table, or with a report type
                                        // other than fdf or Xml2, keeps its value unchanged for
                                        // the shared replace below.
                                        if (callaza_l_sRadioBox == "Y")
                                        {
                                            if (callaza_l_bIsFdfOption)
                                            {
                                                // DataSet.ReadXml names the relation of a nested
                                                // table "<parent>_<child>", so this picks the option
                                                // rows nested under this map row.
                                                DataRow[] callaza_l_aRowsFdfOption = callaza_l_RowMap.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);

                                                if (callaza_a_eTypVykazu == ReportType.fdf)
                                                {
                                                    int callaza_l_iFdfOptionNum = 0;

                                                    if (callaza_i_sValue != "")
                                                    {
                                                        // The value is the 1-based position of the option
                                                        // row to tick; an empty value gives 0 and clears
                                                        // every option. A non-numeric value throws and ends
                                                        // the whole report through the outer catch.
                                                        callaza_l_iFdfOptionNum = int.Parse(callaza_i_sValue);
                                                    }

                                                    // Counts the option rows from 1, so that the count
                                                    // matches the 1-based value.
                                                    int callaza_l_i = 0;

                                                    // Options are checked in the order GetChildRows
                                                    // returns them, and that order decides which row
                                                    // counts as number 1.
                                                    foreach (DataRow callaza_l_RowFdfOption in callaza_l_aRowsFdfOption)
                                                    {
                                                        callaza_l_sTemplateValue = callaza_l_RowFdfOption[callaza_i_sColTemplateValue].ToString();

                                                        callaza_l_i++;

                                                        // For example, value "2" sets the second option
                                                        // placeholder to the fdf true value and replaces all
                                                        // the others with "".
                                                        if (callaza_l_iFdfOptionNum == callaza_l_i)
                                                        {
                                                            // The chosen option is written to page 1, the
                                                            // working page-2 copy and page 3. Other page copies
                                                            // are reached only when they are loaded as the
                                                            // working copy.
                                                            callaza_l_sTemplateStringPage2 = callaza_l_sTemplateStringPage2.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                            callaza_l_sTemplateStringPage1 = callaza_l_sTemplateStringPage1.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                            callaza_l_sTemplateStringPage3 = callaza_l_sTemplateStringPage3.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                        }
                                                        else
                                                        {
                                                            // Options that were not chosen are removed
                                                            // completely, which leaves an empty field.
                                                            callaza_l_sTemplateStringPage2 = callaza_l_sTemplateStringPage2.Replace(callaza_l_sTemplateValue, "");
                                                            callaza_l_sTemplateStringPage1 = callaza_l_sTemplateStringPage1.Replace(callaza_l_sTemplateValue, "");
                                                            callaza_l_sTemplateStringPage3 = callaza_l_sTemplateStringPage3.Replace(callaza_l_sTemplateValue, "");
                                                        }
                                                    }
                                                }
                                                else if (callaza_a_eTypVykazu == ReportType.Xml2)
                                                {
                                                    // Xml2 writes the raw value into the first option's
                                                    // placeholder, so at least one option row must
                                                    // exist.
                                                    callaza_l_sTemplateValue = callaza_l_aRowsFdfOption[0][callaza_i_sColTemplateValue].ToString();
                                                    callaza_l_sTemplateStringPage2 = callaza_l_sTemplateStringPage2.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                                                    callaza_l_sTemplateStringPage1 = callaza_l_sTemplateStringPage1.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                                                    callaza_l_sTemplateStringPage3 = callaza_l_sTemplateStringPage3.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                                                }
                                            }
                                        }
                                        else if (callaza_l_sCheckBox == "Y")
                                        {
                                            // Outside fdf, a numeric checkbox becomes "1" for "Y"
                                            // and "0" for anything else.
                                            if (callaza_l_sNum == "Y" && callaza_a_eTypVykazu != ReportType.fdf)
                                            {
                                                // For example, "Y" becomes "1", while "N" or an
                                                // empty cell becomes "0".
                                                if (callaza_i_sValue == "Y")
                                                {
                                                    callaza_i_sValue = "1";
                                                }
                                                else
                                                {
                                                    // Any value other than "Y", including an empty cell,
                                                    // becomes "0" here.
                                                    callaza_i_sValue = "0";
                                                }
                                            }
                                            else if (callaza_i_sValue == "Y")
                                            {
                                                // In fdf, "Y" is replaced by the fdf true value. In
                                                // other report types, a checkbox that is not numeric
                                                // keeps "Y" unchanged.
                                                if (callaza_a_eTypVykazu == ReportType.fdf)
                                                {
                                                    callaza_i_sValue = callaza_i_sFdfTrue;
                                                }
                                            }
                                            else
                                            {
                                                // Any other value, in any report type, writes an
                                                // empty field.
                                                callaza_i_sValue = "";
                                            }
                                        }
                                        else if (callaza_l_sNum == "Y")
                                        {
                                            // An empty number skips parsing, formatting and the
                                            // sign field, and goes to the shared replace as an
                                            // empty value.
                                            if (callaza_i_sValue != "")
                                            {
                                                // Declared before parsing so that the sign step
                                                // below can read the parsed value after the text has
                                                // been cut and stripped.
                                                Decimal callaza_l_Value = 0;

                                                // The SAP-formatted number is converted to
                                                // dot-decimal text first, and the US culture is set
                                                // before parsing, so the parse reads the dot as the
                                                // decimal point.
                                                callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);

                                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                                                // The parsed value is used only for the zero test
                                                // and the sign. The text that goes into the template
                                                // is formatted from the converted string, not from
                                                // this decimal.
                                                callaza_l_Value = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);

                                                // Zero is written as an empty field, not as "0".
                                                if (callaza_l_Value == 0)
                                                {
                                                    // For example, "0.00" parses to zero and is written
                                                    // as an empty field, and its sign field, if there is
                                                    // one, is cleared too.
                                                    callaza_i_sValue = "";
                                                }
                                                else
                                                {
                                                    // No-decimal takes precedence over the other
                                                    // settings. The digit count and the separator are
                                                    // then ignored, since no dot is left to replace.
                                                    if (callaza_l_sNumNoDecimal == "Y")
                                                    {
                                                        // Cuts the decimals, without rounding: "123.75"
                                                        // becomes "123".
                                                        int callaza_l_iDotIndex = callaza_i_sValue.IndexOf(".");
                                                        // A whole number has no dot and is left as it is.
                                                        if (callaza_l_iDotIndex > -1)
                                                        {
                                                            // Negative values keep their minus here, so
                                                            // "-123.75" becomes "-123".
                                                            callaza_i_sValue = callaza_i_sValue.Substring(0, callaza_l_iDotIndex);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Without a digit count, the decimals stay as
                                                        // converted and only the separator is swapped.
                                                        if (callaza_l_sStringDecDigits != "")
                                                        {
                                                            // With 2 digits, "12.345" is cut to "12.34", "12.5"
                                                            // is padded to "12.50" and "12" becomes "12.00".
                                                            int callaza_l_iDecDigits = int.Parse(callaza_l_sStringDecDigits);
                                                            int callaza_l_iValueLength = callaza_i_sValue.Length;
                                                            int callaza_l_iDotIndex = callaza_i_sValue.IndexOf(".");

                                                            // Length minus dot index counts the dot plus the
                                                            // decimals. For "12.345" that is 6 - 2 = 4, more
                                                            // than 2, so the substring up to 2 + 2 + 1 keeps
                                                            // "12.34". "12.34" gives 3, also more than 2, and
                                                            // stays as it is.
                                                            if (callaza_l_iDotIndex > -1 && callaza_l_iValueLength - callaza_l_iDotIndex > callaza_l_iDecDigits)
                                                            {
                                                                callaza_i_sValue = callaza_i_sValue.Substring(0, callaza_l_iDotIndex + callaza_l_iDecDigits + 1);
                                                            }
                                                            else if (callaza_l_iDotIndex > -1)
                                                            {
                                                                // Reached only when there are fewer decimals than
                                                                // required. "12.5" has 4 - 2 - 1 = 1 decimal, so 2 -
                                                                // 1 = 1 zero is added.
                                                                callaza_i_sValue = callaza_i_sValue + "".PadRight(callaza_l_iDecDigits - (callaza_l_iValueLength - callaza_l_iDotIndex - 1), '0');
                                                            }
                                                            else
                                                            {
                                                                // With no dot the number is whole, so a dot and the
                                                                // full count of zeros are added.
                                                                callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(callaza_l_iDecDigits, '0');
                                                            }
                                                        }

                                                        // The separator is swapped only after cutting and
                                                        // padding, because those steps look for the dot.
                                                        if (callaza_l_StringDecSeparator != "")
                                                        {
                                                            callaza_i_sValue = callaza_i_sValue.Replace(".", callaza_l_StringDecSeparator);
                                                        }
                                                        else
                                                        {
                                                            // For example, "12.50" becomes "12,50".
                                                            callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
                                                        }
                                                    }

                                                    // The minus is removed after formatting. In fdf, the
                                                    // sign can still be shown through the extra sign
                                                    // field.
                                                    if (callaza_l_sNumNoSign == "Y")
                                                    {
                                                        // Every minus in the text is removed, so "-12,50"
                                                        // becomes "12,50".
                                                        callaza_i_sValue = callaza_i_sValue.Replace("-", "");
                                                    }
                                                }

                                                // This must run before the plain placeholder is
                                                // replaced below. The sign field's name starts with
                                                // the placeholder, and an earlier replace would
                                                // leave only the sign suffix behind.
                                                if (callaza_a_eTypVykazu == ReportType.fdf && callaza_l_sExtraSign == "Y")
                                                {
                                                    string callaza_l_sExtraSignValue = "";

                                                    // The sign comes from the parsed value, so it is
                                                    // right even when the minus was stripped from the
                                                    // text. Zero gives an empty sign.
                                                    if (callaza_l_Value > 0)
                                                    {
                                                        callaza_l_sExtraSignValue = "+";
                                                    }
                                                    else if (callaza_l_Value < 0)
                                                    {
                                                        callaza_l_sExtraSignValue = "-";
                                                    }
                                                    else if (callaza_l_Value == 0)
                                                    {
                                                        callaza_l_sExtraSignValue = "";
                                                    }

                                                    // The sign field's name is the placeholder with its
                                                    // star replaced by the padded row number, followed
                                                    // by the fdf sign suffix, so each record's sign goes
                                                    // to its own field. With 9 rows per page, row "3"
                                                    // and placeholder "N*" give "N3" followed by the
                                                    // suffix.
                                                    callaza_l_sTemplateStringPage1 = callaza_l_sTemplateStringPage1.Replace(callaza_l_sTemplateValue.Replace("*", callaza_l_sSboColumnRowNumber.PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')) + callaza_i_sFdfSign, callaza_l_sExtraSignValue);
                                                    callaza_l_sTemplateStringPage3 = callaza_l_sTemplateStringPage3.Replace(callaza_l_sTemplateValue.Replace("*", callaza_l_sSboColumnRowNumber.PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')) + callaza_i_sFdfSign, callaza_l_sExtraSignValue);
                                                    callaza_l_sTemplateStringPage2 = callaza_l_sTemplateStringPage2.Replace(callaza_l_sTemplateValue.Replace("*", callaza_l_sSboColumnRowNumber.PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')) + callaza_i_sFdfSign, callaza_l_sExtraSignValue);
                                                }
                                            }
                                        }
                                        else if (callaza_l_sComboDesc == "Y")
                                        {
                                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[callaza_l_sSboItem].CALLAZA_p_ComboDescription;
                                        }

                                        // A star in the placeholder takes the row number, padded
                                        // to the width of the page size. With 12 rows per page,
                                        // row "3" turns "R*_X" into "R03_X".
                                        if (callaza_l_sTemplateValue.IndexOf("*") > -1)
                                        {
                                            callaza_l_sPlaceHolder = callaza_l_sTemplateValue.Replace("*", callaza_l_sSboColumnRowNumber.PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0'));
                                        }
                                        else
                                        {
                                            // Without a star, every record targets the same
                                            // placeholder. On each page copy, the first record
                                            // that reaches it fills it, and later records find
                                            // nothing left to replace.
                                            callaza_l_sPlaceHolder = callaza_l_sTemplateValue;
                                        }

                                        // Pages 1 and 3 are searched as well, so a row placeholder
                                        // that also appears there takes the value of the first
                                        // record that reaches it.
                                        callaza_l_sTemplateStringPage2 = callaza_l_sTemplateStringPage2.Replace(callaza_l_sPlaceHolder, callaza_i_sValue);
                                        callaza_l_sTemplateStringPage1 = callaza_l_sTemplateStringPage1.Replace(callaza_l_sPlaceHolder, callaza_i_sValue);
                                        callaza_l_sTemplateStringPage3 = callaza_l_sTemplateStringPage3.Replace(callaza_l_sPlaceHolder, callaza_i_sValue);

                                        // The row-number column must count from 1 to the page size
                                        // and restart on each page. It must match the page size's
                                        // text exactly, with no leading zeros, for the page to
                                        // switch here.
                                        if (callaza_l_sSboColumnRowNumber == callaza_a_iCountRowsOnPage.ToString() && callaza_l_iActTemplateStringPageMatrix < callaza_l_aTemplateStringPageMatrix.Count)
                                        {
                                            // The filled copy is stored back before the next copy
                                            // is loaded, because strings are replaced, not changed
                                            // in place. Rows past the last copy are left out.
                                            callaza_l_aTemplateStringPageMatrix[callaza_l_iActTemplateStringPageMatrix] = callaza_l_sTemplateStringPage2;

                                            callaza_l_iActTemplateStringPageMatrix++;

                                            // After the last copy is stored, no further copy is
                                            // loaded. The working text still holds the last page,
                                            // which is already saved in the list.
                                            if (callaza_l_iActTemplateStringPageMatrix < callaza_l_aTemplateStringPageMatrix.Count)
                                            {
                                                // The next copy becomes the working text for the
                                                // following records.
                                                callaza_l_sTemplateStringPage2 = callaza_l_aTemplateStringPageMatrix[callaza_l_iActTemplateStringPageMatrix].ToString();
                                            }
                                        }
                                    }

                                    // The last page is not full, so its unused slots are cleared
                                    // for this column. With 25 rows at 10 per page, slots 6 to 10
                                    // of the third page are blanked.
                                    if (callaza_l_iActTemplateStringPageMatrix < callaza_l_aTemplateStringPageMatrix.Count)
                                    {
                                        // The first free slot is the remainder plus one. With 7
                                        // rows at 5 per page, 7 % 5 = 2, so slots 3 to 5 of the
                                        // second page are cleared.
                                        for (int callaza_l_i = (callaza_l_dtMatrixRecords.Rows.Count % callaza_a_iCountRowsOnPage) + 1; callaza_l_i <= callaza_a_iCountRowsOnPage; callaza_l_i++)
                                        {
                                            // Without a star, this clears the plain placeholder
                                            // itself on the last page.
                                            callaza_l_sTemplateStringPage2 = callaza_l_sTemplateStringPage2.Replace(callaza_l_sTemplateValue.Replace("*", callaza_l_i.ToString().PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')), "");
                                        }

                                        // Without this store, the last partial page would keep its
                                        // unfilled placeholders.
                                        callaza_l_aTemplateStringPageMatrix[callaza_l_iActTemplateStringPageMatrix] = callaza_l_sTemplateStringPage2;
                                    }
                                }
                                else if (callaza_l_aTemplateStringPageMatrix.Count > 0)
                                {
                                    // This is an empty matrix met after page copies already exist.
                                    // Every copy has slots 1 to the page size blanked for this
                                    // column.
                                    for (int callaza_l_i = 0; callaza_l_i < callaza_l_aTemplateStringPageMatrix.Count; callaza_l_i++)
                                    {
                                        // Each copy is loaded into the working text, blanked, and
                                        // stored back before the next copy is loaded.
                                        callaza_l_sTemplateStringPage2 = callaza_l_aTemplateStringPageMatrix[callaza_l_i].ToString();

                                        for (int callaza_l_j = 1; callaza_l_j <= callaza_a_iCountRowsOnPage; callaza_l_j++)
                                        {
                                            if (callaza_l_sTemplateValue.IndexOf("*") > -1)
                                            {
                                                // Uses the same star padding as filled rows, so
                                                // blanking hits exactly the slots a record would
                                                // fill. With 100 rows per page, slot 7 becomes
                                                // "007".
                                                callaza_l_sPlaceHolder = callaza_l_sTemplateValue.Replace("*", callaza_l_j.ToString().PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0'));
                                            }
                                            else
                                            {
                                                // Without a star, the same placeholder is cleared on
                                                // every pass. Passes after the first find nothing to
                                                // replace.
                                                callaza_l_sPlaceHolder = callaza_l_sTemplateValue;
                                            }

                                            callaza_l_sTemplateStringPage2 = callaza_l_sTemplateStringPage2.Replace(callaza_l_sPlaceHolder, "");
                                        }

                                        // Stored back for each copy. Afterwards the working text
                                        // keeps the content of the last copy.
                                        callaza_l_aTemplateStringPageMatrix[callaza_l_i] = callaza_l_sTemplateStringPage2;
                                    }
                                }
                                else
                                {
                                    // No page copies exist yet, so the blanks go into page 2
                                    // itself, and every copy made later starts without these
                                    // placeholders.
                                    for (int callaza_l_j = 1; callaza_l_j <= callaza_a_iCountRowsOnPage; callaza_l_j++)
                                    {
                                        callaza_l_sTemplateStringPage2 = callaza_l_sTemplateStringPage2.Replace(callaza_l_sTemplateValue.Replace("*", callaza_l_j.ToString().PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')), "");
                                    }
                                }
                            }
                            else
                            {
                                // The value of a header item: one value for the whole report.
                                callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[callaza_l_sSboItem].CALLAZA_p_Value;

                                // Header radio rows follow the same rules as matrix radio rows,
                                // but each replacement is also applied to every page copy.
                                if (callaza_l_sRadioBox == "Y")
                                {
                                    if (callaza_l_bIsFdfOption)
                                    {
                                        // Uses the same relation name as the matrix branch, built
                                        // from the map table name and the option table name.
                                        DataRow[] callaza_l_aRowsFdfOption = callaza_l_RowMap.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);

                                        if (callaza_a_eTypVykazu == ReportType.fdf)
                                        {
                                            int callaza_l_iFdfOptionNum = 0;

                                            if (callaza_i_sValue != "")
                                            {
                                                callaza_l_iFdfOptionNum = int.Parse(callaza_i_sValue);
                                            }

                                            int callaza_l_i = 0;

                                            foreach (DataRow callaza_l_RowFdfOption in callaza_l_aRowsFdfOption)
                                            {
                                                callaza_l_sTemplateValue = callaza_l_RowFdfOption[callaza_i_sColTemplateValue].ToString();

                                                callaza_l_i++;

                                                // For example, with three option rows and value "3",
                                                // the first two placeholders are cleared and the
                                                // third gets the fdf true value.
                                                if (callaza_l_iFdfOptionNum == callaza_l_i)
                                                {
                                                    callaza_l_sTemplateStringPage1 = callaza_l_sTemplateStringPage1.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                    callaza_l_sTemplateStringPage3 = callaza_l_sTemplateStringPage3.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                    callaza_l_sTemplateStringPage2 = callaza_l_sTemplateStringPage2.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);

                                                    // Copies of page 2 already in the list do not see
                                                    // later changes to page 2 itself, so each
                                                    // replacement is also applied to every copy.
                                                    for (int callaza_l_j = 0; callaza_l_j < callaza_l_aTemplateStringPageMatrix.Count; callaza_l_j++)
                                                    {
                                                        callaza_l_aTemplateStringPageMatrix[callaza_l_j] = callaza_l_aTemplateStringPageMatrix[callaza_l_j].ToString().Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                    }
                                                }
                                                else
                                                {
                                                    // Cleared on pages 1 to 3 here, and on every page
                                                    // copy just below.
                                                    callaza_l_sTemplateStringPage1 = callaza_l_sTemplateStringPage1.Replace(callaza_l_sTemplateValue, "");
                                                    callaza_l_sTemplateStringPage3 = callaza_l_sTemplateStringPage3.Replace(callaza_l_sTemplateValue, "");
                                                    callaza_l_sTemplateStringPage2 = callaza_l_sTemplateStringPage2.Replace(callaza_l_sTemplateValue, "");

                                                    for (int callaza_l_j = 0; callaza_l_j < callaza_l_aTemplateStringPageMatrix.Count; callaza_l_j++)
                                                    {
                                                        callaza_l_aTemplateStringPageMatrix[callaza_l_j] = callaza_l_aTemplateStringPageMatrix[callaza_l_j].ToString().Replace(callaza_l_sTemplateValue, "");
                                                    }
                                                }
                                            }
                                        }
                                        else if (callaza_a_eTypVykazu == ReportType.Xml2)
                                        {
                                            // Reads the placeholder from the first child row. If
                                            // this map row has no option rows, the indexing
                                            // throws.
                                            callaza_l_sTemplateValue = callaza_l_aRowsFdfOption[0][callaza_i_sColTemplateValue].ToString();
                                            callaza_l_sTemplateStringPage1 = callaza_l_sTemplateStringPage1.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                                            callaza_l_sTemplateStringPage3 = callaza_l_sTemplateStringPage3.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                                            callaza_l_sTemplateStringPage2 = callaza_l_sTemplateStringPage2.Replace(callaza_l_sTemplateValue, callaza_i_sValue);

                                            // The raw value reaches every page copy as well.
                                            for (int callaza_l_j = 0; callaza_l_j < callaza_l_aTemplateStringPageMatrix.Count; callaza_l_j++)
                                            {
                                                callaza_l_aTemplateStringPageMatrix[callaza_l_j] = callaza_l_aTemplateStringPageMatrix[callaza_l_j].ToString().Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                                            }
                                        }
                                    }
                                }
                                else if (callaza_l_sCheckBox == "Y")
                                {
                                    // Uses the same checkbox rules as matrix rows. The result goes
                                    // through the shared replace below, which reaches every page
                                    // copy too.
                                    if (callaza_l_sNum == "Y" && callaza_a_eTypVykazu != ReportType.fdf)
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
                                    else if (callaza_i_sValue == "Y")
                                    {
                                        if (callaza_a_eTypVykazu == ReportType.fdf)
                                        {
                                            callaza_i_sValue = callaza_i_sFdfTrue;
                                        }
                                    }
                                    else
                                    {
                                        // Other values clear the field on all pages and in every
                                        // copy, through the shared replace below.
                                        callaza_i_sValue = "";
                                    }
                                }
                                else if (callaza_l_sNum == "Y")
                                {
                                    // Uses the same conversion, cutting, padding, separator and
                                    // minus steps as a matrix number, applied once to the item's
                                    // value.
                                    if (callaza_i_sValue != "")
                                    {
                                        Decimal callaza_l_Value = 0;

                                        callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);

                                        callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                                        callaza_l_Value = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);

                                        if (callaza_l_Value == 0)
                                        {
                                            callaza_i_sValue = "";
                                        }
                                        else
                                        {
                                            if (callaza_l_sNumNoDecimal == "Y")
                                            {
                                                int callaza_l_iDotIndex = callaza_i_sValue.IndexOf(".");
                                                if (callaza_l_iDotIndex > -1)
                                                {
                                                    callaza_i_sValue = callaza_i_sValue.Substring(0, callaza_l_iDotIndex);
                                                }
                                            }
                                            else
                                            {
                                                if (callaza_l_sStringDecDigits != "")
                                                {
                                                    int callaza_l_iDecDigits = int.Parse(callaza_l_sStringDecDigits);
                                                    int callaza_l_iValueLength = callaza_i_sValue.Length;
                                                    int callaza_l_iDotIndex = callaza_i_sValue.IndexOf(".");

                                                    // Uses the same test as for matrix numbers. "7.1"
                                                    // with 3 digits gives 3 - 1 = 2, which is not more
                                                    // than 3, so the next branch pads it to "7.100".
                                                    if (callaza_l_iDotIndex > -1 && callaza_l_iValueLength - callaza_l_iDotIndex > callaza_l_iDecDigits)
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue.Substring(0, callaza_l_iDotIndex + callaza_l_iDecDigits + 1);
                                                    }
                                                    else if (callaza_l_iDotIndex > -1)
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue + "".PadRight(callaza_l_iDecDigits - (callaza_l_iValueLength - callaza_l_iDotIndex - 1), '0');
                                                    }
                                                    else
                                                    {
                                                        // For example, "5" with 3 digits becomes "5.000"
                                                        // before the separator is swapped.
                                                        callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(callaza_l_iDecDigits, '0');
                                                    }
                                                }

                                                if (callaza_l_StringDecSeparator != "")
                                                {
                                                    callaza_i_sValue = callaza_i_sValue.Replace(".", callaza_l_StringDecSeparator);
                                                }
                                                else
                                                {
                                                    // Without a separator column or value, "5.000"
                                                    // becomes "5,000".
                                                    callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
                                                }
                                            }

                                            if (callaza_l_sNumNoSign == "Y")
                                            {
                                                callaza_i_sValue = callaza_i_sValue.Replace("-", "");
                                            }
                                        }

                                        // Header sign fields have no star to fill, so the field
                                        // name is simply the placeholder followed by the fdf sign
                                        // suffix.
                                        if (callaza_a_eTypVykazu == ReportType.fdf && callaza_l_sExtraSign == "Y")
                                        {
                                            string callaza_l_sExtraSignValue = "";

                                            if (callaza_l_Value > 0)
                                            {
                                                callaza_l_sExtraSignValue = "+";
                                            }
                                            else if (callaza_l_Value < 0)
                                            {
                                                callaza_l_sExtraSignValue = "-";
                                            }
                                            else if (callaza_l_Value == 0)
                                            {
                                                callaza_l_sExtraSignValue = "";
                                            }

                                            // The sign field is set or cleared on pages 1 to 3
                                            // here, and on every page copy just below.
                                            callaza_l_sTemplateStringPage1 = callaza_l_sTemplateStringPage1.Replace(callaza_l_sTemplateValue + callaza_i_sFdfSign, callaza_l_sExtraSignValue);
                                            callaza_l_sTemplateStringPage3 = callaza_l_sTemplateStringPage3.Replace(callaza_l_sTemplateValue + callaza_i_sFdfSign, callaza_l_sExtraSignValue);
                                            callaza_l_sTemplateStringPage2 = callaza_l_sTemplateStringPage2.Replace(callaza_l_sTemplateValue + callaza_i_sFdfSign, callaza_l_sExtraSignValue);

                                            for (int callaza_l_j = 0; callaza_l_j < callaza_l_aTemplateStringPageMatrix.Count; callaza_l_j++)
                                            {
                                                callaza_l_aTemplateStringPageMatrix[callaza_l_j] = callaza_l_aTemplateStringPageMatrix[callaza_l_j].ToString().Replace(callaza_l_sTemplateValue + callaza_i_sFdfSign, callaza_l_sExtraSignValue);
                                            }
                                        }
                                    }
                                    else if (callaza_a_eTypVykazu == ReportType.fdf && callaza_l_sExtraSign == "Y")
                                    {
                                        callaza_l_sTemplateStringPage1 = callaza_l_sTemplateStringPage1.Replace(callaza_l_sTemplateValue + callaza_i_sFdfSign, "");
                                        callaza_l_sTemplateStringPage3 = callaza_l_sTemplateStringPage3.Replace(callaza_l_sTemplateValue + callaza_i_sFdfSign, "");
                                        callaza_l_sTemplateStringPage2 = callaza_l_sTemplateStringPage2.Replace(callaza_l_sTemplateValue + callaza_i_sFdfSign, "");

                                        for (int callaza_l_j = 0; callaza_l_j < callaza_l_aTemplateStringPageMatrix.Count; callaza_l_j++)
                                        {
                                            callaza_l_aTemplateStringPageMatrix[callaza_l_j] = callaza_l_aTemplateStringPageMatrix[callaza_l_j].ToString().Replace(callaza_l_sTemplateValue + callaza_i_sFdfSign, "");
                                        }
                                    }
                                }
                                else if (callaza_l_sComboDesc == "Y")
                                {
                                    // The combo's description text replaces the item's value.
                                    callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[callaza_l_sSboItem].CALLAZA_p_ComboDescription;
                                }
                                else if (callaza_l_sTemplateValue == callaza_i_sPdfPath)
                                {
                                    if (callaza_a_eTypVykazu == ReportType.fdf)
                                    {
                                        string callaza_l_sOutputDirPath = "";

                                        // In save mode, the fdf points to a copy of the template
                                        // PDF in the output directory, named with the year and
                                        // month.
                                        if (outputMode == OutputMode.save)
                                        {
                                            // Output PDF name: template name, "_", year and month,
                                            // an optional "_" + TVJ suffix, then the PDF
                                            // extension. The template PDF carries the same TVJ
                                            // suffix.
                                            callaza_l_sOutputDirPath = callaza_i_sOutputDirPath + callaza_a_sTemplateName + "_" + callaza_i_sYearMonthExtension + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension;

                                            // The copy has its own try block, so a failure shows a
                                            // message and stops this call instead of reaching the
                                            // outer catch.
                                            try
                                            {
                                                // Overwrites a PDF left by an earlier run for the
                                                // same month.
                                                System.IO.File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension, callaza_l_sOutputDirPath, true);
                                            }
                                            catch (Exception callaza_l_clsException)
                                            {
                                                // The message text is looked up by add-on code, form
                                                // name and message key. "%par1%" takes the target
                                                // path, "%par2%" takes a line break, and the
                                                // exception message is appended at the end.
                                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputDirPath);
                                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + callaza_l_clsException.Message;

                                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);

                                                // Stops without writing the fdf, because it would
                                                // point to a PDF that is not there.
                                                return;
                                            }

                                            // Backslashes are doubled because, in PDF string
                                            // syntax, a backslash starts an escape.
                                            callaza_i_sValue = callaza_l_sOutputDirPath.Replace("\\", "\\\\");
                                        }
                                        else
                                        {
                                            // Outside save mode, the fdf points to the template
                                            // PDF itself, and no copy is made.
                                            callaza_l_sOutputDirPath = callaza_i_sTemplateDirPath;
                                            // The same file name as in save mode is built here,
                                            // but under the template directory, and each backslash
                                            // is doubled in the same way.
                                            callaza_i_sValue = (callaza_l_sOutputDirPath + callaza_a_sTemplateName + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension).Replace("\\", "\\\\");
                                        }
                                    }
                                }

                                // Header rows of every kind end here. The value, as left by the
                                // branches above, replaces the placeholder on pages 1 to 3.
                                callaza_l_sTemplateStringPage2 = callaza_l_sTemplateStringPage2.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                                callaza_l_sTemplateStringPage1 = callaza_l_sTemplateStringPage1.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                                callaza_l_sTemplateStringPage3 = callaza_l_sTemplateStringPage3.Replace(callaza_l_sTemplateValue, callaza_i_sValue);

                                // The same replacement runs on each page copy already in the list,
                                // so the result is the same whether copies were made before or
                                // after this row.
                                for (int callaza_l_j = 0; callaza_l_j < callaza_l_aTemplateStringPageMatrix.Count; callaza_l_j++)
                                {
                                    callaza_l_aTemplateStringPageMatrix[callaza_l_j] = callaza_l_aTemplateStringPageMatrix[callaza_l_j].ToString().Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                                }
                            }
                        }
                    }

                    // Output is assembled and saved only for fdf.
                    if (callaza_a_eTypVykazu == ReportType.fdf)
                    {
                        if (callaza_l_aTemplateStringPageMatrix.Count == 0)
                        {
                            callaza_l_sTemplateStringPage1 += callaza_l_sTemplateStringPage2;
                        }
                        for (int callaza_l_i = 0; callaza_l_i < callaza_l_aTemplateStringPageMatrix.Count; callaza_l_i++)
                        {
                            // Page order in the file: page 1, each matrix page copy in turn, then
                            // page 3.
                            callaza_l_sTemplateStringPage1 += callaza_l_aTemplateStringPageMatrix[callaza_l_i].ToString();
                        }

                        // Page 3 always closes the text, after page 1 and all the page-2 text.
                        callaza_l_sTemplateStringPage1 += callaza_l_sTemplateStringPage3;

                        // Runs on the joined text, so every page is prepared in one pass.
                        if (callaza_a_bPrepareDiacritical)
                        {
                            // The joined text is passed by reference, so whatever this step
                            // changes is what gets saved.
                            CALLAZA_m_PrepareDiacriticalFdf(ref callaza_l_sTemplateStringPage1);
                        }

                        // This choice mirrors the one made when the pages were read.
                        if (callaza_i_Encoding != null)
                        {
                            // Output file: output directory, template name, "_", year and month,
                            // then "." and the report type's enum name.
                            CALLAZA_m_SaveTemplateString(callaza_l_sTemplateStringPage1, callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString(), callaza_i_Encoding);
                        }
                        else
                        {
                            CALLAZA_m_SaveTemplateString(callaza_l_sTemplateStringPage1, callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString(), callaza_i_EncodingDefault);
                        }

                        // The viewer is started with the same path the save step wrote to, built
                        // again from the same fields.
                        try
                        {
                            // Acrobat Reader is tried first, then Acrobat. Process.Start throws
                            // when an executable cannot be started, which moves on to the next
                            // one. The path is quoted so that spaces survive.
                            System.Diagnostics.Process.Start("AcroRd32.exe", "\"" + callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString() + "\"");
                        }
                        catch
                        {
                            try
                            {
                                // Reached only when starting Acrobat Reader threw. A failure here
                                // shows the open-error message instead.
                                System.Diagnostics.Process.Start("Acrobat.exe", "\"" + callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString() + "\"");
                            }
                            catch
                            {
                                // The file has already been saved at this point; only opening it
                                // failed.
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpenPDF_01"));
                            }
                        }
                    }
                }
                else
                {
                    // The output directory does not exist, so nothing is generated.
                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár " + callaza_i_sOutputDirPath + " neexistuje!");
                }
            }
            catch (Exception callaza_l_clsException)
            {
                // Only the message is carried over, prefixed with the class and method name.
                throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykazZMatrixu :: " + callaza_l_clsException.Message);
            }

            finally
            {
                // Null only when the call ended before the DataSet was created, for example when
                // the output directory does not exist.
                if (callaza_l_clsDataSetVykaz != null)
                    callaza_l_clsDataSetVykaz.Dispose();
            }
        }
    }
}
