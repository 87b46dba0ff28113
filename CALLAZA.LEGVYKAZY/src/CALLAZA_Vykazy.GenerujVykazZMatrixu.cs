/*
 * Fills a report template from the values on a form object and saves it as an fdf file. The
 * template comes in three parts, and an XML map links each form item or matrix column to a
 * placeholder. Each map row is read in turn, its value is formatted by the row's flags (radio
 * option, checkbox, number, combo description or PDF path), and its placeholder is replaced in the
 * header, the footer and the page text. Matrix rows are spread over page copies kept in a list,
 * one copy per page. Single fields are written into every string and into every stored copy. For
 * fdf output the header, pages and footer are joined, saved in the output folder and opened in an
 * external viewer. The method also sets instance fields of the partial class, such as the output
 * folder, file name and year-month part, and these stay set after it returns.
 */
namespace CALLAZA.LEGVYKAZY
{
    #region using directives
    using System;
    using System.IO;
    using System.Data;
    using System.Windows.Forms;
    using System.Collections;

    using CrystalDecisions.Windows.Forms;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;

    using SAPbouiCOM = global::SAPbouiCOM;
    using SAPbobsCOM = global::SAPbobsCOM;

    using CALLAZA.Base;
    using CALLAZA.Base.Form;
    #endregion

    public partial class CALLAZA_Vykazy
    {
        #region Methods

        #region Additional operational methods

