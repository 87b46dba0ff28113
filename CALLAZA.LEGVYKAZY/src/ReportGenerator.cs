/*
 * Loads previously saved report data from an XML file back into an SAP Business One form. The
 * constructor fills the field names that the load methods use. The setters hold the current
 * rounding state and the rounding-check switch. CALLAZA_m_LoadVykaz reads a saved file that
 * carries its own CALLAZA_MAP rows and copies each value into the form item it names.
 * CALLAZA_m_LoadVykaz2 instead pairs the saved file with the template's separate .map file, which
 * tells it where each item's value lives; it also converts radio options, trims leading characters
 * and refills grid DataTables. Both methods report problems in message boxes rather than throwing,
 * and they unfreeze the form on every exit path.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using CALLAZA.Base;
using CALLAZA.Base.Form;

using SAPbouiCOM;
using System.Collections;

namespace CALLAZA.LEGVYKAZY
{
    public partial class ReportGenerator
    {
        /// <summary>
        /// Form name used as the key when CALLAZA_Lang.CALLAZA_m_GetErrMsgForm looks up localized
        /// messages for this class.
        /// </summary>
        private string callaza_i_sFormName;
        /// <summary>
        /// Scratch buffer for the most recently looked-up localized message; each error path
        /// overwrites it before showing it.
        /// </summary>
        private string callaza_i_sErrMsg;
        /// <summary>
        /// Set only through the CALLAZA_p_Encoding setter, which never leaves it null once called.
        /// </summary>
        private System.Text.Encoding callaza_i_Encoding;
        private System.Text.Encoding callaza_i_EncodingDefault;
        private OutputMode outputMode;
        /// <summary>
        /// Current rounding state of the form; CALLAZA_m_LoadVykaz compares it with the saved
        /// CALLAZA_HZAO value.
        /// </summary>
        private bool rounding;
        /// <summary>
        /// When true, loading a saved file that has no CALLAZA_HZAO row makes the user confirm
        /// first.
        /// </summary>
        private bool callaza_i_bZaokruhlovanieKontrola;
        /// <summary>
        /// Set once CALLAZA_m_LoadVykaz freezes the form for its bulk writes, so that the finally
        /// block unfreezes it.
        /// </summary>
        private bool callaza_i_bFormFreeze;
        /// <summary>
        /// Filled from the add-on in the constructor; the empty string assigned first is only an
        /// initial value.
        /// </summary>
        private string callaza_i_sAddOnStartUpPath;
        private string callaza_i_sTemplateDirPath;
        private string callaza_i_sOutputDirPath;
        private string callaza_i_sDateExtension;
        private string callaza_i_sOutputFileName;
        /// <summary>
        /// Scratch value that CALLAZA_m_LoadVykaz2 clears before it scans radio options.
        /// </summary>
        private string callaza_i_sValue;
        private string callaza_i_sTemplateString;
        private string callaza_i_sYearMonthExtension;
        private string callaza_i_sPdfPath;
        private string callaza_i_sPdfExtension;
        /// <summary>
        /// Appended to the template name to build the path of the map file that
        /// CALLAZA_m_LoadVykaz2 reads from the templates directory.
        /// </summary>
        private string callaza_i_sMapExtension;

        private string callaza_i_sFdfSign;
        private string callaza_i_sFdfTrue;

        /// <summary>
        /// Table names inside the map DataSet; CALLAZA_m_LoadVykaz2 joins these two with "_" to
        /// name the relation it walks for radio options.
        /// </summary>
        private string callaza_i_sTableMAP;
        private string callaza_i_sTableFdfOption;
        /// <summary>
        /// Each of these fields holds a column name in the map table, not a value; the constructor
        /// fills them and the load methods index rows with them.
        /// </summary>
        private string callaza_i_sColSboItem;
        private string callaza_i_sColSboSTATIC;
        private string callaza_i_sColTemplateValue;
        private string callaza_i_sColExtraSign;
        private string callaza_i_sColRadioBtn;
        private string callaza_i_sColOutValue;
        private string callaza_i_sColValueOption;
        private string callaza_i_sColCheckBox;
        private string callaza_i_sColValueChecked;
        private string callaza_i_sColValueNoChecked;
        private string callaza_i_sColComboDesc;
        private string callaza_i_sColNum;
        private string callaza_i_sColNumNoDecimal;
        private string callaza_i_sColNumNoSign;
        private string callaza_i_sColNumZero;
        private string callaza_i_sColNumNoPrefixZero;
        private string callaza_i_sColDecSeparator;
        private string callaza_i_sColDecDigits;
        private string callaza_i_sColSboColumn;
        private string callaza_i_sColIsSboMatrix;
        private string callaza_i_sColSboColumnRow;
        private string callaza_i_sColNoEmptyString;
        private string callaza_i_sColDate;
        private string callaza_i_sColFormat;
        private string callaza_i_sColCondCheck;
        private string callaza_i_sColCondValue;
        private string callaza_i_sColIsSboGrid;
        private string callaza_i_sColNoLoad;
        private string callaza_i_sColStartChar;

        /// <summary>
        /// Columns that locate a value in the saved file: dsTable names the saved table and dsAttr
        /// names its column.
        /// </summary>
        private string callaza_i_sColTable;
        private string callaza_i_sColAttr;
        private string callaza_i_sColSboRow;
        private string callaza_i_sColParentRelation;
        private string callaza_i_sColRowId;
        private string callaza_i_sColEndChar;
        private string callaza_i_sColCharForFunction;
        private string callaza_i_sColTableP;

        /// <summary>
        /// Needs a business object whose add-on is already set up, because its start-up path is
        /// read here; a null argument throws at the last line.
        /// </summary>
        public ReportGenerator(CALLAZA_Bussiness callaza_a_clsBussiness)
        {
            callaza_i_sFormName = "CALLAZA_Vykazy";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sAddOnStartUpPath = "";
            callaza_i_sTemplateDirPath = "";
            callaza_i_sOutputDirPath = "";
            callaza_i_sDateExtension = "";
            callaza_i_sOutputFileName = "";
            callaza_i_sValue = "";
            callaza_i_sTemplateString = "";
            callaza_i_sYearMonthExtension = "";

            callaza_i_sPdfPath = "CALLAZA_PdfPath";
            callaza_i_sPdfExtension = ".pdf";
            callaza_i_sMapExtension = ".map";
            callaza_i_sFdfSign = "z";
            callaza_i_sFdfTrue = "x";

            callaza_i_sTableMAP = "CALLAZA_MAP";
            callaza_i_sTableFdfOption = "CALLAZA_OPTION";
            callaza_i_sColSboItem = "sboItem";
            callaza_i_sColSboSTATIC = "sboSTATIC";
            callaza_i_sColTemplateValue = "tmpValue";
            callaza_i_sColExtraSign = "fdfExtraSign";
            callaza_i_sColRadioBtn = "fdfRadioBtn";
            callaza_i_sColOutValue = "outValue";
            callaza_i_sColValueOption = "ValueOption";
            callaza_i_sColCheckBox = "fdfCheckBox";
            callaza_i_sColValueChecked = "ValueChecked";
            callaza_i_sColValueNoChecked = "ValueNoChecked";
            callaza_i_sColComboDesc = "fdfComboDesc";
            callaza_i_sColNum = "fdfNum";
            callaza_i_sColNumNoDecimal = "fdfNumNoDecimal";
            callaza_i_sColNumNoSign = "fdfNumNoSign";
            callaza_i_sColNumZero = "fdfNumZero";
            callaza_i_sColNumNoPrefixZero = "fdfNumNoPrefixZero";
            callaza_i_sColDecSeparator = "fdfDecSeparator";
            callaza_i_sColDecDigits = "fdfDecDigits";
            callaza_i_sColSboColumn = "sboColumn";
            callaza_i_sColIsSboMatrix = "isSboMatrix";
            callaza_i_sColSboColumnRow = "sboColumnRow";
            callaza_i_sColNoEmptyString = "NoEmptyString";
            callaza_i_sColDate = "fdfDate";
            callaza_i_sColFormat = "fdfFormat";
            callaza_i_sColCondCheck = "condCheck";
            callaza_i_sColCondValue = "condValue";
            callaza_i_sColIsSboGrid = "isSboGrid";
            callaza_i_sColNoLoad = "fdfNoLoad";
            callaza_i_sColStartChar = "fdfStartChar";

            callaza_i_sColTable = "dsTable";
            callaza_i_sColAttr = "dsAttr";
            callaza_i_sColSboRow = "sboRow";
            callaza_i_sColParentRelation = "dsParentRelation";
            callaza_i_sColRowId = "dsRowId";
            callaza_i_sColEndChar = "fdfEndChar";
            callaza_i_sColCharForFunction = "fdfCharForFunction";
            callaza_i_sColTableP = "dsTableP";

            // Must come before the next line, which reads the start-up path through this field.
            callaza_i_clsBussiness = callaza_a_clsBussiness;
            callaza_i_sAddOnStartUpPath = callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnStartUpPath;
        }

        /// <summary>
        /// Write-only and case-insensitive through ToUpper, so "utf8" and "UTF8" both select UTF-8.
        /// Unknown names fall back to UTF-8, and "ANSI" maps to Encoding.Default. A null value
        /// throws from ToUpper.
        /// </summary>
        public string CALLAZA_p_Encoding
        {
            set
            {
                switch (value.ToUpper())
                {
                    case "UTF8":
                        callaza_i_Encoding = Encoding.UTF8;
                        break;
                    case "UNICODE":
                        callaza_i_Encoding = Encoding.Unicode;
                        break;
                    case "ANSI":
                        callaza_i_Encoding = Encoding.Default;
                        break;
                    default:
                        callaza_i_Encoding = Encoding.UTF8;
                        break;

                }
            }
        }

        /// <summary>
        /// Write-only; the value is stored in outputMode.
        /// </summary>
        public OutputMode SelectedReportType
        {
            set { outputMode = value; }
        }

        /// <summary>
        /// Write-only; set it before loading so the check against the saved rounding flag uses the
        /// form's current state.
        /// </summary>
        public bool Rounding
        {
            set { rounding = value; }
        }

        /// <summary>
        /// Write-only switch for the confirmation shown when a saved file carries no rounding
        /// marker.
        /// </summary>
        public bool CALLAZA_p_ZaokruhlovanieKontrola
        {
            set { callaza_i_bZaokruhlovanieKontrola = value; }
        }

        /// <summary>
        /// Loads a saved balance sheet or profit and loss file by writing each CALLAZA_MAP row's
        /// tmpValue into the form item named by sboItem. The file header must carry the same
        /// template name, and a rounding mismatch asks the user first.
        /// </summary>
        public void CALLAZA_m_LoadVykaz(CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sFileNamePathXml)
        {
            // Declared outside the try so the finally block can dispose it even when ReadXml
            // throws.
            DataSet dsMAP = null;
            try
            {

                dsMAP = new DataSet();
                // ReadXml infers tables from the XML element names, so the header is expected as
                // CALLAZA_V_SUVAHA or CALLAZA_V_VZS, next to a CALLAZA_MAP table.
                dsMAP.ReadXml(callaza_a_sFileNamePathXml);
                // Balance-sheet branch. If the file holds neither header table, the method ends
                // without changing anything and shows no message.
                if (dsMAP.Tables.Contains("CALLAZA_V_SUVAHA"))
                {
                    // Only the first header row is checked. An empty header table throws here, and
                    // the catch reports it with the LoadVykaz_02 message.
                    if (dsMAP.Tables["CALLAZA_V_SUVAHA"].Rows[0]["template"].ToString() == callaza_a_sTemplateName)
                    {
                        // Defaults to proceed. MessageBox returns the 1-based number of the button
                        // pressed, so 1 means the first (yes) button.
                        int iRes = 1;
                        // A file without a CALLAZA_MAP table throws here and ends in the catch.
                        DataRow[] drZaokr = dsMAP.Tables["CALLAZA_MAP"].Select("sboItem='CALLAZA_HZAO'");
                        bool bZaokr = false;
                        bool bZaokrExist = false;
                        // If several CALLAZA_HZAO rows exist, the last one decides.
                        foreach (DataRow drZao in drZaokr)
                        {
                            bZaokrExist = true;
                            // Only the exact text "Y" counts as rounded; an empty value or any
                            // other text means not rounded.
                            bZaokr = (drZao["tmpValue"].ToString() == "Y" ? true : false);
                        }
                        // Example: the file was saved with "Y" while rounding is now false, so the
                        // user is asked (LoadVykaz_04). When the saved and current flags agree, no
                        // prompt appears.
                        if (bZaokrExist && bZaokr != rounding)
                        {
                            // Unfreezes before the modal box so the form can repaint while the
                            // user decides.
                            callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_04");
                            iRes = callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, callaza_i_clsBussiness.CALLAZA_p_MessageYes, callaza_i_clsBussiness.CALLAZA_p_MessageNo, "");
                        }
                        else if (!bZaokrExist && callaza_i_bZaokruhlovanieKontrola)
                        {
                            callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_05");
                            iRes = callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, callaza_i_clsBussiness.CALLAZA_p_MessageYes, callaza_i_clsBussiness.CALLAZA_p_MessageNo, "");
                        }
                        // Choosing the second (no) button skips all writes and just unfreezes the
                        // form.
                        if (iRes == 1)
                        {
                            // Setting the flag before freezing lets the finally block unfreeze the
                            // form even if a write below throws partway through.
                            callaza_i_bFormFreeze = true;
                            callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(true);

                            // Every map row is written, including CALLAZA_HZAO itself, so the
                            // form's rounding item takes the saved value.
                            foreach (DataRow drMap in dsMAP.Tables[callaza_i_sTableMAP].Select())
                            {
                                string s_ItemId = drMap[callaza_i_sColSboItem].ToString();
                                string s_ItemValue = drMap[callaza_i_sColTemplateValue].ToString();
                                // If a lookup or assignment throws, the catch shows LoadVykaz_02,
                                // and items written before that keep their new values.
                                callaza_a_clsForm.CALLAZA_p_Items.Item(s_ItemId).CALLAZA_p_Value = s_ItemValue;
                            }
                        }
                        else
                        {
                            callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                        }
                    }
                    else
                    {
                        // Template mismatch: the localized LoadVykaz_01 text is shown with the
                        // expected template name and "!" appended.
                        callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_01");
                        callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_a_sTemplateName + "!", 1, "", "", "");
                    }
                }
                // Same flow for the profit and loss header. It does not depend on the block above,
                // so a file holding both header tables is checked and written twice.
                if (dsMAP.Tables.Contains("CALLAZA_V_VZS"))
                {
                    if (dsMAP.Tables["CALLAZA_V_VZS"].Rows[0]["template"].ToString() == callaza_a_sTemplateName)
                    {
                        int iRes = 1;
                        DataRow[] drZaokr = dsMAP.Tables["CALLAZA_MAP"].Select("sboItem='CALLAZA_HZAO'");
                        bool bZaokr = false;
                        bool bZaokrExist = false;
                        foreach (DataRow drZao in drZaokr)
                        {
                            bZaokrExist = true;
                            bZaokr = (drZao["tmpValue"].ToString() == "Y" ? true : false);
                        }
                        if (bZaokrExist && bZaokr != rounding)
                        {
                            callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_04");
                            iRes = callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, callaza_i_clsBussiness.CALLAZA_p_MessageYes, callaza_i_clsBussiness.CALLAZA_p_MessageNo, "");
                        }
                        else if (!bZaokrExist && callaza_i_bZaokruhlovanieKontrola)
                        {
                            callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_05");
                            iRes = callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, callaza_i_clsBussiness.CALLAZA_p_MessageYes, callaza_i_clsBussiness.CALLAZA_p_MessageNo, "");
                        }
                        if (iRes == 1)
                        {
                            callaza_i_bFormFreeze = true;
                            callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(true);

                            foreach (DataRow drMap in dsMAP.Tables[callaza_i_sTableMAP].Select())
                            {
                                string s_ItemId = drMap[callaza_i_sColSboItem].ToString();
                                string s_ItemValue = drMap[callaza_i_sColTemplateValue].ToString();
                                callaza_a_clsForm.CALLAZA_p_Items.Item(s_ItemId).CALLAZA_p_Value = s_ItemValue;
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
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_01");
                        callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_a_sTemplateName + "!", 1, "", "", "");
                    }
                }
            }
            catch
            {
                // Catches every exception type and shows one generic localized message, so the
                // caller never sees the exception.
                callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_02");
                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("LoadVykaz :: " + callaza_i_sErrMsg, 1, "", "", "");
            }
            finally
            {
                // The flag is set only after the user agrees to load, so a declined load relies on
                // the explicit unfreeze in the else branch.
                if (callaza_i_bFormFreeze)
                {
                    callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                }
                if (dsMAP != null)
                {
                    dsMAP.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads a saved file by following the template's map file. Single items take the first row
        /// of their dsTable/dsAttr. Grid items refill whole form DataTables, one row per saved row.
        /// </summary>
        public void CALLAZA_m_LoadVykaz2(CALLAZA_Form callaza_a_clsForm, string callaza_a_sTemplateName, string callaza_a_sFileNamePathXml, string callaza_a_sNamespace)
        {
            DataSet dsExistFdf = null;
            DataSet dsMapFdf = null;
            try
            {
                dsExistFdf = new System.Data.DataSet();
                dsExistFdf.ReadXml(callaza_a_sFileNamePathXml);
                dsMapFdf = new System.Data.DataSet();
                // The path is plain concatenation, templates directory + template name + ".map",
                // so the directory path must already end with a separator.
                dsMapFdf.ReadXml(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath + callaza_a_sTemplateName + callaza_i_sMapExtension);

                // Substring match against the saved file's root namespace. An empty expected
                // namespace always matches, because IndexOf("") is 0.
                if (dsExistFdf.Namespace.IndexOf(callaza_a_sNamespace) != -1)
                {
                    string s_UidAname;
                    object o_Value;
                    string s_TabName;
                    string s_AttrName;
                    string s_sValue;
                    // Optional map columns are detected once, before the loop. bRowId records
                    // whether the radio-button column exists.
                    bool bRowId = dsMapFdf.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColRadioBtn);
                    bool bRadioBtn = false;
                    bool bDate = dsMapFdf.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColDate);
                    bool bSboDate = false;
                    bool bFormat = dsMapFdf.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColFormat);
                    bool bSboFormat = false;
                    string s_Format = "";
                    bool bNoLoad = dsMapFdf.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColNoLoad);
                    bool bNoLoadTrue = false;
                    bool bStartChar = dsMapFdf.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColStartChar);
                    bool bStartCharTrue = false;
                    int iStartChar = -1;
                    bool bCharForFunction = dsMapFdf.Tables[callaza_i_sTableMAP].Columns.Contains(callaza_i_sColCharForFunction);
                    bool bCharForFunctionTrue = false;
                    string sCharForFunction = "";

                    // ISNULL turns a missing isSboGrid value into '', so rows that leave it blank
                    // count as single items. If the map has no isSboGrid column, Select throws and
                    // the catch reports it.
                    DataRow[] drsMap = dsMapFdf.Tables[callaza_i_sTableMAP].Select("ISNULL(isSboGrid,'')<>'Y'");
                    foreach (DataRow drMap in drsMap)
                    {
                        s_UidAname = drMap[callaza_i_sColSboItem].ToString();
                        // Per-row flags are reset on every pass so that settings from the previous
                        // map row do not carry over.
                        bNoLoadTrue = false;
                        // A row marked fdfNoLoad = "Y" is never read from the file; the form item
                        // is cleared instead.
                        if (bNoLoad && drMap[callaza_i_sColNoLoad].ToString() == "Y")
                        {
                            bNoLoadTrue = true;
                        }

                        if (!bNoLoadTrue)
                        {

                            bStartCharTrue = false;
                            iStartChar = -1;
                            if (bStartChar && drMap[callaza_i_sColStartChar].ToString() != "")
                            {
                                bStartCharTrue = true;
                                // The start position is 1-based. Its text is parsed by the
                                // business object's ParseInt.
                                iStartChar = callaza_i_clsBussiness.CALLAZA_m_ParseInt(drMap[callaza_i_sColStartChar].ToString());
                            }
                            bCharForFunctionTrue = false;
                            sCharForFunction = "";
                            if (bCharForFunction && drMap[callaza_i_sColCharForFunction].ToString() != "")
                            {
                                bCharForFunctionTrue = true;
                                sCharForFunction = drMap[callaza_i_sColCharForFunction].ToString();
                            }
                            bRadioBtn = false;
                            if (bRowId && drMap[callaza_i_sColRadioBtn].ToString() == "Y")
                            {
                                bRadioBtn = true;
                            }
                            s_TabName = drMap[callaza_i_sColTable].ToString();
                            s_AttrName = drMap[callaza_i_sColAttr].ToString();
                            // A table or attribute column missing from the saved file leaves the
                            // form item untouched, whereas an empty value clears it.
                            if (dsExistFdf.Tables.Contains(s_TabName) && dsExistFdf.Tables[s_TabName].Columns.Contains(s_AttrName))
                            {
                                // Only the first row of the saved table is read for single items.
                                // An empty saved table throws here and ends in the catch.
                                o_Value = dsExistFdf.Tables[s_TabName].Rows[0][s_AttrName].ToString();
                                if (!string.IsNullOrEmpty(o_Value.ToString()))
                                {
                                    // The saved output value is turned into the 1-based position
                                    // of the matching option. Example: options with outValue "A",
                                    // "B" and "C" and a saved "B" give "2". With no match, the raw
                                    // saved text is written.
                                    if (bRadioBtn)
                                    {
                                        DataRow[] drsOption;
                                        drsOption = drMap.GetChildRows(callaza_i_sTableMAP + "_" + callaza_i_sTableFdfOption);
                                        int i = 0;
                                        if (drsOption.GetLength(0) > 0)
                                        {
                                            i = 0;
                                            callaza_i_sValue = "";
                                            foreach (DataRow drOption in drsOption)
                                            {
                                                s_sValue = drOption[callaza_i_sColOutValue].ToString();
                                                i++;
                                                if (o_Value.ToString() == s_sValue)
                                                {
                                                    o_Value = i.ToString();
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else if (bStartCharTrue && iStartChar > 0)
                                    {
                                        // Trimming is skipped only when fdfCharForFunction is
                                        // exactly "S".
                                        if (!bCharForFunctionTrue || (bCharForFunctionTrue && sCharForFunction != "S"))
                                        {
                                            o_Value = (o_Value.ToString()).Substring(iStartChar - 1);
                                        }
                                    }
                                    callaza_a_clsForm.CALLAZA_p_Items.Item(s_UidAname).CALLAZA_p_Value = o_Value.ToString();
                                }
                                else
                                {
                                    callaza_a_clsForm.CALLAZA_p_Items.Item(s_UidAname).CALLAZA_p_Value = "";
                                }
                            }
                        }
                        else
                        {
                            callaza_a_clsForm.CALLAZA_p_Items.Item(s_UidAname).CALLAZA_p_Value = "";
                        }
                    }
                    // Maps each grid item id to its dsTable. Only the first mapping for an id is
                    // kept, so every grid is processed once.
                    Hashtable htTabUid = new Hashtable();
                    int iRow = 0;
                    DataRow[] drsMapGrid = dsMapFdf.Tables[callaza_i_sTableMAP].Select("isSboGrid='Y'");
                    foreach (DataRow drMap in drsMapGrid)
                    {
                        s_UidAname = drMap[callaza_i_sColSboItem].ToString();
                        s_TabName = drMap[callaza_i_sColTable].ToString();
                        if (!htTabUid.ContainsKey(s_UidAname))
                        {
                            htTabUid.Add(s_UidAname, s_TabName);
                        }
                    }
                    // Hashtable enumeration order is unspecified, so grids are refilled in no
                    // fixed order.
                    foreach (DictionaryEntry deEntry in htTabUid)
                    {
                        s_TabName = deEntry.Value.ToString();
                        // The form must hold a DataTable with the same name as the saved table.
                        // Its rows are cleared even when the saved file lacks that table, which
                        // leaves the grid empty.
                        SAPbouiCOM.DataTable dtMx = callaza_a_clsForm.CALLAZA_p_SboForm.DataSources.DataTables.Item(s_TabName);
                        dtMx.Rows.Clear();
                        iRow = 0;
                        if (dsExistFdf.Tables.Contains(s_TabName))
                        {
                            foreach (DataRow drExist in dsExistFdf.Tables[s_TabName].Rows)
                            {
                                dtMx.Rows.Add();
                                // Re-selected for each saved row and filtered only by dsTable, so
                                // any map row with this table name is included, whether or not it
                                // is marked as a grid row.
                                drsMap = dsMapFdf.Tables[callaza_i_sTableMAP].Select("dsTable='" + s_TabName + "'");
                                foreach (DataRow drMap in drsMap)
                                {
                                    bSboDate = false;
                                    // Values flagged fdfDate are parsed to dates. An fdfFormat
                                    // value is used only for date columns, and without it the
                                    // default parse applies.
                                    if (bDate && drMap[callaza_i_sColDate].ToString() == "Y")
                                    {
                                        bSboDate = true;
                                    }
                                    bSboFormat = false;
                                    s_Format = "";
                                    if (bFormat && bSboDate && drMap[callaza_i_sColFormat].ToString() != "")
                                    {
                                        bSboFormat = true;
                                        s_Format = drMap[callaza_i_sColFormat].ToString();
                                    }
                                    s_AttrName = drMap[callaza_i_sColAttr].ToString();
                                    s_UidAname = drMap[callaza_i_sColSboColumn].ToString();
                                    // A missing attribute or an empty value leaves that cell at
                                    // whatever value Rows.Add gave it.
                                    if (drExist.Table.Columns.Contains(s_AttrName))
                                    {
                                        o_Value = drExist[s_AttrName];
                                        if (!string.IsNullOrEmpty(o_Value.ToString()))
                                        {
                                            if (bSboDate)
                                            {
                                                if (bSboFormat)
                                                {
                                                    o_Value = (DateTime)callaza_i_clsBussiness.CALLAZA_m_ParseDateTime(o_Value.ToString(), s_Format);
                                                }
                                                else
                                                {
                                                    o_Value = callaza_i_clsBussiness.CALLAZA_m_ParseDateTime(o_Value.ToString());
                                                }
                                            }
                                            // sboColumn names the DataTable column. iRow matches
                                            // the index of the row just added, because rows are
                                            // appended in order from 0 after the clear.
                                            dtMx.SetValue(s_UidAname, iRow, o_Value);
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
                    // Namespace mismatch: the localized LoadVykaz_03 text is shown with the
                    // expected namespace and "!" appended, and nothing is loaded.
                    callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadVykaz_03");
                    callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + callaza_a_sNamespace + "!", 1, "", "", "");
                }
            }
            catch (Exception exc)
            {
                // Shows the raw exception message instead of a localized one. Items and grids
                // filled before the failure keep their new values.
                callaza_a_clsForm.CALLAZA_p_SboForm.Freeze(false);
                callaza_i_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("LoadVykaz2 :: " + exc.Message, 1, "", "", "");
            }
            finally
            {
                // Both DataSets are disposed on every path, including when ReadXml fails on the
                // first file before the second is created.
                if (dsExistFdf != null)
                {
                    dsExistFdf.Dispose();
                }
                if (dsMapFdf != null)
                {
                    dsMapFdf.Dispose();
                }
            }
        }
    }
}
