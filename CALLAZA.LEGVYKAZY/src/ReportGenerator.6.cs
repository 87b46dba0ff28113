/*
 * Fills a report template with values from a form and writes the result as a PDF form-data file or
 * an XML file. A map file pairs each form item or matrix cell with a placeholder string, and each
 * placeholder in the loaded template text is replaced in turn by the formatted value. The map
 * row's flag columns decide how each value is rendered: option lists, check boxes, numbers with
 * digit, separator and sign rules, combo descriptions, or the path of a copied PDF. Working text
 * lives in instance fields that are reset at the start of each call, and outputMode decides how
 * PDF output files are named.
 */
using CALLAZA.Base;
using CALLAZA.Base.Form;
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using System.Diagnostics;


namespace CALLAZA.LEGVYKAZY
{
    public partial class ReportGenerator
    {

          #region Methods

        /// <summary>
        /// Fills the report template with values from the form's items and matrix cells and outputs it as PDF form data or XML.
        /// </summary>
        public void CALLAZA_m_GenerujVykazZMatrixu4(ReportType callaza_a_eTypVykazu, CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, bool callaza_a_bPrepareDiacritical, bool callaza_a_sNewThread, string callaza_a_sTVJ)
        {
            // The map is read into this DataSet. The finally block disposes it on every exit path,
            // including the early returns after a failed file copy.
            DataSet clsMap = null;
            // Set only when the map contains the option-list table. Radio-style rows render their
            // child placeholders only when this is true.
            bool bFdfOption = false;
            string sStartTemplateValue = string.Empty;
            string sStartTargetValue = string.Empty;

            // These three hold the map row's radio-button, check-box and combo-description flag
            // columns. In the matrix branch sStartDateTime is later reused to hold the placeholder
            // that gets replaced.
            string sStartDateTime = string.Empty;
            string sEndDateTime = string.Empty;
            string sDispatchedQualificationAuthorityName = string.Empty;

            // Per-row settings read from the map: extra sign, static text, numeric formatting,
            // fraction cutting, minus removal, decimal digits and matrix row number. They are
            // overwritten on each loop pass. The ones from optional columns are cleared first, so
            // a value from the previous row never carries over.
            string sExtraSign = string.Empty;
            string sColSboSTATIC = string.Empty;
            string sColTemplateValue = string.Empty;
            string sColNumDecimalWithZero = string.Empty;
            string sNumNoSign = string.Empty;
            string sDecDigits = string.Empty;
            string sSboRow = "";

            // Matrix row number parsed from the map's row column, used only for matrix-flagged
            // rows.
            int iRowIndex;

            // Holds the optional decimal-separator column of the current map row. When it is
            // empty, numbers get a comma as their separator.
            string sTemplateEditText = "";

            // These instance fields carry one run's state between this method and its helpers, so
            // they are cleared here. Two overlapping calls on the same instance would share and
            // overwrite them.
            callaza_i_sTemplateDirPath = "";
            callaza_i_sOutputDirPath = "";
            callaza_i_sDateExtension = "";
            callaza_i_sYearMonthExtension = "";
            callaza_i_sOutputFileName = "";
            callaza_i_sValue = "";
            callaza_i_sTemplateString = "";

            try
            {
                // The template directory argument is used as given for the template, map and PDF
                // source paths.
                callaza_i_sTemplateDirPath = callaza_a_sTemplateDir;
                 // The directory configured in the business object wins. The argument is used only
                 // when that call returns an empty string.
                 callaza_i_sOutputDirPath = callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();

            if (callaza_i_sOutputDirPath == "")
                {
                    callaza_i_sOutputDirPath = callaza_a_sOutputDir;
                }



                // When the output directory does not exist, nothing is generated and only the
                // message in the else branch at the end is shown.
                if (callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(callaza_i_sOutputDirPath))
                {
                    // Two stamps are taken from the same moment. The one from the plain call goes
                    // into XML file names, and the one from the call with "110" goes into PDF file
                    // names.
                    callaza_i_sDateExtension = CALLAZA_m_GetDateExtension(System.DateTime.Now);
                    callaza_i_sYearMonthExtension = CALLAZA_m_GetDateExtension(System.DateTime.Now, "110");

                    // The output file name starts as the template name; the stamps and extensions
                    // are appended later.
                    callaza_i_sOutputFileName = callaza_a_sTemplateName;

                

                    // NumericXml has no template of its own and loads the Xml2 template instead.
                    // The instance encoding is used when it is set, otherwise the default
                    // encoding.
                    if (callaza_i_Encoding != null)
                    {
                        callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName, callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportType.NumericXml ? ReportType.Xml2 : callaza_a_eTypVykazu), callaza_i_Encoding);
                    }
                    else
                    {
                        callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName, callaza_i_sTemplateDirPath, (callaza_a_eTypVykazu == ReportType.NumericXml ? ReportType.Xml2 : callaza_a_eTypVykazu), callaza_i_EncodingDefault);
                    }