        /// <summary>
        /// Fills a report from three template strings read from the template folder: _1 and _3 are
        /// written once, and _2 is the page body repeated once per page of matrix rows. A row in
        /// the XML map ties each form item or matrix column to a placeholder in the template text,
        /// and every match of that placeholder is replaced. Only the fdf type writes a file and
        /// opens it; other types are filled in memory but not saved.
        /// </summary>
        public void CALLAZA_m_GenerujVykazZMatrixu(callaza_TypVykazu callaza_a_eTypVykazu, CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, int callaza_a_iCountRowsOnPage, string callaza_a_sTVJ, bool callaza_a_bPrepareDiacritical)
        {
            // Holds the tables read from the map file. It is declared outside the try block so
            // that the finally block can dispose of it on every path.
            DataSet             callaza_lcl_oDataSet            = null                              ;
            // Set once per call, before any map row is read. It decides whether radio-button rows
            // look up child option rows at all, for single fields and matrix rows alike.
            bool                callaza_lcl_bFdfOption          = false                             ;
            // Header part of the template. Every value is replaced here as well as in the page
            // text, so a placeholder may sit in the header, the page body or the footer and is
            // filled wherever it is found.
            string              callaza_lcl_sTemplateString01   = string.Empty                      ;
            // Page body. Until page copies exist it is the master that copies are made from. Once
            // a matrix map row has data, it is reused as the working text of the page being
            // filled, loaded from the list and stored back into it.
            string              callaza_lcl_sTemplateString02   = string.Empty                      ;
            // Footer part. It gets the same replacements as the header and is added last when the
            // fdf text is joined.
            string              callaza_lcl_sTemplateString03   = string.Empty                      ;
            // Placeholder text of the current map row. The radio branches overwrite it with the
            // child rows' placeholders, and that changed text stays in use for the rest of the
            // same map row's steps.
            string              callaza_lcl_sTemplateValue      = string.Empty                      ;
            string              callaza_lcl_sSboItem            = string.Empty                      ;
            // Placeholder after the * has been replaced by the padded row number. In a matrix row
            // this is the text that is actually searched for.
            string              callaza_lcl_sTemplateValueComp  = string.Empty                      ;
            // Marks a number whose sign goes into a separate sign placeholder. It only has an
            // effect in fdf output.
            string              callaza_lcl_sExtraSign          = string.Empty                      ;
            // This flag and the other flag columns are compared with "Y" exactly. A lowercase "y",
            // an "N", an empty cell or any other text all count as not set.
            string              callaza_lcl_sRadioBtn           = string.Empty                      ;
            string              callaza_lcl_sCheckBox           = string.Empty                      ;
            string              callaza_lcl_sComboDesc          = string.Empty                      ;
            string              callaza_lcl_sNum                = string.Empty                      ;
            string              callaza_lcl_sNumNoDecimal       = string.Empty                      ;
            string              callaza_lcl_sNumNoSign          = string.Empty                      ;
            // Text that takes the place of the dot in formatted numbers. When it is empty, a comma
            // is used instead.
            string              callaza_lcl_sDecSeparator       = string.Empty                      ;
            // Count of decimal digits, kept as text. It is parsed with int.Parse only when a
            // number is actually formatted.
            string              callaza_lcl_sDecDigits          = string.Empty                      ;
            // Name of the matrix data column that holds the value for this map row.
            string              callaza_lcl_sSboColumn          = string.Empty                      ;
            string              callaza_lcl_sIsSboMatrix        = string.Empty                      ;
            // Name of the matrix data column that holds each row's number on its page. Its text
            // fills the * in placeholders and decides where page breaks fall.
            string              callaza_lcl_sSboColumnRow       = string.Empty                      ;
            // Row number text of the current matrix row. After the row loop ends it still holds
            // the last row's number, and the step that blanks the unused rows on the last page
            // reads it from there.
            string              callaza_lcl_sSboColumnRowVal    = string.Empty                      ;

            // One string per page, each starting as a copy of the page body. The first matrix map
            // row with data fills the list, and all later map rows share it.
            ArrayList           callaza_lcl_oArrayList          = new ArrayList()                   ;
            // Index into the page list of the page being filled. It stays -1 until a matrix map
            // row with rows is reached.
            int                 callaza_lcl_ArAktual            = -1                                ;

            // These instance fields are cleared at the start, so that values from an earlier
            // report do not stay behind if this call fails early.
            callaza_i_sTemplateDirPath                          = "";
            callaza_i_sOutputDirPath                            = "";
            callaza_i_sDateExtension                            = "";
            callaza_i_sYearMonthExtension                       = "";
            callaza_i_sOutputFileName                           = "";
            // Scratch field for the value of the current map row or matrix row. Every branch below
            // writes its formatted text here before the placeholder is replaced, and after the
            // call the field still holds the last value written.
            callaza_i_sValue                                    = "";
            try
            {
                // This folder text is joined directly with file names below, with no separator
                // added, so it has to end with one.
                callaza_i_sTemplateDirPath                      = callaza_a_sTemplateDir                ;
                // An output folder set in the business layer takes priority. The argument is used
                // only when that setting is empty.
                callaza_i_sOutputDirPath                        = callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();
                if (callaza_i_sOutputDirPath == "") {
                    callaza_i_sOutputDirPath                    = callaza_a_sOutputDir;
                }

                if (callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(callaza_i_sOutputDirPath))
                {
                    callaza_i_sDateExtension                    = CALLAZA_m_GetDateExtension(System.DateTime.Now);
                    // The year-month part is added to the output and PDF copy names. A second run
                    // in the same month overwrites the earlier file.
                    callaza_i_sYearMonthExtension               = CALLAZA_m_GetDateExtension(System.DateTime.Now, "110");
                    // The saved file name is built from this value plus "_", the year-month part,
                    // a dot and the report type name. For type fdf and template name T, that gives
                    // T_, then the year-month part, then ".fdf".
                    callaza_i_sOutputFileName                   = callaza_a_sTemplateName;
                    
                    // The encoding set on the instance is used when there is one, and the default
                    // encoding otherwise. The same choice is made again when saving.
                    if(callaza_i_Encoding != null)
                    {
                        // The three template texts share one base name and differ only by their
                        // suffix. The report type is passed to the reader as well.
                        callaza_lcl_sTemplateString01           = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_1", callaza_i_sTemplateDirPath, callaza_a_eTypVykazu, callaza_i_Encoding);
                        callaza_lcl_sTemplateString02           = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_2", callaza_i_sTemplateDirPath, callaza_a_eTypVykazu, callaza_i_Encoding);
                        callaza_lcl_sTemplateString03           = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_3", callaza_i_sTemplateDirPath, callaza_a_eTypVykazu, callaza_i_Encoding);
                    }
                    else
                    {
                        callaza_lcl_sTemplateString01           = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_1", callaza_i_sTemplateDirPath, callaza_a_eTypVykazu, callaza_i_EncodingDefault);
                        callaza_lcl_sTemplateString02           = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_2", callaza_i_sTemplateDirPath, callaza_a_eTypVykazu, callaza_i_EncodingDefault);
                        callaza_lcl_sTemplateString03           = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_3", callaza_i_sTemplateDirPath, callaza_a_eTypVykazu, callaza_i_EncodingDefault);
                    }
                    callaza_lcl_oDataSet                        = new DataSet();
                    // The map file sits in the template folder and is named by the template name
                    // plus the map extension field. If the file is missing or malformed, ReadXml
                    // throws and the outer catch reports the error.
                    callaza_lcl_oDataSet.ReadXml(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sMapExtension);
                    // Option mapping only works when the map file has the option table. Without
                    // it, radio-button map rows change nothing.
                    if (callaza_lcl_oDataSet.Tables.Contains(callaza_i_sTableFdfOption))
                    {
                        callaza_lcl_bFdfOption                  = true                              ;
                    }

                    // Only map rows with a form item are used. They are sorted by isSboMatrix, so
                    // single fields come before the matrix columns. Single fields are therefore
                    // replaced in the _2 template before page copies exist, and the copies already
                    // hold those values.
                    DataRow[] callaza_lcl_oMapItemArrays        = callaza_lcl_oDataSet.Tables[callaza_i_sTableMAP].Select("sboItem<>''", "isSboMatrix")     ;
                    // Each map row is handled in full, from reading the value to replacing it,
                    // before the next row starts. So the order of map rows decides which
                    // replacement comes first when one placeholder text contains another.
                    foreach (DataRow callaza_lcl_oMapItemArray in callaza_lcl_oMapItemArrays)
                    {
                        // Every column named here has to exist in the map table, or the row
                        // indexer throws. Empty cells come back as empty strings, because
                        // DBNull.ToString returns an empty string.
                        callaza_lcl_sSboItem                    = callaza_lcl_oMapItemArray[callaza_i_sColSboItem].ToString()               ;
                        callaza_lcl_sTemplateValue              = callaza_lcl_oMapItemArray[callaza_i_sColTemplateValue].ToString()         ;
                        callaza_lcl_sExtraSign                  = callaza_lcl_oMapItemArray[callaza_i_sColExtraSign].ToString()             ;
                        callaza_lcl_sRadioBtn                   = callaza_lcl_oMapItemArray[callaza_i_sColRadioBtn].ToString()              ;
                        callaza_lcl_sCheckBox                   = callaza_lcl_oMapItemArray[callaza_i_sColCheckBox].ToString()              ;
                        callaza_lcl_sComboDesc                  = callaza_lcl_oMapItemArray[callaza_i_sColComboDesc].ToString()             ;
                        callaza_lcl_sNum                        = callaza_lcl_oMapItemArray[callaza_i_sColNum].ToString()                   ;
                        callaza_lcl_sNumNoDecimal               = callaza_lcl_oMapItemArray[callaza_i_sColNumNoDecimal].ToString()          ;
                        callaza_lcl_sNumNoSign                  = callaza_lcl_oMapItemArray[callaza_i_sColNumNoSign].ToString()             ;
                        callaza_lcl_sSboColumn                  = callaza_lcl_oMapItemArray[callaza_i_sColSboColumn].ToString()             ;
                        callaza_lcl_sIsSboMatrix                = callaza_lcl_oMapItemArray[callaza_i_sColIsSboMatrix].ToString()           ;
                        callaza_lcl_sSboColumnRow               = callaza_lcl_oMapItemArray[callaza_i_sColSboColumnRow].ToString()          ;

                        // Reset for each row because the optional column may be absent, and the
                        // value from the previous map row must not carry over.
                        callaza_lcl_sDecSeparator               = ""                                        ;
                        // The decimal separator and decimal digit columns may be left out of the
                        // map file. Then the values stay empty and the defaults are used.
                        if (callaza_lcl_oMapItemArray.Table.Columns.IndexOf(callaza_i_sColDecSeparator) > -1){
                            callaza_lcl_sDecSeparator           = callaza_lcl_oMapItemArray[callaza_i_sColDecSeparator].ToString()          ;
                        }
                        callaza_lcl_sDecDigits                  = ""                                        ;
                        if (callaza_lcl_oMapItemArray.Table.Columns.IndexOf(callaza_i_sColDecDigits) > -1){
                            callaza_lcl_sDecDigits              = callaza_lcl_oMapItemArray[callaza_i_sColDecDigits].ToString()             ;
                        }
                        
                        // A map row with an empty placeholder is skipped completely: nothing is
                        // read from the form for it.
                        if (callaza_lcl_sTemplateValue != "")
                        {
                            // Only "Y" marks a matrix row. Any other value is read as a single
                            // form item by the else branch.
                            if (callaza_lcl_sIsSboMatrix == "Y")
                            {
                                // The item id names a matrix on the form. A matrix with no rows
                                // goes to the else branch, which clears this column's row
                                // placeholders instead of filling them.
                                if (callaza_a_clsForm.CALLAZA_p_Matrixes[callaza_lcl_sSboItem].CALLAZA_m_RowsCount() > 0)
                                {
                                    // The records come back as a table whose columns are read by
                                    // the column names given in the map row.
                                    DataTable callaza_lcl_oTable    = callaza_a_clsForm.CALLAZA_p_Matrixes[callaza_lcl_sSboItem].CALLAZA_m_GetRecords()     ;

                                    // Page copies are made only once, by the first matrix map row
                                    // that has data. Every later matrix map row fills the same
                                    // copies, so all matrix columns have to share the same row
                                    // count and paging.
                                    if (callaza_lcl_oArrayList.Count == 0)
                                    {
                                        // The loop makes one copy per started page. For example,
                                        // 25 rows at 10 per page gives 3 copies, and 20 rows
                                        // gives 2. A zero rows-per-page
                                        // value throws a divide-by-zero exception here.
                                        for (int i = 0; i <= ((callaza_lcl_oTable.Rows.Count - 1) / callaza_a_iCountRowsOnPage); i++)
                                        {
                                            callaza_lcl_oArrayList.Add(callaza_lcl_sTemplateString02)       ;
                                        }
                                    }

                                    callaza_lcl_ArAktual            = 0                                 ;
                                    // The current page is reset to the first copy for each mapped
                                    // column, and every column walks the pages again from the
                                    // start.
                                    callaza_lcl_sTemplateString02   = callaza_lcl_oArrayList[callaza_lcl_ArAktual].ToString()      ;

                                    // The rows are taken in table order, and the page break
                                    // depends on that order. The rows of page one have to come
                                    // first, and the page ends with the row whose number equals
                                    // the rows-per-page value.
                                    foreach (DataRow callaza_lcl_oRow in callaza_lcl_oTable.Rows)
                                    {
                                        // Both columns are read by name from each row, so the
                                        // column names in the map have to exist in the matrix
                                        // table or the indexer throws.
                                        callaza_i_sValue            = callaza_lcl_oRow[callaza_lcl_sSboColumn].ToString()   ;
                                        callaza_lcl_sSboColumnRowVal = callaza_lcl_oRow[callaza_lcl_sSboColumnRow].ToString();

                                        // The radio, checkbox, number and combo flags are checked
                                        // in that order, and only the first flag that is set is
                                        // applied. A row with none of them keeps the raw cell
                                        // text.
                                        if (callaza_lcl_sRadioBtn == "Y")
                                        {
                                            // Without the option table this branch does nothing,
                                            // and the raw cell value goes into the row's own
                                            // placeholder in the generic step below.
                                            if (callaza_lcl_bFdfOption)
                                            {
                                                // Child rows give one placeholder per option, in map
                                                // order. Option number n, counted from 1, marks the
                                                // n-th child true and clears the others. For
                                                // example, a value of 2 marks only the second child.
                                                // An empty value gives 0, so every option is
                                                // cleared.
                                                DataRow[] callaza_lcl_oMapChildItemArrays = callaza_lcl_oMapItemArray.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);

                                                // Only fdf and xml output are handled here. Any
                                                // other report type leaves the option placeholders
                                                // as they are in this branch.
                                                if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf)
                                                {
                                                    // An option value that is not empty has to be a
                                                    // whole number, or int.Parse throws and the whole
                                                    // report is stopped.
                                                    int callaza_lcl_iOption = 0;

                                                    if(callaza_i_sValue != "")
                                                    {
                                                        callaza_lcl_iOption = int.Parse(callaza_i_sValue);
                                                    }
                                                    int callaza_lcl_iFdfOption = 0;
                                                    foreach (DataRow callaza_lcl_oChildRow in callaza_lcl_oMapChildItemArrays)
                                                    {
                                                        // After the loop this holds the last child's
                                                        // placeholder, and the generic replacement after the
                                                        // branches then searches for that text.
                                                        callaza_lcl_sTemplateValue      = callaza_lcl_oChildRow[callaza_i_sColTemplateValue].ToString();
                                                        callaza_lcl_iFdfOption++;
                                                        if (callaza_lcl_iOption == callaza_lcl_iFdfOption)
                                                        {
                                                            // The option is written into the header and footer
                                                            // as well as into the current page, so option
                                                            // placeholders placed there are filled too.
                                                            callaza_lcl_sTemplateString02               = callaza_lcl_sTemplateString02.Replace(callaza_lcl_sTemplateValue, callaza_i_sFdfTrue);
                                                            callaza_lcl_sTemplateString01               = callaza_lcl_sTemplateString01.Replace(callaza_lcl_sTemplateValue, callaza_i_sFdfTrue);
                                                            callaza_lcl_sTemplateString03               = callaza_lcl_sTemplateString03.Replace(callaza_lcl_sTemplateValue, callaza_i_sFdfTrue);
                                                        }
                                                        else
                                                        {
                                                            callaza_lcl_sTemplateString02               = callaza_lcl_sTemplateString02.Replace(callaza_lcl_sTemplateValue, "");
                                                            callaza_lcl_sTemplateString01               = callaza_lcl_sTemplateString01.Replace(callaza_lcl_sTemplateValue, "");
                                                            callaza_lcl_sTemplateString03               = callaza_lcl_sTemplateString03.Replace(callaza_lcl_sTemplateValue, "");
                                                        }
                                                    }
                                                }
                                                else if (callaza_a_eTypVykazu == callaza_TypVykazu.xml)
                                                {
                                                    // In XML output the option value itself goes into
                                                    // the placeholder of the first child. There has to
                                                    // be at least one child row, or the index fails.
                                                    callaza_lcl_sTemplateValue      = callaza_lcl_oMapChildItemArrays[0][callaza_i_sColTemplateValue].ToString();
                                                    // Every match in the current page, the header and
                                                    // the footer gets the raw cell text, with no number
                                                    // or checkbox formatting.
                                                    callaza_lcl_sTemplateString02   = callaza_lcl_sTemplateString02.Replace(callaza_lcl_sTemplateValue, callaza_i_sValue);
                                                    callaza_lcl_sTemplateString01   = callaza_lcl_sTemplateString01.Replace(callaza_lcl_sTemplateValue, callaza_i_sValue);
                                                    callaza_lcl_sTemplateString03   = callaza_lcl_sTemplateString03.Replace(callaza_lcl_sTemplateValue, callaza_i_sValue);
                                                }
                                            }
                                        }
                                        else if (callaza_lcl_sCheckBox == "Y")
                                        {
                                            // A numeric checkbox in non-fdf output is written as 1
                                            // or 0. In all other cases, a checked box is written
                                            // as the fdf true value in fdf output and kept as "Y"
                                            // in other output, and an unchecked box is written as
                                            // empty.
                                            if(callaza_lcl_sNum == "Y" && callaza_a_eTypVykazu != callaza_TypVykazu.fdf)
                                            {
                                                // Only an exact "Y" counts as checked, so "N", an
                                                // empty cell or any other text gives "0".
                                                if (callaza_i_sValue == "Y")
                                                {
                                                    callaza_i_sValue            = "1";
                                                }
                                                else
                                                {
                                                    callaza_i_sValue            = "0";
                                                }
                                            }
                                            else
                                            {
                                                // In non-fdf output a checked box keeps the text "Y"
                                                // unchanged, because no step here rewrites it.
                                                if (callaza_i_sValue == "Y")
                                                {
                                                    if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf)
                                                    {
                                                        callaza_i_sValue        = callaza_i_sFdfTrue;
                                                    }
                                                }
                                                else
                                                {
                                                    callaza_i_sValue            = "";
                                                }
                                            }
                                        }
                                        else if (callaza_lcl_sNum == "Y")
                                        {
                                            // An empty cell skips parsing and formatting, and its
                                            // placeholder then gets empty text.
                                            if (callaza_i_sValue != "")
                                            {
                                                decimal callaza_lcl_dValue      = 0;

                                                // The value is changed to a dot-decimal form and
                                                // then parsed under US culture. The formatting below
                                                // searches for "." and relies on this.
                                                callaza_i_sValue                = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue)   ;
                                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                                                // The parsed decimal is used only for the zero test
                                                // and the sign. The text value, not the decimal, is
                                                // what gets cut, padded and written.
                                                callaza_lcl_dValue              = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue)   ;

                                                // A numeric value of zero is left blank on the form
                                                // rather than printed as 0.
                                                if (callaza_lcl_dValue == Decimal.Zero){
                                                    callaza_i_sValue            = "";
                                                }
                                                else {
                                                    // When whole-number output is set, the digit count
                                                    // and separator columns are ignored for this row.
                                                    if (callaza_lcl_sNumNoDecimal == "Y")
                                                    {
                                                        // Whole-number output cuts at the dot and does not
                                                        // round. For example, "12.99" gives "12". A value
                                                        // with no dot is kept as it is.
                                                        int callaza_lcl_Pos     = callaza_i_sValue.IndexOf(".")   ;
                                                        if (callaza_lcl_Pos > -1)
                                                        callaza_i_sValue        = callaza_i_sValue.Substring(0, callaza_lcl_Pos)   ;
                                                    }
                                                    else {
                                                        if (callaza_lcl_sDecDigits != "") {
                                                            // The decimal digit count from the map has to be a
                                                            // whole number.
                                                            int callaza_lcl_iDec    = int.Parse(callaza_lcl_sDecDigits)  ;
                                                            int callaza_lcl_iLength = callaza_i_sValue.Length           ;
                                                            int callaza_lcl_iLenPos = callaza_i_sValue.IndexOf(".")     ;
                                                            // The value is cut or padded to the set number of
                                                            // decimal digits. For example, with 2 digits,
                                                            // "3.14159" becomes "3.14", "3.1" becomes "3.10",
                                                            // and "3" becomes "3.00". A cut does not round.
                                                            if (callaza_lcl_iLenPos > -1 && callaza_lcl_iLength - callaza_lcl_iLenPos  > callaza_lcl_iDec) {
                                                                // Length minus the dot position counts the dot as
                                                                // well. For "3.14159" with 2 digits this is 7 - 1 =
                                                                // 6, which is more than 2, so the cut keeps 1 + 2 +
                                                                // 1 = 4 characters.
                                                                callaza_i_sValue    = callaza_i_sValue.Substring(0, callaza_lcl_iLenPos + callaza_lcl_iDec + 1);
                                                            }
                                                            else if (callaza_lcl_iLenPos > -1) {
                                                                // Here the value already has a dot but too few
                                                                // digits. For "3.1" with 2 digits, 2 - (3 - 1 - 1) =
                                                                // 1 zero is added.
                                                                callaza_i_sValue    = callaza_i_sValue + "".PadRight(callaza_lcl_iDec - (callaza_lcl_iLength - callaza_lcl_iLenPos - 1), '0');
                                                            }
                                                            else {
                                                                // A value with no dot is a whole number, so a dot
                                                                // and the full count of zeros are added. With 2
                                                                // digits, "3" becomes "3.00" before the separator
                                                                // step.
                                                                callaza_i_sValue    = callaza_i_sValue + "." + "".PadRight(callaza_lcl_iDec, '0');
                                                            }
                                                        }
                                                        // The separator takes the place of the dot only
                                                        // after cutting and padding, because those steps all
                                                        // search for ".".
                                                        if (callaza_lcl_sDecSeparator != "") {
                                                            callaza_i_sValue        = callaza_i_sValue.Replace(".", callaza_lcl_sDecSeparator);
                                                        }
                                                        else {
                                                            // If no separator is set in the map, a comma is used
                                                            // as the decimal separator.
                                                            callaza_i_sValue        = callaza_i_sValue.Replace(".", ",");
                                                        }
                                                    }
                                                    if (callaza_lcl_sNumNoSign == "Y"){
                                                        // This removes the minus sign only from the text.
                                                        // The sign is still kept in the parsed value for the
                                                        // extra sign placeholder.
                                                        callaza_i_sValue            = callaza_i_sValue.Replace("-", "");
                                                    }
                                                }
                                                // In fdf output, the placeholder followed by the
                                                // sign suffix gets "+", "-" or nothing. This is done
                                                // before the plain placeholder is replaced, so the
                                                // longer token is matched whole first. An empty
                                                // value leaves the parsed value at 0, so the sign is
                                                // blank.
                                                if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf && callaza_lcl_sExtraSign == "Y")
                                                {
                                                    // A cell holding zero also reaches this block. Its
                                                    // text was blanked above, and its sign stays empty.
                                                    string callaza_lcl_sExtraSignTrue = "";
                                                    if (callaza_lcl_dValue > Decimal.Zero)
                                                    {
                                                        callaza_lcl_sExtraSignTrue  = "+";
                                                    }
                                                    else if (callaza_lcl_dValue < Decimal.Zero)
                                                    {
                                                        callaza_lcl_sExtraSignTrue  = "-";
                                                    }
                                                    else if (callaza_lcl_dValue == Decimal.Zero)
                                                    {
                                                        callaza_lcl_sExtraSignTrue  = "";
                                                    }
                                                    // The sign placeholder is the row's own placeholder
                                                    // with the padded row number and the sign suffix
                                                    // added. For placeholder "F*", row "3" and 10 rows
                                                    // per page, it is "F03" followed by the suffix.
                                                    string callaza_lcl_sSignToken     = callaza_lcl_sTemplateValue.Replace("*", callaza_lcl_sSboColumnRowVal.PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')) + callaza_i_sFdfSign;
                                                    callaza_lcl_sTemplateString02   = callaza_lcl_sTemplateString02.Replace(callaza_lcl_sSignToken, callaza_lcl_sExtraSignTrue);
                                                    callaza_lcl_sTemplateString01   = callaza_lcl_sTemplateString01.Replace(callaza_lcl_sSignToken, callaza_lcl_sExtraSignTrue);
                                                    callaza_lcl_sTemplateString03   = callaza_lcl_sTemplateString03.Replace(callaza_lcl_sSignToken, callaza_lcl_sExtraSignTrue);
                                                }
                                            }
                                        }
                                        else if (callaza_lcl_sComboDesc == "Y")
                                        {
                                            // The combo description comes from a form item found
                                            // by the map's item id, not from the matrix row. So it
                                            // is the same for every row.
                                            callaza_i_sValue                = callaza_a_clsForm.CALLAZA_p_Items[callaza_lcl_sSboItem].CALLAZA_p_ComboDescription;
                                        }

                                        if (callaza_lcl_sTemplateValue.IndexOf("*") > -1){
                                            // The * in a row placeholder becomes the row number
                                            // padded to the digit count of the rows-per-page
                                            // value. For example, with 10 rows per page, row 3
                                            // gives "03". The row number comes from the matrix
                                            // data, so it has to restart at 1 on each page to
                                            // match the template.
                                            callaza_lcl_sTemplateValueComp  = callaza_lcl_sTemplateValue.Replace("*", callaza_lcl_sSboColumnRowVal.PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0'));
                                        }
                                        else {
                                            // Without a *, every row uses the same placeholder
                                            // text. The first row replaces every match in the
                                            // page, and later rows find nothing left to replace
                                            // there.
                                            callaza_lcl_sTemplateValueComp  = callaza_lcl_sTemplateValue;
                                        }

                                        // The value goes into the page being filled, the header
                                        // and the footer at once. A row placeholder found in the
                                        // header is therefore filled by the first row that matches
                                        // it.
                                        callaza_lcl_sTemplateString02   = callaza_lcl_sTemplateString02.Replace(callaza_lcl_sTemplateValueComp, callaza_i_sValue);
                                        callaza_lcl_sTemplateString01   = callaza_lcl_sTemplateString01.Replace(callaza_lcl_sTemplateValueComp, callaza_i_sValue);
                                        callaza_lcl_sTemplateString03   = callaza_lcl_sTemplateString03.Replace(callaza_lcl_sTemplateValueComp, callaza_i_sValue);

                                        // When the row number reaches the rows-per-page value, the
                                        // finished page is stored and work moves on to the next
                                        // copy, if there is one left. Rows past the last copy are
                                        // left out.
                                        if (callaza_lcl_sSboColumnRowVal == callaza_a_iCountRowsOnPage.ToString() && callaza_lcl_ArAktual < callaza_lcl_oArrayList.Count)
                                        {
                                            // The finished text is written back into its slot,
                                            // because strings are immutable and the list holds its
                                            // own copy of each page.
                                            callaza_lcl_oArrayList[callaza_lcl_ArAktual]                = callaza_lcl_sTemplateString02      ;
                                            callaza_lcl_ArAktual++;
                                            // The index may now equal the list count. The checks
                                            // that use it, here and after the loop, then skip
                                            // loading and storing.
                                            if (callaza_lcl_ArAktual < callaza_lcl_oArrayList.Count)
                                            callaza_lcl_sTemplateString02   = callaza_lcl_oArrayList[callaza_lcl_ArAktual].ToString()   ;
                                        }
                                    }

                                    // On a partly filled last page, the placeholders for the
                                    // unused rows after the last row number are blanked. Then the
                                    // page is stored. This step reads the row number of the last
                                    // data row, so that value has to be a whole number.
                                    if(callaza_lcl_sSboColumnRowVal != callaza_a_iCountRowsOnPage.ToString() && callaza_lcl_ArAktual < callaza_lcl_oArrayList.Count)
                                    {
                                        // For example, when the last row number is "7" and there
                                        // are 10 rows per page, the placeholders for rows 08, 09
                                        // and 10 are blanked. A last row whose number equals the
                                        // rows-per-page value skips this step, because its page
                                        // was already stored at the break.
                                        for (int i = (int.Parse(callaza_lcl_sSboColumnRowVal) + 1); i <= callaza_a_iCountRowsOnPage; i++) {
                                            callaza_lcl_sTemplateString02                           = callaza_lcl_sTemplateString02.Replace(callaza_lcl_sTemplateValue.Replace("*", i.ToString().PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')), "");
                                        }
                                        // The partly filled page is stored in the slot it was
                                        // loaded from.
                                        callaza_lcl_oArrayList[callaza_lcl_ArAktual]                    = callaza_lcl_sTemplateString02      ;
                                    }
                                    
                                }
                                else
                                {
                                    // Before any page copies exist, the row placeholders are
                                    // cleared in the page template itself.
                                    if (callaza_lcl_oArrayList.Count == 0)
                                    {
                                        // With 10 rows per page, the placeholders for rows 01 to
                                        // 10 are removed, so any copies made later by another
                                        // matrix map row start without them.
                                        for (int i = 1; i <= callaza_a_iCountRowsOnPage; i++)
                                        {
                                            callaza_lcl_sTemplateString02                           = callaza_lcl_sTemplateString02.Replace(callaza_lcl_sTemplateValue.Replace("*", i.ToString().PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')), "");
                                        }
                                    }
                                    // Each stored page is taken in turn, its row placeholders 1 to
                                    // rows-per-page are cleared, and the page is written back to
                                    // the list.
                                    for (int j = 0; j < callaza_lcl_oArrayList.Count; j++)
                                    {
                                        // For a placeholder with no *, the same text is cleared in
                                        // each pass. The first pass already removes every match.
                                        callaza_lcl_sTemplateString02                               = callaza_lcl_oArrayList[j].ToString()      ;
                                        for (int i = 1; i <= callaza_a_iCountRowsOnPage; i++)
                                        {
                                            if (callaza_lcl_sTemplateValue.IndexOf("*") > -1){
                                                callaza_lcl_sTemplateValueComp                      = callaza_lcl_sTemplateValue.Replace("*", i.ToString().PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0'));
                                            }
                                            else {
                                                callaza_lcl_sTemplateValueComp                      = callaza_lcl_sTemplateValue;
                                            }
                                            callaza_lcl_sTemplateString02                           = callaza_lcl_sTemplateString02.Replace(callaza_lcl_sTemplateValueComp, "");
                                        }
                                        callaza_lcl_oArrayList[j]                                   = callaza_lcl_sTemplateString02      ;
                                    }
                                }
                            }
                            else
                            {
                                // A single field takes its value from the form item with the map's
                                // id, and the formatting below works on that text.
                                callaza_i_sValue                                                    = callaza_a_clsForm.CALLAZA_p_Items[callaza_lcl_sSboItem].CALLAZA_p_Value ;

                                if (callaza_lcl_sRadioBtn == "Y")
                                {
                                    if (callaza_lcl_bFdfOption)
                                    {
                                        // The child rows give the options in map order, just as in
                                        // the matrix branch.
                                        DataRow[] callaza_lcl_oMapChildItemArrays = callaza_lcl_oMapItemArray.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);

                                        if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf)
                                        {
                                            int callaza_lcl_iOption = 0;

                                            if(callaza_i_sValue != "")
                                            {
                                                // A value that is not a whole number throws here and
                                                // ends the report through the outer catch.
                                                callaza_lcl_iOption = int.Parse(callaza_i_sValue);
                                            }
                                            int callaza_lcl_iFdfOption = 0;
                                            foreach (DataRow callaza_lcl_oChildRow in callaza_lcl_oMapChildItemArrays)
                                            {
                                                callaza_lcl_sTemplateValue          = callaza_lcl_oChildRow[callaza_i_sColTemplateValue].ToString();
                                                callaza_lcl_iFdfOption++;
                                                if (callaza_lcl_iOption == callaza_lcl_iFdfOption)
                                                {
                                                    // The option is also written into every stored page
                                                    // copy, so a single option field shows on each page.
                                                    callaza_lcl_sTemplateString01               = callaza_lcl_sTemplateString01.Replace(callaza_lcl_sTemplateValue, callaza_i_sFdfTrue);
                                                    callaza_lcl_sTemplateString03               = callaza_lcl_sTemplateString03.Replace(callaza_lcl_sTemplateValue, callaza_i_sFdfTrue);
                                                    callaza_lcl_sTemplateString02               = callaza_lcl_sTemplateString02.Replace(callaza_lcl_sTemplateValue, callaza_i_sFdfTrue);

                                                    for (int j = 0; j < callaza_lcl_oArrayList.Count; j++)
                                                    {
                                                        callaza_lcl_oArrayList[j]               = callaza_lcl_oArrayList[j].ToString().Replace(callaza_lcl_sTemplateValue, callaza_i_sFdfTrue);
                                                    }
                                                }
                                                else
                                                {
                                                    callaza_lcl_sTemplateString01               = callaza_lcl_sTemplateString01.Replace(callaza_lcl_sTemplateValue, "");
                                                    callaza_lcl_sTemplateString03               = callaza_lcl_sTemplateString03.Replace(callaza_lcl_sTemplateValue, "");
                                                    callaza_lcl_sTemplateString02               = callaza_lcl_sTemplateString02.Replace(callaza_lcl_sTemplateValue, "");

                                                    for (int j = 0; j < callaza_lcl_oArrayList.Count; j++)
                                                    {
                                                        callaza_lcl_oArrayList[j]               = callaza_lcl_oArrayList[j].ToString().Replace(callaza_lcl_sTemplateValue, "");
                                                    }
                                                }
                                            }
                                        }
                                        else if (callaza_a_eTypVykazu == callaza_TypVykazu.xml)
                                        {
                                            // The first child's placeholder gets the raw value in
                                            // the header, the footer, the page template and every
                                            // page copy.
                                            callaza_lcl_sTemplateValue      = callaza_lcl_oMapChildItemArrays[0][callaza_i_sColTemplateValue].ToString();
                                            callaza_lcl_sTemplateString01   = callaza_lcl_sTemplateString01.Replace(callaza_lcl_sTemplateValue, callaza_i_sValue);
                                            callaza_lcl_sTemplateString03   = callaza_lcl_sTemplateString03.Replace(callaza_lcl_sTemplateValue, callaza_i_sValue);
                                            callaza_lcl_sTemplateString02   = callaza_lcl_sTemplateString02.Replace(callaza_lcl_sTemplateValue, callaza_i_sValue);
                                            for (int j = 0; j < callaza_lcl_oArrayList.Count; j++)
                                            {
                                                callaza_lcl_oArrayList[j]               = callaza_lcl_oArrayList[j].ToString().Replace(callaza_lcl_sTemplateValue, callaza_i_sValue);
                                            }
                                        }
                                    }
                                }
                                else if (callaza_lcl_sCheckBox == "Y")
                                {
                                    if(callaza_lcl_sNum == "Y" && callaza_a_eTypVykazu != callaza_TypVykazu.fdf)
                                    {
                                        // As with matrix rows, only an exact "Y" counts as
                                        // checked. Here the result is then written into every
                                        // string and every stored page.
                                        if (callaza_i_sValue == "Y")
                                        {
                                            callaza_i_sValue            = "1";
                                        }
                                        else
                                        {
                                            callaza_i_sValue            = "0";
                                        }
                                    }
                                    else
                                    {
                                        if (callaza_i_sValue == "Y")
                                        {
                                            if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf)
                                            {
                                                callaza_i_sValue        = callaza_i_sFdfTrue;
                                            }
                                        }
                                        else
                                        {
                                            callaza_i_sValue            = "";
                                        }
                                    }
                                }
                                else if (callaza_lcl_sNum == "Y")
                                {
                                    // Numbers follow the same steps as matrix cells: convert,
                                    // parse, blank on zero, cut or pad, swap the separator and
                                    // drop the sign if asked.
                                    if (callaza_i_sValue != "")
                                    {
                                        decimal callaza_lcl_dValue      = 0;

                                        callaza_i_sValue                = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue)   ;
                                        callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                                        callaza_lcl_dValue              = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue)   ;

                                        if (callaza_lcl_dValue == Decimal.Zero){
                                            callaza_i_sValue            = "";
                                        }
                                        else {
                                            if (callaza_lcl_sNumNoDecimal == "Y")
                                            {
                                                int callaza_lcl_Pos     = callaza_i_sValue.IndexOf(".")  ;
                                                if (callaza_lcl_Pos > -1)
                                                callaza_i_sValue        = callaza_i_sValue.Substring(0, callaza_lcl_Pos)   ;
                                            }
                                            else {
                                                if (callaza_lcl_sDecDigits != "") {
                                                    int callaza_lcl_iDec    = int.Parse(callaza_lcl_sDecDigits)  ;
                                                    int callaza_lcl_iLength = callaza_i_sValue.Length           ;
                                                    int callaza_lcl_iLenPos = callaza_i_sValue.IndexOf(".")     ;
                                                    if (callaza_lcl_iLenPos > -1 && callaza_lcl_iLength - callaza_lcl_iLenPos  > callaza_lcl_iDec) {
                                                        callaza_i_sValue    = callaza_i_sValue.Substring(0, callaza_lcl_iLenPos + callaza_lcl_iDec + 1);
                                                    }
                                                    else if (callaza_lcl_iLenPos > -1) {
                                                        callaza_i_sValue    = callaza_i_sValue + "".PadRight(callaza_lcl_iDec - (callaza_lcl_iLength - callaza_lcl_iLenPos - 1), '0');
                                                    }
                                                    else {
                                                        callaza_i_sValue    = callaza_i_sValue + "." + "".PadRight(callaza_lcl_iDec, '0');
                                                    }
                                                }
                                                if (callaza_lcl_sDecSeparator != "") {
                                                    callaza_i_sValue        = callaza_i_sValue.Replace(".", callaza_lcl_sDecSeparator);
                                                }
                                                else {
                                                    callaza_i_sValue        = callaza_i_sValue.Replace(".", ",");
                                                }
                                            }
                                            if (callaza_lcl_sNumNoSign == "Y")
                                            {
                                                callaza_i_sValue            = callaza_i_sValue.Replace("-", "");
                                            }
                                        }
                                        // For single fields the sign placeholder is the plain
                                        // placeholder plus the sign suffix, with no row number. It
                                        // is replaced in every stored page as well.
                                        if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf && callaza_lcl_sExtraSign == "Y")
                                        {
                                            string callaza_lcl_sExtraSignTrue = "";
                                            if (callaza_lcl_dValue > Decimal.Zero)
                                            {
                                                callaza_lcl_sExtraSignTrue  = "+";
                                            }
                                            else if (callaza_lcl_dValue < Decimal.Zero)
                                            {
                                                callaza_lcl_sExtraSignTrue  = "-";
                                            }
                                            else if (callaza_lcl_dValue == Decimal.Zero)
                                            {
                                                callaza_lcl_sExtraSignTrue  = "";
                                            }
                                            callaza_lcl_sTemplateString01   = callaza_lcl_sTemplateString01.Replace(callaza_lcl_sTemplateValue + callaza_i_sFdfSign, callaza_lcl_sExtraSignTrue);
                                            callaza_lcl_sTemplateString03   = callaza_lcl_sTemplateString03.Replace(callaza_lcl_sTemplateValue + callaza_i_sFdfSign, callaza_lcl_sExtraSignTrue);
                                            callaza_lcl_sTemplateString02   = callaza_lcl_sTemplateString02.Replace(callaza_lcl_sTemplateValue + callaza_i_sFdfSign, callaza_lcl_sExtraSignTrue);
                                            for (int i = 0; i < callaza_lcl_oArrayList.Count; i++)
                                            {
                                                callaza_lcl_oArrayList[i]               = callaza_lcl_oArrayList[i].ToString().Replace(callaza_lcl_sTemplateValue + callaza_i_sFdfSign, callaza_lcl_sExtraSignTrue);
                                            }
                                        }
                                    }
                                    else if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf && callaza_lcl_sExtraSign == "Y")
                                    {
                                        callaza_lcl_sTemplateString01   = callaza_lcl_sTemplateString01.Replace(callaza_lcl_sTemplateValue + callaza_i_sFdfSign, "");
                                        callaza_lcl_sTemplateString03   = callaza_lcl_sTemplateString03.Replace(callaza_lcl_sTemplateValue + callaza_i_sFdfSign, "");
                                        callaza_lcl_sTemplateString02   = callaza_lcl_sTemplateString02.Replace(callaza_lcl_sTemplateValue + callaza_i_sFdfSign, "");
                                        for (int i = 0; i < callaza_lcl_oArrayList.Count; i++)
                                        {
                                            callaza_lcl_oArrayList[i]               = callaza_lcl_oArrayList[i].ToString().Replace(callaza_lcl_sTemplateValue + callaza_i_sFdfSign, "");
                                        }
                                    }
                                }
                                else if (callaza_lcl_sComboDesc == "Y")
                                {
                                    callaza_i_sValue                = callaza_a_clsForm.CALLAZA_p_Items[callaza_lcl_sSboItem].CALLAZA_p_ComboDescription;
                                }
                                else if (callaza_lcl_sTemplateValue == callaza_i_sPdfPath && callaza_a_eTypVykazu == callaza_TypVykazu.fdf) {
                                    string callaza_lcl_sTempPdfPath = "";
                                    // The instance's second report type decides what happens. With
                                    // save, a copy of the PDF form is made in the output folder;
                                    // with any other value, the form in the template folder is
                                    // used.
                                    switch (callaza_i_TypVykazu2)
                                    {
                                        case callaza_TypVykazu2.save:
                                            // The file name is the template name, the year-month
                                            // part, and the TVJ part only when TVJ is given. The
                                            // same pattern has to match the source template file
                                            // name.
                                            callaza_lcl_sTempPdfPath        = callaza_i_sOutputDirPath + callaza_a_sTemplateName + "_" + callaza_i_sYearMonthExtension + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension;
                                            try
                                            {
                                                // This overwrites an earlier copy from the same
                                                // month. If the copy fails, a message is shown and
                                                // the method returns without writing the report.
                                                System.IO.File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension, callaza_lcl_sTempPdfPath, true);
                                            }
                                            catch (System.Exception e)
                                            {
                                                // The error text comes from the language table for
                                                // this form and key. Its %par1% is set to the target
                                                // path and %par2% to a line break, and the exception
                                                // message is added after it.
                                                callaza_i_sErrMsg                                   = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01")    ;
                                                callaza_i_sErrMsg                                   = callaza_i_sErrMsg.Replace("%par1%", callaza_lcl_sTempPdfPath)   ;
                                                callaza_i_sErrMsg                                   = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + e.Message   ;
                                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "")   ;
                                                // The finally block still disposes of the map data.
                                                // No fdf file is saved or opened, and no exception
                                                // reaches the caller.
                                                return;
                                            }
                                            // Backslashes are doubled so that the path stays
                                            // correct inside the fdf text, where a backslash is an
                                            // escape sign.
                                            callaza_i_sValue                = callaza_lcl_sTempPdfPath.Replace("\\", "\\\\");
                                            break;
                                        default:
                                            // No file is copied here. The path points at the PDF
                                            // form in the template folder, built like the copy
                                            // name but without the year-month part.
                                            callaza_lcl_sTempPdfPath        = callaza_i_sTemplateDirPath   ;
                                            callaza_i_sValue                = (callaza_lcl_sTempPdfPath  + callaza_a_sTemplateName + ((callaza_a_sTVJ != "") ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension).Replace("\\", "\\\\");
                                            break;
                                    }
                                }

