/*
 * Shows a tax return form whose fields are filled from a parent CALLAZA_FDPDPH form, and keeps
 * dependent fields in step when the user edits one. On load, CALLAZA_m_LoadForm copies the
 * parent's timestamp, form number, template, currency, flags and two result tables into fields and
 * items. It also completes a select template by filling in its placeholders, snapshots every
 * numeric "CALLAZA_EP" field and loads the formula table once. An edit to such a field starts
 * CALLAZA_m_PrepocetHodnot, which spreads the change wave by wave through the formula rows and
 * then takes a new snapshot. Buttons switch panes, open a row form or print document lists, and
 * closing runs the select once more with action 3.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using SAPbobsCOM;
using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Form for the Polish VAT return. It takes its period, template, rounding and calculated
    /// values from the parent CALLAZA_FDPDPH form and recalculates dependent fields from the
    /// formula table when the user edits one.
    /// </summary>
    public class CALLAZA_FDDPHPL14 : CALLAZA_Form
    {
        #region  DeklaraciaPremennych

        string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Snapshot of each numeric "CALLAZA_EP" item, one row per item with ItemUID and Value
        /// columns. It is rebuilt by CALLAZA_m_NacitanieHodnot at load and after every
        /// recalculation. Formulas read their "old" values from it.
        /// </summary>
        System.Data.DataTable callaza_i_dtValuesItemsOld;
        /// <summary>
        /// Formula rows for the current template. CALLAZA_m_PrepocetHodnot reads the columns
        /// ItemIN, ItemOUT, Vzorec, IDRiadku and Subst1 to Subst5. The table is filled at most once
        /// per form, because callaza_i_bValuesPtab guards the load.
        /// </summary>
        System.Data.DataTable callaza_i_dtValuesPtab;
        CALLAZA_AddOn callaza_i_clsAddOn;
        string callaza_i_sTemplateDPHNazovProc;
        int callaza_i_iTotalsAccuracy;
        int callaza_i_iFormNumber;
        bool callaza_i_bValuesPtab;

        string callaza_i_TemplateDphDir = "";
        string callaza_i_OutputFdfDir = "";
        string callaza_i_sCasovaZnacka = "";
        string callaza_i_sMenaSablony = "";
        string callaza_i_sDatumOd = "";
        string callaza_i_sDatumDo = "";
        /// <summary>
        /// Row key taken from a pressed "CALLAZA_BP" button. It is set just before the
        /// CALLAZA_FZDDPH form is created and is exposed through CALLAZA_p_Riadok.
        /// </summary>
        string callaza_i_sRiadok = "";
        string callaza_i_sPrepocetCM = "";
        string callaza_i_sZdanObdob = "";
        /// <summary>
        /// Select template whose placeholders are filled in over time. The namespace and add-on
        /// code are filled in the constructor, and the timestamp, form number and procedure name in
        /// CALLAZA_m_LoadForm. The callaza_Akcia placeholder is replaced only in a temporary copy
        /// when the form closes.
        /// </summary>
        string callaza_i_sSelectExecDPHCM = "";
        CALLAZA_FDPDPH callaza_i_clsFDPDPH;
        #endregion

        #region Konstruktor
        public CALLAZA_FDDPHPL14(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The parent must be resolved before the form loads, because CALLAZA_m_LoadForm reads
            // all of its starting data through CALLAZA_p_ParentFormFDPDPH.
            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// Only a parent of type CALLAZA_FDPDPH is kept. With any other parent, or none,
        /// callaza_i_clsFDPDPH stays null and CALLAZA_m_LoadForm dereferences it before its own
        /// null check, so it throws.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (this.CALLAZA_p_ParentObject != null)
            {
                string callaza_l_sParentObjectName = this.CALLAZA_p_ParentObject.GetType().FullName;
                switch (callaza_l_sParentObjectName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH":
                        callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)this.CALLAZA_p_ParentObject;
                        break;
                }
            }
        }
        
        /// <summary>
        /// The select template comes from the form's SQL source file. The namespace and add-on code
        /// are substituted now, while callaza_Znacka, callaza_FormNumber and callaza_Akcia are left
        /// for later once their values are known.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            callaza_i_sSelectExecDPHCM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            // Example: with a prefix "X_" and an add-on code "ABC", every
            // "PrefixNamespaceAddOnCode" in the template becomes "X_ABC". The same prefix and code
            // form the formula procedure name in CALLAZA_m_GetValuesPtab.
            callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
        }
        #endregion

        #region properties

        #region generalProperties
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
        /// <summary>
        /// Always returns an empty string. It is passed as the month argument to both document-list
        /// prints.
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get { return ""; }
        }
        public string CALLAZA_p_Kvartal
        {
            // Reads the converted values of the EZOS and EZOR items, so these two properties
            // reflect whatever is shown on the form at the moment they are read.
            get { return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_Rok
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_NazovFirmy
        {
            get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }
        /// <summary>
        /// Always returns an empty string. It is what the document-list printers receive as the
        /// address.
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get { return ""; }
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
        #endregion
        #endregion

        #region Eventy
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's own loading runs first, so the base handler runs only after the items
            // have been filled from the parent.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Replace returns a new string, so the stored template keeps its callaza_Akcia
            // placeholder. Only this single call runs with action "3", and its result table is not
            // used.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectExecDPHCM.Replace("callaza_Akcia", "3"));
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The two pane buttons switch between pane levels 1 and 2. Other items fall
                // through to the prefix check below.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }

                // UIDs shorter than ten characters leave callaza_i_sRiadok unchanged. Longer UIDs
                // either set it from a "CALLAZA_BP" button or clear it.
                if (pVal.ItemUID.Length >= 10)
                {
                    if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BP")
                    {
                        // The cut starts at index 9, which is the "P" of the prefix. Example:
                        // "CALLAZA_BP12" gives the row key "P12".
                        callaza_i_sRiadok = pVal.ItemUID.Substring(9, pVal.ItemUID.Length - 9);
                        // This form is passed as the parent, and callaza_i_sRiadok has already
                        // been set for the row that was pressed.
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                    {
                        callaza_i_sRiadok = "";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error from the pane switch or from opening the form is shown in a message
                // box and is not rethrown, and the finally block still hands the event to the base
                // handler.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // After the press has been handled, CALLAZA_BZD prints the list of documents and
                // CALLAZA_BZPD prints the list of recalculated documents. CALLAZA_BZPD is shown
                // only for templates in local currency.
                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Every validated item is flagged as changed. Recalculation runs only for "CALLAZA_EP"
        /// items whose value actually changed and whose character after that prefix parses as a
        /// digit.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            if (pVal.ItemUID.IndexOf("CALLAZA_EP", 0) > -1)
            {
                if (pVal.ItemChanged)
                {
                    try
                    {
                        // "CALLAZA_EP" is ten characters long, so index 10 is the first character
                        // after it. Example: "CALLAZA_EP7" parses 7 and triggers a recalculation,
                        // while "CALLAZA_EPA" throws FormatException and skips it. The empty catch
                        // also swallows any exception thrown by CALLAZA_m_PrepocetHodnot.
                        int.Parse(pVal.ItemUID.Substring(10, 1));
                        this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                    }
                    catch { }
                }
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region MetódyFormulárov
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off, because this form only displays and
                // recalculates values.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                // These replacements change the stored template itself. After this, only
                // callaza_Akcia is still left unfilled.
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
                // The template currency picks the procedure name. The local currency gives "DPH_1"
                // and enables and shows CALLAZA_BZPD, while any other currency gives "DPHCM_1" and
                // hides and disables that button.
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                }
                DataRow callaza_l_drDPH = null;
                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // Without rounding, the precision comes from the company's TotalsAccuracy
                    // setting and CALLAZA_BXML is disabled. With rounding, two decimal places are
                    // used. int.Parse throws if that setting is not numeric.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie == false)
                    {
                        string callaza_l_sTotAccuracy = "";
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sTotAccuracy);
                        callaza_i_iTotalsAccuracy = int.Parse(callaza_l_sTotAccuracy);
                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                    {
                        callaza_i_iTotalsAccuracy = 2;//pocet des. miest
                    }
                    // The parent's boolean is stored as "Y" or "N", the form in which it is passed
                    // to the document-list print.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM == false)
                    {
                        callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        callaza_i_sPrepocetCM = "Y";
                    }

                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    // The template value placed in CALLAZA_ESAB also serves as the key for the
                    // formula table and is passed to the document-list prints.
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                    {
                        // Only the first row of ResultDPH is used. Each of its columns whose name
                        // matches an item UID fills that item's converted value, and columns
                        // without a matching item are ignored.
                        callaza_l_drDPH = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                        foreach (System.Data.DataColumn cMyCol in callaza_l_drDPH.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(cMyCol.ColumnName))
                            {
                                CALLAZA_p_Items[cMyCol.ColumnName].CALLAZA_p_ValueConverted = callaza_l_drDPH[cMyCol.ColumnName].ToString();
                            }
                        }
                    }
                }
                // A new, empty snapshot table is created on each load, with both columns stored as
                // strings.
                callaza_i_dtValuesItemsOld = new System.Data.DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(System.String));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(System.String));
                // The snapshot is taken after ResultDPH fills the fields but before ResultDPH2
                // overwrites some of them. The first recalculation therefore reads its old values from the
                // ResultDPH values.
                CALLAZA_m_NacitanieHodnot();
                // The formula table is fetched here so that later edits need no extra call. If
                // this fetch fails, CALLAZA_m_PrepocetHodnot tries again.
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(this.callaza_i_sTemplateDPHNazovProc);
                }
                // Each ResultDPH2 row maps its Kolonka to item "CALLAZA_E" + Kolonka, and its
                // Hodnota becomes that item's value. Rows without a matching item are skipped.
                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                {
                    // Rows[0] is used only to reach its table, so the loop visits every row of
                    // ResultDPH2.
                    callaza_l_drDPH = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
                    foreach (System.Data.DataRow drRiadok in callaza_l_drDPH.Table.Rows)
                    {
                        if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + drRiadok["Kolonka"].ToString()))
                        {
                            CALLAZA_p_Items["CALLAZA_E" + drRiadok["Kolonka"].ToString()].CALLAZA_p_ValueConverted = drRiadok["Hodnota"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        /// <summary>
        /// Loads the recalculation formulas for the template from the
        /// sp_&lt;prefix&gt;&lt;code&gt;_DPH_Ptab procedure. callaza_i_bValuesPtab is set only on
        /// success.
        /// </summary>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                ArrayList callaza_l_alParams = new ArrayList();
                callaza_l_alParams.Add(callaza_a_sTemplateDPH);
                // The template name is the only parameter. The procedure name is built as "sp_" +
                // prefix + add-on code + "_DPH_Ptab".
                CALLAZA_ResultSP callaza_l_rDataSP = this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", callaza_l_alParams, false);
                if (!callaza_l_rDataSP.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPtab = callaza_l_rDataSP.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    // On error only a message is shown. The flag stays false and the old table
                    // stays in place, so the next recalculation calls this method again.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rDataSP.CALLAZA_p_ErrorDescription);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Generates an fdf report from the current template, reading its values from this form,
        /// with the template and report folders that were taken from the add-on at load.
        /// </summary>
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                // A loading warning stays in the status bar while the report is built, and the
                // finally block clears it whether or not the report succeeds.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // The printer receives its template, company name, empty address, country "PL",
                // form number and timestamp as properties before the print call. The period,
                // currency flag, quarter and year are passed as arguments, with "PLN" as the
                // currency.
                CALLAZA_TlacDPHZoznamDokladov TlacDPHZoz = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
                TlacDPHZoz.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                TlacDPHZoz.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                TlacDPHZoz.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                TlacDPHZoz.CALLAZA_p_StatSablony = "PL";
                TlacDPHZoz.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                TlacDPHZoz.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                TlacDPHZoz.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "PLN", "");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        /// <summary>
        /// Works like CALLAZA_m_PrintZoznamDokladov, except that the currency recalculation flag is
        /// not passed.
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamPrepocDokladov TlacDPHZoz = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                TlacDPHZoz.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                TlacDPHZoz.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                TlacDPHZoz.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                TlacDPHZoz.CALLAZA_p_StatSablony = "PL";
                TlacDPHZoz.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                TlacDPHZoz.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                TlacDPHZoz.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "PLN", "");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        /// <summary>
        /// Rebuilds the snapshot of "CALLAZA_EP" items whose UID character after that prefix is a digit.
        /// Recalculation reads old values from it and requires every referenced item to have a row.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                // Clear removes the old rows but keeps the columns, so the snapshot always matches
                // the current item values.
                callaza_i_dtValuesItemsOld.Clear();
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                foreach (CALLAZA_Item callaza_l_Item in CALLAZA_p_Items)
                {
                    // IndexOf matches "CALLAZA_EP" anywhere in the UID, but the digit test checks
                    // position 10 only.
                    if (callaza_l_Item.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EP") > -1)
                    {
                        try
                        {
                            // The parsed digit is used only as a test. A UID that is too short or
                            // has a non-digit there throws, and the empty catch leaves that item
                            // out of the snapshot.
                            int i = int.Parse(callaza_l_Item.CALLAZA_p_SboItem.UniqueID.Substring(10, 1));
                            System.Data.DataRow drDataRow = callaza_i_dtValuesItemsOld.NewRow();
                            drDataRow["ItemUID"] = callaza_l_Item.CALLAZA_p_SboItem.UniqueID;
                            drDataRow["Value"] = callaza_l_Item.CALLAZA_p_ValueConverted;
                            callaza_i_dtValuesItemsOld.Rows.Add(drDataRow);
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // Spreads one edit through the formula table wave by wave. Each wave runs, in IDRiadku
            // order, every formula row whose ItemIN is in the current list and writes the result
            // into its ItemOUT item. Outputs whose numeric value changed form the next wave. When
            // a wave is empty, the rows with an empty ItemIN run once. A new snapshot is taken at
            // the end, so the next edit compares against these new values.
            ArrayList callaza_l_alItemPrepoctu = new ArrayList();
            string callaza_l_sNewItemUID = "";
            string callaza_l_sVzorec = string.Empty;
            string callaza_l_sValuesItemOldOUT = string.Empty;
            string callaza_l_sValueItemZold = string.Empty;
            string callaza_l_sValueItemOut = string.Empty;
            double callaza_l_dPrepocitanaHodnota;
            bool callaza_l_bIsEmpty = false;
            bool callaza_l_bFrozen = false;
            try
            {
                // The formula table is loaded lazily if loading at form load failed. If it is
                // still null or empty, nothing is recalculated, but the snapshot is still
                // refreshed.
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }
                if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count > 0)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), SAPbouiCOM.BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // The form is frozen during the loop. If an exception is thrown, the catch
                    // unfreezes it and rethrows.
                    CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;
                    callaza_l_alItemPrepoctu.Add(callaza_a_sItemUID);
                    while (callaza_l_alItemPrepoctu.Count > 0)
                    {
                        ArrayList callaza_l_alAllParams = new ArrayList();
                        callaza_l_alAllParams.Clear();
                        foreach (object callaza_l_oItemIN in callaza_l_alItemPrepoctu)
                        {
                            if (callaza_l_oItemIN.ToString().Equals(string.Empty))
                            {
                                // This flag is set once the empty-key group has run, so the rows
                                // with an empty ItemIN run at most once per recalculation.
                                callaza_l_bIsEmpty = true;
                            }
                            // The UID is placed inside the quotes of the DataTable filter as it
                            // is, and the sort by IDRiadku fixes the order in which the formulas
                            // run.
                            foreach (System.Data.DataRow drPrepocet in callaza_i_dtValuesPtab.Select("ItemIN='" + callaza_l_oItemIN.ToString() + "'", "IDRiadku"))
                            {
                                callaza_l_sNewItemUID = drPrepocet["ItemOUT"].ToString();
                                // Rows with an empty formula are skipped. They still set the
                                // output UID variable, but they write no value.
                                if (!drPrepocet["Vzorec"].ToString().Equals(string.Empty))
                                {
                                    callaza_l_sValueItemZold = string.Empty;
                                    callaza_l_sValueItemOut = string.Empty;
                                    callaza_l_sValuesItemOldOUT = string.Empty;
                                    if (!callaza_l_oItemIN.ToString().Equals(string.Empty))
                                    {
                                        // Indexing [0] requires a snapshot row for the input.
                                        // Every UID a formula refers to must be a numeric
                                        // "CALLAZA_EP" item, or an IndexOutOfRangeException aborts
                                        // the whole recalculation.
                                        callaza_l_sValueItemOut = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_oItemIN.ToString() + "'")[0]["Value"].ToString();
                                    }
                                    // The output's old value always comes from the snapshot, even
                                    // for the empty-input group.
                                    callaza_l_sValuesItemOldOUT = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sNewItemUID + "'")[0]["Value"].ToString();
                                    callaza_l_sVzorec = drPrepocet["Vzorec"].ToString();

                                    if (!callaza_l_oItemIN.ToString().Equals(string.Empty))
                                    {
                                        // Longer placeholders are replaced before shorter ones
                                        // that they start with: "ItemINZold", then "ItemINold",
                                        // then "ItemINZ", then "ItemIN". Replacing "ItemIN" first
                                        // would break the others. Example: with a snapshot value
                                        // of 100 and a current value of 150, "ItemOUT + ItemIN -
                                        // ItemINold" becomes "ItemOUT + 150 - 100".
                                        if (callaza_l_sVzorec.IndexOf("ItemINZold") > -1)
                                        {
                                            // The paired "Z" item is the input UID with "Z"
                                            // appended, unless the UID already ends with a Z.
                                            callaza_l_sValueItemZold = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_oItemIN.ToString() + (callaza_l_oItemIN.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZold", CALLAZA_m_NumericValue(callaza_l_sValueItemZold));
                                        }
                                        callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINold", CALLAZA_m_NumericValue(callaza_l_sValueItemOut));
                                        if (callaza_l_sVzorec.IndexOf("ItemINZ") > -1)
                                        {
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZ", CALLAZA_m_NumericValue(CALLAZA_p_Items[callaza_l_oItemIN.ToString() + (callaza_l_oItemIN.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted));
                                        }
                                        callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemIN", CALLAZA_m_NumericValue(CALLAZA_p_Items[callaza_l_oItemIN.ToString()].CALLAZA_p_ValueConverted));
                                    }
                                    // "ItemOUTold" is replaced before "ItemOUT" for the same
                                    // reason. The new value is the output item's current value,
                                    // which an earlier row in the same wave may already have
                                    // changed.
                                    callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUTold", CALLAZA_m_NumericValue(callaza_l_sValuesItemOldOUT));
                                    callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUT", CALLAZA_m_NumericValue(CALLAZA_p_Items[callaza_l_sNewItemUID].CALLAZA_p_ValueConverted));
                                    // Subst1 to Subst5 name other items whose current values are
                                    // placed into the formula. A "<item>Z" occurrence is replaced
                                    // first.
                                    for (int i = 1; i <= 5; i++)
                                    {
                                        if (!drPrepocet["Subst" + i.ToString()].ToString().Equals(string.Empty))
                                        {
                                            if (callaza_l_sVzorec.IndexOf(drPrepocet["Subst" + i.ToString()].ToString() + "Z") > -1)
                                            {
                                                callaza_l_sVzorec = callaza_l_sVzorec.Replace(drPrepocet["Subst" + i.ToString()].ToString() + "Z", CALLAZA_m_NumericValue(CALLAZA_p_Items[drPrepocet["Subst" + i.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted));
                                            }
                                            // Each Subst name is replaced everywhere in the
                                            // formula text, so a name that is also part of a
                                            // longer token changes that token too.
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace(drPrepocet["Subst" + i.ToString()].ToString(), CALLAZA_m_NumericValue(CALLAZA_p_Items[drPrepocet["Subst" + i.ToString()].ToString()].CALLAZA_p_ValueConverted));
                                        }
                                    }

                                    // The formula text, with every value filled in, is run by the
                                    // business layer. Its first result row must have OutValue and
                                    // Message columns.
                                    System.Data.DataTable callaza_l_dtDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sVzorec);
                                    // The value shown before this formula ran is parsed, so an
                                    // empty field throws here. A result without a row leaves the
                                    // output as it is.
                                    double callaza_l_dStara_hodnota = double.Parse(CALLAZA_p_Items[callaza_l_sNewItemUID].CALLAZA_p_ValueConverted);
                                    callaza_l_dPrepocitanaHodnota = callaza_l_dtDataTable.Rows.Count > 0 ? double.Parse(callaza_l_dtDataTable.Rows[0]["OutValue"].ToString()) : callaza_l_dStara_hodnota;

                                    // A non-empty Message is shown to the user, but the new value
                                    // is written anyway.
                                    if (callaza_l_dtDataTable.Rows.Count > 0)
                                    {
                                        if (!callaza_l_dtDataTable.Rows[0]["Message"].ToString().Equals(string.Empty))
                                        {
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dtDataTable.Rows[0]["Message"].ToString());
                                        }
                                        CALLAZA_p_Items[callaza_l_sNewItemUID].CALLAZA_p_ValueConverted = callaza_l_dtDataTable.Rows[0]["OutValue"].ToString();
                                    }
                                    // Only a changed numeric value carries the output into the
                                    // next wave, which is what ends the loop once the values stop
                                    // changing. An output written by several rows can appear in
                                    // the next wave more than once.
                                    if (callaza_l_dStara_hodnota != callaza_l_dPrepocitanaHodnota)
                                    {
                                        callaza_l_alAllParams.Add(callaza_l_sNewItemUID);
                                    }
                                }
                            }
                        }
                        // The list built in this wave becomes the working list for the next pass.
                        callaza_l_alItemPrepoctu.Clear();
                        callaza_l_alItemPrepoctu = (ArrayList)callaza_l_alAllParams.Clone();
                        if (callaza_l_alItemPrepoctu.Count == 0 && !callaza_l_bIsEmpty)
                        {
                            // The empty-key rows run once, after the cascade from the edit has
                            // settled, and whatever they change then spreads in further waves.
                            if (callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                            {
                                callaza_l_alItemPrepoctu.Add("");
                            }
                        }
                    }
                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bFrozen = false;
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                // The snapshot is refreshed even when no formulas exist, so the old values always
                // reflect the state left after the last edit.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception ex)
            {
                if (callaza_l_bFrozen)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
                throw ex;
            }
        }
        /// <summary>
        /// Checks a value before it goes into a formula. Empty text, or text that parses as an
        /// invariant-culture float with optional thousands separators, is returned unchanged. Any
        /// other text throws FormatException, so only numbers or nothing are ever placed into the
        /// formula text.
        /// </summary>
        private static string CALLAZA_m_NumericValue(string callaza_a_sValue)
        {
            double callaza_l_dValue;
            if (string.IsNullOrEmpty(callaza_a_sValue) || double.TryParse(callaza_a_sValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out callaza_l_dValue))
            {
                return callaza_a_sValue;
            }
            // The exception message is the rejected text itself. Example: "1234.5" passes
            // unchanged, while "abc" throws and stops the recalculation through its catch.
            throw new FormatException(callaza_a_sValue);
        }
    }
}
