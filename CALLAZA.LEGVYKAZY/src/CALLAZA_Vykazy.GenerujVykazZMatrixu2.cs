/*
 * Fills report text templates with values from an SAP Business One form and writes the result to a
 * file. A mapping XML, read into a DataSet, says which form item or matrix column fills which
 * placeholder, and how the value is formatted: as a radio option, check box, number or combo
 * description. Each report has three template parts: a header, a repeatable page part and a
 * suffix. Single values are replaced in all three parts, while matrix rows go into copies of the
 * page part, one copy per output page. The filled parts are then joined; pdf output is saved and
 * opened in a reader, and xml output is passed to a save dialog. Several instance fields of the
 * partial class serve as shared working state during the call.
 */
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using CALLAZA.Base.Form;
using CALLAZA.Base;
using CALLAZA.Base.Matrix;
using DataTable = System.Data.DataTable;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Contains complete functionality for generating reports from SAP B1
	/// </summary>
	public partial class CALLAZA_Vykazy
	{
        #region Class functions

        /// <summary>
        /// Builds one report of the given type. callaza_a_sTemplateName is the base name for the
        /// three template parts, the map file and the output file. callaza_a_sTemplateDir is joined
        /// to file names by plain concatenation, so it needs a trailing path separator.
        /// callaza_a_iCountRowsOnPage sets how many matrix rows fit on one page and how wide row
        /// numbers in placeholders are padded. Every exception is rethrown as a new Exception that
        /// names this method.
        /// </summary>
        public void CALLAZA_m_GenerujVykazZMatrixu2(CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu callaza_a_eTypVykazu, CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, int callaza_a_iCountRowsOnPage)
        {
            // Holds the parsed mapping file. The finally block disposes it whatever the outcome.
            DataSet callaza_l_dsMAP = null;
            // Becomes true only when the mapping file contains the option table. Radio button
            // options are applied only when it is true.
            bool callaza_l_bUseFdfOption = false;
            // Header part of the template, with the name suffix _1. Single-value placeholders are
            // replaced here, and at the end the pages and the suffix are appended to it to form
            // the whole output text.
            string callaza_l_sFdfDataTemplate = string.Empty;
            // Page part, with the name suffix _2. Until a matrix with rows is reached it is the
            // page template itself. Once pages exist, it holds the text of the page currently
            // being filled.
            string callaza_l_sFdfDataTemplateItem = string.Empty;
            // Closing part, with the name suffix _3, appended after all pages.
            string callaza_l_sFdfDataTemplateSuffix = string.Empty;
            string callaza_l_sSboItem = string.Empty;
            string callaza_l_sSboRow = string.Empty;
            // Placeholder text from the current map row. In matrix mappings it may contain "*",
            // which is replaced by the row number.
            string callaza_l_sTemplateValue = string.Empty;
            string callaza_l_sExtraSign = string.Empty;
            string callaza_l_sRadioBtn = string.Empty;
            string callaza_l_sCheckBox = string.Empty;
            string callaza_l_sComboDesc = string.Empty;
            string callaza_l_sNumber = string.Empty;
            string callaza_l_sNumber_1 = string.Empty;
            string callaza_l_sNumber_2 = string.Empty;
            string callaza_l_sTemplateValueFinal = string.Empty;
            // "Y" marks a matrix mapping; any other value, including empty, means a single form
            // item.
            string callaza_l_sColIsSboMatrix = string.Empty;
            string callaza_l_sColSboColumn = string.Empty;
            string callaza_l_sColSboColumnRow = string.Empty;
            
            // Filled copies of the page part, one element per output page. The first matrix that
            // has rows decides how many pages there are, and later matrices write into those same
            // pages.
            ArrayList callaza_l_alPages = new ArrayList();
            // Index of the page currently being filled in callaza_l_alPages. It starts at -1 and
            // is set to 0 when a matrix mapping begins.
            int callaza_l_iCounter = -1;

            // These instance fields are shared with other members of the partial class. They are
            // cleared here so that no value from an earlier run is carried into this one.
            callaza_i_sTemplateDirPath = "";
            callaza_i_sOutputDirPath = "";
            callaza_i_sDateExtension = "";
            callaza_i_sYearMonthExtension = "";
            callaza_i_sOutputFileName = "";
            callaza_i_sValue = "";

            try
            {
                #region Local variables preparing

                callaza_i_sTemplateDirPath = callaza_a_sTemplateDir;
                // A directory supplied by the business layer takes priority. The parameter is used
                // only when that call returns an empty string.
                callaza_i_sOutputDirPath = callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();
                if (callaza_i_sOutputDirPath == "")
                {
                    callaza_i_sOutputDirPath = callaza_a_sOutputDir;
                }
                // When the directory is missing, no template or map file is read and the user gets
                // a message box naming the directory.
                if (callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(callaza_i_sOutputDirPath))
                {
                    // The first extension ends the xml output file name and the second, requested
                    // with "110", ends the pdf file name. Both are built from the same call to
                    // DateTime.Now.
                    callaza_i_sDateExtension = CALLAZA_m_GetDateExtension(System.DateTime.Now);
                    callaza_i_sYearMonthExtension = CALLAZA_m_GetDateExtension(System.DateTime.Now, "110");
                    callaza_i_sOutputFileName = callaza_a_sTemplateName;

                    // The configured encoding is used to read all three parts when it is set;
                    // otherwise the default encoding field is used. The same choice is made again
                    // when the output is written.
                    if (callaza_i_Encoding != null)
                    {
                        // The xml1 report type reads the same template files as xml, so both types
                        // share one set of templates. Every other type reads its own.
                        callaza_l_sFdfDataTemplate = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_1", callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1 ? callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_Encoding);
                        callaza_l_sFdfDataTemplateItem = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_2", callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1 ? callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_Encoding);
                        callaza_l_sFdfDataTemplateSuffix = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_3", callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1 ? callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_Encoding);
                    }
                    else
                    {
                        callaza_l_sFdfDataTemplate = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_1", callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1 ? callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_EncodingDefault);
                        callaza_l_sFdfDataTemplateItem = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_2", callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1 ? callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_EncodingDefault);
                        callaza_l_sFdfDataTemplateSuffix = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName + "_3", callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1 ? callaza_TypVykazu.xml : callaza_a_eTypVykazu), callaza_i_EncodingDefault);
                    }

                    callaza_l_dsMAP = new DataSet();
                    // The map file lives in the template directory, named after the template with
                    // the map extension field appended. ReadXml infers tables from the element
                    // names, so the map and option tables exist only if the file contains such
                    // elements.
                    callaza_l_dsMAP.ReadXml(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sMapExtension);

                    #region Check FDF option table

                    // Only the presence of the option table is checked here. The options for each
                    // mapping are fetched later through the parent-child relation.
                    if (callaza_l_dsMAP.Tables.Contains(callaza_i_sTableFdfOption))
                    {
                        callaza_l_bUseFdfOption = true;
                    }

                    #endregion Check FDF option table

                    #region Filling

                    // Map rows with an empty sboItem are skipped. Sorting by isSboMatrix places
                    // rows whose value is empty or "N" before the "Y" rows. All single-value
                    // mappings therefore write into the page part before the first matrix mapping
                    // copies it into pages, so every copy already holds the single values.
                    DataRow[] callaza_l_drMaps = callaza_l_dsMAP.Tables[callaza_i_sTableMAP].Select("sboItem<>''", "isSboMatrix");
                    string callaza_l_sDecSepForColumn = "";
                    string callaza_l_sDecDigitsForColumn = "";
                    foreach (DataRow callaza_l_drMap in callaza_l_drMaps)
                    {
                        #region Local mapping variables preparing

                        // A cell missing in the map XML comes back as DBNull, whose ToString() is
                        // an empty string, so an absent flag reads as anything but "Y". These
                        // columns are required, because the DataRow indexer throws for an unknown
                        // column name.
                        callaza_l_sSboItem = callaza_l_drMap[callaza_i_sColSboItem].ToString();
                        callaza_l_sTemplateValue = callaza_l_drMap[callaza_i_sColTemplateValue].ToString();
                        callaza_l_sExtraSign = callaza_l_drMap[callaza_i_sColExtraSign].ToString();
                        callaza_l_sRadioBtn = callaza_l_drMap[callaza_i_sColRadioBtn].ToString();
                        callaza_l_sCheckBox = callaza_l_drMap[callaza_i_sColCheckBox].ToString();
                        callaza_l_sComboDesc = callaza_l_drMap[callaza_i_sColComboDesc].ToString();
                        // The three number flags mean: format as a number, cut off the decimal
                        // part, and drop the minus sign.
                        callaza_l_sNumber = callaza_l_drMap[callaza_i_sColNum].ToString();
                        callaza_l_sNumber_1 = callaza_l_drMap[callaza_i_sColNumNoDecimal].ToString();
                        callaza_l_sNumber_2 = callaza_l_drMap[callaza_i_sColNumNoSign].ToString();
                        callaza_l_sColSboColumn = callaza_l_drMap[callaza_i_sColSboColumn].ToString();
                        callaza_l_sColIsSboMatrix = callaza_l_drMap[callaza_i_sColIsSboMatrix].ToString();
                        callaza_l_sColSboColumnRow = callaza_l_drMap[callaza_i_sColSboColumnRow].ToString();

                        // Reset for every map row so that a separator from an earlier row is never
                        // applied when this table lacks the column.
                        callaza_l_sDecSepForColumn = "";
                        // The decimal separator and decimal digits columns are optional. A missing
                        // column leaves its setting empty, and the defaults then apply.
                        if (callaza_l_drMap.Table.Columns.IndexOf(callaza_i_sColDecSeparator) > -1)
                        {
                            callaza_l_sDecSepForColumn = callaza_l_drMap[callaza_i_sColDecSeparator].ToString();
                        }
                        callaza_l_sDecDigitsForColumn = "";
                        if (callaza_l_drMap.Table.Columns.IndexOf(callaza_i_sColDecDigits) > -1)
                        {
                            callaza_l_sDecDigitsForColumn = callaza_l_drMap[callaza_i_sColDecDigits].ToString();
                        }
                        #endregion Local mapping variables preparing

                        #region Matrix filling

                        if (callaza_l_sColIsSboMatrix == "Y")
                        {
                            // If the matrix has no rows, the placeholders are cleared instead, on the
                            // pages if they exist, otherwise in the item template.
                            if (callaza_a_clsForm.CALLAZA_p_Matrixes[callaza_l_sSboItem].CALLAZA_m_RowsCount() > 0)
                            {
                                // The rows below are read by the map's column names, so this table
                                // must contain both the value column and the row-number column.
                                DataTable callaza_l_dtSboMatrix = callaza_a_clsForm.CALLAZA_p_Matrixes[callaza_l_sSboItem].CALLAZA_m_GetRecords();
                                if (callaza_l_alPages.Count == 0)
                                {
                                    // The page count is the row count divided by the rows per
                                    // page, rounded up. The decimal division keeps the fraction:
                                    // 25 rows at 10 per page gives 2.5, so the loop runs for j =
                                    // 0, 1 and 2 and makes three pages, while 20 rows gives
                                    // exactly two. Each page starts as a copy of the current page
                                    // part.
                                    for (int j = 0; j < Convert.ToDecimal(callaza_l_dtSboMatrix.Rows.Count) / Convert.ToDecimal(callaza_a_iCountRowsOnPage); j++)
                                    {
                                        callaza_l_alPages.Add(callaza_l_sFdfDataTemplateItem);
                                    }
                                }
                                // Every matrix mapping starts again at the first page, so all
                                // matrix mappings must number their rows over the pages in the
                                // same way.
                                callaza_l_iCounter = 0;
                                // From here on, the page part variable holds the text of the
                                // current page. Replacements go into it, and it is stored back
                                // into the list once the page is complete.
                                callaza_l_sFdfDataTemplateItem = callaza_l_alPages[callaza_l_iCounter].ToString();

                                foreach (DataRow callaza_l_drSboMatrix in callaza_l_dtSboMatrix.Rows)
                                {
                                    // callaza_i_sValue is the shared working field. It is
                                    // overwritten for every row and then formatted by the branches
                                    // below.
                                    callaza_i_sValue = callaza_l_drSboMatrix[callaza_l_sColSboColumn].ToString();
                                    // The row-number column must hold the row number within its
                                    // page, counting 1..callaza_a_iCountRowsOnPage. Page switching
                                    // and filling blank rows both compare against that value.
                                    callaza_l_sSboRow = callaza_l_drSboMatrix[callaza_l_sColSboColumnRow].ToString();


                                    #region Radio button preparing

                                    // Only one formatting branch applies to a map row, checked in
                                    // this order: radio button, check box, number, combo
                                    // description.
                                    if (callaza_l_sRadioBtn == "Y")
                                    {
                                        if (callaza_l_bUseFdfOption)
                                        {
                                            // ReadXml names a relation inferred from nested
                                            // elements as the parent table name, an underscore and
                                            // the child table name. The options must therefore be
                                            // nested inside their map element in the file. Option
                                            // positions below are counted in the order
                                            // GetChildRows returns them.
                                            DataRow[] callaza_l_drFdfOptions = callaza_l_drMap.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
                                            int callaza_l_iIndex = 0;
                                            // For pdf, only the selected option gets a mark. The
                                            // cell value is the 1-based position of that option:
                                            // value "2" puts the true marker in place of the
                                            // second option's placeholder and clears all the
                                            // others. An empty value selects nothing, so every
                                            // option placeholder is cleared, and a non-numeric
                                            // value makes int.Parse throw.
                                            if (callaza_a_eTypVykazu == CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.pdf)
                                            {
                                                // Is not possible use XY structure (XML), because "Selected radio button" is expected only
                                                int callaza_iFdfOption = 0;
                                                if (callaza_i_sValue != "") { callaza_iFdfOption = int.Parse(callaza_i_sValue); }
                                                callaza_l_iIndex = 0;
                                                foreach (DataRow callaza_l_drFdfOption in callaza_l_drFdfOptions)
                                                {
                                                    callaza_l_sTemplateValue = callaza_l_drFdfOption[callaza_i_sColTemplateValue].ToString();
                                                    callaza_l_iIndex++;
                                                    if (callaza_iFdfOption == callaza_l_iIndex)
                                                    {
                                                        callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                        callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                        callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                    }
                                                    else
                                                    {
                                                        callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(callaza_l_sTemplateValue, "");
                                                        callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue, "");
                                                        callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue, "");
                                                    }
                                                }
                                            }
                                            else if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml || callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1)
                                            {
                                                // For xml, the cell value goes unchanged into the
                                                // placeholder of the first option row. The other
                                                // option rows are not used.
                                                if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml)
                                                {
                                                    callaza_l_sTemplateValue = callaza_l_drFdfOptions[0][callaza_i_sColTemplateValue].ToString();
                                                    callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                                                    callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                                                    callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                                                }
                                                else if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1)
                                                {
                                                    // callaza_l_iIndex was set to 0 when declared above.
                                                    // Here it counts option positions from 1.
                                                    int callaza_iFdfOption = 0;
                                                    // For xml1, each option is written separately. If an
                                                    // option's num column is "Y", the chosen option
                                                    // becomes "1" and the others "0"; otherwise the
                                                    // chosen option gets the true marker and the others
                                                    // are cleared. For example, value "3" with three
                                                    // numeric options writes 0, 0, 1.
                                                    if (callaza_i_sValue != "") { callaza_iFdfOption = int.Parse(callaza_i_sValue); }
                                                    foreach (DataRow callaza_l_drFdfOption in callaza_l_drFdfOptions)
                                                    {
                                                        callaza_l_sTemplateValue = callaza_l_drFdfOption[callaza_i_sColTemplateValue].ToString();
                                                        callaza_l_iIndex++;
                                                        if (callaza_iFdfOption == callaza_l_iIndex)
                                                        {
                                                            if (callaza_l_drFdfOption[callaza_i_sColNum].ToString() == "Y")
                                                            {
                                                                callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(callaza_l_sTemplateValue, "1");
                                                                callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue, "1");
                                                                callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue, "1");
                                                            }
                                                            else
                                                            {
                                                                callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                                callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                                callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (callaza_l_drFdfOption[callaza_i_sColNum].ToString() == "Y")
                                                            {
                                                                callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(callaza_l_sTemplateValue, "0");
                                                                callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue, "0");
                                                                callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue, "0");
                                                            }
                                                            else
                                                            {
                                                                callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(callaza_l_sTemplateValue, "");
                                                                callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue, "");
                                                                callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue, "");
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    #endregion Radio button preparing

                                    #region Check box preparing

                                    else if (callaza_l_sCheckBox == "Y")
                                    {
                                        // In the xml types, a check box flagged as a number
                                        // becomes "1" when the cell is "Y" and "0" for anything
                                        // else, so its placeholder is never left empty. For pdf,
                                        // the number flag is ignored here.
                                        if (callaza_l_sNumber == "Y" && callaza_a_eTypVykazu != CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.pdf)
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
                                            // A checked box becomes the true marker only for pdf.
                                            // In the xml types without the number flag, the
                                            // literal "Y" is kept.
                                            if (callaza_a_eTypVykazu == CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.pdf)
                                            {
                                                callaza_i_sValue = callaza_i_sFdfTrue;
                                            }
                                        }
                                        else
                                        {
                                            // An unchecked or empty box clears the placeholder.
                                            callaza_i_sValue = "";
                                        }
                                    }

                                    #endregion Check box preparing

                                    #region Number preparing

                                    else if (callaza_l_sNumber == "Y")
                                    {
                                        
                                        #region Number preparing

                                        // An empty cell skips all number formatting and is written
                                        // as empty.
                                        if (callaza_i_sValue != "")
                                        {
                                            decimal maxAmount = 0;

                                            // The value is converted and then parsed under US
                                            // culture. The steps below treat "." as the decimal
                                            // point of the converted text.
                                            callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);

                                            callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                                            // maxAmount keeps the signed value. It decides both
                                            // the zero case and the sign written into the extra
                                            // sign placeholder.
                                            maxAmount = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);

                                            // A zero amount is written as an empty field, not as
                                            // "0".
                                            if (maxAmount == 0)
                                            {
                                                callaza_i_sValue = "";
                                            }
                                            else
                                            {
                                                if (callaza_l_sNumber_1 == "Y")
                                                {
                                                    // Keeps the text before the first ".", so "1234.56"
                                                    // becomes "1234"; the decimals are cut off, not
                                                    // rounded.
                                                    callaza_i_sValue = callaza_i_sValue.Split('.')[0];
                                                }
                                                else
                                                {
                                                    // Sets the number of decimals by cutting or padding
                                                    // with zeros, never by rounding. With 2 digits,
                                                    // "12.345" (length 6, point at index 2, 6 − 2 = 4 >
                                                    // 2) is cut to "12.34". "12.3" (4 − 2 = 2, not more
                                                    // than 2) gets 2 − 1 = 1 zero and becomes "12.30".
                                                    // "12" has no point and becomes "12.00".
                                                    if (callaza_l_sDecDigitsForColumn != "")
                                                    {
                                                        int digitsCount = int.Parse(callaza_l_sDecDigitsForColumn);
                                                        int origLength = callaza_i_sValue.Length;
                                                        int decPointIndex = callaza_i_sValue.IndexOf(".");
                                                        if (decPointIndex > -1 && origLength - decPointIndex > digitsCount)
                                                        {
                                                            callaza_i_sValue = callaza_i_sValue.Substring(0, decPointIndex + digitsCount + 1);
                                                        }
                                                        else if (decPointIndex > -1)
                                                        {
                                                            callaza_i_sValue += "".PadRight(digitsCount - (origLength - decPointIndex - 1), '0');
                                                        }
                                                        else
                                                        {
                                                            callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(digitsCount, '0');
                                                        }
                                                    }

                                                    // The column's own separator replaces the point when
                                                    // it is given. Otherwise a comma is used, so by
                                                    // default "12.30" is written as "12,30".
                                                    if (callaza_l_sDecSepForColumn != "")
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue.Replace(".", callaza_l_sDecSepForColumn);
                                                    }
                                                    else
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
                                                    }
                                                }

                                                // Removes every minus sign from the formatted text.
                                                // The sign is still known through maxAmount for the
                                                // extra sign placeholder.
                                                if (callaza_l_sNumber_2 == "Y")
                                                {
                                                    callaza_i_sValue = callaza_i_sValue.Replace("-", "");
                                                }
                                            }

                                            #region Extra Sign preparing

                                            // For pdf, a separate sign placeholder can carry the
                                            // sign: "+" for a positive amount and "-" for a
                                            // negative one. A zero amount gives an empty sign.
                                            if (callaza_a_eTypVykazu == CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.pdf && callaza_l_sExtraSign == "Y")
                                            {
                                                string s_extra_sign = "";

                                                if (maxAmount > 0)
                                                {
                                                    s_extra_sign = "+";
                                                }
                                                else if (maxAmount < 0)
                                                {
                                                    s_extra_sign = "-";
                                                }
                                                else if (maxAmount == 0)
                                                {
                                                    s_extra_sign = "";
                                                }

                                                // The sign placeholder is the row's placeholder,
                                                // with "*" replaced by the padded row number,
                                                // followed by the sign suffix field. It is replaced
                                                // in all three parts.
                                                string s_sign_placeholder = callaza_l_sTemplateValue.Replace("*", callaza_l_sSboRow.PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')) + callaza_i_sFdfSign;
                                                callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(s_sign_placeholder, s_extra_sign);
                                                callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(s_sign_placeholder, s_extra_sign);
                                                callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(s_sign_placeholder, s_extra_sign);
                                            }
                                            #endregion Extra Sign preparing
                                        }

                                        #endregion Number preparing
                                    }

                                    #endregion Number preparing

                                    #region Combo Description preparing

                                    else if (callaza_l_sComboDesc == "Y")
                                    {
                                        // Takes the description of the form item named by sboItem
                                        // rather than a value from the matrix row, so every row
                                        // gets the same text.
                                        callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[callaza_l_sSboItem].CALLAZA_p_ComboDescription;
                                    }

                                    #endregion Combo Description preparing

                                    // "*" is replaced by the row number, left-padded with zeros to
                                    // as many digits as the page size has. With 15 rows per page
                                    // and row "3", a placeholder such as "A*" becomes "A03". A
                                    // placeholder without "*" is used as it stands.
                                    if (callaza_l_sTemplateValue.IndexOf("*") > -1)
                                    {
                                        callaza_l_sTemplateValueFinal = callaza_l_sTemplateValue.Replace("*", callaza_l_sSboRow.PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0'));
                                    }
                                    else
                                    {
                                        callaza_l_sTemplateValueFinal = callaza_l_sTemplateValue;
                                    }

                                    // In matrix mappings, the value passes through this helper by
                                    // reference before insertion for every report type.
                                    CALLAZA_m_ZnakoveEntity(ref callaza_i_sValue);

                                    // Replace changes every occurrence, so a placeholder repeated
                                    // within a part gets the same value everywhere.
                                    callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(callaza_l_sTemplateValueFinal, callaza_i_sValue);
                                    callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValueFinal, callaza_i_sValue);
                                    callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValueFinal, callaza_i_sValue);

                                    // When the row number equals the page size, the current page
                                    // is complete: it is stored back and the next page is loaded.
                                    // The comparison is on text, so "10" matches but "010" does
                                    // not.
                                    if (callaza_l_sSboRow == callaza_a_iCountRowsOnPage.ToString())
                                    {
                                        callaza_l_alPages[callaza_l_iCounter] = callaza_l_sFdfDataTemplateItem;
                                        // On the last page the index stays where it is, so any
                                        // further rows keep writing into that last page.
                                        if (callaza_l_iCounter < callaza_l_alPages.Count - 1)
                                        {
                                            callaza_l_iCounter++;
                                            callaza_l_sFdfDataTemplateItem = callaza_l_alPages[callaza_l_iCounter].ToString();
                                        }
                                    }
                                }
                                // If the final row did not fill its page, the placeholders for the
                                // remaining row numbers on the current page are cleared. With 10
                                // rows per page and last row "7", rows 8, 9 and 10 are emptied.
                                // The row number must parse as an integer.
                                if (callaza_l_sSboRow != callaza_a_iCountRowsOnPage.ToString())
                                {
                                    for (int i = (int.Parse(callaza_l_sSboRow) + 1); i <= callaza_a_iCountRowsOnPage; i++)
                                    {
                                        callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(callaza_l_sTemplateValue.Replace("*", i.ToString().PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')), "");
                                    }
                                    // The partly filled last page is stored back. Completed pages
                                    // were already stored when their last row was written.
                                    callaza_l_alPages[callaza_l_iCounter] = callaza_l_sFdfDataTemplateItem;
                                }
                            }
                            else if (callaza_l_alPages.Count > 0)
                            {
                                // A matrix without rows, once pages exist: this mapping's
                                // placeholders for every row number from 1 to the page size are
                                // cleared on every page.
                                for (int i = 0; i < callaza_l_alPages.Count; i++)
                                {
                                    callaza_l_sFdfDataTemplateItem = callaza_l_alPages[i].ToString();
                                    for (int j = 1; j <= callaza_a_iCountRowsOnPage; j++)
                                    {
                                        if (callaza_l_sTemplateValue.IndexOf("*") > -1)
                                        {
                                            callaza_l_sTemplateValueFinal = callaza_l_sTemplateValue.Replace("*", j.ToString().PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0'));
                                        }
                                        else
                                        {
                                            callaza_l_sTemplateValueFinal = callaza_l_sTemplateValue;
                                        }

                                        callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(callaza_l_sTemplateValueFinal, "");
                                    }
                                    callaza_l_alPages[i] = callaza_l_sFdfDataTemplateItem;
                                }
                            }
                            else
                            {
                                // A matrix without rows before any page exists: its placeholders
                                // are cleared in the page part. Pages copied from it later, and
                                // the single-page pdf output, then start without them.
                                for (int j = 1; j <= callaza_a_iCountRowsOnPage; j++)
                                {
                                    callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(callaza_l_sTemplateValue.Replace("*", j.ToString().PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')), "");
                                }
                            }
                        }
                        #endregion

                        #region Not matrix filling

                        else
                        {
                            // Single-value mappings read the current value of the form item named
                            // by sboItem.
                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[callaza_l_sSboItem].CALLAZA_p_Value;

                            #region Radio button preparing

                            if (callaza_l_sRadioBtn == "Y")
                            {
                                if (callaza_l_bUseFdfOption)
                                {
                                    DataRow[] callaza_l_drFdfOptions = callaza_l_drMap.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
                                    int callaza_l_iIndex;
                                    // Unlike the matrix case, the pdf radio marking here is
                                    // applied to the header and suffix only, not to the page part.
                                    if (callaza_a_eTypVykazu == CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.pdf)
                                    {
                                        // Is not possible use XY structure (XML), because "Selected radio button" is expected only
                                        callaza_l_iIndex = 0;
                                        int callaza_iFdfOption = 0;
                                        if (callaza_i_sValue != "") { callaza_iFdfOption = int.Parse(callaza_i_sValue); }
                                        foreach (DataRow callaza_l_drFdfOption in callaza_l_drFdfOptions)
                                        {
                                            callaza_l_sTemplateValue = callaza_l_drFdfOption[callaza_i_sColTemplateValue].ToString();
                                            callaza_l_iIndex++;
                                            if (callaza_iFdfOption == callaza_l_iIndex)
                                            {
                                                callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                            }
                                            else
                                            {
                                                callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue, "");
                                                callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue, "");
                                            }
                                        }
                                    }
                                    else if (callaza_a_eTypVykazu == CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.xml || callaza_a_eTypVykazu == CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.xml1)
                                    {
                                        callaza_l_iIndex = 0;
                                        // xml behaves as in the matrix case: the raw value
                                        // replaces the first option's placeholder.
                                        if (callaza_a_eTypVykazu == CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.xml)
                                        {
                                            callaza_l_sTemplateValue = callaza_l_drFdfOptions[0][callaza_i_sColTemplateValue].ToString();
                                            callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                                            callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                                        }
                                        else if (callaza_a_eTypVykazu == CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.xml1)
                                        {
                                            // Uses the same scheme as the matrix xml1 case,
                                            // applied to all three parts including the page part.
                                            int callaza_iFdfOption = 0;
                                            if (callaza_i_sValue != "") { callaza_iFdfOption = int.Parse(callaza_i_sValue); }
                                            foreach (DataRow callaza_l_drFdfOption in callaza_l_drFdfOptions)
                                            {
                                                callaza_l_sTemplateValue = callaza_l_drFdfOption[callaza_i_sColTemplateValue].ToString();
                                                callaza_l_iIndex++;
                                                if (callaza_iFdfOption == callaza_l_iIndex)
                                                {
                                                    if (callaza_l_drFdfOption[callaza_i_sColNum].ToString() == "Y")
                                                    {
                                                        callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue, "1");
                                                        callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(callaza_l_sTemplateValue, "1");
                                                        callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue, "1");
                                                    }
                                                    else
                                                    {
                                                        callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                        callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                        callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                    }
                                                }
                                                else
                                                {
                                                    if (callaza_l_drFdfOption[callaza_i_sColNum].ToString() == "Y")
                                                    {
                                                        callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue, "0");
                                                        callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(callaza_l_sTemplateValue, "0");
                                                        callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue, "0");
                                                    }
                                                    else
                                                    {
                                                        callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue, "");
                                                        callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(callaza_l_sTemplateValue, "");
                                                        callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue, "");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            #endregion Radio button preparing

                            #region Check box preparing

                            else if (callaza_l_sCheckBox == "Y")
                            {
                                // Same conversion as for matrix cells. Number-flagged boxes in the
                                // xml types give "1" or "0", checked pdf boxes give the true
                                // marker, and unchecked boxes give an empty value.
                                if (callaza_l_sNumber == "Y" && callaza_a_eTypVykazu != CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.pdf)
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
                                    if (callaza_a_eTypVykazu == CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.pdf)
                                    {
                                        callaza_i_sValue = callaza_i_sFdfTrue;
                                    }
                                }
                                else
                                {
                                    callaza_i_sValue = "";
                                }
                            }

                            #endregion Check box preparing

                            #region Number preparing

                            else if (callaza_l_sNumber == "Y")
                            {

                                #region Number preparing

                                // Same number formatting as for matrix cells. An empty value is
                                // skipped, zero is written as empty, decimals are cut or padded,
                                // the separator is swapped, and the minus sign is removed on
                                // request.
                                if (callaza_i_sValue != "")
                                {
                                    decimal maxAmount = 0;

                                    callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);

                                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                                    maxAmount = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);

                                    if (maxAmount == 0)
                                    {
                                        callaza_i_sValue = "";
                                    }
                                    else
                                    {
                                        if (callaza_l_sNumber_1 == "Y")
                                        {
                                            callaza_i_sValue = callaza_i_sValue.Split('.')[0];
                                        }
                                        else
                                        {
                                            if (callaza_l_sDecDigitsForColumn != "")
                                            {
                                                int digitsCount = int.Parse(callaza_l_sDecDigitsForColumn);
                                                int origLength = callaza_i_sValue.Length;
                                                int decPointIndex = callaza_i_sValue.IndexOf(".");
                                                if (decPointIndex > -1 && origLength - decPointIndex > digitsCount)
                                                {
                                                    callaza_i_sValue = callaza_i_sValue.Substring(0, decPointIndex + digitsCount + 1);
                                                }
                                                else if (decPointIndex > -1)
                                                {
                                                    callaza_i_sValue += "".PadRight(digitsCount - (origLength - decPointIndex - 1), '0');
                                                }
                                                else
                                                {
                                                    callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(digitsCount, '0');
                                                }
                                            }

                                            if (callaza_l_sDecSepForColumn != "")
                                            {
                                                callaza_i_sValue = callaza_i_sValue.Replace(".", callaza_l_sDecSepForColumn);
                                            }
                                            else
                                            {
                                                callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
                                            }
                                        }

                                        if (callaza_l_sNumber_2 == "Y")
                                        {
                                            callaza_i_sValue = callaza_i_sValue.Replace("-", "");
                                        }
                                    }

                                    #region Extra Sign preparing

                                    // Here the sign placeholder is the plain placeholder followed
                                    // by the sign suffix field, without a row number. It is
                                    // replaced in the header and suffix only.
                                    if (callaza_a_eTypVykazu == CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.pdf && callaza_l_sExtraSign == "Y")
                                    {
                                        string s_extra_sign = "";

                                        if (maxAmount > 0)
                                        {
                                            s_extra_sign = "+";
                                        }
                                        else if (maxAmount < 0)
                                        {
                                            s_extra_sign = "-";
                                        }
                                        else if (maxAmount == 0)
                                        {
                                            s_extra_sign = "";
                                        }

                                        callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue + callaza_i_sFdfSign, s_extra_sign);
                                        callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue + callaza_i_sFdfSign, s_extra_sign);
                                    }

                                    #endregion Extra Sign preparing
                                }
                                else if (callaza_a_eTypVykazu == CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.pdf && callaza_l_sExtraSign == "Y")
                                {
                                    // For pdf, an empty number still clears its sign placeholder,
                                    // so no unfilled sign marker stays in the output.
                                    callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue + callaza_i_sFdfSign, "");
                                    callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue + callaza_i_sFdfSign, "");
                                }

                                #endregion Number preparing
                            }

                            #endregion Number preparing

                            #region Combo Description preparing

                            else if (callaza_l_sComboDesc == "Y")
                            {
                                // Reads the combo description of the item rather than its value.
                                callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[callaza_l_sSboItem].CALLAZA_p_ComboDescription;
                            }

                            #endregion Combo Description preparing

                            #region Unique preparing

                            else if (callaza_l_sTemplateValue == callaza_i_sPdfPath && (callaza_a_eTypVykazu == CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.pdf))
                            {
                                // For the pdf path placeholder, the value is the path of the
                                // template's PDF file: the template directory, the template name
                                // and the PDF extension field. Each backslash is doubled so that
                                // it is written escaped into the output text.
                                String callaza_l_sTemplateDir = callaza_i_sTemplateDirPath.Replace(@"\", @"\\");
                                callaza_i_sValue = callaza_l_sTemplateDir + callaza_a_sTemplateName + callaza_i_sPdfExtension;
                            }

                            #endregion Unique preparing

                            // Single values are converted here only for the xml types. pdf values
                            // go in unchanged, and the whole pdf text is passed to its own helper
                            // before saving.
                            if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml || callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1)
                            {
                                CALLAZA_m_ZnakoveEntity(ref callaza_i_sValue);
                            }

                            // The single value fills its placeholder in all three parts.
                            callaza_l_sFdfDataTemplate = callaza_l_sFdfDataTemplate.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                            callaza_l_sFdfDataTemplateItem = callaza_l_sFdfDataTemplateItem.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                            callaza_l_sFdfDataTemplateSuffix = callaza_l_sFdfDataTemplateSuffix.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                        }
                        #endregion
                    }
                    #endregion

                    // The parts are joined as header, then every page in order, then suffix.
                    // Without any matrix rows, the PDF gets the page template itself once.
                    if (callaza_a_eTypVykazu == CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.pdf)
                    {
                        if (callaza_l_alPages.Count == 0)
                        {
                            callaza_l_sFdfDataTemplate += callaza_l_sFdfDataTemplateItem;
                        }
                        for (int i = 0; i < callaza_l_alPages.Count; i++)
                        {
                            callaza_l_sFdfDataTemplate += callaza_l_alPages[i].ToString();
                        }
                        // The suffix closes the text after all pages.
                        callaza_l_sFdfDataTemplate += callaza_l_sFdfDataTemplateSuffix;

                        // The complete text passes through this helper by reference before it is
                        // written.
                        CALLAZA_m_PrepareDiacriticalFdf(ref callaza_l_sFdfDataTemplate);

                        if (callaza_i_Encoding != null)
                        {
                            // The output path is the output directory, the template name, "_", the
                            // year-month extension, "." and the report type's name, so a pdf
                            // report ends in ".pdf".
                            CALLAZA_m_SaveTemplateString(callaza_l_sFdfDataTemplate, callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString(), callaza_i_Encoding);
                        }
                        else
                        {
                            CALLAZA_m_SaveTemplateString(callaza_l_sFdfDataTemplate, callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString(), callaza_i_EncodingDefault);
                        }
                        // Opening output file
                        try
                        {
                            // The path is quoted so a directory with spaces stays one argument.
                            // The Reader executable is tried first and Acrobat second. If both
                            // fail to start, the user gets an error message, and the saved file
                            // stays in place.
                            Process.Start("AcroRd32.exe", "\"" + callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString() + "\"");
                        }
                        catch
                        {
                            try
                            {
                                Process.Start("Acrobat.exe", "\"" + callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString() + "\"");
                            }
                            catch
                            {
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpenPDF_01"), 1, "", "", "");
                            }
                        }
                    }
                    
                    // Dialog pro ulozeni souboru XML
                    if (callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml || callaza_a_eTypVykazu == CALLAZA_Vykazy.callaza_TypVykazu.xml1)
                    {
                        // This is the assembly for PDF, less the empty page. XML gets no diacritics pass,
                        // because its values were already converted to entities.
                        for (int i = 0; i < callaza_l_alPages.Count; i++)
                        {
                            callaza_l_sFdfDataTemplate += callaza_l_alPages[i].ToString();
                        }
                        callaza_l_sFdfDataTemplate += callaza_l_sFdfDataTemplateSuffix;
                        
                        // The xml text is not written here. It goes to the save dialog helper
                        // together with the output directory and a proposed name ending in the
                        // date extension.
                        if (callaza_i_Encoding != null)
                        {
                            callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_l_sFdfDataTemplate, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", callaza_i_Encoding);
                        }
                        else
                        {
                            callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_l_sFdfDataTemplate, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", callaza_i_EncodingDefault);
                        }
                    }
                }
                else
                {
                    // Shown when the output directory check fails. No template, map file or output
                    // is touched in this case.
                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár " + callaza_i_sOutputDirPath + " neexistuje!", 1, "", "", "");
                }

                #endregion Local variables preparing
            }
            catch (Exception ex)
            {

                // Only the message of the original exception is kept, prefixed with the class and
                // method name. A parse error or an unreadable file therefore reaches the caller as
                // this one exception type.
                throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykazZMatrixu2 :: " + ex.Message);
            }
            finally
            {
                #region Memory free

                // Runs after success, after the missing-directory path and after an exception. The
                // DataSet is null only when the directory check failed or an exception came before
                // it was created.
                if (callaza_l_dsMAP != null)
                {
                    callaza_l_dsMAP.Dispose();
                }

                #endregion Memory free
            }
        }


        #endregion Class functions
    }
}
