/*
 * Drives a SAP Business One form that gathers a template, a period, output options and optional
 * branches. It then runs one stored procedure for the "SUV" part and one for the "VZS" part, and
 * keeps both result tables for the report form, which reads them through the public properties.
 * The constructor loads the SQL statements from the form's XML source, form load applies saved
 * presets, and item events copy the user's choices into private fields. The print button checks
 * mandatory items, finds the report form for the template and runs CALLAZA_m_Generuj either inline
 * or on a background thread.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using CALLAZA.Base;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Some choices are copied into private fields by the event handlers below. Others
    /// (CALLAZA_HZAO, CALLAZA_HBPOR, CALLAZA_HIU, CALLAZA_CSTR) are read straight from the items
    /// when the report is generated. A new item that affects the report therefore needs either a
    /// handler case that updates a field, or a direct read in CALLAZA_m_Generuj or
    /// CALLAZA_m_GetValues.
    /// </summary>
    public class CALLAZA_FDPUZPOD : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region =================================================================================== atributes

        /// <summary>
        /// Add-on passed to the constructor. CALLAZA_p_AddOn and CALLAZA_p_Bussiness both resolve
        /// through it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Shared message text. The click handler's loading text, the file-dialog error and the
        /// error returned by the SQL client path of CALLAZA_m_GetValues all land here, so it only
        /// reflects the last of these.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// True while CALLAZA_m_ThreadSetFile runs. The close handler refuses to close the form
        /// during that time.
        /// </summary>
        private bool callaza_i_bThread;
        /// <summary>
        /// Result of the "SUV" procedure, replaced on every generation. It is null before the first
        /// run and after a run in which the procedure reports an error.
        /// </summary>
        private DataTable callaza_i_dtResultSUV;
        /// <summary>
        /// Result of the "VZS" procedure, with the same life cycle as callaza_i_dtResultSUV.
        /// </summary>
        private DataTable callaza_i_dtResultVZS;
        /// <summary>
        /// Template name from CALLAZA_CSAB, set by CALLAZA_m_HandleCSAB. It is both a procedure
        /// argument and the key used to look up the report form.
        /// </summary>
        private string callaza_i_sTemplate = "";
        /// <summary>
        /// Period bounds passed as the first two procedure arguments. CALLAZA_m_SetObdobie builds
        /// them from the year and month combos, and the validate handler overwrites them with the
        /// converted values of CALLAZA_EOOD and CALLAZA_EODD.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        /// <summary>
        /// Current CALLAZA_CUPO value. "3" or "4" also opens the file dialog, and
        /// CALLAZA_m_NastavCUPO forces the value back to "1" when those options are withdrawn.
        /// </summary>
        private string callaza_i_sUdajePO = "";
        /// <summary>
        /// Reports directory of the add-on. It is used as the dialog's start folder when no output
        /// directory is configured.
        /// </summary>
        private string callaza_i_sInputDir = "";
        /// <summary>
        /// Chosen file path. It is set by the file dialog thread or by typing into CALLAZA_EFPO,
        /// and cleared when CALLAZA_CUPO is set to anything other than "3" or "4".
        /// </summary>
        private string callaza_i_sFile = "";
        /// <summary>
        /// Mirror of CALLAZA_HZAO, kept by CALLAZA_m_HandleHZAO and exposed to the report form. The
        /// procedures receive the item value itself, not this flag.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie = false;
        /// <summary>
        /// Currency flags kept mutually exclusive by CALLAZA_m_HandleHSMaHSFM. The "SUV" procedure
        /// receives them as "1" or "0", and CALLAZA_m_NastavCUPO uses them to decide whether
        /// options "3" and "4" are offered.
        /// </summary>
        private bool callaza_i_bSystemovaMena = false;
        private bool callaza_i_bFiremnaMena = true;
        /// <summary>
        /// Starts false, so the first CALLAZA_m_NastavCUPO("1") on load removes options "2", "3"
        /// and "4". Setting CALLAZA_p_AktualizaciaPovolena to true brings them back.
        /// </summary>
        private bool callaza_i_bAktualizaciaPovolena = false;
        /// <summary>
        /// Range type passed to both procedures. The initial 1 matches the CALLAZA_OUCT case that
        /// load triggers.
        /// </summary>
        private int callaza_i_iTypOdDo = 1;
        /// <summary>
        /// Descriptions of the CALLAZA_CUPO options "2", "3" and "4" while they are out of the
        /// combo. Empty means the option is present.
        /// </summary>
        private string callaza_i_sPopisCUPO2 = "";
        private string callaza_i_sPopisCUPO3 = "";
        private string callaza_i_sPopisCUPO4 = "";
        /// <summary>
        /// Report form name found for the template by CALLAZA_m_GenerujZostavu and opened again by
        /// CALLAZA_BO.
        /// </summary>
        private string callaza_i_sForm = "";
        /// <summary>
        /// Set from CALLAZA_HG on each print and reset by CALLAZA_m_Generuj when it ends.
        /// </summary>
        private bool callaza_i_bGenerovatVPozadi;
        /// <summary>
        /// Reread from the module parameter on every CALLAZA_m_GetValues call. It chooses which
        /// stored procedure runner is used.
        /// </summary>
        private bool callaza_i_bSQLClient;
        /// <summary>
        /// Becomes true once the CALLAZA_CSTR valid values have been loaded from the database on
        /// the first click.
        /// </summary>
        private bool callaza_i_bCSTRLoad;
        /// <summary>
        /// Value of CALLAZA_CSTR captured at generation time. Only the "VZS" procedure receives it.
        /// </summary>
        private string callaza_i_sStredisko = "";

        /// <summary>
        /// Exchange table with the CALLAZA_FZPOB form. Key "DATA" holds _htPob, and key "SELECT"
        /// holds the branch statement with the user name filled in.
        /// </summary>
        private Hashtable _htFParamsFZPOB = new Hashtable();
        /// <summary>
        /// Set to true from outside through CALLAZA_p_ActiveFZPOB. The next activation of this form
        /// then copies the branch selection into CALLAZA_EPob and clears the flag.
        /// </summary>
        private bool _bActiveFZPOB = false;

        /// <summary>
        /// Selected branches, keyed by branch value. The same instance is stored under "DATA", so
        /// entries added through either reference show up in both. Unchecking CALLAZA_HPob empties
        /// it.
        /// </summary>
        private Hashtable _htPob = new Hashtable();

        /// <summary>
        /// Template shown before a CALLAZA_CSAB selection. It is restored when the new template is
        /// refused and cleared after each change.
        /// </summary>
        private string callaza_i_sSablonaOld = "";

        /// <summary>
        /// SQL statements read once from the form's XML source by index 0, 1, 2, 4, 5 and 6. The
        /// formular and branch statements contain placeholder tokens that are replaced before use.
        /// </summary>
        private string callaza_i_sSelectNastavenia = "";
        private string callaza_i_sSelectFormular = "";
        private string callaza_i_sSelectNastavenia2 = "";
        private string callaza_i_sSelectPrednastavenia = "";
        private string callaza_i_sSelectOPRC = "";
        private string callaza_i_sSelectOBPL = "";

        #endregion
        #region =================================================================================== constructors & destructors

        public CALLAZA_FDPUZPOD(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Must follow the assignment above, because CALLAZA_p_Bussiness reads through
            // callaza_i_clsAddOn.
            CALLAZA_m_SettingFormSelects();
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 0);
            callaza_i_sSelectFormular = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectNastavenia2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectPrednastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectOPRC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
        }

        #endregion
        #region =================================================================================== properties

        /// <summary>
        /// Hides the base members and returns the add-on typed as CALLAZA_AddOn, so members such as
        /// CALLAZA_p_ReportsDirectoryPath and CALLAZA_m_CreateForm resolve against that type.
        /// </summary>
        public new CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public new CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Read by the report form after generation. On the background path they keep the previous
        /// run's tables until both new parts have finished.
        /// </summary>
        public DataTable CALLAZA_p_ResultSUV
        {
            get { return callaza_i_dtResultSUV; }
        }

        public DataTable CALLAZA_p_ResultVZS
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

        /// <summary>
        /// Setting the permission immediately rebuilds the CALLAZA_CUPO options through
        /// CALLAZA_m_NastavCUPO("1"), so the combo follows the new value.
        /// </summary>
        public bool CALLAZA_p_AktualizaciaPovolena
        {
            get { return callaza_i_bAktualizaciaPovolena; }
            set
            {
                callaza_i_bAktualizaciaPovolena = value;
                CALLAZA_m_NastavCUPO("1");
            }
        }

        public string CALLAZA_p_AktualizaciaSumacnyRiadkov
        {
            get { return base.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_Value; }
        }

        public int CALLAZA_p_iTypOdDo
        {
            get { return callaza_i_iTypOdDo; }
        }

        public string CALLAZA_p_Stredisko
        {
            get { return callaza_i_sStredisko; }
        }

        /// <summary>
        /// Joins callaza_i_sStredisko and the description of the current CALLAZA_CSTR selection
        /// with a space. The code is the value captured at the last generation, while the
        /// description comes from the current selection.
        /// </summary>
        public string CALLAZA_p_StrediskoPopis
        {
            get { return callaza_i_sStredisko + " " + base.CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox.Selected.Description; }
        }

        public Hashtable CALLAZA_p_FParamsFZPOB
        {
            get { return _htFParamsFZPOB; }
        }

        /// <summary>
        /// Write-only. Setting it to true makes the next activation copy the branch selection back
        /// into this form.
        /// </summary>
        public bool CALLAZA_p_ActiveFZPOB
        {
            set { _bActiveFZPOB = value; }
        }

        #endregion
        #region =================================================================================== methods - event handlers

        /// <summary>
        /// Loads and presets the form before the base load handler runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            string callaza_lcl_sItemUID = pVal.ItemUID;

            switch (callaza_lcl_sItemUID)
            {
                case "CALLAZA_CSAB":
                    // Remembers the template shown before the change, so a refused selection can
                    // be restored in CALLAZA_m_HandleCSAB.
                    callaza_i_sSablonaOld = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                    break;
            }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            string callaza_lcl_sItemUID = pVal.ItemUID;

            switch (callaza_lcl_sItemUID)
            {
                case "CALLAZA_CSAB":
                    // Only a real change is handled. On refusal the old template is already back
                    // in the combo, and the remembered value is cleared in either case.
                    if (pVal.ItemChanged)
                    {
                        if (!CALLAZA_m_HandleCSAB())
                        {
                            BubbleEvent = false;
                        }

                        callaza_i_sSablonaOld = "";
                    }
                    break;

                // Handled without checking ItemChanged, so reselecting "3" or "4" opens the file
                // dialog again.
                case "CALLAZA_CUPO":
                    CALLAZA_m_HandleCUPO(pVal);
                    break;

                // Any change to a period combo recomputes both dates. If any of the four combos is
                // empty, both dates become empty.
                case "CALLAZA_CMOO":
                case "CALLAZA_CROO":
                case "CALLAZA_CMOD":
                case "CALLAZA_CROD":
                    if (pVal.ItemChanged)
                    {
                        CALLAZA_m_SetObdobie();
                    }
                    break;
            }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            string callaza_lcl_sItemUID = pVal.ItemUID;

            switch (callaza_lcl_sItemUID)
            {
                case "CALLAZA_BPRNT":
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

                // Only CALLAZA_HSM is routed here. CALLAZA_HFM is set by code, not by a handler
                // case.
                case "CALLAZA_HSM":
                    CALLAZA_m_HandleHSMaHSFM(pVal.ItemUID);
                    break;

                case "CALLAZA_BPASS":
                    CALLAZA_m_AktivujHeslo();
                    break;

                // The three range buttons only set the type. It is read when the report is
                // generated.
                case "CALLAZA_OUCT":
                    callaza_i_iTypOdDo = 1;
                    break;

                case "CALLAZA_ODOK":
                    callaza_i_iTypOdDo = 2;
                    break;

                case "CALLAZA_ODPH":
                    callaza_i_iTypOdDo = 3;
                    break;

                case "CALLAZA_BPob":
                    m_GetFZPOB();
                    break;

                // Checking opens the branch chooser, and unchecking drops every selected branch.
                case "CALLAZA_HPob":
                    if (base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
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

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Only changed values are taken over.
            if (pVal.ItemChanged)
            {
                string callaza_lcl_sItemUID = pVal.ItemUID;

                switch (callaza_lcl_sItemUID)
                {
                    case "CALLAZA_EFPO":
                        callaza_i_sFile = base.CALLAZA_p_Items["CALLAZA_EFPO"].CALLAZA_p_Value;
                        break;

                    case "CALLAZA_EOOD":
                    case "CALLAZA_EODD":
                        // Typing a date switches the period to the date fields: the month and year
                        // combos are disabled and both dates are reread, even if only one changed.
                        // Example: editing only CALLAZA_EODD still refreshes callaza_i_sDatumOd
                        // from CALLAZA_EOOD.
                        if (pVal.ItemChanged)
                        {
                            base.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_SboItem.Enabled = false;
                            base.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_SboItem.Enabled = false;
                            base.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_SboItem.Enabled = false;
                            base.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_SboItem.Enabled = false;
                            callaza_i_sDatumOd = base.CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_ValueConverted;
                            callaza_i_sDatumDo = base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_ValueConverted;
                        }
                        break;
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is refused while the file dialog thread runs, because that thread writes
            // into CALLAZA_EFPO when it ends. The base close handler is called only when closing
            // is allowed.
            BubbleEvent = true;

            try
            {
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                string callaza_lcl_sItemUID = pVal.ItemUID;

                switch (callaza_lcl_sItemUID)
                {
                    case "CALLAZA_CSTR":
                        // The branch list is filled from the database on the first click only. The
                        // loading indicator is ended in the finally block on every click,
                        // whichever item was clicked.
                        if (!callaza_i_bCSTRLoad)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_CLICK_BeforeActionTRUE_01");
                            base.CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);
                            base.CALLAZA_m_SetItemValidValuesDB(base.CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox, callaza_i_sSelectOPRC, false);
                            callaza_i_bCSTRLoad = true;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                base.CALLAZA_m_LoadingEnd();
            }

            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The flag is cleared first, so one activation consumes one selection. Both fields
                // are reset to "N" and "", and are set again only if "DATA" has entries. Example:
                // keys "B2" and "A1" give CALLAZA_EPob "A1|B2" and CALLAZA_HPob "Y". Any exception
                // here, such as a missing "DATA" entry, is swallowed, and the base handler still
                // runs.
                if (_bActiveFZPOB)
                {
                    _bActiveFZPOB = false;
                    base.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
                    base.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";

                    Hashtable htData = (Hashtable)_htFParamsFZPOB["DATA"];
                    if (htData.Count > 0)
                    {
                        ArrayList al = new ArrayList(htData.Keys);
                        al.Sort();

                        int cnt = 0;
                        string sPom = "";
                        foreach (string pom in al)
                        {
                            cnt++;
                            sPom += pom + "|";
                        }

                        // Drops the trailing separator.
                        if (sPom != "") { sPom = sPom.Substring(0, sPom.Length - 1); }
                        base.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = sPom;
                        base.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";
                    }
                }
            }
            catch { }

            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion
        #region =================================================================================== methods - handlers

        private void CALLAZA_m_LoadForm()
        {
            CALLAZA_DataSupply callaza_lcl_dtsData = null;

            try
            {

                // Disables the toolbar, loads the form values from the settings select, puts the
                // form in update mode and starts with company currency and rounding checked.
                // CALLAZA_m_HandleHZAO and the first CALLAZA_m_NastavCUPO run only after these
                // values are in place.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
                callaza_i_sInputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                base.CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
                base.CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
                base.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = "Y";
                CALLAZA_m_HandleHZAO("CALLAZA_HZAO");
                CALLAZA_m_NastavCUPO("1");

                // A saved template is applied only when the select returns exactly one row with a
                // non-empty name.
                callaza_lcl_dtsData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia2);
                if (callaza_lcl_dtsData.CALLAZA_p_Rows.Count == 1)
                {
                    string callaza_lcl_sTmpl = callaza_lcl_dtsData.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;

                    if (callaza_lcl_sTmpl != "")
                    {
                        base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_lcl_sTmpl;
                        // At load callaza_i_sSablonaOld is still "", so a refused template is
                        // restored as "" and then cleared again below.
                        if (!CALLAZA_m_HandleCSAB())
                        {
                            base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = "";
                        }
                    }
                }

                // Presets: each column of a single-row result is written to the item with the same
                // name, so every column must match an item UID. Zero or several rows show a
                // message and keep the defaults.
                callaza_lcl_dtsData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectPrednastavenia);
                if (callaza_lcl_dtsData.CALLAZA_p_Rows.Count == 1)
                {
                    foreach (CALLAZA_Column callaza_lcl_Column in callaza_lcl_dtsData.CALLAZA_p_Columns)
                    {
                        base.CALLAZA_p_Items[callaza_lcl_Column.CALLAZA_p_Name].CALLAZA_p_ValueConverted = callaza_lcl_Column.CALLAZA_p_Value;
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_LoadForm_01"));
                }

                // Calls CALLAZA_m_Click on CALLAZA_OUCT. Its pressed case sets range type 1, which
                // is also the field's initial value.
                base.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_m_Click();
                // Adds an empty entry to CALLAZA_CSTR. The database values are added to it later,
                // on the first click.
                base.CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));


                // Branch controls are shown only when branches are enabled.
                if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
                {
                    base.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = true;
                    base.CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    base.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = false;
                    base.CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = false;
                }


                // Runs last, so the period comes from the preset month and year values.
                CALLAZA_m_SetObdobie();
            }
            catch (Exception ex)
            {
                // Errors are rethrown with the form and method name in front of the message.
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
            finally
            {
                // Disposes the data supply last assigned to the local.
                if (callaza_lcl_dtsData != null)
                {
                    callaza_lcl_dtsData.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds the argument list for one part and runs "sp_" + prefix + add-on code + "_UZPOD_"
        /// + part + "_SK". The order is P1 to P5, the two currency flags for "SUV" only, range
        /// type, callaza_a_sPredchObdobieRok, callaza_a_sIgnorovanieUprav, callaza_i_sStredisko for
        /// "VZS" only, and finally the branch list. "SUV" thus gets 11 arguments and "VZS" 10. On a
        /// reported error a message is shown and null is returned.
        /// </summary>
        private DataTable CALLAZA_m_GetValues(string callaza_a_sDatumOdRRRMMDD,
            string callaza_a_sDatumDoRRRMMDD,
            string callaza_a_sUdajePO,
            string callaza_a_sZaukruhleneNa,
            string callaza_a_sTemplate,
            int callaza_a_iTypOdDo,
            string callaza_a_sPredchObdobieRok,
            string callaza_a_sIgnorovanieUprav,
            string callaza_a_CAST)
        {

            DataTable callaza_lcl_dtResult = null;
            string callaza_lcl_sErrMsg = string.Empty;

            try
            {
                ArrayList callaza_lcl_aParams = new ArrayList();
                callaza_lcl_aParams.Add(callaza_a_sDatumOdRRRMMDD);       // P1
                callaza_lcl_aParams.Add(callaza_a_sDatumDoRRRMMDD);       // P2
                callaza_lcl_aParams.Add(callaza_a_sTemplate);             // P3
                callaza_lcl_aParams.Add(callaza_a_sUdajePO);              // P4
                callaza_lcl_aParams.Add(callaza_a_sZaukruhleneNa);        // P5

                // Example: with company currency on and system currency off, the two flags are "1"
                // and "0".
                if (callaza_a_CAST == "SUV")
                {
                    if (callaza_i_bFiremnaMena) { callaza_lcl_aParams.Add("1"); }
                    else { callaza_lcl_aParams.Add("0"); }

                    if (callaza_i_bSystemovaMena) { callaza_lcl_aParams.Add("1"); }
                    else { callaza_lcl_aParams.Add("0"); }
                }


                // Range type: 1, 2 or 3, set by the CALLAZA_OUCT, CALLAZA_ODOK and CALLAZA_ODPH
                // buttons.
                callaza_lcl_aParams.Add(callaza_a_iTypOdDo);
                callaza_lcl_aParams.Add(callaza_a_sPredchObdobieRok);
                callaza_lcl_aParams.Add(callaza_a_sIgnorovanieUprav);

                if (callaza_a_CAST == "VZS")
                {
                    callaza_lcl_aParams.Add(callaza_i_sStredisko);
                }

                // Branches are passed only while CALLAZA_HPob is checked. Otherwise an empty
                // string is sent, so the procedure always receives the same number of arguments.
                if (base.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted == "Y")
                {
                    callaza_lcl_aParams.Add(m_SetValueFZPOB(_htPob));
                }
                else { callaza_lcl_aParams.Add(""); }


                // The runner is chosen anew on each call, so changing the module parameter affects
                // the next generation.
                callaza_i_bSQLClient = (CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1") ? true : false;

                // The first runner reports errors through its result object, the SQL client runner
                // through callaza_i_sErrMsg. In both cases the error is shown and
                // callaza_lcl_dtResult stays null.
                if (!callaza_i_bSQLClient)
                {
                    DateTime callaza_lcl_dtStart = System.DateTime.Now;
                    CALLAZA_ResultSP callaza_lcl_srSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_UZPOD_" + callaza_a_CAST + "_SK", callaza_lcl_aParams, false);

                    if (!callaza_lcl_srSP.CALLAZA_p_IsError)
                    {
                        callaza_lcl_dtResult = callaza_lcl_srSP.CALLAZA_p_ResultTable;
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lcl_srSP.CALLAZA_p_ErrorDescription);
                    }

                    DateTime callaza_lcl_dtStop = System.DateTime.Now;
                }
                else
                {
                    DateTime callaza_lcl_dtStart = System.DateTime.Now;
                    callaza_lcl_dtResult = CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_UZPOD_" + callaza_a_CAST + "_SK", callaza_lcl_aParams, out callaza_i_sErrMsg, false);
                    if (callaza_i_sErrMsg != "")
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }

                    DateTime callaza_lcl_dtStop = System.DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValues :: " + ex.Message);
            }
            finally { }

            return callaza_lcl_dtResult;
        }

        /// <summary>
        /// Checks mandatory items first, then looks up the report form for the current template and
        /// generates the data. A failed mandatory check shows the text it returned.
        /// </summary>
        private void CALLAZA_m_GenerujZostavu()
        {
            string callaza_lcl_sSelect = string.Empty;

            try
            {
                string callaza_lcl_sErrMsg = "";

                if (base.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_lcl_sErrMsg))
                {
                    // The template replaces the placeholder with single quotes doubled, so a name
                    // containing ' still forms one SQL string literal. A null template becomes
                    // empty.
                    callaza_lcl_sSelect = callaza_i_sSelectFormular.Replace("callaza_parameter1", (callaza_i_sTemplate ?? "").Replace("'", "''"));
                    CALLAZA_DataSupply callaza_lcl_dsFormular = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_lcl_sSelect);
                    callaza_i_sForm = "";
                    // The report form name is taken only when the template yields exactly one row.
                    // Zero or several rows show an error and leave callaza_i_sForm empty.
                    if (callaza_lcl_dsFormular.CALLAZA_p_Rows.Count == 1)
                    {
                        callaza_i_sForm = callaza_lcl_dsFormular.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value.ToString();
                        base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                        // CALLAZA_HG chooses background generation. The foreground path disables
                        // CALLAZA_BO, generates the data and then opens the report form at once.
                        callaza_i_bGenerovatVPozadi = (base.CALLAZA_p_Items["CALLAZA_HG"].CALLAZA_p_Value == "Y") ? true : false;
                        if (callaza_i_bGenerovatVPozadi)
                        {
                            CALLAZA_m_Generuj0();
                        }
                        else
                        {
                            base.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_m_Generuj();
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sForm, this);
                        }
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01"));
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lcl_sErrMsg);
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GenerujZostavu :: " + ex.Message);
            }
            finally
            {
                // Clears the status bar warning set above, also after an error.
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium);
            }
        }

        /// <summary>
        /// Opens the form stored in callaza_i_sForm by the last print. It is empty until a template
        /// has matched exactly one row.
        /// </summary>
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sForm, this);
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + ex.Message);
            }
        }

        private void CALLAZA_m_Generuj0()
        {
            try
            {
                // The background run executes CALLAZA_m_Generuj on a new STA thread and returns at
                // once. The report form is not opened on this path; the user opens it with
                // CALLAZA_BO once the completion message appears.
                System.Threading.Thread callaza_lcl_clsThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_Generuj));
                // The apartment state has to be set before Start; it can no longer be changed once
                // the thread has started.
                callaza_lcl_clsThread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_lcl_clsThread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_Generuj0 :: " + ex.Message);
            }
        }

        private void CALLAZA_m_Generuj()
        {
            // The mode is copied into a local first, because the finally block clears the field
            // before the run's own checks would otherwise be done.
            bool callaza_lcl_bGenerovatVPozadi = callaza_i_bGenerovatVPozadi;

            try
            {
                // In background mode both buttons are disabled for the run and enabled again once
                // both parts finish, so no second print can start in the meantime.
                if (callaza_lcl_bGenerovatVPozadi)
                {
                    base.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                    base.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                }

                // Captured before the calls, because the "VZS" part reads callaza_i_sStredisko
                // rather than taking it as a parameter.
                callaza_i_sStredisko = base.CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_Value;

                // The "SUV" part runs first, then "VZS". Both take the period, range, option and
                // template fields set earlier by the handlers, plus the current values of
                // CALLAZA_HZAO, CALLAZA_HBPOR and CALLAZA_HIU.
                callaza_i_dtResultSUV = CALLAZA_m_GetValues(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sUdajePO, base.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value, callaza_i_sTemplate, callaza_i_iTypOdDo, base.CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_ValueConverted, base.CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_ValueConverted, "SUV");
                callaza_i_dtResultVZS = CALLAZA_m_GetValues(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sUdajePO, base.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value, callaza_i_sTemplate, callaza_i_iTypOdDo, base.CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_ValueConverted, base.CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_ValueConverted, "VZS");

                if (callaza_lcl_bGenerovatVPozadi)
                {
                    base.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = true;
                    base.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = true;
                    base.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_Generuj_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                }
            }
            catch (Exception ex)
            {
                // An "Invalid Form" error in background mode goes to CALLAZA_m_FormNull instead of
                // a message. Other errors are shown with the form and method name.
                if (ex.Message.IndexOf("Invalid Form") >= 0 && callaza_lcl_bGenerovatVPozadi)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(base.CALLAZA_p_SboForm);
                }
                else
                {
                    base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_Generuj: " + ex.Message);
                }
            }
            finally
            {
                // Always reset, so the next press of the print button decides the mode again from
                // CALLAZA_HG.
                callaza_i_bGenerovatVPozadi = false;
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium);
            }
        }

        /// <summary>
        /// Returns false when the template is refused or an exception occurs. A template starting
        /// with "uzmuj" needs the UZMUJ module permission; without it, the remembered previous
        /// value is written back and becomes the template again. Accepted templates reset
        /// CALLAZA_CUPO to "1". Example: switching from "abc" to "uzmuj1" without permission leaves
        /// "abc" selected.
        /// </summary>
        private bool CALLAZA_m_HandleCSAB()
        {
            bool callaza_lcl_bResult = true;

            try
            {
                this.callaza_i_sTemplate = base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;
                if (callaza_i_sTemplate.StartsWith("uzmuj") && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("UZMUJ", false, true))
                {
                    callaza_lcl_bResult = false;
                    base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_i_sSablonaOld;
                    callaza_i_sTemplate = base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;
                }
                else
                {
                    base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_ValueConverted = "1";
                    callaza_i_sUdajePO = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
                }
            }
            catch (Exception ex)
            {
                callaza_lcl_bResult = false;
                base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_HandleCSAB: " + ex.Message);
            }

            return callaza_lcl_bResult;
        }

        private void CALLAZA_m_SetObdobie()
        {
            // Both dates are cleared first, so an incomplete selection leaves them empty.
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            try
            {
                if (base.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value != "" &&
                    base.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value != "" &&
                    base.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value != "" &&
                    base.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value != "")
                {
                    // The start is CALLAZA_CROO, then CALLAZA_CMOO, then "01". The end is
                    // CALLAZA_CROD and CALLAZA_CMOD followed by the last day of that month.
                    // Example: "2023", "11", "2024", "02" give "20231101" and "20240229", since
                    // February 2024 has 29 days. Non-numeric values make Int32.Parse throw, and
                    // the error surfaces as the wrapped exception below.
                    int callaza_lcl_iLastDay = System.DateTime.DaysInMonth(Int32.Parse(base.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value), Int32.Parse(base.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value));

                    callaza_i_sDatumOd = base.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value + base.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value + "01";
                    callaza_i_sDatumDo = base.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value + base.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value + callaza_lcl_iLastDay.ToString();

                    // Writes the computed dates back into the date fields, so they show the period
                    // taken from the combos.
                    base.CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_ValueConverted = callaza_i_sDatumOd;
                    base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_ValueConverted = callaza_i_sDatumDo;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SetObdobie :: " + ex.Message);
            }
        }

        private void CALLAZA_m_HandleHZAO(string callaza_a_sItemUID)
        {
            // Any value other than "Y" clears the flag.
            if (base.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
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
            string callaza_lcl_sItemValue = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;

            // Options "3" and "4" need a file, so the dialog is opened; any other choice drops the
            // stored path. The value below is stored as soon as the dialog thread has started,
            // before a file is chosen.
            if (callaza_lcl_sItemValue == "3" || callaza_lcl_sItemValue == "4")
            {
                CALLAZA_m_SetFile();
            }
            else
            {
                callaza_i_sFile = "";
            }

            callaza_i_sUdajePO = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
        }

        private void CALLAZA_m_SetFile()
        {
            try
            {
                // The file dialog runs on its own STA thread, which common dialogs need.
                // CALLAZA_m_SetFile returns before a file is chosen.
                System.Threading.Thread callaza_lcl_clsThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_ThreadSetFile));
                callaza_lcl_clsThread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_lcl_clsThread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + ex.Message);
            }
        }

        /// <summary>
        /// Chooses the dialog's start folder. It uses the configured output directory when that
        /// directory exists and the reports directory when none is configured. When the configured
        /// directory is missing, no dialog opens and a message is shown with %par1% replaced by the
        /// path.
        /// </summary>
        private void CALLAZA_m_ThreadSetFile()
        {
            string callaza_lcl_sOutputDirPath = string.Empty;

            try
            {
                // Blocks form closing until the finally block below clears it.
                callaza_i_bThread = true;
                callaza_lcl_sOutputDirPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (callaza_lcl_sOutputDirPath.Equals(string.Empty))
                {
                    callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_lcl_sOutputDirPath))
                {
                    callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_lcl_sOutputDirPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", callaza_lcl_sOutputDirPath));
                }

                // Always writes callaza_i_sFile to CALLAZA_EFPO, including the previous or empty
                // value when no dialog was shown.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EFPO", callaza_i_sFile);
            }
            catch (Exception ex)
            {
                // Errors are shown rather than thrown, because nothing on the calling thread waits
                // for this one.
                base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

        private void CALLAZA_m_HandleHSMaHSFM(string callaza_a_sItemUID)
        {
            // System and company currency are kept mutually exclusive. Clearing CALLAZA_HSM turns
            // company currency back on. The option rules are applied in both cases.
            if (callaza_a_sItemUID == "CALLAZA_HSM")
            {
                if (base.CALLAZA_p_Items["CALLAZA_HSM"].CALLAZA_p_Value == "Y")
                {
                    callaza_i_bSystemovaMena = true;
                    callaza_i_bFiremnaMena = false;
                    base.CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "N";
                }
                else
                {
                    callaza_i_bSystemovaMena = false;
                    callaza_i_bFiremnaMena = true;
                    base.CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
                }
            }
            // Rebuilds the CALLAZA_CUPO options for the new currency choice.
            CALLAZA_m_NastavCUPO("2");
        }

        private void CALLAZA_m_AktivujHeslo()
        {
            // Opens CALLAZA_FPASSR with this form passed as the caller.
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FPASSR", this);
        }

        /// <summary>
        /// Keeps the CALLAZA_CUPO options consistent with the update permission ("1") and the
        /// currency choice ("2"). A removed option's description is kept in its
        /// callaza_i_sPopisCUPO field. A non-empty field therefore means the option is currently
        /// out of the combo, and an empty field means it is present. Adding or removing an option
        /// without updating its field would later remove a missing option or add a duplicate.
        /// </summary>
        private void CALLAZA_m_NastavCUPO(string callaza_a_sUdalost)
        {
            switch (callaza_a_sUdalost)
            {
                // Permission event. When updates are not permitted, a selection of "2", "3" or "4"
                // is first moved to "1". Then each of those options still in the combo is removed,
                // and its description is kept.
                case "1":
                    if (!callaza_i_bAktualizaciaPovolena)
                    {
                        if (callaza_i_sUdajePO == "2" || callaza_i_sUdajePO == "3" || callaza_i_sUdajePO == "4")
                        {
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
                            callaza_i_sUdajePO = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
                        }
                    }

                    if (!callaza_i_bAktualizaciaPovolena)
                    {
                        if (callaza_i_sPopisCUPO2 == "")
                        {
                            callaza_i_sPopisCUPO2 = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("2").Description;
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("2");
                        }
                        if (callaza_i_sPopisCUPO3 == "")
                        {
                            callaza_i_sPopisCUPO3 = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("3");
                        }
                        if (callaza_i_sPopisCUPO4 == "")
                        {
                            callaza_i_sPopisCUPO4 = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("4").Description;
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("4");
                        }
                    }

                    // When updates are permitted, "2" is always restored, but "3" and "4" only
                    // with company currency and no system currency. Example: permitted with system
                    // currency on restores "2" only; the descriptions of "3" and "4" stay stored
                    // until case "2" sees company currency.
                    if (callaza_i_bAktualizaciaPovolena)
                    {
                        if (callaza_i_sPopisCUPO2 != "")
                        {
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("2", callaza_i_sPopisCUPO2);
                        }
                        callaza_i_sPopisCUPO2 = "";

                        if (callaza_i_sPopisCUPO3 != "" && callaza_i_bFiremnaMena && !callaza_i_bSystemovaMena)
                        {
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", callaza_i_sPopisCUPO3);
                            callaza_i_sPopisCUPO3 = "";
                        }

                        if (callaza_i_sPopisCUPO4 != "" && callaza_i_bFiremnaMena && !callaza_i_bSystemovaMena)
                        {
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("4", callaza_i_sPopisCUPO4);
                            callaza_i_sPopisCUPO4 = "";
                        }
                    }
                    break;

                // Currency event. System currency moves a "3" or "4" selection to "1" and removes
                // both options. Company currency restores them only when updates are permitted;
                // otherwise they stay removed from case "1".
                case "2":
                    if (callaza_i_bSystemovaMena)
                    {
                        if (callaza_i_sUdajePO == "3" || callaza_i_sUdajePO == "4")
                        {
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
                            callaza_i_sUdajePO = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
                        }
                    }

                    if (callaza_i_bSystemovaMena)
                    {
                        if (callaza_i_sPopisCUPO3 == "")
                        {
                            callaza_i_sPopisCUPO3 = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("3");
                        }
                        if (callaza_i_sPopisCUPO4 == "")
                        {
                            callaza_i_sPopisCUPO4 = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("4").Description;
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("4");
                        }
                    }

                    if (callaza_i_bFiremnaMena && !callaza_i_bSystemovaMena && callaza_i_bAktualizaciaPovolena)
                    {
                        if (callaza_i_sPopisCUPO3 != "")
                        {
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", callaza_i_sPopisCUPO3);
                        }
                        callaza_i_sPopisCUPO3 = "";

                        if (callaza_i_sPopisCUPO4 != "")
                        {
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("4", callaza_i_sPopisCUPO4);
                        }
                        callaza_i_sPopisCUPO4 = "";
                    }
                    break;
            }

        }

        /// <summary>
        /// Prepares the exchange table and opens CALLAZA_FZPOB. Both keys are created once. "DATA"
        /// is pointed at _htPob each time, and "SELECT" gets the current user name with single
        /// quotes doubled. _bActiveFZPOB is reset, so only a later set through
        /// CALLAZA_p_ActiveFZPOB triggers the copy back. Errors are shown, not thrown.
        /// </summary>
        private void m_GetFZPOB()
        {
            try
            {
                if (_htFParamsFZPOB.Count == 0)
                {
                    _htFParamsFZPOB.Add("DATA", "");
                    _htFParamsFZPOB.Add("SELECT", "");
                }

                _htFParamsFZPOB["DATA"] = _htPob;
                _htFParamsFZPOB["SELECT"] = callaza_i_sSelectOBPL.Replace("callaza_parameter", (base.CALLAZA_p_SboCompany.UserName ?? "").Replace("'", "''"));

                _bActiveFZPOB = false;
                this.CALLAZA_p_CallerForm = this;
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
            }
            catch (Exception ex)
            {
                base.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
        }

        /// <summary>
        /// Joins the keys of the given table with commas, in the table's enumeration order rather
        /// than sorted. An empty table gives "". Example: keys "A1" and "B2" give "A1,B2" or
        /// "B2,A1". The result is the last procedure argument built in CALLAZA_m_GetValues.
        /// </summary>
        private string m_SetValueFZPOB(Hashtable a_htTmp)
        {
            string callaza_lcl_sResult = "";

            try
            {
                if (a_htTmp.Count > 0)
                {
                    string callaza_lcl_sTmp;
                    foreach (DictionaryEntry callaza_lcl_Entry in a_htTmp)
                    {
                        callaza_lcl_sTmp = callaza_lcl_Entry.Key.ToString();
                        callaza_lcl_sTmp += ",";

                        callaza_lcl_sResult += callaza_lcl_sTmp;
                    }

                    // Removes the trailing comma.
                    if (callaza_lcl_sResult != "")
                    {
                        callaza_lcl_sResult = callaza_lcl_sResult.Substring(0, callaza_lcl_sResult.Length - 1);
                    }
                }
            }
            catch (Exception ex)
            {
                base.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }

            return callaza_lcl_sResult;
        }
        #endregion
    }
}
