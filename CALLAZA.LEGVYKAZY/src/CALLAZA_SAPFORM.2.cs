/*
 * Adds custom buttons and behaviour to several standard SAP Business One client forms, chosen by
 * FormTypeEx. On form load it places buttons. On a button press it does one of four things: prints
 * payment documents for forms 170 and 426 from SQL templates loaded once in the constructor,
 * imports a semicolon-separated CSV into the journal matrix of form 392, launches an external
 * executable from form 12000004, or checks a partner's IBANs against a remote open-data service
 * from form 134. Templates carry callaza_parameter placeholders that are filled by string Replace
 * after CALLAZA_m_SqlEscape. Handlers share state through instance fields: callaza_i_sTransId and
 * callaza_i_bFindOJDT pass a found journal from the press handler to the activate handler,
 * callaza_i_sPathFile returns a path from a dialog thread, and callaza_i_bThread blocks closing
 * while that dialog is open.
 */
namespace CALLAZA.LEGVYKAZY
{
    using CALLAZA.Base;
    using CALLAZA.Base.Form;
    using SAPbouiCOM;
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    public partial class CALLAZA_SAPFORM : CALLAZA_Form
    {
        /// <summary>
        /// Loads every SQL template by its numeric index from the XML source named by
        /// CALLAZA_p_SqlSourceFileName and stores it in a field. Placeholders stay unresolved until
        /// a handler fills them with values. The method reaches the business object through
        /// CALLAZA_p_AddOn, so it needs callaza_i_clsAddOn to be set first. Indexes are not
        /// sequential by field group: for example, the incoming-payment document rows come from 7,
        /// 8 and 11, and the outgoing ones come from 9, 10 and 12.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            //sqlDoslaPlatba
            callaza_i_sSelectDoslaPlatba = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectDoslaPlatbaOdosielatel = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectDoslaPlatbaRiadky = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectDoslaPlatbaTabulkyDokl = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 7);
            callaza_i_sSelectDoslaPlatbaRiadkyDokl = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 8);
            callaza_i_sSelectDoslaPlatbaRiadkyDoklUZ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 11);
            //sqlOdoslanaPlatba
            callaza_i_sSelectOdoslanaPlatba = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectOdoslanaPlatbaPrijimatel = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectOdoslanaPlatbaRiadky = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectOdoslanaPlatbaTabulkyDokl = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 9);
            callaza_i_sSelectOdoslanaPlatbaRiadkyDokl = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 10);
            callaza_i_sSelectOdoslanaPlatbaRiadkyDoklUZ = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 12);
            //sqlImportMzdy
            callaza_i_sSelectExistAccount = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 13);
            callaza_i_sSelectExistProfitCode = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 14);
            callaza_i_sSelectExistIndicator = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 15);
            callaza_i_sSelectOJDT = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 16);
            //replace parameter4 - CLC
            callaza_i_sSelectDoslaPlatbaOdosielatel = callaza_i_sSelectDoslaPlatbaOdosielatel.Replace("callaza_parameter4", this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx);
            callaza_i_sSelectOdoslanaPlatbaPrijimatel = callaza_i_sSelectOdoslanaPlatbaPrijimatel.Replace("callaza_parameter4", this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx);
            //sqlOVBU
            _sSelectOVBU = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 17);
            _sUpdateOVBU = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 18);
            _sUpdateOVBUX = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 19);
        }

        /// <summary>
        /// Sets the form name, clears the error text, the transfer fields and all template fields
        /// to empty strings, then stores the add-on and loads the templates. The base constructor
        /// receives the add-on cast to the base add-on type. The typed copy kept here is the one
        /// that CALLAZA_p_AddOn returns.
        /// </summary>
        public CALLAZA_SAPFORM(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base((Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_SAPFORM";
            this.callaza_i_sErrMsg = string.Empty;

            this.callaza_i_sTransId = "";
            this.callaza_i_sPath = "";
            this.callaza_i_sPathFile = "";

            callaza_i_sSelectDoslaPlatba = "";
            callaza_i_sSelectDoslaPlatbaOdosielatel = "";
            callaza_i_sSelectDoslaPlatbaRiadky = "";
            callaza_i_sSelectDoslaPlatbaTabulkyDokl = "";
            callaza_i_sSelectDoslaPlatbaRiadkyDokl = "";
            callaza_i_sSelectDoslaPlatbaRiadkyDoklUZ = "";

            callaza_i_sSelectOdoslanaPlatba = "";
            callaza_i_sSelectOdoslanaPlatbaPrijimatel = "";
            callaza_i_sSelectOdoslanaPlatbaRiadky = "";
            callaza_i_sSelectOdoslanaPlatbaTabulkyDokl = "";
            callaza_i_sSelectOdoslanaPlatbaRiadkyDokl = "";
            callaza_i_sSelectOdoslanaPlatbaRiadkyDoklUZ = "";

            callaza_i_sSelectExistAccount = "";
            callaza_i_sSelectExistProfitCode = "";
            callaza_i_sSelectExistIndicator = "";
            callaza_i_sSelectOJDT = "";

            _sSelectOVBU = "";
            _sUpdateOVBU = "";
            _sUpdateOVBUX = "";

            // This assignment must stay before CALLAZA_m_SettingFormSelects. That method reads
            // CALLAZA_p_Bussiness, which goes through CALLAZA_p_AddOn to this field. If the loader
            // ran first, the field would not yet hold the add-on.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            this.CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// Returns the add-on passed to the constructor, typed as this module's CALLAZA_AddOn so
        /// its module-specific members, such as CALLAZA_p_CLCEx and CALLAZA_p_CLCReq, are
        /// reachable.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return this.callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Shortcut to the add-on's business object. Every SQL query, module parameter, settings
        /// lookup and item or matrix setter in this file goes through it.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Dispatches item presses, first on FormTypeEx and then on ItemUID. Print and import
        /// buttons act only in one form mode: OK mode for 170 and 426, ADD mode for 392. Pressing
        /// them in another mode shows a localized message instead. Before any action,
        /// CALLAZA_DEMO.CALLAZA_m_CheckDemo runs first and then CALLAZA_m_EnabledAction. A failed
        /// demo check shows the text it returned in msgDemo. When the switch finishes, the base
        /// handler is called, and it sets BubbleEvent.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            string msgDemo = "";
            string sDocNum, sSeries, sDocType;
            sDocNum = sSeries = sDocType = "";

            string sFormTypeEx = pVal.FormTypeEx;

            switch (sFormTypeEx)
            {
                case "170"://CALLAZA_BTL
                    // Form 170 prints only in OK mode, that is, on a saved document shown
                    // unchanged. DocNum and Series come from the form's ORCT data source, and the
                    // payment type comes from the option buttons. All three values go to the print
                    // routine.
                    if (pVal.ItemUID == "CALLAZA_BTL" && pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
                    {
                        if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out msgDemo))
                        {
                            if (CALLAZA_m_EnabledAction(true))
                            {
                                CALLAZA_m_GetDocNumANDSeries(pVal, out sDocNum, out sSeries);
                                // Returns "C", "S" or "A" depending on which option button is
                                // selected, or "" when none is. The print class receives this
                                // letter unchanged.
                                sDocType = CALLAZA_m_GetDocTypeForm170a426(pVal);
                                //printing
                                CALLAZA_m_PrintPokladnickyDoklad(pVal.FormTypeEx, sDocNum, sDocType, sSeries);
                            }
                        }
                        else
                        {
                            //nie je povolena akcia
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(msgDemo, 1, "", "", "");
                        }
                    }
                    else if (pVal.ItemUID == "CALLAZA_BTL")
                    {
                        //mimo edit, ok
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        // Pressing the button in any mode other than OK only informs the user.
                        // Nothing is printed, and the event still reaches the base handler.
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                    }
                    break;
                // Form 426 runs the same sequence as 170. CALLAZA_m_GetDocNumANDSeries reads OVPM
                // instead of ORCT, and CALLAZA_m_PrintPokladnickyDoklad chooses the expense print
                // class, both because the FormTypeEx passed in is "426".
                case "426":
                    if (pVal.ItemUID == "CALLAZA_BTL" && pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
                    {
                        if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out msgDemo))
                        {
                            if (CALLAZA_m_EnabledAction(true))
                            {
                                CALLAZA_m_GetDocNumANDSeries(pVal, out sDocNum, out sSeries);
                                sDocType = CALLAZA_m_GetDocTypeForm170a426(pVal);
                                //printing
                                CALLAZA_m_PrintPokladnickyDoklad(pVal.FormTypeEx, sDocNum, sDocType, sSeries);
                            }
                        }
                        else
                        {
                            //nie je povolena akcia
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(msgDemo, 1, "", "", "");
                        }
                    }
                    else if (pVal.ItemUID == "CALLAZA_BTL")
                    {
                        //mimo edit, ok
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        // Same message as for 170, but the button caption here is the literal "OK"
                        // rather than CALLAZA_p_MessageOK.
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    }
                    break;
                case "392":
                    // The import button acts only in ADD mode, so the batch always fills a new,
                    // unsaved journal entry.
                    if (pVal.ItemUID == "CALLAZA_BIMP" && pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                    {
                        if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, this.CALLAZA_p_Bussiness, out msgDemo))
                        {
                            if (CALLAZA_m_EnabledAction(true))
                            {
                                //zisti ci je formular spravny...
                                //JDT1
                                SAPbouiCOM.Form sboForm = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                                SAPbouiCOM.DBDataSource dataSourceTable;
                                dataSourceTable = sboForm.DataSources.DBDataSources.Item("JDT1");
                                // Precondition for the import: the JDT1 data source must hold
                                // exactly one row, and that row must have an empty Account. This
                                // means nothing has been entered yet. Any other state shows the
                                // "not empty" message at 247, and no file dialog opens.
                                if (dataSourceTable.Size == 1 && dataSourceTable.GetValue("Account", 0).Trim() == "")
                                {
                                    string sPathFile = this.CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("ImportMzdy", "Path");
                                    // Blocks until the dialog thread finishes. The chosen path is
                                    // then in callaza_i_sPathFile, and it is "" when the user
                                    // cancels or the dialog fails, which skips the whole import.
                                    this.CALLAZA_m_GetFile();
                                    string sFilePath = this.callaza_i_sPathFile;
                                    if (sFilePath != "")
                                    {
                                        bool bNextProperties = false;
                                        string sFile;
                                        // Keeps the text after the last backslash as the file
                                        // name. For example, "C:\in\batch01.csv" gives
                                        // "batch01.csv". A path without a backslash is used as it
                                        // is.
                                        int iIndex = sFilePath.LastIndexOf("\\");
                                        if (iIndex > -1)
                                        {
                                            try
                                            {
                                                sFile = sFilePath.Substring(iIndex + 1);
                                            }
                                            catch
                                            {
                                                sFile = sFilePath;
                                            }
                                        }
                                        else
                                        {
                                            sFile = sFilePath;
                                        }
                                        // Uppercases first so that any spelling of ".csv" is
                                        // removed. Every occurrence of ".CSV" in the name is
                                        // removed, not only the one at the end. So "batch01.csv"
                                        // becomes "BATCH01", and that value serves as the key for
                                        // a duplicate-import search.
                                        sFile = sFile.ToUpper().Replace(".CSV", "");
                                        string sMemo = "";
                                        // Template 16 looks for journals already linked to this
                                        // file name. Any row found means the batch was imported
                                        // before, and the user then chooses how to proceed.
                                        string sSelect = this.callaza_i_sSelectOJDT.Replace("callaza_parameter", CALLAZA_m_SqlEscape(sFile));
                                        System.Data.DataTable tableOJDT = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
                                        if (tableOJDT.Rows.Count > 0)
                                        {
                                            //existuje...
                                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03");
                                            // The localized text is split on ';' into the message
                                            // and three button captions. It must have at least
                                            // four parts, or indexing throws. %par% receives the
                                            // file name, and each '#' in a caption becomes '&'.
                                            string[] sErr = callaza_i_sErrMsg.Split(';');
                                            callaza_i_sErrMsg = sErr[0].Replace("%par%", sFile);
                                            string sBtnYes = sErr[1].Replace("#", "&");
                                            string sBtnNo = sErr[2].Replace("#", "&");
                                            string sBtnCancel = sErr[3].Replace("#", "&");

                                            // Result 1 (first button) leads to the existing
                                            // journal. Result 2 re-imports and keeps the previous
                                            // Memo so numbering continues. Result 3 (third button)
                                            // does nothing, and bNextProperties stays false.
                                            int iResult = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,
                                                3, sBtnYes, sBtnNo, sBtnCancel);
                                            if (iResult == 1)
                                            {
                                               //prejdi na daku pohlad....
                                                callaza_i_sTransId = tableOJDT.Rows[0]["TransId"].ToString();
                                                callaza_i_bFindOJDT = true;
                                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1540");
                                            }
                                            else if (iResult == 2)
                                            {
                                                // Passes the first found row's Memo, so
                                                // CALLAZA_m_ImportDavkyMzdy takes the number before
                                                // its first '.' and adds one. For example, a Memo
                                                // starting "2." yields a new Memo starting "3".
                                                sMemo = tableOJDT.Rows[0]["Memo"].ToString();
                                                bNextProperties = true;
                                            }
                                        }
                                        else
                                        {
                                            // No earlier import exists. sMemo stays "", so the new
                                            // Memo number starts at 1.
                                            bNextProperties = true;
                                        }

                                        if (bNextProperties)
                                        {
                                            this.CALLAZA_m_ImportDavkyMzdy(sboForm, sFilePath, sFile, sMemo);
                                        }
                                    }
                                }
                                else
                                {
                                    //neprazdne...
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_04");
                                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                                }
                            }
                        }
                        else
                        {
                            //nie je povolena akcia
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(msgDemo, 1, "", "", "");
                        }
                    }
                    else if (pVal.ItemUID == "CALLAZA_BIMP")
                    {
                        // Pressing the import button outside ADD mode only shows a localized
                        // message.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                    }
                    break;
                case "12000004":
                    // Form 12000004 has no mode, demo or EnabledAction check. The executable must
                    // exist in the add-on start-up path. It is started from a new STA thread that
                    // is not joined, so this handler returns right away.
                    if (pVal.ItemUID == "CALLAZA_BFST")
                    {
                        try
                        {
                            if (File.Exists(this.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnStartUpPath + "fromSEPAtrans.exe"))
                            {
                                Thread oThr = new Thread(new ThreadStart(this.m_ThreadSEPAtrans));
                                oThr.SetApartmentState(ApartmentState.STA);
                                oThr.Start();
                            }
                            else
                            {
                                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_fromSEPAtrans_02");
                                // Shown when the executable is not found. Exceptions from checking
                                // the file or starting the thread are shown as a message box and
                                // do not propagate.
                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "OK", "", "");
                            }
                        }
                        catch (Exception ex)
                        {
                            this.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                        }
                    }
                    break;
                case "134":
                    // Form 134 handles its button only in OK mode. Other modes pass the press on
                    // to the base handler without any message.
                    if (pVal.ItemUID == "CALLAZA_BOBULV" && pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
                    {
                        this.m_HandleForm134_BOVBU(ref pVal);
                    }
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Runs for item presses in the before-action phase. For form 138 it hands off to
        /// CALLAZA_m_HandleForm138, then always continues to the base handler, which sets
        /// BubbleEvent. No other form type is handled here.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.FormTypeEx == "138")
            {
                this.CALLAZA_m_HandleForm138(pVal);
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Adds buttons when a form loads. Forms 170 and 426 get a print button, each with its own
        /// localized caption. Form 392 gets the import button, 100 wide, but only when module
        /// ImportMzdy is activated. Form 12000004 always gets its button, with no EnabledAction
        /// check. Form 134 gets one only when module OBU is permitted and CALLAZA_p_CLCReq is "SK".
        /// Caption keys are looked up under CALLAZA_p_FormName for 170 and 426, but under
        /// callaza_i_sFormName for 392.
        /// </summary>
        protected override void CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            string sFormTypeEx = pVal.FormTypeEx;
            switch (sFormTypeEx)
            {
                case "170":
                    if (this.CALLAZA_m_EnabledAction(true))
                    {
                        this.CALLAZA_m_CreateTlacButton(pVal, CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_FORM_LOAD_BeforeActionFALSE_02"));
                    }
                    break;
                case "426":
                    if (this.CALLAZA_m_EnabledAction(true))
                    {
                        this.CALLAZA_m_CreateTlacButton(pVal, CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_FORM_LOAD_BeforeActionFALSE_03"));
                    }
                    break;
                case "392":
                    if (this.CALLAZA_m_EnabledAction(true))
                    {
                        if (this.CALLAZA_p_Bussiness.CALLAZA_m_ModulActivated("ImportMzdy"))
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_FORM_LOAD_BeforeActionFALSE_01");
                            this.CALLAZA_m_CreateImportButton(pVal, callaza_i_sErrMsg, 100);
                        }
                    }
                    break;
                case "12000004":
                    this.CALLAZA_m_CreateSEPAtransButton(ref pVal);
                    break;
                case "134":
                    // Both conditions must hold: the OBU module permission, checked with the demo
                    // flag, and the "SK" requirement code. Otherwise form 134 keeps its standard
                    // layout.
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("OBU", CALLAZA_DEMO.CALLAZA_p_UseDemo, false) && this.CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "SK")
                    {
                        this.m_CreateButtonOverIBAN(ref pVal);
                    }
                    break;
            }

            base.CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Finishes the "go to existing journal" path that starts at 222. When a form 392 activates
        /// and the flag is set, the handler switches the form to find mode, puts the stored TransId
        /// into item "5", clears the field, and clicks item "1" to run the search. Every exception
        /// is swallowed. The base handler runs in finally, so it runs even when the search fails.
        /// </summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.FormTypeEx == "392")
                {
                    if (this.CALLAZA_m_EnabledAction(true))
                    {
                        if (callaza_i_bFindOJDT)
                        {
                            // The flag is cleared before any form work. A failure further on
                            // therefore does not retry on the next activation, and the navigation
                            // is attempted at most once per request.
                            callaza_i_bFindOJDT = false;

                            SAPbouiCOM.Form sboFormRefresh = this.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                            sboFormRefresh.Mode = SAPbouiCOM.BoFormMode.fm_FIND_MODE;
                            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(sboFormRefresh, "5", this.callaza_i_sTransId);
                            this.callaza_i_sTransId = "";
                            sboFormRefresh.Items.Item("1").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                        }
                    }
                }
            }
            catch
            { }
            finally
            {
                base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Vetoes closing while callaza_i_bThread is true, which is while the CSV file dialog
        /// thread set up by CALLAZA_m_ThreadGetFile is running. The base close handler is only
        /// called when the close is not vetoed, and it may then change BubbleEvent itself.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                if (this.callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch
            { }

            if (BubbleEvent)
            {

                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Returns true only when the add-on is active and CALLAZA_p_AddOnWasAllOK is set. If it is
        /// active but not all OK, it returns false and, when asked, shows a message naming the main
        /// add-on through %par1%. If it is inactive, it returns false with no message. Exceptions
        /// are rethrown with the form and method name prefixed.
        /// </summary>
        private bool CALLAZA_m_EnabledAction(bool callaza_a_bMessageBox)
        {
            bool bResult = false;

            try
            {
                if (this.CALLAZA_p_AddOn.CALLAZA_p_AddOnActive && this.CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK)
                {
                    bResult = true;
                }
                else
                    if (this.CALLAZA_p_AddOn.CALLAZA_p_AddOnActive && !this.CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK)
                    {
                        if (callaza_a_bMessageBox)
                        {
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_EnabledAction_01");
                            this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", this.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);

                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_EnabledAction :: " + ex.Message);
            }

            return bResult;
        }

        /// <summary>
        /// Acts only when item "1" is pressed in OK mode on form 138. It then calls
        /// CALLAZA_m_HandleVseobecneNastavenia on the add-on. Any other item or mode is ignored.
        /// </summary>
        private void CALLAZA_m_HandleForm138(ItemEvent pVal)
        {
            if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE && pVal.ItemUID == "1")
            {
                this.CALLAZA_p_AddOn.CALLAZA_m_HandleVseobecneNastavenia();
            }
        }

        /// <summary>
        /// Creates button CALLAZA_BTL with the same top, width and height as item 10001005, placed
        /// 100 pixels to its left. The caption is set through the Button specific after Refresh.
        /// Item 10001005 must exist, or Item throws into the form-load handler.
        /// </summary>
        private void CALLAZA_m_CreateTlacButton(SAPbouiCOM.ItemEvent pVal, string callaza_a_sCaption)
        {
            SAPbouiCOM.Form oForm = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            SAPbouiCOM.Item oTlac = oForm.Items.Item("10001005");
            SAPbouiCOM.Item oBtn = oForm.Items.Add("CALLAZA_BTL", BoFormItemTypes.it_BUTTON);
            oBtn.Top = oTlac.Top;
            oBtn.Left = oTlac.Left - 100;
            oBtn.Width = oTlac.Width;
            oBtn.Height = oTlac.Height;
            oBtn.Enabled = true;
            oBtn.Visible = true;
            oBtn.Refresh();
            ((SAPbouiCOM.Button)oBtn.Specific).Caption = callaza_a_sCaption;
        }

        /// <summary>
        /// Reads DocNum and Series of the current record from the form's DB data source: ORCT when
        /// the form type is "170", OVPM for any other. Both outputs start as "". If the data source
        /// is missing, they stay "" after CALLAZA_m_GetDBDataSourceValue has shown its message.
        /// </summary>
        private void CALLAZA_m_GetDocNumANDSeries(ItemEvent pVal, out string callaza_a_sDocNum, out string callaza_a_sSeries)
        {
            callaza_a_sDocNum = "";
            callaza_a_sSeries = "";
            try
            {
                SAPbouiCOM.Form oForm = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                this.CALLAZA_m_GetDBDataSourceValue(ref oForm, ((pVal.FormTypeEx == "170") ? "ORCT" : "OVPM"), "DocNum", out callaza_a_sDocNum);
                this.CALLAZA_m_GetDBDataSourceValue(ref oForm, ((pVal.FormTypeEx == "170") ? "ORCT" : "OVPM"), "Series", out callaza_a_sSeries);
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetDocNumANDSeries :: " + ex.Message);
            }
        }

        /// <summary>
        /// Checks option buttons 56, 57 and 58 in that order. Each selected one overwrites
        /// sDocType, so if several were selected the last wins. With none selected the result is
        /// "". Items that are not option buttons are skipped. A missing item throws and is rethrown
        /// with the method name.
        /// </summary>
        private string CALLAZA_m_GetDocTypeForm170a426(ItemEvent pVal)
        {
            string sDocType = "";
            try
            {
                SAPbouiCOM.Form oForm = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                SAPbouiCOM.Item Item1;
                //card
                Item1 = oForm.Items.Item("56");
                if (Item1.Type.Equals(BoFormItemTypes.it_OPTION_BUTTON))
                {
                    if (((SAPbouiCOM.OptionBtn)oForm.Items.Item("56").Specific).Selected)
                    {
                        sDocType = "C";
                    }
                }
                //check
                Item1 = oForm.Items.Item("57");
                if (Item1.Type.Equals(BoFormItemTypes.it_OPTION_BUTTON))
                {
                    if (((SAPbouiCOM.OptionBtn)oForm.Items.Item("57").Specific).Selected)
                    {
                        sDocType = "S";
                    }
                }
                //cash
                Item1 = oForm.Items.Item("58");
                if (Item1.Type.Equals(BoFormItemTypes.it_OPTION_BUTTON))
                {
                    if (((SAPbouiCOM.OptionBtn)oForm.Items.Item("58").Specific).Selected)
                    {
                        sDocType = "A";
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetDocTypeForm170a426 :: " + ex.Message);
            }
            return sDocType;
        }

        /// <summary>
        /// Shows a status-bar notice, escapes DocNum and Series, fills six templates for the form
        /// type, and passes them with the document type to a newly created print class: receipt for
        /// 170, expense for 426. Any other form type prints nothing. The finally block clears the
        /// status bar, whether printing succeeded or threw.
        /// </summary>
        private void CALLAZA_m_PrintPokladnickyDoklad(string callaza_a_sFormTypeEx, string callaza_a_sDocNum, string callaza_a_sDocType, string callaza_a_sSeries)
        {
            try
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_06"),
                            SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                // Escaping doubles single quotes before the values go into SQL text. For example,
                // "a'b" becomes "a''b".
                callaza_a_sDocNum = CALLAZA_m_SqlEscape(callaza_a_sDocNum);
                callaza_a_sSeries = CALLAZA_m_SqlEscape(callaza_a_sSeries);

                switch (callaza_a_sFormTypeEx)
                {
                    // Each template gets callaza_parameter1 replaced with DocNum and
                    // callaza_parameter3 with Series. callaza_parameter4 was already filled in
                    // CALLAZA_m_SettingFormSelects, so no placeholder is left to resolve here.
                    case "170"://PF
                        //Send definePrintValue Row
                        string sPayment = this.callaza_i_sSelectDoslaPlatba.Replace("callaza_parameter1", callaza_a_sDocNum);
                        sPayment = sPayment.Replace("callaza_parameter3", callaza_a_sSeries);
                        //odosielatel	
                        string sSender = this.callaza_i_sSelectDoslaPlatbaOdosielatel.Replace("callaza_parameter1", callaza_a_sDocNum);
                        sSender = sSender.Replace("callaza_parameter3", callaza_a_sSeries);
                        //riadky
                        string sRows = this.callaza_i_sSelectDoslaPlatbaRiadky.Replace("callaza_parameter1", callaza_a_sDocNum);
                        sRows = sRows.Replace("callaza_parameter3", callaza_a_sSeries);
                        //tabulkydokl
                        string sRowsDocTab = this.callaza_i_sSelectDoslaPlatbaTabulkyDokl.Replace("callaza_parameter1", callaza_a_sDocNum);
                        sRowsDocTab = sRowsDocTab.Replace("callaza_parameter3", callaza_a_sSeries);
                        //riadkydokl
                        string sRowsDoc = this.callaza_i_sSelectDoslaPlatbaRiadkyDokl.Replace("callaza_parameter1", callaza_a_sDocNum);
                        sRowsDoc = sRowsDoc.Replace("callaza_parameter3", callaza_a_sSeries);
                        //riadkydokl userZ
                        string sRowsDocZ = this.callaza_i_sSelectDoslaPlatbaRiadkyDoklUZ.Replace("callaza_parameter1", callaza_a_sDocNum);
                        sRowsDocZ = sRowsDocZ.Replace("callaza_parameter3", callaza_a_sSeries);

                        //Create Tlac formu :-)
                        CALLAZA_TlacPrijmovyPD callaza_clsTlac = new CALLAZA_TlacPrijmovyPD(this.CALLAZA_p_Bussiness);
                        // The argument order is payment, sender, rows, document tables, document
                        // rows, document type, then user rows. The user-row select comes last,
                        // after the document type.
                        callaza_clsTlac.CALLAZA_m_TlacPrijmovyPD(sPayment, sSender, sRows, sRowsDocTab, sRowsDoc, callaza_a_sDocType, sRowsDocZ);
                        break;
                    case "426"://PV
                        //Send definePrintValue Row
                        string sPayment2 = this.callaza_i_sSelectOdoslanaPlatba.Replace("callaza_parameter1", callaza_a_sDocNum);
                        sPayment2 = sPayment2.Replace("callaza_parameter3", callaza_a_sSeries);
                        //prijimatel	
                        string sPrijimatel2 = this.callaza_i_sSelectOdoslanaPlatbaPrijimatel.Replace("callaza_parameter1", callaza_a_sDocNum);
                        sPrijimatel2 = sPrijimatel2.Replace("callaza_parameter3", callaza_a_sSeries);
                        //riadky
                        string sRows2 = this.callaza_i_sSelectOdoslanaPlatbaRiadky.Replace("callaza_parameter1", callaza_a_sDocNum);
                        sRows2 = sRows2.Replace("callaza_parameter3", callaza_a_sSeries);
                        //tabulkydokl
                        string sRowsDocTab2 = this.callaza_i_sSelectOdoslanaPlatbaTabulkyDokl.Replace("callaza_parameter1", callaza_a_sDocNum);
                        sRowsDocTab2 = sRowsDocTab2.Replace("callaza_parameter3", callaza_a_sSeries);
                        //riadkydokl
                        string sRowsDoc2 = this.callaza_i_sSelectOdoslanaPlatbaRiadkyDokl.Replace("callaza_parameter1", callaza_a_sDocNum);
                        sRowsDoc2 = sRowsDoc2.Replace("callaza_parameter3", callaza_a_sSeries);
                        //riadkydokl userZ
                        string sRowsDocZ2 = this.callaza_i_sSelectOdoslanaPlatbaRiadkyDoklUZ.Replace("callaza_parameter1", callaza_a_sDocNum);
                        sRowsDocZ2 = sRowsDocZ2.Replace("callaza_parameter3", callaza_a_sSeries);
                        ////Create Tlac formu :-)
                        CALLAZA_TlacVydavkovyPD callaza_clsTlac2 = new CALLAZA_TlacVydavkovyPD(this.CALLAZA_p_Bussiness);
                        // Same argument order as the receipt print, with the recipient select in
                        // the second position.
                        callaza_clsTlac2.CALLAZA_m_TlacVydavkovyPD(sPayment2, sPrijimatel2, sRows2, sRowsDocTab2, sRowsDoc2, callaza_a_sDocType, sRowsDocZ2);
                        break;
                }


                return;
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintPokladnickyDoklad :: " + ex.Message);
            }
            finally
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Overload that takes a form UID: it looks up the form in the application's Forms
        /// collection and delegates to the ref overload.
        /// </summary>
        private int CALLAZA_m_GetDBDataSourceValue(string callaza_a_sFormUID, string callaza_a_sTableName, string callaza_a_sFieldName, out string callaza_a_sValue)
        {
            SAPbouiCOM.Form sboForm = this.CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID);
            return this.CALLAZA_m_GetDBDataSourceValue(ref sboForm, callaza_a_sTableName, callaza_a_sFieldName, out callaza_a_sValue);
        }

        /// <summary>
        /// Finds the first DB data source with the given TableName, then counts fields up to the
        /// one named callaza_a_sFieldName to get its column index. It reads that column at the data
        /// source's current Offset, which is the record the form shows. The return value is 0 when
        /// the table was found and -1 otherwise, and -1 also shows a message filled with the field
        /// (%par1%) and table (%par2%).
        /// </summary>
        private int CALLAZA_m_GetDBDataSourceValue(ref SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sTableName, string callaza_a_sFieldName, out string callaza_a_sValue)
        {
            int iIndex = -1;
            callaza_a_sValue = string.Empty;
            try
            {
                foreach (SAPbouiCOM.DBDataSource oDataSrc in callaza_a_sboForm.DataSources.DBDataSources)
                {
                    if (oDataSrc.TableName == callaza_a_sTableName)
                    {
                        int iRowOffset = oDataSrc.Offset;
                        int iColIndex = 0;
                        // Field positions are counted rather than looked up by name, because
                        // GetValue is called here with a numeric column index. For example, DocNum
                        // as the third field gives iColIndex 2.
                        foreach (SAPbouiCOM.Field oFiell in oDataSrc.Fields)
                        {
                            if (oFiell.Name == callaza_a_sFieldName)
                            {
                                break;
                            }
                            else
                            {
                                iColIndex++;
                            }
                        }
                        callaza_a_sValue = oDataSrc.GetValue(iColIndex, iRowOffset);
                        iIndex = 0;
                        break;
                    }
                }
                if (iIndex != 0)
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_GetDBDataSourceValue_01");
                    this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", callaza_a_sFieldName);
                    this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par2%", callaza_a_sTableName);

                    this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetDBDataSourceValue :: " + ex.Message);
            }

            return iIndex;
        }

        /// <summary>
        /// Adds CALLAZA_BIMP to form 392 with the top and height of item "1" and the width passed
        /// in. Looking up CALLAZA_BIMPD throws when that item is absent. The empty catch turns this
        /// into null, which chooses the placement branch.
        /// </summary>
        private void CALLAZA_m_CreateImportButton(SAPbouiCOM.ItemEvent pVal, string callaza_a_sCaption, int callaza_a_iWidth)
        {
            SAPbouiCOM.Form oForm = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            SAPbouiCOM.Item oBtnImp = oForm.Items.Add("CALLAZA_BIMP", BoFormItemTypes.it_BUTTON);
            SAPbouiCOM.Item oBtnImpD = null;
            try
            {
                oBtnImpD = oForm.Items.Item("CALLAZA_BIMPD");
            }
            catch
            {
            }

            if (oBtnImpD != null)
            {
                // When CALLAZA_BIMPD exists, its position sets where this button goes. Otherwise
                // the button follows item "2" at the spacing of items "1" and "2".
                oBtnImp.Left = oBtnImpD.Left +  oBtnImpD.Left + oBtnImpD.Width -
                    oForm.Items.Item("2").Left - oForm.Items.Item("2").Width;
            }
            else
            {
                // Places the button one more step of the spacing between items "1" and "2". For
                // example, "1" at Left 5 and "2" at Left 75 give a Left of 145.
                oBtnImp.Left = oForm.Items.Item("2").Left + oForm.Items.Item("2").Left -
                    oForm.Items.Item("1").Left;
            }
            oBtnImp.Top = oForm.Items.Item("1").Top;
            oBtnImp.Width = callaza_a_iWidth;
            oBtnImp.Height = oForm.Items.Item("1").Height;
            ((SAPbouiCOM.Button)oBtnImp.Specific).Caption = callaza_a_sCaption;
        }

        /// <summary>
        /// Windows Forms dialogs need an STA thread, and the SAP event thread cannot be used for
        /// them. Join blocks until the user picks a file, and the result is passed back through
        /// callaza_i_sPathFile.
        /// </summary>
        private void CALLAZA_m_GetFile()
        {
            try
            {
                Thread oThr = new Thread(new ThreadStart(this.CALLAZA_m_ThreadGetFile));
                oThr.SetApartmentState(ApartmentState.STA); //open dialog
                oThr.Start();
                oThr.Join();
                oThr.Abort();
            }
            catch (Exception ex)
            {
                // Only failures in creating or joining the thread reach here. Errors inside the
                // dialog are handled on that thread by CALLAZA_m_ThreadGetFile.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetFile :: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs on the STA dialog thread. It sets callaza_i_bThread so FORM_CLOSE vetoes closing,
        /// builds the dialog title from localized text, and opens a CSV file dialog starting at
        /// callaza_i_sPath. If the chosen file does not exist it warns the user. Exceptions are
        /// shown in a message box with the method name, and the flag is cleared in finally whatever
        /// happens.
        /// </summary>
        private void CALLAZA_m_ThreadGetFile()
        {
            try
            {
                this.callaza_i_bThread = true;
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_GetFile_01");

                // Cleared before the dialog opens. If CALLAZA_m_OpenFileDialog throws, the caller
                // then reads "" and skips the import rather than using a path left from an earlier
                // run.
                callaza_i_sPathFile = "";
                callaza_i_sPathFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.callaza_i_sPath, this.callaza_i_sErrMsg, "CSV");

                if (callaza_i_sPathFile != "")
                {
                    //if IO
                    if (!File.Exists(callaza_i_sPathFile))
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_GetFile_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadGetFile :: " + ex.Message,
                    1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                this.callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Runs the whole batch import in stages, each gated by bNextProperties. The stages are:
        /// check the indicator, check that target columns are visible and editable, read the data
        /// lines, convert every line, then write header fields and matrix 76 under Freeze. Any
        /// stage that fails shows a message and stops all later stages. bResultOk is true only
        /// while the form is frozen, so the catch knows whether to unfreeze. Every error ends in a
        /// message box rather than a rethrow.
        /// </summary>
        private void CALLAZA_m_ImportDavkyMzdy(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sPathFile, string callaza_a_sFile, string callaza_a_sMemo)
        {
            bool bResultOk = false;
            try
            {
                bool bNextProperties = true;
                SAPbouiCOM.Matrix mtx = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item("76").Specific;
                SAPbouiCOM.Columns cols = mtx.Columns;

                // The four ImportMzdy module parameters control the import. Indicator is the value
                // for item 93. HeadRow "1" means the first file line is a header. ReplaceAccount
                // and ReplaceProfitCode are optional replace rules for the Account and ProfitCode
                // values.
                string sIndicatorData = this.CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("ImportMzdy", "Indicator");
                bool bHeadRow = this.CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("ImportMzdy", "HeadRow") == "1";
                string sReplaceAccount = this.CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("ImportMzdy", "ReplaceAccount");
                string sReplaceProfitCode = this.CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("ImportMzdy", "ReplaceProfitCode");

                //INFORMACIE k udajom

                int iRowItemProperties = 7;

                //1. Struct - column matrix = property from CSV/properties from SAP/information error/type/mandatory/exeption value/exist condition
                ArrayList abStructMatrix = new ArrayList();

                // Descriptors are flat groups of iRowItemProperties (7) entries. Group c starts at
                // index 7*c, and the CSV field at position c maps to it. Account is group 0 at
                // indices 0 to 6, LineMemo is group 1, Debit 2, Credit 3, ProfitCode 4, and the
                // unnamed group 5. Inside a group, offset 1 is the matrix column UID, 2 the
                // caption used in messages, 5 the replace rule, and 6 the existence select.
                abStructMatrix.Add("Account");
                abStructMatrix.Add("1");
                abStructMatrix.Add(cols.Item("1").TitleObject.Caption);
                abStructMatrix.Add("string");
                // Account is the only mandatory field. An empty Account rejects the whole line in
                // CALLAZA_m_ConvertDataLineToStruct.
                abStructMatrix.Add(true);
                abStructMatrix.Add(sReplaceAccount);
                abStructMatrix.Add(this.callaza_i_sSelectExistAccount);

                //stredisko,oddelenie,equip.cislo,pojazd
                abStructMatrix.Add("LineMemo");
                abStructMatrix.Add("9");
                abStructMatrix.Add(cols.Item("9").TitleObject.Caption);
                abStructMatrix.Add("string");
                abStructMatrix.Add(false);
                abStructMatrix.Add("");
                abStructMatrix.Add("");

                //debit
                abStructMatrix.Add("Debit");
                abStructMatrix.Add("5");
                abStructMatrix.Add(cols.Item("5").TitleObject.Caption);
                abStructMatrix.Add("decimal");
                abStructMatrix.Add(false);
                abStructMatrix.Add("");
                abStructMatrix.Add("");
                //credit
                abStructMatrix.Add("Credit");
                abStructMatrix.Add("6");
                abStructMatrix.Add(cols.Item("6").TitleObject.Caption);
                abStructMatrix.Add("decimal");
                abStructMatrix.Add(false);
                abStructMatrix.Add("");
                abStructMatrix.Add("");
                //ProfitCode
                abStructMatrix.Add("ProfitCode");
                abStructMatrix.Add("23");
                abStructMatrix.Add(cols.Item("23").TitleObject.Caption);
                abStructMatrix.Add("string");
                abStructMatrix.Add(false);
                abStructMatrix.Add(sReplaceProfitCode);
                abStructMatrix.Add(this.callaza_i_sSelectExistProfitCode);
                //SAPEx
                abStructMatrix.Add("");
                abStructMatrix.Add("");
                abStructMatrix.Add("");
                abStructMatrix.Add("string");
                abStructMatrix.Add(false);
                abStructMatrix.Add("");
                abStructMatrix.Add("");

                //Check Indicator exist main data
                if (bNextProperties && sIndicatorData != "")
                {
                    string sSelect = this.callaza_i_sSelectExistIndicator.Replace("callaza_parameter", CALLAZA_m_SqlEscape(sIndicatorData));
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect) == "")
                    {
                        bNextProperties = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ImportDavkyMzdy_04");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par%", sIndicatorData);
                        this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }

                if (bNextProperties)
                {
                    // Refuses the import when any named target column is hidden or read-only. This
                    // way the matrix writes later do not fail partway through.
                    bNextProperties = this.CALLAZA_m_VerifyColumns(mtx, abStructMatrix, iRowItemProperties);
                }

                StringCollection listLines = null;

                string sErrorMsgall = "";

                if (bNextProperties)
                {
                    sErrorMsgall = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ImportDavkyMzdy_01");
                    // The same text serves as the start message and as the base of the per-row
                    // progress message built at 897.
                    sErrorMsgall = sErrorMsgall + callaza_a_sFile + " ";
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SetStatusBarMessage(sErrorMsgall,
                       BoMessageTime.bmt_Short, false);

                    // Returns the data lines without the header line when HeadRow is set, with
                    // every double quote removed. A file with only a header, or an empty file,
                    // gives an empty list.
                    listLines = this.CALLAZA_m_ReadDataLinesFromFile(callaza_a_sPathFile, bHeadRow);
                    if (listLines.Count == 0)
                    {
                        bNextProperties = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ImportDavkyMzdy_02");
                        this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }

                ArrayList listValues = new ArrayList();

                if (bNextProperties)
                {
                    int iLine = 0;
                    bool bFinalExit = false;
                    //convert to property
                    foreach (string sLine in listLines)
                    {
                        // Lines are converted in file order, and rejected lines come back as null
                        // and are not added. bFinalExit is set when the user chose to stop at an
                        // error message. It ends the loop early, and the count check below then
                        // fails.
                        Hashtable hashValues = this.CALLAZA_m_ConvertDataLineToStruct(sLine, iLine, bHeadRow, ref abStructMatrix,
                            iRowItemProperties, out bFinalExit);
                        if (hashValues != null)
                        {
                            listValues.Add(hashValues);
                        }
                        iLine++;
                        if (bFinalExit)
                        {
                            break;
                        }
                    }
                    // Every line must convert. For example, 10 lines with 1 rejected give 9, which
                    // differs from 10, so nothing is written at all. A blank line also counts,
                    // because it returns null without any message.
                    if (listValues.Count != listLines.Count)
                    {
                        bNextProperties = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ImportDavkyMzdy_05");
                        this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }

                //Import from properties
                if (bNextProperties)
                {
                    //header import
                    string sDocDate = this.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP();

                    int memoRef = 0;
                    // Continues the numbering from the earlier Memo. "4.xxx" gives memoRef 4, and
                    // the new number is 5. A Memo with no '.' after its first character, or a
                    // non-numeric prefix, falls back to 0, so the new number is 1.
                    if (callaza_a_sMemo != "" && callaza_a_sMemo.IndexOf(".") > 0)
                    {
                        try
                        {
                            memoRef = this.CALLAZA_m_ParseInt(callaza_a_sMemo.Substring(0, callaza_a_sMemo.IndexOf(".")));
                        }
                        catch
                        {
                            memoRef = 0;
                        }
                    }
                    memoRef = memoRef + 1;
                    string sMemo = memoRef.ToString() + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ImportDavkyMzdy_03") + callaza_a_sFile;
                    // The Memo is the number, a localized separator and the file name. A Memo over
                    // 50 characters stops the import, and the message reports how much is over: a
                    // 57-character Memo reports 7.
                    if (sMemo.Length > 50)
                    {
                        bNextProperties = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ImportDavkyMzdy_06");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par%", (sMemo.Length - 50).ToString());
                        this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }

                    if (bNextProperties)
                    {
                        // Freezes before the first field write. From here until 933, an exception
                        // makes the catch unfreeze and update the form.
                        callaza_a_sboForm.Freeze(true);
                        bResultOk = true;

                        // Today's date, as formatted by the business object, goes into items 6,
                        // 102, 97 and 1000. The Memo goes into item 10 and the indicator into item
                        // 93.
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "6", sDocDate);
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "102", sDocDate);
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "97", sDocDate);
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "1000", sDocDate);
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "10", sMemo);
                        this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "93", sIndicatorData);
                    }
                }
                //Matrix Value
                if (bNextProperties)
                {
                    // The progress template ends in "#/<count>". '#' is replaced per row with the
                    // current row index, so the status reads for example "... BATCH01 3/12".
                    sErrorMsgall = sErrorMsgall + "#/" + listValues.Count.ToString();
                    string sErrCALLAZA_m;
                    //Add to matrix...
                    bool bSetValue = false;
                    // Writing starts at the matrix's current RowCount, and the row index moves on
                    // by one per converted line. With the single empty row required at 178,
                    // RowCount is 1.
                    int iRow = mtx.RowCount;

                    for (int i = 0; i < listValues.Count; i++)
                    {
                        Hashtable oValues = (Hashtable)listValues[i];

                        // Walks the descriptors in steps of 7. The unnamed group is skipped, and
                        // each named value goes to the column UID stored at offset 1.
                        for (int j = 0; j < abStructMatrix.Count; j = j + iRowItemProperties)
                        {
                            if (abStructMatrix[j].ToString() != "")
                            {
                                bSetValue = true;
                                // A Debit or Credit of exactly "0" is not written, so each line
                                // fills only the side that has an amount. The converter normalizes
                                // every zero amount to "0", so this check also catches values such
                                // as "0,00" in the file.
                                if (abStructMatrix[j].ToString() == "Debit" || abStructMatrix[j].ToString() == "Credit")
                                {
                                    if (oValues[abStructMatrix[j].ToString()].ToString() == "0")
                                    {
                                        bSetValue = false;
                                    }
                                }
                                if (bSetValue)
                                {
                                    this.CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(mtx, abStructMatrix[j + 1].ToString(), iRow,
                                        oValues[abStructMatrix[j].ToString()].ToString());
                                }
                            }
                        }
                        sErrCALLAZA_m = sErrorMsgall.Replace("#", iRow.ToString());
                            
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SetStatusBarMessage(sErrCALLAZA_m,
                   BoMessageTime.bmt_Short, false);
                        iRow++;
                    }

                    callaza_a_sboForm.Freeze(false);
                    callaza_a_sboForm.Update();
                    // Cleared after the explicit unfreeze, so an exception raised afterwards does
                    // not unfreeze a second time in the catch.
                    bResultOk = false;
                }
            }
            catch (Exception ex)
            {
                // Errors from any stage, including file reading and conversion, end here. The form
                // is unfrozen only if it was frozen, and the error text is shown rather than
                // rethrown.
                if (bResultOk)
                {
                    callaza_a_sboForm.Freeze(false);
                    callaza_a_sboForm.Update();
                }
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message,
                    1, "", "", "");
            }
        }

        /// <summary>
        /// Checks every named descriptor's column for visibility and editability, and collects the
        /// failing captions joined with ", ". On any failure it trims the last ", ", shows the list
        /// under a localized heading and returns false. A column UID the matrix lacks throws, and
        /// the exception is rethrown with the method name.
        /// </summary>
        private bool CALLAZA_m_VerifyColumns(SAPbouiCOM.Matrix callaza_a_sboMatrix, ArrayList callaza_a_alStruct, int callaza_a_iRowItemProperties)
        {
            bool bResult = false;
            try
            {
                //verify editable columns...from struct
                string sErr = "";
                Columns cols = callaza_a_sboMatrix.Columns;
                for (int i = 0; i < callaza_a_alStruct.Count; i = i + callaza_a_iRowItemProperties)
                {
                    if (callaza_a_alStruct[i].ToString() != "")
                    {
                        Column col = cols.Item(callaza_a_alStruct[i + 1].ToString());
                        if (!col.Visible || !col.Editable)
                            sErr = sErr + col.TitleObject.Caption + ", ";
                    }
                }
                if (sErr != "")
                {
                    sErr = sErr.Substring(0, sErr.Length - 2);
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_VerifyColumns_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + sErr;

                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    bResult = true;
                }

            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_VerifyColumns :: " + ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Reads the file with Encoding.Default, the system's ANSI code page. iCountHead starts at
        /// 0 when a header is expected, so only the first line is skipped. Without a header it
        /// starts at 1, so every line is kept. Every error, not only a missing file, is rethrown as
        /// FileNotFoundException with the path appended.
        /// </summary>
        private StringCollection CALLAZA_m_ReadDataLinesFromFile(string callaza_a_sPathFile, bool callaza_a_bHeadRow)
        {
            StringCollection listLines = new StringCollection();

            try
            {
                using (StreamReader sr = new StreamReader(callaza_a_sPathFile, Encoding.Default))
                {
                    int iCountHead;
                    if (callaza_a_bHeadRow)
                    {
                        iCountHead = 0;
                    }
                    else
                    {
                        iCountHead = 1;
                    }
                    string line = "";
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (iCountHead > 0)
                        {
                            // Removes every double quote in the line, not only those around
                            // fields, before the line is stored. Splitting on ';' happens later,
                            // on the unquoted text.
                            line = line.Replace("\"", "");
                            listLines.Add(line);
                        }
                        iCountHead++;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new FileNotFoundException(ex.Message + " " + callaza_a_sPathFile);
            }

            return listLines;
        }

        /// <summary>
        /// Converts one data line into a Hashtable keyed by descriptor name. It returns null in
        /// three cases: the line has no ';', the field count is wrong (after a message), or any
        /// field failed a check, where the user may choose to stop through callaza_a_bCancel. For
        /// each descriptor, the value is trimmed and then checked in this order: mandatory check
        /// for strings, decimal normalization, replace rule, existence select. Only values that
        /// pass are stored.
        /// </summary>
        private Hashtable CALLAZA_m_ConvertDataLineToStruct(string callaza_a_sLine, int callaza_a_iLine, bool callaza_a_bHeadRow, ref ArrayList callaza_a_alStruct,
            int callaza_a_iRowItemProperties, out bool callaza_a_bCancel)
        {
            Hashtable htResult = new Hashtable();
            callaza_a_bCancel = false;

            try
            {
                string[] sProperties = callaza_a_sLine.Split(';');
                bool bGoNext;
                string sErrorMsg = "";
                // The localized text must split on ';' into six parts: yes and no captions, the
                // line heading, and the reasons for a missing value, a value not found, and a
                // wrong column count. Fewer parts throw, and the exception is rethrown with the
                // method name.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ConvertDataLineToStruct_01");
                string[] sErrorMsgSplitted = callaza_i_sErrMsg.Split(';');

                string sBtnYes = sErrorMsgSplitted[0].Replace("#", "&");
                string sBtnNo = sErrorMsgSplitted[1].Replace("#", "&");
                string sMsgHeadErr = sErrorMsgSplitted[2];
                string sMsgMandatory = sErrorMsgSplitted[3];
                string sMsgNotExist = sErrorMsgSplitted[4];
                string sMsgColumns = sErrorMsgSplitted[5];

                // Split never returns an empty array, so this rejects lines without any ';', such
                // as a blank line. No message is shown.
                if (sProperties.Length == 0 || sProperties.Length == 1)
                {
                    return null;
                }

                // Accepts exactly the descriptor count of fields, or one more, which allows a
                // trailing ';'. With six groups, "a;b;c;d;e;f" and "a;b;c;d;e;f;" pass, while five
                // or eight fields do not.
                if (sProperties.Length == callaza_a_alStruct.Count / callaza_a_iRowItemProperties || 
                    sProperties.Length == callaza_a_alStruct.Count / callaza_a_iRowItemProperties+1)
                {
                    string sValue = "";
                    int iProperties = 0;
                    for (int i = 0; i < callaza_a_alStruct.Count; i = i + callaza_a_iRowItemProperties, iProperties++)
                    {
                        bGoNext = true;

                        sValue = sProperties[iProperties].Trim();

                        switch (callaza_a_alStruct[i + 3].ToString())
                        {
                            case "string":
                                if ((bool)callaza_a_alStruct[i + 4])
                                {
                                    //povinny
                                    bGoNext = (sValue != "");

                                    //ak je to prvy error, ukaz hlavicku...
                                    if (!bGoNext)
                                    {
                                        if (sErrorMsg == "")
                                        {
                                            sErrorMsg = sErrorMsg + sMsgHeadErr + ":" + (callaza_a_iLine + ((callaza_a_bHeadRow ? 2 : 1))).ToString() + "|" + callaza_a_sLine + "| ";
                                        }
                                        //column + reason
                                        sErrorMsg = sErrorMsg + callaza_a_alStruct[i + 2] + " (" + sMsgMandatory + "), ";
                                    }
                                }
                                break;
                            case "decimal":
                                //SK dot, CZ...
                                sValue = sValue.Replace(" ", "");
                                sValue = sValue.Replace(",", ".");
                                if (this.CALLAZA_m_ParseDecimal(sValue) == 0)
                                    sValue = "0";
                                else
                                    sValue = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(sValue);
                                break;
                        }

                        //replace exeption value
                        if (bGoNext)
                        {
                            if (callaza_a_alStruct[i + 5].ToString() != "")
                            {
                                string sReplace = callaza_a_alStruct[i + 5].ToString();
                                // The replace setting has the form "<old>callaza_parameter<new>".
                                // For example "321callaza_parameter521" turns "321000" into
                                // "521000". It throws when the token is missing, and the exception
                                // is rethrown with the method name.
                                string sReplaceOld = sReplace.Substring(0, sReplace.IndexOf("callaza_parameter"));
                                string sReplaceNew = sReplace.Substring((sReplaceOld + "callaza_parameter").Length);
                                sValue = sValue.Replace(sReplaceOld, sReplaceNew);
                            }
                        }

                        //exist statement
                        if (bGoNext)
                        {
                            // The existence select runs only for a non-empty value, so an empty
                            // optional field passes. The select receives the value after the
                            // replace rule, escaped. For example, a replaced account is checked,
                            // not the one in the file.
                            if (callaza_a_alStruct[i + 6].ToString() != "")
                            {
                                if (sValue != "")
                                {
                                    string sSelect = callaza_a_alStruct[i + 6].ToString().Replace("callaza_parameter", CALLAZA_m_SqlEscape(sValue));
                                    bGoNext = (this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect) != "");
                                    //false
                                    if (!bGoNext)
                                    {
                                        if (sErrorMsg == "")
                                        {
                                            sErrorMsg = sErrorMsg + sMsgHeadErr + ":" + (callaza_a_iLine + ((callaza_a_bHeadRow ? 2 : 1))).ToString() + "|" + callaza_a_sLine + "| ";
                                        }
                                        //column + reason
                                        sErrorMsg = sErrorMsg + callaza_a_alStruct[i + 2] + " (" + sMsgNotExist + ")" + ", ";
                                    }
                                }
                            }
                        }

                        //only if exist
                        if (bGoNext)
                        {
                            // Only passing values are stored. The number of keys therefore tells
                            // the check below whether any field failed. Keys are the distinct
                            // descriptor names, including "" for the unnamed group.
                            htResult.Add(callaza_a_alStruct[i].ToString(), sValue);
                        }
                    }

                    //test number of correct items
                    if (htResult.Count != (callaza_a_alStruct.Count / callaza_a_iRowItemProperties))
                    {
                        if (sErrorMsg != "")
                        {
                            sErrorMsg = sErrorMsg.Substring(0, sErrorMsg.Length - 2);
                            callaza_a_bCancel = (this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrorMsg, 1, sBtnYes, sBtnNo, "") == 2);
                        }
                        return null;
                    }
                }
                else
                {
                    // A column-count mismatch only informs the user. No cancel is offered here,
                    // and null is returned, so the caller's count check fails later.
                    sErrorMsg = sErrorMsg + sMsgHeadErr + ":" + (callaza_a_iLine + ((callaza_a_bHeadRow ? 2 : 1))).ToString() + "|" + callaza_a_sLine + "| ";
                    sErrorMsg = sErrorMsg + " (" + sMsgColumns + ")";
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrorMsg, 1, "", "", "");
                    return null;
                }

            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_ConvertDataLineToStruct :: " + ex.Message);
            }

            return htResult;
        }

        /// <summary>
        /// Adds CALLAZA_BFST, 120 wide, to the left of item 1320000037, with that item's top and
        /// height. The gap used is the one between 1320000037 and 10000029. For example, Left 300,
        /// Width 80 and 10000029 at 390 give a pad of 10 and a button Left of 170. The form is
        /// frozen during placement. The finally block unfreezes it and releases the three COM
        /// references. Exceptions are not caught here.
        /// </summary>
        private void CALLAZA_m_CreateSEPAtransButton(ref SAPbouiCOM.ItemEvent pVal)
        {
            SAPbouiCOM.Form oForm = null;
            SAPbouiCOM.Item oBtn = null;
            SAPbouiCOM.Button oButton = null;
            //form unlock
            bool bLock = false;
            try
            {
                string sVersion = this.CALLAZA_p_SboCompany.Version.ToString();
                oForm = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                oForm.Freeze(true);
                bLock = true;
                oBtn = oForm.Items.Add("CALLAZA_BFST", BoFormItemTypes.it_BUTTON);
                oBtn.Top = oForm.Items.Item("1320000037").Top;
                oBtn.Width = 120;

                int iPad = oForm.Items.Item("10000029").Left - oForm.Items.Item("1320000037").Left - oForm.Items.Item("1320000037").Width;
                oBtn.Left = oForm.Items.Item("1320000037").Left - iPad - oBtn.Width;
                oBtn.Height = oForm.Items.Item("1320000037").Height;

                oButton = ((SAPbouiCOM.Button)(oBtn.Specific));
                oButton.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_fromSEPAtrans_01");
            }
            finally
            {
                // bLock is set only after Freeze(true) succeeded, so Freeze(false) runs only when
                // a freeze is actually pending.
                if (bLock)
                {
                    oForm.Freeze(false);
                }
                if (oButton != null)
                {
                    if (Marshal.IsComObject(oButton)) Marshal.ReleaseComObject(oButton);
                    oButton = null;
                }
                if (oBtn != null)
                {
                    if (Marshal.IsComObject(oBtn)) Marshal.ReleaseComObject(oBtn);
                    oBtn = null;
                }
                if (oForm != null)
                {
                    if (Marshal.IsComObject(oForm)) Marshal.ReleaseComObject(oForm);
                    oForm = null;
                }
            }

        }

        /// <summary>
        /// Runs on the thread started at 270. It starts the executable from the add-on start-up
        /// path and does not wait for it to exit. A failure to start is shown as a message box.
        /// </summary>
        private void m_ThreadSEPAtrans()
        {
            try
            {
                string fullPathSE = this.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnStartUpPath + "fromSEPAtrans.exe";
                Process proc = new Process();
                proc.StartInfo.FileName = fullPathSE;
                proc.Start();
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Adds CALLAZA_BOBULV to form 134 unless CALLAZA_BOBULV or CALLAZA_BOBUKB is already
        /// there. Presence is probed by letting Items.Item throw. The button is placed one spacing
        /// step past item "2", as the import button is, and is 100 wide with a localized caption
        /// and description. Every error is swallowed.
        /// </summary>
        private void m_CreateButtonOverIBAN(ref SAPbouiCOM.ItemEvent pVal)
        {
            SAPbouiCOM.Form oForm = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            
            try
            {
                bool bNoBtn = false;
                //check button with popup menu..
                try
                {
                    string sTmp = oForm.Items.Item("CALLAZA_BOBULV").UniqueID;
                }
                catch
                {
                    try
                    {
                        string sTmp = oForm.Items.Item("CALLAZA_BOBUKB").UniqueID;
                    }
                    catch
                    {
                        bNoBtn = true;
                    }
                }
                if (bNoBtn)
                {
                    oForm.Freeze(true);
                    SAPbouiCOM.Item oBtn = oForm.Items.Add("CALLAZA_BOBULV", BoFormItemTypes.it_BUTTON);
                    oBtn.Top = oForm.Items.Item("1").Top;
                    oBtn.Left = oForm.Items.Item("2").Left + oForm.Items.Item("2").Left - oForm.Items.Item("1").Left;
                    oBtn.Width = 100;
                    oBtn.Height = oForm.Items.Item("1").Height;
                    ((SAPbouiCOM.Button)(oBtn.Specific)).Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_CreateButtonOverIBAN_01");
                    oBtn.Description = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_CreateButtonOverIBAN_02");

                    oForm.Freeze(false);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the partner code from item "5" and loads its bank rows with template 17. It then
        /// collects IBANs to check, and separately runs template 19 when any row has U_CALLAZA_MOV
        /// 'N'. At most once a day, it queries the remote service with the partner's VAT id, marks
        /// each collected IBAN 'Y' or 'N' with template 18, and reports the counts. When nothing
        /// was confirmed it may also look up an OUD account. Outer exceptions are swallowed, and
        /// the data table is released in finally.
        /// </summary>
        private void m_HandleForm134_BOVBU(ref SAPbouiCOM.ItemEvent pVal)
        {
            SAPbouiCOM.Form sboFormMain = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            System.Data.DataTable tblGetOVB = null;
            try
            {
                string sCardCode = this.CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(sboFormMain, "5").ToString();
                string sCardCodeSql = CALLAZA_m_SqlEscape(sCardCode);

                string sSelect = this._sSelectOVBU.Replace("callaza_parameter(CardCode)", sCardCodeSql);
                tblGetOVB = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);

                bool bUpdateOVB = false;
                ArrayList arrIBAN = new ArrayList();
                ArrayList arrIBANSe = new ArrayList();
                string sURL = "";
                string sOUD = "";
               
                bool bWebSK = false;
                bool bAKTD = this.CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaMain("U_CALLAZA_AKTD") == "Y";
                // CardType, validFor, LicTradNum, U_CALLAZA_DFLBU and U_CALLAZA_DOV are read from
                // the first row only. IBANs are collected only when CardType is "S", when validFor
                // is "Y" in case U_CALLAZA_AKTD is "Y", and when LicTradNum starts with "SK".
                if (tblGetOVB != null && tblGetOVB.Rows.Count > 0 && tblGetOVB.Rows[0]["CardType"].ToString() == "S")
                {
                    if ((!bAKTD || (bAKTD && (tblGetOVB.Rows[0]["validFor"].ToString() == "Y"))))
                    {
                        if (tblGetOVB.Rows[0]["LicTradNum"].ToString().Length >= 2 && tblGetOVB.Rows[0]["LicTradNum"].ToString().Substring(0, 2) == "SK")
                        {
                            //URL
                            sURL = tblGetOVB.Rows[0]["LicTradNum"].ToString();
                            bWebSK = (tblGetOVB.Rows[0]["U_CALLAZA_DFLBU"].ToString() == "Y");

                            foreach (DataRow oRow in tblGetOVB.Rows)
                            {
                                if (oRow["IBAN"].ToString().Trim() != "")
                                {
                                    // An IBAN of type OUD is remembered, not checked. Another row
                                    // is collected when U_CALLAZA_MOV is "Y", or when
                                    // U_CALLAZA_MOV is not "N" and either bWebSK is false or the
                                    // row's IBAN equals DflIBAN. For example, with bWebSK true, a
                                    // non-default IBAN with MOV "" is skipped.
                                    if (oRow["U_CALLAZA_TYPU"].ToString().Trim() == "OUD")
                                    {
                                        sOUD = oRow["IBAN"].ToString().Trim();
                                    }
                                    else if (
                                        //default and movement Y or movement
                                        (bWebSK && oRow["IBAN"].ToString().Trim() == oRow["DflIBAN"].ToString().Trim() && oRow["U_CALLAZA_MOV"].ToString() != "N") || 
                                        (oRow["U_CALLAZA_MOV"].ToString() == "Y" || 
                                        //or not web sk and U_CALLAZA_MOV not is N
                                        (!bWebSK && oRow["U_CALLAZA_MOV"].ToString() != "N")))
                                    {
                                        arrIBAN.Add(oRow["IBAN"].ToString().Trim());
                                        // The two lists stay index-aligned. The space-free copy is
                                        // matched against the service's iban column, while the
                                        // original text is used in the SQL updates. For example,
                                        // "SK12 3456" is matched as "SK123456".
                                        arrIBANSe.Add(oRow["IBAN"].ToString().Trim().Replace(" ",""));
                                    }
                                }
                            }
                            bUpdateOVB = arrIBAN.Count > 0;
                        }
                    }
                }
                //update validFor

                if (tblGetOVB.Select("U_CALLAZA_MOV='N'").GetLength(0) != 0)
                {
                    string sValidForPar = "";
                    foreach (DataRow oRow in tblGetOVB.Rows)
                    {
                        sValidForPar = sValidForPar + "'" + CALLAZA_m_SqlEscape(oRow["IBAN"].ToString()) + "'" + ",";
                    }
                    sValidForPar = sValidForPar.Substring(0, sValidForPar.Length - 1);
                    string sUpdate = this._sUpdateOVBUX.Replace("callaza_parameter(CardCode)", sCardCodeSql);
                    sUpdate = sUpdate.Replace("callaza_parameter(IBAN)", sValidForPar);

                    if (!this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sUpdate, ref this.callaza_i_sErrMsg))
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }
                }

                if (bUpdateOVB)
                {
                    string sDateOverAPI = tblGetOVB.Rows[0]["U_CALLAZA_DOV"].ToString();
                    //WebCall IČ-DPH: , Call 1/day OK
                    if (sDateOverAPI == "" || (sDateOverAPI != "" && sDateOverAPI != DateTime.Now.ToString("yyyyMMdd")))
                    {
                        string idButton = pVal.ItemUID;
                        try
                        {
                            // The pressed button is disabled for the duration of the call and
                            // re-enabled in finally, even when the call throws.
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item(idButton).Enabled = false;

                            // The partner table is released before the variable is reused for the
                            // service response. From here on tblGetOVB holds remote data.
                            this.CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(tblGetOVB);
                            
                            // The query asks the service's ds_dph_iban dataset to search its
                            // ic_dph column for the partner's VAT id. The response is read into a
                            // DataTable from its root and data elements.
                            string sPar = "?page=1&column=ic_dph&search=(ICDPH)";
                            sPar = sPar.Replace("(ICDPH)", sURL);
                            tblGetOVB = this.CALLAZA_p_Bussiness.m_CallWebServiceGET("https://iz.opendata.financnasprava.sk/api/data/",
                                "ds_dph_iban/search", sPar, "root", "data", ref this.callaza_i_sErrMsg);
                            string sArrOver = "";
                            string sArrNoOver = "";
                            int iOver, iNoOver;
                            iOver = iNoOver = 0;
                            bool bGoNext = true;
                            // No error means every collected IBAN is looked up in the response. An
                            // empty response marks them all 'N'. An error containing "(404)" is
                            // treated as no match for any IBAN. Any other error shows its text,
                            // and no update is made.
                            if (this.callaza_i_sErrMsg == "")
                            {
                                if (tblGetOVB != null && tblGetOVB.Rows.Count > 0)
                                {
                                    string sIBAN;
                                    string sIBANSe;
                                    for (int i = 0; i < arrIBAN.Count; i++)
                                    {
                                        sIBAN = arrIBAN[i].ToString();
                                        sIBANSe = arrIBANSe[i].ToString();
                                        if (tblGetOVB.Select("iban='" + CALLAZA_m_SqlEscape(sIBANSe) + "'").Length != 0)
                                        {
                                            sArrOver = sArrOver + "'" + CALLAZA_m_SqlEscape(sIBAN) + "',";
                                            iOver = iOver + 1;
                                        }
                                        else
                                        {
                                            sArrNoOver = sArrNoOver + "'" + CALLAZA_m_SqlEscape(sIBAN) + "',";
                                            iNoOver = iNoOver + 1;
                                        }
                                    }
                                }
                                else
                                {
                                    foreach (string sIBAN in arrIBAN)
                                    {
                                        sArrNoOver = sArrNoOver + "'" + CALLAZA_m_SqlEscape(sIBAN) + "',";
                                    }
                                    iNoOver = arrIBAN.Count;
                                }
                            }
                            else
                            {
                                if (this.callaza_i_sErrMsg.IndexOf("(404)") > -1)
                                {
                                    //nenasiel 404 not found...ok error
                                    foreach (string sIBAN in arrIBAN)
                                    {
                                        sArrNoOver = sArrNoOver + "'" + CALLAZA_m_SqlEscape(sIBAN) + "',";
                                    }
                                    iNoOver = arrIBAN.Count;
                                }
                                else
                                {
                                    bGoNext = false;
                                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }
                            if (bGoNext)
                            {
                            // Confirmed IBANs are set to 'Y' and the rest to 'N' with template 18.
                            // Each list loses its trailing comma, and the TYPU placeholder is
                            // emptied. The second update runs even when the first failed, because
                            // bGoNext is only overwritten, not checked.
                            if (sArrOver != "")
                            {
                                    sArrOver = sArrOver.Substring(0, sArrOver.Length - 1);
                                    string sUpdate = this._sUpdateOVBU.Replace("callaza_parameter(CardCode)", sCardCodeSql);
                                    sUpdate = sUpdate.Replace("callaza_parameter(OVER)", "Y");
                                    sUpdate = sUpdate.Replace("callaza_parameter(IBAN)", sArrOver);
                                    sUpdate = sUpdate.Replace("callaza_parameter(TYPU)", "");

                                    bGoNext = this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sUpdate, ref this.callaza_i_sErrMsg);
                                    if (!bGoNext)
                                    {
                                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                                    }
                                }
                            if (sArrNoOver != "")
                            {

                                    sArrNoOver = sArrNoOver.Substring(0, sArrNoOver.Length - 1);
                                    string sUpdate = this._sUpdateOVBU.Replace("callaza_parameter(CardCode)", sCardCodeSql);
                                    sUpdate = sUpdate.Replace("callaza_parameter(OVER)", "N");
                                    sUpdate = sUpdate.Replace("callaza_parameter(IBAN)", sArrNoOver);
                                    sUpdate = sUpdate.Replace("callaza_parameter(TYPU)", "");

                                    bGoNext = this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sUpdate, ref this.callaza_i_sErrMsg);
                                    if (!bGoNext)
                                    {
                                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                                    }
                                }
                                // Shows the total collected (%par1%), the number confirmed
                                // (%par2%) and the number not confirmed (%par3%). This message is
                                // shown even when an update above failed.
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_HandleForm134_BOVBU_02");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", arrIBAN.Count.ToString());
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", iOver.ToString());
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", iNoOver.ToString());
                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                                // The second lookup (ds_dph_oud) runs only when no account was
                                // confirmed, the partner has no OUD account yet, and the main
                                // setting U_CALLAZA_DOUD is "Y". It reuses the same sPar, which
                                // holds the VAT id.
                                if (iOver == 0 && sOUD == "" && this.CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaMain("U_CALLAZA_DOUD") == "Y")
                                {
                                    tblGetOVB = this.CALLAZA_p_Bussiness.m_CallWebServiceGET("https://iz.opendata.financnasprava.sk/api/data/",
                                    "ds_dph_oud/search", sPar, "root", "data", ref this.callaza_i_sErrMsg);

                                    if (this.callaza_i_sErrMsg == "")
                                    {
                                        if (tblGetOVB != null && tblGetOVB.Rows.Count > 0)
                                        {
                                            // Only the first row's iban is taken.
                                            // m_VerifyBankSK8180 must succeed before m_DoplnOUD is
                                            // called. A successful insert replaces the error text
                                            // with message 05, and a non-empty text is shown
                                            // either way.
                                            sOUD = tblGetOVB.Rows[0]["iban"].ToString();
                                            if (this.CALLAZA_p_Bussiness.m_VerifyBankSK8180(out this.callaza_i_sErrMsg))
                                            {
                                                int iRecordsAffected = 0;
                                                if (this.CALLAZA_p_Bussiness.m_DoplnOUD(sCardCode, sOUD, ref iRecordsAffected, out this.callaza_i_sErrMsg))
                                                {
                                                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_HandleForm134_BOVBU_05");
                                                }
                                                if (this.callaza_i_sErrMsg != "")
                                                {
                                                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                                                }
                                            }
                                            else
                                            {
                                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A "(404)" from the OUD lookup is replaced by the
                                        // localized message 04. Any other error text is shown as
                                        // it is.
                                        if (this.callaza_i_sErrMsg.IndexOf("(404)") > -1)
                                        {
                                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_HandleForm134_BOVBU_04");
                                        }
                                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
                        }
                        finally
                        {
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item(idButton).Enabled = true;
                        }
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_HandleForm134_BOVBU_03");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                else
                {
                    // No IBAN was collected. Message 06 is shown when U_CALLAZA_AKTD is off and 01
                    // when it is on, with %par1% turned into a line break.
                    if (!bAKTD)
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_HandleForm134_BOVBU_06");
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_HandleForm134_BOVBU_01");
                    }
                    this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch
            {
            }
            finally
            {
                this.CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(tblGetOVB);
            }
        }

        /// <summary>
        /// Doubles every single quote for use inside a quoted SQL or DataTable filter literal, and
        /// passes null through as null. For example, "a'b" becomes "a''b", and "'" becomes "''".
        /// </summary>
        private static string CALLAZA_m_SqlEscape(string callaza_a_sValue)
        {
            return callaza_a_sValue == null ? null : callaza_a_sValue.Replace("'", "''");
        }
    }
}
