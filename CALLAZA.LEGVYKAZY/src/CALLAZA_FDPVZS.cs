/*
 * Builds statutory financial statements for an SAP Business One add-on form, either through a
 * stored procedure or through a Crystal Reports viewer, depending on the add-on's country code. At
 * load the form reads seven query texts from its XML SQL source, then fills its controls from
 * saved settings and presets. Combo, checkbox and option-button handlers record the user's choices
 * (template, period type, currency mode, partner-data option, file path) in private fields. The
 * generate button later reads those fields. For "CZ", the period dates and report parameters are
 * set, and a single-threaded-apartment thread shows the report. For other codes, the procedure's
 * result table is stored and an output form is opened with this instance as its parent. File
 * selection also runs on its own thread, and a shared flag blocks closing the form until that
 * thread finishes.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using System.Collections;
using System.Runtime.InteropServices;
using SAPbouiCOM;
using SAPbobsCOM;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;
using DataRow = System.Data.DataRow;


namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Each event override does its own handling first and then calls the base handler, so base
    /// processing always sees the field values this class has just updated.
    /// </summary>
    public class CALLAZA_FDPVZS: CALLAZA_Form
    {
        /// <summary>
        /// Both property getters below read through this reference, so it must be assigned before
        /// anything that uses CALLAZA_p_Bussiness.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Table returned by the stored procedure in the non-CZ path. It is null before the first
        /// generation and is overwritten with null when the procedure reports an error.
        /// </summary>
        private DataTable callaza_i_dtResultVZS;
        /// <summary>
        /// Mirrors the CALLAZA_HZAO checkbox through CALLAZA_m_HandleHZAO. The form load sets the
        /// box to "Y", so this starts as true once the form is shown.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie = false;
        /// <summary>
        /// Set together with callaza_i_bFiremnaMena by the currency checkbox handler. Both flags
        /// are true when CALLAZA_HFSM is checked.
        /// </summary>
        private bool callaza_i_bSystemovaMena = false;
        /// <summary>
        /// Changed only through the CALLAZA_p_AktualizaciaPovolena setter, which also refreshes the
        /// partner-data options. While false, options "2" and "3" stay out of the CALLAZA_CUPO
        /// combo.
        /// </summary>
        private bool callaza_i_bAktualizaciaPovolena = false;
        /// <summary>
        /// Period type passed to the stored procedure as an integer. It stays 0 until one of the
        /// three period option buttons is pressed.
        /// </summary>
        private int callaza_i_iTypOdDo = 0;
        /// <summary>
        /// Written by the file-dialog thread and read by the form-close handler on the UI thread.
        /// </summary>
        private bool callaza_i_bThread = false;
		
        /// <summary>
        /// Shared message buffer for the CZ path. CALLAZA_m_TestHodnot receives this field as its
        /// out argument, so writing either name changes the same storage.
        /// </summary>
        private string callaza_i_sErrMsg = String.Empty;

        /// <summary>
        /// Template name taken from CALLAZA_CSAB. It picks the stored procedure suffix, the report
        /// name, the parameter layout and which controls are visible.
        /// </summary>
        private string callaza_i_sTemplateVZS = "";
        /// <summary>
        /// Set to "2" at load through CALLAZA_m_HandleCPS. The combo is then hidden and disabled,
        /// so this value normally does not change afterwards.
        /// </summary>
        private string callaza_i_sStrana1 = "";
        /// <summary>
        /// Period bounds as concatenated strings. CALLAZA_m_SetObdobie clears and rebuilds them on
        /// each generation, so they are empty if parsing fails.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";

        /// <summary>
        /// Starts as true to match the CALLAZA_HFM checkbox, which the form load sets to "Y".
        /// </summary>
        private bool callaza_i_bFiremnaMena = true;
        /// <summary>
        /// Partner-data option value from CALLAZA_CUPO, for example "1", "2" or "3". It is reset to
        /// "1" when a template is chosen or an option is withdrawn.
        /// </summary>
        private string callaza_i_sUdajePO = "";
        /// <summary>
        /// Starting folder for the file dialog, used when the business layer returns no output
        /// directory.
        /// </summary>
        private string callaza_i_sInputDir = "";
        /// <summary>
        /// XML file path, set by the file dialog or by typing into CALLAZA_EFPO. It is cleared when
        /// any partner-data option other than "3" is selected.
        /// </summary>
        private string callaza_i_sFile = "";
        private string callaza_i_sPopisCUPO2 = "";
        private string callaza_i_sPopisCUPO3 = "";
        /// <summary>
        /// "R" or "T", sent as "_TypData@". The third period option does not change it, so it keeps
        /// its last value and starts empty.
        /// </summary>
        private string callaza_i_sTypDate = "";

        /// <summary>
        /// These four report fields are filled on the UI thread just before the print thread
        /// starts, and that thread only reads them. A second print started before the first reads
        /// them would overwrite them.
        /// </summary>
        private DataSet callaza_i_dsPopisy;
		private string callaza_i_sNameRpt = "";
		private string callaza_i_sLocation = "";
		private Hashtable callaza_i_htParams = new Hashtable();
        /// <summary>
        /// Cost-center code read from CALLAZA_CSTR at generation time. Only the
        /// "vykazZiStROPO2009sk_1" procedure receives it.
        /// </summary>
        private string callaza_i_sStredisko = "";
        /// <summary>
        /// Original value/description pairs of CALLAZA_CUZC. They are filled once at load, and only
        /// for "CZ".
        /// </summary>
        private Hashtable callaza_i_htCUZC = new Hashtable();

 
        /// <summary>
        /// Query texts loaded by index 0 to 6 from the form's SQL source. Several contain
        /// "callaza_parameter1"/"callaza_parameter2" placeholders that are replaced by escaped
        /// values before running.
        /// </summary>
        private string callaza_i_sSelectNastavenia = "";
        private string callaza_i_sSelectFormular = "";
        private string callaza_i_sSelectNastavenia2 = "";
        private string callaza_i_sSelectPopisy = "";
        private string callaza_i_sSelectPrednastavenia = "";
        private string callaza_i_sSelectPredloha = "";
        private string callaza_i_sSelectNastavenia3 = "";

        /// <summary>
        /// After the base constructor runs, the add-on reference is stored and then the queries are
        /// loaded. That order matters because query loading goes through CALLAZA_p_Bussiness, which
        /// needs the reference.
        /// </summary>
        public CALLAZA_FDPVZS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

			CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// Each index maps to one field. CALLAZA_m_LoadForm and the generate paths use these texts
        /// directly, so they must all be loaded before the form's load event.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            this.callaza_i_sSelectNastavenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 0);
            this.callaza_i_sSelectFormular = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            this.callaza_i_sSelectNastavenia2 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);

            this.callaza_i_sSelectPopisy = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            this.callaza_i_sSelectPrednastavenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            this.callaza_i_sSelectPredloha = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
            this.callaza_i_sSelectNastavenia3 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
        }

      
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Reads through the stored add-on on every access. It is not cached.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }
 
        public bool CALLAZA_p_Zaokruhlovanie
        {
            get { return callaza_i_bZaokruhlovanie; }
        }

        public string CALLAZA_p_TemplateVZS
        {
            get { return callaza_i_sTemplateVZS; }
        }

        public DataTable CALLAZA_p_ResultVZS
        {
            get { return callaza_i_dtResultVZS; }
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
        /// Any assignment, even of the same value, runs CALLAZA_m_NastavCUPO("1"), which adds or
        /// removes partner-data options "2" and "3" in the combo.
        /// </summary>
        public bool CALLAZA_p_AktualizaciaPovolena
        {
            get { return callaza_i_bAktualizaciaPovolena; }
            set 
            { 
                callaza_i_bAktualizaciaPovolena = value;
                this.CALLAZA_m_NastavCUPO("1");
            }
        }

        /// <summary>
        /// Read live from the checkbox item each time, not from a field.
        /// </summary>
        public string CALLAZA_p_AktualizaciaSumacnyRiadkov
        {
            get { return CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_Value; }
        }

        public string CALLAZA_p_UdajePO
        {
            get { return callaza_i_sUdajePO; }
        }

        public string CALLAZA_p_File
        {
            get { return callaza_i_sFile; }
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
        /// Joins the stored code and the description of the item currently selected in the combo,
        /// separated by one space. The code is the value read at the last generation, but the
        /// description is read at call time.
        /// </summary>
        public string CALLAZA_p_StrediskoPopis
        {
            get { return callaza_i_sStredisko + " " + CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox.Selected.Description; }
        }


        /// <summary>
        /// The form's own controls are set up before the base load event runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }



        /// <summary>
        /// The template combo reacts only when the selection actually changed. The other three
        /// combos re-run their handlers on every select event.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_CSAB":
                    if (pVal.ItemChanged)
                    {
                        this.CALLAZA_m_HandleCSAB(false);
                    }
                    break;
                case "CALLAZA_CPS":
                    this.CALLAZA_m_HandleCPS();
                    break;
                case "CALLAZA_CUPO":
                    this.CALLAZA_m_HandleCUPO(pVal);
                    break;
                case "CALLAZA_CM":
                    this.CALLAZA_m_HandleCM();
                    break;
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BGZ":
                    switch (CALLAZA_p_AddOn.CALLAZA_p_CLCEx)
                    {
                        case "CZ":
                            this.CALLAZA_m_GenerujVykazZSCryslatR(callaza_i_sTemplateVZS);
                            break;
                        default:
                            this.CALLAZA_m_GenerujZostavu(callaza_i_sTemplateVZS);
                            break;
                    }
                    break;
                case "CALLAZA_HZAO":
                    this.CALLAZA_m_HandleHZAO(pVal.ItemUID);
                    break;
                case "CALLAZA_HSM":
                case "CALLAZA_HFSM":
                    this.CALLAZA_m_HandleHSMaHSFM(pVal.ItemUID);
                    break;
                case "CALLAZA_BPASS":
                    this.CALLAZA_m_AktivujHeslo();
                    break;
                case "CALLAZA_BF":
                    this.CALLAZA_m_SetFile();
                    break;
                // Period type 1 is the year ("R"), 2 is the VAT period ("T"), and 3 has no date
                // type, so callaza_i_sTypDate keeps its previous value.
                case "CALLAZA_OUCT":
                    callaza_i_iTypOdDo = 1;
                    callaza_i_sTypDate = "R"; //Rok
                    break;
                case "CALLAZA_ODOK":
                    callaza_i_iTypOdDo = 2;
                    callaza_i_sTypDate = "T"; //Tvrtleti
                    break;
                case "CALLAZA_ODPH":
                    callaza_i_iTypOdDo = 3;
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Copies a typed path into the file field only when the edit box's content changed, so
            // leaving the box unchanged keeps a path chosen through the dialog.
            if (pVal.ItemChanged)
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_EFPO":
                        callaza_i_sFile = CALLAZA_p_Items["CALLAZA_EFPO"].CALLAZA_p_Value;
                        break;
                }
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }



        /// <summary>
        /// While the file-dialog thread is running, BubbleEvent is set to false, so the close is
        /// cancelled and the base close handler is skipped.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                if (callaza_i_bThread)
                    BubbleEvent = false;
            }
            catch { }

            if (BubbleEvent)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }



        /// <summary>
        /// The order of setup matters: settings first, then the currency and partner-data state,
        /// pane level, the default template, the page selector, and finally saved presets that may
        /// override earlier values. Any failure is rethrown with the form and method name prefixed,
        /// and the data supply is disposed on every path.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            CALLAZA_DataSupply dsSupply = null;
            try
            {
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The first settings query fills the form's bound items before any item values are
                // read below.
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectNastavenia);
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

                callaza_i_sInputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                // The form is put into update mode, and the checkbox defaults are set before their
                // handlers run, so the flags match the boxes.
                CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;
                CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
                CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = "Y";
                this.CALLAZA_m_HandleHZAO("CALLAZA_HZAO");
                // callaza_i_bAktualizaciaPovolena is still false here, so options "2" and "3" are
                // taken out of the partner-data combo and their descriptions cached.
                CALLAZA_m_NastavCUPO("1");

                // A blank entry is added first, so the cost-center combo can be left empty. Its
                // caption comes from the language resources.
                CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));

                int callaza_l_iPaneLevel = 0;
                switch (CALLAZA_p_AddOn.CALLAZA_p_CLCEx)
                {
                    case "CZ":
                        callaza_l_iPaneLevel = 2;
                        // The original level options are copied once at load. The QUAMEZO templates
                        // remove "H" and "S" from this combo, and this copy is what lets another
                        // template restore them.
                        foreach (ValidValue callaza_l_vv in CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues)
                        {
                            callaza_i_htCUZC.Add(callaza_l_vv.Value, callaza_l_vv.Description);
                        }
                        break;
                    default:
                        callaza_l_iPaneLevel = 1;

                        break;
                }

                // Pane 2 is for "CZ" and pane 1 for all other codes.
                CALLAZA_p_SboForm.PaneLevel = callaza_l_iPaneLevel;

                // Items not shown on the chosen pane lose their mandatory flag, so the
                // mandatory-item check before generation does not fail on hidden controls. For
                // example, with level 2, an item with FromPane 1 and ToPane 1 has ToPane below 2
                // and becomes optional.
                foreach (CALLAZA_Item callaza_item in CALLAZA_p_Items)
                {
                    if (callaza_item.CALLAZA_p_SboItem.FromPane > callaza_l_iPaneLevel || callaza_item.CALLAZA_p_SboItem.ToPane < callaza_l_iPaneLevel)
                        callaza_item.CALLAZA_p_Mandatory = false;
                }

                dsSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectNastavenia2);
                // A template is preselected only when the second settings query returns exactly
                // one row with a non-empty name. The empty catch leaves the combo unselected when
                // that name is not one of its values.
                if (dsSupply.CALLAZA_p_Rows.Count == 1)
                {
                    string callaza_l_sNazov = dsSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;
                    if (callaza_l_sNazov != "")
                    {
                        try
                        {
                            CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_SboComboBox.Select(callaza_l_sNazov, BoSearchKey.psk_ByValue);
                            // Called with true, so the CZ default branch skips re-enabling
                            // controls and rebuilding the CALLAZA_CUZC list.
                            this.CALLAZA_m_HandleCSAB(true);
                        }
                        catch { }
                    }
                }


                // The page selector is forced to "2" and copied into callaza_i_sStrana1, then
                // hidden with its label, so the user cannot change it.
                CALLAZA_p_Items["CALLAZA_CPS"].CALLAZA_p_Value = "2";    //Strana 1 + 2
                this.CALLAZA_m_HandleCPS();
                this.CALLAZA_m_SwitchItemEnable("CALLAZA_CPS", false);

                CALLAZA_p_Items["CALLAZA_CPS"].CALLAZA_p_SboItem.Visible = false;
                CALLAZA_p_Items["CALLAZA_LPS"].CALLAZA_p_SboItem.Visible = false;



                CALLAZA_p_Items["CALLAZA_CPOD"].CALLAZA_p_SboComboBox.Select("UZA", BoSearchKey.psk_ByValue);

                // Preset values apply only when exactly one row comes back. Each column name is
                // used as an item UID, and its value is written into that item, so the query's
                // column names must match items on this form.
                dsSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectPrednastavenia);
                if (dsSupply.CALLAZA_p_Rows.Count == 1)
                {
                    foreach (CALLAZA_Column callaza_l_cl in dsSupply.CALLAZA_p_Columns)
                    {
                        CALLAZA_p_Items[callaza_l_cl.CALLAZA_p_Name].CALLAZA_p_ValueConverted = callaza_l_cl.CALLAZA_p_Value;
                    }

                    // The preset may have changed CALLAZA_CM, so the currency and rate controls
                    // are brought in line with it.
                    this.CALLAZA_m_HandleCM();
                }

                // The language item is set to the add-on's country code after the presets, so a
                // preset cannot override it.
                CALLAZA_p_Items["CALLAZA_CJAZ"].CALLAZA_p_ValueConverted = CALLAZA_p_AddOn.CALLAZA_p_CLCEx;
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + e.Message);
            }
            finally
            {
                if (dsSupply != null)
                    dsSupply.Dispose();
            }
        }


        /// <summary>
        /// Builds a positional argument list for the procedure "sp_" + prefix + add-on code + "_" +
        /// template. Which arguments are included depends on the template, so the list must match
        /// that procedure's parameter order. The result table is returned, or null after showing
        /// the procedure's error text.
        /// </summary>
        private DataTable CALLAZA_m_GetValuesVykazZS(
            string callaza_a_sDatumOd,
            string callaza_a_sDatumDo,
            string callaza_a_sZaokruhleneNa,
            string callaza_a_sStrana1,
            string callaza_a_sUdajePO,
            string callaza_a_sTemplateVZS,
            int callaza_a_iTypOdDo,
            string callaza_a_sPredchObdobieRok,
            string callaza_a_sIgnorovanieUprav)
        {
            DataTable callaza_l_dtResult = null;
            string callaza_l_sError = String.Empty;
            try
            {
                // Example of the list for "vykazZiStROPO2009sk_1": from, to, rounding, partner
                // data, firm flag, system flag, period type, previous-period year, adjustments
                // flag, cost center, empty string, which is 11 entries. For "vykazZiSt2003sk_1" it
                // is from, to, rounding, page, partner data, period type, empty string, which is 7
                // entries.
                ArrayList callaza_l_AL_Del = new ArrayList();

                //datum od - do
                callaza_l_AL_Del.Add(callaza_a_sDatumOd);
                callaza_l_AL_Del.Add(callaza_a_sDatumDo);

                //zaokruhlene na
                callaza_l_AL_Del.Add(callaza_a_sZaokruhleneNa);


                //**STRANA1
                switch (callaza_a_sTemplateVZS)
                {
                    //len pri akruálnych výkazoch
                    case "vykazZiSt2003sk_1":
                    case "vykazZiSt2007sk_1":
                    case "vykazZiSt2009sk_1":
                    case "vykazZiStNUJ2006sk_1":
                    case "vykazZiStNUJ2008sk_1":
                    case "vykazZiStROPO2006sk_1":
                    case "vykazZiStROPO2007sk_1":
                    case "vykazZiStNUJ2008sk_4":
                        callaza_l_AL_Del.Add(callaza_a_sStrana1);
                        break;
                }

                //Praca s udajmi partnera
                callaza_l_AL_Del.Add(callaza_a_sUdajePO);


                //FM a SM
                if ((callaza_i_sTemplateVZS.IndexOf("vykazZiStNUJ") > -1) || (callaza_i_sTemplateVZS.IndexOf("vykazZiStROPO") > -1))
                {
                    if (callaza_i_bFiremnaMena)
                    {
                        callaza_l_AL_Del.Add("1");
                    }
                    else
                    {
                        callaza_l_AL_Del.Add("0"); 
                    }

                    if (callaza_i_bSystemovaMena)
                    {
                        callaza_l_AL_Del.Add("1");
                    }
                    else
                    {
                        callaza_l_AL_Del.Add("0");
                    }
                }

                //TYP OD - DO /01 - rok, 02 - j. vyania DPH, 03 - cin. obdobie z R7
                callaza_l_AL_Del.Add(callaza_a_iTypOdDo);


                //predchdne obdobie
                if (!callaza_a_sTemplateVZS.Equals("vykazZiSt2003sk_1")
                        & !callaza_a_sTemplateVZS.Equals("vykazZiStROPO2006sk_1")
                        & !callaza_a_sTemplateVZS.Equals("vykazZiStNUJ2006sk_1")
                        & !callaza_a_sTemplateVZS.Equals("vykazZiStNUJ2008sk_4")
                        & !callaza_a_sTemplateVZS.Equals("vykazZiStNUJ2009sk_4"))
                    callaza_l_AL_Del.Add(callaza_a_sPredchObdobieRok);

                //Použiť ryžné zápisy
                if (!callaza_a_sTemplateVZS.Equals("vykazZiSt2003sk_1")
                    & !callaza_a_sTemplateVZS.Equals("vykazZiStROPO2006sk_1")
                    & !callaza_a_sTemplateVZS.Equals("vykazZiStNUJ2006sk_1")
                    & !callaza_a_sTemplateVZS.Equals("vykazZiStROPO2007sk_1"))
                        callaza_l_AL_Del.Add(callaza_a_sIgnorovanieUprav);

                if (callaza_a_sTemplateVZS == "vykazZiStROPO2009sk_1")
                    callaza_l_AL_Del.Add(callaza_i_sStredisko);

                callaza_l_sError = "";
                // An empty string always goes last in the list.
                callaza_l_AL_Del.Add(callaza_l_sError);


                //SP
                CALLAZA_ResultSP resultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateVZS, callaza_l_AL_Del, false);
                // On error, a message box is shown and null is returned without throwing. The
                // caller still stores the null and opens the output form.
                if (!resultSP.CALLAZA_p_IsError)
                    callaza_l_dtResult = resultSP.CALLAZA_p_ResultTable;
                else
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(resultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesVykazZS :: " + e.Message);
            }

            return callaza_l_dtResult;
        }


        /// <summary>
        /// Runs the mandatory-item check, then the CALLAZA_CUZ check, then looks up the output form
        /// for the template. Each failure shows its message in a box instead of throwing. The
        /// status bar is cleared in finally on every path.
        /// </summary>
        private void CALLAZA_m_GenerujZostavu(string callaza_a_sTemplateVZS)
        {
            string callaza_l_sError = string.Empty;
            try
            {
                string callaza_l_sErrMsg = "";
                if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_l_sErrMsg))
                {
                    // For "vykazZiStROPO2006sk_1", short-circuit evaluation skips
                    // CALLAZA_m_TestCUZ. For "vykazZiStNUJ2006sk_1" the check still runs, but its
                    // failure is overridden by the last condition, so only the other templates are
                    // blocked by it.
                    if ((this.callaza_i_sTemplateVZS == "vykazZiStROPO2006sk_1") || this.CALLAZA_m_TestCUZ(out callaza_l_sErrMsg) || (this.callaza_i_sTemplateVZS == "vykazZiStNUJ2006sk_1"))
                    {
                        // The template name is escaped before being placed in the query text.
                        // Exactly one matching row is required, and its U_CALLAZA_FORM value names
                        // the output form to open.
                        callaza_l_sError = this.callaza_i_sSelectFormular.Replace("callaza_parameter1", CALLAZA_m_EscapeSql(this.callaza_i_sTemplateVZS));
                        CALLAZA_DataSupply callaza_l_dsSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_sError);

                        if (callaza_l_dsSupply.CALLAZA_p_Rows.Count == 1)
                        {
                            CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Error);

                            // The result is stored before the output form is created, so that form
                            // sees the new figures when it is built.
                            this.callaza_i_dtResultVZS = this.CALLAZA_m_GenerujVykazZS(callaza_a_sTemplateVZS);
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_l_dsSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value.ToString(), this);
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01"), 1, "", "", "");
                        }
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg, 1, "", "", "");
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg, 1, "", "", "");
                }

            }
            catch (Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GenerujZostavu :: " + e.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }


        private DataTable CALLAZA_m_GenerujVykazZS(string callaza_a_sTemplateVZS)
        {
            this.CALLAZA_m_SetObdobie();

            this.callaza_i_sStredisko = CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_Value;
			
            // The result is stored in callaza_i_dtResultVZS by the caller before the output form
            // is created, and that form gets this instance, so it can read the figures through
            // CALLAZA_p_ResultVZS.
            return this.CALLAZA_m_GetValuesVykazZS(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, 
                CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value, 
                this.callaza_i_sStrana1, 
                this.callaza_i_sUdajePO,
                callaza_a_sTemplateVZS,
                this.callaza_i_iTypOdDo,
                CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_ValueConverted,
				CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_ValueConverted);
        }


        /// <summary>
        /// The CZ path checks mandatory items and the currency rate, then fills the period, builds
        /// the report parameters, and hands display to a new thread. This method returns without
        /// waiting for the report.
        /// </summary>
        private void CALLAZA_m_GenerujVykazZSCryslatR(string callaza_a_sTemplateVysledovka)
        {
            try
            {
                if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_i_sErrMsg))
                {
                    if (this.CALLAZA_m_TestHodnot(out callaza_i_sErrMsg))
                    {
                        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Error);
						
                        this.CALLAZA_m_SetObdobie();

                        // A new table is built on each call and assigned to the shared field only
                        // after it is complete.
                        Hashtable callaza_l_htParams = new Hashtable();
                        // Templates starting with "QUAMEZO" use their own parameter set and no text
                        // DataSet. All other templates get the "_Name@" parameters and the
                        // description texts.
                        if (!callaza_a_sTemplateVysledovka.StartsWith("QUAMEZO"))
                        {                            
                            callaza_l_htParams.Add("_TypData@", callaza_i_sTypDate);
                            callaza_l_htParams.Add("_Dat_OD@", callaza_i_sDatumOd);
                            callaza_l_htParams.Add("_Dat_DO@", callaza_i_sDatumDo);

                            callaza_l_htParams.Add("_Uroven@", CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_Value);
                            callaza_l_htParams.Add("_TypMeny@", CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value);
                            callaza_l_htParams.Add("_CiziMena@CZK", CALLAZA_p_Items["CALLAZA_CKM"].CALLAZA_p_Value);
                            callaza_l_htParams.Add("_Kurz@", CALLAZA_p_Items["CALLAZA_EKUR"].CALLAZA_p_ValueConverted);
                            callaza_l_htParams.Add("_PocitatOD@", CALLAZA_p_Items["CALLAZA_CPOD"].CALLAZA_p_Value);
                            // Every value except the rate is passed as the raw item value. The
                            // rate uses the converted value.
                            callaza_l_htParams.Add("_Zpusob@", CALLAZA_p_Items["CALLAZA_CSV"].CALLAZA_p_Value); //POCZCT / POCPOD  / POCKON  /POCU

                            //texty
                            callaza_i_dsPopisy = CALLAZA_p_Bussiness.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + callaza_a_sTemplateVysledovka + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                            string callaza_l_sQuery = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA_m_EscapeSql(CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value));
                            callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter2", CALLAZA_m_EscapeSql(CALLAZA_p_Items["CALLAZA_CJAZ"].CALLAZA_p_Value));
                            DataTable callaza_l_dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sQuery);
                            // A text row is added only when the text query returns rows. With no
                            // rows, the texts table is left empty.
                            if (callaza_l_dt.Rows.Count > 0)
                            {
                                //inicializacne dst s empty riadkom
                                DataRow dr = callaza_i_dsPopisy.Tables["VysledovkaCZ_Texty"].NewRow();
                                //loopujem columns
                                foreach (DataColumn callaza_l_dc in callaza_i_dsPopisy.Tables["VysledovkaCZ_Texty"].Columns)
                                {
                                    //qlik vyber z mojho datatablu, kastujem na row
                                    foreach (DataRow callaza_l_r in callaza_l_dt.Select("U_CALLAZA_ITM='" + callaza_l_dc.ColumnName + "'"))
                                    {
                                        dr[callaza_l_dc.ColumnName] = callaza_l_r["U_CALLAZA_OBS"].ToString().Replace("|", "\r\n");
                                    }
                                }
                                callaza_i_dsPopisy.Tables["VysledovkaCZ_Texty"].Rows.Add(dr);
                            }

                            callaza_i_sNameRpt = callaza_a_sTemplateVysledovka;
                            callaza_i_sLocation = "Vysledovka";
                        }
                        else //AB Vysledovky
                        {
                            callaza_i_dsPopisy = null;
                            string callaza_l_sPre12M = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectPredloha.Replace("callaza_parameter1", CALLAZA_m_EscapeSql(callaza_a_sTemplateVysledovka)));
                            string callaza_l_sObject = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectNastavenia3);

                            callaza_l_htParams.Add("DatumOD", callaza_i_sDatumOd);
                            callaza_l_htParams.Add("DatumDO", callaza_i_sDatumDo);
                            // The parameter is false when the level combo holds "K" and true for
                            // every other value.
                            callaza_l_htParams.Add("Zaokrouhleni", (CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_Value == "K" ? 0 : 1) == 1);
                            callaza_l_htParams.Add("Vysledovka@", callaza_l_sPre12M);
                            callaza_l_htParams.Add("PredmetPodnikani", callaza_l_sObject);

                            // Spaces are removed for the report name. For example, "QUAMEZO
                            // VYSLEDOVKA CZ 2016" becomes "QUAMEZOVYSLEDOVKACZ2016".
                            callaza_i_sNameRpt = callaza_a_sTemplateVysledovka.Replace(" ", "");
                            callaza_i_sLocation = "Vysledovka";
                        }
                        this.callaza_i_htParams = callaza_l_htParams;

                        Thread callaza_l_thrTlac = new Thread(CALLAZA_m_ThreadTlac);

                        // Windows Forms components such as the Crystal viewer need a
                        // single-threaded apartment, so the thread is set to STA before it starts.
                        callaza_l_thrTlac.SetApartmentState(ApartmentState.STA);
                        callaza_l_thrTlac.Start();
                    }
                    else //vypis 
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }

            }
            catch (Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GenerujSuvahuCryslatR :: " + e.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal. For
        /// example, a'b becomes a''b. Null is passed through unchanged.
        /// </summary>
        private string CALLAZA_m_EscapeSql(string callaza_a_sValue)
        {
            if (callaza_a_sValue == null)
                return null;

            return callaza_a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Runs on the print thread and reads the report fields set just before the thread started.
        /// Errors are caught and shown here, because an unhandled exception on a separate thread
        /// would end the process.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                CALLAZA_ReportView callaza_l_rpt = new CALLAZA_ReportView(this.CALLAZA_p_AddOn);
                callaza_l_rpt.CALLAZA_m_ShowReport(callaza_i_sNameRpt, callaza_i_sLocation, this.callaza_i_htParams, callaza_i_dsPopisy, true, false);
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// The from-date is the "from" year and month plus "01". The to-date is the "to" year and
        /// month plus that month's day count. For example, a to-month of "02" in a leap year gives
        /// 29, so the string ends in "0229". Only the "to" year and month are parsed, so
        /// non-numeric values there throw, while the "from" values are joined as they are.
        /// </summary>
        private void CALLAZA_m_SetObdobie()
        {
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";

            try
            {
                int callaza_l_iPocetDni = DateTime.DaysInMonth(int.Parse(CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value), int.Parse(CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value));

                callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value + "01";
                callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value + callaza_l_iPocetDni;
            }
            catch (Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SetObdobie :: " + e.Message);
            }
        }


        /// <summary>
        /// Called with true from the form load and with false from the combo handler. Every call
        /// resets the partner-data option to "1" and then adjusts visible or locked controls for
        /// the chosen template and country code.
        /// </summary>
        private void CALLAZA_m_HandleCSAB(bool callaza_a_bLoad)
        {
            this.callaza_i_sTemplateVZS = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_ValueConverted = "1"; //doplnene Štruktúra údajov partnera
            this.callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;

            switch (CALLAZA_p_AddOn.CALLAZA_p_CLCEx)
            {
                case "SK":
                    // For "SK", CALLAZA_HBPOR, CALLAZA_HIU and the cost-center controls are shown
                    // exactly for the templates whose procedure receives those values in
                    // CALLAZA_m_GetValuesVykazZS.
                    switch (this.callaza_i_sTemplateVZS)
                    {
                        case "vykazZiSt2003sk_1":   //VzIu2
                        case "vykazZiStROPO2006sk_1":   //ROPO
                        case "vykazZiStNUJ2006sk_1":    //NUJ
                        case "vykazZiStNUJ2008sk_4":    //NUJ
                        case "vykazZiStNUJ2009sk_4":    //NUJ , dlhodobý majetok na sumárnych účtoch
                            CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_SboItem.Visible = false;
                            break;
                        default:
                            CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_SboItem.Visible = true;
                            break;
                    }

                    switch (this.callaza_i_sTemplateVZS)
                    {
                        case "vykazZiSt2003sk_1":
                        case "vykazZiStROPO2006sk_1":
                        case "vykazZiStNUJ2006sk_1":
                        case "vykazZiStROPO2007sk_1":
                            CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_SboItem.Visible = false;
                            break;
                        default:
                            CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_SboItem.Visible = true;
                            break;
                    }

                    //ak nie je ROPO -spravodske jednotky ...tak sklonScrollItemsUp
                    switch (this.callaza_i_sTemplateVZS)
                    {
                        case "vykazZiStROPO2009sk_1":
                            CALLAZA_p_Items["CALLAZA_LSTR"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboItem.Visible = true;
                            break;
                        default:
                            CALLAZA_p_Items["CALLAZA_LSTR"].CALLAZA_p_SboItem.Visible = false;
                            CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboItem.Visible = false;
                            break;
                    }
                    break;
                case "CZ":
                    switch (this.callaza_i_sTemplateVZS)
                    {
                        case "QUAMEZO VYSLEDOVKA CZ 2016":
                        case "QUAMEZO VYSLEDOVKA CZ 2018":
                            // QUAMEZO statements are fixed to the yearly period, firm currency and
                            // the "PRE-12M" method, so those controls are set and then locked.
                            CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_m_Click();
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_OUCT", false);
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_ODOK", false);
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_CPOD", false);

                            CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = "0";    //firemna mena
                            // The currency value is set to "0" and its handler called, which fills
                            // the local currency, zeroes the rate and locks both controls.
                            CALLAZA_m_HandleCM();
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_CM", false);
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_CJAZ", false);

                            CALLAZA_p_Items["CALLAZA_CSV"].CALLAZA_p_SboComboBox.Select("PRE-12M", BoSearchKey.psk_ByValue);  //Pre-2014
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_CSV", false);

                            // Each removal is wrapped separately, because the value may already be
                            // gone after an earlier QUAMEZO selection and Remove throws when it is
                            // absent.
                            try { CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues.Remove("H", BoSearchKey.psk_ByValue); }
                            catch { }
                            try { CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues.Remove("S", BoSearchKey.psk_ByValue); }
                            catch { }

                            CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.Select("T", BoSearchKey.psk_ByValue);
                            break;
                        default:
                            // At load nothing was locked yet, so re-enabling and rebuilding the
                            // list happen only when the user switches away from a template.
                            if (!callaza_a_bLoad)
                            {
                                this.CALLAZA_m_SwitchItemEnable("CALLAZA_OUCT", true);
                                this.CALLAZA_m_SwitchItemEnable("CALLAZA_ODOK", true);
                                this.CALLAZA_m_SwitchItemEnable("CALLAZA_CPOD", true);
                                this.CALLAZA_m_SwitchItemEnable("CALLAZA_CM", true);
                                this.CALLAZA_m_SwitchItemEnable("CALLAZA_CSV", true);
                                this.CALLAZA_m_SwitchItemEnable("CALLAZA_CJAZ", true);

                                // The values are removed from the last index down, so each removal
                                // does not shift the indexes still to be removed. They are then
                                // re-added from the Hashtable, whose order is not guaranteed, so
                                // the options may come back in a different order.
                                for (int idx = CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues.Count - 1; idx >= 0; idx--)
                                {
                                    CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues.Remove(idx, BoSearchKey.psk_Index);
                                }
                                foreach (DictionaryEntry callaza_l_de in callaza_i_htCUZC)
                                {
                                    CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_de.Key.ToString(), callaza_l_de.Value.ToString());
                                }
                                CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.Select("T", BoSearchKey.psk_ByValue);
                            }
                         

                            // Every non-QUAMEZO CZ template, including the one chosen at load,
                            // resets the method combo to "OBD-12M".
                            CALLAZA_p_Items["CALLAZA_CSV"].CALLAZA_p_SboComboBox.Select("OBD-12M", BoSearchKey.psk_ByValue);
                            break;
                    }
                    break;
            }
        }


        /// <summary>
        /// Copies the page selector's value into the field that the stored-procedure path sends for
        /// the templates that take it.
        /// </summary>
        private void CALLAZA_m_HandleCPS()
        {
            callaza_i_sStrana1 = CALLAZA_p_Items["CALLAZA_CPS"].CALLAZA_p_Value;
        }


        /// <summary>
        /// Any value other than "Y" turns the flag off.
        /// </summary>
        private void CALLAZA_m_HandleHZAO(string callaza_a_sItemUID)
        {
            if (CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
                this.callaza_i_bZaokruhlovanie = true;
            else
                this.callaza_i_bZaokruhlovanie = false;
        }


        /// <summary>
        /// The three currency checkboxes act as one choice. HSM checked means system currency only,
        /// and HFSM checked means both. Unchecking either one falls back to firm currency with HFM
        /// set to "Y". The partner-data options are then checked against the new flags.
        /// </summary>
        private void CALLAZA_m_HandleHSMaHSFM(string callaza_a_sItemUID)
        {
            switch (callaza_a_sItemUID)
            {
                case "CALLAZA_HSM":
                    if (CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
                    {
                        this.callaza_i_bSystemovaMena = true;
                        this.callaza_i_bFiremnaMena = false;

                        CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "N";
                        CALLAZA_p_Items["CALLAZA_HFSM"].CALLAZA_p_Value = "N";
                    }
                    else
                    {
                        this.callaza_i_bSystemovaMena = false;
                        this.callaza_i_bFiremnaMena = true;

                        CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
                        CALLAZA_p_Items["CALLAZA_HFSM"].CALLAZA_p_Value = "N";
                    }
                    break;
                case "CALLAZA_HFSM":
                    if (CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
                    {
                        this.callaza_i_bSystemovaMena = true;
                        this.callaza_i_bFiremnaMena = true;

                        CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "N";
                        CALLAZA_p_Items["CALLAZA_HSM"].CALLAZA_p_Value = "N";
                    }
                    else
                    {
                        this.callaza_i_bSystemovaMena = false;
                        this.callaza_i_bFiremnaMena = true;

                        CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
                        CALLAZA_p_Items["CALLAZA_HSM"].CALLAZA_p_Value = "N";
                    }
                    break;
            }

            this.CALLAZA_m_NastavCUPO("2");
        }


        /// <summary>
        /// Option "3" opens the file dialog on its own thread, so callaza_i_sFile is filled later.
        /// Any other option clears the file path at once. The option value is stored either way.
        /// </summary>
        private void CALLAZA_m_HandleCUPO(ItemEvent pVal)
        {
            if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value == "3")
            {
                CALLAZA_m_SetFile();
            }
            else
            {
                callaza_i_sFile = "";
            }

            this.callaza_i_sUdajePO = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
        }


        /// <summary>
        /// Foreign currency ("2") unlocks the currency and rate and makes them mandatory. "0" or
        /// "1" fills in the local or system currency from the company's admin data. Every value
        /// except "2" sets the rate to "0" and locks both controls, and values other than "0" and
        /// "1" leave the currency text unchanged.
        /// </summary>
        private void CALLAZA_m_HandleCM()
        {
            string callaza_l_sValue = CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value;

            if (callaza_l_sValue == "2")    //cudzia mena
            {
                CALLAZA_m_SwitchItemEnable("CALLAZA_CKM", true);
                CALLAZA_m_SwitchItemEnable("CALLAZA_EKUR", true);

                CALLAZA_p_Items["CALLAZA_CKM"].CALLAZA_p_Mandatory = true;
                CALLAZA_p_Items["CALLAZA_EKUR"].CALLAZA_p_Mandatory = true;
            }
            else
            {
                string callaza_l_sResult = "";
                switch (CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value)
                {
                    case "0":
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("LocalCurrency", ref callaza_l_sResult);
                       
                        CALLAZA_p_Items["CALLAZA_CKM"].CALLAZA_p_Value = callaza_l_sResult;
                        break;
                    case "1":
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("SystemCurrency", ref callaza_l_sResult);
                        CALLAZA_p_Items["CALLAZA_CKM"].CALLAZA_p_Value = callaza_l_sResult;
                        break;
                }

                CALLAZA_p_Items["CALLAZA_EKUR"].CALLAZA_p_ValueConverted = "0";

                CALLAZA_m_SwitchItemEnable("CALLAZA_CKM", false);
                CALLAZA_m_SwitchItemEnable("CALLAZA_EKUR", false);

                CALLAZA_p_Items["CALLAZA_CKM"].CALLAZA_p_Mandatory = false;
                CALLAZA_p_Items["CALLAZA_EKUR"].CALLAZA_p_Mandatory = false;
            }
        }


        /// <summary>
        /// Only starts the dialog thread and returns, so callers cannot rely on callaza_i_sFile
        /// being set right after this call.
        /// </summary>
        private void CALLAZA_m_SetFile()
        {
            try
            {
                Thread callaza_l_thrSetFile = new Thread(CALLAZA_m_ThreadSetFile);
                // The file dialog needs an STA thread, like the report viewer.
                callaza_l_thrSetFile.SetApartmentState(ApartmentState.STA);
                callaza_l_thrSetFile.Start();
            }
            catch (Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + e.Message);
            }
        }


        private void CALLAZA_m_ThreadSetFile()
        {
            string callaza_l_sOutputDirectory = string.Empty;
            try
            {
                // While the dialog thread runs, callaza_i_bThread is true, and the form-close
                // handler refuses to close the form. The finally block clears the flag on every
                // path, including errors.
                callaza_i_bThread = true;
                callaza_l_sOutputDirectory = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // With no output directory configured, the dialog opens in the reports directory.
                // With an existing directory, it opens there. Otherwise a message with the path in
                // place of %par1% is shown, and no dialog opens.
                if (callaza_l_sOutputDirectory.Equals(string.Empty))
                    this.callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.callaza_i_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                else
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutputDirectory))
                        this.callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sOutputDirectory, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                else                    
                    {                        
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputDirectory), 1, "", "", "");
                    }

                
                // The chosen path is written back to the edit box. If the dialog was not opened
                // because the directory was missing, the previous callaza_i_sFile value is
                // written.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EFPO", callaza_i_sFile);
            }
            catch (Exception e)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }


        private void CALLAZA_m_AktivujHeslo()
        {
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FPASSR", this);
        }

        /// <summary>
        /// Partner-data options "2" and "3" are taken out of the combo when not allowed, and their
        /// descriptions are cached in callaza_i_sPopisCUPO2/3. An empty cache means the option is
        /// currently in the combo; a non-empty cache means it was removed and can be added back.
        /// Event "1" follows a change in update permission, and event "2" follows a change to the
        /// currency checkboxes.
        /// </summary>
        private void CALLAZA_m_NastavCUPO(string callaza_a_sUdalost)
        {
            switch (callaza_a_sUdalost)
            {
                case "1":
                    if (callaza_i_bAktualizaciaPovolena == false)
                    {
                        // Updates are not allowed, so a current choice of "2" or "3" is moved to
                        // "1" before those options are removed.
                        if (callaza_i_sUdajePO == "2" || callaza_i_sUdajePO == "3")
                        {
                            CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
                            callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
                        }
                    }


                    if (callaza_i_bAktualizaciaPovolena == false)
                    {
                        if (callaza_i_sPopisCUPO2 == "")
                        {
                            callaza_i_sPopisCUPO2 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("2").Description;
                            CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("2", BoSearchKey.psk_ByValue);
                        }

                        if (callaza_i_sPopisCUPO3 == "")
                        {
                            callaza_i_sPopisCUPO3 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;
                            CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("3", BoSearchKey.psk_ByValue);
                        }
                    }


                    if (callaza_i_bAktualizaciaPovolena == true)
                    {
                        if (callaza_i_sPopisCUPO2 != "")
                        {
                            CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("2", callaza_i_sPopisCUPO2);
                            callaza_i_sPopisCUPO2 = "";
                        }

                        // Option "3" is restored only for firm currency without system currency.
                        // Otherwise it stays cached until event "2" finds the flags allow it.
                        if (callaza_i_sPopisCUPO3 != "" && callaza_i_bFiremnaMena == true && callaza_i_bSystemovaMena == false)
                        {
                            CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", callaza_i_sPopisCUPO3);
                            callaza_i_sPopisCUPO3 = "";
                        }
                    }
                    break;
                case "2":
                    //ak je zaskrtnuty SM tak vyber Aktualizovane podl, eur
                    if (callaza_i_bSystemovaMena == true && callaza_i_sUdajePO == "3")
                    {
                        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
                        callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
                    }

                    // While system currency is on, option "3" is removed, and its description is
                    // cached once.
                    if (callaza_i_bSystemovaMena == true && callaza_i_sPopisCUPO3 == "")
                    {
                        callaza_i_sPopisCUPO3 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;
                        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("3", BoSearchKey.psk_ByValue);
                    }

                    if (callaza_i_bFiremnaMena == true && callaza_i_bSystemovaMena == false && callaza_i_sPopisCUPO3 != "" && callaza_i_bAktualizaciaPovolena == true)
                    {
                        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", callaza_i_sPopisCUPO3);
                        callaza_i_sPopisCUPO3 = "";
                    }
                    break;
            }
        }

        /// <summary>
        /// Fails when CALLAZA_CUZ is empty. For four templates it also fails when the value is "3".
        /// The message comes from the language resources, and the message is empty on success.
        /// </summary>
        private bool CALLAZA_m_TestCUZ(out string callaza_a_sErrMessage)
        {
            callaza_a_sErrMessage = "";

            bool callaza_l_bResult = true;

            if (this.CALLAZA_p_Items["CALLAZA_CUZ"].CALLAZA_p_Value == "")
            {
                callaza_l_bResult = false;
                callaza_a_sErrMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_TestCUZ_01");
            }
            else
            {
                if ((this.callaza_i_sTemplateVZS == "vykazZiStNUJ2008sk_1") | (this.callaza_i_sTemplateVZS == "vykazZiStROPO2007sk_1") | (this.callaza_i_sTemplateVZS == "vykazZiStROPO2009sk_1")| (this.callaza_i_sTemplateVZS == "vykazZiStNUJ2009sk_1"))
                {
                    if (this.CALLAZA_p_Items["CALLAZA_CUZ"].CALLAZA_p_Value == "3")
                    {
                        callaza_l_bResult = false;
                        callaza_a_sErrMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_TestCUZ_02");
                    }
                }
            }

            return callaza_l_bResult;
        }


        /// <summary>
        /// Only foreign currency ("2") needs a check: the rate must parse to more than zero. All
        /// other currency values pass. The message is written to the field, which is the same
        /// storage as the out argument when called from the CZ path, with %par1% replaced by the
        /// rate label's caption.
        /// </summary>
        private bool CALLAZA_m_TestHodnot(out string callaza_a_sErrMsg)
        {
            bool callaza_l_bResult = false;
            callaza_a_sErrMsg = "";

            try
            {
                //kontrola povinne vyselektovanich poloziek DRUH CM / KURZ
                if (CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value == "2")    //cudzia mena
                {
                    if (CALLAZA_m_ParseDecimal(CALLAZA_p_Items["CALLAZA_EKUR"].CALLAZA_p_ValueConverted) > 0)
                    {
                        callaza_l_bResult = true;
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_TestHodnot_01");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_Items["CALLAZA_LKUR"].CALLAZA_p_SboStaticText.Caption);
                    }
                }
                else
                {
                    callaza_l_bResult = true;
                }

            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_TestHodnot :: " + e.Message);
            }

            return callaza_l_bResult;

        }
    }
}
