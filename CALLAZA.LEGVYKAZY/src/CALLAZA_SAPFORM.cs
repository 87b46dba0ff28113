/*
 * Hooks several standard SAP Business One forms, told apart by FormTypeEx: it adds buttons when
 * they load and handles presses of those buttons. On forms 170 and 426 a print button reads
 * DocNum, Series and the selected option button and passes filled-in queries to the print classes.
 * On form 392 an import button picks a CSV file on an STA thread, checks each line against a
 * seven-property column description and writes the rows into the entry matrix. On form 134 a
 * button checks a supplier's IBANs against a search service and stores the results through SQL
 * updates, and on form 12000004 a button starts an external program. The SQL built here comes from
 * templates loaded once in the constructor, and a few fields carry state between events: the
 * TransId hand-off to FORM_ACTIVATE and the flag that refuses closing while the dialog thread
 * runs.
 */
using SAPbouiCOM;
using CALLAZA.Base;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace CALLAZA.LEGVYKAZY
{
    //************************************************************
    //  Kompletny obsah nacitaneho formulara zo suboru xml
    //************************************************************
    public class CALLAZA_SAPFORM : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Add-on object given to the constructor; the SBO application, the business layer, the
        /// add-on code and the settings all come through it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Used together with the add-on code as the key under which CALLAZA_Lang finds this form's
        /// message texts; a few captions use base.CALLAZA_p_FormName as the key instead.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_SAPFORM";
        /// <summary>
        /// Shared scratch text. Many methods overwrite it with a looked-up message or with error
        /// text returned by a business call, so its value is meaningful only right after it is set.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// TransId of an existing journal whose memo matches the imported file name. It is set when
        /// button 1 of the duplicate prompt is chosen, then used and cleared by the FORM_ACTIVATE
        /// handler.
        /// </summary>
        private string callaza_i_sTransId = "";
        /// <summary>
        /// Passed to the open-file dialog as its path argument.
        /// </summary>
        private string callaza_i_sPath = "";
        /// <summary>
        /// Path returned by the file dialog. The dialog thread writes it and the press handler
        /// reads it after Join; an empty value means no file, and nothing is imported.
        /// </summary>
        private string callaza_i_sPathFile = "";
        /// <summary>
        /// Print query templates for form 170. Their callaza_parameter1 and callaza_parameter3
        /// markers are replaced with DocNum and Series at print time.
        /// </summary>
        string callaza_i_sSelectDoslaPlatba = "";
        string callaza_i_sSelectDoslaPlatbaOdosielatel = "";
        string callaza_i_sSelectDoslaPlatbaRiadky = "";
        string callaza_i_sSelectDoslaPlatbaTabulkyDokl = "";
        string callaza_i_sSelectDoslaPlatbaRiadkyDokl = "";
        string callaza_i_sSelectDoslaPlatbaRiadkyDoklUZ = "";
        /// <summary>
        /// Print query templates for form 426, filled in the same way as the form 170 set.
        /// </summary>
        string callaza_i_sSelectOdoslanaPlatba = "";
        string callaza_i_sSelectOdoslanaPlatbaPrijimatel = "";
        string callaza_i_sSelectOdoslanaPlatbaRiadky = "";
        string callaza_i_sSelectOdoslanaPlatbaTabulkyDokl = "";
        string callaza_i_sSelectOdoslanaPlatbaRiadkyDokl = "";
        string callaza_i_sSelectOdoslanaPlatbaRiadkyDoklUZ = "";
        /// <summary>
        /// Existence checks used by the import. callaza_parameter is replaced with the value, and
        /// an empty first value from the query counts as "does not exist".
        /// </summary>
        private string callaza_i_sSelectExistAccount = "";
        private string callaza_i_sSelectExistProfitCode = "";
        private string callaza_i_sSelectExistIndicator = "";
        /// <summary>
        /// Finds an earlier journal by file name; its result must have TransId and Memo columns.
        /// </summary>
        private string callaza_i_sSelectOJDT = "";
        /// <summary>
        /// Set together with callaza_i_sTransId so that the next FORM_ACTIVATE of form 392 opens
        /// that journal in find mode.
        /// </summary>
        private bool callaza_i_bFindOJDT = false;
        /// <summary>
        /// Queries for the IBAN check on form 134: one select per partner, one update that marks
        /// IBANs as verified or not, and one update run when a row has U_CALLAZA_MOV = 'N'.
        /// </summary>
        private string _sSelectOVBU = "";
        private string _sUpdateOVBU = "";
        private string _sUpdateOVBUX = "";
        /// <summary>
        /// True while the file dialog thread runs; FORM_CLOSE refuses to close the form while it is
        /// set.
        /// </summary>
        private bool callaza_i_bThread = false;
        //************************************************************
        //  TU su DEKLAROVANE KONSTRUKTORY
        //************************************************************
        public CALLAZA_SAPFORM(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The field must be set before CALLAZA_m_SettingFormSelects runs, because that method
            // reaches the business layer through CALLAZA_p_Bussiness, then CALLAZA_p_AddOn, then
            // this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // All query templates are read once here, so every later event works on in-memory
            // strings.
            CALLAZA_m_SettingFormSelects();
        }

        //******************************************************************
        //  TU su DEKLAROVANE PROPERTIES
        //******************************************************************
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Each read goes through the add-on object rather than a cached copy.
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }


        //******************************************************************
        //  TU su DEFINOVANE OBSLUHY UDALOSTI
        //******************************************************************
        //*********************************************************
        //  NEVYKONA SA BeforeAction=false TEJTO OBSLUHY PRE EVENTY
        //*********************************************************
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Receives the reason text when the demo check fails; it is shown as is.
            string callaza_l_sErrMsg = "";

            string callaza_l_sDocNum = "";
            string callaza_l_sDocType = "";
            string callaza_l_sSeries = "";
            // Each case handles one form type. Any other type falls through to the base handler at
            // the end.
            switch (pVal.FormTypeEx)
            {
                case "170":
                    // The print button works only in OK mode. Pressing it in any other mode shows
                    // message _01 instead of printing.
                    if (pVal.ItemUID == "CALLAZA_BTL" && pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_OK_MODE)
                    {
                        // The demo check comes first; when it fails, its own text is shown with an
                        // empty button caption.
                        if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sErrMsg))
                        {
                            // CALLAZA_m_EnabledAction(true) shows its own message when the add-on
                            // is active but not fully loaded, so nothing more is shown here.
                            if (CALLAZA_m_EnabledAction(true))
                            {
                                // Form 170 reads DocNum and Series from its ORCT data source. The
                                // document type letter comes from option buttons 56, 57 and 58.
                                CALLAZA_m_GetDocNumANDSeries(pVal, out callaza_l_sDocNum, out callaza_l_sSeries);
                                callaza_l_sDocType = CALLAZA_m_GetDocTypeForm170a426(pVal);
                                CALLAZA_m_PrintPokladnickyDoklad(pVal.FormTypeEx, callaza_l_sDocNum, callaza_l_sDocType, callaza_l_sSeries);
                            }
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg, 1, "", "", "");
                        }
                    }
                    else if (pVal.ItemUID == "CALLAZA_BTL")
                    {
                        // Same message key as form 426, but the button caption here comes from
                        // CALLAZA_p_MessageOK, not the literal "OK".
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                    }
                    break;
                case "426":
                    // Same flow as form 170, except CALLAZA_m_GetDocNumANDSeries reads OVPM and
                    // the outgoing print class is used.
                    if (pVal.ItemUID == "CALLAZA_BTL" && pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_OK_MODE)
                    {
                        if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sErrMsg))
                        {
                            if (CALLAZA_m_EnabledAction(true))
                            {
                                CALLAZA_m_GetDocNumANDSeries(pVal, out callaza_l_sDocNum, out callaza_l_sSeries);
                                callaza_l_sDocType = CALLAZA_m_GetDocTypeForm170a426(pVal);
                                CALLAZA_m_PrintPokladnickyDoklad(pVal.FormTypeEx, callaza_l_sDocNum, callaza_l_sDocType, callaza_l_sSeries);
                            }
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg, 1, "", "", "");
                        }
                    }
                    else if (pVal.ItemUID == "CALLAZA_BTL")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    }
                    break;
                case "392":
                    // Import runs only in ADD mode. In other modes the button shows message _02.
                    if (pVal.ItemUID == "CALLAZA_BIMP" && pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE)
                    {
                        if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_l_sErrMsg))
                        {
                            if (CALLAZA_m_EnabledAction(true))
                            {
                                // The entry must still be untouched: JDT1 holds a single line
                                // whose Account is blank. Otherwise message _04 is shown and
                                // nothing is read.
                                SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                SAPbouiCOM.DBDataSource callaza_l_sboDBDataSource = callaza_l_sboForm.DataSources.DBDataSources.Item("JDT1");
                                if (callaza_l_sboDBDataSource.Size == 1 && callaza_l_sboDBDataSource.GetValue("Account", 0).Trim() == "")
                                {
                                    CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("ImportMzdy", "Path");
                                    // Blocks until the file dialog on the STA thread returns, then
                                    // the chosen path is read from the field.
                                    CALLAZA_m_GetFile();
                                    string callaza_l_sPathFile = this.callaza_i_sPathFile;
                                    if (callaza_l_sPathFile != "")
                                    {
                                        bool callaza_l_bImport = false;
                                        string callaza_l_sFile = "";
                                        // Strips the folder part, keeping the text after the last
                                        // backslash as the file name.
                                        if (callaza_l_sPathFile.LastIndexOf("\\") > -1)
                                        {
                                            try
                                            { callaza_l_sFile = callaza_l_sPathFile.Substring(callaza_l_sPathFile.LastIndexOf("\\") + 1); }
                                            catch
                                            { callaza_l_sFile = callaza_l_sPathFile; }
                                        }
                                        else
                                        { callaza_l_sFile = callaza_l_sPathFile; }
                                        // For example "C:\data\mzdy_05.csv" gives "MZDY_05". This
                                        // name is both the key for finding an earlier journal and
                                        // the suffix of the new memo.
                                        callaza_l_sFile = callaza_l_sFile.ToUpper().Replace(".CSV", "");
                                        string callaza_l_sMemo = "";
                                        // Single quotes are doubled because the name is pasted
                                        // into SQL text.
                                        string callaza_l_sSelect = callaza_i_sSelectOJDT.Replace("callaza_parameter", callaza_l_sFile.Replace("'", "''"));
                                        System.Data.DataTable callaza_l_dtbMemo = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);
                                        // A match means a journal for this file already exists, so
                                        // the user chooses how to go on.
                                        if (callaza_l_dtbMemo.Rows.Count > 0)
                                        {
                                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03");
                                            // The message text must hold at least four
                                            // ';'-separated parts: the prompt with %par%, then
                                            // three button captions where '#' becomes '&'. Fewer
                                            // parts throw IndexOutOfRange.
                                            string[] callaza_l_sParam = callaza_i_sErrMsg.Split(new char[] { ';' });
                                            callaza_i_sErrMsg = callaza_l_sParam[0].Replace("%par%", callaza_l_sFile);
                                            string callaza_l_sButton1 = callaza_l_sParam[1].Replace("#", "&");
                                            string callaza_l_sButton2 = callaza_l_sParam[2].Replace("#", "&");
                                            string callaza_l_sButton3 = callaza_l_sParam[3].Replace("#", "&");
                                            // MessageBox returns the 1-based number of the pressed
                                            // button, which the switch below acts on.
                                            int callaza_l_iResult = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 3, callaza_l_sButton1, callaza_l_sButton2, callaza_l_sButton3);
                                            switch (callaza_l_iResult)
                                            {
                                                case 1:
                                                    // Button 1 opens the existing journal. The TransId
                                                    // and flag are kept for FORM_ACTIVATE, which runs
                                                    // the find after the menu item is activated.
                                                    callaza_i_sTransId = callaza_l_dtbMemo.Rows[0]["TransId"].ToString();
                                                    callaza_i_bFindOJDT = true;
                                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1540");
                                                    break;
                                                case 2:
                                                    // Button 2 imports again; the old memo is passed so
                                                    // the new memo's leading number continues from it.
                                                    callaza_l_sMemo = callaza_l_dtbMemo.Rows[0]["Memo"].ToString();
                                                    callaza_l_bImport = true;
                                                    break;
                                                // Button 3 or any other result leaves
                                                // callaza_l_bImport false, so nothing is imported.
                                                default:
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            // No earlier journal: import with an empty memo, so
                                            // the numbering starts at 1.
                                            callaza_l_bImport = true;
                                        }
                                        if (callaza_l_bImport)
                                        {
                                            CALLAZA_m_ImportDavkyMzdy(callaza_l_sboForm, callaza_l_sPathFile, callaza_l_sFile, callaza_l_sMemo);
                                        }
                                    }
                                }
                                else
                                {
                                    // Shown when the entry already has lines.
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_04");
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                                }
                            }
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg, 1, "", "", "");
                        }
                    }
                    else if (pVal.ItemUID == "CALLAZA_BIMP")
                    {
                        // The import button was pressed outside ADD mode.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                    }
                    break;
                case "134":
                    // The IBAN check runs only in OK mode; in other modes the press only goes to
                    // the base handler.
                    if (pVal.ItemUID == "CALLAZA_BOBULV" && pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_OK_MODE)
                    {
                        m_HandleForm134_BOVBU(ref pVal);
                    }
                    break;
                case "12000004":
                    if (pVal.ItemUID == "CALLAZA_BFST")
                    {
                        try
                        {
                            // The program must sit in the add-on start-up folder. The path is
                            // plain concatenation, so that folder value must end with a separator.
                            if (File.Exists(CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnStartUpPath + "fromSEPAtrans.exe"))
                            {
                                // The program is started from a separate STA thread that is not
                                // joined, so this handler returns at once and does not wait for
                                // the program.
                                Thread tThread = new Thread(new ThreadStart(m_ThreadSEPAtrans));
                                tThread.SetApartmentState(ApartmentState.STA);
                                tThread.Start();
                            }
                            else
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_fromSEPAtrans_02");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                            }
                        }
                        catch (System.Exception ex)
                        { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", ""); }
                    }
                    break;
                default:
                    break;
            }
            // The base call is the only place where BubbleEvent is assigned in this override, so
            // it has to stay last and run on every path.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        //*********************************************************
        //  SPUSTI SA PRED SPATNYM VOLANIM DEF DFOBSHAND === BeforeAction=true
        //*********************************************************
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs before the form processes the press. Only form 138 is handled here.
            switch (pVal.FormTypeEx)
            {
                case "138":
                    CALLAZA_m_HandleForm138(pVal);
                    break;
            }
            // BubbleEvent comes from the base handler, as in the other overrides.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        //**********************************************************
        //  NEVYKONA SA BeforeAction=false TEJTO OBSLUHY PRE EVENTY
        //**********************************************************
        protected override void CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Buttons are added when the form loads. The item UIDs given here are what the press
            // handler above checks for.
            switch (pVal.FormTypeEx)
            {
                case "170":
                    // The print buttons for forms 170 and 426 get their captions from keys _02 and
                    // _03, looked up under base.CALLAZA_p_FormName.
                    if (CALLAZA_m_EnabledAction(true))
                    { CALLAZA_m_CreateTlacButton(pVal, CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_FORM_LOAD_BeforeActionFALSE_02")); }
                    break;
                case "426":
                    if (CALLAZA_m_EnabledAction(true))
                    { CALLAZA_m_CreateTlacButton(pVal, CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_FORM_LOAD_BeforeActionFALSE_03")); }
                    break;
                case "392":
                    // Without the ImportMzdy module the form gets no CALLAZA_BIMP button, so the
                    // import branch of the press handler is never reached.
                    if (CALLAZA_m_EnabledAction(true) && CALLAZA_p_Bussiness.CALLAZA_m_ModulActivated("ImportMzdy"))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FORM_LOAD_BeforeActionFALSE_01");
                        CALLAZA_m_CreateImportButton(pVal, callaza_i_sErrMsg, 100);
                    }
                    break;
                case "12000004":
                    // The SEPA button is added without the CALLAZA_m_EnabledAction check that the
                    // other buttons need.
                    CALLAZA_m_CreateSEPAtransButton(ref pVal);
                    break;
                case "134":
                    // The verify button needs the OBU module to be permitted; the third argument
                    // turns off any message from that check.
                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("OBU", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                    {
                        //CLC: SK = slovensko, CZ=cesko
                        if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "SK")
                        {
                            m_CreateButtonOverIBAN(ref pVal);
                        }
                    }
                    break;
            }
            // The base load handler runs after the buttons have been added.
            base.CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Completes the "open existing journal" choice made in the import prompt.
                switch (pVal.FormTypeEx)
                {
                    case "392":
                        if (CALLAZA_m_EnabledAction(true))
                        {
                            if (callaza_i_bFindOJDT)
                            {
                                // The flag is cleared first, so each prompt answer causes at most
                                // one search.
                                callaza_i_bFindOJDT = false;
                                SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                // In find mode item "5" gets the stored TransId. The id is
                                // cleared, and clicking item "1" then runs the search with that
                                // value.
                                callaza_l_sboForm.Mode = BoFormMode.fm_FIND_MODE;
                                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_l_sboForm, "5", callaza_i_sTransId);
                                callaza_i_sTransId = "";
                                callaza_l_sboForm.Items.Item("1").Click(SAPbouiCOM.BoCellClickType.ct_Left);
                            }
                        }
                        break;
                }
            }
            catch
            { }
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed by default. It is refused while the file dialog thread runs,
            // because that thread still writes this object's fields.
            BubbleEvent = true;
            try
            {
                if (callaza_i_bThread == true)
                {
                    BubbleEvent = false;
                }
            }
            catch
            { }
            // The base close handler runs only when closing is allowed, so a refused close never
            // reaches it.
            if (BubbleEvent == true)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        //******************************************************************
        //  TU su DEFINOVANE OSTATNE METODY DANEJ TRIEDY
        //******************************************************************
        //*********************************************************
        //  OVERENIE AKTIVACIE DOPLNKU ci je aktivny a povoleny subor XML (DFD_m_EnabledAction)
        //*********************************************************
        private bool CALLAZA_m_EnabledAction(bool callaza_a_bMessageBox)
        {
            // Returns true only when the add-on is both active and loaded without errors. An
            // active add-on that is not loaded gives false and, on request, message _01 naming the
            // main add-on. An inactive add-on gives false with no message.
            bool _functionReturnValue = false;
            try
            {
                if (CALLAZA_p_AddOn.CALLAZA_p_AddOnActive && CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK)
                {
                    _functionReturnValue = true;
                }
                else if (CALLAZA_p_AddOn.CALLAZA_p_AddOnActive && !CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK)
                {
                    if (callaza_a_bMessageBox)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_EnabledAction_01");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                return _functionReturnValue;
            }
            catch (Exception ex)
            {
                // Errors are rethrown with the prefix "FormName.Method :: ", the pattern used
                // throughout this class.
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_EnabledAction :: " + ex.Message);
            }
        }

        private void CALLAZA_m_HandleForm138(SAPbouiCOM.ItemEvent pVal)
        {
            // Only a press of item "1" in OK mode on form 138 passes control to the add-on's
            // general settings handler.
            if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE && pVal.ItemUID == "1")
            {
                CALLAZA_p_AddOn.CALLAZA_m_HandleVseobecneNastavenia();
            }
        }

        private void CALLAZA_m_CreateTlacButton(SAPbouiCOM.ItemEvent pVal, string callaza_a_sCaption)
        {
            SAPbouiCOM.Item callaza_l_sboItemSpi = null;
            SAPbouiCOM.Form callaza_l_sboForm = null;
            SAPbouiCOM.Item callaza_l_sboitemNew = null;
            SAPbouiCOM.Button callaza_l_sboButton = null;
            // The print button copies the size and Top of item 10001005 and sits 100 units to its
            // left. For example, Left 400 gives Left 300.
            callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            callaza_l_sboItemSpi = callaza_l_sboForm.Items.Item("10001005");
            // "CALLAZA_BTL" is the UID the press handler checks for forms 170 and 426.
            callaza_l_sboitemNew = callaza_l_sboForm.Items.Add("CALLAZA_BTL", SAPbouiCOM.BoFormItemTypes.it_BUTTON);
            callaza_l_sboitemNew.Top = callaza_l_sboItemSpi.Top;
            callaza_l_sboitemNew.Left = callaza_l_sboItemSpi.Left - 100;
            callaza_l_sboitemNew.Width = callaza_l_sboItemSpi.Width;
            callaza_l_sboitemNew.Height = callaza_l_sboItemSpi.Height;
            callaza_l_sboitemNew.Enabled = true;
            callaza_l_sboitemNew.Visible = true;
            // Refresh is called before the caption is set through the Button interface.
            callaza_l_sboitemNew.Refresh();
            callaza_l_sboButton = (Button)callaza_l_sboitemNew.Specific;
            callaza_l_sboButton.Caption = callaza_a_sCaption;
        }

        //*******************************************
        //  ZISTI DOCNUM A SERIES
        //*******************************************
        private void CALLAZA_m_GetDocNumANDSeries(SAPbouiCOM.ItemEvent pVal, out string callaza_a_sDocNum, out string callaza_a_sSeries)
        {
            // Both outputs start empty. If the table's data source is not found they stay empty,
            // and CALLAZA_m_GetDBDataSourceValue shows a message.
            callaza_a_sDocNum = "";
            callaza_a_sSeries = "";
            try
            {
                SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                // Form 170 reads ORCT. Every other caller, that is form 426, reads OVPM.
                CALLAZA_m_GetDBDataSourceValue(ref callaza_l_sboForm, ((pVal.FormTypeEx == "170") ? "ORCT" : "OVPM"), "DocNum", out callaza_a_sDocNum);
                CALLAZA_m_GetDBDataSourceValue(ref callaza_l_sboForm, ((pVal.FormTypeEx == "170") ? "ORCT" : "OVPM"), "Series", out callaza_a_sSeries);
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetDocNumANDSeries :: " + ex.Message);
            }
        }

        //*******************************************
        //  RADIO BUTTON DOKLAD   C / S / A 170a426
        //*******************************************
        private string CALLAZA_m_GetDocTypeForm170a426(SAPbouiCOM.ItemEvent pVal)
        {
            // The letters C, S and A match option buttons 56, 57 and 58. If none is selected the
            // result is empty.
            string _functionReturnValue = "";
            try
            {
                SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                SAPbouiCOM.Item callaza_l_sboItem = callaza_l_sboForm.Items.Item("56");
                // The type check guards the cast to OptionBtn, so an item of another type is just
                // skipped.
                if (callaza_l_sboItem.Type.Equals(BoFormItemTypes.it_OPTION_BUTTON) && ((OptionBtn)callaza_l_sboItem.Specific).Selected)
                {
                    _functionReturnValue = "C";
                }
                callaza_l_sboItem = callaza_l_sboForm.Items.Item("57");
                if (callaza_l_sboItem.Type.Equals(BoFormItemTypes.it_OPTION_BUTTON) && ((OptionBtn)callaza_l_sboItem.Specific).Selected)
                {
                    _functionReturnValue = "S";
                }
                callaza_l_sboItem = callaza_l_sboForm.Items.Item("58");
                // The buttons are tested in order and a later match overwrites an earlier one, so
                // "A" wins if several report selected.
                if (callaza_l_sboItem.Type.Equals(BoFormItemTypes.it_OPTION_BUTTON) && ((OptionBtn)callaza_l_sboItem.Specific).Selected)
                {
                    _functionReturnValue = "A";
                }
                return _functionReturnValue;
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetDocTypeForm170a426 :: " + ex.Message);
            }
        }

        //*******************************************
        //  TLAC POKLADNICNEHO DOKLADU
        //*******************************************
        private void CALLAZA_m_PrintPokladnickyDoklad(string callaza_a_sFormTypeEx, string callaza_a_sDocNum, string callaza_a_sDocType, string callaza_a_sSeries)
        {
            try
            {
                // Shows a short warning-type status message while the report is prepared.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_06"), SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                switch (callaza_a_sFormTypeEx)
                {
                    case "170":
                        // In every query, callaza_parameter1 is replaced by DocNum and
                        // callaza_parameter3 by Series. callaza_parameter4 was already filled in
                        // once, in CALLAZA_m_SettingFormSelects.
                        string callaza_l_sSelectDoslaPlatba = callaza_i_sSelectDoslaPlatba.Replace("callaza_parameter1", callaza_a_sDocNum);
                        // Series goes into callaza_parameter3. No quoting is added, so each
                        // template must supply any quotes around the values.
                        callaza_l_sSelectDoslaPlatba = callaza_l_sSelectDoslaPlatba.Replace("callaza_parameter3", callaza_a_sSeries);
                        string callaza_l_sSelectDoslaPlatbaOdosielatel = callaza_i_sSelectDoslaPlatbaOdosielatel.Replace("callaza_parameter1", callaza_a_sDocNum);
                        callaza_l_sSelectDoslaPlatbaOdosielatel = callaza_l_sSelectDoslaPlatbaOdosielatel.Replace("callaza_parameter3", callaza_a_sSeries);
                        string callaza_l_sSelectDoslaPlatbaRiadky = callaza_i_sSelectDoslaPlatbaRiadky.Replace("callaza_parameter1", callaza_a_sDocNum);
                        callaza_l_sSelectDoslaPlatbaRiadky = callaza_l_sSelectDoslaPlatbaRiadky.Replace("callaza_parameter3", callaza_a_sSeries);
                        string callaza_l_sSelectDoslaPlatbaTabulkyDokl = callaza_i_sSelectDoslaPlatbaTabulkyDokl.Replace("callaza_parameter1", callaza_a_sDocNum);
                        callaza_l_sSelectDoslaPlatbaTabulkyDokl = callaza_l_sSelectDoslaPlatbaTabulkyDokl.Replace("callaza_parameter3", callaza_a_sSeries);
                        string callaza_l_sSelectDoslaPlatbaRiadkyDokl = callaza_i_sSelectDoslaPlatbaRiadkyDokl.Replace("callaza_parameter1", callaza_a_sDocNum);
                        callaza_l_sSelectDoslaPlatbaRiadkyDokl = callaza_l_sSelectDoslaPlatbaRiadkyDokl.Replace("callaza_parameter3", callaza_a_sSeries);
                        string callaza_l_sSelectDoslaPlatbaRiadkyDoklUZ = callaza_i_sSelectDoslaPlatbaRiadkyDoklUZ.Replace("callaza_parameter1", callaza_a_sDocNum);
                        callaza_l_sSelectDoslaPlatbaRiadkyDoklUZ = callaza_l_sSelectDoslaPlatbaRiadkyDoklUZ.Replace("callaza_parameter3", callaza_a_sSeries);
                        // The print class gets the five filled queries, the document type letter,
                        // and the UZ query last, in the order its method expects.
                        CALLAZA_TlacPrijmovyPD callaza_l_sboTlacPrijmovyPD = new CALLAZA_TlacPrijmovyPD(CALLAZA_p_Bussiness);
                        callaza_l_sboTlacPrijmovyPD.CALLAZA_m_TlacPrijmovyPD(callaza_l_sSelectDoslaPlatba, callaza_l_sSelectDoslaPlatbaOdosielatel, callaza_l_sSelectDoslaPlatbaRiadky, callaza_l_sSelectDoslaPlatbaTabulkyDokl, callaza_l_sSelectDoslaPlatbaRiadkyDokl, callaza_a_sDocType, callaza_l_sSelectDoslaPlatbaRiadkyDoklUZ);
                        break;
                    case "426":
                        // Outgoing payments use the same placeholder scheme with the
                        // recipient-side templates.
                        string callaza_l_sSelectOdoslanaPlatba = callaza_i_sSelectOdoslanaPlatba.Replace("callaza_parameter1", callaza_a_sDocNum);
                        callaza_l_sSelectOdoslanaPlatba = callaza_l_sSelectOdoslanaPlatba.Replace("callaza_parameter3", callaza_a_sSeries);
                        string callaza_l_sSelectOdoslanaPlatbaPrijimatel = callaza_i_sSelectOdoslanaPlatbaPrijimatel.Replace("callaza_parameter1", callaza_a_sDocNum);
                        callaza_l_sSelectOdoslanaPlatbaPrijimatel = callaza_l_sSelectOdoslanaPlatbaPrijimatel.Replace("callaza_parameter3", callaza_a_sSeries);
                        string callaza_l_sSelectOdoslanaPlatbaRiadky = callaza_i_sSelectOdoslanaPlatbaRiadky.Replace("callaza_parameter1", callaza_a_sDocNum);
                        callaza_l_sSelectOdoslanaPlatbaRiadky = callaza_l_sSelectOdoslanaPlatbaRiadky.Replace("callaza_parameter3", callaza_a_sSeries);
                        string callaza_l_sSelectOdoslanaPlatbaTabulkyDokl = callaza_i_sSelectOdoslanaPlatbaTabulkyDokl.Replace("callaza_parameter1", callaza_a_sDocNum);
                        callaza_l_sSelectOdoslanaPlatbaTabulkyDokl = callaza_l_sSelectOdoslanaPlatbaTabulkyDokl.Replace("callaza_parameter3", callaza_a_sSeries);
                        string callaza_l_sSelectOdoslanaPlatbaRiadkyDokl = callaza_i_sSelectOdoslanaPlatbaRiadkyDokl.Replace("callaza_parameter1", callaza_a_sDocNum);
                        callaza_l_sSelectOdoslanaPlatbaRiadkyDokl = callaza_l_sSelectOdoslanaPlatbaRiadkyDokl.Replace("callaza_parameter3", callaza_a_sSeries);
                        string callaza_l_sSelectOdoslanaPlatbaRiadkyDoklUZ = callaza_i_sSelectOdoslanaPlatbaRiadkyDoklUZ.Replace("callaza_parameter1", callaza_a_sDocNum);
                        callaza_l_sSelectOdoslanaPlatbaRiadkyDoklUZ = callaza_l_sSelectOdoslanaPlatbaRiadkyDoklUZ.Replace("callaza_parameter3", callaza_a_sSeries);
                        // Form 426 prints through CALLAZA_TlacVydavkovyPD, which takes its
                        // arguments in the same order as the form 170 print class.
                        CALLAZA_TlacVydavkovyPD callaza_l_sboTlacVydavkovyPD = new CALLAZA_TlacVydavkovyPD(CALLAZA_p_Bussiness);
                        callaza_l_sboTlacVydavkovyPD.CALLAZA_m_TlacVydavkovyPD(callaza_l_sSelectOdoslanaPlatba, callaza_l_sSelectOdoslanaPlatbaPrijimatel, callaza_l_sSelectOdoslanaPlatbaRiadky, callaza_l_sSelectOdoslanaPlatbaTabulkyDokl, callaza_l_sSelectOdoslanaPlatbaRiadkyDokl, callaza_a_sDocType, callaza_l_sSelectOdoslanaPlatbaRiadkyDoklUZ);
                        break;
                    // Any other form type prints nothing, but the status bar is still cleared.
                    default:
                        break;
                }
                return;
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintPokladnickyDoklad :: " + ex.Message);
            }
            finally
            {
                // The status bar is cleared in finally, so the warning does not remain after a
                // failed print.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        //*******************************************
        //  ZISTI HODNOTU Z DATASOURCE
        //*******************************************
        private int CALLAZA_m_GetDBDataSourceValue(string callaza_a_sFormUID, string callaza_a_sTableName, string callaza_a_sFieldName, out string callaza_a_sValue)
        {
            // Convenience overload that looks up the form by its UID first.
            SAPbouiCOM.Form callaza_l_oForm = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID);
            return CALLAZA_m_GetDBDataSourceValue(ref callaza_l_oForm, callaza_a_sTableName, callaza_a_sFieldName, out callaza_a_sValue);
        }

        // Value of a field at the current row (Offset) of the form's first data source on that
        // table: 0 when found, -1 (with a message) when the form has no data source on the table.
        private int CALLAZA_m_GetDBDataSourceValue(ref SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sTableName, string callaza_a_sFieldName, out string callaza_a_sValue)
        {
            // The data sources are scanned in order and the first one on the given table is used.
            callaza_a_sValue = string.Empty;
            try
            {
                foreach (SAPbouiCOM.DBDataSource callaza_l_sboDataSource in callaza_a_sboForm.DataSources.DBDataSources)
                {
                    if (callaza_l_sboDataSource.TableName == callaza_a_sTableName)
                    {
                        // Offset is the data source's current record, so the value is the one the
                        // form shows now.
                        callaza_a_sValue = callaza_l_sboDataSource.GetValue(callaza_a_sFieldName, callaza_l_sboDataSource.Offset);
                        return 0;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetDBDataSourceValue :: " + ex.Message);
            }
            // Reached only when no data source matches. The message gets the field in %par1% and
            // the table in %par2%, and -1 signals "not found".
            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetDBDataSourceValue_01");
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_a_sFieldName).Replace("%par2%", callaza_a_sTableName), 1, "", "", "");
            return -1;
        }

        //*******************************************
        //  CREATE  BUTTON 
        //*******************************************
        private void CALLAZA_m_CreateImportButton(SAPbouiCOM.ItemEvent pVal, string callaza_a_sCaption, int callaza_a_iWidth)
        {
            SAPbouiCOM.Form callaza_l_sboForm = null;
            SAPbouiCOM.Item callaza_l_sboitemNew = null;
            SAPbouiCOM.Item callaza_l_sboItemDfl = null;
            // Creates the import button; the press handler checks for the UID "CALLAZA_BIMP".
            callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            callaza_l_sboitemNew = callaza_l_sboForm.Items.Add("CALLAZA_BIMP", SAPbouiCOM.BoFormItemTypes.it_BUTTON);
            try
            {
                // Items.Item throws when the UID is missing, so a failed lookup leaves the
                // reference null.
                callaza_l_sboItemDfl = callaza_l_sboForm.Items.Item("CALLAZA_BIMPD");
            }
            catch
            { }
            if (callaza_l_sboItemDfl != null)
            {
                // When the other button CALLAZA_BIMPD exists, the new button goes right of it. It
                // keeps the same gap that lies between item "2" and CALLAZA_BIMPD. For example,
                // "2" at Left 80, Width 65 and CALLAZA_BIMPD at Left 150, Width 100 give a gap of
                // 5, so the new Left is 255.
                callaza_l_sboitemNew.Left = 2 * callaza_l_sboItemDfl.Left + callaza_l_sboItemDfl.Width - callaza_l_sboForm.Items.Item("2").Left - callaza_l_sboForm.Items.Item("2").Width;
            }
            else
            {
                // Without CALLAZA_BIMPD the button continues the spacing of items "1" and "2". For
                // example, "1" at Left 5 and "2" at Left 75 give Left 145.
                callaza_l_sboitemNew.Left = callaza_l_sboForm.Items.Item("2").Left + callaza_l_sboForm.Items.Item("2").Left - callaza_l_sboForm.Items.Item("1").Left;
            }
            // Top and Height come from item "1", and the width is the value passed in (100 from
            // the load handler).
            callaza_l_sboitemNew.Top = callaza_l_sboForm.Items.Item("1").Top;
            callaza_l_sboitemNew.Width = callaza_a_iWidth;
            callaza_l_sboitemNew.Height = callaza_l_sboForm.Items.Item("1").Height;
            ((Button)callaza_l_sboitemNew.Specific).Caption = callaza_a_sCaption;
        }

        /// <summary>
        /// Runs the dialog on a new STA thread and blocks with Join until it ends. The chosen path
        /// is then in callaza_i_sPathFile.
        /// </summary>
        private void CALLAZA_m_GetFile()
        {
            try
            {
                Thread tThread = new Thread(new ThreadStart(CALLAZA_m_ThreadGetFile));
                tThread.SetApartmentState(ApartmentState.STA);
                tThread.Start();
                tThread.Join();
                tThread.Abort();
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetFile :: " + ex.Message);
            }
        }
        private void CALLAZA_m_ThreadGetFile()
        {
            try
            {
                // Tells FORM_CLOSE to refuse closing while the dialog runs; finally clears it
                // again.
                callaza_i_bThread = true;
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetFile_01");
                // Cleared before the dialog opens, so an exception inside the dialog cannot leave
                // the previous file's path behind.
                this.callaza_i_sPathFile = "";
                // "CSV" restricts the dialog to CSV files, and the looked-up _01 text is passed as
                // the dialog's title or prompt.
                this.callaza_i_sPathFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sPath, callaza_i_sErrMsg, "CSV");
                // A path that was returned but does not exist on disk gives message _02.
                if (this.callaza_i_sPathFile != "" && File.Exists(this.callaza_i_sPathFile) == false)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GetFile_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                // An exception on this thread would not reach the caller waiting in Join, so it is
                // shown here instead of being thrown.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadGetFile :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

        //*******************************************
        //  IMPORT DAVKY MZDY
        //*******************************************
        private void CALLAZA_m_ImportDavkyMzdy(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sPathFile, string callaza_a_sFile, string callaza_a_sMemo)
        {
            // Tracks whether the form is frozen, so the catch block unfreezes it only in that
            // case.
            bool callaza_l_bFreeze = false;
            try
            {
                bool callaza_l_bActive = true;
                // The rows are written into matrix item "76". Its columns must exist and pass
                // CALLAZA_m_VerifyColumns before any row is written.
                SAPbouiCOM.Matrix callaza_l_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item("76").Specific;
                SAPbouiCOM.Columns callaza_l_sboColumns = callaza_l_sboMatrix.Columns;
                // Module settings: the indicator written into item "93", whether the file starts
                // with a header line ("1"), and optional replace rules for account and profit code
                // values.
                string callaza_l_sIndicator = CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("ImportMzdy", "Indicator");
                bool callaza_l_bHeadRow = (CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("ImportMzdy", "HeadRow") == "1") ? true : false;
                string callaza_l_sReplaceAccount = CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("ImportMzdy", "ReplaceAccount");
                string callaza_l_sReplaceProfitCode = CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("ImportMzdy", "ReplaceProfitCode");
                // Each entry in the layout list below takes this many consecutive slots; the loops
                // step through the list by this count.
                int callaza_l_iRowItemProperties = 7;
                // Flat layout list, one entry per CSV field in file order. Each entry's slots are:
                // key, matrix column UID, column caption, type ("string" or "decimal"), required,
                // replace rule, existence query. The fields are Account, LineMemo, Debit, Credit,
                // ProfitCode and an unnamed sixth.
                ArrayList callaza_l_alStruct = new ArrayList();
                callaza_l_alStruct.Add("Account");
                callaza_l_alStruct.Add("1");
                callaza_l_alStruct.Add(callaza_l_sboColumns.Item("1").TitleObject.Caption);
                callaza_l_alStruct.Add("string");
                callaza_l_alStruct.Add(true);
                callaza_l_alStruct.Add(callaza_l_sReplaceAccount);
                callaza_l_alStruct.Add(callaza_i_sSelectExistAccount);
                callaza_l_alStruct.Add("LineMemo");
                callaza_l_alStruct.Add("9");
                callaza_l_alStruct.Add(callaza_l_sboColumns.Item("9").TitleObject.Caption);
                callaza_l_alStruct.Add("string");
                callaza_l_alStruct.Add(false);
                callaza_l_alStruct.Add("");
                callaza_l_alStruct.Add("");
                callaza_l_alStruct.Add("Debit");
                callaza_l_alStruct.Add("5");
                callaza_l_alStruct.Add(callaza_l_sboColumns.Item("5").TitleObject.Caption);
                callaza_l_alStruct.Add("decimal");
                callaza_l_alStruct.Add(false);
                callaza_l_alStruct.Add("");
                callaza_l_alStruct.Add("");
                callaza_l_alStruct.Add("Credit");
                callaza_l_alStruct.Add("6");
                callaza_l_alStruct.Add(callaza_l_sboColumns.Item("6").TitleObject.Caption);
                callaza_l_alStruct.Add("decimal");
                callaza_l_alStruct.Add(false);
                callaza_l_alStruct.Add("");
                callaza_l_alStruct.Add("");
                callaza_l_alStruct.Add("ProfitCode");
                callaza_l_alStruct.Add("23");
                callaza_l_alStruct.Add(callaza_l_sboColumns.Item("23").TitleObject.Caption);
                callaza_l_alStruct.Add("string");
                callaza_l_alStruct.Add(false);
                callaza_l_alStruct.Add(callaza_l_sReplaceProfitCode);
                callaza_l_alStruct.Add(callaza_i_sSelectExistProfitCode);
                // The unnamed sixth entry makes a sixth field acceptable. It is read and stored
                // under the key "", but entries with an empty key are skipped by the column check
                // and never written to the matrix.
                callaza_l_alStruct.Add("");
                callaza_l_alStruct.Add("");
                callaza_l_alStruct.Add("");
                callaza_l_alStruct.Add("string");
                callaza_l_alStruct.Add(false);
                callaza_l_alStruct.Add("");
                callaza_l_alStruct.Add("");
                // When an indicator is configured, it must exist according to query 15; if not,
                // message _04 names it and the import stops.
                if (callaza_l_bActive && callaza_l_sIndicator != "")
                {
                    string callaza_l_sSelect = callaza_i_sSelectExistIndicator.Replace("callaza_parameter", callaza_l_sIndicator.Replace("'", "''"));
                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect) == "")
                    {
                        callaza_l_bActive = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavkyMzdy_04");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par%", callaza_l_sIndicator);
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                if (callaza_l_bActive)
                {
                    // Checks that every named column is visible and editable before the file is
                    // read.
                    callaza_l_bActive = CALLAZA_m_VerifyColumns(callaza_l_sboMatrix, callaza_l_alStruct, callaza_l_iRowItemProperties);
                }
                StringCollection callaza_l_scDataLines = null;
                string callaza_l_sStatusMessage = "";
                if (callaza_l_bActive)
                {
                    // The status text starts as message _01 followed by the file name and a space;
                    // it is extended with a row counter further down.
                    callaza_l_sStatusMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavkyMzdy_01");
                    callaza_l_sStatusMessage = callaza_l_sStatusMessage + callaza_a_sFile + " ";
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_l_sStatusMessage, BoMessageTime.bmt_Medium, false);

                    callaza_l_scDataLines = CALLAZA_m_ReadDataLinesFromFile(callaza_a_sPathFile, callaza_l_bHeadRow);
                    // A file with no data lines, after any header line is skipped, stops the
                    // import with message _02.
                    if (callaza_l_scDataLines.Count == 0)
                    {
                        callaza_l_bActive = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavkyMzdy_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                ArrayList callaza_l_alDataRows = new ArrayList();
                if (callaza_l_bActive)
                {
                    // Zero-based count of data lines, used only to report file line numbers in
                    // messages.
                    int callaza_l_iLine = 0;
                    bool callaza_l_bCancel = false;
                    foreach (string callaza_l_sLine in callaza_l_scDataLines)
                    {
                        // Returns null for a line that fails; callaza_l_bCancel reports whether
                        // the user chose to stop the whole check.
                        System.Collections.Hashtable callaza_l_Row = CALLAZA_m_ConvertDataLineToStruct(callaza_l_sLine, callaza_l_iLine, callaza_l_bHeadRow, ref callaza_l_alStruct, callaza_l_iRowItemProperties, out callaza_l_bCancel);
                        if (callaza_l_Row != null)
                        {
                            callaza_l_alDataRows.Add(callaza_l_Row);
                        }
                        callaza_l_iLine++;
                        if (callaza_l_bCancel)
                        {
                            break;
                        }
                    }
                    // All or nothing: if any line was rejected, skipped for having one field (a
                    // blank line included), or left unchecked after a cancel, no row is written
                    // and message _05 is shown.
                    if (callaza_l_alDataRows.Count != callaza_l_scDataLines.Count)
                    {
                        callaza_l_bActive = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavkyMzdy_05");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                if (callaza_l_bActive)
                {
                    // Today's date in the form the business layer uses for SAP fields; it fills
                    // the four date items of the header.
                    string callaza_l_sDate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP();
                    int callaza_l_iMemo = 0;
                    // The new memo number is one more than the number before the first dot of the
                    // earlier memo. For example, "3. ...MZDY_05" gives 4. With no earlier memo, no
                    // dot, or text that does not parse, it is 1.
                    if (callaza_a_sMemo != "" && callaza_a_sMemo.IndexOf(".") > 0)
                    {
                        try
                        {
                            callaza_l_iMemo = CALLAZA_m_ParseInt(callaza_a_sMemo.Substring(0, callaza_a_sMemo.IndexOf(".")));
                        }
                        catch
                        {
                            callaza_l_iMemo = 0;
                        }
                    }
                    callaza_l_iMemo++;
                    // The memo is the number, the _03 text and the file name. Longer than 50
                    // characters is rejected, and %par% reports the excess: for example, 57
                    // characters gives 7.
                    string callaza_l_sMemo = callaza_l_iMemo.ToString() + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavkyMzdy_03") + callaza_a_sFile;
                    if (callaza_l_sMemo.Length > 50)
                    {
                        callaza_l_bActive = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavkyMzdy_06");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par%", (callaza_l_sMemo.Length - 50).ToString());
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                    if (callaza_l_bActive)
                    {
                        // callaza_l_bFreeze records that the form is frozen, so the catch block
                        // knows it must unfreeze it.
                        callaza_a_sboForm.Freeze(true);
                        callaza_l_bFreeze = true;
                        // The same current date is written into items "6", "102", "97" and "1000".
                        // Item "10" gets the memo and "93" the indicator.
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "6", callaza_l_sDate);
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "102", callaza_l_sDate);
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "97", callaza_l_sDate);
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "1000", callaza_l_sDate);
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "10", callaza_l_sMemo);
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "93", callaza_l_sIndicator);
                    }
                }
                if (callaza_l_bActive)
                {
                    // "#" is later replaced by the current row index. For example, it yields "<_01
                    // text>MZDY_05 4/12".
                    callaza_l_sStatusMessage = callaza_l_sStatusMessage + "#/" + callaza_l_alDataRows.Count.ToString();
                    string callaza_l_sValue;
                    bool callaza_l_bSetValue = false;
                    // The first data row goes into the matrix row whose index equals the current
                    // RowCount. The entry was checked to hold a single blank line, so that line is
                    // filled first.
                    int callaza_l_iRows = callaza_l_sboMatrix.RowCount;
                    for (int i = 0; i < callaza_l_alDataRows.Count; i++)
                    {
                        Hashtable callaza_l_hsRow = (Hashtable)callaza_l_alDataRows[i];
                        // Only named entries are written, each into its column UID taken from the
                        // next slot.
                        for (int c = 0; c < callaza_l_alStruct.Count; c += callaza_l_iRowItemProperties)
                        {
                            if (callaza_l_alStruct[c].ToString() != "")
                            {
                                callaza_l_bSetValue = true;
                                // A Debit or Credit value of "0" is left unset, so each line gets
                                // only the side that holds an amount.
                                if (callaza_l_alStruct[c].ToString() == "Debit" || callaza_l_alStruct[c].ToString() == "Credit")
                                { if ((string)callaza_l_hsRow[callaza_l_alStruct[c].ToString()] == "0") { callaza_l_bSetValue = false; } }
                                if (callaza_l_bSetValue)
                                {
                                    CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_alStruct[c + 1].ToString(), callaza_l_iRows, (string)callaza_l_hsRow[callaza_l_alStruct[c].ToString()]);
                                }
                            }
                        }
                        callaza_l_sValue = callaza_l_sStatusMessage.Replace("#", callaza_l_iRows.ToString());
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_l_sValue, BoMessageTime.bmt_Medium, false);
                        callaza_l_iRows++;
                    }
                    // Unfreezes and redraws once after all rows are written; the flag is cleared
                    // so the catch block does not repeat this.
                    callaza_a_sboForm.Freeze(false);
                    callaza_a_sboForm.Update();
                    callaza_l_bFreeze = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure during the import ends here. The form is unfrozen if needed, and the
                // exception text is shown rather than thrown.
                if (callaza_l_bFreeze)
                {
                    callaza_a_sboForm.Freeze(false);
                    callaza_a_sboForm.Update();
                }
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Walks the layout list by entry. Every named entry's matrix column must be visible and
        /// editable.
        /// </summary>
        private bool CALLAZA_m_VerifyColumns(SAPbouiCOM.Matrix callaza_a_sboMatrix, ArrayList callaza_a_alStruct, int callaza_a_iRowItemProperties)
        {
            bool _functionReturnValue = false;
            try
            {
                string callaza_l_sErrMsg = "";
                SAPbouiCOM.Columns callaza_l_sboColumns = callaza_a_sboMatrix.Columns;
                for (int i = 0; i < callaza_a_alStruct.Count; i += callaza_a_iRowItemProperties)
                {
                    if (callaza_a_alStruct[i].ToString() != "")
                    {
                        SAPbouiCOM.Column callaza_l_sboColumn = callaza_l_sboColumns.Item(callaza_a_alStruct[i + 1].ToString());
                        if (callaza_l_sboColumn.Visible == false || callaza_l_sboColumn.Editable == false)
                        {
                            // Captions of failing columns are collected with ", " after each one.
                            callaza_l_sErrMsg = callaza_l_sErrMsg + callaza_l_sboColumn.TitleObject.Caption + ", ";
                        }
                    }
                }
                if (callaza_l_sErrMsg != "")
                {
                    // Drops the final ", ". For example, "Debit, Credit, " becomes "Debit,
                    // Credit", shown under message _01.
                    callaza_l_sErrMsg = callaza_l_sErrMsg.Substring(0, callaza_l_sErrMsg.Length - 2);
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VerifyColumns_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg + Environment.NewLine + callaza_l_sErrMsg;
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    _functionReturnValue = true;
                }
                return _functionReturnValue;
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_VerifyColumns :: " + ex.Message);
            }
        }
        /// <summary>
        /// Reads the file with the system default encoding and returns one string per data line.
        /// </summary>
        private StringCollection CALLAZA_m_ReadDataLinesFromFile(string callaza_a_sPathFile, bool callaza_a_bHeadRow)
        {
            StringCollection callaza_l_scDataLines = new StringCollection();
            try
            {
                using (StreamReader sr = new StreamReader(callaza_a_sPathFile, Encoding.Default))
                {
                    // The counter starts at 0 when a header line is expected, so only the first
                    // line is skipped; starting at 1 keeps every line.
                    int callaza_l_iLines = (callaza_a_bHeadRow == true) ? 0 : 1;
                    string callaza_l_sLine;
                    while ((callaza_l_sLine = sr.ReadLine()) != null)
                    {
                        if (callaza_l_iLines > 0)
                        {
                            // Every double quote is removed, so quoting does not protect a ';'
                            // inside a field from the split that follows.
                            callaza_l_sLine = callaza_l_sLine.Replace("\"", "");
                            callaza_l_scDataLines.Add(callaza_l_sLine);
                        }
                        callaza_l_iLines++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any read error is rethrown as FileNotFoundException with the path appended; the
                // import's catch block shows it.
                throw new FileNotFoundException(ex.Message + " " + callaza_a_sPathFile);
            }
            return callaza_l_scDataLines;
        }
        /// <summary>
        /// Splits one CSV line into a key-to-value table by the layout list. Any failing field
        /// leads to a message and a null result. callaza_a_bCancel tells the caller whether the
        /// user chose to stop.
        /// </summary>
        private System.Collections.Hashtable CALLAZA_m_ConvertDataLineToStruct(string callaza_a_sLine, int callaza_a_iLine, bool callaza_a_bHeadRow, ref ArrayList callaza_a_alStruct, int callaza_a_iRowItemProperties, out bool callaza_a_bCancel)
        {
            System.Collections.Hashtable callaza_l_hsRow = new System.Collections.Hashtable();
            callaza_a_bCancel = false;
            try
            {
                string[] callaza_l_sCutDatas = callaza_a_sLine.Split(new char[] { ';' });
                bool callaza_l_bInclude;
                string callaza_l_sErrMsg = "";
                // Message _01 must hold at least six ';'-separated parts: two button captions,
                // then the labels for the row, the value, the not-inserted case and the not-found
                // case.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ConvertDataLineToStruct_01");
                string[] callaza_l_sParam = callaza_i_sErrMsg.Split(new char[] { ';' });
                string callaza_l_sButton1 = callaza_l_sParam[0].Replace("#", "&");
                string callaza_l_sButton2 = callaza_l_sParam[1].Replace("#", "&");
                string callaza_l_sErrorRow = callaza_l_sParam[2];
                string callaza_l_sErrorRowValue = callaza_l_sParam[3];
                string callaza_l_sErrorRowNoInsert = callaza_l_sParam[4];
                string callaza_l_sErrorRowNoExist = callaza_l_sParam[5];
                // A line without any ';' yields at most one field and is skipped silently with
                // null. The caller's count check then rejects the import.
                if (callaza_l_sCutDatas.Length == 0 || callaza_l_sCutDatas.Length == 1)
                {
                    return null;
                }
                // The field count must equal the number of layout entries, or be one more so that
                // a trailing ';' is allowed. For example, with 42 slots and 7 per entry that is 6
                // or 7 fields.
                if (callaza_l_sCutDatas.Length == (callaza_a_alStruct.Count / callaza_a_iRowItemProperties) || callaza_l_sCutDatas.Length == (callaza_a_alStruct.Count / callaza_a_iRowItemProperties) + 1)
                {
                    //OK
                }
                else
                {
                    callaza_l_sErrMsg = callaza_l_sErrMsg + callaza_l_sErrorRow + ":" + (callaza_a_iLine + ((callaza_a_bHeadRow) ? 2 : 1)).ToString() + "|" + callaza_a_sLine + "| ";
                    callaza_l_sErrMsg = callaza_l_sErrMsg + " (" + callaza_l_sErrorRowValue + ")";
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg, 1, "", "", "");
                    return null;
                }
                // i indexes the CSV fields and c the first slot of the matching layout entry; they
                // advance together.
                for (int i = 0, c = 0; c < callaza_a_alStruct.Count; i++, c += callaza_a_iRowItemProperties)
                {
                    callaza_l_bInclude = true;
                    // Values are trimmed before any type handling, so a field of only spaces
                    // counts as empty.
                    string callaza_l_sValue = callaza_l_sCutDatas[i].Trim();
                    switch (callaza_a_alStruct[c + 3].ToString())
                    {
                        case "string":
                            // Only "string" entries marked required reject an empty value; in this
                            // layout that is Account alone.
                            if ((bool)callaza_a_alStruct[c + 4] == true)
                            {
                                callaza_l_bInclude = (callaza_l_sValue != "");
                                if (callaza_l_bInclude == false)
                                {
                                    if (callaza_l_sErrMsg == "")
                                    {
                                        // The row prefix with the line number and raw line is
                                        // added once, before the first failing field of that line.
                                        callaza_l_sErrMsg = callaza_l_sErrMsg + callaza_l_sErrorRow + ":" + (callaza_a_iLine + ((callaza_a_bHeadRow) ? 2 : 1)).ToString() + "|" + callaza_a_sLine + "| ";
                                    }
                                    callaza_l_sErrMsg = callaza_l_sErrMsg + callaza_a_alStruct[c + 2].ToString() + " (" + callaza_l_sErrorRowValue + "), ";
                                }
                            }
                            break;
                        case "decimal":
                            // Spaces are removed and a comma becomes a dot, so "1 234,50" becomes
                            // "1234.50". A value that parses to zero becomes "0"; any other value
                            // is converted to the SAP number form.
                            callaza_l_sValue = callaza_l_sValue.Replace(" ", "");
                            callaza_l_sValue = callaza_l_sValue.Replace(",", ".");
                            if (CALLAZA_m_ParseDecimal(callaza_l_sValue) == 0)
                            {
                                callaza_l_sValue = "0";
                            }
                            else
                            {
                                callaza_l_sValue = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_sValue);
                            }
                            break;
                    }
                    // The replace rule has the form "<from>callaza_parameter<to>". Every
                    // occurrence of <from> in the value is replaced by <to>. For example,
                    // "521callaza_parameter5210" turns "521000" into "5210000". The rule must
                    // contain the marker; otherwise IndexOf returns -1 and Substring throws, which
                    // aborts the import.
                    if (callaza_l_bInclude == true && callaza_a_alStruct[c + 5].ToString() != "")
                    {
                        string callaza_l_sFrom = callaza_a_alStruct[c + 5].ToString();
                        string callaza_l_sReplace1 = callaza_l_sFrom.Substring(0, callaza_l_sFrom.IndexOf("callaza_parameter"));
                        string callaza_l_sReplace2 = callaza_l_sFrom.Substring((callaza_l_sReplace1 + "callaza_parameter").Length);
                        callaza_l_sValue = callaza_l_sValue.Replace(callaza_l_sReplace1, callaza_l_sReplace2);
                    }
                    // The existence query runs only for a non-empty value, so an empty optional
                    // ProfitCode passes without a database lookup.
                    if (callaza_l_bInclude == true && callaza_a_alStruct[c + 6].ToString() != "" && callaza_l_sValue != "")
                    {
                        string callaza_l_sSelect = callaza_a_alStruct[c + 6].ToString().Replace("callaza_parameter", callaza_l_sValue.Replace("'", "''"));
                        callaza_l_bInclude = (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect) != "");
                        if (callaza_l_bInclude == false)
                        {
                            if (callaza_l_sErrMsg == "")
                            {
                                callaza_l_sErrMsg = callaza_l_sErrMsg + callaza_l_sErrorRow + ":" + (callaza_a_iLine + ((callaza_a_bHeadRow) ? 2 : 1)).ToString() + "|" + callaza_a_sLine + "| ";
                            }
                            callaza_l_sErrMsg = callaza_l_sErrMsg + callaza_a_alStruct[c + 2].ToString() + " (" + callaza_l_sErrorRowNoExist + "), ";
                        }
                    }
                    // A rejected field is left out of the table, which makes the count check below
                    // fail for the whole line.
                    if (callaza_l_bInclude == false)
                    {
                        continue;
                    }
                    // Keys must be distinct: Hashtable.Add throws on a repeated key.
                    callaza_l_hsRow.Add(callaza_a_alStruct[c].ToString(), callaza_l_sValue);
                }
                // A table with fewer keys than layout entries means some field was rejected, and
                // the line is discarded.
                if (callaza_l_hsRow.Count != (callaza_a_alStruct.Count / callaza_a_iRowItemProperties))
                {
                    if (callaza_l_sErrMsg != "")
                    {
                        callaza_l_sErrMsg = callaza_l_sErrMsg.Substring(0, callaza_l_sErrMsg.Length - 2);
                        // Two-button prompt with the collected errors, trailing ", " removed.
                        // Choosing the second button sets cancel, and the caller stops checking
                        // further lines.
                        callaza_a_bCancel = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg, 1, callaza_l_sButton1, callaza_l_sButton2, "") == 2);
                    }
                    return null;
                }
                return callaza_l_hsRow;
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_ConvertDataLineToStruct :: " + ex.Message);
            }
        }


        private void CALLAZA_m_CreateSEPAtransButton(ref SAPbouiCOM.ItemEvent pVal)
        {
            SAPbouiCOM.Form callaza_l_sboForm = null;
            SAPbouiCOM.Item callaza_l_sboitemNew = null;
            SAPbouiCOM.Button callaza_l_sboNewButton = null;
            bool callaza_l_bFreeze = false;
            try
            {
                string callaza_l_sVersion = base.CALLAZA_p_SboCompany.Version.ToString();
                callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                // The form is frozen while the button is placed; finally always unfreezes it and
                // releases the COM objects taken here.
                callaza_l_sboForm.Freeze(true);
                callaza_l_bFreeze = true;
                callaza_l_sboitemNew = callaza_l_sboForm.Items.Add("CALLAZA_BFST", SAPbouiCOM.BoFormItemTypes.it_BUTTON);
                callaza_l_sboitemNew.Top = callaza_l_sboForm.Items.Item("1320000037").Top;
                callaza_l_sboitemNew.Width = 120;
                // The button is placed left of item 1320000037, with the same gap that lies
                // between that item and 10000029. For example, Left 300, Width 80 and the other
                // item at Left 385 give a gap of 5 and Left 300 - 5 - 120 = 175.
                int callaza_l_iGap = callaza_l_sboForm.Items.Item("10000029").Left - callaza_l_sboForm.Items.Item("1320000037").Left - callaza_l_sboForm.Items.Item("1320000037").Width;
                callaza_l_sboitemNew.Left = callaza_l_sboForm.Items.Item("1320000037").Left - callaza_l_iGap - callaza_l_sboitemNew.Width;
                callaza_l_sboitemNew.Height = callaza_l_sboForm.Items.Item("1320000037").Height;
                callaza_l_sboNewButton = (SAPbouiCOM.Button)callaza_l_sboitemNew.Specific;
                // The caption comes from key _01, looked up under this form's name.
                callaza_l_sboNewButton.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_fromSEPAtrans_01");
            }
            finally
            {
                if (callaza_l_bFreeze)
                {
                    callaza_l_sboForm.Freeze(false);
                }
                // Each COM wrapper is released explicitly and the local is set to null; the form
                // itself is released last.
                if (callaza_l_sboNewButton != null)
                {
                    if (Marshal.IsComObject(callaza_l_sboNewButton)) Marshal.ReleaseComObject(callaza_l_sboNewButton);
                    callaza_l_sboNewButton = null;
                }
                if (callaza_l_sboitemNew != null)
                {
                    if (Marshal.IsComObject(callaza_l_sboitemNew)) Marshal.ReleaseComObject(callaza_l_sboitemNew);
                    callaza_l_sboitemNew = null;
                }
                if (callaza_l_sboForm != null)
                {
                    if (Marshal.IsComObject(callaza_l_sboForm)) Marshal.ReleaseComObject(callaza_l_sboForm);
                    callaza_l_sboForm = null;
                }
            }
        }
        /// <summary>
        /// Runs on the thread started by the press handler. It only launches the program and does
        /// not wait for it to exit.
        /// </summary>
        private void m_ThreadSEPAtrans()
        {
            try
            {
                string callaza_l_sPath = this.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnStartUpPath + "fromSEPAtrans.exe";
                System.Diagnostics.Process callaza_l_Process = new System.Diagnostics.Process();
                callaza_l_Process.StartInfo.FileName = callaza_l_sPath;
                callaza_l_Process.Start();
            }
            catch (System.Exception ex)
            { this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", ""); }
        }


        //*******************************************
        //  OVERENIE OBCHODNEHO PARTNERA NA VEREJNOM ZOZNAME
        //*******************************************
        //*******************************************
        //  CREATE BUTTON FOR IBAN ADD TO DFL_IBAN
        private void m_CreateButtonOverIBAN(ref SAPbouiCOM.ItemEvent pVal)
        {
            // Adds the verify button on form 134 in the same spot the import button uses on form
            // 392: continuing the spacing of items "1" and "2", 100 wide.
            SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            try
            {
                // Items.Item throws for a missing UID. The verify button is added only when
                // neither CALLAZA_BOBULV nor CALLAZA_BOBUKB is already on the form, so it is never
                // created twice.
                bool callaza_l_bNoFind = false;
                try
                {
                    SAPbouiCOM.Item callaza_l_sboItem = callaza_l_sboForm.Items.Item("CALLAZA_BOBULV");
                    string callaza_l_sUID = callaza_l_sboItem.UniqueID;
                }
                catch
                {
                    try
                    {
                        SAPbouiCOM.Item callaza_l_sboItem = callaza_l_sboForm.Items.Item("CALLAZA_BOBUKB");
                        string callaza_l_sUID = callaza_l_sboItem.UniqueID;
                    }
                    catch
                    {
                        callaza_l_bNoFind = true;
                    }
                }
                // Only reached when both lookups threw, that is, when neither button is on the
                // form.
                if (callaza_l_bNoFind)
                {
                    callaza_l_sboForm.Freeze(true);
                    SAPbouiCOM.Item callaza_l_sboBTL = callaza_l_sboForm.Items.Add("CALLAZA_BOBULV", SAPbouiCOM.BoFormItemTypes.it_BUTTON);
                    callaza_l_sboBTL.Top = callaza_l_sboForm.Items.Item("1").Top;
                    callaza_l_sboBTL.Left = callaza_l_sboForm.Items.Item("2").Left + callaza_l_sboForm.Items.Item("2").Left - callaza_l_sboForm.Items.Item("1").Left;
                    callaza_l_sboBTL.Width = 100;
                    callaza_l_sboBTL.Height = callaza_l_sboForm.Items.Item("1").Height;
                    ((SAPbouiCOM.Button)callaza_l_sboBTL.Specific).Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_CreateButtonOverIBAN_01");
                    // Besides the caption, the item's Description is set from key _02.
                    callaza_l_sboBTL.Description = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_CreateButtonOverIBAN_02");
                    callaza_l_sboForm.Freeze(false);
                }
            }
            catch
            { }
        }


        /// <summary>
        /// Checks the partner's IBANs against a public search service by VAT ID and writes the
        /// verified or not-verified state back through SQL. It can also fetch and store an OUD
        /// account.
        /// </summary>
        private void m_HandleForm134_BOVBU(ref SAPbouiCOM.ItemEvent pVal)
        {
            SAPbouiCOM.Form callaza_l_sboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            System.Data.DataTable callaza_l_dtbRecord = null;
            try
            {
                // The partner code is read from item "5" with single quotes doubled, because it is
                // pasted into the query text.
                string callaza_l_sCardCode = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(callaza_l_sboForm, "5").ToString().Replace("'", "''");
                // _sSelectOVBU must return one row per IBAN, with the partner's header columns
                // repeated on each row; the code reads those header values from row 0.
                string callaza_l_sSelect = _sSelectOVBU.Replace("callaza_parameter(CardCode)", callaza_l_sCardCode);
                callaza_l_dtbRecord = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);
                bool callaza_l_bOverit = false;
                ArrayList callaza_l_alIBAN = new ArrayList();
                ArrayList callaza_l_alIBANNoSpace = new ArrayList();
                string callaza_l_sICDPH = "";
                string callaza_l_sIBANOUD = "";
                bool callaza_l_bDFLIBAN = false;
                // When U_CALLAZA_AKTD is "Y" in the main settings, only partners whose validFor is
                // "Y" are checked.
                bool callaza_l_bDatovanieOverenia = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaMain("U_CALLAZA_AKTD") == "Y";
                // Verification applies only to a supplier ('S'). When dated verification
                // (U_CALLAZA_AKTD = "Y") is on, the partner must also be valid. The VAT ID must
                // start with "SK".
                if (callaza_l_dtbRecord != null && callaza_l_dtbRecord.Rows.Count > 0 && callaza_l_dtbRecord.Rows[0]["CardType"].ToString() == "S")
                {
                    if (callaza_l_bDatovanieOverenia == false || (callaza_l_bDatovanieOverenia == true && callaza_l_dtbRecord.Rows[0]["validFor"].ToString() == "Y"))
                    {
                        if (callaza_l_dtbRecord.Rows[0]["LicTradNum"].ToString().Length >= 2 && callaza_l_dtbRecord.Rows[0]["LicTradNum"].ToString().Substring(0, 2) == "SK")
                        {
                            callaza_l_sICDPH = callaza_l_dtbRecord.Rows[0]["LicTradNum"].ToString();
                            callaza_l_bDFLIBAN = (callaza_l_dtbRecord.Rows[0]["U_CALLAZA_DFLBU"].ToString() == "Y") ? true : false;
                            // Every row with a non-blank IBAN is sorted into either the OUD slot
                            // or the list to verify.
                            foreach (System.Data.DataRow callaza_l_dtbRow in callaza_l_dtbRecord.Rows)
                            {
                                if (callaza_l_dtbRow["IBAN"].ToString().Trim() != "")
                                {
                                    // An OUD row is never verified; its IBAN is kept in the OUD
                                    // slot, and a later OUD row overwrites an earlier one.
                                    if (callaza_l_dtbRow["U_CALLAZA_TYPU"].ToString().Trim() == "OUD")
                                    {
                                        callaza_l_sIBANOUD = callaza_l_dtbRow["IBAN"].ToString().Trim();
                                    }
                                    else if ((callaza_l_bDFLIBAN && callaza_l_dtbRow["IBAN"].ToString().Trim() == callaza_l_dtbRow["DflIBAN"].ToString().Trim() && callaza_l_dtbRow["U_CALLAZA_MOV"].ToString() != "N") ||
                                             (callaza_l_dtbRow["U_CALLAZA_MOV"].ToString() == "Y" || (!callaza_l_bDFLIBAN && callaza_l_dtbRow["U_CALLAZA_MOV"].ToString() != "N")))
                                    {
                                        // Selection rule: U_CALLAZA_MOV "Y" always includes the
                                        // IBAN and "N" never does. Any other value includes it
                                        // when the U_CALLAZA_DFLBU switch is off, but only the
                                        // default IBAN (DflIBAN) when the switch is on.
                                        callaza_l_alIBAN.Add(callaza_l_dtbRow["IBAN"].ToString().Trim().Replace("'", "''"));
                                        // Two parallel lists: one quoted for SQL, one with spaces
                                        // removed for matching the service's data. Index i refers
                                        // to the same IBAN in both.
                                        callaza_l_alIBANNoSpace.Add(callaza_l_dtbRow["IBAN"].ToString().Trim().Replace(" ", ""));
                                    }
                                }
                            }
                            callaza_l_bOverit = (callaza_l_alIBAN.Count > 0) ? true : false;
                        }
                    }
                }
                //vyhodenie ak pohyb uctovania je N
                if (callaza_l_dtbRecord.Select("U_CALLAZA_MOV='N'").GetLength(0) > 0)
                {
                    string callaza_l_sIBAN = "";
                    foreach (System.Data.DataRow callaza_l_dtrRow in callaza_l_dtbRecord.Rows)
                    {
                        callaza_l_sIBAN = callaza_l_sIBAN + "'" + callaza_l_dtrRow["IBAN"].ToString().Replace("'", "''") + "',";
                    }
                    callaza_l_sIBAN = callaza_l_sIBAN.Substring(0, callaza_l_sIBAN.Length - 1);
                    callaza_l_sSelect = _sUpdateOVBUX.Replace("callaza_parameter(CardCode)", callaza_l_sCardCode);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(IBAN)", callaza_l_sIBAN);
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect, ref callaza_i_sErrMsg))
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                if (callaza_l_bOverit)
                {
                    // U_CALLAZA_DOV is compared as yyyyMMdd text. If it equals today's date,
                    // message _03 is shown and the service is not called again.
                    string callaza_l_sDatumOverenia = callaza_l_dtbRecord.Rows[0]["U_CALLAZA_DOV"].ToString();
                    if (callaza_l_sDatumOverenia != "")
                    {
                        if (callaza_l_sDatumOverenia == System.DateTime.Now.ToString("yyyyMMdd"))
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_HandleForm134_BOVBU_03");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            return;
                        }
                    }
                    string callaza_l_sItemUID = pVal.ItemUID;
                    try
                    {
                        // The pressed button is disabled during the web call and re-enabled in
                        // finally, whatever the outcome.
                        callaza_l_sboForm.Items.Item(callaza_l_sItemUID).Enabled = false;
                        // The partner rows are released before the variable is reused for the
                        // service result.
                        CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_dtbRecord);
                        try
                        {
                            // The register is searched by the partner's VAT ID, and the result is
                            // read from the "data" element.
                            // The register's search service: the setting CALLAZA_FS_API_SERVER, by default this machine.
                            string callaza_l_sRequestURIParams = "?page=1&column=ic_dph&search=(ICDPH)";
                            callaza_l_sRequestURIParams = callaza_l_sRequestURIParams.Replace("(ICDPH)", callaza_l_sICDPH);
                            callaza_l_dtbRecord = CALLAZA_p_Bussiness.m_CallWebServiceGET(Environment.GetEnvironmentVariable("CALLAZA_FS_API_SERVER") ?? "http://localhost:8180/api/data/", "ds_dph_iban/search", callaza_l_sRequestURIParams,
                                                                                  "root", "data", ref callaza_i_sErrMsg);
                            string callaza_l_sIbanOver = "";
                            string callaza_l_sIbanNoOver = "";
                            int callaza_l_iPocetOver = 0;
                            int callaza_l_iPocetNoOver = 0;
                            bool callaza_l_bOK = true;
                            // An empty error text means the call worked, even if no rows came
                            // back.
                            if (callaza_i_sErrMsg == "")
                            {
                                if (callaza_l_dtbRecord != null && callaza_l_dtbRecord.Rows.Count > 0)
                                {
                                    string callaza_l_sIBAN;
                                    string callaza_l_sIBANNoSpace;
                                    for (int i = 0; i < callaza_l_alIBAN.Count; i++)
                                    {
                                        callaza_l_sIBAN = callaza_l_alIBAN[i].ToString();
                                        callaza_l_sIBANNoSpace = callaza_l_alIBANNoSpace[i].ToString();
                                        // Each IBAN, spaces removed, counts as verified only if a
                                        // row of the result has exactly that value in its "iban"
                                        // column.
                                        if (callaza_l_dtbRecord.Select("iban='" + callaza_l_sIBANNoSpace + "'").Length > 0)
                                        {
                                            callaza_l_sIbanOver = callaza_l_sIbanOver + "'" + callaza_l_sIBAN + "',";
                                            callaza_l_iPocetOver++;
                                        }
                                        else
                                        {
                                            callaza_l_sIbanNoOver = callaza_l_sIbanNoOver + "'" + callaza_l_sIBAN + "',";
                                            callaza_l_iPocetNoOver++;
                                        }
                                    }
                                }
                                else
                                {
                                    // A successful call with no rows marks every candidate IBAN as
                                    // not verified.
                                    foreach (string callaza_l_sIBAN in callaza_l_alIBAN)
                                    {
                                        callaza_l_sIbanNoOver = callaza_l_sIbanNoOver + "'" + callaza_l_sIBAN + "',";
                                    }
                                    callaza_l_iPocetNoOver = callaza_l_alIBAN.Count;
                                }
                            }
                            else if (callaza_i_sErrMsg.IndexOf("(404)") > -1)
                            {
                                // An error text containing "(404)" is treated like an empty
                                // result: every IBAN is not verified and the updates still run.
                                foreach (string callaza_l_sIBAN in callaza_l_alIBAN)
                                {
                                    callaza_l_sIbanNoOver = callaza_l_sIbanNoOver + "'" + callaza_l_sIBAN + "',";
                                }
                                callaza_l_iPocetNoOver = callaza_l_alIBAN.Count;
                            }
                            else
                            {
                                // Any other error stops the updates; only the message is shown.
                                callaza_l_bOK = false;
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                            if (callaza_l_bOK)
                            {
                                //byt nachdzany
                                if (callaza_l_sIbanOver != "")
                                {
                                    // The trailing comma is dropped, so the list becomes 'A','B'
                                    // for the IN-style placeholder.
                                    callaza_l_sIbanOver = callaza_l_sIbanOver.Substring(0, callaza_l_sIbanOver.Length - 1);
                                    callaza_l_sSelect = _sUpdateOVBU.Replace("callaza_parameter(CardCode)", callaza_l_sCardCode);
                                    // Found IBANs are written with the verified marker "Y". The
                                    // type placeholder gets an empty string.
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(OVER)", "Y");
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(IBAN)", callaza_l_sIbanOver);
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(TYPU)", "");
                                    callaza_l_bOK = CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect, ref callaza_i_sErrMsg);
                                    if (!callaza_l_bOK)
                                    {
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    }
                                }
                                //nebyt nachdzany
                                if (callaza_l_sIbanNoOver != "")
                                {
                                    callaza_l_sIbanNoOver = callaza_l_sIbanNoOver.Substring(0, callaza_l_sIbanNoOver.Length - 1);
                                    callaza_l_sSelect = _sUpdateOVBU.Replace("callaza_parameter(CardCode)", callaza_l_sCardCode);
                                    // IBANs that were not found get "N" through the same update
                                    // template.
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(OVER)", "N");
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(IBAN)", callaza_l_sIbanNoOver);
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter(TYPU)", "");
                                    callaza_l_bOK = CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect, ref callaza_i_sErrMsg);
                                    if (!callaza_l_bOK)
                                    {
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    }
                                }

                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_HandleForm134_BOVBU_02");
                                // The summary gives the total, verified and not verified counts.
                                // For example, 3 IBANs with 2 found give 3, 2 and 1.
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_alIBAN.Count.ToString());
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_l_iPocetOver.ToString());
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", callaza_l_iPocetNoOver.ToString());
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                                // The OUD register is queried only when no IBAN was verified, no
                                // OUD account is stored yet, and U_CALLAZA_DOUD is "Y". It reuses
                                // the same VAT ID search.
                                if (callaza_l_iPocetOver == 0 && callaza_l_sIBANOUD == "" && CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaMain("U_CALLAZA_DOUD") == "Y")
                                {
                                    callaza_l_dtbRecord = CALLAZA_p_Bussiness.m_CallWebServiceGET(Environment.GetEnvironmentVariable("CALLAZA_FS_API_SERVER") ?? "http://localhost:8180/api/data/", "ds_dph_oud/search", callaza_l_sRequestURIParams,
                                                                                          "root", "data", ref callaza_i_sErrMsg);
                                    if (callaza_i_sErrMsg == "")
                                    {
                                        if (callaza_l_dtbRecord != null && callaza_l_dtbRecord.Rows.Count > 0)
                                        {
                                            // Only the first returned row's "iban" is used as the
                                            // OUD account.
                                            callaza_l_sIBANOUD = callaza_l_dtbRecord.Rows[0]["iban"].ToString();
                                            // m_VerifyBankSK8180 must succeed before m_DoplnOUD
                                            // stores the account for the partner; its error text
                                            // is shown otherwise.
                                            if (CALLAZA_p_Bussiness.m_VerifyBankSK8180(out callaza_i_sErrMsg))
                                            {
                                                int callaza_l_iCount = 0;
                                                if (CALLAZA_p_Bussiness.m_DoplnOUD(callaza_l_sCardCode, callaza_l_sIBANOUD, ref callaza_l_iCount, out callaza_i_sErrMsg))
                                                {
                                                    // On success the text is replaced with confirmation
                                                    // _05. Otherwise the error text from m_DoplnOUD
                                                    // stays and is shown below.
                                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_HandleForm134_BOVBU_05");
                                                }
                                                if (callaza_i_sErrMsg != "")
                                                {
                                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                                }
                                            }
                                            else
                                            {
                                                //callaza_i_sErrMsg chyba
                                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (callaza_i_sErrMsg.IndexOf("(404)") > -1)
                                        {
                                            //Nenájdene žiadny IBAN OUD!
                                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_HandleForm134_BOVBU_04");
                                        }
                                        //Iné chyba
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    }
                                }
                            }
                        }
                        catch (System.Exception ex)
                        { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", ""); }
                    }
                    finally
                    { callaza_l_sboForm.Items.Item(callaza_l_sItemUID).Enabled = true; }
                }
                else
                {
                    // No IBAN to verify. The message names the reason by setting: _06 when dated
                    // verification is off, _01 when it is on. %par1% becomes a line break.
                    if (callaza_l_bDatovanieOverenia == false)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_HandleForm134_BOVBU_06");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_HandleForm134_BOVBU_01");
                    }
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", System.Environment.NewLine);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }

            }
            catch
            { }
            finally
            {
                // The last table held by the variable, from the select or a service call, is
                // released on every path, including an early return.
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_dtbRecord);
            }
        }

        /// <summary>
        /// The queries are loaded once, by their index in the form's XML file. Their placeholders
        /// are replaced each time a query is used. callaza_parameter4 in the sender and recipient
        /// queries is replaced here once with CALLAZA_p_CLCEx.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // Template numbers in the XML: 1 to 3, 7, 8 and 11 serve form 170 printing; 4 to 6, 9,
            // 10 and 12 serve form 426; 13 to 15 are import existence checks; 16 is the journal
            // lookup; 17 to 19 are the IBAN check.
            callaza_i_sSelectDoslaPlatba = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectDoslaPlatbaOdosielatel = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectDoslaPlatbaRiadky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectDoslaPlatbaTabulkyDokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 7);
            callaza_i_sSelectDoslaPlatbaRiadkyDokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 8);
            callaza_i_sSelectDoslaPlatbaRiadkyDoklUZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 11);
            callaza_i_sSelectOdoslanaPlatba = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectOdoslanaPlatbaPrijimatel = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectOdoslanaPlatbaRiadky = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectOdoslanaPlatbaTabulkyDokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 9);
            callaza_i_sSelectOdoslanaPlatbaRiadkyDokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 10);
            callaza_i_sSelectOdoslanaPlatbaRiadkyDoklUZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 12);
            callaza_i_sSelectExistAccount = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 13);
            callaza_i_sSelectExistProfitCode = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 14);
            callaza_i_sSelectExistIndicator = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 15);
            callaza_i_sSelectOJDT = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 16);
            // Only the sender and recipient templates hold callaza_parameter4. Replacing it here
            // means later Replace calls need only callaza_parameter1 and callaza_parameter3.
            callaza_i_sSelectDoslaPlatbaOdosielatel = callaza_i_sSelectDoslaPlatbaOdosielatel.Replace("callaza_parameter4", CALLAZA_p_AddOn.CALLAZA_p_CLCEx);
            callaza_i_sSelectOdoslanaPlatbaPrijimatel = callaza_i_sSelectOdoslanaPlatbaPrijimatel.Replace("callaza_parameter4", CALLAZA_p_AddOn.CALLAZA_p_CLCEx);
            // These three templates use named markers such as callaza_parameter(CardCode) and
            // callaza_parameter(IBAN), which m_HandleForm134_BOVBU fills in.
            _sSelectOVBU = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 17);
            _sUpdateOVBU = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 18);
            _sUpdateOVBUX = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 19);
        }
    }
}