                    // The map file must exist and be readable by DataSet.ReadXml; any failure here
                    // ends in the outer catch.
                    clsMap = new DataSet();
                    // Paths are built by plain concatenation, so the template directory must end
                    // with a path separator. The map file name is the template name plus the map
                    // extension.
                    clsMap.ReadXml(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sMapExtension);

                    // The option-list table is optional. When it is missing, radio-flagged rows
                    // replace no child placeholders at all.
                    if (clsMap.Tables.Contains(callaza_i_sTableFdfOption))
                    {
                        bFdfOption = true;
                    }

                    // Only map rows with a non-empty sboItem are processed. They are sorted
                    // ascending by isSboMatrix, so rows with an empty or "N" flag are handled
                    // before "Y" rows. Each replacement rewrites the whole template string, so
                    // once a placeholder has been replaced, a later row cannot hit it again.
                    DataRow[] dr_MAP = clsMap.Tables[callaza_i_sTableMAP].Select("sboItem<>''", "isSboMatrix");
                    foreach (DataRow dr in dr_MAP)
                    {
                        // sStartTemplateValue is the key of the form item or matrix,
                        // sStartTargetValue is the placeholder text in the template, and
                        // colSboItem is the matrix column the cell is read from.
                        sStartTemplateValue = dr[callaza_i_sColSboItem].ToString();
                        sStartTargetValue = dr[callaza_i_sColTemplateValue].ToString();
                        sExtraSign = dr[callaza_i_sColExtraSign].ToString();
                        sStartDateTime = dr[callaza_i_sColRadioBtn].ToString();
                        sEndDateTime = dr[callaza_i_sColCheckBox].ToString();
                        sDispatchedQualificationAuthorityName = dr[callaza_i_sColComboDesc].ToString();
                        sColTemplateValue = dr[callaza_i_sColNum].ToString();
                        sColNumDecimalWithZero = dr[callaza_i_sColNumNoDecimal].ToString();
                        sNumNoSign = dr[callaza_i_sColNumNoSign].ToString();
                        string colSboItem = dr[callaza_i_sColSboColumn].ToString();
                        sSboRow = dr[callaza_i_sColSboRow].ToString();


                        string colIsSboMatrix = dr[callaza_i_sColIsSboMatrix].ToString();


                        // The decimal-separator, decimal-digits and static-text columns may be
                        // absent from the map, so each is read only when the column exists.
                        sTemplateEditText = "";
                        if (dr.Table.Columns.IndexOf(callaza_i_sColDecSeparator) > -1)
                        {
                            sTemplateEditText = dr[callaza_i_sColDecSeparator].ToString();
                        }

                        sDecDigits = "";
                        if (dr.Table.Columns.IndexOf(callaza_i_sColDecDigits) > -1)
                        {
                            sDecDigits = dr[callaza_i_sColDecDigits].ToString();
                        }

                        sColSboSTATIC = "";
                        if (dr.Table.Columns.IndexOf(callaza_i_sColSboSTATIC) > -1)
                        {
                            sColSboSTATIC = dr[callaza_i_sColSboSTATIC].ToString();
                        }



                            // A row goes to the matrix branch only when it is flagged "Y" and
                            // names a row. A matrix-flagged row with an empty row number is
                            // handled below as a plain form item.
                            if (colIsSboMatrix == "Y" && sSboRow != "")
                        {
                            // A matrix with no rows leaves this row's placeholder untouched in the
                            // output. sSboRow must be an integer, because a parse failure ends in
                            // the outer catch.
                            if (callaza_a_clsForm.CALLAZA_p_Matrixes[sStartTemplateValue].CALLAZA_m_RowsCount() > 0)
                            {
                                iRowIndex = int.Parse(sSboRow);
                                // The cell is addressed by the column name from the map and the
                                // parsed row number.
                                callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Matrixes[sStartTemplateValue].CALLAZA_m_GetCellValue(colSboItem, iRowIndex);

                                // Option list: the cell value is the 1-based position of the
                                // chosen option among the map row's child rows in the option-list
                                // table.
                                if (sStartDateTime == "Y")
                                {
                                    if (bFdfOption)
                                    {
                                        // The relation name follows the Parent_Child form that
                                        // DataSet.ReadXml gives to nested tables it infers.
                                        DataRow[] drChilds = dr.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);

                                        int p = 0;
                                        // For PDF, each child placeholder is replaced in order. A
                                        // value of "2" with three children puts the FDF true value
                                        // into the second placeholder and empties the first and
                                        // third. An empty value gives 0, so every placeholder is
                                        // emptied. A non-numeric value fails in int.Parse.
                                        if (callaza_a_eTypVykazu == ReportType.pdf)
                                        {
                                            int j = 0;
                                            if (callaza_i_sValue != "")
                                            {
                                                j = int.Parse(callaza_i_sValue);
                                            }
                                            p = 0;
                                            foreach (DataRow drChild in drChilds)
                                            {
                                                sStartTargetValue = drChild[callaza_i_sColTemplateValue].ToString();
                                                p = p + 1;

                                                if (j == p)
                                                {
                                                    callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue, callaza_i_sFdfTrue);
                                                }
                                                else
                                                {
                                                    callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue, "");
                                                }
                                            }
                                        }
                                        else if ((callaza_a_eTypVykazu == ReportType.Xml2) || (callaza_a_eTypVykazu == ReportType.NumericXml))
                                        {
                                            // Xml2 writes the raw cell value into the first
                                            // child's placeholder, so at least one child row is
                                            // needed here.
                                            if (callaza_a_eTypVykazu == ReportType.Xml2)
                                            {
                                                sStartTargetValue = drChilds[0][callaza_i_sColTemplateValue].ToString();
                                                callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue, callaza_i_sValue);

                                            }
                                            else if (callaza_a_eTypVykazu == ReportType.NumericXml)
                                            {
                                                // NumericXml walks the children like the PDF case. A
                                                // child whose Num column is "Y" gets "1" or "0"
                                                // instead of the FDF true value or an empty string.
                                                int j = 0;
                                                if (callaza_i_sValue != "")
                                                {
                                                    j = int.Parse(callaza_i_sValue);
                                                }

                                                foreach (DataRow drChild in drChilds)
                                                {
                                                    sStartTargetValue = drChild[callaza_i_sColTemplateValue].ToString();

                                                    p = p + 1;

                                                    if (j == p)
                                                    {
                                                        if (drChild[callaza_i_sColNum].ToString() == "Y")
                                                        {
                                                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue, "1");
                                                        }
                                                        else
                                                        {
                                                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue, callaza_i_sFdfTrue);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (drChild[callaza_i_sColNum].ToString() == "Y")
                                                        {
                                                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue, "0");
                                                        }
                                                        else
                                                        {
                                                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue, "");
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                                else if (sEndDateTime == "Y")
                                {
                                    // Check box. For XML with the Num flag set, "Y" becomes "1"
                                    // and anything else becomes "0". Otherwise "Y" becomes the FDF
                                    // true value for PDF and stays "Y" for XML, and any other
                                    // value becomes empty.
                                    if ((callaza_a_eTypVykazu != ReportType.pdf) && sColTemplateValue == "Y")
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
                                        if (callaza_a_eTypVykazu == ReportType.pdf)
                                        {
                                            callaza_i_sValue = callaza_i_sFdfTrue;
                                        }
                                    }
                                    else
                                    {
                                        callaza_i_sValue = "";
                                    }
                                }
                                else if (sColTemplateValue == "Y")
                                {
                                    // An empty cell skips all number formatting and keeps its
                                    // empty value.
                                    if (callaza_i_sValue != "")
                                    {
                                        decimal parsedValue = new decimal();

                                        // The value first passes through
                                        // CALLAZA_m_ConvertNumberSapToSql. The steps below treat
                                        // "." as the decimal point, and parsedValue is kept for
                                        // the sign step further down.
                                        callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);

                                        //let's not allow only the "-", where it was decided to set the empty value
                                        callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                                        parsedValue = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);

                                        // A value that parses to zero is written as an empty
                                        // string, not as "0".
                                        if (parsedValue == 0)
                                        {
                                            callaza_i_sValue = "";
                                        }
                                        else
                                        {
                                            // With this flag the fraction is cut, not rounded:
                                            // "12.75" becomes "12". In this case the separator
                                            // replacement below is skipped.
                                            if (sColNumDecimalWithZero == "Y")
                                            {
                                                int index = callaza_i_sValue.IndexOf(".");
                                                callaza_i_sValue = index > -1 ? callaza_i_sValue.Substring(0, index) : callaza_i_sValue;
                                            }
                                            else
                                            {

                                                // Fixes the number of decimal digits. With 2 digits,
                                                // "12.3456" is cut to "12.34" (length 7, dot at 2, 5
                                                // > 2). "12.3" is padded by 2 - (4 - 2 - 1) = 1 zero
                                                // to "12.30". "12" has no dot and becomes "12.00".
                                                if (sDecDigits != "")
                                                {
                                                    int decDigit = int.Parse(sDecDigits);
                                                    int fulLen = callaza_i_sValue.Length;
                                                    int decDotpos = callaza_i_sValue.IndexOf(".");
                                                    if (decDotpos > -1 && fulLen - decDotpos > decDigit)
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue.Substring(0, decDotpos + decDigit + 1);
                                                    }
                                                    else if (decDotpos > -1)
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue + "".PadRight(decDigit - (fulLen - decDotpos - 1), '0');
                                                    }
                                                    else
                                                    {
                                                        callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(decDigit, '0');
                                                    }


                                                }

                                                //conversion of decimal places, from SQL to MDM
                                                if (sTemplateEditText != "")
                                                {
                                                    callaza_i_sValue = callaza_i_sValue.Replace(".", sTemplateEditText);
                                                }
                                                else
                                                {
                                                    callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
                                                }


                                            }

                                         
                                                //conversion of minus sign
                                                if (sNumNoSign == "Y")
                                                {
                                                    // This removes every "-" from the text, so a
                                                    // negative value is written without its sign. For
                                                    // PDF the sign can still be written through the sign
                                                    // placeholder below.
                                                    callaza_i_sValue = callaza_i_sValue.Replace("-", "");
                                                }


                                        }

