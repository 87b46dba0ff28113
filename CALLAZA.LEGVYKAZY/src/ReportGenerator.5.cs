/*
 * Fills FDF or XML report templates with the values of a form's items and matrices, driven by an
 * XML mapping file read into a DataSet. Each mapping row names a form source and a placeholder.
 * Scalar rows replace their placeholder in all three template parts. Matrix rows fill numbered
 * placeholders in copies of the page part, one copy per page of rows. The per-run instance fields,
 * such as the output path, file name and current value, are reset at the start and shared with
 * helper methods of the partial class; after all mappings, the parts are joined in order, saved,
 * and either opened in a PDF reader (FDF) or passed to a save dialog (XML).
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics;
using CrystalDecisions.Shared;
using CrystalDecisions.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CALLAZA.Base;
using CALLAZA.Base.Form;

namespace CALLAZA.LEGVYKAZY
{
    public partial class ReportGenerator
    {
        /// <summary>
        /// Builds a report from the form's items and matrices using three template parts. Part _1
        /// is written once at the top, part _2 is repeated for each page of matrix rows, and part
        /// _3 is written once at the end. callaza_a_iCountRowsOnPage must be greater than zero. The
        /// mapping file decides, per field, whether it is a radio group, a checkbox, a number or a
        /// combo description.
        /// </summary>
        public void CALLAZA_m_GenerujVykazZMatrixu2(ReportType callaza_a_eTypVykazu, CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, int callaza_a_iCountRowsOnPage)
        {
            // Declared before the try so the finally block can dispose it. It stays null when the
            // output directory check fails or an exception comes before it is created, which is
            // why the finally block tests for null.
            DataSet callaza_l_dsVykaz = null;

            // Set to true right after the map is read, when the option table is present. Every
            // radio mapping, scalar or matrix, reads it to decide whether to look up its option
            // rows.
            bool callaza_l_bTableExists = false;

            // Each part holds the whole text of one template file, and every mapping row rewrites
            // these strings with Replace. Once a placeholder has been replaced it is gone from the
            // text, so a later mapping row using the same placeholder finds nothing; the order of
            // the map rows therefore decides which value wins.
            string callaza_l_strTemplate1 = string.Empty,
                   callaza_l_strTemplate2 = string.Empty,
                   callaza_l_strTemplate3 = string.Empty;

            // Placeholder text of the current mapping row. The radio branches overwrite it with
            // each option's placeholder, so after a radio branch it holds the placeholder of the
            // last option row, and the replacements that follow work with that text.
            string callaza_l_strTemplateEdit = string.Empty;
            string callaza_l_strSboItem = string.Empty;
            string callaza_l_strTemplateName = string.Empty;
            // Row number text of the current matrix row, taken from the column named in
            // sboColumnRow. After the row loop it still holds the last row's number, which the
            // clean-up of unused slots on the last page reads.
            string callaza_l_sbRow = string.Empty;

            string callaza_l_strSboDecSeparator = string.Empty;
            string callaza_l_strSboDecDigits = string.Empty;
            // The flag columns are compared with the exact text "Y"; any other text, including
            // empty, counts as off. When several flags are "Y", the first in the order radio,
            // checkbox, number, combo description decides how the value is handled.
            string callaza_l_strExtraSign = string.Empty;
            string callaza_l_strRadioBtn = string.Empty;
            string callaza_l_strCheckBox = string.Empty;
            string callaza_l_strComboDesc = string.Empty;
            string callaza_l_strNum = string.Empty;
            string callaza_l_strNumNoDecimal = string.Empty;
            string callaza_l_strNumNoSign = string.Empty;
            string callaza_l_strSboColumn = string.Empty;
            string callaza_l_strIsSboMatrix = string.Empty;
            string callaza_l_strSboColumnRow = string.Empty;

            // Filled page copies of part 2, one string per page. It stays empty until the first
            // matrix mapping with rows, and from then on callaza_l_strTemplate2 holds the working
            // copy of the current page rather than the untouched part 2.
            ArrayList callaza_l_arListTemplate2 = new ArrayList();
            // Index of the copy currently held in callaza_l_strTemplate2. It stays -1 until a
            // matrix mapping with rows sets it to 0.
            int callaza_l_iListTemplate2Pos = -1;

            // These instance fields hold the working state of one run. Clearing them keeps values
            // from a previous report out of this one.
            callaza_i_sTemplateDirPath = "";
            callaza_i_sOutputDirPath = "";
            callaza_i_sDateExtension = "";
            callaza_i_sYearMonthExtension = "";
            callaza_i_sOutputFileName = "";
            // callaza_i_sValue carries the value of the current field through the formatting steps
            // and into CALLAZA_m_ZnakoveEntity by reference. It is overwritten for every mapping
            // row and every matrix row.
            callaza_i_sValue = "";

            // An exception thrown before the save step, such as a failed int.Parse or a missing
            // map column, ends the run with no output file written.
            try
            {
                // The template directory is used three ways below: to read the three parts, to
                // read the map file and, for FDF, to build the PDF path placeholder.
                callaza_i_sTemplateDirPath = callaza_a_sTemplateDir;
                // The output directory from the business settings wins. The argument is used only
                // when the setting is empty.
                callaza_i_sOutputDirPath = callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();
                // Only an empty string counts as missing here. Any other value returned by the
                // settings is used, even when it differs from the argument.
                if (callaza_i_sOutputDirPath == "")
                {
                    callaza_i_sOutputDirPath = callaza_a_sOutputDir;
                }

                // When CALLAZA_m_DirectoryExists reports the output directory missing, neither the
                // templates nor the map are read, and the else branch at the end only shows a
                // message.
                if (callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(callaza_i_sOutputDirPath))
                {
                    callaza_i_sDateExtension = CALLAZA_m_GetDateExtension(DateTime.Now);
                    // Two suffixes are built from the same moment: the FDF file name uses this
                    // one, and the XML file name uses the one above.
                    callaza_i_sYearMonthExtension = CALLAZA_m_GetDateExtension(DateTime.Now, "110");
                    // The output name starts as the template name. The suffix and extension are
                    // appended only when the final path is built.
                    callaza_i_sOutputFileName = callaza_a_sTemplateName;

                    // The same test picks the encoding again when the result is saved, so the
                    // templates are read and the output is written with the same encoding.
                    if (callaza_i_Encoding != null)
                    {
                        // NumericXml reads the Xml2 template files. The two XML types differ only
                        // in how radio and checkbox values are written.
                        callaza_l_strTemplate1 = CALLAZA_m_GetTemplateString(((callaza_a_sTemplateName + "_1")), callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportType.NumericXml ? ReportType.Xml2 : callaza_a_eTypVykazu), callaza_i_Encoding);
                        callaza_l_strTemplate2 = CALLAZA_m_GetTemplateString(((callaza_a_sTemplateName + "_2")), callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportType.NumericXml ? ReportType.Xml2 : callaza_a_eTypVykazu), callaza_i_Encoding);
                        callaza_l_strTemplate3 = CALLAZA_m_GetTemplateString(((callaza_a_sTemplateName + "_3")), callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportType.NumericXml ? ReportType.Xml2 : callaza_a_eTypVykazu), callaza_i_Encoding);
                    }
                    else
                    {
                        callaza_l_strTemplate1 = CALLAZA_m_GetTemplateString(((callaza_a_sTemplateName + "_1")), callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportType.NumericXml ? ReportType.Xml2 : callaza_a_eTypVykazu), callaza_i_EncodingDefault);
                        callaza_l_strTemplate2 = CALLAZA_m_GetTemplateString(((callaza_a_sTemplateName + "_2")), callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportType.NumericXml ? ReportType.Xml2 : callaza_a_eTypVykazu), callaza_i_EncodingDefault);
                        callaza_l_strTemplate3 = CALLAZA_m_GetTemplateString(((callaza_a_sTemplateName + "_3")), callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportType.NumericXml ? ReportType.Xml2 : callaza_a_eTypVykazu), callaza_i_EncodingDefault);
                    }

                    // When the map nests option elements inside mapping elements, ReadXml links
                    // the two tables by a relation, which GetChildRows uses below.
                    callaza_l_dsVykaz = new DataSet();
                    // Paths are joined by plain concatenation, so the template and output
                    // directories must end with a separator.
                    callaza_l_dsVykaz.ReadXml(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sMapExtension);
                    
                    // Without the option table, radio mappings skip option handling, and their
                    // value is written unchanged by the shared replace further down.
                    if (callaza_l_dsVykaz.Tables.Contains(callaza_i_sTableFdfOption))
                    {
                        callaza_l_bTableExists = true;
                    }

                    // Only mapping rows with a non-empty sboItem are processed. Sorting by
                    // isSboMatrix ascending puts rows with "N" or an empty flag before rows with
                    // "Y". Scalar values are therefore written into part 2 before any page copies
                    // are cut from it, and every copy inherits them.
                    DataRow[] callaza_l_rowVykaz = callaza_l_dsVykaz.Tables[callaza_i_sTableMAP].Select("sboItem<>''", "isSboMatrix");

                    // Declared outside the loop but cleared at the start of each mapping row, so a
                    // digit count or separator from one row does not carry over to a row whose
                    // column is empty or absent.
                    string callaza_l_strSboDecSeparatorAlterRecords = "";
                    string callaza_l_strSboDecDigitsAlterRecords = "";
                    foreach (DataRow callaza_l_itemVykaz in callaza_l_rowVykaz)
                    {
                        // A DBNull cell becomes an empty string through ToString, so a missing
                        // cell reads as empty text and as an off flag. Each of these column names
                        // has to exist in the mapping table, or the DataRow indexer throws
                        // ArgumentException.
                        callaza_l_strSboItem = callaza_l_itemVykaz[callaza_i_sColSboItem].ToString();
                        callaza_l_strTemplateEdit = callaza_l_itemVykaz[callaza_i_sColTemplateValue].ToString();
                        callaza_l_strExtraSign = callaza_l_itemVykaz[callaza_i_sColExtraSign].ToString();
                        callaza_l_strRadioBtn = callaza_l_itemVykaz[callaza_i_sColRadioBtn].ToString();
                        callaza_l_strCheckBox = callaza_l_itemVykaz[callaza_i_sColCheckBox].ToString();
                        callaza_l_strComboDesc = callaza_l_itemVykaz[callaza_i_sColComboDesc].ToString();
                        callaza_l_strNum = callaza_l_itemVykaz[callaza_i_sColNum].ToString();
                        callaza_l_strNumNoDecimal = callaza_l_itemVykaz[callaza_i_sColNumNoDecimal].ToString();
                        callaza_l_strNumNoSign = callaza_l_itemVykaz[callaza_i_sColNumNoSign].ToString();
                        callaza_l_strSboColumn = callaza_l_itemVykaz[callaza_i_sColSboColumn].ToString();
                        callaza_l_strIsSboMatrix = callaza_l_itemVykaz[callaza_i_sColIsSboMatrix].ToString();
                        callaza_l_strSboColumnRow = callaza_l_itemVykaz[callaza_i_sColSboColumnRow].ToString();

                        // The decimal separator and digit columns are optional in the map. When
                        // they are absent, the separator defaults to "," and no padding or cutting
                        // is done.
                        callaza_l_strSboDecSeparatorAlterRecords = "";
                        if (callaza_l_itemVykaz.Table.Columns.IndexOf(callaza_i_sColDecSeparator) > -1)
                        {
                            callaza_l_strSboDecSeparatorAlterRecords = callaza_l_itemVykaz[callaza_i_sColDecSeparator].ToString();
                        }

                        callaza_l_strSboDecDigitsAlterRecords = "";
                        if (callaza_l_itemVykaz.Table.Columns.IndexOf(callaza_i_sColDecDigits) > -1)
                        {
                            callaza_l_strSboDecDigitsAlterRecords = callaza_l_itemVykaz[callaza_i_sColDecDigits].ToString();
                        }

                        // Only the exact text "Y" sends a row down the matrix path. Any other
                        // value, including "y" or empty, is handled as a scalar form item.
                        if (callaza_l_strIsSboMatrix == "Y")
                        {
                            // The matrix is looked up by the sboItem ID. With rows, it is filled
                            // page by page. Without rows, its placeholders are cleared, either in
                            // the existing page copies or, before any copies exist, in part 2.
                            if (callaza_a_clsForm.CALLAZA_p_Matrixes.get_Item(callaza_l_strSboItem).CALLAZA_m_RowsCount() > 0)
                            {
                                // The returned table's columns are looked up by the names given in
                                // sboColumn and sboColumnRow of the mapping row.
                                DataTable callaza_l_dtSboMatrix = callaza_a_clsForm.CALLAZA_p_Matrixes.get_Item(callaza_l_strSboItem).CALLAZA_m_GetRecords();

                                // The page copies are created only once, sized by the first matrix
                                // that has rows. Later matrices reuse the same list and write
                                // their columns into the same pages.
                                if (callaza_l_arListTemplate2.Count == 0)
                                {
                                    // Decimal division makes this loop a ceiling. With 23 rows and
                                    // 10 per page the limit is 2.3, so the loop runs for 0, 1 and
                                    // 2 and builds 3 copies. Integer division would give 2 and
                                    // leave no page for the last 3 rows. With 20 rows the result
                                    // is exactly 2 copies. If callaza_a_iCountRowsOnPage is 0,
                                    // DivideByZeroException is thrown here.
                                    for (int callaza_l_i = 0; (callaza_l_i < (Convert.ToDecimal(callaza_l_dtSboMatrix.Rows.Count) / Convert.ToDecimal(callaza_a_iCountRowsOnPage))); callaza_l_i++)
                                    {
                                        // Each copy is part 2 as it stands at this moment, so
                                        // scalar values already written into part 2 are present on
                                        // every page.
                                        callaza_l_arListTemplate2.Add(callaza_l_strTemplate2);
                                    }
                                }

                                // Every matrix column starts again at page one, so each mapping
                                // row fills its own placeholders across all pages.
                                callaza_l_iListTemplate2Pos = 0;
                                // The working variable now holds page one. From here on,
                                // replacements into callaza_l_strTemplate2 affect only the current
                                // copy until it is stored back into the list.
                                callaza_l_strTemplate2 = callaza_l_arListTemplate2[callaza_l_iListTemplate2Pos].ToString();

                                // Rows are taken in table order. Pages advance only when a row's
                                // number text equals the page size, so the row column has to count
                                // from 1 up to the page size on each page.
                                foreach (DataRow callaza_l_itemMatrixRow in callaza_l_dtSboMatrix.Rows)
                                {
                                    // Both lookups throw ArgumentException when the matrix table
                                    // has no column with the mapped name.
                                    callaza_i_sValue = callaza_l_itemMatrixRow[callaza_l_strSboColumn].ToString();
                                    callaza_l_sbRow = callaza_l_itemMatrixRow[callaza_l_strSboColumnRow].ToString();

                                    // Without the option table, a radio matrix column skips the
                                    // block below, and its raw value goes into the shared
                                    // row-number replacement.
                                    if (callaza_l_strRadioBtn == "Y")
                                    {
                                        if (callaza_l_bTableExists)
                                        {
                                            // The relation name follows the pattern ReadXml gives
                                            // to nested elements: parent table name, underscore,
                                            // child table name.
                                            DataRow[] callaza_l_rowFdfOption = callaza_l_itemVykaz.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);

                                            // The position counter starts at 0 so that the first
                                            // option row counts as 1.
                                            int callaza_l_iTemplateEditRecordsPos = 0;
                                            if (callaza_a_eTypVykazu == ReportType.fdf)
                                            {
                                                int callaza_l_iValue = 0;
                                                if (callaza_i_sValue != "")
                                                {
                                                    // An empty value becomes 0, which matches no option
                                                    // because positions start at 1, so every option is
                                                    // cleared. A value that is not an integer makes
                                                    // int.Parse throw.
                                                    callaza_l_iValue = int.Parse(callaza_i_sValue);
                                                }

                                                // Reset for each matrix row, so every row counts its
                                                // options again from the first one.
                                                callaza_l_iTemplateEditRecordsPos = 0;
                                                // The value picks an option by its 1-based position
                                                // among the child rows, in map order. A value of 2
                                                // marks the second option with callaza_i_sFdfTrue
                                                // and clears all the others.
                                                foreach (DataRow callaza_l_itemFdfOption in callaza_l_rowFdfOption)
                                                {
                                                    callaza_l_strTemplateEdit = callaza_l_itemFdfOption[callaza_i_sColTemplateValue].ToString();
                                                    callaza_l_iTemplateEditRecordsPos = callaza_l_iTemplateEditRecordsPos + 1;

                                                    if (callaza_l_iValue == callaza_l_iTemplateEditRecordsPos)
                                                    {
                                                        // Each option is replaced in the working page copy
                                                        // and in parts 1 and 3. A replaced placeholder is
                                                        // gone from that text, so when later matrix rows
                                                        // reach the same option placeholder in the same
                                                        // copy, Replace finds nothing.
                                                        callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateEdit, callaza_i_sFdfTrue);
                                                        callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit, callaza_i_sFdfTrue);
                                                        callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit, callaza_i_sFdfTrue);
                                                    }
                                                    else
                                                    {
                                                        callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateEdit, "");
                                                        callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit, "");
                                                        callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit, "");
                                                    }
                                                }
                                            }
                                            else if (callaza_a_eTypVykazu == ReportType.Xml2 || callaza_a_eTypVykazu == ReportType.NumericXml)
                                            {
                                                // Option rows after the first are not read in Xml2.
                                                // Indexing [0] throws IndexOutOfRangeException when
                                                // the mapping has no option rows, and the catch at
                                                // the end of the method reports it.
                                                if (callaza_a_eTypVykazu == ReportType.Xml2)
                                                {
                                                    // Xml2 writes the raw value into the first option's
                                                    // placeholder only. The map needs at least one
                                                    // option row for this radio item.
                                                    callaza_l_strTemplateEdit = callaza_l_rowFdfOption[0][callaza_i_sColTemplateValue].ToString();
                                                    callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateEdit, callaza_i_sValue);
                                                    callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit, callaza_i_sValue);
                                                    callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit, callaza_i_sValue);
                                                }
                                                else if (callaza_a_eTypVykazu == ReportType.NumericXml)
                                                {
                                                    // Parsed the same way as for FDF: empty gives 0,
                                                    // which matches no position, and a non-integer value
                                                    // throws.
                                                    int callaza_l_iValue = 0;
                                                    if (callaza_i_sValue != "")
                                                    {
                                                        callaza_l_iValue = int.Parse(callaza_i_sValue);
                                                    }

                                                    foreach (DataRow callaza_l_itemFdfOption in callaza_l_rowFdfOption)
                                                    {
                                                        callaza_l_strTemplateEdit = callaza_l_itemFdfOption[callaza_i_sColTemplateValue].ToString();
                                                        callaza_l_iTemplateEditRecordsPos = callaza_l_iTemplateEditRecordsPos + 1;

                                                        // With four options all marked Num "Y" and a value
                                                        // of 3, the third placeholder gets "1" and the other
                                                        // three get "0". With a value of 0 or above 4, all
                                                        // four get "0".
                                                        if (callaza_l_iValue == callaza_l_iTemplateEditRecordsPos)
                                                        {
                                                            // Each option's own Num flag chooses between "1"/"0"
                                                            // and callaza_i_sFdfTrue/empty.
                                                            if (callaza_l_itemFdfOption[callaza_i_sColNum].ToString() == "Y")
                                                            {
                                                                callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateEdit, "1");
                                                                callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit, "1");
                                                                callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit, "1");
                                                            }
                                                            else
                                                            {
                                                                callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateEdit, callaza_i_sFdfTrue);
                                                                callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit, callaza_i_sFdfTrue);
                                                                callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit, callaza_i_sFdfTrue);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (callaza_l_itemFdfOption[callaza_i_sColNum].ToString() == "Y")
                                                            {
                                                                callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateEdit, "0");
                                                                callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit, "0");
                                                                callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit, "0");
                                                            }
                                                            else
                                                            {
                                                                callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateEdit, "");
                                                                callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit, "");
                                                                callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit, "");
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (callaza_l_strCheckBox == "Y")
                                    {
                                        // Numeric checkboxes in XML reports become "1" or "0".
                                        // Otherwise "Y" becomes callaza_i_sFdfTrue for fdf and
                                        // stays "Y" for XML. Any other value, including empty, is
                                        // cleared.
                                        if (callaza_l_strNum == "Y" && callaza_a_eTypVykazu != ReportType.fdf)
                                        {
                                            // In an XML report with Num set, an empty or "N"
                                            // checkbox becomes "0", so the field is written rather
                                            // than left blank.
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
                                            if (callaza_i_sValue == "Y")
                                            {
                                                if (callaza_a_eTypVykazu == ReportType.fdf)
                                                {
                                                    callaza_i_sValue = callaza_i_sFdfTrue;
                                                }
                                            }
                                            else
                                            {
                                                callaza_i_sValue = "";
                                            }
                                        }
                                    }
                                    else if (callaza_l_strNum == "Y")
                                    {
                                        // An empty matrix cell skips all number formatting and the
                                        // sign handling, and the empty text goes into the shared
                                        // replacement.
                                        if (callaza_i_sValue != "")
                                        {
                                            decimal dcmValue = 0;

                                            // The parsed decimal is used only to test for zero and
                                            // to pick the sign. The digits written out come from
                                            // the converted text itself, so the cutting and
                                            // padding below work on that text.
                                            callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);
                                            // The culture is set before parsing. The formatting
                                            // below looks for '.' as the decimal point in the
                                            // converted text.
                                            callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                                            dcmValue = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);
                                            // Zero amounts are left blank. A dcmValue of 0 also
                                            // produces no sign.
                                            if (dcmValue == 0)
                                            {
                                                callaza_i_sValue = "";
                                            }
                                            else
                                            {
                                                // NoDecimal takes priority: with it set, the digit
                                                // count and separator columns are not used for this
                                                // value.
                                                if (callaza_l_strNumNoDecimal == "Y")
                                                {
                                                    // This cuts without rounding: "12.75" becomes "12".
                                                    // A value without '.' is kept as it is.
                                                    int pos = callaza_i_sValue.IndexOf(".");
                                                    if (pos > -1)
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue.Substring(0, pos);
                                                    }
                                                }
                                                else
                                                {
                                                    // The fraction is cut or padded to the mapped digit
                                                    // count, without rounding. With 2 digits, "12.345"
                                                    // becomes "12.34", "12.5" becomes "12.50" and "12"
                                                    // becomes "12.00".
                                                    if (callaza_l_strSboDecDigitsAlterRecords != "")
                                                    {
                                                        // int.Parse throws when the mapped digit count is
                                                        // not an integer.
                                                        int callaza_l_iSboDecDigits = int.Parse(callaza_l_strSboDecDigitsAlterRecords);
                                                        int callaza_l_iValueLength = callaza_i_sValue.Length;
                                                        int callaza_l_iPosSboDecDigits = callaza_i_sValue.IndexOf(".");
                                                        // callaza_l_iValueLength minus
                                                        // callaza_l_iPosSboDecDigits counts the point plus
                                                        // the fraction digits. For "12.345" with 2 digits it
                                                        // is 6 - 2 = 4, more than 2, so the text is cut to
                                                        // length 2 + 2 + 1 = 5, giving "12.34".
                                                        if ((callaza_l_iPosSboDecDigits > -1) && ((callaza_l_iValueLength - callaza_l_iPosSboDecDigits) > callaza_l_iSboDecDigits))
                                                        {
                                                            callaza_i_sValue = callaza_i_sValue.Substring(0, (callaza_l_iPosSboDecDigits + callaza_l_iSboDecDigits + 1));
                                                        }
                                                        else if (callaza_l_iPosSboDecDigits > -1)
                                                        {
                                                            // The fraction here has fewer digits than required,
                                                            // so the pad count is at least 1. "12.5" has length
                                                            // 4 and its point at 2, so it gets 2 - (4 - 2 - 1) =
                                                            // 1 zero.
                                                            callaza_i_sValue = callaza_i_sValue + "".PadRight((callaza_l_iSboDecDigits - (callaza_l_iValueLength - callaza_l_iPosSboDecDigits - 1)), '0');
                                                        }
                                                        else
                                                        {
                                                            // With no point in the text, a point and the full
                                                            // count of zeros are added. "12" with 2 digits
                                                            // becomes "12.00" before the separator swap below.
                                                            callaza_i_sValue = callaza_i_sValue + "." + "".PadRight((callaza_l_iSboDecDigits), '0');
                                                        }
                                                    }

                                                    // With no separator in the map, "12.50" is written
                                                    // as "12,50".
                                                    if (callaza_l_strSboDecSeparatorAlterRecords != "")
                                                    {
                                                        // The mapped separator can be any text. It replaces
                                                        // the single point left in the value.
                                                        callaza_i_sValue = callaza_i_sValue.Replace(".", callaza_l_strSboDecSeparatorAlterRecords);
                                                    }
                                                    else
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
                                                    }
                                                }
                                                // The "-" is removed after formatting, so only the
                                                // written text loses it.
                                                if (callaza_l_strNumNoSign == "Y")
                                                {
                                                    // Every '-' in the text is removed, so "-12,50" is
                                                    // written as "12,50". The parsed dcmValue still
                                                    // holds the negative amount for the sign
                                                    // placeholder.
                                                    callaza_i_sValue = callaza_i_sValue.Replace("-", "");
                                                }
                                            }
                                            // The sign placeholder is handled only for FDF output
                                            // and only when the value is not empty. The sign comes
                                            // from dcmValue, so it is "-" for a negative amount
                                            // even when NumNoSign has removed the '-' from the
                                            // text.
                                            if ((callaza_a_eTypVykazu == ReportType.fdf) && (callaza_l_strExtraSign == "Y"))
                                            {
                                                string callaza_l_strSign = "";
                                                if (dcmValue > 0)
                                                {
                                                    callaza_l_strSign = "+";
                                                }
                                                else if (dcmValue < 0)
                                                {
                                                    callaza_l_strSign = "-";
                                                }
                                                else if (dcmValue == 0)
                                                {
                                                    callaza_l_strSign = "";
                                                }

                                                // The sign placeholder is the row's placeholder with
                                                // the padded row number filled in, followed by
                                                // callaza_i_sFdfSign. It is replaced before the
                                                // value placeholder below because the value
                                                // placeholder is a prefix of it. Replacing A03 first
                                                // would turn A03 plus the suffix into the value plus
                                                // the bare suffix.
                                                callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateEdit.Replace("*", callaza_l_sbRow.PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')) + callaza_i_sFdfSign, callaza_l_strSign);
                                                callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit.Replace("*", callaza_l_sbRow.PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')) + callaza_i_sFdfSign, callaza_l_strSign);
                                                callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit.Replace("*", callaza_l_sbRow.PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')) + callaza_i_sFdfSign, callaza_l_strSign);
                                            }
                                        }
                                    }
                                    else if (callaza_l_strComboDesc == "Y")
                                    {
                                        // The description is read from the form item with the
                                        // mapping's item ID, so every matrix row gets the same
                                        // text.
                                        callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items.get_Item(callaza_l_strSboItem).CALLAZA_p_ComboDescription;
                                    }

                                    if (callaza_l_strTemplateEdit.IndexOf("*") > -1)
                                    {
                                        // A '*' in the placeholder stands for the row number,
                                        // left-padded with zeros to the width of the page size.
                                        // With 15 rows per page, row "3" becomes "03", so a
                                        // placeholder A* becomes A03.
                                        callaza_l_strTemplateName = callaza_l_strTemplateEdit.Replace("*", callaza_l_sbRow.PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0'));
                                    }
                                    else
                                    {
                                        callaza_l_strTemplateName = callaza_l_strTemplateEdit;
                                    }
                                    // CALLAZA_m_ZnakoveEntity gets the value by reference and may
                                    // change it. In the matrix branch it runs for every report
                                    // type, while the scalar branch calls it for XML types only.
                                    CALLAZA_m_ZnakoveEntity(ref callaza_i_sValue);
                                    // Parts 1 and 3 are shared by all pages. A numbered
                                    // placeholder that also appears in them is filled by the first
                                    // matrix row carrying that number, and later rows with the
                                    // same number find it already gone.
                                    callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateName, callaza_i_sValue);
                                    callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateName, callaza_i_sValue);
                                    callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateName, callaza_i_sValue);

                                    // A page break happens when the row number equals the page
                                    // size as text, for example "10" with 10 rows per page. The
                                    // finished copy is then stored and the next one is loaded. The
                                    // comparison is on text, so "010" would not trigger it. On the
                                    // last copy the index stays where it is.
                                    if (callaza_l_sbRow == callaza_a_iCountRowsOnPage.ToString())
                                    {
                                        // Storing here makes the finished page permanent. The copy
                                        // in the list is what gets written out, not the working
                                        // variable.
                                        callaza_l_arListTemplate2[callaza_l_iListTemplate2Pos] = callaza_l_strTemplate2;
                                        if (callaza_l_iListTemplate2Pos < callaza_l_arListTemplate2.Count - 1)
                                        {
                                            callaza_l_iListTemplate2Pos = callaza_l_iListTemplate2Pos + 1;
                                            callaza_l_strTemplate2 = callaza_l_arListTemplate2[callaza_l_iListTemplate2Pos].ToString();
                                        }
                                    }
                                }

                                // This clears the unused row slots on the last, partly filled
                                // page. With 10 rows per page and a last row of "3", the
                                // placeholders for rows 04 to 10 are emptied. int.Parse throws if
                                // the row column is not numeric.
                                if (callaza_l_sbRow != callaza_a_iCountRowsOnPage.ToString())
                                {
                                    // If the last row number is above the page size, this loop
                                    // does not run; the store below still writes the working copy
                                    // back.
                                    for (int callaza_l_i = int.Parse(callaza_l_sbRow) + 1; callaza_l_i <= callaza_a_iCountRowsOnPage; callaza_l_i++)
                                    {
                                        callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateEdit.Replace("*", callaza_l_i.ToString().PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')), "");
                                    }
                                    // Storing back at the current index is what brings the last,
                                    // partly filled page into the list. A full last page was
                                    // already stored at its page break.
                                    callaza_l_arListTemplate2[callaza_l_iListTemplate2Pos] = callaza_l_strTemplate2;
                                }
                            }
                            else if (callaza_l_arListTemplate2.Count > 0)
                            {
                                // An empty matrix after copies exist clears this mapping's
                                // placeholders on each copy. With 2 copies and 10 rows per page,
                                // that is 20 Replace calls, for numbers 01 to 10 on each copy.
                                for (int callaza_l_i = 0; callaza_l_i < callaza_l_arListTemplate2.Count; callaza_l_i++)
                                {
                                    callaza_l_strTemplate2 = callaza_l_arListTemplate2[callaza_l_i].ToString();
                                    for (int callaza_l_j = 1; callaza_l_j <= callaza_a_iCountRowsOnPage; callaza_l_j++)
                                    {
                                        // Without '*', the same placeholder is used for every j,
                                        // so after the first Replace there is nothing left to
                                        // clear on that copy.
                                        if (callaza_l_strTemplateEdit.IndexOf("*") > -1)
                                        {
                                            callaza_l_strTemplateName = callaza_l_strTemplateEdit.Replace("*", callaza_l_j.ToString().PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0'));
                                        }
                                        else
                                        {
                                            callaza_l_strTemplateName = callaza_l_strTemplateEdit;
                                        }
                                        callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateName, "");
                                    }
                                    callaza_l_arListTemplate2[callaza_l_i] = callaza_l_strTemplate2;
                                }
                            }
                            else
                            {
                                // Before any page copies exist, the placeholders are cleared in
                                // part 2 itself, so the copies made later start blank.
                                for (int callaza_l_j = 1; callaza_l_j <= callaza_a_iCountRowsOnPage; callaza_l_j++)
                                {
                                    // Without '*' in the placeholder, the inner Replace leaves it
                                    // unchanged, so the same text is cleared on the first pass and
                                    // the later passes find nothing.
                                    callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateEdit.Replace("*", callaza_l_j.ToString().PadLeft(callaza_a_iCountRowsOnPage.ToString().Length, '0')), "");
                                }
                            }
                        }
                        else
                        {
                            // A scalar mapping takes its value from the form item named in
                            // sboItem.
                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items.get_Item(callaza_l_strSboItem).CALLAZA_p_Value;

                            if (callaza_l_strRadioBtn == "Y")
                            {
                                if (callaza_l_bTableExists)
                                {
                                    // Same relation lookup as for matrix radio columns.
                                    DataRow[] callaza_l_rowFdfOption = callaza_l_itemVykaz.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);

                                    int callaza_l_iTemplateEditRecordsPos;
                                    // For FDF, the chosen option gets callaza_i_sFdfTrue and the
                                    // others are emptied in parts 1 and 3 only; part 2 is not
                                    // touched by this loop.
                                    if (callaza_a_eTypVykazu == ReportType.fdf)
                                    {
                                        callaza_l_iTemplateEditRecordsPos = 0;

                                        int callaza_l_iValue = 0;
                                        if (callaza_i_sValue != "")
                                        {
                                            // A scalar radio value must be an integer or empty.
                                            // Empty gives position 0, which matches no option.
                                            callaza_l_iValue = int.Parse(callaza_i_sValue);
                                        }

                                        foreach (DataRow callaza_l_itemFdfOption in callaza_l_rowFdfOption)
                                        {
                                            callaza_l_strTemplateEdit = callaza_l_itemFdfOption[callaza_i_sColTemplateValue].ToString();
                                            callaza_l_iTemplateEditRecordsPos = callaza_l_iTemplateEditRecordsPos + 1;

                                            if (callaza_l_iValue == callaza_l_iTemplateEditRecordsPos)
                                            {
                                                callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit, callaza_i_sFdfTrue);
                                                callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit, callaza_i_sFdfTrue);
                                            }
                                            else
                                            {
                                                callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit, "");
                                                callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit, "");
                                            }
                                        }
                                    }
                                    else if (callaza_a_eTypVykazu == ReportType.Xml2 || callaza_a_eTypVykazu == ReportType.NumericXml)
                                    {
                                        // The position counter starts at 0 so that the first
                                        // option row counts as 1 in the loop below.
                                        callaza_l_iTemplateEditRecordsPos = 0;

                                        // As with matrix columns, only the first option's
                                        // placeholder receives the raw value, here written into
                                        // parts 1 and 3.
                                        if (callaza_a_eTypVykazu == ReportType.Xml2)
                                        {
                                            callaza_l_strTemplateEdit = callaza_l_rowFdfOption[0][callaza_i_sColTemplateValue].ToString();
                                            callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit, callaza_i_sValue);
                                            callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit, callaza_i_sValue);
                                        }
                                        else if (callaza_a_eTypVykazu == ReportType.NumericXml)
                                        {
                                            // Unlike the FDF and Xml2 branches, this loop also
                                            // rewrites part 2. Scalar NumericXml options placed in
                                            // the page part therefore reach the page copies made
                                            // later.
                                            int callaza_l_iValue = 0;
                                            if (callaza_i_sValue != "")
                                            {
                                                callaza_l_iValue = int.Parse(callaza_i_sValue);
                                            }

                                            foreach (DataRow callaza_l_itemFdfOption in callaza_l_rowFdfOption)
                                            {
                                                callaza_l_strTemplateEdit = callaza_l_itemFdfOption[callaza_i_sColTemplateValue].ToString();
                                                callaza_l_iTemplateEditRecordsPos = callaza_l_iTemplateEditRecordsPos + 1;

                                                if (callaza_l_iValue == callaza_l_iTemplateEditRecordsPos)
                                                {
                                                    if (callaza_l_itemFdfOption[callaza_i_sColNum].ToString() == "Y")
                                                    {
                                                        callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit, "1");
                                                        callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateEdit, "1");
                                                        callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit, "1");
                                                    }
                                                    else
                                                    {
                                                        callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit, callaza_i_sFdfTrue);
                                                        callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateEdit, callaza_i_sFdfTrue);
                                                        callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit, callaza_i_sFdfTrue);
                                                    }
                                                }
                                                else
                                                {
                                                    if (callaza_l_itemFdfOption[callaza_i_sColNum].ToString() == "Y")
                                                    {
                                                        callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit, "0");
                                                        callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateEdit, "0");
                                                        callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit, "0");
                                                    }
                                                    else
                                                    {
                                                        callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit, "");
                                                        callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateEdit, "");
                                                        callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit, "");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (callaza_l_strCheckBox == "Y")
                            {
                                // Same conversion as for matrix checkboxes. With Num set in an XML
                                // report, an empty value becomes "0"; in FDF, a "Y" becomes
                                // callaza_i_sFdfTrue.
                                if (callaza_l_strNum == "Y" && callaza_a_eTypVykazu != ReportType.fdf)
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
                                    if (callaza_i_sValue == "Y")
                                    {
                                        if (callaza_a_eTypVykazu == ReportType.fdf)
                                        {
                                            callaza_i_sValue = callaza_i_sFdfTrue;
                                        }
                                    }
                                    else
                                    {
                                        callaza_i_sValue = "";
                                    }
                                }
                            }
                            else if (callaza_l_strNum == "Y")
                            {
                                // Scalar numbers go through the same conversion, zero test,
                                // cutting, padding and separator steps as matrix numbers.
                                if (callaza_i_sValue != "")
                                {
                                    decimal dcmValue = 0;

                                    callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);
                                    // The culture is set again for each scalar number, just as for
                                    // each matrix number.
                                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                                    dcmValue = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);
                                    if (dcmValue == 0)
                                    {
                                        callaza_i_sValue = "";
                                    }
                                    else
                                    {
                                        if (callaza_l_strNumNoDecimal == "Y")
                                        {
                                            int pos = callaza_i_sValue.IndexOf(".");
                                            if (pos > -1)
                                            {
                                                callaza_i_sValue = callaza_i_sValue.Substring(0, pos);
                                            }
                                        }
                                        else
                                        {
                                            if (callaza_l_strSboDecDigitsAlterRecords != "")
                                            {
                                                int callaza_l_iSboDecDigits = int.Parse(callaza_l_strSboDecDigitsAlterRecords);
                                                int callaza_l_iValueLength = callaza_i_sValue.Length;
                                                int callaza_l_iPosSboDecDigits = callaza_i_sValue.IndexOf(".");
                                                if ((callaza_l_iPosSboDecDigits > -1) && ((callaza_l_iValueLength - callaza_l_iPosSboDecDigits) > callaza_l_iSboDecDigits))
                                                {
                                                    callaza_i_sValue = callaza_i_sValue.Substring(0, (callaza_l_iPosSboDecDigits + callaza_l_iSboDecDigits + 1));
                                                }
                                                else if (callaza_l_iPosSboDecDigits > -1)
                                                {
                                                    callaza_i_sValue = callaza_i_sValue + "".PadRight((callaza_l_iSboDecDigits - (callaza_l_iValueLength - callaza_l_iPosSboDecDigits - 1)), '0');
                                                }
                                                else
                                                {
                                                    callaza_i_sValue = callaza_i_sValue + "." + "".PadRight((callaza_l_iSboDecDigits), '0');
                                                }
                                            }

                                            if (callaza_l_strSboDecSeparatorAlterRecords != "")
                                            {
                                                callaza_i_sValue = callaza_i_sValue.Replace(".", callaza_l_strSboDecSeparatorAlterRecords);
                                            }
                                            else
                                            {
                                                callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
                                            }
                                        }
                                        if (callaza_l_strNumNoSign == "Y")
                                        {
                                            callaza_i_sValue = callaza_i_sValue.Replace("-", "");
                                        }
                                    }
                                    // For a scalar, the sign placeholder is the placeholder text
                                    // plus callaza_i_sFdfSign, with no row number filled in.
                                    if ((callaza_a_eTypVykazu == ReportType.fdf) && (callaza_l_strExtraSign == "Y"))
                                    {
                                        string callaza_l_strSign = "";
                                        if (dcmValue > 0)
                                        {
                                            callaza_l_strSign = "+";
                                        }
                                        else if (dcmValue < 0)
                                        {
                                            callaza_l_strSign = "-";
                                        }
                                        else if (dcmValue == 0)
                                        {
                                            callaza_l_strSign = "";
                                        }

                                        // Replaced before the value placeholder at the end of this
                                        // branch, since the value placeholder is a prefix of the
                                        // sign placeholder. Only parts 1 and 3 are searched for
                                        // it.
                                        callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit + callaza_i_sFdfSign, callaza_l_strSign);
                                        callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit + callaza_i_sFdfSign, callaza_l_strSign);
                                    }
                                }
                                else if ((callaza_a_eTypVykazu == ReportType.fdf) && (callaza_l_strExtraSign == "Y"))
                                {
                                    callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit + callaza_i_sFdfSign, "");
                                    callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit + callaza_i_sFdfSign, "");
                                }
                            }
                            else if (callaza_l_strComboDesc == "Y")
                            {
                                callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items.get_Item(callaza_l_strSboItem).CALLAZA_p_ComboDescription;
                            }
                            else if (callaza_l_strTemplateEdit == callaza_i_sPdfPath && callaza_a_eTypVykazu == ReportType.fdf)
                            {
                                // Backslash is the escape character in PDF string literals, so
                                // each one is doubled: C:\T\ becomes C:\\T\\. The placeholder gets
                                // the template's PDF file in the template directory.
                                string callaza_l_sTemplateDirPath = callaza_i_sTemplateDirPath.Replace("\\", "\\\\");
                                callaza_i_sValue = callaza_l_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sPdfExtension;
                            }

                            // Applies to XML types only. FDF values are not passed through
                            // CALLAZA_m_ZnakoveEntity here, but the whole FDF text goes through
                            // CALLAZA_m_PrepareDiacriticalFdf after assembly.
                            if (callaza_a_eTypVykazu == ReportType.Xml2 || callaza_a_eTypVykazu == ReportType.NumericXml)
                            {
                                CALLAZA_m_ZnakoveEntity(ref callaza_i_sValue);
                            }

                            // Replace changes every occurrence in all three parts, so one field
                            // may appear in the header, the page section and the footer.
                            callaza_l_strTemplate1 = callaza_l_strTemplate1.Replace(callaza_l_strTemplateEdit, callaza_i_sValue);
                            // When the scalar rows come first, as the sort arranges for "N" or
                            // empty flags, this write into part 2 happens before any page copy
                            // exists, so the value appears on every page.
                            callaza_l_strTemplate2 = callaza_l_strTemplate2.Replace(callaza_l_strTemplateEdit, callaza_i_sValue);
                            callaza_l_strTemplate3 = callaza_l_strTemplate3.Replace(callaza_l_strTemplateEdit, callaza_i_sValue);
                        }
                    }

                    // The output order is part 1, then every page copy in order, then part 3. With
                    // no matrix rows the list is empty; the fdf then gets part 2 itself once, and
                    // the XML leaves it out.
                    if (callaza_a_eTypVykazu == ReportType.fdf)
                    {
                        if (callaza_l_arListTemplate2.Count == 0)
                        {
                            callaza_l_strTemplate1 = callaza_l_strTemplate1 + callaza_l_strTemplate2;
                        }
                        for (int callaza_l_i = 0; callaza_l_i < callaza_l_arListTemplate2.Count; callaza_l_i++)
                        {
                            // Page copies are appended in list order, which is page order.
                            callaza_l_strTemplate1 = callaza_l_strTemplate1 + callaza_l_arListTemplate2[callaza_l_i].ToString();
                        }
                        callaza_l_strTemplate1 = callaza_l_strTemplate1 + callaza_l_strTemplate3;
                        // Only FDF output goes through CALLAZA_m_PrepareDiacriticalFdf. It runs
                        // after assembly, so it covers the whole text.
                        CALLAZA_m_PrepareDiacriticalFdf(ref callaza_l_strTemplate1);

                        if (callaza_i_Encoding != null)
                        {
                            // The file extension is the enum member's name, so renaming
                            // ReportType.fdf changes the extension. FDF files use the year-month
                            // suffix.
                            CALLAZA_m_SaveTemplateString(callaza_l_strTemplate1, (callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString()), callaza_i_Encoding);
                        }
                        else
                        {
                            CALLAZA_m_SaveTemplateString(callaza_l_strTemplate1, (callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString()), callaza_i_EncodingDefault);
                        }
                        
                        // The reader is started by its executable name. If Acrobat Reader cannot
                        // be started, Acrobat is tried next, and then a message is shown. The
                        // saved file remains in every case.
                        try
                        {
                            // The path passed to the reader is built the same way as the saved
                            // file path above, with the year-month suffix and the enum name as
                            // extension; changing one without the other would open a different
                            // file.
                            Process.Start("AcroRd32.exe", callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString());
                        }
                        catch
                        {
                            try
                            {
                                Process.Start("Acrobat.exe", callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString());
                            }
                            catch
                            {
                                // The message text comes from CALLAZA_Lang, looked up by the
                                // add-on code, callaza_i_sFormName and "CALLAZA_m_OpenPDF_01".
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpenPDF_01"), 1, "", "", "");
                            }
                        }
                    }
                    else if (callaza_a_eTypVykazu == ReportType.Xml2 || callaza_a_eTypVykazu == ReportType.NumericXml)
                    {
                        for (int callaza_l_i = 0; callaza_l_i < callaza_l_arListTemplate2.Count; callaza_l_i++)
                        {
                            callaza_l_strTemplate1 = callaza_l_strTemplate1 + callaza_l_arListTemplate2[callaza_l_i].ToString();
                        }
                        callaza_l_strTemplate1 = callaza_l_strTemplate1 + callaza_l_strTemplate3;

                        // The save dialog gets the assembled text, the output directory and a
                        // default name made of the template name with the date suffix. The FDF
                        // branch above saves directly instead, without a dialog.
                        if (callaza_i_Encoding != null)
                        {
                            // XML output goes through a save dialog with the date suffix.
                            // NumericXml is also saved as .xml.
                            callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_l_strTemplate1, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", callaza_i_Encoding);
                        }
                        else
                        {
                            callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_l_strTemplate1, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", callaza_i_EncodingDefault);
                        }
                    }
                }
                else
                {
                    // Nothing is generated when the output directory does not exist; the user only
                    // gets a message.
                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár " + callaza_i_sOutputDirPath + " neexistuje!", 1, "", "", "");
                }
            }
            catch (Exception e)
            {
                // Only the message is kept, prefixed with a method name; the original exception is
                // not attached as an inner exception.
                throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykazZMatrixu2 :: " + e.Message);
            }
            finally
            {
                // The mapping DataSet is disposed on every path, including errors.
                if (callaza_l_dsVykaz != null)
                {
                    callaza_l_dsVykaz.Dispose();
                }
            }
        }
    }
}
