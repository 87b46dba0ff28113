/*
 * Runs a form whose numbered line items (the CALLAZA_EK items) are seeded from the first row of
 * the parent CALLAZA_FDPDPH form's result table and kept consistent by formulas loaded from a
 * stored procedure. On load the form copies settings and values from that parent, snapshots every
 * EK item into callaza_i_dtValuesItemsOld, and fetches the formula table once. When the user edits
 * an EK item, the validate handler either restores an invalid sign or runs a wave-by-wave
 * recomputation that evaluates each formula as SQL text, writes the results to dependent items and
 * rebuilds the snapshot. Some button presses split line values into whole and decimal items and
 * then pass the form itself to report generators for FDF or XML output; others print document
 * lists. The snapshot must exist before any validate event, because sign rollback and formula
 * substitution read old values from it.
 */
using CALLAZA.Base;
using CALLAZA.Base.Form;
using System;
using SAPbouiCOM;
using SAPbobsCOM;
using System.Data;
using System.Collections;
using System.Globalization;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;
using CALLAZA.Base.StoredProcs;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Each overridden event handler does its own work first and then calls the base handler, which
    /// assigns BubbleEvent.
    /// </summary>
    public class CALLAZA_FDDPH10 : CALLAZA_Form
    {
        /// <summary>
        /// Kept alongside the base form's reference so this class can reach the business layer, the
        /// directory paths and the message box.
        /// </summary>
        protected CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Filled only by CALLAZA_m_KontrolaHodnot when a check fails, and overwritten on each
        /// failure.
        /// </summary>
        protected string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Both directories are read from the add-on in CALLAZA_m_LoadForm and passed unchanged to
        /// every report generation call.
        /// </summary>
        protected string callaza_i_TemplateDphDir = "";
        protected string callaza_i_OutputFdfDir = "";

        /// <summary>
        /// Empty after a CALLAZA_OUTF8 press and at start, "ANSI" after a CALLAZA_OANSI press;
        /// CALLAZA_m_SaveToXML uses it as both the encoding and the template name suffix.
        /// </summary>
        protected string callaza_i_sTypVystupu = "";
        /// <summary>
        /// Both dates are copied from the parent form on load and stay empty when there is no such
        /// parent.
        /// </summary>
        protected string callaza_i_sDatumOd = "";
        protected string callaza_i_sDatumDo = "";
        /// <summary>
        /// Set from the pressed CALLAZA_BK button ID and cleared by other long item IDs.
        /// </summary>
        protected string callaza_i_sRiadok = "";
        /// <summary>
        /// Holds "Y" or "N" according to the parent's CALLAZA_p_PrepocetCM flag, and stays empty
        /// without a parent; it is passed to the document list print.
        /// </summary>
        protected string callaza_i_sPrepocetCM = "";
        protected string callaza_i_sZdanObdob = "";
        /// <summary>
        /// Read back from the CALLAZA_ESAB item after the parent's template is written there.
        /// Without a parent it stays null, and that null is then the stored procedure parameter.
        /// </summary>
        protected string callaza_i_sTemplateDPHNazovProc;
        /// <summary>
        /// Number of decimal digits kept when a line value is split for printing: 2 when the parent
        /// rounds, otherwise the TotalsAccuracy admin setting, and 0 when there is no parent.
        /// </summary>
        protected int callaza_i_iTotalsAccuracy;

        /// <summary>
        /// Snapshot with one row per EK item (ItemUID and Value, both strings); "old" values in
        /// formulas come from here and are refreshed after load and after each recomputation.
        /// </summary>
        protected DataTable callaza_i_dtValuesItemsOld;

        /// <summary>
        /// Becomes true only after a successful formula table fetch, so a failed fetch is retried
        /// on the next load or recomputation.
        /// </summary>
        protected bool callaza_i_bValuesPtab = false;
        /// <summary>
        /// Formula table; the code reads its columns ItemIN, ItemOUT, Vzorec, Subst1 to Subst5 and
        /// IDRiadku.
        /// </summary>
        protected DataTable callaza_i_dtValuesPtab;

        /// <summary>
        /// Set only when the parent object is a CALLAZA_FDPDPH; null disables all parent-derived
        /// setup in CALLAZA_m_LoadForm.
        /// </summary>
        protected CALLAZA_FDPDPH callaza_i_clsFDPDPH;

        /// <summary>
        /// The parent is resolved here, at construction, so that it is already known when the load
        /// event later reads from it.
        /// </summary>
        public CALLAZA_FDDPH10(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();
        }

        /// <summary>
        /// Compares the parent's full type name as an exact string; a null parent or any other type
        /// leaves callaza_i_clsFDPDPH null.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                string callaza_l_ParenTypeName = CALLAZA_p_ParentObject.GetType().FullName;
                switch (callaza_l_ParenTypeName)
                {
                    case ("CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH"):
                        callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
                        break;
                }
            }
        }

        //VLASTNOSTI***************************************************************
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
        /// Month, quarter and year are the converted values of CALLAZA_EZOM, CALLAZA_EZOS and
        /// CALLAZA_EZOR; they are passed to both document list prints.
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_Kvartal
        {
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
        /// Joins four items as "EUL ECUL, EPSC EMES"; for example "A", "5", "123" and "B" give "A
        /// 5, 123 B". Empty items still leave their separators.
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get { return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ","+" "+CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value +" "+CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
        }

        /// <summary>
        /// The form's own loading runs before the base load handler.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // These two buttons only switch the visible pane; they fall through to the ID
                // length check below.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }

                if (pVal.ItemUID.Length >= 10)
                {
                    // Only item IDs of at least ten characters reach this check, so Substring(0,
                    // 10) cannot throw here. The two characters after the prefix are taken as the
                    // return line number and exposed through CALLAZA_p_Riadok to the form opened
                    // next.
                    if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BK")
                    {
                        callaza_i_sRiadok = pVal.ItemUID.Substring(10, 2);
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this);
                    }
                    else
                    {
                        // Other IDs of ten or more characters clear the line number, while shorter
                        // IDs leave any earlier value in place.
                        callaza_i_sRiadok = "";
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception here is shown to the user and is not rethrown.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message);
            }
            finally
            {
                // The base call sits in finally so that BubbleEvent is assigned on every path,
                // including after an exception.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Runs after the click has been processed, and dispatches to the print, export and
        /// encoding actions.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNH":
                    // The main print runs only when the mandatory-field check passes. The decimal
                    // split must run first, because the report reads the split items from this
                    // form.
                    if (CALLAZA_m_KontrolaHodnot())
                    {
                        CALLAZA_m_NaplnItemsLevel3();
                        CALLAZA_m_PrintDPH();
                    }

                    break;

                // The two document list prints run without the mandatory-field check.
                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();
                    break;

                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;

                case "CALLAZA_BNHP":
                    CALLAZA_m_NastaveniePrePotvrdenie();
                    CALLAZA_m_NaplnItemsLevel3Potvrdenie();
                    CALLAZA_m_PrintPotvrdenie();
                    break;

                // The XML export is gated by the same mandatory-field check as the main print.
                case "CALLAZA_BXML":
                    if (CALLAZA_m_KontrolaHodnot())
                    {
                        CALLAZA_m_SaveToXML();
                    }

                    break;

                // These presses only record the encoding choice; the export uses it on a later
                // CALLAZA_BXML press.
                case "CALLAZA_OUTF8":
                    callaza_i_sTypVystupu = "";
                    break;

                case "CALLAZA_OANSI":
                    callaza_i_sTypVystupu = "ANSI";
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Every validated item is flagged as changed first; the sign rollback below may clear
            // the flag again.
            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            if (pVal.ItemUID.IndexOf("CALLAZA_EK", 0) > -1
                && pVal.ItemChanged)
            {
                // Looks only at the last character of the ID, so CALLAZA_EK05Z counts as a sign
                // item and CALLAZA_EK05 does not. A sign item holding anything other than "+" or
                // "-" is rolled back.
                if (pVal.ItemUID.IndexOf("Z", pVal.ItemUID.Length - 1, 1) > -1
                    && !CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("+")
                    && !CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("-"))
                {
                    // Example: the user types "x" into a sign item whose snapshot value is "-1";
                    // the item is set back to "-" and no recomputation runs.
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1" ? "-" : "+";
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = false;
                }
                else
                {
                    // Number items and sign items with a valid sign both start propagation from
                    // the edited item.
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #region PRIVATE METHODS

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar flags are switched off while this form is active.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false,false);

                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (callaza_i_clsFDPDPH != null)
                {
                    // Without parent rounding, accuracy comes from the admin setting and the XML
                    // export button is disabled. Int32.Parse throws if that setting is not an
                    // integer, and the exception propagates out of the load.
                    if (!callaza_i_clsFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        string callaza_l_sValue = "";

                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sValue);
                        callaza_i_iTotalsAccuracy = Int32.Parse(callaza_l_sValue);

                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                    {
                        callaza_i_iTotalsAccuracy = 2;
                    }

                    // The recalculated-document list button is usable only when the parent has
                    // CALLAZA_p_PrepocetCM set.
                    if (!callaza_i_clsFDPDPH.CALLAZA_p_PrepocetCM)
                    {
                        CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
                        callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        callaza_i_sPrepocetCM = "Y";
                    }

                    callaza_i_sDatumOd = callaza_i_clsFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDPDPH.CALLAZA_p_DatumDo;
                    // The template name is written into the item first and then read back, so the
                    // procedure name is whatever the item holds after the assignment.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDPDPH.CALLAZA_p_TemplateDPH;
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    callaza_i_sZdanObdob = callaza_i_clsFDPDPH.CALLAZA_p_ZdanObdobie;

                    // Only the first row of the parent's result is used, and only when at least
                    // one row exists.
                    if (callaza_i_clsFDPDPH.CALLAZA_p_ResultDPH != null
                        &&
                        callaza_i_clsFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                    {
                        DataRow callaza_l_dtrDPH = callaza_i_clsFDPDPH.CALLAZA_p_ResultDPH.Rows[0];

                        foreach (DataColumn callaza_l_dtcColumn in callaza_l_dtrDPH.Table.Columns)
                        {
                            // Columns whose names match an item UID fill that item; all other
                            // columns are ignored.
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dtcColumn.ColumnName))
                            {
                                CALLAZA_p_Items[callaza_l_dtcColumn.ColumnName].CALLAZA_p_ValueConverted = callaza_l_dtrDPH[callaza_l_dtcColumn].ToString();
                            }
                        }
                    }
                }

                // The snapshot table must be created here, before CALLAZA_m_NacitanieHodnot clears
                // and fills it, and before any validate event reads it.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));

                // Runs after the parent values are copied, so the first snapshot holds the loaded
                // values.
                CALLAZA_m_NacitanieHodnot();
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Loads the formula table for the given template and caches it in callaza_i_dtValuesPtab.
        /// </summary>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                ArrayList callaza_l_arPar;

                callaza_l_arPar = new ArrayList();
                callaza_l_arPar.Add(callaza_a_sTemplateDPH);

                // The procedure name is "sp_" followed by the add-on prefix and code and then
                // "_DPH_Ptab"; for example, prefix "P" and code "C" give "sp_PC_DPH_Ptab". The
                // template name is the only parameter.
                CALLAZA_ResultSP callaza_l_rsResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", callaza_l_arPar, false);
                if (!callaza_l_rsResultSP.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPtab = callaza_l_rsResultSP.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    // On error the message is shown, the table stays unchanged and the loaded flag
                    // stays false.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsResultSP.CALLAZA_p_ErrorDescription);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Shows a loading message, generates the FDF report with this form as its value source,
        /// and clears the status bar in finally, even on failure.
        /// </summary>
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The report template is the current CALLAZA_ESAB value, not the name stored at
                // load.
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                // The company name, the address and the template are set on the printer object
                // before the print call, which also gets the period, the dates and the
                // CALLAZA_p_PrepocetCM flag.
                CALLAZA_TlacDPHZoznamDokladov callaza_l_clsTlacDPHZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                // Same flow as the document list, except that the CALLAZA_p_PrepocetCM flag is not
                // passed; the button is disabled on load when that flag is off.
                CALLAZA_TlacDPHZoznamPrepocDokladov callaza_l_clsTlacDPHZoznamPrepocDokladov = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;

                callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintPotvrdenie()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The confirmation template is the load-time template name with "_Potvrdenie"
                // appended, for example "ABC" becomes "ABC_Potvrdenie".
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, callaza_i_sTemplateDPHNazovProc + "_Potvrdenie", callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Fills the derived items that the confirmation report reads; it must run before
        /// CALLAZA_m_PrintPotvrdenie.
        /// </summary>
        private void CALLAZA_m_NastaveniePrePotvrdenie()
        {
            try
            {
                CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = string.Empty;
                // Example: items "A" and "5" give "A 5".
                CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;

                CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = string.Empty;
                // The year item is prefixed with "/" and appended to either the month or a Roman
                // quarter. For example, month "3" with year value Y gives "3/Y".
                string callaza_l_sRok = "/" + CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                if (!CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value.Equals(string.Empty))
                {
                    CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value + callaza_l_sRok;
                }
                else
                {
                    // Quarters "1" to "4" become "I" to "IV"; any other quarter value with an
                    // empty month leaves CALLAZA_EZOB empty.
                    switch (CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value)
                    {
                        case "1":
                            CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = "I" + callaza_l_sRok;
                            break;
                        case "2":
                            CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = "II" + callaza_l_sRok;
                            break;
                        case "3":
                            CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = "III" + callaza_l_sRok;
                            break;
                        case "4":
                            CALLAZA_p_Items["CALLAZA_EZOB"].CALLAZA_p_Value = "IV" + callaza_l_sRok;
                            break;
                    }

                }
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = string.Empty;
                // CALLAZA_EICO takes CALLAZA_EIC when that is non-empty and falls back to
                // CALLAZA_ERC otherwise.
                if (!CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value.Equals(string.Empty))
                {
                    CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_ERC"].CALLAZA_p_Value;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Rebuilds the snapshot from the current item values; callaza_i_dtValuesItemsOld must
        /// already exist.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                callaza_i_dtValuesItemsOld.Clear();

                DataRow callaza_l_drRow;

                // The culture is switched to US before the converted values are read; the
                // recomputation later parses numbers under that culture.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                foreach (CALLAZA_Item callaza_l_diItem in CALLAZA_p_Items)
                {
                    // Matches "CALLAZA_EK" anywhere in the ID, so both number items and their sign
                    // items are captured.
                    if (callaza_l_diItem.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1)
                    {
                        callaza_l_drRow = callaza_i_dtValuesItemsOld.NewRow();
                        callaza_l_drRow["ItemUID"] = callaza_l_diItem.CALLAZA_p_SboItem.UniqueID;

                        // Any "EK" item whose ID ends with "Z" is stored as a sign, -1 for "-"
                        // and 1 for anything else. This is the form that the sign rollback and the
                        // ItemINZold substitution expect.
                        if (callaza_l_diItem.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
                        {
                            callaza_l_drRow["Value"] = callaza_l_diItem.CALLAZA_p_ValueConverted == "-" ? -1 : 1;
                        }
                        else
                        {
                            // Number items are stored as their converted text, for example
                            // "1250.50".
                            callaza_l_drRow["Value"] = callaza_l_diItem.CALLAZA_p_ValueConverted;
                        }

                        callaza_i_dtValuesItemsOld.Rows.Add(callaza_l_drRow);
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Propagates an edit through the formula table in waves: each wave evaluates every formula
        /// whose input is in the wave, and outputs whose value or sign changed form the next wave.
        /// Every referenced input and output must have a snapshot row, or the Select indexing
        /// throws.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList callaza_l_arAktIn = new ArrayList();
            ArrayList callaza_l_arNewVal = new ArrayList();
            string callaza_l_sItemOut = "";
            string callaza_l_sVzorec = string.Empty;
            string callaza_l_sValOld = string.Empty;
            string callaza_l_sValOutOld = string.Empty;
            string callaza_l_sZmeneVal = string.Empty;
            double callaza_l_dOldVal;
            bool callaza_l_bKoniec = false;
            bool callaza_l_bFrozen = false;

            try
            {
                // Retries the formula fetch if the load-time fetch failed; with no formulas, only
                // the snapshot refresh below runs.
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                if (callaza_i_dtValuesPtab != null
                    &&
                    callaza_i_dtValuesPtab.Rows.Count > 0)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
                    // The form stays frozen while many items are rewritten. If an exception is
                    // thrown, the catch below unfreezes it; the status text set here is not reset.
                    CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;

                    // The first wave holds only the edited item.
                    callaza_l_arAktIn.Add(callaza_a_sItemUID);

                    // The loop ends when a wave produces no changes and no input-free formulas
                    // remain, or after the wave holding the empty input has run.
                    while (callaza_l_arAktIn.Count > 0 && !callaza_l_bKoniec)
                    {
                        callaza_l_arNewVal.Clear();

                        foreach (object callaza_l_oItemIN in callaza_l_arAktIn)
                        {
                            // An empty input ID marks the final wave of input-free formulas;
                            // setting the flag stops the loop after this wave.
                            if (callaza_l_oItemIN.ToString().Equals(""))
                            {
                                callaza_l_bKoniec = true;
                            }
                            // Formulas for one input run in IDRiadku order, so a later row sees
                            // the item values written by an earlier one.
                            foreach (DataRow callaza_l_drVzorec in callaza_i_dtValuesPtab.Select("ItemIN='" + callaza_l_oItemIN.ToString() + "'", "IDRiadku"))
                            {
                                callaza_l_sItemOut = callaza_l_drVzorec["ItemOUT"].ToString();

                                // Rows with an empty formula are skipped entirely.
                                if (!callaza_l_drVzorec["Vzorec"].ToString().Equals(string.Empty))
                                {
                                    callaza_l_sValOld = string.Empty;
                                    callaza_l_sValOutOld = string.Empty;
                                    callaza_l_sVzorec = string.Empty;
                                    if (!callaza_l_oItemIN.ToString().Equals(""))
                                    {
                                        callaza_l_sValOld = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_oItemIN.ToString() + "'")[0]["Value"].ToString();
                                    }
                                    // The output's old value is looked up even for input-free
                                    // rows, so every ItemOUT must be an EK item in the snapshot.
                                    callaza_l_sValOutOld = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sItemOut + "'")[0]["Value"].ToString();

                                    callaza_l_sVzorec = callaza_l_drVzorec["Vzorec"].ToString();

                                    if (!callaza_l_oItemIN.ToString().Equals(""))
                                    {
                                        // ItemINZold is replaced first because ItemINZ and ItemIN
                                        // are both prefixes of it. It takes the snapshot sign, -1
                                        // or 1, of the input's sign item (the input itself if its
                                        // ID already ends with "Z").
                                        if (callaza_l_sVzorec.IndexOf("ItemINZold") > -1)
                                        {
                                            callaza_l_sZmeneVal = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_oItemIN.ToString() + (callaza_l_oItemIN.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZold", CALLAZA_m_HodnotaDoVzorca(callaza_l_sZmeneVal));
                                        }

                                        callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINold", CALLAZA_m_HodnotaDoVzorca(callaza_l_sValOld));
                                        // ItemINZ is replaced before ItemIN, because ItemIN is a
                                        // prefix of it.

                                        if (callaza_l_sVzorec.IndexOf("ItemINZ") > -1)
                                        {
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZ", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[callaza_l_oItemIN.ToString() + (callaza_l_oItemIN.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted));
                                        }
                                        callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemIN", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[callaza_l_oItemIN.ToString()].CALLAZA_p_ValueConverted));
                                    }

                                    // ItemOUTold must be replaced before ItemOUT, which is a
                                    // prefix of it.
                                    callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUTold", CALLAZA_m_HodnotaDoVzorca(callaza_l_sValOutOld));
                                    callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUT", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[callaza_l_sItemOut].CALLAZA_p_ValueConverted));

                                    // Up to five extra item names per row are substituted with
                                    // their current values; each name's sign-item form is handled
                                    // first for the same prefix reason.
                                    for (int callaza_l_iI = 1; callaza_l_iI <= 5; callaza_l_iI++)
                                    {
                                        if (!callaza_l_drVzorec["Subst" + callaza_l_iI.ToString()].ToString().Equals(string.Empty))
                                        {
                                            if (callaza_l_sVzorec.IndexOf(callaza_l_drVzorec["Subst" + callaza_l_iI.ToString()].ToString() + "Z") > -1)
                                            {
                                                // The sign item's "+" or "-" gets "1" appended, so
                                                // "-" becomes "-1" and "+" becomes "+1", a numeric
                                                // factor.
                                                callaza_l_sVzorec = callaza_l_sVzorec.Replace(callaza_l_drVzorec["Subst" + callaza_l_iI.ToString()].ToString() + "Z", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[callaza_l_drVzorec["Subst" + callaza_l_iI.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted+"1"));
                                            }
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace(callaza_l_drVzorec["Subst" + callaza_l_iI.ToString()].ToString(), CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[callaza_l_drVzorec["Subst" + callaza_l_iI.ToString()].ToString()].CALLAZA_p_ValueConverted));
                                        }
                                    }
                                    
                                    // The substituted formula is run as a query; its first row is
                                    // read for the OutValue, Message and Znamienko columns.
                                    DataTable callaza_l_dtVzorec = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sVzorec);

                                    // The output value shown before this formula ran is parsed
                                    // with the current culture, which was set to US when the
                                    // snapshot was built.
                                    Double callaza_l_dActValue = Double.Parse(CALLAZA_p_Items[callaza_l_sItemOut].CALLAZA_p_ValueConverted);
                                    // A result without a row leaves the output as it is.
                                    callaza_l_dOldVal = callaza_l_dtVzorec.Rows.Count > 0 ? Double.Parse(callaza_l_dtVzorec.Rows[0]["OutValue"].ToString()) : callaza_l_dActValue;

                                    string callaza_l_sOldZnum = string.Empty;

                                    if (callaza_l_dtVzorec.Rows.Count > 0)
                                    {
                                        if (!callaza_l_dtVzorec.Rows[0]["Message"].ToString().Equals(string.Empty))
                                        {
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dtVzorec.Rows[0]["Message"].ToString());
                                        }
                                        // The new output value is written as returned; a non-empty
                                        // Znamienko also overwrites the output's sign item, and
                                        // the previous sign is kept for comparison.
                                        CALLAZA_p_Items[callaza_l_sItemOut].CALLAZA_p_ValueConverted = callaza_l_dtVzorec.Rows[0]["OutValue"].ToString();

                                        if (!callaza_l_dtVzorec.Rows[0]["Znamienko"].ToString().Equals(string.Empty))
                                        {
                                            callaza_l_sOldZnum = CALLAZA_p_Items[callaza_l_sItemOut + "Z"].CALLAZA_p_ValueConverted;
                                            CALLAZA_p_Items[callaza_l_sItemOut + "Z"].CALLAZA_p_ValueConverted = callaza_l_dtVzorec.Rows[0]["Znamienko"].ToString();
                                        }
                                    }

                                    // Example: the output showed 100 and the query returns 120, so
                                    // the output joins the next wave.
                                    if (callaza_l_dActValue != callaza_l_dOldVal)
                                    {
                                        callaza_l_arNewVal.Add(callaza_l_sItemOut);
                                    }
                                    else if (callaza_l_dtVzorec.Rows.Count > 0 && !callaza_l_dtVzorec.Rows[0]["Znamienko"].ToString().Equals(string.Empty)
                                        && callaza_l_sOldZnum != CALLAZA_p_Items[callaza_l_sItemOut + "Z"].CALLAZA_p_ValueConverted)
                                    {
                                        callaza_l_arNewVal.Add(callaza_l_sItemOut + "Z");
                                    }
                                }
                            }
                        }

                        callaza_l_arAktIn.Clear();
                        // The next wave is a copy of the changed outputs; clearing
                        // callaza_l_arNewVal at the start of the next pass does not affect it.
                        callaza_l_arAktIn = (ArrayList)callaza_l_arNewVal.Clone();
                        if (callaza_l_arAktIn.Count == 0)
                        {
                            // Once propagation settles, input-free formulas (empty ItemIN) run in
                            // one extra wave, and only if such rows exist; the end flag prevents a
                            // second one.
                            if (!callaza_l_bKoniec
                                &&
                                callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                            {
                                callaza_l_arAktIn.Add("");
                            }
                        } 
                    }

                    // The form is unfrozen and redrawn only after all waves, so intermediate
                    // values are never painted.
                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bFrozen = false;
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
                }
                // The snapshot is refreshed, so the current values become the "old" values for the
                // next edit.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception exc)
            {
                // The form is unfrozen only if this call froze it, and the exception is then
                // rethrown.
                if (callaza_l_bFrozen) { CALLAZA_p_SboForm.Freeze(false); }
                throw exc;
            }
        }

        /// <summary>
        /// Checks a value before it is pasted into formula text and returns it unchanged, never
        /// reformatted.
        /// </summary>
        private static string CALLAZA_m_HodnotaDoVzorca(string callaza_a_sValue)
        {
            double callaza_l_dValue;

            // Null, empty, "+" and "-" pass through without checks, because signs and blanks are
            // valid substitutions.
            if (callaza_a_sValue == null || callaza_a_sValue.Length == 0 || callaza_a_sValue == "+" || callaza_a_sValue == "-")
            {
                return callaza_a_sValue;
            }

            // Anything else must parse as a finite invariant-culture number. For example "12.5"
            // and "1e3" pass, while "12,5" or "NaN" raise FormatException, which aborts the
            // recomputation.
            if (!Double.TryParse(callaza_a_sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out callaza_l_dValue)
                || Double.IsNaN(callaza_l_dValue)
                || Double.IsInfinity(callaza_l_dValue))
            {
                throw new FormatException("Invalid numeric value: " + callaza_a_sValue);
            }

            return callaza_a_sValue;
        }

        /// <summary>
        /// Fills the print items for the main report from the EK line values; it must run before
        /// CALLAZA_m_PrintDPH.
        /// </summary>
        private void CALLAZA_m_NaplnItemsLevel3()
        {
            string callaza_l_sItemUID;
            string callaza_l_sRiadok;
            string callaza_l_sSig;
            string callaza_l_sRight;

            try
            {
                callaza_l_sItemUID = "";
                callaza_l_sRiadok = "";

                // Return lines 01 to 37 are each split into a whole part, item E<nn>1, and a
                // decimal part, item E<nn>2, for the printed form. Zero lines have both items
                // cleared.
                for (int callaza_l_iI = 1; callaza_l_iI <= 37; callaza_l_iI++)
                {
                    // The line number is padded to two characters to build the IDs CALLAZA_EK<nn>,
                    // CALLAZA_E<nn>1 and CALLAZA_E<nn>2.
                    callaza_l_sRiadok = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iI, 2);
                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items["CALLAZA_EK" + callaza_l_sRiadok].CALLAZA_p_ValueConverted, out callaza_l_sSig, out callaza_l_sRight);
                    callaza_l_sItemUID = "";

                    // An empty whole part becomes "0" and a bare "-" becomes "-0", so a negative
                    // value below one keeps its sign and is not treated as zero.
                    if (callaza_l_sSig == "" || callaza_l_sSig == "-")
                    {
                        callaza_l_sSig = callaza_l_sSig + "0";
                    }

                    if (callaza_l_sSig != "0" || callaza_l_sRight != "0")
                    {
                        // callaza_l_sItemUID is always empty here, so the whole-part item gets
                        // just the whole part.
                        CALLAZA_p_Items["CALLAZA_E" + callaza_l_sRiadok + "1"].CALLAZA_p_ValueConverted = callaza_l_sItemUID + callaza_l_sSig;

                        // The decimal part is cut to callaza_i_iTotalsAccuracy digits when longer
                        // and kept whole when shorter. For example, with accuracy 2, "456" becomes
                        // "45" and "5" stays "5".
                        if(callaza_l_sRight.Length < callaza_i_iTotalsAccuracy)
                        {
                            callaza_l_sRight = callaza_l_sRight.Substring(0, callaza_l_sRight.Length);
                        }
                        else
                        {
                            callaza_l_sRight = callaza_l_sRight.Substring(0, callaza_i_iTotalsAccuracy);
                        }
                        CALLAZA_p_Items["CALLAZA_E" + callaza_l_sRiadok + "2"].CALLAZA_p_ValueConverted = callaza_l_sRight;
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_E" + callaza_l_sRiadok + "1"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_E" + callaza_l_sRiadok + "2"].CALLAZA_p_ValueConverted = "";
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        
        private void CALLAZA_m_NaplnItemsLevel3Potvrdenie()
        {
            string callaza_l_sSig;
            string callaza_l_sRight;

            try
            {       
                for (int callaza_l_iIndex = 28; callaza_l_iIndex <= 33; callaza_l_iIndex++)
                {
                    string callaza_l_sValue;

                    // These indices already have two digits, so no padding is needed to form the
                    // item IDs.
                    callaza_l_sValue = callaza_l_iIndex.ToString();
                    
                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items["CALLAZA_EK" + callaza_l_sValue].CALLAZA_p_ValueConverted, out callaza_l_sSig, out callaza_l_sRight);
                    
                    if (callaza_l_sSig == "" || callaza_l_sSig == "-")
                    {
                        callaza_l_sSig = callaza_l_sSig + "0";
                    }

                    if (callaza_l_sSig != "0" || callaza_l_sRight != "0")
                    {
                        if (callaza_l_sRight.Length < callaza_i_iTotalsAccuracy)
                        {
                            callaza_l_sRight = callaza_l_sRight.Substring(0, callaza_l_sRight.Length);
                        }
                        else
                        {
                            callaza_l_sRight = callaza_l_sRight.Substring(0, callaza_i_iTotalsAccuracy);
                        }

                        // The parts are joined with a comma; for example, whole part "120",
                        // decimal part "567" and accuracy 2 give "120,56".
                        CALLAZA_p_Items["CALLAZA_E" + callaza_l_sValue + "1"].CALLAZA_p_ValueConverted = callaza_l_sSig + "," + callaza_l_sRight;
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_E" + callaza_l_sValue + "1"].CALLAZA_p_ValueConverted = "";
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Sets the Roman quarter item, then exports the form's values as XML through the template
        /// chosen by the encoding setting.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                switch (CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value)
                {
                    case "1":
                    case "2":
                    case "3":
                        // PadLeft on an empty string repeats "I": quarter "2" gives "II". Quarter
                        // "4" is set explicitly, and any other value leaves CALLAZA_EZOSR as it
                        // was.
                        CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "".PadLeft(int.Parse(CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value), 'I');
                        break;
                    case "4":
                        CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "IV";
                        break;
                }
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_clsVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                // The template is CALLAZA_ESAB alone for the default encoding, or CALLAZA_ESAB
                // followed by "_ANSI" when ANSI was chosen.
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + (callaza_i_sTypVystupu != "" ? "_" : "") + callaza_i_sTypVystupu, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);

            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Returns false and shows a message when CALLAZA_OPD is empty; this is the only field it
        /// checks.
        /// </summary>
        private bool CALLAZA_m_KontrolaHodnot()
        {
            bool callaza_l_retVal = true;

            try
            {
                if (CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_Value == "")
                {
                    callaza_l_retVal = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                    // The message is the localized text followed by the item's own mandatory-field
                    // message.
                    callaza_i_sErrMsg += CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_MandatoryErrMsg;
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (Exception exc)
            {
                // Any exception is rethrown as a new exception whose message starts with the form
                // name and method, and the original stack is lost.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + exc.Message);
            }

            return callaza_l_retVal;
        }

        #endregion
    }
}