                                        // The sign placeholder is the main placeholder followed by
                                        // the FDF sign suffix. It has to be replaced before the
                                        // main placeholder at the end of the branch, because that
                                        // plain Replace would also match the start of the sign
                                        // placeholder. Here -5 gives "-" and 5 gives "+".
                                        if ((callaza_a_eTypVykazu == ReportType.pdf) && (sExtraSign == "Y"))
                                        {
                                            string sign = "";

                                            if (parsedValue > 0)
                                            {
                                                sign = "+";
                                            }
                                            else if (parsedValue < 0)
                                            {
                                                sign = "-";
                                            }
                                            else if (parsedValue == 0)
                                            {
                                                sign = "";
                                            }

                                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue + callaza_i_sFdfSign, sign);
                                        }
                                    }
                                }
                                else if (sDispatchedQualificationAuthorityName == "Y")
                                {
                                    // The combo description is looked up among the form's items
                                    // under the same key, not in the matrix cell.
                                    callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sStartTemplateValue].CALLAZA_p_ComboDescription;
                                }



                                // The main placeholder is copied into sStartDateTime, and the
                                // replace below uses that copy.
                                sStartDateTime = sStartTargetValue;

                                // In the matrix branch every report type passes through
                                // CALLAZA_m_ZnakoveEntity, while the item branch applies it only
                                // to the XML kinds.
                                CALLAZA_m_ZnakoveEntity(ref callaza_i_sValue);

                                // When no flag matched, the raw cell value is written unchanged,
                                // apart from the CALLAZA_m_ZnakoveEntity step.
                                callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartDateTime, callaza_i_sValue);
                            }
                        }
                        else
                        {
                            // Static-text rows take the caption of the item's static text. All
                            // other rows take the item's value.
                            if (sColSboSTATIC == "Y")
                            {
                                callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sStartTemplateValue].CALLAZA_p_SboStaticText.Caption;
                            }
                            else
                            {
                                callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sStartTemplateValue].CALLAZA_p_Value;
                            }
                            // Option list for a form item. It follows the same position rules as
                            // the matrix branch, with the item's value as the 1-based option
                            // number.
                            if (sStartDateTime == "Y")
                            {
                                if (bFdfOption == true)
                                {
                                    // The child rows come through the Parent_Child relation
                                    // inferred when the map was read.
                                    DataRow[] drChilds = dr.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
                                    if (callaza_a_eTypVykazu == ReportType.pdf)
                                    {
                                        // For example, an empty item value gives 0, which matches
                                        // no position, so every child placeholder is emptied.
                                        int p = 0;
                                        int j = 0;
                                        if (callaza_i_sValue != "")
                                        {
                                            j = int.Parse(callaza_i_sValue);
                                        }
                                        foreach (DataRow drChild in drChilds)
                                        {
                                            sStartTargetValue = drChild[callaza_i_sColTemplateValue].ToString();
                                            p = p + 1;
                                            if (j == p)
                                            {
                                                callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue, callaza_i_sFdfTrue);
                                            }
                                            else
                                            {
                                                callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue, "");
                                            }
                                        }
                                    }
                                    else if ((callaza_a_eTypVykazu == ReportType.Xml2) || (callaza_a_eTypVykazu == ReportType.NumericXml))
                                    {
                                        int p = 0;
                                        if (callaza_a_eTypVykazu == ReportType.Xml2)
                                        {
                                            // Xml2 puts the raw value into the first child's
                                            // placeholder, so an option-list row without children
                                            // fails here.
                                            sStartTargetValue = drChilds[0][callaza_i_sColTemplateValue].ToString();
                                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue, callaza_i_sValue);
                                        }
                                        else if (callaza_a_eTypVykazu == ReportType.NumericXml)
                                        {
                                            // The numeric flag on each child decides between "1"
                                            // or "0" and the FDF true value or an empty string.
                                            int j = 0;
                                            if (callaza_i_sValue != "")
                                            {
                                                j = int.Parse(callaza_i_sValue);
                                            }
                                            foreach (DataRow drChild in drChilds)
                                            {
                                                sStartTargetValue = drChild[callaza_i_sColTemplateValue].ToString();
                                                p = p + 1;
                                                if (j == p)
                                                {
                                                    if (drChild[callaza_i_sColNum].ToString() == "Y")
                                                    {
                                                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue, "1");
                                                    }
                                                    else
                                                    {
                                                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue, callaza_i_sFdfTrue);
                                                    }
                                                }
                                                else
                                                {
                                                    if (drChild[callaza_i_sColNum].ToString() == "Y")
                                                    {
                                                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue, "0");
                                                    }
                                                    else
                                                    {
                                                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue, "");
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                            else if (sEndDateTime == "Y")
                            {
                                // Check box for a form item, with the same mapping as in the
                                // matrix branch: for XML with the Num flag, "Y" becomes "1" and
                                // anything else "0".
                                if ((callaza_a_eTypVykazu != ReportType.pdf) && sColTemplateValue == "Y")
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
                                    if (callaza_a_eTypVykazu == ReportType.pdf)
                                    {
                                        callaza_i_sValue = callaza_i_sFdfTrue;
                                    }
                                }
                                else
                                {
                                    callaza_i_sValue = "";
                                }
                            }
                            else if (sColTemplateValue == "Y")
                            {
                                // For a non-empty value the number is parsed, then cut or padded,
                                // given its separator, and optionally stripped of its minus sign,
                                // in that order.
                                if (callaza_i_sValue != "")
                                {
                                    decimal parsedValue = new decimal();

                                    // As in the matrix branch, the text from here on uses "." as
                                    // the decimal point before the separator is swapped.
                                    callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);

                                    //let's not allow only the "-", where it was decided to set the empty value
                                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                                    parsedValue = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);

                                    // Zero becomes an empty string, and the sign placeholder below
                                    // then also gets an empty string.
                                    if (parsedValue == 0)
                                    {
                                        callaza_i_sValue = "";
                                    }
                                    else
                                    {
                                        // The fraction is dropped without rounding, and no
                                        // separator is applied afterwards.
                                        if (sColNumDecimalWithZero == "Y")
                                        {
                                            int index = callaza_i_sValue.IndexOf(".");
                                            callaza_i_sValue = index > -1 ? callaza_i_sValue.Substring(0, index) : callaza_i_sValue;
                                        }
                                        else
                                        {

                                            // With 3 digits, "-7.5" has length 4 and the dot at 2.
                                            // Since 2 is not greater than 3, it is padded with 3 -
                                            // (4 - 2 - 1) = 2 zeros to "-7.500", which the
                                            // separator step turns into "-7,500".
                                            if (sDecDigits != "")
                                            {
                                                int decDigit = int.Parse(sDecDigits);
                                                int fulLen = callaza_i_sValue.Length;
                                                int decDotpos = callaza_i_sValue.IndexOf(".");
                                                // The cut keeps the dot plus decDigit characters
                                                // after it.
                                                if (decDotpos > -1 && fulLen - decDotpos > decDigit)
                                                {
                                                    callaza_i_sValue = callaza_i_sValue.Substring(0, decDotpos + decDigit + 1);
                                                }
                                                else if (decDotpos > -1)
                                                {
                                                    callaza_i_sValue = callaza_i_sValue + "".PadRight(decDigit - (fulLen - decDotpos - 1), '0');
                                                }
                                                else
                                                {
                                                    callaza_i_sValue = callaza_i_sValue + "." + "".PadRight(decDigit, '0');
                                                }


                                            }

                                            //conversion of decimal places, from SQL to MDM
                                            if (sTemplateEditText != "")
                                            {
                                                // The map's own separator takes precedence over the
                                                // default comma.
                                                callaza_i_sValue = callaza_i_sValue.Replace(".", sTemplateEditText);
                                            }
                                            else
                                            {
                                                callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
                                            }


                                        }

                                        // Applied after the separator swap, so "-7,500" becomes
                                        // "7,500". parsedValue still holds the negative number for
                                        // the sign step.
                                        if (sNumNoSign == "Y")
                                        {
                                            //conversion of minus sign
                                            callaza_i_sValue = callaza_i_sValue.Replace("-", "");
                                        }
                                    }

                                    // The sign placeholder has to be replaced before the final
                                    // Replace of the main placeholder, because that Replace would
                                    // also match its beginning.
                                    if ((callaza_a_eTypVykazu == ReportType.pdf) && (sExtraSign == "Y"))
                                    {
                                        string sign = "";

                                        if (parsedValue > 0)
                                        {
                                            sign = "+";
                                        }
                                        else if (parsedValue < 0)
                                        {
                                            sign = "-";
                                        }
                                        else if (parsedValue == 0)
                                        {
                                            sign = "";
                                        }

                                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue + callaza_i_sFdfSign, sign);
                                    }
                                }
                                else if ((callaza_a_eTypVykazu == ReportType.pdf) && (sExtraSign == "Y"))
                                {
                                    callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue + callaza_i_sFdfSign, "");
                                }
                            }
                            else if (sDispatchedQualificationAuthorityName == "Y")
                            {
                                // Combo rows write the item's description instead of its stored
                                // value.
                                callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items[sStartTemplateValue].CALLAZA_p_ComboDescription;
                            }
                            else if (sStartTargetValue == callaza_i_sPdfPath)
                            {

                                // This placeholder takes a PDF path and is filled only for PDF
                                // reports. For XML it gets the item value collected above. The
                                // source PDF is the template name with "_" and the TVJ argument
                                // appended when that argument is not empty.
                                if (callaza_a_eTypVykazu == ReportType.pdf)
                                {
                                    string tempName = "";

                                    // outputMode decides whether the template PDF is copied to the
                                    // output directory, how the copy is named, and whether the
                                    // path written is full or relative.
                                    switch (outputMode)
                                    {
                                        case OutputMode.save:

                                            // save uses a fixed name built from the output
                                            // directory, template name, the PDF stamp and the
                                            // optional TVJ suffix, and overwrites any existing
                                            // file.
                                            tempName = callaza_i_sOutputDirPath + callaza_a_sTemplateName + "_" + callaza_i_sYearMonthExtension + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension;


                                            try
                                            {
                                                System.IO.File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") +   callaza_i_sPdfExtension, tempName, true);
                                                // The full path of the copy is written with each
                                                // backslash doubled.
                                                callaza_i_sValue = tempName.Replace(@"\", @"\\");
                                                // After a successful copy, break leaves the switch.
                                                // On failure the catch shows the message and returns
                                                // from the whole method, so no output file is
                                                // written.
                                                break;
                                            }
                                            catch (Exception ex)
                                            {
                                                // The localized message gets the target path in
                                                // %par1% and a line break in %par2%, followed by the
                                                // exception text.
                                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", tempName);
                                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + ex.Message;

                                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                                                return;
                                            }

                                        case OutputMode.save1:

                                            // save1 lets CALLAZA_m_SetPath build the name from a
                                            // prefix ending in "_" and the extension without its
                                            // leading dot.
                                            tempName = callaza_i_clsBussiness.CALLAZA_m_SetPath(callaza_i_sOutputDirPath + callaza_a_sTemplateName + "_" + callaza_i_sYearMonthExtension + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") + "_", callaza_i_sPdfExtension.TrimStart('.'));

                                            try
                                            {
                                                System.IO.File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension, tempName, true);
                                                callaza_i_sValue = tempName.Replace(@"\", @"\\");
                                                break;
                                            }
                                            catch (Exception ex)
                                            {
                                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", tempName);
                                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + ex.Message;

                                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                                                return;
                                            }

                                        case OutputMode.save2:

                                            // save2 names the copy the same way as save1.
                                            tempName = callaza_i_clsBussiness.CALLAZA_m_SetPath(callaza_i_sOutputDirPath + callaza_a_sTemplateName + "_" + callaza_i_sYearMonthExtension + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") + "_", callaza_i_sPdfExtension.TrimStart('.'));
                                            try
                                            {
                                                System.IO.File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension, tempName, true);
                                                // Only save2 writes a path relative to the output
                                                // directory: the directory part is removed from the
                                                // copy's name.
                                                callaza_i_sValue = tempName.Replace(callaza_i_sOutputDirPath, "");
                                                break;
                                            }
                                            catch (Exception ex)
                                            {
                                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", tempName);
                                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + ex.Message;

                                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                                                return;
                                            }

                                        // Any other mode copies nothing and points at the template
                                        // PDF itself, with the directory's backslashes doubled.
                                        default:


                                            string pdfpath = callaza_i_sTemplateDirPath.Replace(@"\", @"\\");
                                            callaza_i_sValue = pdfpath + callaza_a_sTemplateName + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") +  callaza_i_sPdfExtension;
                                            break;
                                    }
                                }
                            }

                            // Only the XML kinds pass item values through CALLAZA_m_ZnakoveEntity
                            // here.
                            if ((callaza_a_eTypVykazu == ReportType.Xml2) || (callaza_a_eTypVykazu == ReportType.NumericXml))
                            {
                                CALLAZA_m_ZnakoveEntity(ref callaza_i_sValue);
                            }

                            // When no flag matched, the item value is written as it is. When the
                            // option-list branch ran, sStartTargetValue holds the last child's
                            // placeholder at this point.
                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(sStartTargetValue, callaza_i_sValue);
                        }
                    }

                    // PDF output: the filled text is written to a file in the output directory and
                    // opened in a reader.
                    if (callaza_a_eTypVykazu == ReportType.pdf)
                    {
                        string tempName = "";

                        // Only save1 changes the name here. As the existing comment notes, every
                        // other mode uses the fixed name.
                        switch (outputMode)
                        {
                            case OutputMode.save:
                            // save2 and any other mode use the same fixed name as save. Only save1
                            // takes its name from CALLAZA_m_SetPath.
                            default:
                                // The extension is the enum name of the report type, so the name
                                // ends in ".pdf".
                                tempName = callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString();
                                break;
                            case OutputMode.save1:
                                tempName = callaza_i_clsBussiness.CALLAZA_m_SetPath(callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "_", callaza_a_eTypVykazu.ToString());
                                break;
                        }



                        try
                        {
                            // The template file with the same extension is copied to the target
                            // first. A copy failure shows the localized error and returns before
                            // any filled text is written. On success, the save below overwrites
                            // the copy with the filled text.
                            System.IO.File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + "." + callaza_a_eTypVykazu.ToString(), tempName, true);
                        }
                        catch (Exception ex)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", tempName);
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + ex.Message;

                            callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                            return;
                        }

                        // The diacritics step runs only for PDF, after the copy and before the
                        // save, and changes the template string in place.
                        if (callaza_a_bPrepareDiacritical)
                        {
                            CALLAZA_m_PrepareDiacriticalFdf(ref callaza_i_sTemplateString);
                        }

                        // The save uses the same encoding choice as the template load, so the text
                        // is written back in the encoding it was read with.
                        if (callaza_i_Encoding != null)
                        {
                            CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, tempName, callaza_i_Encoding);
                        }
                        else
                        {
                            CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, tempName, callaza_i_EncodingDefault);
                        }



                        // The file is opened with AcroRd32.exe, then with Acrobat.exe if that
                        // start throws. If both fail, a localized message is shown and the method
                        // still ends normally.
                        try
                        {
                            System.Diagnostics.Process.Start("AcroRd32.exe", tempName);
                        }
                        catch
                        {
                            try
                            {
                                System.Diagnostics.Process.Start("Acrobat.exe", tempName);
                            }
                            catch
                            {
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpenPDF_01"));

                            }
                        }

                    }
                    else if ((callaza_a_eTypVykazu == ReportType.Xml2) || (callaza_a_eTypVykazu == ReportType.NumericXml))
                    {

                        // Both XML kinds hand the filled text to the add-on's save dialog, with
                        // the output directory and a proposed name of the output file name, "_"
                        // and the XML date stamp.
                        if (callaza_i_Encoding != null)
                        {
                            // The new-thread variant passes an extra null before the encoding. The
                            // encoding is the instance one when it is set, otherwise the default
                            // one.
                            if (!callaza_a_sNewThread)
                            {
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_i_sTemplateString, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", callaza_i_Encoding);
                            }
                            else
                            {
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_i_sTemplateString, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null, callaza_i_Encoding);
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
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_i_sTemplateString, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null, callaza_i_EncodingDefault);
                            }
                        }
                    }
                }
                else
                {
                    // The message names the output directory that was checked, whether it came
                    // from the business object or from the argument.
                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár " + callaza_i_sOutputDirPath + " neexistuje!");
                }
            }
            catch (Exception ex)
            {
                // Any exception from the steps above is rethrown as a new exception whose message
                // is prefixed with the method name.
                throw new Exception("ReportGenerator.CALLAZA_m_GenerujVykazZMatrixu4 :: " + ex.Message);

            }
            finally
            {
                // clsMap is still null when the failure happened before the map was created, so it
                // is checked before disposing.
                if (clsMap != null)
                {
                    clsMap.Dispose();
                }
            }
        }

        #endregion


    }
}
