/*
 * Loads values into SAP Business One UI API forms from XML files, and holds the settings and table
 * and column names used for FDF, PDF and XML report output. CALLAZA_m_LoadVykaz reads a saved file
 * whose CALLAZA_MAP table pairs form items with values. It checks the template name and the
 * rounding flag, then copies each pair onto the form. CALLAZA_m_LoadVykaz2 reads an external input
 * XML together with the template's .map file, which links each form item or grid column to an
 * input table and attribute. The write-only properties carry the caller's settings; both rounding
 * properties must be set before CALLAZA_m_LoadVykaz is called, because it compares the file
 * against them.
 */
namespace CALLAZA.LEGVYKAZY
{
    using SAPbouiCOM;
    using System;
    using System.Collections;
    using System.Data;
    using System.Text;

    public partial class CALLAZA_Vykazy
    {
        // Output kind of a report; the member name is also the file extension of the template and the output.
        public enum callaza_TypVykazu { fdf, pdf, xml, xml1 }
        // Where the FDF output goes; edit (the default) points the FDF at the PDF template itself.
        public enum callaza_TypVykazu2 { edit, save, save1, save2 }

        /// <summary>
        /// Gives access to the add-on (start-up path, templates directory, application and message
        /// box), to localized button captions and to the parse helpers used by the loaders.
        /// </summary>
        private CALLAZA_Bussiness callaza_i_clsBussiness;
        /// <summary>
        /// Stays null until CALLAZA_p_Encoding is set; nothing in this class gives it a value
        /// otherwise.
        /// </summary>
        private Encoding callaza_i_Encoding;
        /// <summary>
        /// UTF-8 without a byte order mark, because the false argument suppresses the preamble.
        /// </summary>
        private Encoding callaza_i_EncodingDefault = new UTF8Encoding(false);
        private callaza_TypVykazu2 callaza_i_TypVykazu2;
        private bool callaza_i_bZaokruhlovanie;
        private bool callaza_i_bZaokruhlovanieKontrola;
        /// <summary>
        /// CALLAZA_m_LoadVykaz sets this just before it freezes the form, so that its finally block
        /// knows to thaw the form. As an instance field it keeps its value between calls on the
        /// same object.
        /// </summary>
        private bool callaza_i_bFormFreeze;
        private string callaza_i_sFormName = "CALLAZA_Vykazy";
        /// <summary>
        /// Shared scratch text: each message lookup overwrites it just before the message box shows
        /// it.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        private string callaza_i_sAddOnStartUpPath = "";
        private string callaza_i_sTemplateDirPath = "";
        private string callaza_i_sOutputDirPath = "";
        private string callaza_i_sDateExtension = "";
        private string callaza_i_sOutputFileName = "";
        private string callaza_i_sValue = "";
        private string callaza_i_sTemplateString = "";
        private string callaza_i_sYearMonthExtension = "";
        private string callaza_i_sPdfPath = "CALLAZA_PdfPath";
        private string callaza_i_sPdfExtension = ".pdf";
        private string callaza_i_sMapExtension = ".map";
        private string callaza_i_sFdfSign = "z";
        private string callaza_i_sFdfTrue = "x";
        /// <summary>
        /// Name of the table that holds the item rows, both in saved files and in .map templates.
        /// </summary>
        private string callaza_i_sTableMAP = "CALLAZA_MAP";
        /// <summary>
        /// Child table of CALLAZA_MAP that lists the options of a radio button;
        /// CALLAZA_m_LoadVykaz2 reaches it through a relation named from these two names.
        /// </summary>
        private string callaza_i_sTableFdfOption = "CALLAZA_OPTION";
        // Definice boooknutych sloupcu v tabulke CALLAZA_MAP
        private string callaza_i_sColSboItem = "sboItem";
        /// <summary>
        /// Of these names, the loaders here read sboItem and tmpValue from saved files; from .map
        /// files they read dsTable, dsAttr, sboColumn, fdfNoLoad, fdfStartChar, fdfCharForFunction,
        /// fdfRadioBtn, outValue, fdfDate and fdfFormat.
        /// </summary>
        private string callaza_i_sColSboSTATIC = "sboSTATIC";
        private string callaza_i_sColTemplateValue = "tmpValue";
        private string callaza_i_sColExtraSign = "fdfExtraSign";
        private string callaza_i_sColRadioBtn = "fdfRadioBtn";
        private string callaza_i_sColOutValue = "outValue";
        private string callaza_i_sColValueOption = "ValueOption";
        private string callaza_i_sColCheckBox = "fdfCheckBox";
        private string callaza_i_sColValueChecked = "ValueChecked";
        private string callaza_i_sColValueNoChecked = "ValueNoChecked";
        private string callaza_i_sColComboDesc = "fdfComboDesc";
        private string callaza_i_sColNum = "fdfNum";
        private string callaza_i_sColNumNoDecimal = "fdfNumNoDecimal";
        private string callaza_i_sColNumNoSign = "fdfNumNoSign";
        private string callaza_i_sColNumZero = "fdfNumZero";
        private string callaza_i_sColNumNoPrefixZero = "fdfNumNoPrefixZero";
        private string callaza_i_sColDecSeparator = "fdfDecSeparator";
        private string callaza_i_sColDecDigits = "fdfDecDigits";
        private string callaza_i_sColSboColumn = "sboColumn";
        private string callaza_i_sColIsSboMatrix = "isSboMatrix";
        private string callaza_i_sColSboColumnRow = "sboColumnRow";
        private string callaza_i_sColNoEmptyString = "NoEmptyString";
        private string callaza_i_sColDate = "fdfDate";
        private string callaza_i_sColFormat = "fdfFormat";
        private string callaza_i_sColCondCheck = "condCheck";
        private string callaza_i_sColCondValue = "condValue";
        /// <summary>
        /// The row filters in CALLAZA_m_LoadVykaz2 spell isSboGrid and dsTable as literal text, so
        /// renaming these columns also means editing those filter strings.
        /// </summary>
        private string callaza_i_sColIsSboGrid = "isSboGrid";
        private string callaza_i_sColNoLoad = "fdfNoLoad";
        private string callaza_i_sColStartChar = "fdfStartChar";
        private string callaza_i_sColTable = "dsTable";
        private string callaza_i_sColAttr = "dsAttr";
        private string callaza_i_sColSboRow = "sboRow";
        private string callaza_i_sColParentRelation = "dsParentRelation";
        private string callaza_i_sColRowId = "dsRowId";
        private string callaza_i_sColEndChar = "fdfEndChar";
        private string callaza_i_sColCharForFunction = "fdfCharForFunction";
        private string callaza_i_sColTableP = "dsTableP";

