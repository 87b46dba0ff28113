/*
 * Drives a SAPbouiCOM form opened from a CALLAZA_FDPDPH parent. Loading copies the parent's
 * settings and result rows into items, fills the placeholders of a stored-procedure command, and
 * snapshots CALLAZA_ER values into callaza_i_dtValuesItemsOld. Editing a CALLAZA_ER box runs
 * formula rows from the _DPH_Ptab procedure as SQL text with numbers substituted, and feeds
 * changed outputs into further waves until the values settle. Buttons switch panes, open child
 * forms, print, and start XML or _KH generation, and these may run on STA background threads that
 * share this instance's fields. Closing is refused while the XML thread runs, and a close runs the
 * command with action 3.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Threading;
using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;

using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_FDDPHCZ25 : Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Holds the message built when the _KH procedure reports a blocked calculation, with
        /// %par1% already replaced by the blocking row's user code.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        private string callaza_i_TemplateDphDir = "";
        private string callaza_i_OutputFdfDir = "";
        /// <summary>
        /// Handed to CALLAZA_Vykazy as CALLAZA_p_Encoding when XML is generated; nothing in this
        /// class changes it.
        /// </summary>
        private string callaza_i_sTypVystupu = "UTF8";
        /// <summary>
        /// Copied from the parent at load. It fills the callaza_Znacka placeholder and is passed to
        /// the _KH procedure and to both list printers.
        /// </summary>
        private string callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// Copied from the parent at load. A value equal to the add-on's local currency selects the
        /// DPH_ procedure names and shows CALLAZA_BZPD; any other value selects the DPHCM_ names
        /// and hides that button.
        /// </summary>
        private string callaza_i_sMenaSablony = "";
        /// <summary>
        /// Copied from the parent at load, together with the end date, and passed as the first two
        /// arguments to both list printers.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        private string callaza_i_sRiadok = "";
        /// <summary>
        /// Holds "Y" or "N", derived at load from the parent's boolean CALLAZA_p_PrepocetCM. It is
        /// passed as text to the _KH procedure and to the document-list print, but not to the
        /// recalculated-document list.
        /// </summary>
        private string callaza_i_sPrepocetCM = "";
        private string callaza_i_sZdanObdob = "";
        /// <summary>
        /// Holds the result of the last CALLAZA_m_GetValuesDphKH run. It starts true and becomes
        /// false on a procedure error, a blocked calculation or an exception, and the foreground
        /// CALLAZA_BFKH path opens CALLAZA_FDKHDPHCZ25 only while it is true.
        /// </summary>
        private bool callaza_i_bReturn = true;
        /// <summary>
        /// Copied from the parent at load. It fills callaza_FormNumber, is prefixed to the user
        /// name in the _KH parameters, and goes to both list printers.
        /// </summary>
        private int callaza_i_iFormNumber;
        private CALLAZA_FDPDPH callaza_i_clsFDPDPH;
        /// <summary>
        /// Built in stages. The namespace is filled at construction, and callaza_Znacka,
        /// callaza_FormNumber, callazaProcName and callaza_Sablona are filled at load.
        /// callaza_Akcia is filled only on a copy made at close, so the field itself keeps that
        /// placeholder.
        /// </summary>
        private string callaza_i_sSelectExecDPHCM = "";
        /// <summary>
        /// Select 2 of the SQL source file, executed unchanged each time the XML thread runs, to
        /// supply the constants table.
        /// </summary>
        private string callaza_i_sSelectKonstanty = "";
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Copied from the parent at load. When false, the totals accuracy comes from admin info
        /// and CALLAZA_BXML starts disabled; background _KH generation later sets CALLAZA_BXML's
        /// enabled state back to this value.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie;
        /// <summary>
        /// Set from the CALLAZA_HGKH box just before _KH generation. CALLAZA_m_GetValuesDphKH reads
        /// it once into a local at its start and resets it to false in its finally.
        /// </summary>
        private bool callaza_i_bGenerovatVPozadi;
        /// <summary>
        /// True only while CALLAZA_m_ThreadSaveToXML runs, from its first statement until its
        /// finally, and the close handler refuses to close while it is set.
        /// </summary>
        private bool callaza_i_bThread;
        /// <summary>
        /// Set at load, either by parsing the TotalsAccuracy admin value or to 2.
        /// </summary>
        private int callaza_i_iTotalsAccuracy;
        /// <summary>
        /// Taken from CALLAZA_ESAB right after load fills it. The callaza_Sablona placeholder, the
        /// _DPH_Ptab read and both list printers use this copy, while CALLAZA_m_PrintDPH, XML
        /// generation and _KH generation read CALLAZA_ESAB afresh each time.
        /// </summary>
        private string callaza_i_sTemplateDPHNazovProc;
        /// <summary>
        /// Has two string columns, ItemUID and Value, holding the converted value of each
        /// CALLAZA_ER item as of the last snapshot. The recalculation reads its old values only
        /// from here.
        /// </summary>
        private DataTable callaza_i_dtValuesItemsOld;
        /// <summary>
        /// Becomes true only after _DPH_Ptab returns without error, so a failed read is retried at
        /// the next recalculation.
        /// </summary>
        private bool callaza_i_bValuesPtab;
        /// <summary>
        /// Holds the formula rows from _DPH_Ptab. The recalculation uses their ItemIN, ItemOUT,
        /// Vzorec, IDRiadku and Subst1 to Subst5 columns.
        /// </summary>
        private DataTable callaza_i_dtValuesPtab;

        /// <summary>
        /// The add-on reference is stored before the select setup runs, because CALLAZA_p_AddOn,
        /// which fills the namespace placeholder, returns this field.
        /// </summary>
        public CALLAZA_FDDPHCZ25(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }

        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is recognised by its full type name. Any other parent leaves
            // CALLAZA_p_ParentFormFDPDPH null, and loading dereferences it without a check.
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
            {
                callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
            }
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            // Select 1 is the return procedure call, with its namespace placeholder filled now.
            // Its other placeholders are filled in CALLAZA_m_LoadForm, once the parent's values
            // are known.
            callaza_i_sSelectExecDPHCM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            callaza_i_sSelectKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Resolved through the add-on on every access instead of being kept in a field of its own.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get
            {
                return callaza_i_clsFDPDPH;
            }
        }

        /// <summary>
        /// Returns the start date copied from the parent at load. Like the other field-backed
        /// getters here, it keeps its initial value until CALLAZA_m_LoadForm runs.
        /// </summary>
        public string CALLAZA_p_DatumOd
        {
            get
            {
                return callaza_i_sDatumOd;
            }
        }

        public string CALLAZA_p_DatumDo
        {
            get
            {
                return callaza_i_sDatumDo;
            }
        }

        public string CALLAZA_p_Riadok
        {
            get
            {
                return callaza_i_sRiadok;
            }
        }

        public string CALLAZA_p_PrepocetCM
        {
            get
            {
                return callaza_i_sPrepocetCM;
            }
        }

        public string CALLAZA_p_ZdanObdobie
        {
            get
            {
                return callaza_i_sZdanObdob;
            }
        }


        /// <summary>
        /// These period getters read the item's converted value on each access, so edits made after
        /// load are what the list printers receive.
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get
            {
                return CALLAZA_p_Items.Item("CALLAZA_EZOM").CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_Kvartal
        {
            get
            {
                return CALLAZA_p_Items.Item("CALLAZA_EZOS").CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_Rok
        {
            get
            {
                return CALLAZA_p_Items.Item("CALLAZA_EZOR").CALLAZA_p_ValueConverted;
            }
        }

        /// <summary>
        /// Returns the item's raw value, unlike the converted values returned by the period
        /// getters.
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            get
            {
                return CALLAZA_p_Items.Item("CALLAZA_ECN").CALLAZA_p_Value;
            }
        }

        public string CALLAZA_p_Adresa
        {
            get
            {
                // Joins the four item values with a space, then ", ", then a space, so values A,
                // B, C and D give "A B, C D".
                return CALLAZA_p_Items.Item("CALLAZA_EUL").CALLAZA_p_Value + " " + CALLAZA_p_Items.Item("CALLAZA_ECUL").CALLAZA_p_Value + "," + " " +
                        CALLAZA_p_Items.Item("CALLAZA_EPSC").CALLAZA_p_Value + " " + CALLAZA_p_Items.Item("CALLAZA_EMES").CALLAZA_p_Value;
            }
        }

        public string CALLAZA_p_CasovaZnacka
        {
            get
            {
                return callaza_i_sCasovaZnacka;
            }
        }

        public int CALLAZA_p_FormNumber
        {
            get
            {
                return callaza_i_iFormNumber;
            }
        }

        public string CALLAZA_p_MenaSablony
        {
            get
            {
                return callaza_i_sMenaSablony;
            }
        }

        /// <summary>
        /// Returns the current CALLAZA_ESAB text, which load sets from the parent's template.
        /// </summary>
        public string CALLAZA_p_TemplateDPH
        {
            get
            {
                return CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
            }
        }

        public bool CALLAZA_p_Zaokruhlovanie
        {
            get
            {
                return callaza_i_bZaokruhlovanie;
            }
        }


        /// <summary>
        /// An exception from CALLAZA_m_LoadForm carries the form-name prefix and leaves before the
        /// base load handler is reached.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Works on a copy, so the stored command keeps its callaza_Akcia placeholder. The two
            // replacements switch the _1 procedure names chosen at load to their _13 counterparts.
            // Only occurrences followed by a double quote change, so DPH_1" becomes DPH_13" while
            // a DPH_1 without a quote after it stays.
            string select;
            select = callaza_i_sSelectExecDPHCM;
            select = select.Replace("DPH_1\"", "DPH_13\"");
            select = select.Replace("DPHCM_1\"", "DPHCM_13\"");
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(select.Replace("callaza_Akcia", "3"));
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The three pane buttons only switch PaneLevel, and both list printers later read
                // PaneLevel to choose their actions.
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

                // The row suffix stored here is read by the CALLAZA_FZDDPH form through
                // CALLAZA_p_Riadok. Any other pressed item with a UID of six or more characters
                // clears it.
                if (pVal.ItemUID.Length >= 6)
                {
                    if (pVal.ItemUID.StartsWith("CALLAZA_BR"))
                    {
                        // The substring starts at index 9, the R of CALLAZA_BR, so "CALLAZA_BR12"
                        // stores "R12" before the row form opens with this form as its parent.
                        callaza_i_sRiadok = pVal.ItemUID.Substring(9, pVal.ItemUID.Length - 9);
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                    {
                        callaza_i_sRiadok = "";
                    }
                }

            }
            catch (System.Exception ex)
            {
                // Errors are shown in a message box rather than rethrown, and finally still passes
                // the event to the base handler, which must assign BubbleEvent.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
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
                case "CALLAZA_HNDP":
                    if (CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value == "Y")
                    {
                        // Ticking CALLAZA_HNDP asks for confirmation. Yes zeroes every CALLAZA_ER
                        // box, and No unticks the box again.
                        if (CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                            CALLAZA_m_VynulujUdaje();
                        }
                        else
                        {
                            CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value = "N";
                        }
                    }
                    break;
                case "CALLAZA_BNH":
                    // The four derived print fields are rebuilt from their source items just
                    // before the FDF print, so the print uses the current entries.
                    CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EZNMP", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EZICDE", "");

                    CALLAZA_m_PrintDPH();
                    break;
                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov(); //tlac zoznamu dokladov
                    break;
                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov(); //tlac zoznamu prepoctov dokladov
                    break;
                case "CALLAZA_BXML":
                    // CALLAZA_ODPRR is derived on this thread before the XML thread starts, so
                    // that thread sees the computed value.
                    CALLAZA_m_NastavHodnoty("CALLAZA_ODPRR", "");
                    CALLAZA_m_SaveToXML();
                    break;
                case "CALLAZA_BFKH":
                    // Generation needs the KHDPHCZ module permission; without it the press does
                    // nothing more.
                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("KHDPHCZ", false, true))
                    {
                        // With CALLAZA_HGKH ticked, the procedure runs on a background thread and
                        // no form is opened here. Otherwise it runs inline, and
                        // CALLAZA_FDKHDPHCZ25 opens only when the run left callaza_i_bReturn true.
                        callaza_i_bGenerovatVPozadi = CALLAZA_p_Items.Item("CALLAZA_HGKH").CALLAZA_p_Value == "Y";
                        if (callaza_i_bGenerovatVPozadi)
                        {
                            CALLAZA_m_GetValuesDphKH0();
                        }
                        else
                        {
                            CALLAZA_m_GetValuesDphKH();
                            if (callaza_i_bReturn)
                            {
                                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKHDPHCZ25", this, false);
                            }
                        }
                    }
                    break;
                case "CALLAZA_BOKH":
                    CALLAZA_m_OpenForm(); //otvorenie formulara kontrolneho hlasenia
                    break;
            }
            // This method has no try block, so an exception rethrown by a print, the XML start or
            // form creation leaves before the base handler is called.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
            // Only CALLAZA_ER boxes whose content actually changed start a recalculation. Other
            // validations just mark the item as changed.
            if (pVal.ItemUID.IndexOf("CALLAZA_ER", 0) > -1 && pVal.ItemChanged == true)
            {
                // This test finds CALLAZA_ER anywhere in the UID, as the snapshot does, whereas
                // CALLAZA_m_VynulujUdaje requires it at the start.
                CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Cancels the close without calling the base handler while the XML thread's flag is set;
        /// otherwise the base handler decides.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                if (callaza_i_bThread == true)
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            if (BubbleEvent == true)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// The parent's values are copied first, because the command placeholders, the choice of
        /// procedure name and the item values all depend on them. Any error is rethrown with the
        /// form name prefixed.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            DataRow rDPHHlavicka = null;
            try
            {
                // Passes false for all six toolbar switches.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie;

                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // The template currency picks the procedure family. DPH_1 comes with CALLAZA_BZPD
                // shown, and DPHCM_1 with it hidden and disabled; close later turns these into
                // DPH_13 or DPHCM_13.
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    CALLAZA_p_Items.Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");
                    CALLAZA_p_Items.Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                }

                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // When the parent's flag is false, TotalsAccuracy is read from admin info and
                    // parsed with int.Parse, so non-numeric text throws and is rethrown with the
                    // form prefix. CALLAZA_BXML is disabled only in this case.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie == false)
                    {
                        string tmpAdmInf = "";

                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref tmpAdmInf);

                        callaza_i_iTotalsAccuracy = int.Parse(tmpAdmInf);
                        CALLAZA_p_Items.Item("CALLAZA_BXML").CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                    {
                        callaza_i_iTotalsAccuracy = 2;
                    }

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
                    // CALLAZA_ESAB is filled from the parent first. Its value then serves as the
                    // procedure name for callaza_Sablona and for the _DPH_Ptab read.
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
                    callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);

                    

                    // Only the first row of the parent's header table is used. Each column whose
                    // name equals an item UID fills that item's converted value, so a column named
                    // CALLAZA_ECN fills the item CALLAZA_ECN, and other columns are ignored.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                    {
                        rDPHHlavicka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];

                        foreach (DataColumn cColumn in rDPHHlavicka.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(cColumn.ColumnName))
                            {
                                CALLAZA_p_Items.Item(cColumn.ColumnName).CALLAZA_p_ValueConverted = rDPHHlavicka[cColumn.ColumnName].ToString();
                            }
                        }
                    }
                    // CALLAZA_m_NastavHodnoty maps the parent's CALLAZA_p_DruhVykazu letter. B and
                    // O set CALLAZA_ODPR to "1", D and E set CALLAZA_ODPD to "1", and O and E also
                    // tick CALLAZA_HDPO.
                    CALLAZA_m_NastavHodnoty("CALLAZA_ODPR", CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DruhVykazu);
                }

                // The old-values table is created fresh on every load, with both columns typed as
                // strings.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));

                // Formula rows are read once per form instance. CALLAZA_m_PrepocetHodnot retries
                // the read if this call failed.
                if (callaza_i_bValuesPtab == false)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc); //ak este neboli nacitane hodnoty
                }

                // Only the first row's table is used, but every row of it is walked. Each row's
                // Kolonka names a box as "CALLAZA_E" + Kolonka, and unknown Kolonka values are
                // ignored.
                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                {
                    rDPHHlavicka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];

                    foreach (DataRow dc in rDPHHlavicka.Table.Rows)
                    {
                        if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + dc["Kolonka"].ToString()))
                        {
                            CALLAZA_p_Items.Item("CALLAZA_E" + dc["Kolonka"].ToString()).CALLAZA_p_ValueConverted = dc["Hodnota"].ToString();
                        }
                    }
                }

                // The snapshot is taken after all loaded values are in place, so the first
                // recalculation compares against what was loaded.
                CALLAZA_m_NacitanieHodnot(); //nacitanie povodnych hodnot poloziek

                // For ODPR value "2", every CALLAZA_BR1 to CALLAZA_BR9 button is disabled, so the
                // per-row detail forms cannot be opened.
                if (CALLAZA_p_Items.Item("CALLAZA_ODPR").CALLAZA_p_Value == "2")
                {
                    foreach (CALLAZA_Item diItem in CALLAZA_p_Items)
                    {
                        if (diItem.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR1") ||
                            diItem.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR2") ||
                            diItem.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR3") ||
                            diItem.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR4") ||
                            diItem.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR5") ||
                            diItem.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR6") ||
                            diItem.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR7") ||
                            diItem.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR8") ||
                            diItem.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR9"))
                        {
                            CALLAZA_m_SwitchItemEnable(diItem.CALLAZA_p_ItemUID, false);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the formula rows through the procedure named sp_ + prefix + add-on code +
        /// _DPH_Ptab, passing the template name and an empty second argument. On an error result
        /// the message is shown and neither field changes, so the flag stays false and the table
        /// keeps its previous content.
        /// </summary>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                ArrayList alParameters = new ArrayList();
                alParameters.Add(callaza_a_sTemplateDPH);
                alParameters.Add("");

                CALLAZA_ResultSP rResult = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", alParameters, false);

                if (!rResult.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPtab = rResult.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + ex.Message);
            }
        }

        /// <summary>
        /// Generates the FDF output through CALLAZA_Vykazy in save2 mode, from the current
        /// CALLAZA_ESAB text and the template and report directories. The status text set first is
        /// cleared in finally, whether or not generation succeeds.
        /// </summary>
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy vyk = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                vyk.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save2;
                vyk.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, "", false, false, true);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintDPH :: " + ex.Message);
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
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                // The list header comes from the form's items and the values copied at load, with
                // the state fixed to "CZ".
                CALLAZA_TlacDPHZoznamDokladov clsTlac = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);

                clsTlac.CALLAZA_p_TemplateDPH = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
                clsTlac.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                clsTlac.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                clsTlac.CALLAZA_p_StatSablony = "CZ";
                clsTlac.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                clsTlac.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                // For panes 1 to 3, the CALLAZA_ODPR check comes second, so a value of "2"
                // overrides the Akcia2 set by CALLAZA_OZDTV1 while keeping Akcia3 "E". Pane 4
                // forces "E", and any other pane sends an empty action.
                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                    case 2:
                    case 3:
                        if (CALLAZA_p_Items.Item("CALLAZA_OZDTV1").CALLAZA_p_Value == "2")
                        {
                            clsTlac.CALLAZA_p_Akcia2 = " ";
                            clsTlac.CALLAZA_p_Akcia3 = "E";
                        }

                        if (CALLAZA_p_Items.Item("CALLAZA_ODPR").CALLAZA_p_Value == "2")
                        {
                            clsTlac.CALLAZA_p_Akcia2 = "0";
                        }
                        break;

                    case 4:
                        clsTlac.CALLAZA_p_Akcia2 = "E";
                        break;

                    default:
                        clsTlac.CALLAZA_p_Akcia2 = "";
                        break;
                }

                // Passes the load-time date range, the template procedure name and the PrepocetCM
                // text, the current period items, and a fixed "CZK".
                clsTlac.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "CZK", "");
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Mirrors CALLAZA_m_PrintZoznamDokladov through CALLAZA_TlacDPHZoznamPrepocDokladov. Its
        /// button is visible only when the template currency equals the local currency.
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacDPHZoznamPrepocDokladov clsTlac = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);

                clsTlac.CALLAZA_p_TemplateDPH = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
                clsTlac.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                clsTlac.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                clsTlac.CALLAZA_p_StatSablony = "CZ";
                clsTlac.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                clsTlac.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                // Uses the same pane and option rules as CALLAZA_m_PrintZoznamDokladov.
                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                    case 2:
                    case 3:
                        if (CALLAZA_p_Items.Item("CALLAZA_OZDTV1").CALLAZA_p_Value == "2")
                        {
                            clsTlac.CALLAZA_p_Akcia2 = " ";
                            clsTlac.CALLAZA_p_Akcia3 = "E";
                        }

                        if (CALLAZA_p_Items.Item("CALLAZA_ODPR").CALLAZA_p_Value == "2")
                        {
                            clsTlac.CALLAZA_p_Akcia2 = "0";
                        }
                        break;

                    case 4:
                        clsTlac.CALLAZA_p_Akcia2 = "E";
                        break;

                    default:
                        clsTlac.CALLAZA_p_Akcia2 = "";
                        break;
                }

                // Takes the same arguments as the document-list print, except for the PrepocetCM
                // text.
                clsTlac.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "CZK", "");
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Snapshots the converted value of every item whose UID contains CALLAZA_ER into the
        /// old-values table. These rows are the only source for the ItemINold, ItemOUTold and
        /// ItemINZold placeholders.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                // Clearing first keeps one row per item, which matters because every lookup takes
                // only the first matching row.
                callaza_i_dtValuesItemsOld.Clear();
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                DataRow r;

                foreach (CALLAZA_Item diItem in CALLAZA_p_Items)
                {
                    if (diItem.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_ER") > -1)
                    {
                        r = callaza_i_dtValuesItemsOld.NewRow();
                        r["ItemUID"] = diItem.CALLAZA_p_SboItem.UniqueID;
                        r["Value"] = diItem.CALLAZA_p_ValueConverted;

                        callaza_i_dtValuesItemsOld.Rows.Add(r);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + ex.Message);
            }
        }

        /// <summary>
        /// Propagates an edit through the formula rows in waves. Editing CALLAZA_ER1, for example,
        /// runs every row with ItemIN 'CALLAZA_ER1' in IDRiadku order; each row writes its ItemOUT,
        /// and each output whose numeric value changed becomes an input of the next wave. When a
        /// wave changes nothing, the rows with an empty ItemIN run once as a last wave. The loop
        /// ends when a wave changes no value or once the empty-input wave has run.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList alPrepocList = new ArrayList();
            ArrayList alTmpChangedList = new ArrayList();

            string sOut = "";
            string sCommand = String.Empty;
            string sItem1OldValue = String.Empty;
            string sItem2OldValue = String.Empty;
            string sItem3OldValue = String.Empty;

            double dOldValue;
            double dNewValue;
            bool bBreakWhile = false;

            try
            {
                // Retries the formula read here if the read at load did not succeed.
                if (callaza_i_bValuesPtab == false)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                // Without formula rows nothing is recalculated, but the snapshot at the end is
                // still refreshed, so the edited value becomes the new old value.
                if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count > 0)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // The form stays frozen for the whole run and is unfrozen and updated once
                    // afterwards.
                    CALLAZA_p_SboForm.Freeze(true);
                    alPrepocList.Add(callaza_a_sItemUID);

                    while (alPrepocList.Count > 0 && bBreakWhile == false)
                    {
                        alTmpChangedList.Clear();

                        foreach (object oItem in alPrepocList)
                        {
                            // An empty entry marks the final wave of rows with an empty ItemIN,
                            // and setting the flag stops the loop after this wave even if outputs
                            // change.
                            if (oItem.ToString().Equals(String.Empty)) { bBreakWhile = true; }

                            foreach (DataRow r in callaza_i_dtValuesPtab.Select("ItemIN='" + oItem.ToString() + "'", "IDRiadku"))
                            {
                                sOut = r["ItemOUT"].ToString();

                                if (!r["Vzorec"].ToString().Equals(String.Empty))
                                {
                                    sItem1OldValue = String.Empty;
                                    sItem2OldValue = String.Empty;
                                    sItem3OldValue = String.Empty;

                                    // The snapshot is refreshed only after the whole run, so
                                    // within a run ItemINold is the input's value before the
                                    // user's edit. Changing CALLAZA_ER1 from 100 to 150 gives
                                    // ItemINold 100 and ItemIN 150. For rows without an input,
                                    // none of the ItemIN tokens are substituted.
                                    if (!oItem.ToString().Equals(String.Empty))
                                    { sItem1OldValue = callaza_i_dtValuesItemsOld.Select("ItemUID='" + oItem.ToString() + "'")[0]["Value"].ToString(); }

                                    // The output box must have a row in the old-values snapshot.
                                    // Only CALLAZA_ER items are captured there, so formula outputs
                                    // are expected to be CALLAZA_ER boxes.
                                    sItem2OldValue = callaza_i_dtValuesItemsOld.Select("ItemUID='" + sOut + "'")[0]["Value"].ToString();

                                    sCommand = r["Vzorec"].ToString();

                                    if (!oItem.ToString().Equals(String.Empty))
                                    {
                                        // ItemINZold is replaced first because ItemINZ and ItemIN
                                        // are its prefixes, and ItemINold goes before ItemIN for
                                        // the same reason. The paired box of CALLAZA_ER1 is
                                        // CALLAZA_ER1Z, and an input CALLAZA_ER1Z pairs with
                                        // itself.
                                        if (sCommand.IndexOf("ItemINZold") > -1)
                                        {
                                            // The paired "Z" box of the input is its UID with "Z"
                                            // appended, unless the UID already ends with a Z. This
                                            // relies on every such box having a row in the
                                            // old-values snapshot, because Select(...)[0] throws
                                            // on a missing row.
                                            sItem3OldValue = callaza_i_dtValuesItemsOld.Select("ItemUID='" + oItem.ToString() + ((oItem.ToString().EndsWith("Z") == false) ? "Z" : "") + "'")[0]["Value"].ToString();
                                            sCommand = sCommand.Replace("ItemINZold", CALLAZA_m_CiselnaHodnota(sItem3OldValue));
                                        }

                                        sCommand = sCommand.Replace("ItemINold", CALLAZA_m_CiselnaHodnota(sItem1OldValue));

                                        if (sCommand.IndexOf("ItemINZ") > -1)
                                        {
                                            sCommand = sCommand.Replace("ItemINZ", CALLAZA_m_CiselnaHodnota(CALLAZA_p_Items.Item(oItem.ToString() + ((oItem.ToString().EndsWith("Z") == false) ? "Z" : "")).CALLAZA_p_ValueConverted));

                                        }
                                        // ItemINZ is replaced above before ItemIN, because ItemIN
                                        // is a prefix of ItemINZ.
                                        sCommand = sCommand.Replace("ItemIN", CALLAZA_m_CiselnaHodnota(CALLAZA_p_Items.Item(oItem.ToString()).CALLAZA_p_ValueConverted));
                                    }

                                    // ItemOUTold is replaced before ItemOUT, which is its prefix.
                                    // ItemOUTold comes from the snapshot and ItemOUT from the
                                    // output box's current value.
                                    sCommand = sCommand.Replace("ItemOUTold", CALLAZA_m_CiselnaHodnota(sItem2OldValue));
                                    sCommand = sCommand.Replace("ItemOUT", CALLAZA_m_CiselnaHodnota(CALLAZA_p_Items.Item(sOut).CALLAZA_p_ValueConverted));

                                    // Up to five further boxes can be named in Subst1 to Subst5.
                                    // Each name in the formula is replaced by that box's current
                                    // converted value, and empty columns are skipped.
                                    for (int i = 1; i <= 5; i++)
                                    {
                                        if (!r["Subst" + i.ToString()].ToString().Equals(String.Empty))
                                        {
                                            // A substitution name followed by "Z" is replaced
                                            // first, so that the plain name does not consume its
                                            // prefix.
                                            if (sCommand.IndexOf(r["Subst" + i.ToString()].ToString() + "Z") > -1)
                                            {
                                                sCommand = sCommand.Replace(r["Subst" + i.ToString()].ToString() + "Z", CALLAZA_m_CiselnaHodnota(CALLAZA_p_Items.Item(r["Subst" + i.ToString()].ToString() + "Z").CALLAZA_p_ValueConverted));
                                            }
                                            sCommand = sCommand.Replace(r["Subst" + i.ToString()].ToString(), CALLAZA_m_CiselnaHodnota(CALLAZA_p_Items.Item(r["Subst" + i.ToString()].ToString()).CALLAZA_p_ValueConverted));
                                        }
                                    }


                                    // After substitution the formula is plain SQL text executed
                                    // as-is. Every value inserted into it has passed
                                    // CALLAZA_m_CiselnaHodnota, which only lets invariant-culture
                                    // numbers or empty strings through.
                                    DataTable dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sCommand);

                                    // Old and new values are compared as doubles, so "10" and
                                    // "10.00" count as unchanged and do not trigger another pass.
                                    // Both strings must parse under the current culture, which
                                    // CALLAZA_m_NacitanieHodnot sets to US.
                                    dOldValue = double.Parse(sItem2OldValue);

                                    // If the query returns no row, the new value equals the old
                                    // one, the box is not written and nothing is queued. OutValue
                                    // must parse as a number under the current culture.
                                    dNewValue = dt.Rows.Count > 0 ? double.Parse(dt.Rows[0]["OutValue"].ToString()) : dOldValue;

                                    if (dt.Rows.Count > 0)
                                    {
                                        // Any Message text is shown in a blocking message box
                                        // before the output box receives OutValue as its converted
                                        // text.
                                        if (!dt.Rows[0]["Message"].ToString().Equals(String.Empty))
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dt.Rows[0]["Message"].ToString(), 1, "", "", "");

                                        CALLAZA_p_Items.Item(sOut).CALLAZA_p_ValueConverted = dt.Rows[0]["OutValue"].ToString();
                                    }

                                    // Each change queues the output, so an output changed by two
                                    // rows in one wave is queued twice and its rows run twice in
                                    // the next wave.
                                    if (dOldValue != dNewValue)
                                    {
                                        alTmpChangedList.Add(sOut);
                                    }
                                }
                            }
                        }
                        alPrepocList.Clear();
                        // The next wave works on a copy, so the list being filled is never the one
                        // being enumerated.
                        alPrepocList = (ArrayList)alTmpChangedList.Clone();

                        // The empty-input wave is added only after a wave has produced no change,
                        // so it runs once the chain has settled.
                        if (alPrepocList.Count == 0 && bBreakWhile != true && callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                        {
                            alPrepocList.Add("");
                        }
                    }
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }

                // Refreshing the snapshot here makes the values left by this run the old values
                // for the next edit.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns its argument unchanged after checking it. Null and empty pass, and anything else
        /// must parse as NumberStyles.Float under the invariant culture, so "1234.5", "-3" and
        /// "1e3" pass, while "1,234.5" or "12a" throw FormatException with the value as the
        /// message.
        /// </summary>
        private static string CALLAZA_m_CiselnaHodnota(string callaza_a_sHodnota)
        {
            double dHodnota;
            if (!string.IsNullOrEmpty(callaza_a_sHodnota) &&
                !double.TryParse(callaza_a_sHodnota, NumberStyles.Float, CultureInfo.InvariantCulture, out dHodnota))
            {
                throw new FormatException(callaza_a_sHodnota);
            }
            return callaza_a_sHodnota;
        }

        /// <summary>
        /// The XML work runs on a new STA thread and this method returns at once. Errors inside the
        /// thread are reported by the thread method, not thrown here.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                Thread oThread = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
                oThread.SetApartmentState(ApartmentState.STA);
                oThread.Start();
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
        }

        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // The flag is raised before any work, so closing is refused for the whole run, and
                // finally lowers it on success or failure.
                callaza_i_bThread = true;

                DataTable dtKonstanty = null;
                DataSet dsSchema = new DataSet();
                CALLAZA_Vykazy vyk = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                vyk.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                string sProcedureName = "";

                dtKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);
                sProcedureName = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;

                // The schema path is the schema directory + namespace prefix + CALLAZA_ESAB value
                // + schema extension, concatenated with no separators added.
                dsSchema.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + sProcedureName + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                // Passes this form, the template name, both directories, the schema and the
                // constants table to CALLAZA_Vykazy for XML generation.
                vyk.CALLAZA_m_GenerujXMLFromDataSet(this, sProcedureName, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, dsSchema, dtKonstanty, false);
            }
            catch (System.Exception ex)
            {
                // Errors on this thread are shown in a message box with the cancel caption, since
                // no caller waits for the thread.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Sets the derived item chosen by the first argument. The second argument is used only for
        /// CALLAZA_ODPR and CALLAZA_HDPO, and an unknown key does nothing.
        /// </summary>
        private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
        {
            string sTmpXY = "";

            try
            {
                switch (callaza_a_sNastavit)
                {
                    case "CALLAZA_EIC2":
                        // The printed field is the caption of the CALLAZA_LIC label followed
                        // directly by the CALLAZA_EIC value, with no separator.
                        CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_LIC").CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items.Item("CALLAZA_EIC").CALLAZA_p_Value;
                        break;
                    case "CALLAZA_EDP2":
                        // The converted date is cut as yyyyMMdd: characters 6–7, then 4–5, then
                        // 0–3, giving ddMMyyyy. A non-empty value shorter than eight characters
                        // throws and is rethrown with the form prefix, and an empty one clears the
                        // field.
                        sTmpXY = CALLAZA_p_Items.Item("CALLAZA_EDP").CALLAZA_p_ValueConverted;
                        if (sTmpXY != "")
                            CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_Value = sTmpXY.Substring(6, 2) + sTmpXY.Substring(4, 2) + sTmpXY.Substring(0, 4);
                        else
                            CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_Value = "";

                        break;
                    // Mapping from ODPR and HDPO: ODPR "1" gives 1, or 2 with HDPO ticked; ODPR
                    // "2" gives 3, or 4 with HDPO ticked. Any other ODPR leaves CALLAZA_ODPRR
                    // unchanged.
                    case "CALLAZA_ODPRR":
                        sTmpXY = CALLAZA_p_Items.Item("CALLAZA_HDPO").CALLAZA_p_Value;

                        if (sTmpXY == "Y")
                        {
                            switch (CALLAZA_p_Items.Item("CALLAZA_ODPR").CALLAZA_p_Value) //Ak je priznak opravny alebo ostazsny
                            {
                                case "1":
                                    CALLAZA_p_Items.Item("CALLAZA_ODPRR").CALLAZA_p_Value = "2";
                                    break;
                                case "2":
                                    CALLAZA_p_Items.Item("CALLAZA_ODPRR").CALLAZA_p_Value = "4";
                                    break;
                            }
                        }
                        else
                        {
                            switch (CALLAZA_p_Items.Item("CALLAZA_ODPR").CALLAZA_p_Value)
                            {
                                case "1":
                                    CALLAZA_p_Items.Item("CALLAZA_ODPRR").CALLAZA_p_Value = "1";
                                    break;
                                case "2":
                                    CALLAZA_p_Items.Item("CALLAZA_ODPRR").CALLAZA_p_Value = "3";
                                    break;
                            }
                        }

                        break;
                    // Both keys share one mapping on the letter B, O, D or E. B and D leave
                    // CALLAZA_HDPO as it was, and any other letter changes nothing.
                    case "CALLAZA_ODPR":
                    case "CALLAZA_HDPO":

                        string itemUID;
                        switch (callaza_a_sHodnota)
                        {
                            case "B":
                                itemUID = "CALLAZA_ODPR";
                                CALLAZA_p_Items.Item(itemUID).CALLAZA_p_Value = "1";
                                break;
                            case "O":
                                itemUID = "CALLAZA_ODPR";
                                CALLAZA_p_Items.Item(itemUID).CALLAZA_p_Value = "1";
                                CALLAZA_p_Items.Item("CALLAZA_HDPO").CALLAZA_p_Value = "Y";
                                break;
                            case "D":
                                itemUID = "CALLAZA_ODPD";
                                CALLAZA_p_Items.Item(itemUID).CALLAZA_p_Value = "1";
                                break;
                            case "E":
                                itemUID = "CALLAZA_ODPD";
                                CALLAZA_p_Items.Item(itemUID).CALLAZA_p_Value = "1";
                                CALLAZA_p_Items.Item("CALLAZA_HDPO").CALLAZA_p_Value = "Y";
                                break;
                        }
                        break;
                    case "CALLAZA_EZNMP":
                        // For "F" the name is CALLAZA_EZM and CALLAZA_EZP joined by a space. For
                        // "P" it is CALLAZA_EZN. Any other type leaves it empty.
                        if (CALLAZA_p_Items.Item("CALLAZA_CZT").CALLAZA_p_Value == "F") //fyzicka osoba
                        {
                            CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_EZM").CALLAZA_p_Value + " " + CALLAZA_p_Items.Item("CALLAZA_EZP").CALLAZA_p_Value;
                        }
                        else if (CALLAZA_p_Items.Item("CALLAZA_CZT").CALLAZA_p_Value == "P") //pravnicka osoba
                        {
                            CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_EZN").CALLAZA_p_Value;
                        }
                        else
                        {
                            CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_Value = "";
                        }
                        break;
                    case "CALLAZA_EZICDE":
                        if (CALLAZA_p_Items.Item("CALLAZA_CZT").CALLAZA_p_Value == "F") //fyzicka osoba
                        {
                            // For a natural person ("F") this is the converted date, reordered to
                            // ddMMyyyy, followed by the CALLAZA_EZEC value. For a legal person
                            // ("P") it is CALLAZA_EZIC. Any other type clears it.
                            sTmpXY = CALLAZA_p_Items.Item("CALLAZA_EZDN").CALLAZA_p_ValueConverted;
                            if (sTmpXY != "")
                            {
                                CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_Value = sTmpXY.Substring(6, 2) + sTmpXY.Substring(4, 2) + sTmpXY.Substring(0, 4);
                                CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_Value = CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_Value + CALLAZA_p_Items.Item("CALLAZA_EZEC").CALLAZA_p_Value;
                            }
                            else
                                CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_Value = "";
                        }
                        else if (CALLAZA_p_Items.Item("CALLAZA_CZT").CALLAZA_p_Value == "P") //pravnicka osoba
                        {
                            CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_EZIC").CALLAZA_p_Value;
                        }
                        else
                        {
                            CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_Value = "";
                        }
                        break;
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + ex.Message);
            }
        }

        /// <summary>
        /// Sets every item whose UID starts with CALLAZA_ER to zero, with the form frozen, and
        /// unfreezes it in finally even after an error. The old-values snapshot is not refreshed
        /// here.
        /// </summary>
        private void CALLAZA_m_VynulujUdaje()
        {
            try
            {
                CALLAZA_p_SboForm.Freeze(true);

                foreach (CALLAZA_Item diItem in CALLAZA_p_Items)
                {
                    // Only a UID that begins with CALLAZA_ER qualifies here, while the snapshot
                    // and validation accept CALLAZA_ER anywhere in the UID.
                    if (diItem.CALLAZA_p_ItemUID.IndexOf("CALLAZA_ER", 0) == 0)
                    {
                        diItem.CALLAZA_p_ValueConverted = "0";
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CALLAZA_p_FormName + ".CALLAZA_m_VynulujUdaje :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);
            }
        }

        /// <summary>
        /// Starts CALLAZA_m_GetValuesDphKH on a separate STA thread for background generation.
        /// Nothing waits for it, and the caller does not open the control statement form in this
        /// mode.
        /// </summary>
        private void CALLAZA_m_GetValuesDphKH0()
        {
            try
            {
                Thread oThread = new Thread(new ThreadStart(CALLAZA_m_GetValuesDphKH));
                oThread.SetApartmentState(ApartmentState.STA);
                oThread.Start();
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKH0 :: " + ex.Message);
            }
        }

        private void CALLAZA_m_GetValuesDphKH()
        {
            // Copied to a local because finally resets the field, while the catch and the
            // re-enable step still need to know the mode.
            bool bGenerovatVPozadi = callaza_i_bGenerovatVPozadi;
            try
            {
                string sSablonaDPH = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
                string sAkcia = "1";
                // Reset at the start of every run, so an earlier failure does not stop the form
                // from opening.
                callaza_i_bReturn = true;

                if (bGenerovatVPozadi)
                {
                    // In background mode, CALLAZA_BOKH, CALLAZA_BNH and CALLAZA_BXML are disabled
                    // until the procedure returns; CALLAZA_BFKH is not disabled here but is
                    // re-enabled afterwards.
                    CALLAZA_p_Items.Item("CALLAZA_BOKH").CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items.Item("CALLAZA_BNH").CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items.Item("CALLAZA_BXML").CALLAZA_p_SboItem.Enabled = false;
                }

                if (callaza_i_bReturn == true)
                {
                    ArrayList alParameters1 = new ArrayList();
                    // The template name is captured before sSablonaDPH is reused for the procedure
                    // suffix. The parameters are, in order: the template name, the time stamp, the
                    // form number and user name joined by a colon (3 and U give "3:U"), action
                    // "1", an empty value, Y or N from callaza_i_bZaokruhlovanie, the PrepocetCM
                    // text and another empty value.
                    alParameters1.Add(sSablonaDPH);

                    ArrayList alParameters = new ArrayList();
                    alParameters = (ArrayList)alParameters1.Clone();
                    alParameters.Add(callaza_i_sCasovaZnacka); //CasovaZnacka
                    alParameters.Add(callaza_i_iFormNumber + ":" + CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName); //FormNumberUsername 
                    alParameters.Add(sAkcia);
                    alParameters.Add("");
                    alParameters.Add(((callaza_i_bZaokruhlovanie == true) ? "Y" : "N"));
                    alParameters.Add(callaza_i_sPrepocetCM);//PrepocetCM 
                    alParameters.Add("");

                    // Follows the same currency rule as load: DPH_KH for the local currency and
                    // DPHCM_KH otherwise.
                    if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                    {
                        sSablonaDPH = "DPH_KH";
                    }
                    else
                    {
                        sSablonaDPH = "DPHCM_KH";
                    }

                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    CALLAZA_ResultSP rResult = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + sSablonaDPH, alParameters, false);

                    if (rResult.CALLAZA_p_IsError != true)
                    {
                        // A blocked calculation shows as a VYPOCET_BLOKOVANY column with at least
                        // one row equal to 1. The user code of the first such row goes into
                        // %par1%, and callaza_i_bReturn becomes false.
                        if (rResult.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY") &&
                            rResult.CALLAZA_p_ResultTable.Rows.Count > 0 &&
                            rResult.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                        {
                            callaza_i_bReturn = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_01").Replace("%par1%", rResult.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString());
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                        }
                    }
                    else
                    {
                        callaza_i_bReturn = false;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }

                    // In background mode the buttons are re-enabled and a completion message is
                    // shown whether the run succeeded, failed or was blocked. CALLAZA_BXML returns
                    // to the state that load gave it.
                    if (bGenerovatVPozadi)
                    {
                        CALLAZA_p_Items.Item("CALLAZA_BOKH").CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items.Item("CALLAZA_BFKH").CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items.Item("CALLAZA_BNH").CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items.Item("CALLAZA_BXML").CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;

                        CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_03"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                }
            }
            catch (System.Exception ex)
            {
                callaza_i_bReturn = false;

                // During a background run, an exception whose message contains "Invalid Form" is
                // handed to CALLAZA_m_FormNull instead of being shown; any other error goes to a
                // message box.
                if (ex.Message.IndexOf("Invalid Form") > -1 && bGenerovatVPozadi)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
                }
                else
                {
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKH: " + ex.Message, 1, "", "", "");
                }
            }
            finally
            {
                // Clearing the flag here makes the next CALLAZA_BFKH press read CALLAZA_HGKH
                // afresh.
                callaza_i_bGenerovatVPozadi = false;
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Opens CALLAZA_FDKHDPHCZ25 without running the _KH procedure first, unlike the foreground
        /// CALLAZA_BFKH path.
        /// </summary>
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKHDPHCZ25", this, false);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + ex.Message);
            }
        }
    }
}
