/*
 * Drives a report form that collects a period, a template, rounding, currency, a cost centre and
 * branches. It then fills two DataTables from two stored procedures, one called with part code SUV
 * and one with VZS, and opens the report form named by a database lookup on the template. Form
 * load reads settings and presets, and the UI event overrides copy item values into private
 * fields. The print button checks mandatory items and runs generation inline or on an STA worker
 * thread. The report form reads the results through the public properties. The fields are shared
 * between event handlers and worker threads. callaza_i_bThread blocks closing while the file
 * dialog runs, and _htPob is handed to the branch picker through _htFParamsFZPOB. Options 2 to 4
 * of the CUPO combo are removed and restored to match the update permission and the currency mode.
 */
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.StoredProcs;
using System;
using SAPbouiCOM;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Data;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Each event override handles only its own item UIDs and then hands the event to the base
    /// CALLAZA_Form implementation, which assigns BubbleEvent.
    /// </summary>
    public class CALLAZA_FDPUZPOD : CALLAZA_Form
    {
        /// <summary>
        /// The add-on instance passed to the constructor; it backs CALLAZA_p_AddOn and
        /// CALLAZA_p_Bussiness and is used to open other forms and reach the SBO application.
        /// </summary>
        CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// A shared message buffer: it holds localized texts before they are shown and receives the
        /// error output of CALLAZA_m_SQL_RunSP, both on the UI thread and on worker threads.
        /// </summary>
        string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Filled by CALLAZA_m_Generuj from the SUV procedure; it stays null before the first run
        /// and becomes null again when the procedure reports an error through CALLAZA_ResultSP.
        /// </summary>
        System.Data.DataTable callaza_i_dtResultSUV;
        /// <summary>
        /// Filled right after the SUV table from the VZS procedure, with the same null behaviour;
        /// the report form reads it through CALLAZA_p_ResultVZS.
        /// </summary>
        System.Data.DataTable callaza_i_dtResultVZS;
        /// <summary>
        /// The template name currently accepted by CALLAZA_m_HandleCSAB; it is substituted into the
        /// form lookup query and passed as the third procedure parameter.
        /// </summary>
        string callaza_i_sTemplate = "";
        /// <summary>
        /// The period type: 1, 2 or 3 from the CALLAZA_OUCT, CALLAZA_ODOK and CALLAZA_ODPH option
        /// buttons. It is 0 only until the simulated click in CALLAZA_m_LoadForm.
        /// </summary>
        int callaza_i_iTypOdDo;
        /// <summary>
        /// The start date string, built by CALLAZA_m_SetObdobie as year + month + "01" or taken
        /// from the typed date field; it is empty when the period combos are incomplete.
        /// </summary>
        string callaza_i_sDatumOd = "";
        /// <summary>
        /// The end date string, built as year + month + last day of that month, or taken from the
        /// typed end date field.
        /// </summary>
        string callaza_i_sDatumDo = "";
        /// <summary>
        /// The selected CUPO value, "1" to "4"; it is sent as the fourth procedure parameter, and
        /// "3" or "4" asks for an XML file path.
        /// </summary>
        string callaza_i_sUdajePO = "";
        /// <summary>
        /// Mirrors the CALLAZA_HZAO checkbox for CALLAZA_p_Zaokruhlovanie; the procedures receive
        /// the checkbox value itself, not this flag.
        /// </summary>
        bool callaza_i_bZaokruhlovanie;
        /// <summary>
        /// Always the opposite of callaza_i_bFiremnaMena, because CALLAZA_m_HandleHSMaHSFM sets
        /// both flags together.
        /// </summary>
        bool callaza_i_bSystemovaMena;
        /// <summary>
        /// Starts as true to match CALLAZA_HFM, which CALLAZA_m_LoadForm sets to "Y".
        /// </summary>
        bool callaza_i_bFiremnaMena = true;
        /// <summary>
        /// The reports directory from the add-on; the file dialog starts there when no output
        /// directory is configured.
        /// </summary>
        string callaza_i_sInputDir = "";
        /// <summary>
        /// The chosen XML file path, set by the dialog thread or by typing into CALLAZA_EFPO, and
        /// cleared when CUPO moves to "1" or "2".
        /// </summary>
        string callaza_i_sFile = "";
        /// <summary>
        /// An empty value means option 2 is in the CUPO combo. A non-empty value means the option
        /// was removed and this holds its description so it can be added back. The same rule holds
        /// for the fields for options 3 and 4.
        /// </summary>
        string callaza_i_sPopisCUPO2 = "";
        string callaza_i_sPopisCUPO3 = "";
        string callaza_i_sPopisCUPO4 = "";
        /// <summary>
        /// Starts as false, so CALLAZA_m_LoadForm removes CUPO options 2 to 4 until the property
        /// setter enables updates.
        /// </summary>
        bool callaza_i_bAktualizaciaPovolena;
        /// <summary>
        /// The report form name from the U_CALLAZA_FORM column. CALLAZA_m_GenerujZostavu resets it
        /// to empty on each print, and CALLAZA_BO opens whatever it holds.
        /// </summary>
        string callaza_i_sForm = "";
        /// <summary>
        /// Copied from the CALLAZA_HG checkbox on each print and reset to false in the finally
        /// block of CALLAZA_m_Generuj.
        /// </summary>
        bool callaza_i_bGenerovatVPozadi;
        /// <summary>
        /// The cost centre code, captured from CALLAZA_CSTR when generation starts; only the VZS
        /// procedure receives it.
        /// </summary>
        string callaza_i_sStredisko = "";
        /// <summary>
        /// Set after the first successful database load of the cost-centre combo, so later clicks
        /// skip the query.
        /// </summary>
        bool callaza_i_bCSTRLoad;
        /// <summary>
        /// True while CALLAZA_m_ThreadSetFile runs; CALLAZA_m_FORM_CLOSE_BeforeActionTRUE refuses
        /// to close the form while it is set.
        /// </summary>
        bool callaza_i_bThread;
        /// <summary>
        /// Set through CALLAZA_p_ActiveFZPOB and consumed once by the next form activation.
        /// </summary>
        bool _bActiveFZPOB;
        /// <summary>
        /// Holds the keys "DATA" and "SELECT", which m_GetFZPOB creates on first use and refreshes
        /// on every call.
        /// </summary>
        System.Collections.Hashtable _htFParamsFZPOB = new System.Collections.Hashtable();
        /// <summary>
        /// The selected branches, stored as keys only. Activation joins them with "|" for display,
        /// and m_SetValueFZPOB joins them with "," for the procedures.
        /// </summary>
        System.Collections.Hashtable _htPob = new System.Collections.Hashtable();
        /// <summary>
        /// Holds the template shown before a combo change and is cleared once the change has been
        /// handled.
        /// </summary>
        string callaza_i_sSablonaOld = "";

        /// <summary>
        /// The query texts read from the SQL source file in the constructor. Indices 0, 1, 2, 4, 5
        /// and 6 fill these fields in the order listed.
        /// </summary>
        string callaza_i_sSelectNastavenia = "";
        string callaza_i_sSelectFormular = "";
        string callaza_i_sSelectNastavenia2 = "";
        string callaza_i_sSelectPrednastavenia = "";
        string callaza_i_sSelectOPRC = "";
        string callaza_i_sSelectOBPL = "";

        /// <summary>
        /// Read again on every CALLAZA_m_GetValues call, so a changed module parameter takes effect
        /// on the next print.
        /// </summary>
        bool callaza_i_bSQLClient;

        public CALLAZA_FDPUZPOD(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The queries are loaded here so they are ready before the form load event uses them.
            CALLAZA_m_SettingFormSelects();
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            // Each index selects one statement from CALLAZA_p_SqlSourceFileName; changing an index
            // changes which query a field holds, with no check on its columns.
            callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 0);
            callaza_i_sSelectFormular = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectNastavenia2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectPrednastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectOPRC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Reads through the add-on each time rather than caching the object.
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        public System.Data.DataTable CALLAZA_p_ResultSUV
        {
            get { return callaza_i_dtResultSUV; }
        }

        public System.Data.DataTable CALLAZA_p_ResultVZS
        {
            get { return callaza_i_dtResultVZS; }
        }

        public string CALLAZA_p_Template
        {
            get { return callaza_i_sTemplate; }
        }

        public bool CALLAZA_p_Zaokruhlovanie
        {
            get { return callaza_i_bZaokruhlovanie; }
        }

        public string CALLAZA_p_UdajePO
        {
            get { return callaza_i_sUdajePO; }
        }

        public string CALLAZA_p_File
        {
            get { return callaza_i_sFile; }
        }


        public bool CALLAZA_p_SystemovaMena
        {
            get { return callaza_i_bSystemovaMena; }
        }

        public bool CALLAZA_p_FiremnaMena
        {
            get { return callaza_i_bFiremnaMena; }
        }

        public bool CALLAZA_p_AktualizaciaPovolena
        {
            get { return callaza_i_bAktualizaciaPovolena; }
            // Setting the flag applies the CUPO restriction at once: false removes options 2 to 4,
            // and true adds option 2 back, plus 3 and 4 only in firm currency mode.
            set
            {
                callaza_i_bAktualizaciaPovolena = value;
                CALLAZA_m_NastavCUPO("1");
            }
        }

        ////[ objekty --->
        public string CALLAZA_p_AktualizaciaSumacnyRiadkov
        {
            // Returns the raw value of CALLAZA_HSUMR, not a converted value.
            get { return CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_Value; }
        }
        ////<--- objekty ]

        public int CALLAZA_p_iTypOdDo
        {
            get { return callaza_i_iTypOdDo; }
        }

        public string CALLAZA_p_Stredisko
        {
            get { return callaza_i_sStredisko; }
        }

        public string CALLAZA_p_StrediskoPopis
        {
            // Combines the cost centre stored at the last generation with the description
            // currently selected in the combo, so the two can disagree if the selection changed
            // after printing.
            get { return callaza_i_sStredisko + " " + CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox.Selected.Description; }
        }

        public System.Collections.Hashtable CALLAZA_p_FParamsFZPOB
        {
            // Returns the same Hashtable instance, so the picker form works on the table this form
            // holds.
            get { return _htFParamsFZPOB; }
        }

        public bool CALLAZA_p_ActiveFZPOB
        {
            // Write-only. The picker sets it so that the next activation of this form rebuilds the
            // branch fields.
            set { _bActiveFZPOB = value; }
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is filled before the base load event runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Remembers the template shown before the change so CALLAZA_m_HandleCSAB can restore it if
        /// the new one is refused.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs before the combo takes the new value, so the item still shows the old template.
            if (pVal.ItemUID == "CALLAZA_CSAB")
            {
                callaza_i_sSablonaOld = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_CSAB":
                    // Only an actual change is handled; reselecting the same template leaves the
                    // old value and the CUPO choice untouched.
                    if (pVal.ItemChanged)
                    {
                        if (!CALLAZA_m_HandleCSAB())
                        {
                            BubbleEvent = false;
                        }
                        callaza_i_sSablonaOld = "";
                    }
                    break;
                case "CALLAZA_CUPO":
                    // Runs on every CUPO selection, even when the value did not change.
                    CALLAZA_m_HandleCUPO(pVal);
                    break;
                case "CALLAZA_CMOO":
                case "CALLAZA_CROO":
                case "CALLAZA_CMOD":
                case "CALLAZA_CROD":
                    // Any one of the four period combos recomputes both dates;
                    // CALLAZA_m_SetObdobie clears both first, so an incomplete selection leaves
                    // them empty.
                    CALLAZA_m_SetObdobie();
                    break;
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    // Validates the form, looks up the report form and generates the data, inline
                    // or in the background.
                    CALLAZA_m_GenerujZostavu();
                    break;
                case "CALLAZA_BO":
                    CALLAZA_m_OpenForm();
                    break;
                case "CALLAZA_HZAO":
                    CALLAZA_m_HandleHZAO(pVal.ItemUID);
                    break;
                case "CALLAZA_BF":
                    CALLAZA_m_SetFile();
                    break;
                case "CALLAZA_HSM":
                    CALLAZA_m_HandleHSMaHSFM(pVal.ItemUID);
                    break;
                case "CALLAZA_BPASS":
                    CALLAZA_m_AktivujHeslo();
                    break;
                case "CALLAZA_OUCT":
                    // The period type codes are fixed here: 1 for CALLAZA_OUCT, 2 for CALLAZA_ODOK
                    // and 3 for CALLAZA_ODPH.
                    callaza_i_iTypOdDo = 1;
                    break;
                case "CALLAZA_ODOK":
                    callaza_i_iTypOdDo = 2;
                    break;
                case "CALLAZA_ODPH":
                    callaza_i_iTypOdDo = 3;
                    break;
                case "CALLAZA_BPob":
                    // The button always opens the picker, whatever the state of the checkbox.
                    m_GetFZPOB();
                    break;
                case "CALLAZA_HPob":
                    // The checkbox is read after the press. Checking it opens the picker.
                    // Unchecking it empties _htPob, and CALLAZA_m_GetValues then sends "" because
                    // CALLAZA_HPob is not "Y".
                    if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
                    {
                        m_GetFZPOB();
                    }
                    else
                    {
                        _htPob.Clear();
                    }
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Typing dates directly disables the month/year combos, so the typed dates win over the
        /// values CALLAZA_m_SetObdobie would compute.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {

                switch (pVal.ItemUID)
                {
                    case "CALLAZA_EFPO":
                        // A path typed by hand replaces the one chosen in the dialog.
                        callaza_i_sFile = CALLAZA_p_Items["CALLAZA_EFPO"].CALLAZA_p_Value;
                        break;
                    case "CALLAZA_EOOD":
                    case "CALLAZA_EODD":
                        if (pVal.ItemChanged)
                        {
                            // The combos stay disabled for the rest of the form's life; nothing in
                            // this class enables them again.
                            CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_SboItem.Enabled = false;
                            // Both dates are read back together, so changing one field also
                            // refreshes the other from its current value.
                            callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_ValueConverted;
                            callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_ValueConverted;
                        }
                        break;
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed by default and refused only while the file dialog thread runs.
            BubbleEvent = true;

            try
            {
                //ci ma zaseknuty dialog file
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            if (BubbleEvent)
            {
                // The base close handling runs only when the close has not been refused.
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// The cost-centre list is loaded from the database on the first click only;
        /// callaza_i_bCSTRLoad keeps later clicks from adding the values again.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The lazy load applies only to CALLAZA_CSTR; clicks on other items go straight to
                // the base handler.
                if (pVal.ItemUID == "CALLAZA_CSTR" && !callaza_i_bCSTRLoad)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_CLICK_BeforeActionTRUE_01");
                    CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);

                    // Adds the database rows to the combo, after the empty entry that
                    // CALLAZA_m_LoadForm already added.
                    CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox, callaza_i_sSelectOPRC, false);
                    callaza_i_bCSTRLoad = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on every click, whether or not the loading message was started.
                CALLAZA_m_LoadingEnd();
            }

            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal,
                                                                      out bool BubbleEvent)
        {
            try
            {
                // Ordinary activations do nothing here; only an activation right after the picker
                // set the flag rebuilds the fields.
                if (_bActiveFZPOB)
                {
                    _bActiveFZPOB = false;
                    // Both fields are reset first, so an empty selection leaves CALLAZA_HPob at
                    // "N" and CALLAZA_EPob empty.
                    CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
                    CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";
                    // "DATA" holds the _htPob instance that m_GetFZPOB stored, so the picker's
                    // changes are already in it.
                    System.Collections.Hashtable htTmp = (System.Collections.Hashtable)_htFParamsFZPOB["DATA"];
                    if (htTmp.Count > 0)
                    {
                        System.Collections.ArrayList asTmp = new System.Collections.ArrayList(htTmp.Keys);
                        // The keys are sorted as strings. For example, keys "2", "10" and "1" are
                        // shown as "1|10|2".
                        asTmp.Sort();
                        int i = 0;
                        string sTmp = "";
                        foreach (string sKey in asTmp)
                        {
                            i++;
                            sTmp += sKey + "|";
                        }
                        if (sTmp != "")
                        {
                            // Drops the trailing separator: "1|10|2|" becomes "1|10|2".
                            sTmp = sTmp.Substring(0, sTmp.Length - 1);
                        }
                        CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = sTmp;
                        CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";
                    }
                }
            }
            catch { }

            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// The order matters. Toolbar, data and update mode come first; then rounding and the CUPO
        /// restriction; then the saved template, because CALLAZA_m_HandleCSAB resets CUPO to "1";
        /// then the presets; then the period type and dates last.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            CALLAZA_DataSupply callaza_ds = null;
            try
            {
                // All toolbar icons are switched off, since this form has no records to browse.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);
                // Binds the settings query to the form items before the defaults below overwrite
                // some of them.
                CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
                callaza_i_sInputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // The form runs in update mode.
                CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;

                ////[ objekty --->                
                CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
                CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = "Y";
                // Rounding starts on; the handler copies the checkbox into
                // callaza_i_bZaokruhlovanie.
                CALLAZA_m_HandleHZAO("CALLAZA_HZAO");
                // Updates are not yet allowed here, so CUPO options 2 to 4 are removed and their
                // descriptions stored.
                CALLAZA_m_NastavCUPO("1");
                ////<--- objekty ]

                callaza_ds = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia2);
                // The saved template is used only when the query returns exactly one row with a
                // non-empty name.
                if (callaza_ds.CALLAZA_p_Rows.Count == 1)
                {
                    string sTmp = callaza_ds.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;
                    if (sTmp != "")
                    {
                        CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = sTmp;
                        // callaza_i_sSablonaOld is still empty during load, so a refused template
                        // is rolled back to "" and then cleared again here.
                        if (!CALLAZA_m_HandleCSAB())
                        {
                            CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = "";
                        }
                    }
                }
                callaza_ds = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectPrednastavenia);
                // With exactly one row, each column name is treated as an item UID and its value
                // is written into that item. Any other row count shows a message and no presets
                // are applied.
                if (callaza_ds.CALLAZA_p_Rows.Count == 1)
                {
                    foreach (CALLAZA_Column callaza_clmD in callaza_ds.CALLAZA_p_Columns)
                    {
                        CALLAZA_p_Items[callaza_clmD.CALLAZA_p_Name].CALLAZA_p_ValueConverted = callaza_clmD.CALLAZA_p_Value;
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_LoadForm_01"), 1, "", "", "");
                }
                // The click selects the default period type, which
                // CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE turns into callaza_i_iTypOdDo = 1.
                CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_m_Click();

                // An empty entry is added first, so "no cost centre" can be chosen; the database
                // values come on the first click.
                CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01")); //prazdne pole
                
                // The branch checkbox and button are shown only when branches are enabled in the
                // company.
                if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
                {
                    CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = false;
                }

                // Computes the dates from the preset month and year combos; this leaves both dates
                // empty if any combo is empty.
                this.CALLAZA_m_SetObdobie();

            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
            finally
            {
                if (callaza_ds != null)
                {
                    callaza_ds.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds the positional parameter list for one procedure part and runs it. It returns the
        /// result table, or null when the procedure reports an error through CALLAZA_ResultSP.
        /// </summary>
        private System.Data.DataTable CALLAZA_m_GetValues(string callaza_a_sDatumOdRRRMMDD, string callaza_a_sDatumDoRRRMMDD, string callaza_a_sUdajePO, string callaza_a_sZaukruhleneNa, string callaza_a_sTemplate, int callaza_a_iTypOdDo, string callaza_a_sPredchObdobieRok, string callaza_a_sIgnorovanieUprav, string callaza_a_CAST)
        {
            System.Data.DataTable dt = null;
            try
            {
                // The list mixes strings with the int period type, and its order must match the
                // procedure signature. Date from, date to, template, CUPO value and rounding come
                // first, in a different order from this method's parameters.
                System.Collections.ArrayList asPar = new System.Collections.ArrayList();
                asPar.Add(callaza_a_sDatumOdRRRMMDD);
                asPar.Add(callaza_a_sDatumDoRRRMMDD);
                asPar.Add(callaza_a_sTemplate);
                asPar.Add(callaza_a_sUdajePO);
                asPar.Add(callaza_a_sZaukruhleneNa);
                // The currency flags go only to the SUV procedure, as "1"/"0" strings; they always
                // differ from each other because CALLAZA_m_HandleHSMaHSFM sets them as a pair.
                if (callaza_a_CAST == "SUV")
                {
                    if (callaza_i_bFiremnaMena)
                    {
                        asPar.Add("1");
                    }
                    else
                    {
                        asPar.Add("0");
                    }
                    if (callaza_i_bSystemovaMena)
                    {
                        asPar.Add("1");
                    }
                    else
                    {
                        asPar.Add("0");
                    }
                }
                // The period type is passed as an int, not as a string.
                asPar.Add(callaza_a_iTypOdDo);
                asPar.Add(callaza_a_sPredchObdobieRok);
                asPar.Add(callaza_a_sIgnorovanieUprav);
                if (callaza_a_CAST == "VZS")
                {
                    // Only VZS gets the cost centre. SUV therefore gets 11 parameters (with the
                    // two currency flags) and VZS gets 10 (with the cost centre): both parts have
                    // 9 shared values plus the branch list.
                    asPar.Add(callaza_i_sStredisko);
                }
                ////[ objekty --->
                if (CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted == "Y")
                {
                    // The branches go as one comma-joined string of the selected keys.
                    asPar.Add(m_SetValueFZPOB(_htPob));
                }
                else
                {
                    asPar.Add("");
                }
                ////<--- objekty ]

                callaza_i_bSQLClient = CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1" ? true : false;

                if (!callaza_i_bSQLClient)
                {
                    CALLAZA_ResultSP callaza_rsTmp = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_UZPOD_" + callaza_a_CAST + "_SK", asPar, false);

                    // On an error the message is shown and dt stays null.
                    if (!callaza_rsTmp.CALLAZA_p_IsError)
                    {
                        dt = callaza_rsTmp.CALLAZA_p_ResultTable;
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_rsTmp.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
                else
                {
                    dt = CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_UZPOD_" + callaza_a_CAST + "_SK", asPar, out callaza_i_sErrMsg, false);
                    // A non-empty error string shows a message, but dt still keeps whatever the
                    // call returned.
                    if (callaza_i_sErrMsg != "")
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");//nastavi hlasku ktora sa zobrazi
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows with the form and method name in front of the original message.
                throw (new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValues :: " + ex.Message));
            }
            return dt;
        }

        private void CALLAZA_m_GenerujZostavu()
        {
            string sSQLCommand = string.Empty;
            try
            {
                string sErrMsg = "";
                // Generation starts only when every mandatory item has a value; otherwise the
                // collected message is shown.
                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out sErrMsg))
                {

                    // The template is placed into the lookup query with its single quotes doubled,
                    // so a name such as "a'b" becomes "a''b" inside the SQL literal.
                    sSQLCommand = callaza_i_sSelectFormular.Replace("callaza_parameter1", (callaza_i_sTemplate ?? "").Replace("'", "''"));
                    CALLAZA_DataSupply callaza_ds = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(sSQLCommand);
                    callaza_i_sForm = "";
                    // Exactly one matching row is required; zero or several rows show an error,
                    // and callaza_i_sForm stays empty.
                    if (callaza_ds.CALLAZA_p_Rows.Count == 1)
                    {
                        callaza_i_sForm = callaza_ds.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value.ToString();
                        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                        // The background flag is stored in a field because CALLAZA_m_Generuj has
                        // no parameters when started as a thread.
                        callaza_i_bGenerovatVPozadi = CALLAZA_p_Items["CALLAZA_HG"].CALLAZA_p_Value == "Y";
                        if (callaza_i_bGenerovatVPozadi)
                        {
                            CALLAZA_m_Generuj0();
                        }
                        else
                        {
                            // CALLAZA_BO is disabled here and is not enabled again on this path.
                            CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_m_Generuj();
                            // Only the foreground path opens the report straight away; after a
                            // background run the user opens it with CALLAZA_BO, which reuses
                            // callaza_i_sForm.
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sForm, this);
                        }
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01"), 1, "", "", "");
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw (new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujZostavu :: " + ex.Message));
            }
            finally
            {
                // The status bar is cleared on every exit. After a background start this happens
                // as soon as the thread is launched.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_OpenForm()
        {
            try
            {
                // Opens the form name stored by the last print, which is empty if that lookup
                // failed.
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sForm, this);
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + ex.Message);
            }
        }

        private void CALLAZA_m_Generuj0()
        {
            try
            {
                // The thread is started and not joined, so the method returns at once and the UI
                // stays responsive.
                Thread th = new Thread(CALLAZA_m_Generuj);
                // STA is set before the thread starts, as the apartment state cannot be changed
                // after that.
                th.SetApartmentState(ApartmentState.STA);
                th.Start();
            }
            catch (Exception ex)
            {
                throw (new Exception(CALLAZA_p_FormName + ".CALLAZA_m_Generuj0 :: " + ex.Message));
            }
        }

        /// <summary>
        /// Runs either on the UI thread (foreground) or on an STA worker started by
        /// CALLAZA_m_Generuj0. The background flag is copied into bGPTmp first, because the finally
        /// block resets the field and the worker must keep deciding by the value it started with.
        /// </summary>
        private void CALLAZA_m_Generuj()
        {
            bool bGPTmp = callaza_i_bGenerovatVPozadi;
            try
            {
                // Only the background run disables both buttons here; the foreground path has
                // already disabled CALLAZA_BO in CALLAZA_m_GenerujZostavu and opens the report
                // form itself afterwards.
                if (bGPTmp)
                {
                    CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                }

                // The cost centre is captured once at the start, so later combo changes do not
                // affect this run.
                callaza_i_sStredisko = CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_Value;

                ////[ objekty --->
                callaza_i_dtResultSUV = CALLAZA_m_GetValues(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sUdajePO,
                                                          CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value, callaza_i_sTemplate,
                                                          callaza_i_iTypOdDo, CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_ValueConverted,
                                                          CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_ValueConverted, "SUV");
                // SUV and VZS are fetched one after the other with the same inputs; only the part
                // code changes, and with it the shape of the parameter list built in
                // CALLAZA_m_GetValues.
                callaza_i_dtResultVZS = CALLAZA_m_GetValues(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sUdajePO, 
                                                          CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value, callaza_i_sTemplate, 
                                                          callaza_i_iTypOdDo, CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_ValueConverted, 
                                                          CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_ValueConverted, "VZS");
                ////<--- objekty ]

                if (bGPTmp)
                {
                    // The buttons come back and the message shows only after both tables are
                    // filled, so CALLAZA_BO cannot open the report on half-loaded results.
                    CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_Generuj_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                }
            }
            catch (Exception ex)
            {
                // In a background run, an "Invalid Form" message means the form was closed while
                // the worker was running. CALLAZA_m_FormNull is then called instead of showing the
                // message.
                if (ex.Message.IndexOf("Invalid Form") >= 0 && bGPTmp)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
                }
                else
                {
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_Generuj: " + ex.Message, 1, "", "", "");
                }
            }
            finally
            {
                // Reset on every exit, success or failure, so the next run through
                // CALLAZA_m_GenerujZostavu starts in foreground mode unless the checkbox sets it
                // again.
                callaza_i_bGenerovatVPozadi = false;
                // The status bar is cleared from whichever thread ran the generation.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private bool CALLAZA_m_HandleCSAB()
        {
            // It returns false when the template is refused or when an exception occurs.
            bool bRetVal = true;

            try
            {
                // The template field follows the combo before the permission check, and is
                // overwritten again if the check fails.
                callaza_i_sTemplate = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;

                // A template whose name starts with "uzmuj" needs the UZMUJ module; other
                // templates need no permission check here.
                if (callaza_i_sTemplate.StartsWith("uzmuj") && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("UZMUJ", false, true))
                {
                    bRetVal = false;
                    CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_i_sSablonaOld; //vrati povodnu sablonu
                    callaza_i_sTemplate = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;
                }
                else
                {
                    // An accepted template always resets CUPO to "1". That option is never
                    // removed, so the value is always available.
                    CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_ValueConverted = "1";
                    callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
                }
            }
            catch (Exception ex)
            {
                bRetVal = false;
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_HandleCSAB: " + ex.Message, 1, "", "", "");
            }

            return bRetVal;
        }

        private void CALLAZA_m_SetObdobie()
        {
            // Both dates are cleared first, so any missing combo leaves them empty rather than
            // stale.
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            try
            {
                if (CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value != "" && CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value != "" &&
                    CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value != "" && CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value != "")
                {
                    // The last day comes from the end month. For example, a CALLAZA_CMOD value of
                    // "04" gives 30. A non-numeric value or a month outside 1 to 12 throws, and
                    // the exception is wrapped below.
                    int iDInM = DateTime.DaysInMonth(int.Parse(CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value), int.Parse(CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value));
                    // The dates are plain concatenations, so the year and month combo values
                    // decide the format; the start date always ends in "01".
                    callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value + "01";
                    callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value + iDInM.ToString();
                    // The computed dates are also written into the date fields the user can type
                    // into.
                    CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_ValueConverted = callaza_i_sDatumOd;
                    CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_ValueConverted = callaza_i_sDatumDo;
                }
            }
            catch (Exception ex)
            {
                throw (new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SetObdobie :: " + ex.Message));
            }
        }

        private void CALLAZA_m_HandleHZAO(string callaza_a_sItemUID)
        {
            // Only "Y" turns rounding on; any other value, including empty, turns it off.
            if (CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
            {
                callaza_i_bZaokruhlovanie = true;
            }
            else
            {
                callaza_i_bZaokruhlovanie = false;
            }
        }

        private void CALLAZA_m_HandleCUPO(SAPbouiCOM.ItemEvent pVal)
        {
            string sTmp = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
            // Values "3" and "4" need an XML file, so the dialog is started on its own thread; any
            // other value clears the stored file path.
            if ((sTmp == "3") || (sTmp == "4"))
            {
                CALLAZA_m_SetFile();
            }
            else
            {
                callaza_i_sFile = "";
            }
            // CUPO is stored while the dialog may still be open, as CALLAZA_m_SetFile does not
            // wait for the thread.
            callaza_i_sUdajePO = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
        }

        private void CALLAZA_m_SetFile()
        {
            try
            {
                // The Windows Forms file dialog needs an STA thread, so a new STA thread is used
                // instead of the event thread.
                Thread th = new Thread(CALLAZA_m_ThreadSetFile);
                th.SetApartmentState(ApartmentState.STA);
                th.Start();
            }
            catch (Exception ex)
            {
                throw (new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + ex.Message));
            }
        }

        /// <summary>
        /// callaza_i_bThread is raised for the whole dialog, which blocks form closing. A
        /// configured output directory that does not exist shows an error, and the file field is
        /// then refilled with the previous callaza_i_sFile.
        /// </summary>
        private void CALLAZA_m_ThreadSetFile()
        {
            string sTmp = string.Empty;
            try
            {
                // The flag is raised first, before any dialog or message box appears.
                callaza_i_bThread = true;

                ////[ objekty --->
                sTmp = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                // With no configured output directory, the dialog starts in the add-on's reports
                // directory.
                if (sTmp.Equals(string.Empty))
                {
                    callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sTmp))
                    {
                        callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sTmp, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        // "%par1%" in the message is replaced by the missing directory path.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sTmp), 1, "", "", "");
                    }
                }

                ////<--- objekty ]

                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EFPO", callaza_i_sFile);
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The flag is cleared on every exit, so the form can be closed again.
                callaza_i_bThread = false;
            }
        }

        private void CALLAZA_m_HandleHSMaHSFM(string callaza_a_sItemUID)
        {
            // Only CALLAZA_HSM changes the currency flags; for any other UID only the CUPO
            // restriction below runs.
            if (callaza_a_sItemUID == "CALLAZA_HSM")
            {
                if (CALLAZA_p_Items["CALLAZA_HSM"].CALLAZA_p_Value == "Y")
                {
                    callaza_i_bSystemovaMena = true;
                    callaza_i_bFiremnaMena = false;
                    // CALLAZA_HFM is kept as the mirror of CALLAZA_HSM.
                    CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "N";
                }
                else
                {
                    callaza_i_bSystemovaMena = false;
                    callaza_i_bFiremnaMena = true;
                    CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
                }
            }
            // Runs after every call, so CUPO options 3 and 4 always match the current currency
            // mode.
            CALLAZA_m_NastavCUPO("2");
        }

        private void CALLAZA_m_AktivujHeslo()
        {
            // Opens the password form with this form as its caller; the update permission is
            // changed through CALLAZA_p_AktualizaciaPovolena.
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FPASSR", this);
        }

        private void CALLAZA_m_NastavCUPO(string callaza_a_sUdalost)
        {
            switch (callaza_a_sUdalost)
            {
                // Event "1" applies the update permission. Without it, values 2 to 4 fall back to
                // "1" and those options are removed. With it, option 2 comes back, and 3 and 4
                // come back only in firm currency mode.
                case ("1"):
                    if (!callaza_i_bAktualizaciaPovolena)
                    {
                        // A selected option is reset before its removal, so the combo never keeps
                        // a value it no longer lists.
                        if (callaza_i_sUdajePO == "2" || callaza_i_sUdajePO == "3" || callaza_i_sUdajePO == "4")
                        {
                            CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
                            callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
                        }
                    }
                    if (!callaza_i_bAktualizaciaPovolena)
                    {
                        // The empty-description check keeps each option from being removed twice
                        // and remembers its text for the later Add.
                        if (callaza_i_sPopisCUPO2 == "")
                        {
                            callaza_i_sPopisCUPO2 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("2").Description; //vrati popis
                            CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("2", BoSearchKey.psk_ByValue); //vymaze najakuju hodnotu 2
                        }
                        if (callaza_i_sPopisCUPO3 == "")
                        {
                            callaza_i_sPopisCUPO3 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;//vrati popis
                            CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("3", BoSearchKey.psk_ByValue);  //vymaze najakuju hodnotu 3
                        }
                        if (callaza_i_sPopisCUPO4 == "")
                        {
                            callaza_i_sPopisCUPO4 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("4").Description;//vrati popis
                            CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("4", BoSearchKey.psk_ByValue);  //vymaze najakuju hodnotu 4
                        }
                    }
                    if (callaza_i_bAktualizaciaPovolena)
                    {
                        if (callaza_i_sPopisCUPO2 != "")
                        {
                            // After the Add the description is cleared, marking option 2 as
                            // present again, so a repeated call does not add it twice.
                            CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("2", callaza_i_sPopisCUPO2);//prida popis do nastavenia
                            callaza_i_sPopisCUPO2 = "";
                        }
                        // In system currency mode options 3 and 4 stay removed, and their
                        // descriptions are kept for a later restore.
                        if (callaza_i_sPopisCUPO3 != "" && callaza_i_bFiremnaMena && !callaza_i_bSystemovaMena)
                        {
                            CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", callaza_i_sPopisCUPO3);//prida popis do nastavenia
                            callaza_i_sPopisCUPO3 = "";
                        }
                        if (callaza_i_sPopisCUPO4 != "" && callaza_i_bFiremnaMena && !callaza_i_bSystemovaMena)
                        {
                            CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("4", callaza_i_sPopisCUPO4);//prida popis do nastavenia
                            callaza_i_sPopisCUPO4 = "";
                        }
                    }
                    break;
                // Event "2" applies the currency mode. For example, with updates allowed and CUPO
                // at "3", switching to system currency resets CUPO to "1" and removes options 3
                // and 4. Switching back restores both, while option 2 is never touched here.
                case ("2"):
                    if (callaza_i_bSystemovaMena)
                    {
                        if (callaza_i_sUdajePO == "3" || callaza_i_sUdajePO == "4")
                        {
                            CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
                            callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
                        }
                    }
                    if (callaza_i_bSystemovaMena && callaza_i_sPopisCUPO3 == "") 
                    {
                        callaza_i_sPopisCUPO3 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;//vrati popis
                        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("3", BoSearchKey.psk_ByValue);  //vymaze najakuju hodnotu 3
                    }
                    if (callaza_i_bSystemovaMena && callaza_i_sPopisCUPO4 == "")
                    {
                        callaza_i_sPopisCUPO4 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("4").Description;//vrati popis
                        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("4", BoSearchKey.psk_ByValue);  //vymaze najakuju hodnotu 4
                    }
                    // Options 3 and 4 are restored only in firm currency mode and only when
                    // updates are allowed, so disabled updates keep them removed.
                    if (callaza_i_bFiremnaMena && !callaza_i_bSystemovaMena && callaza_i_bAktualizaciaPovolena)
                    {
                        if (callaza_i_sPopisCUPO3 != "")
                        {
                            CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", callaza_i_sPopisCUPO3);//prida popis do nastavenia
                            callaza_i_sPopisCUPO3 = "";
                        }
                        if (callaza_i_sPopisCUPO4 != "")
                        {
                            CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("4", callaza_i_sPopisCUPO4);//prida popis do nastavenia
                            callaza_i_sPopisCUPO4 = "";
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// The parameters are shared with the branch picker form: DATA is the live _htPob table and
        /// SELECT is the branch query for the current user, with its quotes doubled. The flag is
        /// cleared so that only the picker, by setting CALLAZA_p_ActiveFZPOB, triggers the refresh
        /// on activation.
        /// </summary>
        private void m_GetFZPOB()
        {
            try
            {
                // Both keys are created once; after that the same entries are overwritten.
                if (_htFParamsFZPOB.Count == 0)
                {
                    _htFParamsFZPOB.Add("DATA", "");
                    _htFParamsFZPOB.Add("SELECT", "");
                }

                // Stores the live table, not a copy, so the picker edits this form's selection
                // directly.
                _htFParamsFZPOB["DATA"] = _htPob;
                // The current user name, with quotes doubled, replaces every "callaza_parameter"
                // in the branch query.
                _htFParamsFZPOB["SELECT"] = callaza_i_sSelectOBPL.Replace("callaza_parameter", (CALLAZA_p_SboCompany.UserName ?? "").Replace("'", "''"));

                _bActiveFZPOB = false;
                // Registers this form as the caller before the picker opens, so the picker can
                // find it.
                base.CALLAZA_p_CallerForm = this;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Joins the table keys with commas, which CALLAZA_m_GetValues sends as the branch
        /// parameter; an empty table gives "".
        /// </summary>
        private string m_SetValueFZPOB(System.Collections.Hashtable a_htTmp)
        {
            string sRetVal = "";

            try
            {
                if (a_htTmp.Count > 0)
                {
                    string sKey;
                    // Hashtable enumeration has no defined order, so keys "1" and "3" may come out
                    // as "1,3" or "3,1", unlike the sorted display list.
                    foreach (System.Collections.DictionaryEntry objItem in a_htTmp)
                    {
                        sKey = objItem.Key.ToString();
                        sKey += ",";
                        sRetVal += sKey;
                    }
                    if (sRetVal != "")
                    {
                        // Drops the trailing comma: "1,3," becomes "1,3".
                        sRetVal = sRetVal.Substring(0, sRetVal.Length - 1);
                    }
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            return sRetVal;
        }

    }

}