        /// <summary>
        /// Needs a business object whose CALLAZA_p_AddOn is already set, because the start-up path
        /// is read from it once, here, and not again later.
        /// </summary>
        public CALLAZA_Vykazy(CALLAZA_Bussiness callaza_a_clsBussiness)
        {
            this.callaza_i_clsBussiness = callaza_a_clsBussiness;
            this.callaza_i_sAddOnStartUpPath = this.callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnStartUpPath;
        }



        /// <summary>
        /// Write-only. The match ignores case through ToUpper, so "ansi" and "ANSI" both select
        /// Encoding.Default, and "UNICODE" selects UTF-16 little-endian. Any other text, including
        /// "UTF8" or an empty string, falls to Encoding.UTF8. A null value throws at ToUpper.
        /// </summary>
        public string CALLAZA_p_Encoding
        {
            set
            {
                switch (value.ToUpper())
                {
                    case "UNICODE":
                        this.callaza_i_Encoding = Encoding.Unicode;
                        break;

                    case "ANSI":
                        this.callaza_i_Encoding = Encoding.Default;
                        break;

                    default:
                        this.callaza_i_Encoding = Encoding.UTF8;
                        break;
                }
            }
        }

        /// <summary>
        /// Write-only; when no value is set, the field keeps the enum's first member, edit.
        /// </summary>
        public callaza_TypVykazu2 CALLAZA_p_TypVykazu2
        {
            set
            {
                this.callaza_i_TypVykazu2 = value;
            }
        }