                                // The value, formatted or raw, replaces every match of the plain
                                // placeholder in the page template, the header and the footer.
                                callaza_lcl_sTemplateString02           = callaza_lcl_sTemplateString02.Replace(callaza_lcl_sTemplateValue, callaza_i_sValue);
                                callaza_lcl_sTemplateString01           = callaza_lcl_sTemplateString01.Replace(callaza_lcl_sTemplateValue, callaza_i_sValue);
                                callaza_lcl_sTemplateString03           = callaza_lcl_sTemplateString03.Replace(callaza_lcl_sTemplateValue, callaza_i_sValue);

                                // Page copies made earlier also get the value, so a single field
                                // is shown on every page.
                                for (int j = 0; j < callaza_lcl_oArrayList.Count; j++)
                                {
                                    // Each stored page is rewritten in its own slot, for the same
                                    // reason pages are stored back after filling.
                                    callaza_lcl_oArrayList[j]           = callaza_lcl_oArrayList[j].ToString().Replace(callaza_lcl_sTemplateValue, callaza_i_sValue);
                                }
                            }
                        }
                    }
                    // Build order is _1, then the pages in order, then _3, and that order becomes
                    // the fdf document.
                    if (callaza_a_eTypVykazu == callaza_TypVykazu.fdf) {
                        // When there are no page copies, because no matrix map row had any rows,
                        // the page template is added once. It carries the single fields and any
                        // cleared row placeholders.
                        if (callaza_lcl_oArrayList.Count == 0)
                        {
                            callaza_lcl_sTemplateString01   = callaza_lcl_sTemplateString01 + callaza_lcl_sTemplateString02;
                        }
                        // Pages are added in list order, which is the order in which rows were
                        // paged.
                        for (int i = 0; i < callaza_lcl_oArrayList.Count; i++)
                        {
                            callaza_lcl_sTemplateString01   = callaza_lcl_sTemplateString01 + callaza_lcl_oArrayList[i].ToString();
                        }
                        callaza_lcl_sTemplateString01       = callaza_lcl_sTemplateString01 + callaza_lcl_sTemplateString03;

                        // Diacritics are prepared only after the full text has been put together,
                        // so that every page is covered.
                        if (callaza_a_bPrepareDiacritical) {
                            // The text is passed by reference, so the joined document may be
                            // replaced as a whole by the prepared result.
                            CALLAZA_m_PrepareDiacriticalFdf(ref callaza_lcl_sTemplateString01);
                        }

                        if(callaza_i_Encoding != null)
                        {
                            // The saved path is built the same way as the path opened below, so a
                            // change to one has to be made to the other as well.
                            CALLAZA_m_SaveTemplateString(callaza_lcl_sTemplateString01, callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString(), callaza_i_Encoding)   ;
                        }
                        else
                        {
                            CALLAZA_m_SaveTemplateString(callaza_lcl_sTemplateString01, callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString(), callaza_i_EncodingDefault)   ;
                        }

                        try {
                            // The output file is opened in Acrobat Reader first, and then in
                            // Acrobat. If both fail to start, a message is shown and no exception
                            // is thrown.
                            System.Diagnostics.Process.Start("AcroRd32.exe", "\"" + callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString() + "\"");
                        }
                        catch {
                            try {
                                System.Diagnostics.Process.Start("Acrobat.exe", "\"" + callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString() + "\"");
                            }
                            catch {
                                // The message text is looked up from the language table by the
                                // add-on code, the form name and a fixed key.
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpenPDF_01")   , 1, "", "", "")   ;
                            }
                        }
                    }
                }
                else
                {
                    // When the output folder does not exist, nothing is read or written. A message
                    // naming the folder is shown, and the method returns without an exception.
                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár "+callaza_i_sOutputDirPath+" neexistuje!", 1, "", "", "");
                }

				// Every normal path reaches this return, including the missing-folder path and
				// non-fdf output. The filled strings are local and are dropped here, and the
				// finally block then disposes of the map data.
				return             ;
            }
            catch (System.Exception ex)
            {
                // Any failure is thrown again with the method name added. Only the message is
                // kept, so the original stack trace is lost.
                throw new System.Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykazZMatrixu :: " + ex.Message);
            }
            finally
            {
                // The map DataSet is released on every path, including an early return and an
                // exception.
                if (callaza_lcl_oDataSet != null)
                {
                    callaza_lcl_oDataSet.Dispose();
                    callaza_lcl_oDataSet                = null                          ;
                }
            }
        }
        #endregion

        #endregion
    }
}
