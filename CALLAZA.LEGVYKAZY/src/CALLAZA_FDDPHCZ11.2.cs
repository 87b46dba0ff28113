/*
 * Drives a report form that is opened from a parent CALLAZA_FDPDPH form and takes its period,
 * template, flags and result tables from it. The constructor loads three SQL texts and fills their
 * first placeholder. CALLAZA_m_LoadForm fills the rest, copies the parent's result rows into form
 * items and two matrices, and snapshots the CALLAZA_ER items. Editing a CALLAZA_ER item runs
 * CALLAZA_m_PrepocetHodnot, which applies SQL formulas from the Ptab procedure in waves and then
 * retakes the snapshot. Buttons print an FDF report or document lists, or start an XML export on a
 * separate thread whose busy flag blocks closing the form.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;

using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;
using DataRow = System.Data.DataRow;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDDPHCZ11 : CALLAZA_Form
    {
        #region Construktor
        /// <summary>
        /// Every string field listed here starts empty except the output encoding. Properties read
        /// before CALLAZA_m_LoadForm runs therefore return empty text, not null.
        /// </summary>
        public CALLAZA_FDDPHCZ11(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject):base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = String.Empty;
            callaza_i_TemplateDphDir = "";
            callaza_i_OutputFdfDir = "";
            // This encoding text is handed to CALLAZA_Vykazy as CALLAZA_p_Encoding by the XML
            // export thread. Nothing else in this form changes it after construction.
            callaza_i_sTypVystupu = "UTF8";
            callaza_i_sCasovaZnacka = "";
            callaza_i_sMenaSablony = "";
            callaza_i_sButtonName = "";
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sRiadok = "";
            callaza_i_sPrepocetCM = "";
            callaza_i_sZdanObdob = "";
            callaza_i_sSelectExecDPHCM = "";
            callaza_i_sSelectKonstanty = "";
            callaza_i_sSelectKonstantyDPHEVD = "";

            // Must be assigned before CALLAZA_m_SettingFormSelects runs, because CALLAZA_p_AddOn
            // and CALLAZA_p_Bussiness both read this field when the selects are loaded.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }
        #endregion //Construktor

        #region CALLAZA_m_SettingParentForms
        //CALLAZA_m_SettingParent
        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is matched by its exact runtime type name, so any other parent, including
            // a subclass of CALLAZA_FDPDPH, leaves callaza_i_clsFDPDPH unset. CALLAZA_m_LoadForm
            // depends on this field for the form number, time stamp, template and result tables.
            if (CALLAZA_p_ParentObject != null
                && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
            {
                callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
            }
        }
        #endregion //CALLAZA_m_SettingParent

        #region CALLAZA_m_SettingFormSelects
        //CALLAZA_m_SettingFormSelects
        private void CALLAZA_m_SettingFormSelects()
        {
            // Selects 1 to 3 of the form's SQL source file are kept as text templates. Only the
            // add-on prefix is filled in here. Select 1 gets its time stamp, form number and
            // procedure name in CALLAZA_m_LoadForm and its action code when the form closes.
            // Select 3 gets its action letter separately for each statement export.
            int iSelect = 0;

            iSelect = 1;
            callaza_i_sSelectExecDPHCM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, iSelect);
            callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);

            iSelect = 2;
            // Select 2 is run unchanged, as the constants table for the CALLAZA_BXML export.
            callaza_i_sSelectKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, iSelect);

            iSelect = 3;
            callaza_i_sSelectKonstantyDPHEVD = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, iSelect);
        }
        #endregion //CALLAZA_m_SettingFormSelects

        #region Zoznam vlastnosti
        //CALLAZA_p_AddOn
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        //CALLAZA_p_Bussiness
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Resolved through the add-on on every access rather than stored in this form.
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        //CALLAZA_p_ParentFormFDPDPH
        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            // Null when the parent passed to the constructor was not matched by
            // CALLAZA_m_SettingParentForms.
            get { return callaza_i_clsFDPDPH; }
        }

        //CALLAZA_p_DatumOd
        public string CALLAZA_p_DatumOd
        {
            get { return callaza_i_sDatumOd; }
        }

        //CALLAZA_p_DatumDo
        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }

        //CALLAZA_p_Riadok
        public string CALLAZA_p_Riadok
        {
            get { return callaza_i_sRiadok; }
        }

        //CALLAZA_p_PrepocetCM
        public string CALLAZA_p_PrepocetCM
        {
            get { return callaza_i_sPrepocetCM; }
        }

        //CALLAZA_p_ZdanObdobie
        public string CALLAZA_p_ZdanObdobie
        {
            get { return callaza_i_sZdanObdob; }
        }

        //CALLAZA_p_Mesiac
        public string CALLAZA_p_Mesiac
        {
            // Month, quarter and year come from the items' converted values. Together with the tax
            // period code they are passed to both document list prints.
            get { return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted; }
        }

        //CALLAZA_p_Kvartal
        public string CALLAZA_p_Kvartal
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted; }
        }

        //CALLAZA_p_Rok
        public string CALLAZA_p_Rok
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted; }
        }

        //CALLAZA_p_NazovFirmy
        public string CALLAZA_p_NazovFirmy
        {
            get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }

        //CALLAZA_p_Adresa
        public string CALLAZA_p_Adresa
        {
            // Joined as street, number, a comma, postcode and town. For example, items holding A,
            // 1, 2 and B give "A 1, 2 B". Empty items still leave their separators in the text.
            get { return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + 
                        CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ", " + 
                        CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " +
                        CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
        }

        //CALLAZA_p_CasovaZnacka
        public string CALLAZA_p_CasovaZnacka
        {
            get { return callaza_i_sCasovaZnacka; }
        }

        //CALLAZA_p_FormNumber
        public int CALLAZA_p_FormNumber
        {
            get { return callaza_i_iFormNumber; }
        }

        //CALLAZA_p_MenaSablony
        public string CALLAZA_p_MenaSablony
        {
            get { return callaza_i_sMenaSablony; }
        }
        #endregion //Zoznam vlastnosti

        #region CALLAZA_m_FormLoadEvent
        //CALLAZA_m_FormLoadEvent
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is filled before the base load handler runs. If filling fails, the rethrown
            // exception propagates and the base handler is not reached.
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion //CALLAZA_m_FormLoadEvent

        #region CALLAZA_m_FORM_CLOSE_BeforeActionFALSE
        //CALLAZA_m_FORM_CLOSE_BeforeActionFALSE
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs select 1 with action code 3 while the form closes. The returned table is
            // discarded, so only the query's own effects matter. This relies on CALLAZA_m_LoadForm
            // having already filled the time stamp, form number and procedure name.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectExecDPHCM.Replace("callaza_Akcia", "3"));

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion //CALLAZA_m_FORM_CLOSE_BeforeActionFALSE

        #region CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE
        //CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Stored first on every press. The XML export thread reads this field, not a
            // parameter, to decide which of the three exports to run.
            callaza_i_sButtonName = pVal.ItemUID;

            try
            {
                // Tab buttons switch the visible pane. Pane 3 also makes both document list prints
                // send action E instead of an empty action.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FDPH3":
                        CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                }

                // Only IDs of six or more characters are checked.
                if (pVal.ItemUID.Length >= 6)
                {
                    if (pVal.ItemUID.StartsWith("CALLAZA_BR"))
                    {
                        // Everything from index 9 onward becomes the row ID, so for CALLAZA_BR12
                        // the stored value is R12. It is set before CALLAZA_FZDDPH is created with
                        // this form as parent, so the value is already in place when that form
                        // opens.
                        callaza_i_sRiadok = pVal.ItemUID.Substring(9, pVal.ItemUID.Length - 9);
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                    {
                        // Other buttons whose IDs pass the length check clear the row, so an older
                        // row button's value is not kept.
                        callaza_i_sRiadok = "";
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are shown to the user instead of being rethrown. The finally block still
                // hands the event to the base handler, which assigns BubbleEvent.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        #endregion //CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE

        #region CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE
        //CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // These actions run after the press itself has been handled. The summary print first
            // rebuilds the two derived fields it shows, and the return XML export first derives
            // the return type code, so each output reads current values.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNH":
                    CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");
                    CALLAZA_m_PrintDPH();
                    break;
                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;
                case "CALLAZA_BXML":
                    CALLAZA_m_NastavHodnoty("CALLAZA_ODPRR", "");
                    CALLAZA_m_SaveToXML();
                    break;
                case "CALLAZA_BEVDD":
                case "CALLAZA_BEVDO":
                    // The two statement exports go straight to the export thread. Which one runs
                    // is chosen there from callaza_i_sButtonName.
                    CALLAZA_m_SaveToXML();
                    break;
                case "CALLAZA_HNDP":
                    // Ticking this box asks for confirmation. Yes sets every CALLAZA_ER row to
                    // zero. No clears the tick again.
                    if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value == "Y")
                    {
                        if (CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                            CALLAZA_m_VynulujUdaje();
                        }
                        else
                        {
                            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = "N";
                        }
                    }
                    break;
            }

            // The base handler runs for every button, including ones not listed in the switch.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion //CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE

        #region CALLAZA_m_VALIDATE_BeforeActionFALSE
        //CALLAZA_m_VALIDATE_BeforeActionFALSE
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Matrix items (IDs containing CALLAZA_M) are not tracked here. Recalculation runs
            // only for CALLAZA_ER rows and only when the value actually changed, so simply leaving
            // a field does not start it.
            if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
            {
                // Marked as changed on every validate, whether or not the value actually differs.
                CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

                if (pVal.ItemUID.IndexOf("CALLAZA_ER", 0) > -1
                    && pVal.ItemChanged == true)
                {
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion //CALLAZA_m_VALIDATE_BeforeActionFALSE

        #region CALLAZA_m_FORM_CLOSE_BeforeActionTRUE
        //CALLAZA_m_FORM_CLOSE_BeforeActionTRUE
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed unless an XML export thread is running. With BubbleEvent false,
            // the base handler is skipped and the form stays open.
            BubbleEvent = true;

            try
            {
                if(callaza_i_bThread == true)
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            if(BubbleEvent == true)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        #endregion //CALLAZA_m_FORM_CLOSE_BeforeActionTRUE

        #region CALLAZA_m_LoadForm
        //CALLAZA_m_LoadForm
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off while this form is active.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // These three parent values are needed by the placeholder replacements just below,
                // so they must be copied before select 1 is completed.
                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;

                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // When the template name equals the local currency code, select 1 calls DPH_1 and
                // the recalculated-document list button is shown and enabled. Otherwise select 1
                // calls DPHCM_1 and that button is hidden and disabled.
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
                
                DataRow dr = null;

                // The template and output directories are read once here and reused by every print
                // and export.
                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // Without rounding, the precision comes from the TotalsAccuracy administration
                    // value and the return XML button is disabled. With rounding, the precision is
                    // fixed at 2. int.Parse throws on a non-numeric value, and that error surfaces
                    // as a load error.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie == false)
                    {
                        string callaza_l_DataHodnota = "";
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_DataHodnota);
                        callaza_i_iTotalsAccuracy = int.Parse(callaza_l_DataHodnota);
                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                    {
                        callaza_i_iTotalsAccuracy = 2;
                    }

                    // Kept as the text Y or N because the document list print receives it as text.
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

                    // The template name also serves as the name passed to the Ptab procedure and
                    // to both document list prints.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;  // Pripad kedy nazov sablone = nazov procedury

                    callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

                    // Only the first row of the main result is used. Each column whose name
                    // matches a form item ID sets that item, and any other column is ignored.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null
                        && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                    {
                        dr = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];

                        foreach (DataColumn dc in dr.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(dc.ColumnName))
                            {
                                CALLAZA_p_Items[dc.ColumnName].CALLAZA_p_ValueConverted = dr[dc.ColumnName].ToString();
                            }
                        }

                        // The user name is handled only with oUsers permission and only when the
                        // main result has rows. It is split at the first space: "A B" gives A and
                        // B. "A " leaves EZSP untouched, and a name with no space goes wholly into
                        // EZSM.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_ObjectPermission("oUsers", true))
                        {
                            //Otvorime informacie o uzivatelovi
                            string callaza_l_sCurrentUserName = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentUserName();

                            //Zistime ci je v mene mezera
                            int callaza_l_iPosition = callaza_l_sCurrentUserName.IndexOf(" ");

                            //Ak ano tak to mena spracujeme a rozdelime
                            if (callaza_l_iPosition > -1)
                            {
                                CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value = callaza_l_sCurrentUserName.Substring(0, callaza_l_iPosition);

                                //premenna je dlhsia ako pozicia mezery
                                if (callaza_l_sCurrentUserName.Length > callaza_l_iPosition + 1)
                                {
                                    CALLAZA_p_Items["CALLAZA_EZSP"].CALLAZA_p_Value = callaza_l_sCurrentUserName.Substring(callaza_l_iPosition + 1, callaza_l_sCurrentUserName.Length - (callaza_l_iPosition + 1));
                                }
                            }
                            else
                            {
                                CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value = callaza_l_sCurrentUserName;
                            }
                        }
                    }

                    // The parent's report kind B, O, D or E is mapped onto the return type items.
                    CALLAZA_m_NastavHodnoty("CALLAZA_ODPR", CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DruhVykazu);
                }

                // One text row per CALLAZA_ER item. This table is the source of every old value
                // used in the recalculation.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(System.String));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(System.String));

                // The snapshot is taken before the second result below is applied. Any CALLAZA_ER
                // item set from that result keeps its earlier snapshot value until the first
                // recalculation retakes the snapshot.
                CALLAZA_m_NacitanieHodnot();

                // The Ptab formulas are loaded once per form. If loading fails, the flag stays
                // false and the next recalculation tries again.
                if (callaza_i_bValuesPtab == false)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null
                    && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                {
                    dr = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];

                    // Each row of the second result sets the item "CALLAZA_E" + Kolonka to its
                    // Hodnota. Kolonka values with no matching item are ignored.
                    foreach (DataRow drItem in dr.Table.Rows)
                    {
                        if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + drItem["Kolonka"].ToString()))
                        {
                            CALLAZA_p_Items["CALLAZA_E" + drItem["Kolonka"].ToString()].CALLAZA_p_ValueConverted = drItem["Hodnota"].ToString();
                        }
                    }
                }

                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH3 != null)
                {
                    // A non-null statement table replaces the matrix contents even when it has no
                    // rows. The form stays frozen while the rows are written.
                    CALLAZA_Matrix mtr_GeneralArticle = CALLAZA_p_Matrixes["CALLAZA_MEVDD"];

                    CALLAZA_p_SboForm.Freeze(true);

                    mtr_GeneralArticle.CALLAZA_m_Clear();
                    mtr_GeneralArticle.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH3, true);
                    mtr_GeneralArticle.CALLAZA_m_SelectionModeAuto();
                    mtr_GeneralArticle.CALLAZA_m_Update();

                    CALLAZA_p_SboForm.Freeze(false);
                }

                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH4 != null)
                {
                    CALLAZA_Matrix mtr_GeneralArticle = CALLAZA_p_Matrixes["CALLAZA_MEVDO"];

                    CALLAZA_p_SboForm.Freeze(true);

                    mtr_GeneralArticle.CALLAZA_m_Clear();
                    mtr_GeneralArticle.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH4, true);
                    mtr_GeneralArticle.CALLAZA_m_SelectionModeAuto();
                    mtr_GeneralArticle.CALLAZA_m_Update();

                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
            catch (Exception e)
            {
                // The rethrown exception keeps the original message behind a form and method
                // prefix. It does not carry the original exception object.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + e.Message);
            }
        }
        #endregion //CALLAZA_m_LoadForm

        #region CALLAZA_m_GetValuesPtab
        //CALLAZA_m_GetValuesPtab
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                // The template name is the procedure's only parameter. The procedure name is built
                // from the add-on prefix and code.
                ArrayList callaza_l_arlParameters = new ArrayList();
                callaza_l_arlParameters.Add(callaza_a_sTemplateDPH);

                CALLAZA_ResultSP callaza_l_rsp = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab",
                                                                                    callaza_l_arlParameters, false);

                // On success the result table is cached and the flag is set. On failure the error
                // text is shown and nothing is cached, so a later call retries.
                if (callaza_l_rsp.CALLAZA_p_IsError == false)
                {
                    callaza_i_dtValuesPtab = callaza_l_rsp.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsp.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + e.Message);
            }
        }
        #endregion //CALLAZA_m_GetValuesPtab

        #region CALLAZA_m_PrintDPH
        //CALLAZA_m_PrintDPH
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                // The loading message stays in the status bar during generation. The finally block
                // clears it even when generation fails.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_l_clsGenerujVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // This form is handed to the generator together with the template name and
                // directories. The generator is asked for FDF output.
                callaza_l_clsGenerujVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, "", false, false, true);
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintDPH :: " + e.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        #endregion //CALLAZA_m_PrintDPH

        #region CALLAZA_m_PrintZoznamDokladov
        //CALLAZA_m_PrintZoznamDokladov 
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamDokladov callaza_l_clsTlacDPHZoz = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);

                // The template name, company name, address, form number and time stamp are copied
                // in. The country and currency passed to the print are fixed to CZ and CZK.
                callaza_l_clsTlacDPHZoz.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsTlacDPHZoz.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_l_clsTlacDPHZoz.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                callaza_l_clsTlacDPHZoz.CALLAZA_p_StatSablony = "CZ";
                callaza_l_clsTlacDPHZoz.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_clsTlacDPHZoz.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                if (CALLAZA_p_SboForm.PaneLevel == 3)
                {
                    callaza_l_clsTlacDPHZoz.CALLAZA_p_Akcia2 = "E";
                }
                else
                {
                    callaza_l_clsTlacDPHZoz.CALLAZA_p_Akcia2 = "";
                }

                // Unlike the recalculated-document list, this call also passes the currency
                // recalculation flag.
                callaza_l_clsTlacDPHZoz.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc,
                    callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "CZK", "");
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + e.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        #endregion //CALLAZA_m_PrintZoznamDokladov 

        #region CALLAZA_m_PrintZoznamPrepocDokladov
        //CALLAZA_m_PrintZoznamPrepocDokladov
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamPrepocDokladov callaza_l_clsTlacDPHPrepocDokl = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                callaza_l_clsTlacDPHPrepocDokl.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsTlacDPHPrepocDokl.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_l_clsTlacDPHPrepocDokl.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                callaza_l_clsTlacDPHPrepocDokl.CALLAZA_p_StatSablony = "CZ";
                callaza_l_clsTlacDPHPrepocDokl.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_clsTlacDPHPrepocDokl.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                if (CALLAZA_p_SboForm.PaneLevel == 3)
                {
                    callaza_l_clsTlacDPHPrepocDokl.CALLAZA_p_Akcia2 = "E";
                }
                else
                {
                    callaza_l_clsTlacDPHPrepocDokl.CALLAZA_p_Akcia2 = "";
                }

                // Set up the same way as the document list above, but this print call takes no
                // currency recalculation flag.
                callaza_l_clsTlacDPHPrepocDokl.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc,
                    CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "CZK", "");
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + e.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        #endregion //CALLAZA_m_PrintZoznamPrepocDokladov

        #region CALLAZA_m_NacitanieHodnot
        //CALLAZA_m_NacitanieHodnot
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                // Cleared first, so after each call the table holds exactly one row per matching
                // item.
                callaza_i_dtValuesItemsOld.Clear();
                // The add-on's culture is switched to US before the converted values are read into
                // the snapshot.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                DataRow dr;
               
                foreach (CALLAZA_Item callaza_l_Item in CALLAZA_p_Items)
                {
                    // Any item whose ID contains CALLAZA_ER anywhere is stored. This is a wider
                    // test than the starts-with check used when zeroing rows.
                    if (callaza_l_Item.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_ER") > -1)
                    {
                        dr = callaza_i_dtValuesItemsOld.NewRow();
                        dr["ItemUID"] = callaza_l_Item.CALLAZA_p_SboItem.UniqueID;
                        dr["Value"] = callaza_l_Item.CALLAZA_p_ValueConverted;
                        callaza_i_dtValuesItemsOld.Rows.Add(dr);
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + e.Message);
            }
        }
        #endregion //CALLAZA_m_NacitanieHodnot

        #region CALLAZA_m_PrepocetHodnot
        //CALLAZA_m_PrepocetHodnot
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // Recalculates dependent rows after the row callaza_a_sItemUID has changed. Formulas
            // come from the Ptab table, where each row names an input row (ItemIN), a target row
            // (ItemOUT), a SQL formula (Vzorec) and up to five extra rows it reads
            // (Subst1..Subst5). The work runs in waves: each wave holds the rows changed by the
            // wave before it, starting with the edited row itself.
            ArrayList callaza_l_arlItemUID = new ArrayList();
            // Collects the targets whose value changed during the current wave. They become the
            // next wave.
            ArrayList callaza_l_arlItemUIDHelp = new ArrayList();

            string callaza_l_sItemOUT = ""; 
            string callaza_l_sVzorec = string.Empty;
            string callaza_l_sIN = string.Empty;
            string callaza_l_sINZ = string.Empty;
            string callaza_l_sOUT = string.Empty;
            double callaza_l_dOutValue;
            // Set when the empty-ItemIN wave runs, which ends the loop after that wave.
            bool callaza_l_bNotLoadValues = false;
            
            try
            {
                // Covers the case where loading the formulas at form start failed.
                if (callaza_i_bValuesPtab == false)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                // With no formulas the form values are left as they are, but the snapshot is still
                // retaken below.
                if (callaza_i_dtValuesPtab != null
                    && callaza_i_dtValuesPtab.Rows.Count > 0)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    CALLAZA_p_SboForm.Freeze(true);

                    callaza_l_arlItemUID.Add(callaza_a_sItemUID);

                    // The loop ends when a wave changes no target value. After the final wave of
                    // empty-ItemIN formulas it also ends, because callaza_l_bNotLoadValues is then
                    // set. Rows that depend on each other in a cycle keep the loop going for as
                    // long as a value keeps changing.
                    while (callaza_l_arlItemUID.Count > 0
                        && callaza_l_bNotLoadValues == false)
                    {
                        callaza_l_arlItemUIDHelp.Clear();

                        foreach (string callaza_l_sIDRiadku in callaza_l_arlItemUID)
                        {
                            // An empty ID marks the final wave of formulas that have no input row.
                            // In that wave none of the ItemIN placeholders are filled.
                            if (callaza_l_sIDRiadku.ToString().Equals(string.Empty))
                            {
                                callaza_l_bNotLoadValues = true;
                            }

                            // Formulas for the same input row run in IDRiadku order, so a later
                            // formula reads the form value an earlier one has just written.
                            foreach (DataRow dr in callaza_i_dtValuesPtab.Select("ItemIN='" + callaza_l_sIDRiadku.ToString() + "'", "IDRiadku"))
                            {
                                callaza_l_sItemOUT = dr["ItemOUT"].ToString();

                                // Rows with an empty formula are skipped and never add their
                                // target to the next wave.
                                if (!dr["Vzorec"].ToString().Equals(string.Empty))
                                {
                                    callaza_l_sIN = string.Empty;
                                    callaza_l_sOUT = string.Empty;
                                    callaza_l_sINZ = string.Empty;

                                    if (!callaza_l_sIDRiadku.ToString().Equals(string.Empty))
                                    {
                                        // The "old" value comes from the snapshot in
                                        // callaza_i_dtValuesItemsOld, not from the form. Indexing
                                        // [0] requires every ItemIN and ItemOUT row to be in that
                                        // snapshot, so every such row must have an ID containing
                                        // CALLAZA_ER.
                                        callaza_l_sIN = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sIDRiadku.ToString() + "'")[0]["Value"].ToString();
                                    }

                                    // The target's old value comes from the snapshot. It is the
                                    // baseline the new result is compared with.
                                    callaza_l_sOUT = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sItemOUT + "'")[0]["Value"].ToString();
                                    callaza_l_sVzorec = dr["Vzorec"].ToString();

                                    if (!callaza_l_sIDRiadku.ToString().Equals(string.Empty))
                                    {
                                        // ItemINZold is replaced before ItemINold and ItemIN. The
                                        // shorter placeholder is a prefix of the longer one, so
                                        // replacing it first would leave a trailing "Zold" in the
                                        // formula. The paired Z row is the input row's ID with "Z"
                                        // appended, unless the ID already ends with a Z.
                                        if (callaza_l_sVzorec.IndexOf("ItemINZold") > -1)
                                        {
                                            callaza_l_sINZ = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sIDRiadku.ToString() + ((callaza_l_sIDRiadku.ToString().EndsWith("Z") == false) ? "Z" : "") + "'")[0]["Value"].ToString();
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZold", CALLAZA_m_NumericValue(callaza_l_sINZ));
                                        }

                                        callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINold", CALLAZA_m_NumericValue(callaza_l_sIN));

                                        // ItemINZ and ItemIN are filled from the form's current
                                        // values, while the old variants come from the snapshot.
                                        // ItemINZ must be replaced before ItemIN for the same
                                        // prefix reason.
                                        if (callaza_l_sVzorec.IndexOf("ItemINZ") > -1)
                                        {
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZ", CALLAZA_m_NumericValue(CALLAZA_p_Items[callaza_l_sIDRiadku.ToString() + ((callaza_l_sIDRiadku.ToString().EndsWith("Z") == false) ? "Z" : "")].CALLAZA_p_ValueConverted));
                                        }
                                        callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemIN", CALLAZA_m_NumericValue(CALLAZA_p_Items[callaza_l_sIDRiadku.ToString()].CALLAZA_p_ValueConverted));
                                    }

                                    // ItemOUTold goes before ItemOUT for the same prefix reason.
                                    // For example, with ItemIN at 120 and ItemOUTold at 100,
                                    // "SELECT ItemIN - ItemOUTold AS OutValue, '' AS Message"
                                    // becomes "SELECT 120 - 100 AS OutValue, '' AS Message",
                                    // giving 20.
                                    callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUTold", CALLAZA_m_NumericValue(callaza_l_sOUT));
                                    callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUT", CALLAZA_m_NumericValue(CALLAZA_p_Items[callaza_l_sItemOUT].CALLAZA_p_ValueConverted));

                                    // Up to five named rows are filled with their current form
                                    // values. For each name, the variant followed by Z is filled
                                    // from the item with Z appended before the plain name is
                                    // replaced.
                                    for (int ii = 1; ii <= 5; ii++)
                                    {
                                        if (!dr["Subst" + ii.ToString()].ToString().Equals(string.Empty))
                                        {
                                            if (callaza_l_sVzorec.IndexOf(dr["Subst" + ii.ToString()].ToString() + "Z") > -1)
                                            {
                                                // The Z value is put into the formula as it is.
                                                callaza_l_sVzorec = callaza_l_sVzorec.Replace(dr["Subst" + ii.ToString()].ToString() + "Z", CALLAZA_m_NumericValue(CALLAZA_p_Items[dr["Subst" + ii.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted));
                                            }

                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace(dr["Subst" + ii.ToString()].ToString(), CALLAZA_m_NumericValue(CALLAZA_p_Items[dr["Subst" + ii.ToString()].ToString()].CALLAZA_p_ValueConverted));
                                        }
                                    }

                                    // The formula text with its values filled in is run as a
                                    // query. It must return a row with an OutValue column and a
                                    // Message column. Every value spliced into it has first passed
                                    // CALLAZA_m_NumericValue.
                                    DataTable callaza_l_dtPrepocitaneVstupy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sVzorec);

                                    // The old target value is parsed with the current culture. If
                                    // the query returns no row, the output equals this old value,
                                    // so the target is neither changed nor queued.
                                    double callaza_l_dIn = double.Parse(callaza_l_sOUT);
                                    callaza_l_dOutValue = callaza_l_dtPrepocitaneVstupy.Rows.Count > 0 ? double.Parse(callaza_l_dtPrepocitaneVstupy.Rows[0]["OutValue"].ToString()) : callaza_l_dIn;

                                    if (callaza_l_dtPrepocitaneVstupy.Rows.Count > 0)
                                    {
                                        if (!callaza_l_dtPrepocitaneVstupy.Rows[0]["Message"].ToString().Equals(string.Empty))
                                        {
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dtPrepocitaneVstupy.Rows[0]["Message"].ToString(), 1, "", "", "");
                                        }

                                        // The target item receives the query's text exactly as
                                        // returned. Any non-empty message is shown before it is
                                        // set.
                                        CALLAZA_p_Items[callaza_l_sItemOUT].CALLAZA_p_ValueConverted = callaza_l_dtPrepocitaneVstupy.Rows[0]["OutValue"].ToString();
                                    }

                                    // Example: a snapshot value of 100 and a new value of 120
                                    // differ, so the formulas fed by the target run in the next
                                    // wave. A new value of 100 would end the chain there.
                                    if (callaza_l_dIn != callaza_l_dOutValue)
                                    {
                                        callaza_l_arlItemUIDHelp.Add(callaza_l_sItemOUT);
                                    }
                                }
                            }
                        }

                        callaza_l_arlItemUID.Clear();
                        // The next wave is a copy of the collected targets.
                        // callaza_l_arlItemUIDHelp is cleared at the start of every wave, so it
                        // cannot be reused directly.
                        callaza_l_arlItemUID = (ArrayList)callaza_l_arlItemUIDHelp.Clone();

                        // When no more values change, one extra wave with an empty ID runs every
                        // formula whose ItemIN is empty, such as formulas that read only Subst
                        // rows.
                        if (callaza_l_arlItemUID.Count == 0
                            && callaza_l_bNotLoadValues == false
                            && callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                        {
                            callaza_l_arlItemUID.Add("");
                        }
                    }

                    // Unfreezing and refreshing happen only after the last wave, so the form shows
                    // the final values all at once.
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }

                // The snapshot is retaken so the next edit compares against the values just
                // computed.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + e.Message);
            }
        }

        //CALLAZA_m_NumericValue
        private static string CALLAZA_m_NumericValue(string callaza_a_sValue)
        {
            // Returns the text unchanged when it is null, blank, or a number in invariant format
            // such as 12.5 or -3. Any other text, such as abc, throws FormatException, which stops
            // the recalculation before the formula is run as a query.
            double callaza_l_dValue;

            if (callaza_a_sValue == null
                || callaza_a_sValue.Trim().Length == 0
                || double.TryParse(callaza_a_sValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out callaza_l_dValue))
            {
                return callaza_a_sValue;
            }

            throw new FormatException("Invalid numeric value: " + callaza_a_sValue);
        }
        #endregion //CALLAZA_m_PrepocetHodnot

        #region CALLAZA_m_SaveToXML
        //CALLAZA_m_SaveToXML
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The export runs on its own thread so this handler returns at once. The apartment
                // state is set before Start, since .NET allows setting it only before the thread
                // starts.
                Thread oThread = new Thread(CALLAZA_m_ThreadSaveToXML);
                oThread.SetApartmentState(ApartmentState.STA);
                oThread.Start();
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + e.Message);
            }
        }
        #endregion //CALLAZA_m_SaveToXML

        #region CALLAZA_m_ThreadSaveToXML
        //CALLAZA_m_ThreadSaveToXML
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // Set at the start of the thread body and cleared in finally. While it is true,
                // the form refuses to close.
                callaza_i_bThread = true;

                DataTable callaza_l_dt = null;

                DataSet callaza_l_dsData = new DataSet();
                CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                callaza_l_clsVykaz.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

                string callaza_l_sHodnota = "";
                string callaza_l_sAkcia = "";

                // CALLAZA_BXML exports the return using the ESAB template schema. CALLAZA_BEVDD
                // and CALLAZA_BEVDO export the control-statement data using the ESABE schema, with
                // action "D" or "O" substituted into the constants query.
                switch (callaza_i_sButtonName)
                {
                    case "CALLAZA_BXML":
                        // The constants table and the schema named by the template item feed the
                        // generator. The schema path is the directory, prefix, template name and
                        // extension joined with no separators.
                        callaza_l_dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);
                        callaza_l_sHodnota = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                        callaza_l_dsData.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_l_sHodnota + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                        callaza_l_clsVykaz.CALLAZA_m_GenerujXMLFromDataSet(this, callaza_l_sHodnota, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_l_dsData, callaza_l_dt, false);
                        break;
                    case "CALLAZA_BEVDD":
                        callaza_l_sAkcia = "D";
                        // The action letter replaces df_parameter1 in select 3 and is also passed
                        // to the generator.
                        callaza_l_dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstantyDPHEVD.Replace("df_parameter1", callaza_l_sAkcia));
                        callaza_l_sHodnota = CALLAZA_p_Items["CALLAZA_ESABE"].CALLAZA_p_Value;

                        callaza_l_dsData.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_l_sHodnota + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                        callaza_l_clsVykaz.CALLAZA_m_GenerujXMLFromDataSet2(this, callaza_l_sHodnota, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_l_dsData, callaza_l_dt, false, callaza_l_sAkcia);
                        break;
                    case "CALLAZA_BEVDO":
                        callaza_l_sAkcia = "O";
                        callaza_l_dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstantyDPHEVD.Replace("df_parameter1", callaza_l_sAkcia));
                        callaza_l_sHodnota = CALLAZA_p_Items["CALLAZA_ESABE"].CALLAZA_p_Value;

                        callaza_l_dsData.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_l_sHodnota + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                        callaza_l_clsVykaz.CALLAZA_m_GenerujXMLFromDataSet2(this, callaza_l_sHodnota, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_l_dsData, callaza_l_dt, false, callaza_l_sAkcia);
                        break;
                }
            }
            catch (Exception e)
            {
                // Errors are shown in a message box from the export thread, because no caller
                // waits on this thread.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }
        #endregion //CALLAZA_m_ThreadSaveToXML

        #region CALLAZA_m_NastavHodnoty
        //CALLAZA_m_NastavHodnoty
        private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
        {
            string callaza_l_sData = "";

            try
            {
                switch (callaza_a_sNastavit)
                {
                    // The label caption and the item value are joined with no space between them.
                    case "CALLAZA_EIC2":
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value =
                            CALLAZA_p_Items["CALLAZA_LIC"].CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                        break;
                    case "CALLAZA_EDP2":
                        // The converted date must have at least eight characters. Its first four,
                        // next two and last two are reordered, so YYYYMMDD becomes DDMMYYYY. A
                        // shorter value throws, and the error is rethrown with the method name.
                        callaza_l_sData = CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_ValueConverted;
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value =
                            callaza_l_sData.Substring(6, 2) + callaza_l_sData.Substring(4, 2) + callaza_l_sData.Substring(0, 4);
                        break;
                    case "CALLAZA_ODPRR":
                        // Return type code: a regular return (ODPR 1) gives 1, or 2 when the
                        // supplementary flag HDPO is set. ODPR 2 gives 3, or 4 with HDPO. Any
                        // other ODPR value leaves CALLAZA_ODPRR unchanged.
                        if (CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value != "Y")
                        {
                            if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
                            {
                                CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "1";
                            }

                            if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                            {
                                CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "3";
                            }
                        }
                        else
                        {
                            if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
                            {
                                CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "2";
                            }

                            if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                            {
                                CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "4";
                            }
                        }
                        break;
                    // Both item IDs lead to the same mapping of the passed code. B sets ODPR to 1,
                    // O sets ODPR to 1 and HDPO to Y, D sets ODPD to 1, and E sets ODPD to 1 and
                    // HDPO to Y. Any other code changes nothing.
                    case "CALLAZA_ODPR":
                    case "CALLAZA_HDPO":
                        switch (callaza_a_sHodnota)
                        {
                            case "B": //Bezny DPH
                                CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = "1";
                                break;
                            case "O": //Bezny doplnkovy DPH
                                CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = "1";
                                CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = "Y";
                                break;
                            case "D": //Dodatocny DPH
                                CALLAZA_p_Items["CALLAZA_ODPD"].CALLAZA_p_Value = "1";
                                break;
                            case "E": //Dodatocny doplnkovy DPH
                                CALLAZA_p_Items["CALLAZA_ODPD"].CALLAZA_p_Value = "1";
                                CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = "Y";
                                break;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + e.Message);
            }
        }
        #endregion //CALLAZA_m_NastavHodnoty

        #region CALLAZA_m_VynulujUdaje
        //CALLAZA_m_VynulujUdaje
        private void CALLAZA_m_VynulujUdaje()
        {
            try
            {
                // The form stays frozen while every value is set and is unfrozen in finally, even
                // on failure.
                CALLAZA_p_SboForm.Freeze(true);

                foreach (CALLAZA_Item callaza_l_Item in CALLAZA_p_Items)
                {
                    // Only items whose ID starts with CALLAZA_ER are zeroed. The snapshot is not
                    // retaken here.
                    if (callaza_l_Item.CALLAZA_p_ItemUID.IndexOf("CALLAZA_ER", 0) == 0)
                    {
                        // The snapshot still holds the values from before zeroing, so the next
                        // recalculation uses those as its old values.
                        callaza_l_Item.CALLAZA_p_ValueConverted = "0";
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_VynulujUdaje :: " + e.Message);
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);
            }
        }
        #endregion //CALLAZA_m_VynulujUdaje
    }
}
