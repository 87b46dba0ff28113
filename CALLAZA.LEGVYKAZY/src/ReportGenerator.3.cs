/*
 * Fills a report template with values read from the items of an add-on form, then writes the
 * result as an FDF file opened with AcroRd32.exe or Acrobat.exe, or as XML through a save-file
 * dialog. A map file beside the template has one row per form item. Each row gives the placeholder
 * text to replace and flags that choose how the item's value is formatted: radio button, checkbox,
 * number, combo description or PDF path. The main method resets the class's shared string fields
 * and loads the template text and the map. For each row it rewrites callaza_i_sValue and replaces
 * the placeholder in callaza_i_sTemplateString, and only after the last row does it save the
 * finished string. The matrix method forwards to a fuller overload with fixed extra arguments.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.Button;
using CALLAZA.Base.Matrices;
using CALLAZA.Base.Matrices.Column;
using CALLAZA.Base.Matrices.Column.Controls;
using CALLAZA.Base.Matrices.Row;
using CALLAZA.Base.Matrices.Cell;
using CALLAZA.Base.DataTable;
using CALLAZA.Base.DataTable.Column;
using SAPbobsCOM;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    public partial class ReportGenerator
    {
        /// <summary>
        /// Builds one report from the current values of callaza_a_clsForm. callaza_a_sTemplateDir
        /// and the output directory are joined to file names by plain string concatenation, so both
        /// must end with a path separator. callaza_a_sTVJ, when not empty, adds a "_" suffix to the
        /// PDF file names. callaza_a_bPrepareDiacritical and callaza_a_bZmenEntity apply only to
        /// FDF output. callaza_a_sNewThread only chooses which save-dialog overload is called for
        /// XML output.
        /// </summary>
        public void CALLAZA_m_GenerujVykaz(ReportType callaza_a_eTypVykazu, CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, string callaza_a_sTVJ, bool callaza_a_bPrepareDiacritical, bool callaza_a_sNewThread, bool callaza_a_bZmenEntity)
        {
            // Declared outside the try so that the finally block can dispose it on every exit
            // path, including the early returns after failed copies.
            DataSet callaza_l_dsTransform = null;
            // Becomes true only when the map file has an option table; radio-button rows are
            // handled only in that case.
            Boolean callaza_l_bFdfOption = false;

            // These are instance fields shared with the other methods of the partial class, so
            // they are cleared first. Otherwise a value left from an earlier report could leak
            // into this one before it is reassigned.
            callaza_i_sTemplateDirPath = "";
            callaza_i_sOutputDirPath = "";
            callaza_i_sDateExtension = "";
            callaza_i_sYearMonthExtension = "";
            callaza_i_sOutputFileName = "";
            callaza_i_sValue = "";
            callaza_i_sTemplateString = "";
            try
            {
                // Used later as a prefix in concatenations such as template dir + name + map
                // extension, so it must already end with a separator.
                callaza_i_sTemplateDirPath = callaza_a_sTemplateDir;

                // ziskani vystupniho adresare z co
                callaza_i_sOutputDirPath = callaza_i_clsBussiness.CALLAZA_m_GetOutputDir();

                // kdyz bude adresar stale "", tak se cesta nastavi cestou systemovou
                if (callaza_i_sOutputDirPath == "") {
                    // The caller's directory is a fallback only. A non-empty directory from the
                    // business layer always wins.
                    callaza_i_sOutputDirPath = callaza_a_sOutputDir;
                }
                // Nothing is generated when the chosen directory is missing. The else branch at
                // the end only shows a message box, and the method returns normally.
                if (callaza_i_clsBussiness.CALLAZA_m_DirectoryExists(callaza_i_sOutputDirPath)) {
                    // The two stamps come from separate DateTime.Now reads. The full stamp names
                    // XML output; the "110" variant names FDF and PDF output.
                    callaza_i_sDateExtension = CALLAZA_m_GetDateExtension(DateTime.Now);
                    callaza_i_sYearMonthExtension = CALLAZA_m_GetDateExtension(DateTime.Now, "110");
                    // Output files are named after the template, plus a date stamp and, for PDFs,
                    // the optional TVJ suffix.
                    callaza_i_sOutputFileName = callaza_a_sTemplateName;

                    // A null callaza_i_Encoding means the default encoding is used. The same
                    // choice is repeated when the result is saved, so the template is read and
                    // written with one encoding.
                    if (callaza_i_Encoding != null) {
                        // NumericXml has no template of its own. It reads the Xml2 template and
                        // differs only in how radio options are filled below.
                        callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName, callaza_i_sTemplateDirPath, 
                                                callaza_a_eTypVykazu == ReportType.NumericXml ? ReportType.Xml2 : callaza_a_eTypVykazu, callaza_i_Encoding);
                    }
                    else {
                        callaza_i_sTemplateString = CALLAZA_m_GetTemplateString(callaza_a_sTemplateName, callaza_i_sTemplateDirPath, 
                                                callaza_a_eTypVykazu == ReportType.NumericXml ? ReportType.Xml2 : callaza_a_eTypVykazu, callaza_i_EncodingDefault);
                    }
                    // The map is read with DataSet.ReadXml. Nested elements in the map become
                    // child tables linked by relations, and the radio branch relies on that link.
                    callaza_l_dsTransform = new DataSet();
                    // The map file name is the template directory, template name and map extension
                    // joined with no separator.
                    callaza_l_dsTransform.ReadXml(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + callaza_i_sMapExtension);
                    // Whether option rows exist is decided once for the whole map, not per row.
                    if (callaza_l_dsTransform.Tables.Contains(callaza_i_sTableFdfOption)) {
                        callaza_l_bFdfOption = true;
                    }
                    // Select() with no filter returns every row of the map table, in table order.
                    // Placeholders are replaced in that order, and each replacement works on the
                    // text left by the previous ones.
                    DataRow[] callaza_l_drarrTransform = callaza_l_dsTransform.Tables[callaza_i_sTableMAP].Select();

                    // These hold per-row optional settings. They are declared outside the loop but
                    // reset on each row before use, so a missing optional column yields "" rather
                    // than the previous row's value.
                    string callaza_l_sFdfOption = "";
                    string callaza_l_sDecSeparator = "";
                    string callaza_l_sDecDigits = "";
                    string callaza_l_sValueChecked = "";
                    string callaza_l_sValueNoChecked = "";
                    string callaza_l_sValueOption = "";

                    foreach (DataRow callaza_l_drTransform in callaza_l_drarrTransform) {
                        // Columns read directly through the indexer are required: a missing column
                        // makes DataRow throw ArgumentException, which reaches the outer catch.
                        // Only columns tested with IndexOf are optional.
                        string callaza_l_sSboItem = callaza_l_drTransform[callaza_i_sColSboItem].ToString();
                        string callaza_l_sSboSTATIC = "";
                        if (callaza_l_drTransform.Table.Columns.IndexOf(callaza_i_sColSboSTATIC) > -1) {
                            callaza_l_sSboSTATIC = callaza_l_drTransform[callaza_i_sColSboSTATIC].ToString();
                        }
                        string callaza_l_sTemplateValue = callaza_l_drTransform[callaza_i_sColTemplateValue].ToString();
                        string callaza_l_sExtraSign = callaza_l_drTransform[callaza_i_sColExtraSign].ToString();
                        string callaza_l_sRadioBtn = callaza_l_drTransform[callaza_i_sColRadioBtn].ToString();

                        // ValueOption replaces the default "true" marker for the chosen FDF radio
                        // option.
                        callaza_l_sValueOption = "";
                        if (callaza_l_drTransform.Table.Columns.IndexOf(callaza_i_sColValueOption) > -1) {
                            callaza_l_sValueOption = callaza_l_drTransform[callaza_i_sColValueOption].ToString();
                        }

                        // When either custom checkbox text is present, it takes precedence over
                        // every other checkbox rule below.
                        callaza_l_sValueChecked = "";
                        if (callaza_l_drTransform.Table.Columns.IndexOf(callaza_i_sColValueChecked) > -1) {
                            callaza_l_sValueChecked = callaza_l_drTransform[callaza_i_sColValueChecked].ToString();
                        }

                        callaza_l_sValueNoChecked = "";
                        if (callaza_l_drTransform.Table.Columns.IndexOf(callaza_i_sColValueNoChecked) > -1) {
                            callaza_l_sValueNoChecked = callaza_l_drTransform[callaza_i_sColValueNoChecked].ToString();
                        }

                        string callaza_l_sCheckBox = callaza_l_drTransform[callaza_i_sColCheckBox].ToString();
                        string callaza_l_sComboDesc = callaza_l_drTransform[callaza_i_sColComboDesc].ToString();
                        string callaza_l_sNum = callaza_l_drTransform[callaza_i_sColNum].ToString();
                        string callaza_l_sNumNoDecimal = callaza_l_drTransform[callaza_i_sColNumNoDecimal].ToString();
                        string callaza_l_sNumNoSign = callaza_l_drTransform[callaza_i_sColNumNoSign].ToString();

                        callaza_l_sFdfOption = "";
                        if (callaza_l_drTransform.Table.Columns.IndexOf(callaza_i_sColNumNoPrefixZero) > -1) {
                            callaza_l_sFdfOption = callaza_l_drTransform[callaza_i_sColNumNoPrefixZero].ToString();
                        }
                        callaza_l_sDecSeparator = "";
                        if (callaza_l_drTransform.Table.Columns.IndexOf(callaza_i_sColDecSeparator) > -1) {
                            callaza_l_sDecSeparator = callaza_l_drTransform[callaza_i_sColDecSeparator].ToString();
                        }
                        callaza_l_sDecDigits = "";
                        if (callaza_l_drTransform.Table.Columns.IndexOf(callaza_i_sColDecDigits) > -1) {
                            callaza_l_sDecDigits = callaza_l_drTransform[callaza_i_sColDecDigits].ToString();
                        }

                        // The map row names a form item by its id. STATIC "Y" reads the caption of
                        // a static-text item; otherwise the item's value is read. The result is
                        // stored in the shared field callaza_i_sValue.
                        if (callaza_l_sSboSTATIC == "Y")
                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items.Item(callaza_l_sSboItem).CALLAZA_p_SboStaticText.Caption;
                        else
                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items.Item(callaza_l_sSboItem).CALLAZA_p_Value;

                        // The branches below are exclusive and checked in order: radio, checkbox,
                        // number, combo description, then the PDF path placeholder. A row that
                        // matches none of them keeps the raw item value.
                        if (callaza_l_sRadioBtn == "Y") {
                            // With no option table the radio flag has no effect of its own. The
                            // row then falls through to the general replacement after the
                            // branches, which uses the raw value.
                            if (callaza_l_bFdfOption) {
                                // ReadXml names the relation for nested elements as parent table,
                                // "_", child table, so this returns the option rows nested under
                                // this map row.
                                DataRow[] callaza_l_drarrFdfOptions = callaza_l_drTransform.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
                                // The enum value passed in is used here, so NumericXml takes its
                                // own case even though it read the Xml2 template.
                                switch(callaza_a_eTypVykazu) {
                                    case ReportType.fdf: {
                                        // The item value is the 1-based number of the selected
                                        // option. An empty value stays 0 and matches no option, so
                                        // every option placeholder is cleared. A non-numeric value
                                        // throws in int.Parse and reaches the outer catch.
                                        int callaza_l_iValue = 0;
                                        if (callaza_i_sValue != "") {
                                            callaza_l_iValue = int.Parse(callaza_i_sValue);
                                        }
                                        // The counter advances for every option row, including
                                        // rows with an empty placeholder. Option numbering
                                        // therefore follows row positions, not just the filled
                                        // rows.
                                        int callaza_l_iCnt = 0;
                                        foreach (DataRow callaza_l_drFdfOption in callaza_l_drarrFdfOptions) {
                                            // This reassigns the row's placeholder variable. After
                                            // the loop it holds the last option's placeholder,
                                            // which the general replacement at the end of the row
                                            // then uses.
                                            callaza_l_sTemplateValue = callaza_l_drFdfOption[callaza_i_sColTemplateValue].ToString();
                                            callaza_l_iCnt++;
                                            if (callaza_l_sTemplateValue != "") {
                                                // Example: value "2" with three filled options. The
                                                // first and third placeholders become "", and the
                                                // second becomes callaza_i_sFdfTrue, or ValueOption
                                                // when that column is set.
                                                if (callaza_l_iValue == callaza_l_iCnt)	{
                                                     if (callaza_l_sValueOption.Equals(string.Empty)) {
                                                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                    }
                                                    else {
                                                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_l_sTemplateValue, callaza_l_sValueOption);
                                                    }
                                                }
                                                else {
                                                    callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_l_sTemplateValue, "");
                                                }
                                            }
                                        }
                                        break;
                                    }
                                    case ReportType.Xml2:
                                    case ReportType.NumericXml: {
                                        int callaza_l_iCnt = 0;
                                        if (callaza_a_eTypVykazu == ReportType.Xml2) {
                                            // v rezimu xml se pri radio button uklada do cilove hodnoty cislo vybrane moznosti
                                            callaza_l_sTemplateValue = callaza_l_drarrFdfOptions[0][callaza_i_sColTemplateValue].ToString();
                                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                                        }
                                        else if (callaza_a_eTypVykazu == ReportType.NumericXml) {
                                            // This mirrors the FDF radio logic: an empty value
                                            // selects nothing, and option rows with an empty
                                            // placeholder still take a position in the numbering.
                                            int callaza_l_iValue = 0;
                                            if (callaza_i_sValue != "") {
                                                callaza_l_iValue = int.Parse(callaza_i_sValue);
                                            }
                                            foreach (DataRow callaza_l_drFdfOption in callaza_l_drarrFdfOptions) {
                                                callaza_l_sTemplateValue = callaza_l_drFdfOption[callaza_i_sColTemplateValue].ToString();
                                                callaza_l_iCnt++;
                                                if (callaza_l_sTemplateValue == "") {
                                                    continue;
                                                }
                                                if (callaza_l_iValue == callaza_l_iCnt)	{
                                                    // The Num flag is read from the option row itself,
                                                    // not from the map row. "Y" writes 1 for the
                                                    // selected option and 0 for the others; otherwise
                                                    // the selected option gets callaza_i_sFdfTrue and
                                                    // the others get "".
                                                    if (callaza_l_drFdfOption[callaza_i_sColNum].ToString() == "Y") {
                                                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_l_sTemplateValue, "1");
                                                    }
                                                    else {
                                                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_l_sTemplateValue, callaza_i_sFdfTrue);
                                                    }
                                                }
                                                else {
                                                    if (callaza_l_drFdfOption[callaza_i_sColNum].ToString() == "Y") {
                                                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_l_sTemplateValue, "0");
                                                    }
                                                    else {
                                                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_l_sTemplateValue, "");
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        else if (callaza_l_sCheckBox == "Y") {
                            // Example: ValueChecked "X" with ValueNoChecked empty gives "X" for a
                            // ticked box and "" otherwise. Any value other than "Y" counts as not
                            // ticked.
                            if (callaza_l_sValueChecked != "" || callaza_l_sValueNoChecked != "") {
                                if (callaza_i_sValue == "Y") {
                                    callaza_i_sValue = callaza_l_sValueChecked;
                                }
                                else
                                {
                                    callaza_i_sValue = callaza_l_sValueNoChecked;
                                }
                            }
                            else if (callaza_l_sNum == "Y" && callaza_a_eTypVykazu != ReportType.fdf) {
                                if (callaza_i_sValue == "Y") {
                                    callaza_i_sValue = "1";
                                }
                                else {
                                    callaza_i_sValue = "0";
                                }
                            }
                            else if (callaza_i_sValue == "Y") {
                                if (callaza_a_eTypVykazu == ReportType.fdf) {
                                    callaza_i_sValue = callaza_i_sFdfTrue;
                                }
                            }
                            else {
                                callaza_i_sValue = "";
                            }
                        }
                        else if (callaza_l_sNum == "Y") {
                            // An empty item value skips all formatting, so the placeholder is
                            // later replaced by "". For FDF it also clears the sign placeholder.
                            if (callaza_i_sValue != "") {
                                Decimal callaza_l_decValue = Decimal.Zero;

                                // The string is converted by the business layer, and the culture
                                // is switched before parsing. The string steps below then treat
                                // '.' as the decimal point.
                                callaza_i_sValue = callaza_i_clsBussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_sValue);
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                                callaza_l_decValue = callaza_i_clsBussiness.CALLAZA_m_ParseDecimal(callaza_i_sValue);
                                // A zero amount is written as an empty field, not as "0". Example:
                                // "0.00" becomes "". The sign placeholder then also gets "".
                                if (callaza_l_decValue == Decimal.Zero) {
                                    callaza_i_sValue = "";
                                }
                                else {
                                    if (callaza_l_sFdfOption == "Y") {
                                        // This column is read into callaza_l_sFdfOption. When it
                                        // is "Y", the value is floored to a whole number, e.g.
                                        // 12.75 becomes "12" and -3.2 becomes "-4".
                                        // Convert.ToInt64 throws outside the 64-bit integer range.
                                        callaza_i_sValue = Convert.ToInt64(Math.Floor(callaza_l_decValue)).ToString();
                                    }

                                    // NumNoDecimal bypasses both DecDigits and the separator
                                    // replacement, so the result has no decimal part and no
                                    // separator.
                                    if (callaza_l_sNumNoDecimal == "Y") {
                                        int callaza_l_iPosDec;
                                        // The value is cut at the first '.', e.g. "1234.50"
                                        // becomes "1234". A value without a '.' is kept as it is.
                                        callaza_l_iPosDec = callaza_i_sValue.IndexOf(".");
                                        if (callaza_l_iPosDec > -1) {
                                            callaza_i_sValue = callaza_i_sValue.Substring(0, callaza_l_iPosDec);
                                        }
                                    }
                                    else {
                                        // Digits are cut or padded without rounding. With
                                        // DecDigits 2: "1234.567" has length 8 and '.' at 4, 8-4 >
                                        // 2, so it is cut to "1234.56". "1234.5" is padded with
                                        // 2-((6-4)-1) = 1 zero to "1234.50". "1234" becomes
                                        // "1234.00".
                                        if (callaza_l_sDecDigits != "") {
                                            int callaza_l_iDecDigits = int.Parse(callaza_l_sDecDigits);
                                            int callaza_l_iDecDigits2 = callaza_i_sValue.Length;
                                            int callaza_l_iDecDigits3 = callaza_i_sValue.IndexOf(".");
                                            // A non-numeric DecDigits makes int.Parse throw, which
                                            // reaches the outer catch.
                                            if (callaza_l_iDecDigits3 > -1 && callaza_l_iDecDigits2 - callaza_l_iDecDigits3 > callaza_l_iDecDigits) {
                                                callaza_i_sValue = callaza_i_sValue.Substring(0, callaza_l_iDecDigits3 + callaza_l_iDecDigits + 1);
                                            }
                                            else if (callaza_l_iDecDigits3 > -1) {
                                                callaza_i_sValue = callaza_i_sValue + "".PadRight(callaza_l_iDecDigits - ((callaza_l_iDecDigits2 - callaza_l_iDecDigits3)-1), '0');
                                            }
                                            else
                                            {
                                                callaza_i_sValue = callaza_i_sValue + "." + ("").PadRight(callaza_l_iDecDigits, '0');
                                            }
                                        }
                                        // The default output separator is a comma. Example:
                                        // "1234.50" becomes "1234,50" unless DecSeparator gives
                                        // another text.
                                        if (callaza_l_sDecSeparator != "") {
                                            callaza_i_sValue = callaza_i_sValue.Replace(".", callaza_l_sDecSeparator);
                                        }
                                        else {
                                            callaza_i_sValue = callaza_i_sValue.Replace(".", ",");
                                        }
                                    }

                                    // All minus signs are removed, so -12,50 is written as 12,50.
                                    // The sign can still appear separately through the ExtraSign
                                    // placeholder for FDF.
                                    if (callaza_l_sNumNoSign == "Y") {
                                        callaza_i_sValue = callaza_i_sValue.Replace("-", "");
                                    }
                                }

                                //v pripade, ze je u reportu vyplnen  znaminko, toto znamenko se doplni do tooltipu
                                if (callaza_a_eTypVykazu == ReportType.fdf) {
                                    if (callaza_l_sExtraSign == "Y") {
                                        // vypocita se znamenko a ulozi se
                                        string callaza_l_sSign = "";
                                        // The sign comes from the parsed decimal, not from the
                                        // formatted string, so it is still correct after NumNoSign
                                        // removed the minus.
                                        if (callaza_l_decValue > Decimal.Zero) {
                                            callaza_l_sSign = "+";
                                        }
                                        else if (callaza_l_decValue < Decimal.Zero) {
                                            callaza_l_sSign = "-";
                                        }
                                        else if (callaza_l_decValue == Decimal.Zero) {
                                            callaza_l_sSign = "";
                                        }
                                        // The sign field is its own placeholder: the row's
                                        // placeholder text followed by callaza_i_sFdfSign. It is
                                        // replaced before the row's own placeholder.
                                        callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_l_sTemplateValue + callaza_i_sFdfSign, callaza_l_sSign);
                                    }
                                }
                            }
                            else if (callaza_a_eTypVykazu == ReportType.fdf && callaza_l_sExtraSign == "Y") {
                                // With no value, the sign placeholder is cleared so that its
                                // marker text does not stay in the FDF.
                                callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_l_sTemplateValue + callaza_i_sFdfSign, "");
                            }
                        }
                        else if (callaza_l_sComboDesc == "Y") {
                            // The combo's description replaces the value read at the top of the
                            // loop.
                            callaza_i_sValue = callaza_a_clsForm.CALLAZA_p_Items.Item(callaza_l_sSboItem).CALLAZA_p_ComboDescription;
                        }
                        else if (callaza_l_sTemplateValue == callaza_i_sPdfPath && callaza_a_eTypVykazu == ReportType.fdf) {
                            string callaza_l_sOutputPdfFile = "";
                            switch(outputMode) {
                                case OutputMode.save: {
                                    // Example: template "R1", year-month stamp S and TVJ "A" give
                                    // output dir + "R1_S_A" + PDF extension. The copy source is
                                    // the template dir + "R1_A" + extension, without the stamp.
                                    callaza_l_sOutputPdfFile = callaza_i_sOutputDirPath + callaza_a_sTemplateName + "_" + callaza_i_sYearMonthExtension + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension;
                                    try {
                                        // The third argument lets File.Copy overwrite an existing
                                        // file with the same name.
                                        File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension, callaza_l_sOutputPdfFile, true);
                                    }
                                    catch(Exception ex) {
                                        // The language text is filled with %par1% as the target
                                        // file and %par2% as a line break, and the exception text
                                        // is appended. After the message box the method returns,
                                        // so no output file is written.
                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputPdfFile);
                                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + ex.Message;
                                        callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,	1, "", "", "");
                                        return;
                                    }
                                    // Backslashes are doubled because a backslash is an escape
                                    // character inside PDF/FDF string literals.
                                    callaza_i_sValue = "" + (callaza_l_sOutputPdfFile).Replace(@"\", @"\\") + "";
                                    break;
                                }
                                case OutputMode.save1: {
                                    // The path is built by the business layer from a prefix ending
                                    // in "_" and the extension without its dot. The copy target
                                    // and the written value both use the returned path.
                                    callaza_l_sOutputPdfFile = callaza_i_clsBussiness.CALLAZA_m_SetPath(callaza_i_sOutputDirPath + callaza_a_sTemplateName + "_" + callaza_i_sYearMonthExtension + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") + "_", callaza_i_sPdfExtension.TrimStart('.'));
                                    try {
                                        File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension, callaza_l_sOutputPdfFile, true);
                                    }
                                    catch(Exception ex) {
                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputPdfFile);
                                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + ex.Message;
                                        callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,	1, "", "", "");
                                        return;
                                    }
                                    callaza_i_sValue = "" + (callaza_l_sOutputPdfFile).Replace(@"\", @"\\") + "";
                                    break;
                                }
                                case OutputMode.save2: {
                                    callaza_l_sOutputPdfFile = callaza_i_clsBussiness.CALLAZA_m_SetPath(callaza_i_sOutputDirPath + callaza_a_sTemplateName + "_" + callaza_i_sYearMonthExtension + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") + "_", callaza_i_sPdfExtension.TrimStart('.'));
                                    try {
                                        File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension, callaza_l_sOutputPdfFile, true);
                                    }
                                    catch(Exception ex) {
                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputPdfFile);
                                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + ex.Message;
                                        callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,	1, "", "", "");
                                        return;
                                    }
                                    // Unlike save and save1, only the part after the output
                                    // directory is written, a path relative to where the FDF
                                    // itself is saved. No backslash doubling is applied.
                                    callaza_i_sValue = callaza_l_sOutputPdfFile.Replace(callaza_i_sOutputDirPath, "");
                                    break;
                                }
                                default: {
                                    // The default mode copies nothing. The FDF points to the
                                    // template PDF in the template directory, and only that
                                    // directory part has its backslashes doubled.
                                    string callaza_l_sDirPath = "";
                                    callaza_l_sDirPath = callaza_i_sTemplateDirPath.Replace(@"\", @"\\");
                                    callaza_i_sValue = "" + callaza_l_sDirPath + callaza_a_sTemplateName + (callaza_a_sTVJ != "" ? "_" + callaza_a_sTVJ : "") + callaza_i_sPdfExtension;
                                    break;
                                }
                            }
                        }

                        // For the rows handled above, the final value reaches the template here.
                        // Rows with an empty placeholder are only read and never written.
                        if (callaza_l_sTemplateValue != "") {
                            // XML output always gets character-entity conversion; FDF gets it only
                            // when callaza_a_bZmenEntity is true. The single & on two bools gives
                            // the same result as &&.
                            if (((callaza_a_eTypVykazu == ReportType.fdf) & (callaza_a_bZmenEntity == true)) || callaza_a_eTypVykazu == ReportType.Xml2 || callaza_a_eTypVykazu == ReportType.NumericXml) {
                                // The shared value is converted in place through ref before the
                                // replacement.
                                CALLAZA_m_ZnakoveEntity(ref callaza_i_sValue);
                            }
                            // String.Replace changes every occurrence, so one placeholder used
                            // several times in the template receives the same value everywhere.
                            callaza_i_sTemplateString = callaza_i_sTemplateString.Replace(callaza_l_sTemplateValue, callaza_i_sValue);
                        }
                    }

                    // For FDF, the template file, named template name plus "." plus the enum name,
                    // is first copied to the output path. The filled string is then saved to that
                    // same path.
                    if (callaza_a_eTypVykazu == ReportType.fdf) {
                        string callaza_l_sOutputFile = "";
                        switch(outputMode) {
                            case OutputMode.save1:
                            case OutputMode.save2: {
                                // In save1 and save2 the output name comes from the business
                                // layer's path helper, as for the PDF above; in other modes it is
                                // built directly.
                                callaza_l_sOutputFile = callaza_i_clsBussiness.CALLAZA_m_SetPath(callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "_", callaza_a_eTypVykazu.ToString());
                                try
                                {
                                    File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + "." + callaza_a_eTypVykazu.ToString(), callaza_l_sOutputFile, true);
                                }
                                catch (Exception ex)
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputFile);
                                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + ex.Message;
                                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    return;
                                }
                                break;
                            }
                            default: {
                                // In this mode a new report for the same template and month
                                // overwrites the earlier file, because the copy allows
                                // overwriting.
                                callaza_l_sOutputFile = callaza_i_sOutputDirPath + callaza_i_sOutputFileName + "_" + callaza_i_sYearMonthExtension + "." + callaza_a_eTypVykazu.ToString();
                                try
                                {
                                    File.Copy(callaza_i_sTemplateDirPath + callaza_a_sTemplateName + "." + callaza_a_eTypVykazu.ToString(), callaza_l_sOutputFile, true);
                                }
                                catch (Exception ex)
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujVykaz_01");
                                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputFile);
                                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", "\r\n") + " " + ex.Message;
                                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    // A failed copy ends the method after the message, so the
                                    // filled text is not saved and no viewer is started.
                                    return;
                                }
                                break;
                            }
                        }

                        if (callaza_a_bPrepareDiacritical == true) {
                            // This must run before saving, because only the string passed to the
                            // save call reaches the file.
                            CALLAZA_m_PrepareDiacriticalFdf(ref callaza_i_sTemplateString);
                        }

                        if (callaza_i_Encoding != null) {
                            CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, callaza_l_sOutputFile, callaza_i_Encoding);
                        }
                        else {
                            CALLAZA_m_SaveTemplateString(callaza_i_sTemplateString, callaza_l_sOutputFile, callaza_i_EncodingDefault);
                        }

                        try {
                            // The viewer is started by executable name alone. If AcroRd32.exe
                            // cannot be started, Acrobat.exe is tried, and only if both fail is a
                            // message shown. The report file is kept either way.
                            Process.Start(@"AcroRd32.exe", "\"" + callaza_l_sOutputFile + "\"" );
                        }
                        catch {
                            try {
                                Process.Start(@"Acrobat.exe", "\"" + callaza_l_sOutputFile + "\"");
                            }
                            catch {
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_OpenPDF_01"), 1, "", "", "");
                            }
                        }
                    }
                    else if (callaza_a_eTypVykazu == ReportType.Xml2 || callaza_a_eTypVykazu == ReportType.NumericXml) {
                        // XML output is not written here. The filled string, the output directory,
                        // the suggested name with the full date stamp and an .xml filter are
                        // passed to the add-on's save dialog, which chooses the final file.
                        if (callaza_i_Encoding != null) {
                            #region SAP B1 6.0
                            // When callaza_a_sNewThread is true, the overload that also takes a
                            // form is called with a null form; otherwise the shorter overload is
                            // used.
                            if (callaza_a_sNewThread == false) {
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_i_sTemplateString, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", callaza_i_Encoding);
                            }
                            else {
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_i_sTemplateString, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", (SAPbouiCOM.Form)null, callaza_i_Encoding);
                            }
                            #endregion
                        }
                        else {
                            #region SAP B1 6.0
                            if (callaza_a_sNewThread == false) {
                            callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_i_sTemplateString, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", callaza_i_EncodingDefault);
                            }
                            else {
                                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_m_SaveFileDialog(callaza_i_sTemplateString, callaza_i_sOutputDirPath, callaza_i_sOutputFileName + "_" + callaza_i_sDateExtension, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", (SAPbouiCOM.Form)null, callaza_i_EncodingDefault);
                            }
                            #endregion
                        }
                    }
                }
                else {
                    // The message contains the path that was checked, which may come from the
                    // business layer rather than the caller.
                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("Adresár " + callaza_i_sOutputDirPath + " neexistuje!",	1, "", "", "");
                }
            }
            catch(Exception ex) {
                // Every failure, including parse errors in the map values, is rethrown as a plain
                // Exception. Only the message text is kept, prefixed with the class and method
                // name.
                throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykaz :: " + ex.Message);
            }
            finally {
                // The DataSet is disposed on every exit path, including the early returns inside
                // the try.
                if (callaza_l_dsTransform != null) {
                    callaza_l_dsTransform.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds a report from a form's matrix. callaza_a_iCountRowsOnPage is passed on unchanged
        /// to the fuller overload.
        /// </summary>
        public void CALLAZA_m_GenerujVykazZMatrixu(ReportType callaza_a_eTypVykazu, CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sTemplateDir, string callaza_a_sOutputDir, int callaza_a_iCountRowsOnPage)
        {
            try {
                // The fixed arguments "" and true are supplied for the overload's two extra
                // parameters, whose code is not in this document.
                CALLAZA_m_GenerujVykazZMatrixu(callaza_a_eTypVykazu, callaza_a_clsForm, callaza_a_sTemplateName, callaza_a_sTemplateDir, callaza_a_sOutputDir, callaza_a_iCountRowsOnPage, "", true);
            }
            catch(Exception ex) {
                // The same wrapping as in the main method: only the message is kept, prefixed with
                // this method's name.
                throw new Exception("CALLAZA_Vykazy.CALLAZA_m_GenerujVykazZMatrixu :: " + ex.Message);
            }
        }
    }
}
