/*
 * Drives a tax-return form opened from a CALLAZA_FDPDPH parent. On load it copies the parent's
 * period, template, currency and rounding settings, fills the CALLAZA_EK fields from the parent's
 * result tables, and prepares SQL text read from the form's SQL source file by replacing its
 * placeholders. Editing a CALLAZA_EK field starts a table-driven recalculation: SQL formulas are
 * evaluated and changes cascade to dependent fields, with a snapshot table holding the previous
 * values. Buttons print the form and document lists through report classes, export XML, or run the
 * control-statement procedure and open a follow-up form chosen by the period start. Some work runs
 * on separate STA threads, and a shared flag blocks closing the form while the XML-save or
 * file-pick thread runs.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using SAPbouiCOM;
using CALLAZA.Base.AddOn;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbobsCOM;
using DataTable = System.Data.DataTable;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_FDDPH20 : CALLAZA.Base.Form.CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Holds the last message prepared for display. It also receives the error text from the
        /// SQL-client stored-procedure call, where any non-empty value counts as failure.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        private string callaza_i_TemplateDphDir = "";
        private string callaza_i_OutputFdfDir = "";
        /// <summary>
        /// When non-empty, this is appended to the template name after an underscore for the XML
        /// report and is also passed to the report as its encoding. When empty, the plain template
        /// name is used.
        /// </summary>
        private string callaza_i_sTypVystupu = "";
        private string callaza_i_sCasovaZnacka = "";
        private string callaza_i_sMenaSablony = "";
        private string callaza_i_sStatSablony = "";
        private string callaza_i_sTemplateDPHNazovProc;
        /// <summary>
        /// Database name copied from the parent. In group mode it replaces the database
        /// placeholders in the second SQL runs. For local-currency templates outside group mode, an
        /// empty value hides the group checkbox.
        /// </summary>
        private string callaza_i_sDatabazaSKUP = "";
        private string callaza_i_sInputDir = "";
        private string callaza_i_sFile = "";
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        private string callaza_i_sRiadok = "";
        private string callaza_i_sPrepocetCM = "";
        private string callaza_i_sZdanObdob = "";
        /// <summary>
        /// Number of decimal digits kept when values are split into print fields. It is 2 with
        /// rounding, otherwise the company's TotalsAccuracy admin setting.
        /// </summary>
        private int callaza_i_iTotalsAccuracy;
        private int callaza_i_iFormNumber;
        /// <summary>
        /// Set while the XML-save or file-pick thread runs. While it is true, the close handler
        /// refuses to close the form. Only those two threads set it.
        /// </summary>
        private bool callaza_i_bThread;
        /// <summary>
        /// Outcome of the last control-statement run. It becomes false after a failed, blocked or
        /// throwing calculation, and the inline path checks it before opening the follow-up form.
        /// </summary>
        private bool callaza_i_bReturn = true;
        private bool callaza_i_bZaokruhlovanie;
        private bool callaza_i_bSkupinovaDPH;
        /// <summary>
        /// True only while the run uses action 10, that is when option CALLAZA_ODPR is 3 and a file
        /// has been chosen. The chosen XML file is then stored in the database after the procedure
        /// succeeds.
        /// </summary>
        private bool callaza_i_bDodatocnyKV;
        /// <summary>
        /// Period start converted by the business layer and parsed as an integer. It is compared
        /// with two eight-digit thresholds to choose the follow-up form variant and the namespace
        /// attribute removed from an imported file.
        /// </summary>
        private int callaza_i_iDatumOd;
        /// <summary>
        /// SQL from entry 1 of the form's SQL source. Its placeholders are replaced in stages at
        /// construction and at load. The database names and the action are left for the close
        /// handler, which works on copies.
        /// </summary>
        private string callaza_i_sSelectExecDPHCM = "";
        private string callaza_i_sSelectExecSPDPHKV = "";
        /// <summary>
        /// Insert statement from entry 3 when the template is in the local currency, or from entry
        /// 4 otherwise. The callaza_FileXMLContent placeholder later receives the imported file's
        /// text.
        /// </summary>
        private string callaza_i_sInsertIntoXMLTable = "";
        /// <summary>
        /// Snapshot of every CALLAZA_EK item value, one row per item UID. Sign items, whose UIDs
        /// end in Z, are stored as -1 or 1. Recalculation reads the old values from here and
        /// refreshes the table when it finishes.
        /// </summary>
        private DataTable callaza_i_dtValuesItemsOld;
        /// <summary>
        /// The flag and the table below cache the _DPH_Ptab result. Each row links an input item
        /// ItemIN to an output item ItemOUT, with a formula in Vzorec, an order in IDRiadku and up
        /// to nine Subst columns. The procedure is called again only until one call succeeds.
        /// </summary>
        private bool callaza_i_bValuesPtab;
        private DataTable callaza_i_dtValuesPtab;
        /// <summary>
        /// Read into a local at the start of the control-statement run, because that run's finally
        /// block resets it to false.
        /// </summary>
        private bool callaza_i_bGenerovatVPozadi;
        /// <summary>
        /// True when the SQLClient/Active module parameter equals 1. It decides which
        /// stored-procedure API runs the control statement.
        /// </summary>
        private bool callaza_i_bSQLClient;

        private CALLAZA_FDPDPH callaza_i_clsFDPDPH;

        /// <summary>
        /// The parent reference is set before the SQL is read, so both are ready when the load
        /// event finishes filling in the placeholders.
        /// </summary>
        public CALLAZA_FDDPH20(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// Keeps a typed reference to the parent only when its runtime type is CALLAZA_FDPDPH. Any
        /// other parent, or none, leaves the field null, and loading then fails when it reads the
        /// parent's settings.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                string sParentType = CALLAZA_p_ParentObject.GetType().FullName;
                switch (sParentType)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH":
                        callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
                        break;
                }
            }
        }

        /// <summary>
        /// Reads SQL entries 1 and 2. Only entry 1 has its prefix placeholder replaced here, with
        /// the add-on namespace followed by the add-on code.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            callaza_i_sSelectExecDPHCM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            callaza_i_sSelectExecSPDPHKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
        }

#region " Properties "

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }
        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get { return callaza_i_clsFDPDPH; }
        }
        public string CALLAZA_p_DatumOd
        {
            get { return callaza_i_sDatumOd; }
        }
        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }
        public string CALLAZA_p_Riadok
        {
            get { return callaza_i_sRiadok; }
        }
        public string CALLAZA_p_PrepocetCM
        {
            get { return callaza_i_sPrepocetCM; }
        }
        public string CALLAZA_p_ZdanObdobie
        {
            get { return callaza_i_sZdanObdob; }
        }
        public string CALLAZA_p_Mesiac
        {
            get { return this.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_Kvartal
        {
            get { return this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_Rok
        {
            get { return this.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_NazovFirmy
        {
            get { return this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }
        /// <summary>
        /// Joins street and number with a space, then a comma and space, then postcode and town.
        /// For example, parts A, 1, B and C give "A 1, B C".
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get { return this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " + this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
        }
        public string CALLAZA_p_CasovaZnacka
        {
            get { return callaza_i_sCasovaZnacka; }
        }
        public int CALLAZA_p_FormNumber
        {
            get { return callaza_i_iFormNumber; }
        }
        public string CALLAZA_p_MenaSablony
        {
            get { return callaza_i_sMenaSablony; }
        }
        public string CALLAZA_p_TemplateDPH
        {
            get { return this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value; }
        }
        public string CALLAZA_p_StatSablony
        {
            get { return callaza_i_sStatSablony; }
        }
        public bool CALLAZA_p_Zaokruhlovanie
        {
            get { return callaza_i_bZaokruhlovanie; }
        }
        public bool CALLAZA_p_SkupinovaDPH
        {
            get { return callaza_i_bSkupinovaDPH; }
        }
        public string CALLAZA_p_DatabazaSKUP
        {
            get { return callaza_i_sDatabazaSKUP; }
        }
        public bool CALLAZA_p_DodatocnyKV
        {
            get { return callaza_i_bDodatocnyKV; }
        }

#endregion

        /// <summary>
        /// The form data is loaded before the base load logic runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Runs entry 1 with action 3 for the company database. Outside group mode the second
        /// database placeholder becomes empty. In group mode both placeholders become the company
        /// database, and a second run uses the group database for both. The base close logic runs
        /// afterwards.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            string sSelect = callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1", this.CALLAZA_p_SboCompany.CompanyDB);
            sSelect = sSelect.Replace("callaza_DatabazaSKUP2", callaza_i_bSkupinovaDPH ? this.CALLAZA_p_SboCompany.CompanyDB : "");
            this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect.Replace("callaza_Akcia", "3"));
            if (callaza_i_bSkupinovaDPH)
            {
                sSelect = callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
                sSelect = sSelect.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect.Replace("callaza_Akcia", "3"));
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Pane buttons switch the visible pane. Errors are shown in a message box. The base
        /// handler runs in the finally block, so BubbleEvent is always assigned.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }
                // A UID starting with CALLAZA_BK stores the two characters after that
                // ten-character prefix as the row, exposed through CALLAZA_p_Riadok. For example,
                // CALLAZA_BK05 gives 05 and opens CALLAZA_FZDDPH with this form as parent. Any
                // other UID of ten or more characters clears the row.
                if (pVal.ItemUID.Length >= 10)
                {
                    if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BK")
                    {
                        callaza_i_sRiadok = pVal.ItemUID.Substring(10, 2);
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else callaza_i_sRiadok = "";
                }
            }
            catch (Exception exc)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // Printing runs only when the mandatory check passes. The print fields are filled
                // from the current values before the report is generated.
                case "CALLAZA_BNH":
                    if (CALLAZA_m_KontrolaHodnot() == false) break;
                    CALLAZA_m_NaplnItemsLevel3();

                    CALLAZA_m_PrintDPH();
                    break;

                case "CALLAZA_BZD":
                    this.CALLAZA_m_PrintZoznamDokladov();
                    break;

                case "CALLAZA_BZPD":
                    this.CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;

                // The confirmation print first builds the combined street and ID fields, then
                // fills the print fields for rows 28 to 34, then generates the report.
                case "CALLAZA_BNHP":
                    CALLAZA_m_NastaveniePrePotvrdenie();
                    CALLAZA_m_NaplnItemsLevel3Potvrdenie();

                    CALLAZA_m_PrintPotvrdenie();
                    break;

                case "CALLAZA_BXML":
                    if (CALLAZA_m_KontrolaHodnot() == false) break;
                    this.CALLAZA_m_SaveToXML();
                    break;

                // Option 3 of CALLAZA_ODPR requires an imported file; without one, an error is
                // shown and nothing runs.
                case "CALLAZA_BFKV":
                    int iReturn = 1;
                    if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3" && callaza_i_sFile == "")
                    {
                        iReturn = 0;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                    }
                    if (iReturn == 1)
                    {
                        // With CALLAZA_HGKV set to Y, the calculation runs on a separate thread
                        // and no form opens afterwards. Otherwise it runs inline, and the
                        // follow-up form opens only if the calculation left the result flag true.
                        callaza_i_bGenerovatVPozadi = this.CALLAZA_p_Items["CALLAZA_HGKV"].CALLAZA_p_Value == "Y" ? true : false;
                        if (callaza_i_bGenerovatVPozadi)
                        {
                            CALLAZA_m_GetValuesDphKV0();
                        }
                        else
                        {
                            CALLAZA_m_GetValuesDphKV();
                            if (callaza_i_bReturn)
                            {
                                // Uses the same threshold choice as CALLAZA_m_OpenForm: the 17
                                // variant from the later threshold, the 16 variant from the
                                // earlier one, and the base form before both.
                                if (callaza_i_iDatumOd >= 20170101)
                                {
                                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH17", this, false);
                                }
                                else if (callaza_i_iDatumOd >= 20160401)
                                {
                                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH16", this, false);
                                }
                                else
                                {
                                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH", this, false);
                                }
                            }
                        }
                    }
                    break;

                case "CALLAZA_BOKV":
                    CALLAZA_m_OpenForm();
                    break;

                // Pressing any of these three items re-evaluates whether the file path field and
                // its picker are enabled.
                case "CALLAZA_ODPR":
                case "CALLAZA_ODPO":
                case "CALLAZA_ODPD":
                    CALLAZA_m_HandleODPR();
                    break;

                case "CALLAZA_BFRKV":
                    CALLAZA_m_SetFile();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Each validated item is marked as changed. A changed CALLAZA_EK sign item accepts only +
        /// or -; any other value is reverted to the sign in the snapshot and its changed mark is
        /// cleared. Any other changed CALLAZA_EK item starts the recalculation. A manual edit of
        /// the file path updates the stored file.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            if (pVal.ItemUID.IndexOf("CALLAZA_EK", 0) > -1 && pVal.ItemChanged)
            {
                // The IndexOf call inspects only the last character, so this matches UIDs ending
                // in Z.
                if (pVal.ItemUID.IndexOf("Z", pVal.ItemUID.Length-1, 1) > -1 && (!this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("+") && !this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("-")))
                {
                    // Snapshot sign rows hold -1 or 1 as text. For example, an old -1 restores -,
                    // and any other value restores +.
                    this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1" ? "-" : "+";
                    this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = false;
                }
                else
                {
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }
            else if (pVal.ItemChanged)
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_EFRKV":
                        callaza_i_sFile = this.CALLAZA_p_Items["CALLAZA_EFRKV"].CALLAZA_p_Value;
                        break;
                }
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Cancels closing while a worker thread has set the flag. Otherwise the base handler
        /// decides.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                if (callaza_i_bThread) BubbleEvent = false;
            }
            catch
            {
            }
            if (BubbleEvent) base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Copies settings from the parent and fills the form in a fixed order. First come the SQL
        /// placeholders and the control visibility by currency, then accuracy and recalculation
        /// flags, then period and template. After that, values from the parent's first result are
        /// applied by column name, followed by the snapshot and the formula table. Values from the
        /// second result by row come last. Any failure is rethrown with the form name prefixed.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                callaza_i_sStatSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_StatSablony;
                callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie;

                // Entry 1 already has its prefix replaced. The timestamp and form number go in
                // here; the procedure name and template are added further down.
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // A template in the local currency uses entry 3; any other currency uses entry 4.
                if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                    callaza_i_sInsertIntoXMLTable = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
                else
                    callaza_i_sInsertIntoXMLTable = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);

                callaza_i_sInsertIntoXMLTable = callaza_i_sInsertIntoXMLTable.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sInsertIntoXMLTable = callaza_i_sInsertIntoXMLTable.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                callaza_i_bSkupinovaDPH = this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y" ? true : false;
                callaza_i_sDatabazaSKUP = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatabazaSKUP;

                // Local currency uses procedure DPH_1. In group mode both document-list buttons
                // are then disabled. Outside group mode the recalculated-list button is shown and
                // enabled, and the group checkbox is hidden when there is no group database. Other
                // currencies use DPHCM_1 and hide both the recalculated-list button and the group
                // checkbox. The recalculated-list button can still be disabled further down.
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                    if (callaza_i_bSkupinovaDPH)
                    {
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZD", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                    }
                    else
                    {
                        if (callaza_i_sDatabazaSKUP == "") this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                        this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                    }
                }
                else
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");

                    this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                    this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                }

                DataRow orRow = null;

                callaza_i_TemplateDphDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // Rounding fixes the accuracy at 2 decimals. Without rounding, the
                    // TotalsAccuracy admin setting applies and the XML button is disabled.
                    // int.Parse throws on a non-numeric setting, which aborts the load.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie == true)
                    {
                        callaza_i_iTotalsAccuracy = 2;
                    }
                    else
                    {
                        string sInfo=string.Empty;
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sInfo);
                        callaza_i_iTotalsAccuracy = int.Parse(sInfo);
                        this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }


                    // Stored as Y or N because the value is substituted into SQL and passed as a
                    // procedure parameter.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM == false)
                    {
                        this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
                        callaza_i_sPrepocetCM = "N";
                    }
                    else callaza_i_sPrepocetCM = "Y";

                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;

                    callaza_i_iDatumOd = int.Parse(CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));



                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    callaza_i_sTemplateDPHNazovProc = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);

                    // Only the first row of the parent's first result is used. Each column whose
                    // name matches an item UID sets that item's converted value.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                    {
                        orRow = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];

                        foreach (System.Data.DataColumn c in orRow.Table.Columns)
                        {
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains(c.ColumnName))
                            {
                                this.CALLAZA_p_Items[c.ColumnName].CALLAZA_p_ValueConverted = orRow[c.ColumnName].ToString();
                            }
                        }
                    }
                }
                // The snapshot is built before the second result is applied, so its old values
                // come from the first result.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));
                CALLAZA_m_NacitanieHodnot();
                // Loads the formula table now, so the first edit does not have to.
                if (callaza_i_bValuesPtab == false) CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);

                // Each row of the second result names a field in Kolonka and gives its value in
                // Hodnota. For example, Kolonka 05 sets item CALLAZA_EK05. Rows without a matching
                // item are skipped.
                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                {
                    orRow = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];

                    foreach (System.Data.DataRow c in orRow.Table.Rows)
                    {
                        if (this.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + c["Kolonka"].ToString()))
                        {
                            this.CALLAZA_p_Items["CALLAZA_EK" + c["Kolonka"].ToString()].CALLAZA_p_ValueConverted = c["Hodnota"].ToString();
                        }
                    }
                }
                callaza_i_sInputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Sets whether the file fields are enabled for the option selected on load.
                CALLAZA_m_HandleODPR();
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + exc.Message);
            }
        }

        /// <summary>
        /// Runs sp_&lt;prefix&gt;&lt;code&gt;_DPH_Ptab with the template name and caches the table
        /// on success. On error it shows the message and leaves the flag false, so the next edit
        /// tries again.
        /// </summary>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                ArrayList alParameters = new ArrayList();
                alParameters.Add(callaza_a_sTemplateDPH);
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP oResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", alParameters, false);
                if (!oResultSP.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPtab = oResultSP.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(oResultSP.CALLAZA_p_ErrorDescription);
                }
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + exc.Message);
            }
        }

        /// <summary>
        /// Runs the control-statement calculation on a new STA thread and returns at once.
        /// Exceptions inside that thread are caught by the calculation itself.
        /// </summary>
        private void CALLAZA_m_GetValuesDphKV0()
        {
            try
            {
                Thread thread = new Thread(new ThreadStart(CALLAZA_m_GetValuesDphKV));
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV0 :: " + exc.Message);

            }
        }

        /// <summary>
        /// In group mode, entry 2 first runs against the group database. It can stop the run
        /// through a non-zero code in its first column or a VYPOCET_BLOKOVANY value of 1. Then the
        /// _DPH_KV or _DPHCM_KV procedure runs through one of two APIs and is checked the same way.
        /// On success with an imported file, that file's content is inserted into the database.
        /// </summary>
        private void CALLAZA_m_GetValuesDphKV()
        {
            bool bGenerovatVPozadi = callaza_i_bGenerovatVPozadi;
            DataTable dtVysledok = null;

            callaza_i_bDodatocnyKV = false;
            try
            {
                string sTemplateDPHNazovProc = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                string sAkcia = "1";
                // Action 10 replaces action 1 only when option 3 is selected and a file was
                // chosen. For example, option 3 with an empty path keeps action 1.
                if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3" && callaza_i_sFile != "")
                {
                    callaza_i_bDodatocnyKV = true;
                    sAkcia = "10";
                }
                callaza_i_bReturn = true;

                // During a background run, the buttons that start or depend on the calculation are
                // disabled. They are re-enabled after the procedure step, but only on the path
                // that reaches it.
                if (bGenerovatVPozadi)
                {
                    this.CALLAZA_p_Items["CALLAZA_BOKV"].CALLAZA_p_SboItem.Enabled = false;
                    this.CALLAZA_p_Items["CALLAZA_BFKV"].CALLAZA_p_SboItem.Enabled = false;
                    this.CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = false;
                    this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                }

                // Every placeholder of entry 2 is filled in here, including the group database,
                // the action and an empty section.
                if (callaza_i_bSkupinovaDPH)
                {
                    string sSqlInstCom1 = callaza_i_sSelectExecSPDPHKV.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);
                    sSqlInstCom1 = sSqlInstCom1.Replace("callaza_Sablona", sTemplateDPHNazovProc);
                    sSqlInstCom1 = sSqlInstCom1.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                    sSqlInstCom1 = sSqlInstCom1.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
                    sSqlInstCom1 = sSqlInstCom1.Replace("callaza_Akcia", sAkcia);
                    sSqlInstCom1 = sSqlInstCom1.Replace("callaza_Sekcia", "");
                    sSqlInstCom1 = sSqlInstCom1.Replace("callaza_ZaokSucty", callaza_i_bZaokruhlovanie ? "Y" : "N");
                    sSqlInstCom1 = sSqlInstCom1.Replace("callaza_PrepocetFC", callaza_i_sPrepocetCM);
                    sSqlInstCom1 = sSqlInstCom1.Replace("callaza_DatumOd", callaza_i_iDatumOd.ToString());
                    DataTable dtTable = null;
                    this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSqlInstCom1, ref dtTable, false, this.CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
                    if (dtTable.Rows.Count > 0)
                    {
                        // A first column of 0 means success. Any other value stops the run and
                        // shows the text from the second column.
                        if (dtTable.Rows[0][0].ToString() != "0")
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtTable.Rows[0][1].ToString());
                        }
                        else if ((dtTable.Columns.Contains("VYPOCET_BLOKOVANY") && dtTable.Rows.Count > 0))
                        {
                            if ((dtTable.Select("VYPOCET_BLOKOVANY=1")).Length > 0)
                            {
                                callaza_i_bReturn = false;
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                            }
                        }
                    }
                }
                if (callaza_i_bReturn)
                {
                    // Parameter order: template name, timestamp, form number, action, empty
                    // section, rounding Y or N, recalculation Y or N, company database only in
                    // group mode, and period start.
                    ArrayList alParamInstCom = new ArrayList();
                    alParamInstCom.Add(sTemplateDPHNazovProc);

                    ArrayList alParamInstQuery = new ArrayList();
                    // The clone starts with the template name; the remaining parameters are added
                    // only to the copy.
                    alParamInstQuery = (ArrayList)alParamInstCom.Clone();
                    alParamInstQuery.Add(callaza_i_sCasovaZnacka);
                    alParamInstQuery.Add(callaza_i_iFormNumber);
                    alParamInstQuery.Add(sAkcia);
                    alParamInstQuery.Add("");
                    alParamInstQuery.Add(callaza_i_bZaokruhlovanie ? "Y" : "N");
                    alParamInstQuery.Add(callaza_i_sPrepocetCM);
                    alParamInstQuery.Add(callaza_i_bSkupinovaDPH ? this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB : "");
                    alParamInstQuery.Add(callaza_i_iDatumOd.ToString());

                    // The procedure name is chosen after the template name was added to the
                    // parameters, so the parameter keeps the template and only the called
                    // procedure changes.
                    if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                    {
                        sTemplateDPHNazovProc = "DPH_KV";
                    }
                    else
                    {
                        sTemplateDPHNazovProc = "DPHCM_KV";
                    }

                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                    // A module parameter value of 1 selects the SQL-client call, which reports
                    // errors through an out string. Otherwise the stored-procedure runner is used,
                    // which reports errors through its result object.
                    callaza_i_bSQLClient = CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1" ? true : false;
                    if (!callaza_i_bSQLClient)
                    {
                        CALLAZA.Base.StoredProcs.CALLAZA_ResultSP oResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + sTemplateDPHNazovProc, alParamInstQuery, false);
                        if (!oResultSP.CALLAZA_p_IsError)
                        {
                            // A VYPOCET_BLOKOVANY row equal to 1 blocks the result even when the
                            // call itself succeeded.
                            if (oResultSP.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY") && oResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                            {
                                if ((oResultSP.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1")).Length > 0)
                                {
                                    callaza_i_bReturn = false;
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                                }
                            }
                        }
                        else
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(oResultSP.CALLAZA_p_ErrorDescription);
                        }
                    }
                    else
                    {
                        dtVysledok = CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + sTemplateDPHNazovProc, alParamInstQuery, out callaza_i_sErrMsg, false);
                        if (callaza_i_sErrMsg != "")
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                        else if (dtVysledok.Columns.Contains("VYPOCET_BLOKOVANY") && dtVysledok.Rows.Count > 0)
                        {
                            if ((dtVysledok.Select("VYPOCET_BLOKOVANY=1")).Length > 0)
                            {
                                callaza_i_bReturn = false;
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                            }
                        }
                    }
                    // The imported file is read in full. The namespace attribute for the schema
                    // matching the period start and the XML declaration are removed, and single
                    // quotes are doubled so the text fits inside a quoted SQL literal; for
                    // example, a'b becomes a''b.
                    if (callaza_i_bDodatocnyKV && callaza_i_bReturn)
                    {
                        string sXMLContent = new System.IO.StreamReader(callaza_i_sFile).ReadToEnd();
                        if (callaza_i_iDatumOd >= 20170101)
                        {
                            sXMLContent = sXMLContent.Replace(" xmlns=\"https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2017.xsd\"", "");
                        }
                        else if (callaza_i_iDatumOd >= 20160401)
                        {
                            sXMLContent = sXMLContent.Replace(" xmlns=\"https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2016.xsd\"", "");
                        }
                        else
                        {
                            sXMLContent = sXMLContent.Replace(" xmlns=\"https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2014.xsd\"", "");
                        }
                        sXMLContent = sXMLContent.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
                        sXMLContent = sXMLContent.Replace("'", "''");
                        string sSQL = callaza_i_sInsertIntoXMLTable.Replace("callaza_FileXMLContent", sXMLContent);
                        this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSQL);
                    }
                    // XML stays disabled without rounding, matching the settings applied at load.
                    if (bGenerovatVPozadi)
                    {
                        this.CALLAZA_p_Items["CALLAZA_BOKV"].CALLAZA_p_SboItem.Enabled = true;
                        this.CALLAZA_p_Items["CALLAZA_BFKV"].CALLAZA_p_SboItem.Enabled = true;
                        this.CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = true;
                        this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;

                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_03"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                }
            }
            catch (Exception exc)
            {
                // In a background run, an error whose text contains "Invalid Form" is not shown;
                // instead, the form is passed to the business layer's FormNull. All other errors
                // are shown.
                callaza_i_bReturn = false;
                if (exc.Message.IndexOf("Invalid Form") < 0 || !bGenerovatVPozadi)
                    this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV: " + exc.Message);
                else
                    this.CALLAZA_p_Bussiness.CALLAZA_m_FormNull(this.CALLAZA_p_SboForm);
            }
            finally
            {
                // Cleared whatever the outcome, so the next press reads the checkbox again.
                callaza_i_bGenerovatVPozadi = false;
                this.CALLAZA_p_SboApplication.StatusBar.SetText("");
            }
        }

        /// <summary>
        /// Picks the follow-up form by period start: the 17 variant at or above the later
        /// threshold, the 16 variant at or above the earlier one, and the base form otherwise. This
        /// form is passed as the parent.
        /// </summary>
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                if (callaza_i_iDatumOd >= 20170101)
                {
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH17", this, false);
                }
                else if (callaza_i_iDatumOd >= 20160401)
                {
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH16", this, false);
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH", this, false);
                }
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + exc.Message);
            }
        }

        /// <summary>
        /// Generates the FDF report from the template named in CALLAZA_ESAB. The add-on template
        /// directory is the source and the reports directory the output. A status message shows
        /// only while this runs.
        /// </summary>
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_Vykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_Vykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;

                callaza_Vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);


            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadPrintDPH :: " + exc.Message);
            }
            finally
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("");
            }
        }

        /// <summary>
        /// Prints the document list with the fixed values SK and EUR. On pane 1 or 2 with
        /// CALLAZA_OZDTV1 set to 2, the extra action values (a space and E) are set before the
        /// call; otherwise the printer object's own values are left in place.
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamDokladov callaza_TlacDPHZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_StatSablony = "SK";
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_TlacDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                if (this.CALLAZA_p_SboForm.PaneLevel == 1 || this.CALLAZA_p_SboForm.PaneLevel == 2)
                {
                    if (this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                    {
                        callaza_TlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = " ";
                        callaza_TlacDPHZoznamDokladov.CALLAZA_p_Akcia3 = "E";
                    }
                }
                callaza_TlacDPHZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc
                            , callaza_i_sPrepocetCM, this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac, this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, "EUR", "");
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + exc.Message);
            }
            finally
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("");
            }
        }

        /// <summary>
        /// Same setup as the document list but for recalculated documents. Unlike that list, this
        /// call passes no recalculation flag.
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamPrepocDokladov callaza_TlacDPHZoznamPrepocDokladov = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_StatSablony = "SK";
                callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                if (this.CALLAZA_p_SboForm.PaneLevel == 1 || this.CALLAZA_p_SboForm.PaneLevel == 2)
                {
                    if (this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                    {
                        callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia2 = " ";
                        callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia3 = "E";
                    }
                }
                callaza_TlacDPHZoznamPrepocDokladov.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc
                             , this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac, this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, "EUR", "");
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + exc.Message);
            }
            finally
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("");
            }
        }

        /// <summary>
        /// Selects the template named after the load-time template with the _Potvrdenie suffix; the
        /// directories are the same as for the main print.
        /// </summary>
        private void CALLAZA_m_PrintPotvrdenie()
        {
            try
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_Vykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_Vykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;
                callaza_Vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, callaza_i_sTemplateDPHNazovProc + "_Potvrdenie", callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintPotvrdenie :: " + exc.Message);
            }
            finally
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("");
            }
        }

        /// <summary>
        /// Fills the combined street field from street and number. The ID field is taken from
        /// CALLAZA_EIC, or from CALLAZA_ERC when CALLAZA_EIC is empty.
        /// </summary>
        private void CALLAZA_m_NastaveniePrePotvrdenie()
        {
            try
            {
                this.CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = string.Empty;

                this.CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;

                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = string.Empty;
                if (!this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value.Equals(string.Empty))
                {
                    this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                }
                else
                {
                    this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_ERC"].CALLAZA_p_Value;
                }
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NastaveniePrePotvrdenie :: " + exc.Message);
            }
        }

        /// <summary>
        /// Rebuilds the snapshot from the current CALLAZA_EK values after switching the add-on
        /// culture. It runs at load and after each recalculation, so the next edit compares against
        /// the latest values.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                callaza_i_dtValuesItemsOld.Clear();
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                foreach (CALLAZA.Base.Form.CALLAZA_Item oItem in this.CALLAZA_p_Items)
                {
                    if (oItem.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1)
                    {
                        DataRow dtrRow = callaza_i_dtValuesItemsOld.NewRow();
                        dtrRow["ItemUID"] = oItem.CALLAZA_p_SboItem.UniqueID;
                        if (oItem.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
                        {
                            dtrRow["Value"] = oItem.CALLAZA_p_ValueConverted == "-" ? -1 : 1;
                        }
                        else
                        {
                            dtrRow["Value"] = oItem.CALLAZA_p_ValueConverted;
                        }
                        callaza_i_dtValuesItemsOld.Rows.Add(dtrRow);
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + exc.Message);
            }
        }

        /// <summary>
        /// Cascades one edit through the formula table. Rows whose ItemIN is the edited item run in
        /// IDRiadku order. Each formula becomes SQL by substituting current and old values, and its
        /// OutValue, optional Message and optional Znamienko sign update ItemOUT. Outputs whose
        /// value or sign changed become the next round's inputs. The form stays frozen during the
        /// work and is unfrozen on error.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList alItemsToCalc = new ArrayList();
            ArrayList alItemsCalced = new ArrayList();
            string sItemOUT = "";
            string sVzorec = string.Empty;
            string sValueOLD = string.Empty;
            string sValueOLD_Znak = string.Empty;
            string sOutValue = string.Empty;

            double dValueOLD;
            double dValueNEW;
            bool bInfinity = false;
            bool bZmrazeny = false;

            try
            {
                if (callaza_i_bValuesPtab == false) CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);

                if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count > 0)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                    this.CALLAZA_p_SboForm.Freeze(true);
                    bZmrazeny = true;
                    alItemsToCalc.Add(callaza_a_sItemUID);

                    // The loop ends when no output changes, or after the pass for rows with an
                    // empty ItemIN, which sets bInfinity.
                    while (alItemsToCalc.Count > 0 && !bInfinity)
                    {
                        alItemsCalced.Clear();
                        foreach (object oItemIN in alItemsToCalc)
                        {
                            if (oItemIN.ToString().Equals(string.Empty))
                            {
                                bInfinity = true;
                            }
                            // In the final pass the filter becomes ItemIN='', which selects the
                            // rows that have no input item.
                            foreach (DataRow dtrRow in callaza_i_dtValuesPtab.Select("ItemIN='" + oItemIN.ToString() + "'", "IDRiadku"))
                            {
                                sItemOUT = dtrRow["ItemOUT"].ToString();
                                if (!dtrRow["Vzorec"].ToString().Equals(string.Empty))
                                {
                                    sValueOLD = string.Empty;
                                    sValueOLD_Znak = string.Empty;
                                    sOutValue = string.Empty;
                                    // The empty input of the final pass has no value or sign, so
                                    // the input placeholders are left unsubstituted.
                                    if (!oItemIN.ToString().Equals(string.Empty))
                                    {
                                        sValueOLD = callaza_i_dtValuesItemsOld.Select("ItemUID='" + oItemIN.ToString() + "'")[0]["Value"].ToString();
                                    }
                                    sValueOLD_Znak = callaza_i_dtValuesItemsOld.Select("ItemUID='" + sItemOUT + "'")[0]["Value"].ToString();
                                    sVzorec = dtrRow["Vzorec"].ToString();
                                    if (!oItemIN.ToString().Equals(string.Empty))
                                    {
                                        // Longer placeholders are replaced first because each
                                        // shorter one is a prefix of them: replacing ItemIN first
                                        // would turn ItemINold into a value followed by "old".
                                        // ItemINZold and ItemINZ refer to the input's sign item,
                                        // adding Z unless the UID already ends with it.
                                        if (sVzorec.IndexOf("ItemINZold") > -1)
                                        {
                                            sOutValue = callaza_i_dtValuesItemsOld.Select("ItemUID='" + oItemIN.ToString() + (oItemIN.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
                                            sVzorec = sVzorec.Replace("ItemINZold", sOutValue);
                                        }
                                        sVzorec = sVzorec.Replace("ItemINold", sValueOLD);
                                        if (sVzorec.IndexOf("ItemINZ") > -1)
                                        {
                                            sVzorec = sVzorec.Replace("ItemINZ", this.CALLAZA_p_Items[oItemIN.ToString() + (oItemIN.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted);
                                        }
                                        sVzorec = sVzorec.Replace("ItemIN", this.CALLAZA_p_Items[oItemIN.ToString()].CALLAZA_p_ValueConverted);
                                    }
                                    // The same ordering rule applies: ItemOUTold, the snapshot
                                    // value of the output, is replaced before ItemOUT, its current
                                    // value.
                                    sVzorec = sVzorec.Replace("ItemOUTold", sValueOLD_Znak);
                                    sVzorec = sVzorec.Replace("ItemOUT", this.CALLAZA_p_Items[sItemOUT].CALLAZA_p_ValueConverted);

                                    // Each SubstN names another item. Its sign item is replaced
                                    // first by the sign followed by 1, so - gives -1, + gives +1
                                    // and an empty sign gives 1. Then the item name is replaced by
                                    // its value.
                                    for (int i = 1; i <= 9; i++)
                                    {
                                        if (!dtrRow["Subst" + i.ToString()].ToString().Equals(string.Empty))
                                        {
                                            if (sVzorec.IndexOf(dtrRow["Subst" + i.ToString()].ToString() + "Z") > -1)
                                            {
                                                sVzorec = sVzorec.Replace(dtrRow["Subst" + i.ToString()].ToString() + "Z", this.CALLAZA_p_Items[dtrRow["Subst" + i.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted + "1");
                                            }
                                            sVzorec = sVzorec.Replace(dtrRow["Subst" + i.ToString()].ToString(), this.CALLAZA_p_Items[dtrRow["Subst" + i.ToString()].ToString()].CALLAZA_p_ValueConverted);
                                        }
                                    }
                                    // The result is read from the first row's OutValue, Message
                                    // and Znamienko columns. With no rows, the new value equals
                                    // the old one and nothing is queued.
                                    DataTable dtOutValue = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sVzorec);
                                    dValueOLD = double.Parse(this.CALLAZA_p_Items[sItemOUT].CALLAZA_p_ValueConverted);
                                    dValueNEW = dtOutValue.Rows.Count > 0 ? double.Parse(dtOutValue.Rows[0]["OutValue"].ToString()) : dValueOLD;

                                    sOutValue = String.Empty;
                                    if (dtOutValue.Rows.Count > 0)
                                    {
                                        if (!dtOutValue.Rows[0]["Message"].ToString().Equals(string.Empty))
                                        {
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtOutValue.Rows[0]["Message"].ToString());
                                        }
                                        this.CALLAZA_p_Items[sItemOUT].CALLAZA_p_ValueConverted = dtOutValue.Rows[0]["OutValue"].ToString();

                                        if (!dtOutValue.Rows[0]["Znamienko"].ToString().Equals(string.Empty))
                                        {
                                            sOutValue = this.CALLAZA_p_Items[sItemOUT + "Z"].CALLAZA_p_ValueConverted;
                                            this.CALLAZA_p_Items[sItemOUT + "Z"].CALLAZA_p_ValueConverted = dtOutValue.Rows[0]["Znamienko"].ToString();
                                        }
                                    }

                                    // A changed value queues the output item. An unchanged value
                                    // with a changed sign queues the sign item instead; for
                                    // example, 100 staying 100 while + turns into - queues the UID
                                    // followed by Z.
                                    if (dValueOLD != dValueNEW)
                                    {
                                        alItemsCalced.Add(sItemOUT);
                                    }
                                    else if (dtOutValue.Rows.Count > 0 && !dtOutValue.Rows[0]["Znamienko"].ToString().Equals(string.Empty) && sOutValue != this.CALLAZA_p_Items[sItemOUT + "Z"].CALLAZA_p_ValueConverted)
                                    {
                                        alItemsCalced.Add(sItemOUT + "Z");
                                    }
                                }
                            }
                        }
                        alItemsToCalc.Clear();
                        alItemsToCalc = (ArrayList)alItemsCalced.Clone();
                        // The empty entry triggers the final pass only when some row has an empty
                        // ItemIN and that pass has not yet run.
                        if (alItemsToCalc.Count == 0 && bInfinity == false && callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                        {
                            alItemsToCalc.Add("");
                        }
                    }
                    this.CALLAZA_p_SboForm.Freeze(false);
                    bZmrazeny = false;
                    this.CALLAZA_p_SboForm.Update();
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("");
                }
                // The snapshot is refreshed even when no formula table is available.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception exc)
            {
                if (bZmrazeny) this.CALLAZA_p_SboForm.Freeze(false);
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + exc.Message);
            }
        }

        /// <summary>
        /// For rows 01 to 38, splits each CALLAZA_EK value into CALLAZA_E&lt;row&gt;1 and
        /// CALLAZA_E&lt;row&gt;2. The sign moves to the sign item where one exists, and decimals
        /// are cut to the accuracy. For example, with accuracy 2, parts -125 and 507 give sign -,
        /// integer 125 and decimals 50. Zero values leave both print items empty.
        /// </summary>
        private void CALLAZA_m_NaplnItemsLevel3()
        {
            string sCislo, sCislo2, sCislo3;
            try
            {
                string sRiadok = "";

                for (int iRiadok = 1; iRiadok <= 38; iRiadok++)
                {
                    sRiadok = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(iRiadok, 2);
                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(this.CALLAZA_p_Items["CALLAZA_EK" + sRiadok].CALLAZA_p_ValueConverted, out sCislo, out sCislo2);
                    sCislo3 = "";
                    if (this.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + sRiadok + "Z"))
                    {
                        // A zero value gets no sign, so its sign item is cleared.
                        if (sCislo.IndexOf("-") > -1) sCislo3 = "-";
                        else if (sCislo != "0" || sCislo2 != "0") sCislo3 = "+";

                        this.CALLAZA_p_Items["CALLAZA_EK" + sRiadok + "Z"].CALLAZA_p_ValueConverted = sCislo3;
                        if (sCislo3 != "") sCislo = sCislo.Replace(sCislo3, "");
                    }
                    // An empty integer part becomes 0, and a lone minus becomes -0.
                    sCislo = sCislo == "" || sCislo == "-" ? sCislo + "0" : sCislo;
                    if (sCislo != "0" || sCislo2 != "0")
                    {
                        this.CALLAZA_p_Items["CALLAZA_E" + sRiadok + "1"].CALLAZA_p_ValueConverted = sCislo;
                        // The kept length is the smaller of the decimal length and the accuracy:
                        // with accuracy 2, 5 stays 5 and 507 becomes 50.
                        this.CALLAZA_p_Items["CALLAZA_E" + sRiadok + "2"].CALLAZA_p_ValueConverted = sCislo2.Substring(0, sCislo2.Length < callaza_i_iTotalsAccuracy ? sCislo2.Length : callaza_i_iTotalsAccuracy);
                    }
                    else
                    {
                        this.CALLAZA_p_Items["CALLAZA_E" + sRiadok + "1"].CALLAZA_p_ValueConverted = "";
                        this.CALLAZA_p_Items["CALLAZA_E" + sRiadok + "2"].CALLAZA_p_ValueConverted = "";
                    }
                }

            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3 :: " + exc.Message);
            }
        }

        /// <summary>
        /// Covers rows 28 to 34 only, writing one print field each as integer, comma and shortened
        /// decimals. For example, parts 12 and 345 with accuracy 2 give 12,34. The sign stays in
        /// the integer part.
        /// </summary>
        private void CALLAZA_m_NaplnItemsLevel3Potvrdenie()
        {
            string sCislo, sCislo2;
            try
            {
                string sRiadok = "";
                for (int iRiadok = 28; iRiadok <= 34; iRiadok++)
                {
                    sRiadok = iRiadok.ToString();
                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(this.CALLAZA_p_Items["CALLAZA_EK" + sRiadok].CALLAZA_p_ValueConverted, out sCislo, out sCislo2);
                    sCislo = sCislo == "" || sCislo == "-" ? sCislo + "0" : sCislo;

                    if (sCislo != "0" || sCislo2 != "0")
                    {
                        this.CALLAZA_p_Items["CALLAZA_E" + sRiadok + "1"].CALLAZA_p_ValueConverted = sCislo + "," + sCislo2.Substring(0, sCislo2.Length < callaza_i_iTotalsAccuracy ? sCislo2.Length : callaza_i_iTotalsAccuracy);
                    }
                    else
                    {
                        this.CALLAZA_p_Items["CALLAZA_E" + sRiadok + "1"].CALLAZA_p_ValueConverted = "";
                    }
                }

            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3Potvrdenie :: " + exc.Message);
            }
        }

        /// <summary>
        /// Starts the XML export on an STA thread; the button handler returns without waiting.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                Thread thread = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + exc.Message);
            }
        }

        /// <summary>
        /// Sets the thread flag first, so the form cannot close during the export. It then builds
        /// the date fields and the Roman quarter before generating the XML report.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                callaza_i_bThread = true;

                string sDatum = this.CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value + "." + this.CALLAZA_p_Items["CALLAZA_EMD"].CALLAZA_p_Value + "." + this.CALLAZA_p_Items["CALLAZA_ERD"].CALLAZA_p_Value;
                // A date whose first or last part is empty is cleared. For example, day 1, month 2
                // and an empty year give 1.2., which becomes empty; an empty middle part is kept.
                if (sDatum.IndexOf(".") == 0 || sDatum.LastIndexOf(".") == sDatum.Length - 1) sDatum = sDatum = "";
                this.CALLAZA_p_Items["CALLAZA_EDDDP"].CALLAZA_p_Value = sDatum;

                sDatum = this.CALLAZA_p_Items["CALLAZA_ED"].CALLAZA_p_Value + "." + this.CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value + "." + this.CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value;
                if (sDatum.IndexOf(".") == 0 || sDatum.LastIndexOf(".") == sDatum.Length - 1) sDatum = sDatum = "";
                this.CALLAZA_p_Items["CALLAZA_EDV"].CALLAZA_p_Value = sDatum;
                string sValue = this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                switch (sValue)
                {
                    case "1":
                    case "2":
                    case "3":
                        this.CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "I".PadLeft(int.Parse(sValue), 'I');
                        break;
                    case "4":
                        this.CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "IV";
                        break;
                }

                CALLAZA_Vykazy callaza_Vykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_Vykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

                // Uses the xml1 report type with the template name, followed by the output type
                // after an underscore when one is set.
                callaza_Vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + (callaza_i_sTypVystupu != "" ? "_" : "") + callaza_i_sTypVystupu, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, "", true, false);
            }
            catch (Exception exc)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Checks only that CALLAZA_OPD has a value. The message combines the form's text with the
        /// item's own mandatory-field message.
        /// </summary>
        private bool CALLAZA_m_KontrolaHodnot()
        {
            bool bReturn = true;
            try
            {
                if (this.CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_Value == "")
                {
                    bReturn = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                    callaza_i_sErrMsg += this.CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_MandatoryErrMsg;
                    this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + exc.Message);
            }
            return bReturn;
        }

        /// <summary>
        /// Enables the import path and its picker only for option 3 of CALLAZA_ODPR.
        /// </summary>
        private void CALLAZA_m_HandleODPR()
        {
            bool bEnable = false;
            if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3")
            {
                bEnable = true;
            }
            else
            {
                bEnable = false;
            }
            this.CALLAZA_m_SwitchItemEnable("CALLAZA_EFRKV", bEnable);
            this.CALLAZA_m_SwitchItemEnable("CALLAZA_BFRKV", bEnable);
        }

        /// <summary>
        /// The file dialog runs on its own STA thread, and the button handler returns at once.
        /// </summary>
        private void CALLAZA_m_SetFile()
        {
            try
            {
                Thread thread = new Thread(new ThreadStart(CALLAZA_m_ThreadSetFile));
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + exc.Message);
            }
        }

        /// <summary>
        /// Chooses the dialog's start folder: the reports folder when the business output folder is
        /// empty, the output folder when it exists, and otherwise an error with %par1% replaced by
        /// the path. The item is then set from the stored file, which still holds the previous path
        /// after an error.
        /// </summary>
        private void CALLAZA_m_ThreadSetFile()
        {
            string sDir = string.Empty;
            try
            {
                callaza_i_bThread = true;

                sDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (sDir.Equals(string.Empty))
                {
                    callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sDir))
                {
                    callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sDir), 1, "", "", "");
                }

                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EFRKV", callaza_i_sFile);
            }
            catch (Exception exc)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

    }
}
