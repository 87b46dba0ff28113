/*
 * Backs a return form that must be opened from a CALLAZA_FDPDPH parent form. On load it copies the
 * period, template, currency, header values, box values and two ledger tables from that parent,
 * and finishes the stored export select by filling in its placeholders. Editing a box whose UID
 * contains "CALLAZA_ER" starts a chained recalculation. Formula rows come from a stored procedure,
 * and a snapshot table supplies each box's value before the edit. Buttons switch panes, open a
 * per-row detail form, print the return or document lists, or export XML on a separate STA thread,
 * which blocks closing until it ends. Closing runs the export select with action "3".
 */
using System;
using System.Data;
using System.Collections;
using System.Globalization;
using System.Threading;

using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using DataTable = System.Data.DataTable;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Every behaviour here hangs on the base CALLAZA_Form event hooks overridden below.
    /// CALLAZA_m_LoadForm reads CALLAZA_p_ParentFormFDPDPH from its first statements, so the form
    /// expects a CALLAZA_FDPDPH parent.
    /// </summary>
    public class CALLAZA_FDDPHCZ11 : CALLAZA_Form
    {
        #region "Deklaracia premennych"

        /// <summary>
        /// Add-on passed to the constructor. CALLAZA_p_AddOn and CALLAZA_p_Bussiness both read
        /// through this field, so it must be set before any select or business call.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Template and output directories taken from the add-on in CALLAZA_m_LoadForm. They are
        /// passed to the FDF print and to every XML export.
        /// </summary>
        private string callaza_i_TemplateDphDir = "";
        private string callaza_i_OutputFdfDir = "";
        /// <summary>
        /// Template name copied from CALLAZA_ESAB at load. It is the single parameter of the
        /// "_DPH_Ptab" procedure and is passed to both document lists.
        /// </summary>
        private string callaza_i_sTemplateDPHNazovProc;
        /// <summary>
        /// Encoding name handed to CALLAZA_Vykazy before each XML export.
        /// </summary>
        private string callaza_i_sTypVystupu = "UTF8";
        /// <summary>
        /// Timestamp from the parent form. It replaces "callaza_Znacka" in the export select and is
        /// passed to the document lists.
        /// </summary>
        private string callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// Template currency from the parent. Comparing it with the add-on's local currency picks
        /// "DPH_1" or "DPHCM_1" for the export select and shows or hides CALLAZA_BZPD.
        /// </summary>
        private string callaza_i_sMenaSablony = "";
        /// <summary>
        /// UID of the last pressed item, set on every press in ITEM_PRESSED_BeforeActionTRUE. The
        /// export thread reads it later to choose which export to build.
        /// </summary>
        private string callaza_i_sButtonName = "";

        /// <summary>
        /// Period bounds from the parent form, passed unchanged to both document lists.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        /// <summary>
        /// Suffix cut from a "CALLAZA_BR..." button UID just before CALLAZA_FZDDPH opens. That
        /// child form can read it through CALLAZA_p_Riadok.
        /// </summary>
        private string callaza_i_sRiadok = "";
        /// <summary>
        /// Holds "Y" or "N" from the parent's boolean flag, because the document list call takes it
        /// as text.
        /// </summary>
        private string callaza_i_sPrepocetCM = "";
        private string callaza_i_sZdanObdob = "";

        /// <summary>
        /// Select number 1 from the form's SQL file. Its placeholders are filled in three stages:
        /// the add-on prefix in the constructor, the timestamp, form number and procedure name at
        /// load, and the action value on close.
        /// </summary>
        private string callaza_i_sSelectExecDPHCM = "";
        /// <summary>
        /// Select number 2, run unchanged for the return's XML export.
        /// </summary>
        private string callaza_i_sSelectKonstanty = "";
        /// <summary>
        /// Select number 3. It keeps its "df_parameter1" placeholder so each ledger export can
        /// replace it with "D" or "O" on a copy.
        /// </summary>
        private string callaza_i_sSelectKonstantyDPHEVD = "";
        /// <summary>
        /// Decimal places: the "TotalsAccuracy" admin value when the parent's rounding flag is
        /// false, otherwise 2.
        /// </summary>
        private int callaza_i_iTotalsAccuracy;
        private int callaza_i_iFormNumber;
        /// <summary>
        /// True while the export thread runs. FORM_CLOSE_BeforeActionTRUE reads it to refuse
        /// closing.
        /// </summary>
        private bool callaza_i_bThread = false;
        /// <summary>
        /// Snapshot table with ItemUID and Value columns. The recalculation looks up the "old"
        /// placeholders here by item UID.
        /// </summary>
        private DataTable callaza_i_dtValuesItemsOld = null;
        /// <summary>
        /// Set once the formula table has loaded. While it stays false, load and every
        /// recalculation try the procedure again.
        /// </summary>
        private bool callaza_i_bValuesPtab = false;
        /// <summary>
        /// Formula rows from the "_DPH_Ptab" procedure. The recalculation reads their ItemIN,
        /// ItemOUT, Vzorec, IDRiadku and Subst1 to Subst5 columns.
        /// </summary>
        private DataTable callaza_i_dtValuesPtab = null;
        private CALLAZA_FDPDPH callaza_i_clsFDPDPH = null;

        #endregion

        /// <summary>
        /// The parent is resolved and the three selects are read here. The placeholder replacements
        /// made later in CALLAZA_m_LoadForm work on the strings read at this point.
        /// </summary>
        public CALLAZA_FDDPHCZ11(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Must come first: both helpers below reach the add-on through CALLAZA_p_AddOn, which
            // returns this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            this.CALLAZA_m_SettingParentForms();
            this.CALLAZA_m_SettingFormSelects();
        }

        #region "Private procedures"

        /// <summary>
        /// Only a parent of type CALLAZA_FDPDPH is kept, and the type is matched by its full name.
        /// With any other parent, CALLAZA_p_ParentFormFDPDPH stays null.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (base.CALLAZA_p_ParentObject != null)
            {
                string callaza_l_sFullName = base.CALLAZA_p_ParentObject.GetType().FullName;
                // An exact FullName comparison rejects subclasses, which a type test with "is"
                // would accept.
                if (callaza_l_sFullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
                {
                    callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)base.CALLAZA_p_ParentObject;
                }

            }
        }
        /// <summary>
        /// Reads selects 1, 2 and 3 from the form's SQL source file into their fields. Only select
        /// 1 is changed here.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // select pre export DPH do CM
            callaza_i_sSelectExecDPHCM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
            // The add-on prefix and code are filled in once here. The remaining placeholders are
            // filled in CALLAZA_m_LoadForm.
            callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            // select konstant 
            callaza_i_sSelectKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
            // Kept with its placeholder, because each ledger export replaces "df_parameter1" on a
            // copy at export time.
            callaza_i_sSelectKonstantyDPHEVD = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
        }

        #endregion
        #region "Public properties"

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        /// <summary>
        /// Shortcut to the add-on's business object, used for every select, stored procedure and
        /// admin lookup.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }
        /// <summary>
        /// Null unless the constructor matched a parent of type CALLAZA_FDPDPH.
        /// </summary>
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
        /// Converted values of the month, quarter and year items, passed to both document lists.
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get { return base.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_Kvartal
        {
            get { return base.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted; }
        }
        public string CALLAZA_p_Rok
        {
            get { return base.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted; }
        }

        /// <summary>
        /// Raw value of CALLAZA_ECN, printed as the company name on the document lists.
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            get { return base.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }
        public string CALLAZA_p_Adresa
        {
            // Joins four items as "street number, postcode town". For "Street", "5", "12345" and
            // "Town" it gives "Street 5, 12345 Town". Empty items still leave the separators, so
            // all four empty give " ,  ".
            get { return base.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + base.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " + base.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + base.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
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
        #region "Public functions and procedures"

        /// <summary>
        /// Loads this form's values before the base load event runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Odstranenie precitanej DPH
            // -------------------------------------------------------------
            string callaza_l_sSelect = callaza_i_sSelectExecDPHCM.Replace("callaza_Akcia", "3");
            // By now the select holds the form number, timestamp and procedure name inserted in
            // CALLAZA_m_LoadForm. Only the action value "3" is set on this copy.
            DataTable callaza_l_dtResult = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);
            // -------------------------------------------------------------
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Switches panes for the three pane buttons. It opens the row detail form for any UID
        /// starting with "CALLAZA_BR".
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Recorded for every press, before any branch, so the export thread started later in
            // BeforeActionFALSE can tell which export button was pressed.
            callaza_i_sButtonName = pVal.ItemUID;

            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        base.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        base.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FDPH3":
                        base.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                }

                // UIDs shorter than 10 characters skip this block, which keeps Substring(0, 10)
                // from throwing, and leave callaza_i_sRiadok as it was.
                if (pVal.ItemUID.Length >= 10)
                {
                    if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BR")
                    {
                        // Index 9 is the "R" of the prefix, so "CALLAZA_BR12" gives "R12".
                        callaza_i_sRiadok = pVal.ItemUID.Substring(9, pVal.ItemUID.Length - 9);
                        // Opens CALLAZA_FZDDPH with this form as its parent object, after
                        // callaza_i_sRiadok is set so the child can read the row.
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                        callaza_i_sRiadok = "";
                }

            }
            catch (Exception callaza_l_err)
            {
                // Errors are shown to the user and not rethrown. The finally block still runs the
                // base handler.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_err.Message, 1, "", "", "");

            }
            finally
            {

                // In the finally block the base handler runs and assigns BubbleEvent even after an
                // exception. An out parameter has to be assigned on every path.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Runs after the press completes and dispatches the print, export and reset actions by
        /// item UID.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // The two derived items are filled before printing so that the FDF output includes
                // them.
                case "CALLAZA_BNH":
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");
                    this.CALLAZA_m_PrintDPH();
                    break;
                case "CALLAZA_BZD":
                    this.CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BZPD":
                    this.CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;
                // The XML export of the return needs CALLAZA_ODPRR derived first. The ledger
                // exports do not use it.
                case "CALLAZA_BXML":
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_ODPRR", "");
                    this.CALLAZA_m_SaveToXML();
                    break;
                // Both ledger buttons call the same method. The thread tells them apart by
                // callaza_i_sButtonName, which was set in BeforeActionTRUE.
                case "CALLAZA_BEVDD":
                    this.CALLAZA_m_SaveToXML();
                    break;
                case "CALLAZA_BEVDO":
                    this.CALLAZA_m_SaveToXML();
                    break;
                case "CALLAZA_HNDP":
                    // When the checkbox turns "Y", the user is asked to confirm. Button 1 (Yes)
                    // zeros the boxes. Any other answer sets the box back to "N", so it never
                    // stays checked without a reset.
                    if (base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value == "Y")
                    {
                        if (base.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                            this.CALLAZA_m_VynulujUdaje();
                        else
                            base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = "N";
                    }

                    break;
            }

            // The base handler runs for every UID, including ones no case matches.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);

        }
        /// <summary>
        /// Marks the edited item as changed, except for matrix items whose UID contains
        /// "CALLAZA_M". Recalculation starts only when a "CALLAZA_ER" value has actually changed.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
            {
                base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                // Zmenili sme hodnoty -> spustame procedury na preratanie poli
                if (pVal.ItemUID.IndexOf("CALLAZA_ER", 0) > -1 && pVal.ItemChanged)
                {
                    this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }

            }

            // The base handler runs for matrix items as well, even though they are skipped above.
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);

        }
        /// <summary>
        /// Refuses to close while an export thread is running. Otherwise it defers to the base
        /// handler.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed by default. Only a running export flips this to false.
            BubbleEvent = true;

            try
            {
                if (callaza_i_bThread)
                    BubbleEvent = false;
            }
            catch
            {
            }

            if (BubbleEvent)
            {
                // The base handler may still set BubbleEvent to false itself.
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);

            }
        }

        #endregion
        #region "Private functions and procedures"

        /// <summary>
        /// Copies the settings, header values, boxes and both ledger matrices from the calling
        /// CALLAZA_FDPDPH form. The form number, timestamp and currency must be replaced into the
        /// export select before anything else runs it.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Turns off all six toolbar icons that the base switch takes.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The parent is read here without a check. If it is null, this throws, and the
                // catch rethrows with this method's name.
                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;

                // Fills the timestamp and form number into the export select that is run later on
                // close.
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // Example: with a template currency equal to the local currency, the select calls
                // "DPH_1" and the recalculated-documents button is shown and enabled. With any
                // other currency it calls "DPHCM_1" and the button is hidden and disabled.
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    base.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");
                    base.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                }

                DataRow callaza_l_drValues = null;

                // Pracovny adresar sablony
                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // Pocet desatinnych miest po zaokruhleni
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie == false)
                    {
                        // Rounding is off, so the decimals come from the admin "TotalsAccuracy"
                        // value. int.Parse throws on non-numeric text, and the catch rewraps that
                        // error. The return's XML button is disabled in this case only.
                        string callaza_l_sTotalsAccuracy = "";
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sTotalsAccuracy);
                        callaza_i_iTotalsAccuracy = int.Parse(callaza_l_sTotalsAccuracy);
                        base.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                        callaza_i_iTotalsAccuracy = 2;

                    // Prepocet CM
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM == false)
                        callaza_i_sPrepocetCM = "N";
                    else
                        callaza_i_sPrepocetCM = "Y";

                    // Datum od
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    // Datum do
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;

                    // Sablona z hlavneho formulara
                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    // Kept in a field because later edits to CALLAZA_ESAB do not change the
                    // formula table or the lists, which use this value.
                    callaza_i_sTemplateDPHNazovProc = base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    // Zdanovacie obdobie
                    callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;


                    // Hlavicka                 
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                    {
                        callaza_l_drValues = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                        foreach (System.Data.DataColumn callaza_l_dcItem in callaza_l_drValues.Table.Columns)
                        {
                            if (base.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dcItem.ColumnName))
                                base.CALLAZA_p_Items[callaza_l_dcItem.ColumnName].CALLAZA_p_ValueConverted = callaza_l_drValues[callaza_l_dcItem.ColumnName].ToString();
                        }


                        // Fills the user name only when the "oUsers" permission check passes.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_ObjectPermission("oUsers", true))
                        {
                            string callaza_l_sCurrentUserName = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentUserName();
                            // The name is split at its first space. "A B C" gives EZSM "A" and
                            // EZSP "B C". "A " gives EZSM "A" and leaves EZSP unchanged. A name
                            // with no space goes whole into EZSM.
                            int callaza_l_iPomMiesto = callaza_l_sCurrentUserName.IndexOf(" ");
                            if (callaza_l_iPomMiesto > -1)
                            {
                                base.CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value = callaza_l_sCurrentUserName.Substring(0, callaza_l_iPomMiesto);
                                if (callaza_l_sCurrentUserName.Length > (callaza_l_iPomMiesto + 1))
                                {
                                    base.CALLAZA_p_Items["CALLAZA_EZSP"].CALLAZA_p_Value = callaza_l_sCurrentUserName.Substring((callaza_l_iPomMiesto + 1), callaza_l_sCurrentUserName.Length - (callaza_l_iPomMiesto + 1));
                                }
                            }
                            else
                            {
                                base.CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value = callaza_l_sCurrentUserName;
                            }

                        }

                    }
                    // Predvyplnene UDPR
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_ODPR", CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DruhVykazu);

                }
                // Recreated on every load, with two string columns that CALLAZA_m_NacitanieHodnot
                // fills.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(System.String));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(System.String));


                // The snapshot has to be taken after the header and box values are loaded. The
                // first recalculation then reads its old values from what the calling form supplied.
                this.CALLAZA_m_NacitanieHodnot();
                // The formula table is loaded once. A failed load leaves the flag false, so the
                // first recalculation tries again.
                if (callaza_i_bValuesPtab == false)
                    this.CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);

                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                {
                    // Only the first row is read, but its Table is the whole ResultDPH2, so the
                    // loop below visits every row.
                    callaza_l_drValues = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
                    // Each row maps box number "Kolonka" to item "CALLAZA_E" + Kolonka. Rows with
                    // no matching item are skipped.
                    foreach (DataRow callaza_l_dr in callaza_l_drValues.Table.Rows)
                    {
                        // Example: a Kolonka of "R10" targets "CALLAZA_ER10". Only Kolonka values
                        // starting with "R" reach items that the recalculation and the snapshot
                        // handle.
                        if (base.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + callaza_l_dr["Kolonka"].ToString()))
                            base.CALLAZA_p_Items["CALLAZA_E" + callaza_l_dr["Kolonka"].ToString()].CALLAZA_p_ValueConverted = callaza_l_dr["Hodnota"].ToString();
                    }
                }
                // Tabulka Evidencie DPH pre ziskane DPH
                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH3 != null)
                {
                    // The first ledger table goes into matrix CALLAZA_MEVDD. The form is frozen
                    // around clear, fill and update so the matrix redraws once.
                    CALLAZA_Matrix callaza_l_Matrix = base.CALLAZA_p_Matrixes["CALLAZA_MEVDD"];
                    base.CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_Matrix.CALLAZA_m_Clear();
                    callaza_l_Matrix.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH3, true);
                    callaza_l_Matrix.CALLAZA_m_SelectionModeAuto();
                    callaza_l_Matrix.CALLAZA_m_Update();
                    base.CALLAZA_p_SboForm.Freeze(false);

                }
                // Tabulka Evidencie DPH pre odpocet DPH
                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH4 != null)
                {
                    // The second ledger table goes into matrix CALLAZA_MEVDO, with the same
                    // freeze, clear, fill and update sequence.
                    CALLAZA_Matrix callaza_l_Matrix = base.CALLAZA_p_Matrixes["CALLAZA_MEVDO"];
                    base.CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_Matrix.CALLAZA_m_Clear();
                    callaza_l_Matrix.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH4, true);
                    callaza_l_Matrix.CALLAZA_m_SelectionModeAuto();
                    callaza_l_Matrix.CALLAZA_m_Update();
                    base.CALLAZA_p_SboForm.Freeze(false);

                }

            }
            catch (Exception callaza_l_err)
            {
                // Rethrows with the form and method name in front of the original message.
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_l_err.Message);
            }


        }
        /// <summary>
        /// Calls "sp_" + prefix + add-on code + "_DPH_Ptab" with the template name as its only
        /// parameter. On success it caches the result table and sets the loaded flag. On error it
        /// shows the description and leaves the flag false.
        /// </summary>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                ArrayList callaza_l_lParams = new ArrayList();

                callaza_l_lParams.Add(callaza_a_sTemplateDPH);

                CALLAZA_ResultSP callaza_l_dclsResSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", callaza_l_lParams, false);
                if (!callaza_l_dclsResSP.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPtab = callaza_l_dclsResSP.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dclsResSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }

            }
            catch (Exception callaza_a_err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + callaza_a_err.Message);
            }
        }

        /// <summary>
        /// Shows a loading message and generates the FDF output from the template in CALLAZA_ESAB,
        /// with this form as the value source. The finally block clears the status bar whether
        /// generation succeeds or throws.
        /// </summary>
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_None);
                CALLAZA_Vykazy callaza_l_IniDPH = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                callaza_l_IniDPH.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, "", false, false, true);
            }
            catch (Exception callaza_l_err)
            {

                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintDPH :: " + callaza_l_err.Message);
            }
            finally
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Error);
            }

        }

        /// <summary>
        /// Configures the document list printer from this form's company data, template, form
        /// number and timestamp. It then prints for the stored period with "CZK" as the currency.
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_None);
                CALLAZA_TlacDPHZoznamDokladov callaza_l_clsZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
                callaza_l_clsZoznamDokladov.CALLAZA_p_TemplateDPH = base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsZoznamDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_l_clsZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                callaza_l_clsZoznamDokladov.CALLAZA_p_StatSablony = "CZ";
                callaza_l_clsZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_clsZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                // The visible pane picks the list. Pane 3 sets Akcia2 to "E", and every other pane
                // leaves it empty.
                int callaza_l_iPaneLevel = base.CALLAZA_p_SboForm.PaneLevel;
                if (callaza_l_iPaneLevel == 3)
                {
                    callaza_l_clsZoznamDokladov.CALLAZA_p_Akcia2 = "E";
                }
                else
                {
                    callaza_l_clsZoznamDokladov.CALLAZA_p_Akcia2 = "";
                }

                callaza_l_clsZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "CZK", "");

            }
            catch (Exception callaza_l_err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_l_err.Message);
            }
            finally
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Error);
            }


        }
        /// <summary>
        /// Same setup as the document list, but for recalculated documents. This call takes no CM
        /// flag. Its button is visible only when the template currency equals the local currency.
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_None);
                CALLAZA_TlacDPHZoznamPrepocDokladov callaza_l_clsZoznamDokladov = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                callaza_l_clsZoznamDokladov.CALLAZA_p_TemplateDPH = base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsZoznamDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_l_clsZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                callaza_l_clsZoznamDokladov.CALLAZA_p_StatSablony = "CZ";
                callaza_l_clsZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_clsZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                int callaza_l_iPaneLevel = base.CALLAZA_p_SboForm.PaneLevel;
                if (callaza_l_iPaneLevel == 3)
                {
                    callaza_l_clsZoznamDokladov.CALLAZA_p_Akcia2 = "E";
                }
                else
                {
                    callaza_l_clsZoznamDokladov.CALLAZA_p_Akcia2 = "";
                }
                callaza_l_clsZoznamDokladov.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "CZK", "");

            }
            catch (Exception callaza_l_err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + callaza_l_err.Message);
            }
            finally
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Error);
            }


        }

        /// <summary>
        /// Snapshots the converted value of every item whose UID contains "CALLAZA_ER" into the
        /// ItemUID/Value table. The recalculation reads its "old" placeholders from this table, so
        /// it must hold a row for every input and output that a formula names.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                // Clear removes the rows but keeps the two columns added in CALLAZA_m_LoadForm.
                callaza_i_dtValuesItemsOld.Clear();
                // The US culture is set before reading converted values, so the stored numbers use
                // a decimal point, which CALLAZA_m_CisloDoVzorca expects.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                foreach (CALLAZA_Item callaza_l_item in base.CALLAZA_p_Items)
                {
                    // Matches "CALLAZA_ER" anywhere in the UID. The reset in
                    // CALLAZA_m_VynulujUdaje matches it only at the start.
                    if (callaza_l_item.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_ER") > -1)
                    {
                        DataRow callaza_l_drOld = callaza_i_dtValuesItemsOld.NewRow();
                        callaza_l_drOld["ItemUID"] = callaza_l_item.CALLAZA_p_SboItem.UniqueID;
                        callaza_l_drOld["Value"] = callaza_l_item.CALLAZA_p_ValueConverted;
                        callaza_i_dtValuesItemsOld.Rows.Add(callaza_l_drOld);
                    }
                }

            }
            catch (Exception callaza_l_err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + callaza_l_err.Message);
            }

        }
        /// <summary>
        /// Recalculates dependent boxes after one "CALLAZA_ER" box changes, using the formula rows
        /// loaded from the "_DPH_Ptab" procedure. Each row links an input item (ItemIN) to an
        /// output item (ItemOUT) through a formula (Vzorec). The formula is turned into an SQL
        /// statement by replacing its placeholders with current and earlier values. It is then run,
        /// and its "OutValue" is written into ItemOUT.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {

            // UIDs whose formulas run in the current pass. The first pass holds only the edited
            // item.
            ArrayList callaza_l_alItemInUID = new ArrayList();
            // Outputs whose numeric value changed in this pass. They become the inputs of the next
            // pass.
            ArrayList callaza_l_alItemOutUIDNove = new ArrayList();

            string callaza_l_sItemOutUID = "";

            string callaza_l_sVzorec = string.Empty;

            string callaza_l_sValueOld = string.Empty;
            string callaza_l_sValueOldZ = string.Empty;
            string callaza_l_sValueOldInZ = string.Empty;

            double callaza_l_fValueOld;
            double callaza_l_fValueNew;

            // Set when a pass handles the empty input UID, meaning rows with no ItemIN. The loop
            // then stops after that pass.
            bool callaza_l_bVyskok = false;
            // Tracks whether the form is frozen, so the catch unfreezes it only when needed.
            bool callaza_l_bZmrazeny = false;

            try
            {
                if (callaza_i_bValuesPtab == false)
                    this.CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);

                // With no formula rows, nothing is recalculated, but the snapshot below is still
                // retaken.
                if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count > 0)
                {
                    base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_None);

                    base.CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bZmrazeny = true;

                    callaza_l_alItemInUID.Add(callaza_a_sItemUID);
                    // Works in waves. If ER1 is edited and a row maps ER1 to ER2, and ER2 changes,
                    // then the next pass runs the rows with ItemIN ER2. When a pass changes
                    // nothing, the rows with empty ItemIN run once as a final pass.
                    while (callaza_l_alItemInUID.Count > 0 && !callaza_l_bVyskok)
                    {
                        callaza_l_alItemOutUIDNove.Clear();

                        foreach (object callaza_l_lItemINUID in callaza_l_alItemInUID)
                        {
                            // An empty UID is only queued for the final pass, so seeing it ends
                            // the loop after this pass.
                            if (callaza_l_lItemINUID.ToString().Equals(string.Empty))
                                callaza_l_bVyskok = true;

                            // Rows for this input are run in IDRiadku order. The UID is placed
                            // inside quotes in the filter expression.
                            foreach (DataRow callaza_l_drValue in callaza_i_dtValuesPtab.Select("ItemIN='" + callaza_l_lItemINUID.ToString() + "'", "IDRiadku"))
                            {
                                callaza_l_sItemOutUID = callaza_l_drValue["ItemOUT"].ToString();
                                // Rows with an empty formula neither write an output nor queue it
                                // for the next pass.
                                if (!callaza_l_drValue["Vzorec"].ToString().Equals(string.Empty))
                                {
                                    callaza_l_sValueOld = string.Empty;
                                    callaza_l_sValueOldZ = string.Empty;
                                    callaza_l_sValueOldInZ = string.Empty;

                                    // The earlier values come from the snapshot taken by
                                    // CALLAZA_m_NacitanieHodnot. The "old" placeholders therefore
                                    // mean the value as it stood before this recalculation began,
                                    // not before the previous pass.
                                    if (!callaza_l_lItemINUID.ToString().Equals(string.Empty))
                                        callaza_l_sValueOld = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_lItemINUID.ToString() + "'")[0]["Value"].ToString();

                                    // The snapshot must hold a row for ItemOUT. Otherwise [0]
                                    // throws, and the catch rethrows the error.
                                    callaza_l_sValueOldZ = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sItemOutUID + "'")[0]["Value"].ToString();

                                    callaza_l_sVzorec = callaza_l_drValue["Vzorec"].ToString();

                                    // In the final pass there is no input item, so formulas on
                                    // rows without ItemIN can use only the output and Subst names.
                                    if (!callaza_l_lItemINUID.ToString().Equals(string.Empty))
                                    {
                                        // ak obsahuje velicinu pre udaj pred prepoctom
                                        if (callaza_l_sVzorec.IndexOf("ItemINZold") > -1)
                                        {
                                            // The paired "Z" box is the input UID with "Z"
                                            // appended, unless the UID already ends with a "Z".
                                            callaza_l_sValueOldInZ = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_lItemINUID.ToString() + (callaza_l_lItemINUID.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZold", CALLAZA_m_CisloDoVzorca(callaza_l_sValueOldInZ));
                                        }

                                        // Longer placeholder names are replaced before the shorter
                                        // ones they begin with: ItemINZold, then ItemINold, then
                                        // ItemINZ, then ItemIN. Replacing "ItemIN" first would
                                        // also break up "ItemINold".
                                        callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINold", CALLAZA_m_CisloDoVzorca(callaza_l_sValueOld));
                                        if (callaza_l_sVzorec.IndexOf("ItemINZ") > -1)
                                        {
                                            // Current value of the paired "Z" item, formed by the
                                            // same suffix rule as ItemINZold.
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZ", CALLAZA_m_CisloDoVzorca(base.CALLAZA_p_Items[callaza_l_lItemINUID.ToString() + (callaza_l_lItemINUID.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted));
                                        }
                                        callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemIN", CALLAZA_m_CisloDoVzorca(base.CALLAZA_p_Items[callaza_l_lItemINUID.ToString()].CALLAZA_p_ValueConverted));

                                    }
                                    // "ItemOUTold" goes before "ItemOUT" for the same prefix
                                    // reason. The old value is the snapshot value and the other is
                                    // the current value.
                                    callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUTold", CALLAZA_m_CisloDoVzorca(callaza_l_sValueOldZ));
                                    callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUT", CALLAZA_m_CisloDoVzorca(base.CALLAZA_p_Items[callaza_l_sItemOutUID].CALLAZA_p_ValueConverted));

                                    // Up to five more items, named in Subst1 to Subst5, are
                                    // inserted by their own UIDs. Each name's "Z" variant is
                                    // replaced first. With Subst1 "CALLAZA_ER5", "CALLAZA_ER5Z"
                                    // gets the Z item's value before "CALLAZA_ER5" is replaced.
                                    for (int callaza_l_iPocetZmien = 1; callaza_l_iPocetZmien <= 5; callaza_l_iPocetZmien++)
                                    {
                                        if (!callaza_l_drValue["Subst" + callaza_l_iPocetZmien.ToString()].ToString().Equals(string.Empty))
                                        {
                                            if (callaza_l_sVzorec.IndexOf(callaza_l_drValue["Subst" + callaza_l_iPocetZmien.ToString()].ToString() + "Z") > -1)
                                            {
                                                callaza_l_sVzorec = callaza_l_sVzorec.Replace(callaza_l_drValue["Subst" + callaza_l_iPocetZmien.ToString()].ToString() + "Z", CALLAZA_m_CisloDoVzorca(base.CALLAZA_p_Items[callaza_l_drValue["Subst" + callaza_l_iPocetZmien.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted));
                                            }
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace(callaza_l_drValue["Subst" + callaza_l_iPocetZmien.ToString()].ToString(), CALLAZA_m_CisloDoVzorca(base.CALLAZA_p_Items[callaza_l_drValue["Subst" + callaza_l_iPocetZmien.ToString()].ToString()].CALLAZA_p_ValueConverted));
                                        }

                                    }

                                    // The finished formula text is run as a select. Its first row
                                    // must supply "OutValue" and "Message" columns.
                                    DataTable callaza_l_dtResult = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sVzorec);

                                    // The new result is compared with the value shown before this
                                    // formula ran, not with the snapshot.
                                    callaza_l_fValueOld = Convert.ToDouble(base.CALLAZA_p_Items[callaza_l_sItemOutUID].CALLAZA_p_ValueConverted);
                                    // If there are no rows, the new value equals the old one, so
                                    // nothing is written or queued.
                                    callaza_l_fValueNew = callaza_l_dtResult.Rows.Count > 0 ? Convert.ToDouble(callaza_l_dtResult.Rows[0]["OutValue"].ToString()) : callaza_l_fValueOld;
                                    if (callaza_l_dtResult.Rows.Count > 0)
                                    {
                                        // A non-empty Message is shown, and the OutValue is still
                                        // written.
                                        if (!callaza_l_dtResult.Rows[0]["Message"].ToString().Equals(string.Empty))
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dtResult.Rows[0]["Message"].ToString(), 1, "", "", "");
                                        base.CALLAZA_p_Items[callaza_l_sItemOutUID].CALLAZA_p_ValueConverted = callaza_l_dtResult.Rows[0]["OutValue"].ToString();
                                    }

                                    // Compared as numbers, so "10.00" becoming "10" does not count
                                    // as a change and does not propagate.
                                    if (callaza_l_fValueOld != callaza_l_fValueNew)
                                        callaza_l_alItemOutUIDNove.Add(callaza_l_sItemOutUID);


                                }
                            }
                        }
                        callaza_l_alItemInUID.Clear();
                        // A clone is needed because the next pass clears
                        // callaza_l_alItemOutUIDNove, which would otherwise empty the inputs as
                        // well.
                        callaza_l_alItemInUID = (ArrayList)callaza_l_alItemOutUIDNove.Clone();
                        // The final pass is queued only when no output changed, it has not run
                        // yet, and at least one row has an empty ItemIN.
                        if (callaza_l_alItemInUID.Count == 0 && !callaza_l_bVyskok)
                        {
                            if (callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                                callaza_l_alItemInUID.Add("");
                        }

                    }
                    // Unfreezes, redraws the form and clears the status bar once, after all
                    // passes.
                    base.CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bZmrazeny = false;
                    base.CALLAZA_p_SboForm.Update();
                    base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Error);
                }

                // Takes a new snapshot, so the next edit reads its old values as they stand
                // after this recalculation.
                this.CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception callaza_l_err)
            {
                // Unfreezes only if the freeze above was reached, then rethrows with the method
                // name.
                if (callaza_l_bZmrazeny)
                    base.CALLAZA_p_SboForm.Freeze(false);
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + callaza_l_err.Message);
            }

        }
        /// <summary>
        /// Checks that a value parses as a number under the invariant culture with
        /// NumberStyles.Float, then returns the original text trimmed. " 12.5 " gives "12.5", and
        /// "1e3" passes as "1e3". "1,5" throws, because Float allows no group separators. Null or
        /// empty text passes through, so the placeholder becomes empty.
        /// </summary>
        private static string CALLAZA_m_CisloDoVzorca(string callaza_a_sHodnota)
        {
            if (string.IsNullOrEmpty(callaza_a_sHodnota))
                return callaza_a_sHodnota;
            decimal callaza_l_dHodnota;
            if (!decimal.TryParse(callaza_a_sHodnota, NumberStyles.Float, CultureInfo.InvariantCulture, out callaza_l_dHodnota))
                throw new FormatException("'" + callaza_a_sHodnota + "' is not a number.");
            return callaza_a_sHodnota.Trim();
        }
        /// <summary>
        /// Starts a new export thread on each press and returns at once. The thread reports its own
        /// errors, because exceptions thrown inside it do not reach this catch.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {

            try
            {
                Thread t = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveToXML));
                // The apartment state has to be set before Start. It cannot be changed once the
                // thread is running.
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
            }
            catch (Exception callaza_l_err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_l_err.Message);
            }

        }

        /// <summary>
        /// Chooses the export from the button pressed last, which is captured in
        /// ITEM_PRESSED_BeforeActionTRUE. While this thread runs, callaza_i_bThread blocks the form
        /// from closing. It is cleared in the finally block, even after a failure.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {

            try
            {
                // Set first in the thread so the close handler can see the export in progress.
                callaza_i_bThread = true;
                DataTable callaza_l_dtResult = null;
                DataSet callaza_l_dsIni = new DataSet();
                CALLAZA_Vykazy callaza_l_IniDPH = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // Passes the form's encoding setting to the generator before any export runs.
                callaza_l_IniDPH.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                string callaza_l_sTemplateDPH = "";

                switch (callaza_i_sButtonName)
                {
                    // The return itself uses the general constants select and the template in
                    // CALLAZA_ESAB. The two ledger statements below use the ledger template in
                    // CALLAZA_ESABE. The DataSet takes the XML schema from the schema directory,
                    // formed from prefix + template + extension.
                    case "CALLAZA_BXML":
                        callaza_l_dtResult = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);
                        callaza_l_sTemplateDPH = base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                        callaza_l_dsIni.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_l_sTemplateDPH + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                        callaza_l_IniDPH.CALLAZA_m_GenerujXMLFromDataSet(this, callaza_l_sTemplateDPH, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_l_dsIni, callaza_l_dtResult, false);
                        break;
                    case "CALLAZA_BEVDD":
                        // "D" and "O" are set here and replaced into copies of the ledger select,
                        // so the stored select keeps its placeholder. The same letter also goes to
                        // the generator.
                        string callaza_l_sTypKontroly = "D";
                        callaza_l_dtResult = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstantyDPHEVD.Replace("df_parameter1", callaza_l_sTypKontroly));
                        callaza_l_sTemplateDPH = base.CALLAZA_p_Items["CALLAZA_ESABE"].CALLAZA_p_Value;
                        callaza_l_dsIni.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_l_sTemplateDPH + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                        callaza_l_IniDPH.CALLAZA_m_GenerujXMLFromDataSet2(this, callaza_l_sTemplateDPH, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_l_dsIni, callaza_l_dtResult, false, callaza_l_sTypKontroly);
                        break;
                    case "CALLAZA_BEVDO":
                        callaza_l_sTypKontroly = "O";
                        callaza_l_dtResult = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstantyDPHEVD.Replace("df_parameter1", callaza_l_sTypKontroly));
                        callaza_l_sTemplateDPH = base.CALLAZA_p_Items["CALLAZA_ESABE"].CALLAZA_p_Value;
                        callaza_l_dsIni.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_l_sTemplateDPH + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                        callaza_l_IniDPH.CALLAZA_m_GenerujXMLFromDataSet2(this, callaza_l_sTemplateDPH, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_l_dsIni, callaza_l_dtResult, false, callaza_l_sTypKontroly);
                        break;
                }
            }
            catch (Exception callaza_l_err)
            {
                // Failures are shown in a message box with the cancel caption and are not
                // rethrown. A button name that matches no case exports nothing.
                base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_l_err.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");

            }
            finally
            {
                callaza_i_bThread = false;
            }

        }
        /// <summary>
        /// Fills one derived item that printing or export needs. For CALLAZA_ODPR and CALLAZA_HDPO,
        /// the value passed in is the return type from the calling form.
        /// </summary>
        private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
        {
            try
            {
                string callaza_l_sPom = "";

                switch (callaza_a_sNastavit)
                {
                    case "CALLAZA_EIC2":
                        // Label caption followed by the ID value, so a caption "CZ" with the ID
                        // "12345678" gives "CZ12345678".
                        base.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = base.CALLAZA_p_Items["CALLAZA_LIC"].CALLAZA_p_SboStaticText.Caption + base.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                        break;
                    case "CALLAZA_EDP2":
                        callaza_l_sPom = base.CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_ValueConverted;
                        // Reorders an eight-character YYYYMMDD value into DDMMYYYY. A shorter
                        // value makes Substring throw, and the catch rewraps the error.
                        base.CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = callaza_l_sPom.Substring(6, 2) + callaza_l_sPom.Substring(4, 2) + callaza_l_sPom.Substring(0, 4);
                        break;
                    // The code combines CALLAZA_ODPR with the CALLAZA_HDPO flag. ODPR "1" gives 1
                    // when the flag is not "Y" and 2 when it is "Y". ODPR "2" gives 3 or 4 in the
                    // same way. Any other ODPR value leaves ODPRR unchanged.
                    case "CALLAZA_ODPRR":
                        // Read once, so both branches compare CALLAZA_ODPR against the same flag
                        // value.
                        callaza_l_sPom = base.CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value;
                        if (callaza_l_sPom != "Y")
                        {
                            if (base.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
                                base.CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "1";
                            if (base.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                                base.CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "3";
                        }
                        else
                        {
                            if (base.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
                                base.CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "2";
                            if (base.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                                base.CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "4";
                        }
                        break;
                    case "CALLAZA_ODPR":
                    case "CALLAZA_HDPO":
                        // "B" and "O" set CALLAZA_ODPR to "1", and "D" and "E" set CALLAZA_ODPD to
                        // "1". "O" and "E" also set the CALLAZA_HDPO flag. Any other value changes
                        // nothing.
                        switch (callaza_a_sHodnota)
                        {
                            case "B":
                                base.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = "1";
                                break;
                            case "O":
                                base.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = "1";
                                base.CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = "Y";
                                break;
                            case "D":
                                base.CALLAZA_p_Items["CALLAZA_ODPD"].CALLAZA_p_Value = "1";
                                break;
                            case "E":
                                base.CALLAZA_p_Items["CALLAZA_ODPD"].CALLAZA_p_Value = "1";
                                base.CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = "Y";
                                break;
                        }
                        break;
                }

            }
            catch (Exception callaza_l_err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + callaza_l_err.Message);
            }

        }
        /// <summary>
        /// Sets to "0" every item whose UID starts with "CALLAZA_ER". The form stays frozen during
        /// the loop, and the finally block unfreezes it even if a value cannot be set.
        /// </summary>
        private void CALLAZA_m_VynulujUdaje()
        {
            try
            {
                base.CALLAZA_p_SboForm.Freeze(true);
                // The form stays frozen while every item is checked.
                foreach (CALLAZA_Item callaza_l_item in base.CALLAZA_p_Items)
                {
                    // An index of 0 means the UID starts with "CALLAZA_ER". Items that contain it
                    // only later are left as they are.
                    if (callaza_l_item.CALLAZA_p_ItemUID.IndexOf("CALLAZA_ER", 0) == 0)
                    {
                        // Sets the converted value directly. No formula chain runs here.
                        callaza_l_item.CALLAZA_p_ValueConverted = "0";
                    }
                }

            }
            catch (Exception callaza_l_err)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_VynulujUdaje :: " + callaza_l_err.Message);
            }
            finally
            {
                base.CALLAZA_p_SboForm.Freeze(false);
            }

        }

        #endregion



    }
}