        /// <summary>
        /// Current rounding setting. CALLAZA_m_LoadVykaz compares it with the CALLAZA_HZAO value
        /// stored in the file.
        /// </summary>
        public bool CALLAZA_p_Zaokruhlovanie
        {
            set
            {
                this.callaza_i_bZaokruhlovanie = value;
            }
        }

        /// <summary>
        /// When true, CALLAZA_m_LoadVykaz asks before it loads a file that has no CALLAZA_HZAO row
        /// at all. When false, such a file loads without a question.
        /// </summary>
        public bool CALLAZA_p_ZaokruhlovanieKontrola
        {
            set
            {
                this.callaza_i_bZaokruhlovanieKontrola = value;
            }
        }



        /// <summary>
        /// Fills the form from a saved XML file whose CALLAZA_V_SUVAHA or CALLAZA_V_VZS table names
        /// the same template as callaza_a_sTemplateName. When both tables are present, both blocks
        /// run in turn and the second one writes over the same items. Every CALLAZA_MAP row becomes
        /// one form item value, keyed by sboItem.
        /// </summary>
        public void CALLAZA_m_LoadVykaz(CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sFileNamePathXml)
        {
            // Declared outside the try so that the finally block can dispose it even when ReadXml
            // throws.
            DataSet dataSet = null;
            try
            {
                dataSet = new DataSet();
                // ReadXml infers the tables from the file. A bad path or malformed XML throws and
                // ends in the generic LoadVykaz_02 message.
                dataSet.ReadXml(callaza_a_sFileNamePathXml);
                // A file with neither CALLAZA_V_SUVAHA nor CALLAZA_V_VZS loads nothing and shows
                // no message.
                if (dataSet.Tables.Contains("CALLAZA_V_SUVAHA"))
                {
                    // Only the first row's template value is compared, and the comparison is exact
                    // and case-sensitive. A table with no rows, or with no template column, throws
                    // and is reported as a file error.
                    if (dataSet.Tables["CALLAZA_V_SUVAHA"].Rows[0]["template"].ToString() == callaza_a_sTemplateName)
                    {
                        // Starts at 1 so that loading goes ahead when no question is asked. The
                        // message box returns the number of the button pressed, so 1 means the
                        // first button, the Yes caption.
                        int grChybaHlaseni = 1;
                        bool bZvoleno = false;
                        bool bZvoleno2 = false;
                        // If several map rows carry CALLAZA_HZAO, the last one decides bZvoleno.
                        // bZvoleno2 only records that such a row exists, so a file saved without
                        // the rounding flag can be told apart from one saved with "N".
                        foreach (DataRow dataRow in dataSet.Tables["CALLAZA_MAP"].Select("sboItem='CALLAZA_HZAO'"))
                        {
                            bZvoleno2 = true;
                            bZvoleno = dataRow["tmpValue"].ToString() == "Y";
                        }
                        // Example: the file stores "Y" but the current rounding setting is false,
                        // so true differs from false and the LoadVykaz_04 question appears. A file
                        // storing "N" under a false setting loads with no question.
                        if (bZvoleno2 && (bZvoleno != callaza_i_bZaokruhlovanie))
                        {
                            // The form is thawed before each message box so that it is not left
                            // frozen while the dialog waits for an answer.
                            callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_04");
                            grChybaHlaseni = callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, callaza_i_clsBussiness.CALLAZA_p_MessageYes, callaza_i_clsBussiness.CALLAZA_p_MessageNo, "");
                        }
                        else if (!bZvoleno2 && callaza_i_bZaokruhlovanieKontrola)
                        {
                            callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_05");
                            grChybaHlaseni = callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, callaza_i_clsBussiness.CALLAZA_p_MessageYes, callaza_i_clsBussiness.CALLAZA_p_MessageNo, "");
                        }
                        // Any answer other than the first button skips the copy entirely and
                        // leaves the form as it was.
                        if (grChybaHlaseni == 1)
                        {
                            // The flag is set before Freeze(true), so that if an item lookup
                            // throws during the copy, the finally block still thaws the form.
                            this.callaza_i_bFormFreeze = true;
                            callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(true);
                            // Every map row is copied, including the CALLAZA_HZAO row itself, so
                            // the rounding item on the form takes the file's value.
                            foreach (DataRow dataRow in dataSet.Tables[callaza_i_sTableMAP].Select())
                            {
                                // Doplnuji OBvykle hodnoty
                                string callaza_lTmppSboItem = dataRow[callaza_i_sColSboItem].ToString();
                                string callaza_lTemplateValue = dataRow[callaza_i_sColTemplateValue].ToString();
                                callaza_a_clsForm.CALLAZA_p_Items[callaza_lTmppSboItem].CALLAZA_p_Value = callaza_lTemplateValue;
                            }
                        }
                        else
                        {
                            callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                        }
                    }
                    else
                    {
                        // The message is the localized text, followed by the template name that
                        // was expected and an exclamation mark.
                        callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_01");
                        callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_a_sTemplateName + "!");
                    }
                }
                // Runs even after the CALLAZA_V_SUVAHA block has finished. A file that holds both
                // tables can therefore ask the rounding question twice and copy the same
                // CALLAZA_MAP rows twice.
                if (dataSet.Tables.Contains("CALLAZA_V_VZS"))
                {
                    if (dataSet.Tables["CALLAZA_V_VZS"].Rows[0]["template"].ToString() == callaza_a_sTemplateName)
                    {
                        int grChybaHlaseni = 1;
                        bool bZvoleno = false;
                        bool bZvoleno2 = false;
                        // Reads the same CALLAZA_MAP table as the block above; there is no
                        // separate map for this section.
                        foreach (DataRow dataRow in dataSet.Tables["CALLAZA_MAP"].Select("sboItem='CALLAZA_HZAO'"))
                        {
                            bZvoleno2 = true;
                            bZvoleno = dataRow["tmpValue"].ToString() == "Y";
                        }
                        if (bZvoleno2 && (bZvoleno != callaza_i_bZaokruhlovanie))
                        {
                            callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_04");
                            grChybaHlaseni = callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, callaza_i_clsBussiness.CALLAZA_p_MessageYes, callaza_i_clsBussiness.CALLAZA_p_MessageNo, "");
                        }
                        else if (!bZvoleno2 && callaza_i_bZaokruhlovanieKontrola)
                        {
                            callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_05");
                            grChybaHlaseni = callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, callaza_i_clsBussiness.CALLAZA_p_MessageYes, callaza_i_clsBussiness.CALLAZA_p_MessageNo, "");
                        }
                        if (grChybaHlaseni == 1)
                        {
                            this.callaza_i_bFormFreeze = true;
                            callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(true);
                            foreach (DataRow dataRow in dataSet.Tables[callaza_i_sTableMAP].Select())
                            {
                                // Doplnuji OBvykle hodnoty
                                string callaza_lTmppSboItem = dataRow[callaza_i_sColSboItem].ToString();
                                string callaza_lTemplateValue = dataRow[callaza_i_sColTemplateValue].ToString();
                                callaza_a_clsForm.CALLAZA_p_Items[callaza_lTmppSboItem].CALLAZA_p_Value = callaza_lTemplateValue;
                            }
                        }
                        else
                        {
                            callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                        }
                    }
                    else
                    {
                        callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_01");
                        callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_a_sTemplateName + "!");
                    }
                }
            }
            catch (Exception)
            {
                // Every exception in either block ends here, including a missing CALLAZA_MAP table
                // or a missing form item. The user sees only the localized text, not the exception
                // details.
                callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                // Error opening file
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_02");
                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("LoadVykaz :: " + callaza_i_sErrMsg);
            }
            finally
            {
                // Thaws only when a copy began. The flag is never cleared here, so on a later call
                // with the same object this block thaws the form again.
                if (this.callaza_i_bFormFreeze)
                {
                    callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                }
                if (dataSet != null)
                {
                    dataSet.Dispose();
                }
            }
        }

        /// <summary>
        /// Fills a PDF-style report from an input XML file, using the template's .map file to tell
        /// which input table and attribute feed each form item or grid column. The input is
        /// accepted only when its namespace contains callaza_a_sNamespace as a substring.
        /// </summary>
        public void CALLAZA_m_LoadVykaz2(CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sFileNamePathXml, string callaza_a_sNamespace)
        {
            DataSet inDataSet = null;
            DataSet mapDataSet = null;
            try
            {
                // PDF formulare
                inDataSet = new DataSet();
                inDataSet.ReadXml(callaza_a_sFileNamePathXml);
                mapDataSet = new DataSet();
                // The map path is built by plain concatenation, so the templates directory path
                // must already end with a separator. A missing .map file throws and is reported
                // through the catch below.
                mapDataSet.ReadXml(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath + callaza_a_sTemplateName + callaza_i_sMapExtension);
                // Accepts the input when the given text appears anywhere in the input's namespace,
                // as a case-sensitive substring, not as an exact match.
                if (inDataSet.Namespace.IndexOf(callaza_a_sNamespace) != -1)
                {
                    string callaza_lTmppSboItem = "";
                    object callaza_lTmppAttr = null;
                    string callaza_lTmppTable = "";
                    string callaza_lTmppAttrCondition = "";
                    // The optional map columns are looked up once per load. Without these checks,
                    // reading a column that this map lacks would throw for every row.
                    bool bIsRadioBtn = mapDataSet.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColRadioBtn);
                    bool bLoadFdfRadioBtn = false;
                    bool bIsDate = mapDataSet.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColDate);
                    bool bLoadFdfDate = false;
                    bool bIsFormat = mapDataSet.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColFormat);
                    bool bLoadFdfFormat = false;
                    string callaza_lTmppFormat = "";
                    bool bIsNoLoad = mapDataSet.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColNoLoad);
                    bool bLoadFdfNoLoad = false;
                    bool bIsStartChar = mapDataSet.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColStartChar);
                    bool bLoadFdfStartChar = false;
                    int CopyFrom = -1;
                    bool bIsCharForFunction = mapDataSet.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColCharForFunction);
                    bool bLoadFdfCharForFunction = false;
                    string callaza_lTmppCharForFunction = "";
                    // Takes the rows whose isSboGrid is null or anything other than 'Y'; the grid
                    // rows are handled further down. A map with no isSboGrid column makes Select
                    // throw.
                    foreach (DataRow dataRow in mapDataSet.Tables[callaza_i_sTableMAP].Select("ISNULL(isSboGrid,'')<>'Y'"))
                    {
                        callaza_lTmppSboItem = dataRow[callaza_i_sColSboItem].ToString();
                        // All per-row flags are reset at the top of each row, so a setting from
                        // one item never carries over to the next.
                        bLoadFdfNoLoad = false;
                        if (bIsNoLoad && dataRow[callaza_i_sColNoLoad].ToString() == "Y")
                        {
                            bLoadFdfNoLoad = true;
                        }
                        if (!bLoadFdfNoLoad)
                        {
                            bLoadFdfStartChar = false;
                            CopyFrom = -1;
                            // fdfStartChar is a one-based start position, parsed by
                            // CALLAZA_m_ParseInt. A value of zero or less turns the trimming off
                            // later on.
                            if (bIsStartChar && dataRow[callaza_i_sColStartChar].ToString() != "")
                            {
                                bLoadFdfStartChar = true;
                                CopyFrom = callaza_i_clsBussiness.CALLAZA_m_ParseInt(dataRow[callaza_i_sColStartChar].ToString());
                            }
                            bLoadFdfCharForFunction = false;
                            callaza_lTmppCharForFunction = "";
                            if (bIsCharForFunction && dataRow[callaza_i_sColCharForFunction].ToString() != "")
                            {
                                bLoadFdfCharForFunction = true;
                                callaza_lTmppCharForFunction = dataRow[callaza_i_sColCharForFunction].ToString();
                            }
                            // Check if sbo item must be loaded as Radio button - otocit kolecko
                            bLoadFdfRadioBtn = false;
                            // Only the exact text "Y" turns on radio handling; "y" or "1" do not.
                            if (bIsRadioBtn && dataRow[callaza_i_sColRadioBtn].ToString() == "Y")
                            {
                                bLoadFdfRadioBtn = true;
                            }
                            // Check if there is a value and put into matched attr of matched table
                            callaza_lTmppTable = dataRow[callaza_i_sColTable].ToString();
                            callaza_lTmppAttr = dataRow[callaza_i_sColAttr].ToString();


                            // A table or attribute missing from the input only skips the item and
                            // leaves its current value on the form.
                            if (inDataSet.Tables.Contains(callaza_lTmppTable) && inDataSet.Tables[callaza_lTmppTable].Columns.Contains((string)callaza_lTmppAttr))
                            {
                                // Only the first row of the input table is read. A table with no
                                // rows throws here and aborts the whole load.
                                callaza_lTmppAttr = inDataSet.Tables[callaza_lTmppTable].Rows[0][(string)callaza_lTmppAttr].ToString();
                                // An empty attribute clears the form item, whereas a missing table
                                // or attribute leaves the item untouched.
                                if (!string.IsNullOrEmpty(callaza_lTmppAttr.ToString()))
                                {
                                    // Test for RadioBtn
                                    if (bLoadFdfRadioBtn)
                                    {
                                        // Its a RadioBtn Load or not
                                        DataRow[] dataRows;
                                        // Now load a value
                                        int position = 0;
                                        // pozice a vnitrni cyklus pres options
                                        dataRows = dataRow.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
                                        position = 0;
                                        // The options are the child rows reached through the
                                        // relation named CALLAZA_MAP_CALLAZA_OPTION, the name
                                        // ReadXml gives to CALLAZA_OPTION elements nested under
                                        // CALLAZA_MAP. With no options, or with no matching
                                        // option, the attribute text is written unchanged.
                                        if (dataRows.GetLength(0) > 0)
                                        {
                                            position = 0;
                                            callaza_i_sValue = "";
                                            foreach (DataRow optionRow in dataRows)
                                            {
                                                callaza_lTmppAttrCondition = optionRow[callaza_i_sColOutValue].ToString();
                                                position++;
                                                // Example: options with outValue "A", "B", "C" and
                                                // the input value "B" stop the loop at position 2,
                                                // so the item receives "2". The positions count from
                                                // 1, in document order.
                                                if (callaza_lTmppAttr.ToString() == callaza_lTmppAttrCondition)
                                                {
                                                    callaza_lTmppAttr = position;
                                                    break;
                                                }
                                            }
                                        }
                                        // RadioButton ends
                                    }
                                    else
                                    {
                                        // Charfromstart
                                        if (bLoadFdfStartChar && CopyFrom > 0)
                                        {
                                            // Put simply, the text is cut unless
                                            // fdfCharForFunction is exactly "S". Example:
                                            // fdfStartChar "3" and the value "SK1234" give
                                            // Substring(2), which is "1234". A start position past
                                            // the end of the text throws and aborts the load.
                                            if (!bLoadFdfCharForFunction || (bLoadFdfCharForFunction && callaza_lTmppCharForFunction != "S"))
                                            {
                                                callaza_lTmppAttr = callaza_lTmppAttr.ToString().Substring(CopyFrom - 1);
                                            }
                                        }
                                    }
                                    // Text values go in as they are; for a radio button, the boxed
                                    // position becomes its decimal string.
                                    callaza_a_clsForm.CALLAZA_p_Items[callaza_lTmppSboItem].CALLAZA_p_Value = callaza_lTmppAttr.ToString();
                                }
                                else
                                {
                                    // There is no value in input dataTable
                                    callaza_a_clsForm.CALLAZA_p_Items[callaza_lTmppSboItem].CALLAZA_p_Value = "";
                                }
                            }
                        }
                        else
                        {
                            // Items marked fdfNoLoad "Y" are always cleared, whatever the input
                            // file holds.
                            callaza_a_clsForm.CALLAZA_p_Items[callaza_lTmppSboItem].CALLAZA_p_Value = "";
                        }
                    }
                    // Items for SboGrid
                    Hashtable hSbogridTable;
                    int iRow;
                    // Maps each grid item to its dsTable. If a grid item appears on several map
                    // rows, the first row's table wins, as the ContainsKey check keeps only the
                    // first.
                    hSbogridTable = new Hashtable();
                    iRow = 0;
                    // Most unique items - suvaha - Sbogrid only
                    foreach (DataRow dataRow in mapDataSet.Tables[callaza_i_sTableMAP].Select("isSboGrid='Y'"))
                    {
                        callaza_lTmppSboItem = dataRow[callaza_i_sColSboItem].ToString();
                        callaza_lTmppTable = dataRow[callaza_i_sColTable].ToString();
                        if (!hSbogridTable.ContainsKey(callaza_lTmppSboItem))
                        {
                            hSbogridTable.Add(callaza_lTmppSboItem, callaza_lTmppTable);
                        }
                    }
                    // Hashtable order is unspecified, so the grids may be filled in any order;
                    // each grid depends only on its own table.
                    foreach (DictionaryEntry kvp in hSbogridTable)
                    {
                        // For Sbogrid
                        callaza_lTmppTable = kvp.Value.ToString();
                        SAPbouiCOM.DataTable oDataTable;
                        // Sbodatatable
                        oDataTable = callaza_a_clsForm.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lTmppTable);
                        // The rows are cleared before the input is checked, so a grid whose table
                        // is missing from the input ends up empty.
                        oDataTable.Rows.Clear();
                        iRow = 0;
                        if (inDataSet.Tables.Contains(callaza_lTmppTable))
                        {
                            foreach (DataRow inRow in inDataSet.Tables[callaza_lTmppTable].Rows)
                            {
                                // ROw in input xml
                                oDataTable.Rows.Add(1);
                                // The column rows are chosen by dsTable alone, not by isSboGrid,
                                // and each one fills the data table column named in its sboColumn.
                                foreach (DataRow mapRow in mapDataSet.Tables[callaza_i_sTableMAP].Select("dsTable='" + callaza_lTmppTable + "'"))
                                {
                                    // tag Items in MAP template
                                    // test date and format =null
                                    bLoadFdfDate = false;
                                    if (bIsDate)
                                    {
                                        if (mapRow[callaza_i_sColDate].ToString() == "Y")
                                        {
                                            bLoadFdfDate = true;
                                        }
                                    }
                                    bLoadFdfFormat = false;
                                    callaza_lTmppFormat = "";
                                    // A format is taken only for date columns; on any other
                                    // column, fdfFormat is ignored.
                                    if (bIsFormat)
                                    {
                                        if (bLoadFdfDate)
                                        {
                                            if (mapRow[callaza_i_sColFormat].ToString() != "")
                                            {
                                                bLoadFdfFormat = true;
                                                callaza_lTmppFormat = mapRow[callaza_i_sColFormat].ToString();
                                            }
                                        }
                                    }
                                    callaza_lTmppAttr = mapRow[callaza_i_sColAttr].ToString();
                                    callaza_lTmppSboItem = mapRow[callaza_i_sColSboColumn].ToString();
                                    // An attribute that is missing from the input, or empty,
                                    // leaves that cell at whatever value the new row started with.
                                    if (inRow.Table.Columns.Contains((string)callaza_lTmppAttr))
                                    {
                                        callaza_lTmppAttr = inRow[(string)callaza_lTmppAttr];
                                        if (!string.IsNullOrEmpty(callaza_lTmppAttr.ToString()))
                                        {
                                            // value for grid
                                            if (bLoadFdfDate)
                                            {
                                                if (bLoadFdfFormat)
                                                {
                                                    // The date text is parsed with the map's format by
                                                    // the business helper, and the parsed value, not the
                                                    // text, goes to SetValue.
                                                    callaza_lTmppAttr = callaza_i_clsBussiness.CALLAZA_m_ParseDateTime(callaza_lTmppAttr.ToString(), callaza_lTmppFormat);
                                                }
                                                else
                                                {
                                                    callaza_lTmppAttr = callaza_i_clsBussiness.CALLAZA_m_ParseDateTime(callaza_lTmppAttr.ToString());
                                                }
                                            }
                                            oDataTable.SetValue(callaza_lTmppSboItem, iRow, callaza_lTmppAttr);
                                        }
                                    }
                                }
                                iRow++;
                            }
                        }
                    }
                }
                else
                {
                    // The message is the localized text, followed by the expected namespace
                    // fragment and an exclamation mark.
                    callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_03");
                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_a_sNamespace + "!");
                }
            }
            catch (Exception ex)
            {
                // Unlike CALLAZA_m_LoadVykaz, the real exception message is shown, so a missing
                // map file, table or column can be told apart.
                callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("LoadVykaz2 :: " + ex.Message);
            }
            finally
            {
                // This method never freezes the form itself; it only thaws it on the failure
                // paths, and it does not use callaza_i_bFormFreeze.
                if (inDataSet != null)
                {
                    inDataSet.Dispose();
                }
                if (mapDataSet != null)
                {
                    mapDataSet.Dispose();
                }
            }
        }

        /// <summary>
        /// Date suffix of the output names: "110" gives the year and month (yyyy-MM, one file a
        /// month), no format the full date and time (yyyyMMddHHmmss, one file a run).
        /// </summary>
        private string CALLAZA_m_GetDateExtension(DateTime callaza_a_dtDate)
        {
            return CALLAZA_m_GetDateExtension(callaza_a_dtDate, "");
        }

        private string CALLAZA_m_GetDateExtension(DateTime callaza_a_dtDate, string callaza_a_sFormat)
        {
            // Invariant culture keeps the digits and the calendar independent of the user's
            // locale. Any format other than exactly "110", not only an empty one, gives the
            // 14-digit yyyyMMddHHmmss form.
            return callaza_a_dtDate.ToString(callaza_a_sFormat == "110" ? "yyyy-MM" : "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes the characters that XML (and the FDF strings) reserve as character entities.
        /// </summary>
        private void CALLAZA_m_ZnakoveEntity(ref string callaza_a_sValue)
        {
            // The ampersand must be replaced first. Otherwise the & inside "&lt;" and the other
            // entities that later steps produce would be escaped a second time. Example: "a<b"
            // becomes "a&lt;b", while an input that already reads "&lt;" becomes "&amp;lt;". A
            // null string throws.
            callaza_a_sValue = callaza_a_sValue.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
        }

        /// <summary>
        /// Replaces the letters outside ASCII (the diacritics) of a filled FDF text with %(hex) of
        /// their UTF-8 bytes, because the FDF reader cannot show some fields with them.
        /// </summary>
        private void CALLAZA_m_PrepareDiacriticalFdf(ref string callaza_a_sFdf)
        {
            // The capacity is only a starting size; every non-ASCII character grows the text by
            // three characters for each byte it takes.
            StringBuilder callaza_l_sb = new StringBuilder(callaza_a_sFdf.Length);
            foreach (char callaza_l_c in callaza_a_sFdf)
            {
                // ASCII characters, including '%' itself, pass through unchanged.
                if (callaza_l_c < 128)
                {
                    callaza_l_sb.Append(callaza_l_c);
                    continue;
                }
                // Example: 'č' (U+010D) is C4 8D in UTF-8 and so becomes "%C4%8D". The X2 format
                // gives two uppercase hex digits for each byte.
                foreach (byte callaza_l_b in Encoding.UTF8.GetBytes(callaza_l_c.ToString()))
                {
                    callaza_l_sb.Append('%').Append(callaza_l_b.ToString("X2"));
                }
            }
            callaza_a_sFdf = callaza_l_sb.ToString();
        }
    }
}
