/*
 * Collects period, currency, rounding and template choices on a form and produces a report in one
 * of two ways, picked by the add-on's CLCEx value. For "SK", a stored procedure named after the
 * selected template fills callaza_i_dtResultSuvaha. A follow-up form, created with this form as
 * parent, can then read it through the public properties. For "CZ", a parameter table and an
 * optional text dataset are built and shown by a report viewer on its own STA thread. Event
 * handlers keep shared fields in step with the items, and generation reads those fields, so the
 * handlers must have run first.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;

using SAPbouiCOM;
using CrystalDecisions.Shared;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;
using DataSupply = CALLAZA.Base.DataSupply;


namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_FDPSUV : CALLAZA_Form
    {
        /// <summary>
        /// Add-on passed to the constructor; CALLAZA_p_AddOn returns it and CALLAZA_p_Bussiness
        /// reads its business object on every access.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Message buffer shared by several paths: the SQL client call, the mandatory-item test and
        /// CALLAZA_m_TestHodnot in the CZ path, and the file dialog thread all write it, and each
        /// shows it in a message box after writing.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// True only while CALLAZA_m_ThreadSetFile runs; its finally block sets it back to false
        /// even when the dialog throws.
        /// </summary>
        private bool callaza_i_bThread;
        /// <summary>
        /// Dataset handed to the report viewer in the CZ path: built from the template's schema
        /// file with at most one SuvahaCZ_Texty row for ordinary templates, and null for templates
        /// whose name starts with "QUAMEZO".
        /// </summary>
        private DataSet callaza_i_dsPopisy;
        /// <summary>
        /// Rows returned by the template's stored procedure in the SK path; null when the first
        /// call path reports an error, and readable by other forms through CALLAZA_p_ResultSuvaha.
        /// </summary>
        private DataTable callaza_i_dtResultSuvaha;

        /// <summary>
        /// Report name and location read by CALLAZA_m_ThreadTlac; both are set in
        /// CALLAZA_m_GenerujSuvahuCrystalR before the viewer thread starts, and the location is
        /// "Rozvaha" in both of its branches.
        /// </summary>
        private string callaza_i_sNameRpt = "";
        private string callaza_i_sLocation = "";
        /// <summary>
        /// Replaced by a freshly built table on each CZ print, so the viewer thread gets only the
        /// keys of the branch that ran.
        /// </summary>
        private Hashtable callaza_i_htParams = new Hashtable();
        /// <summary>
        /// Mirrors whether CALLAZA_HZAO holds "Y"; set only through CALLAZA_m_HandleHZAO and
        /// exposed through CALLAZA_p_Zaokruhlovanie.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie;
        /// <summary>
        /// Value of CALLAZA_CSAB at the last template change. In the SK path it ends the stored
        /// procedure name and decides which optional arguments are sent; in the CZ path it picks
        /// the report branch and the report name.
        /// </summary>
        private string callaza_i_sTemplateSuvaha = "";
        /// <summary>
        /// Set together with callaza_i_bFiremnaMena by CALLAZA_m_HandleHSMaHSFM, giving three
        /// reachable pairs: firm only, system only, or both; each flag becomes a "1" or "0" stored
        /// procedure argument.
        /// </summary>
        private bool callaza_i_bSystemovaMena;
        /// <summary>
        /// Period bounds built by CALLAZA_m_SetObdobie as year + month + day strings; they are
        /// cleared at its start, so a failed parse leaves both empty.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        /// <summary>
        /// Current CUPO value, kept in step by CALLAZA_m_HandleCSAB, CALLAZA_m_HandleCUPO and
        /// CALLAZA_m_NastavCUPO; it is the third stored procedure argument and stays "" until one
        /// of them runs.
        /// </summary>
        private string callaza_i_sUdajePO = "";
        /// <summary>
        /// Changed only through CALLAZA_p_AktualizaciaPovolena, whose setter recomputes which CUPO
        /// values are offered; it is false at load, so values "2" and "3" start removed.
        /// </summary>
        private bool callaza_i_bAktualizaciaPovolena;
        /// <summary>
        /// Start folder for the file dialog when no output directory is configured; filled from the
        /// add-on's reports directory during load.
        /// </summary>
        private string callaza_i_sInputDir = "";
        /// <summary>
        /// Path chosen in the file dialog or typed into CALLAZA_EFPO; cleared whenever CUPO is set
        /// to a value other than "3".
        /// </summary>
        private string callaza_i_sFile = "";


        /// <summary>
        /// Set to 1, 2 or 3 by the CALLAZA_OUCT, CALLAZA_ODOK and CALLAZA_ODPH buttons, and stays 0
        /// until one of them is pressed.
        /// </summary>
        private int callaza_i_iTypOdDo;
        /// <summary>
        /// Starts true so that, before HSM or HFSM is ever pressed, the stored procedure gets "1"
        /// for this flag and "0" for the system flag, which agrees with CALLAZA_HFM being set to
        /// "Y" at load.
        /// </summary>
        private bool callaza_i_bFiremnaMena = true;
        /// <summary>
        /// Descriptions of CUPO values "2" and "3" while those values are removed from the combo
        /// box. An empty string means the value is present, so CALLAZA_m_NastavCUPO uses these
        /// fields both to keep the text and to know whether a remove or an add is due.
        /// </summary>
        private string callaza_i_sPopisCUPO2 = "";
        private string callaza_i_sPopisCUPO3 = "";
        /// <summary>
        /// Date type sent as _TypData@ to ordinary CZ reports: "R" after CALLAZA_OUCT, "T" after
        /// CALLAZA_ODOK, and empty before either is pressed.
        /// </summary>
        private string callaza_i_sTypDate = "";
        /// <summary>
        /// Read from CALLAZA_HG when SK generation starts and set back to false in
        /// CALLAZA_m_GenerujSuvahu's finally block, so each print reads the check box again.
        /// </summary>
        private bool callaza_i_bGenerovatVPozadi;
        /// <summary>
        /// Re-read from the SQLClient module parameter on every stored procedure call; "1" selects
        /// the SQL client path and any other value selects the other runner.
        /// </summary>
        private bool callaza_i_bSQLClient;


        /// <summary>
        /// Name of the form opened after SK generation, read from U_CALLAZA_FORM for the chosen
        /// template. It is cleared before each lookup, so when no single row matches it stays empty
        /// until the next successful lookup.
        /// </summary>
        private string callaza_i_sFormSuvaha = "";

        /// <summary>
        /// Value-to-description copy of the CUZC combo, taken at load for CZ only;
        /// CALLAZA_m_HandleCSAB rebuilds the list from it after a QUAMEZO template removed entries.
        /// A Hashtable returns entries in hash order, so the rebuilt list can be ordered
        /// differently from the original.
        /// </summary>
        private Hashtable callaza_i_htCUZC = new Hashtable();

        /// <summary>
        /// Query texts loaded once in the constructor. Several hold the placeholders
        /// callaza_parameter1 or callaza_parameter2, which are replaced by text, with single quotes
        /// doubled, before the query runs.
        /// </summary>
        private string callaza_i_sSelectNastavenia = "";
        private string callaza_i_sSelectFormular = "";
        private string callaza_i_sSelectNastavenia2 = "";
        private string callaza_i_sSelectPopisy = "";
        private string callaza_i_sSelectPrednastavenia = "";
        private string callaza_i_sSelectPredloha = "";
        private string callaza_i_sSelectNastavenia3 = "";

        /// <summary>
        /// The base constructor runs first; then the add-on is stored and the form's queries are
        /// loaded.
        /// </summary>
        public CALLAZA_FDPSUV(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Must come before the query loading: CALLAZA_p_Bussiness dereferences this field, so
            // swapping the two lines would fail with a null reference.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            this.CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// The numeric index passed with each call is the only link between a query in the SQL
        /// source file and the field it fills, so indexes 0 to 6 must stay matched to these fields.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            this.callaza_i_sSelectNastavenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 0);
            this.callaza_i_sSelectFormular = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
            this.callaza_i_sSelectNastavenia2 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
            this.callaza_i_sSelectPopisy = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
            this.callaza_i_sSelectPrednastavenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
            this.callaza_i_sSelectPredloha = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 5);
            this.callaza_i_sSelectNastavenia3 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 6);
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        public DataTable CALLAZA_p_ResultSuvaha
        {
            get { return this.callaza_i_dtResultSuvaha; }
        }

        public string CALLAZA_p_TemplateSuvaha
        {
            get { return this.callaza_i_sTemplateSuvaha; }
        }

        public bool CALLAZA_p_Zaokruhlovanie
        {
            get { return this.callaza_i_bZaokruhlovanie; }
        }

        public string CALLAZA_p_UdajePO
        {
            get { return this.callaza_i_sUdajePO; }
        }

        public string CALLAZA_p_File
        {
            get { return this.callaza_i_sFile; }
        }

        public bool CALLAZA_p_SystemovaMena
        {
            get { return this.callaza_i_bSystemovaMena; }
        }

        public bool CALLAZA_p_FiremnaMena
        {
            get { return this.callaza_i_bFiremnaMena; }
        }

        public bool CALLAZA_p_AktualizaciaPovolena
        {
            get { return this.callaza_i_bAktualizaciaPovolena; }
            // Besides storing the flag, the setter reruns CALLAZA_m_NastavCUPO("1"), which adds
            // back or removes CUPO values "2" and "3" and may reset CUPO to "1".
            set
            {
                this.callaza_i_bAktualizaciaPovolena = value;
                this.CALLAZA_m_NastavCUPO("1");
            }
        }

        /// <summary>
        /// Reads CALLAZA_HSUMR from the form on each access rather than from a field, so it returns
        /// the item's value at the moment of reading.
        /// </summary>
        public string CALLAZA_p_AktualizaciaSumacnyRiadkov
        {
            get { return base.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_Value; }
        }

        public int CALLAZA_p_iTypOdDo
        {
            get { return this.callaza_i_iTypOdDo; }
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Form setup runs before the base load handler, so the items already hold their start
            // values when the base handler runs.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// CSAB is handled only when its value changed, while CUPO and CM are handled on every
        /// select; the base handler runs after the switch and gives BubbleEvent its value.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_CSAB":
                    if (pVal.ItemChanged)
                        this.CALLAZA_m_HandleCSAB(false);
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
                case "CALLAZA_BPRNT":
                    // Printing follows CLCEx: "SK" runs the stored procedure path, "CZ" the report
                    // viewer path, and any other value prints nothing.
                    switch (this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx)
                    {
                        case "SK":
                            this.CALLAZA_m_GenerujZostavu(this.callaza_i_sTemplateSuvaha);
                            break;
                        case "CZ":
                            this.CALLAZA_m_GenerujSuvahuCrystalR(this.callaza_i_sTemplateSuvaha);
                            break;
                    }
                    break;
                case "CALLAZA_BO":
                    this.CALLAZA_m_OpenForm();
                    break;
                case "CALLAZA_HZAO":
                    // Recomputes the rounding flag from the check box state after the press.
                    this.CALLAZA_m_HandleHZAO(pVal.ItemUID);
                    break;
                case "CALLAZA_BF":
                    this.CALLAZA_m_SetFile();
                    break;
                case "CALLAZA_HSM":
                case "CALLAZA_HFSM":
                    // Both currency check boxes share one handler, which also clears the other
                    // box.
                    this.CALLAZA_m_HandleHSMaHSFM(pVal.ItemUID);
                    break;
                case "CALLAZA_BPASS":
                    this.CALLAZA_m_AktivujHeslo();
                    break;
                case "CALLAZA_OUCT":
                    // callaza_i_iTypOdDo is passed to the stored procedure and callaza_i_sTypDate
                    // to the CZ report; ODPH sets only the first and keeps the previous date type.
                    this.callaza_i_iTypOdDo = 1;
                    this.callaza_i_sTypDate = "R";
                    break;
                case "CALLAZA_ODOK":
                    this.callaza_i_iTypOdDo = 2;
                    this.callaza_i_sTypDate = "T";
                    break;
                case "CALLAZA_ODPH":
                    this.callaza_i_iTypOdDo = 3;
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only a changed CALLAZA_EFPO updates callaza_i_sFile, so a typed path and a dialog
            // choice overwrite each other and the later one is kept.
            if (pVal.ItemChanged)
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_EFPO":
                        this.callaza_i_sFile = base.CALLAZA_p_Items["CALLAZA_EFPO"].CALLAZA_p_Value;
                        break;
                }
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Defaults to letting the close proceed; the base handler then decides, and it is not
            // called at all when the close is refused.
            BubbleEvent = true;
            // A file dialog thread sets callaza_i_bThread while it runs; closing the form then is
            // refused so the thread never writes into a form that is gone.
            try { if (this.callaza_i_bThread) BubbleEvent = false; }
            catch { }

            if (BubbleEvent)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #region ' Methods '


        /// <summary>
        /// Order matters here: items get the saved settings before any handler reads them, HZAO and
        /// CUPO state are set before the template handler runs, and the CUZC values are copied
        /// before CALLAZA_m_HandleCSAB can remove any. Any exception is rethrown with only its
        /// message, prefixed by form and method name.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            DataSupply.CALLAZA_DataSupply callaza_l_clsDataSupply = null;

            try
            {
                // All six toolbar icons are switched off for this form.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // Loads the settings query and writes its first row into the bound items.
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectNastavenia);
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

                this.callaza_i_sInputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                base.CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;

                // HFM and HZAO start at "Y"; HandleHZAO then sets callaza_i_bZaokruhlovanie to
                // true. The currency flags keep their defaults, firm true and system false, which
                // agree with HFM.
                base.CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
                base.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = "Y";
                this.CALLAZA_m_HandleHZAO("CALLAZA_HZAO");
                // At load, updating is not allowed and callaza_i_sUdajePO is still "", so this
                // only removes CUPO values "2" and "3" and stores their descriptions.
                this.CALLAZA_m_NastavCUPO("1");

                // CZ uses pane 2, and every other CLCEx value uses pane 1.
                int callaza_l_iPanelForm = 0;
                switch (this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx)
                {
                    case "CZ":
                        callaza_l_iPanelForm = 2;
                        // The full CUZC list is kept only for CZ, because HandleCSAB removes
                        // entries for the QUAMEZO templates and rebuilds the list from this copy.
                        foreach (SAPbouiCOM.ValidValue callaza_l_sboValidValue in base.CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues)
                            this.callaza_i_htCUZC.Add(callaza_l_sboValidValue.Value, callaza_l_sboValidValue.Description);
                        break;
                    default:
                        callaza_l_iPanelForm = 1;
                        break;
                }
                base.CALLAZA_p_SboForm.PaneLevel = callaza_l_iPanelForm;

                // Items whose pane range excludes the shown pane stop being mandatory, so the
                // mandatory check before printing does not demand fields that are not on the shown
                // pane. Example on SK (pane 1): an item with FromPane 2 and ToPane 2 gives 2 > 1
                // and loses the flag.
                foreach (CALLAZA_Item callaza_l_clsItem in base.CALLAZA_p_Items)
                {
                    if (callaza_l_clsItem.CALLAZA_p_SboItem.FromPane > callaza_l_iPanelForm ||
                        callaza_l_clsItem.CALLAZA_p_SboItem.ToPane < callaza_l_iPanelForm)
                    {
                        callaza_l_clsItem.CALLAZA_p_Mandatory = false;
                    }
                }


                //Posledne sablony
                callaza_l_clsDataSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectNastavenia2);
                // The last used template is restored only when the query returns exactly one row
                // with a non-empty name. HandleCSAB runs with load set, so on CZ the default
                // branch leaves enable states and the CUZC list alone. A name missing from the
                // combo makes Select throw; the exception is ignored and callaza_i_sTemplateSuvaha
                // stays empty.
                if (callaza_l_clsDataSupply.CALLAZA_p_Rows.Count == 1)
                {
                    string callaza_l_sNazovSablony = callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;

                    if (!callaza_l_sNazovSablony.Equals(""))
                    {
                        try
                        {
                            base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_SboComboBox.Select(callaza_l_sNazovSablony, BoSearchKey.psk_ByValue);
                            this.CALLAZA_m_HandleCSAB(true);
                        }
                        catch { }
                    }
                }

                // CPS is set to "2", disabled and hidden together with its label; its value still
                // reaches the stored procedure as the page argument for the templates that take
                // one.
                base.CALLAZA_p_Items["CALLAZA_CPS"].CALLAZA_p_Value = "2";
                base.CALLAZA_m_SwitchItemEnable("CALLAZA_CPS", false);
                base.CALLAZA_p_Items["CALLAZA_CPS"].CALLAZA_p_SboItem.Visible = false;
                base.CALLAZA_p_Items["CALLAZA_LPS"].CALLAZA_p_SboItem.Visible = false;

                // CPOD starts at "UZA", and the presets below may overwrite it.
                base.CALLAZA_p_Items["CALLAZA_CPOD"].CALLAZA_p_SboComboBox.Select("UZA", BoSearchKey.psk_ByValue);

                //Predchadzajuce obdobie
                callaza_l_clsDataSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectPrednastavenia);
                // Presets: each column of the single row is written to the item whose UID equals
                // the column name, so the query's column names must match item UIDs. HandleCM then
                // updates the currency items for the CM value just loaded.
                if (callaza_l_clsDataSupply.CALLAZA_p_Rows.Count == 1)
                {
                    foreach (DataSupply.CALLAZA_Column callaza_l_clsColumn in callaza_l_clsDataSupply.CALLAZA_p_Columns)
                        base.CALLAZA_p_Items[callaza_l_clsColumn.CALLAZA_p_Name].CALLAZA_p_ValueConverted = callaza_l_clsColumn.CALLAZA_p_Value;

                    CALLAZA_m_HandleCM();
                }

                // The language item follows CLCEx; its value later fills callaza_parameter2 of the
                // text query in the CZ print.
                base.CALLAZA_p_Items["CALLAZA_CJAZ"].CALLAZA_p_ValueConverted = this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx;

                // Presses CALLAZA_OUCT last, after all other items are set.
                base.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_m_Click();
            }
            catch (Exception ex) { throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message); }
            finally { if (callaza_l_clsDataSupply != null) callaza_l_clsDataSupply.Dispose(); }
        }

        /// <summary>
        /// Nacita data suvahy
        /// </summary>
        /// <param name="callaza_a_iTypOdDo"> 1 =   ktory den(netyka sa suvahy 2003, NUJ, suvahy ROPO 2006) / 2 = kt.den tohto roka(suvaha 2003) / 3 = kt.den predchadzajuceho roka(suvaha 2003)</param>
        /// <param name="callaza_a_sPredchObdobieRok"> (0 = predch.obdobie za rok pri suvaha 2007, suvaha 2009, NUJ 2008)  / 1 = predchadzajuce obdobie za est mesaca(pri vsetkych suvahach okrem suvahy 2003, NUJ 2006, ROPO 2006 a ROPO 2007</param>
        /// <param name="callaza_a_sIgnorovanieUprav"> False = ignorovat upravy(pri vsetkych suvahach okrem suvahy 2003, NUJ 2006, ROPO 2006 a ROPO 2007)/ True = neignorovat upravy(NUJ2008, suvaha 2009</param>
        private DataTable CALLAZA_m_GetValuesSuvaha(string callaza_a_sDatumOdRRRMMDD, string callaza_a_sDatumDoRRRMMDD,
            string callaza_a_sUdajePO, string callaza_a_sZaukruhleneNa,
            string callaza_a_sStrana, string callaza_a_sTemplateSuvaha,
            int callaza_a_iTypOdDo, string callaza_a_sPredchObdobieRok, string callaza_a_sIgnorovanieUprav)
        {
            DataTable callaza_l_dtDataTable = null;
            string callaza_l_sErrMsg = string.Empty;

            try
            {
                // Arguments are positional and must match each procedure's signature. Dates, the
                // CUPO value and rounding come first, then optional arguments chosen by template,
                // then a trailing empty string. Counts: suvaha2003sk_1 gets 9, suvahaROPO2007sk_1
                // gets 10, suvaha2009sk_1 gets 11, and a name absent from all three lists gets 10
                // (no page, but prior period and adjustments).
                ArrayList callaza_l_alParametre = new ArrayList();
                callaza_l_alParametre.Add(callaza_a_sDatumOdRRRMMDD);
                callaza_l_alParametre.Add(callaza_a_sDatumDoRRRMMDD);
                callaza_l_alParametre.Add(callaza_a_sUdajePO);
                callaza_l_alParametre.Add(callaza_a_sZaukruhleneNa);
                switch (callaza_a_sTemplateSuvaha)
                {
                    case "suvaha2003sk_1":
                    case "suvahaNUJ2006sk_1":
                    case "suvahaROPO2006sk_1":
                    case "suvahaROPO2007sk_1":
                    case "suvaha2007sk_1":
                    case "suvahaNUJ2008sk_1":
                    case "suvaha2009sk_1":
                        callaza_l_alParametre.Add(callaza_a_sStrana);
                        break;
                }
                // The currency flags are sent as "1" or "0" strings, while the date type after
                // them is added as an int.
                if (this.callaza_i_bFiremnaMena)
                    callaza_l_alParametre.Add("1");
                else
                    callaza_l_alParametre.Add("0");
                if (this.callaza_i_bSystemovaMena)
                    callaza_l_alParametre.Add("1");
                else
                    callaza_l_alParametre.Add("0");
                callaza_l_alParametre.Add(callaza_a_iTypOdDo);
                // The prior-period argument is left out for the same three templates that hide
                // CALLAZA_HBPOR in CALLAZA_m_HandleCSAB. The | operators evaluate all three Equals
                // calls, which gives the same result as ||.
                if (!(callaza_a_sTemplateSuvaha.Equals("suvaha2003sk_1") |
            callaza_a_sTemplateSuvaha.Equals("suvahaROPO2006sk_1") |
            callaza_a_sTemplateSuvaha.Equals("suvahaNUJ2006sk_1")))
                    callaza_l_alParametre.Add(callaza_a_sPredchObdobieRok);

                // The adjustments argument is left out for the same four templates that hide
                // CALLAZA_HIU in CALLAZA_m_HandleCSAB.
                if (!(callaza_a_sTemplateSuvaha.Equals("suvaha2003sk_1") |
            callaza_a_sTemplateSuvaha.Equals("suvahaROPO2006sk_1") |
            callaza_a_sTemplateSuvaha.Equals("suvahaNUJ2006sk_1") |
             callaza_a_sTemplateSuvaha.Equals("suvahaROPO2007sk_1")))
                    callaza_l_alParametre.Add(callaza_a_sIgnorovanieUprav);

                callaza_l_sErrMsg = "" + "";
                callaza_l_alParametre.Add(callaza_l_sErrMsg);

                this.callaza_i_bSQLClient = (this.CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1" ? true : false);

                if (!this.callaza_i_bSQLClient)
                {
                    DateTime callaza_l_dtBeginTime = DateTime.Now;
                    // The procedure name is "sp_" + namespace prefix + add-on code + "_" +
                    // template, so each template needs its own procedure; for suvaha2009sk_1 the
                    // name ends in "_suvaha2009sk_1".
                    CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_l_clsResult = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_"
                        + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_"
                        + callaza_a_sTemplateSuvaha, callaza_l_alParametre, false);
                    DateTime callaza_l_dtEndTime = DateTime.Now;

                    // On error the message is shown and the method returns null, which the caller
                    // stores in callaza_i_dtResultSuvaha.
                    if (!callaza_l_clsResult.CALLAZA_p_IsError)
                        callaza_l_dtDataTable = callaza_l_clsResult.CALLAZA_p_ResultTable;
                    else
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
                else
                {
                    DateTime callaza_l_dtBeginTime = DateTime.Now;
                    // On this path a returned table is kept even when an error message is also
                    // shown.
                    callaza_l_dtDataTable = this.CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP("sp_"
                        + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_"
                        + callaza_a_sTemplateSuvaha, callaza_l_alParametre, out this.callaza_i_sErrMsg, false);
                    // The SQL client path fills callaza_i_sErrMsg as shared form state instead of
                    // using a local variable.
                    if (this.callaza_i_sErrMsg != "")
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    DateTime callaza_l_dtEndTime = DateTime.Now;
                }
            }
            catch (Exception ex) { throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesSuvaha :: " + ex.Message); }

            // Null when the first runner reported an error; otherwise it is whatever the chosen
            // runner returned.
            return callaza_l_dtDataTable;
        }


        /// <summary>
        /// The template comes from callaza_i_sTemplateSuvaha. After the mandatory check, the
        /// template's follow-up form name is looked up. With exactly one row, generation runs on a
        /// background STA thread when CALLAZA_HG is "Y", or runs inline and then opens that form.
        /// Zero or several rows show message 01, and a failed mandatory check shows the message the
        /// check returned.
        /// </summary>
        private void CALLAZA_m_GenerujZostavu(string callaza_a_sTemplateSuvaha)
        {
            string callaza_l_sSelectFormatForm = string.Empty;

            try
            {
                string sMsg = "";
                if (base.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out sMsg))
                {
                    // Single quotes in the template name are doubled before it is placed into the
                    // query text in place of callaza_parameter1.
                    callaza_l_sSelectFormatForm = this.callaza_i_sSelectFormular.Replace("callaza_parameter1", this.callaza_i_sTemplateSuvaha.Replace("'", "''"));
                    DataSupply.CALLAZA_DataSupply callaza_l_clsFormatSelect = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_sSelectFormatForm);

                    this.callaza_i_sFormSuvaha = "";
                    if (callaza_l_clsFormatSelect.CALLAZA_p_Rows.Count == 1)
                    {
                        this.callaza_i_sFormSuvaha = callaza_l_clsFormatSelect.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value.ToString();

                        // The status message is shown before generation starts, and the finally
                        // block clears it on every outcome.
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(
                          CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName,
                          "CALLAZA_m_GenerujZostavu_02"), BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);

                        this.callaza_i_bGenerovatVPozadi = (base.CALLAZA_p_Items["CALLAZA_HG"].CALLAZA_p_Value == "Y" ? true : false);

                        if (this.callaza_i_bGenerovatVPozadi)
                        {
                            this.CALLAZA_m_GenerujSuvahu0();
                        }
                        else
                        {
                            // CALLAZA_BO is disabled before the inline run. The follow-up form is
                            // created only after callaza_i_dtResultSuvaha holds the new rows, and
                            // this form is passed as its parent.
                            base.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                            this.CALLAZA_m_GenerujSuvahu();
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm(this.callaza_i_sFormSuvaha, this);
                        }
                    }
                    else
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01"),
                          1, "", "", "");
                }
                else
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMsg, 1, "", "", "");
            }
            catch (Exception ex) { throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GenerujZostavu :: " + ex.Message); }
            finally { this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None); }
        }



        /// <summary>
        /// Reopens the follow-up form found by the last lookup in CALLAZA_m_GenerujZostavu, without
        /// running the procedure again.
        /// </summary>
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm(this.callaza_i_sFormSuvaha, this);
            }
            catch (Exception ex) { throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + ex.Message); }
        }

        /// <summary>
        /// Starts generation on a new STA thread and returns at once; callaza_i_bGenerovatVPozadi
        /// stays true until that thread's finally block resets it.
        /// </summary>
        private void CALLAZA_m_GenerujSuvahu0()
        {
            try
            {
                Thread callaza_l_Thread = new Thread(new ThreadStart(this.CALLAZA_m_GenerujSuvahu));
                callaza_l_Thread.SetApartmentState(ApartmentState.STA);
                callaza_l_Thread.Start();
            }
            catch (Exception ex) { throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GenerujSuvahu0 :: " + ex.Message); }
        }

        private void CALLAZA_m_GenerujSuvahu()
        {
            // The flag is copied first because the finally block resets the field; the copy
            // decides both the button handling and the error handling for this run.
            bool callaza_l_bGenerovatVPozadi = this.callaza_i_bGenerovatVPozadi;

            try
            {
                if (callaza_l_bGenerovatVPozadi)
                {
                    // In background mode both buttons are disabled during the run, re-enabled
                    // after a successful call, and a message box follows.
                    base.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
                    base.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                }

                // The dates are rebuilt from the period combos on every run, so changes made since
                // the last run are picked up.
                this.CALLAZA_m_SetObdobie();

                // Rounding comes from CALLAZA_HZAO's raw value, prior period and adjustments from
                // the converted values of HBPOR and HIU, and the page from the hidden CPS item.
                this.callaza_i_dtResultSuvaha = this.CALLAZA_m_GetValuesSuvaha(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo,
                    this.callaza_i_sUdajePO, base.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value,
                  base.CALLAZA_p_Items["CALLAZA_CPS"].CALLAZA_p_Value, this.callaza_i_sTemplateSuvaha, this.callaza_i_iTypOdDo,
                  base.CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_ValueConverted,
                  base.CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_ValueConverted);

                if (callaza_l_bGenerovatVPozadi)
                {
                    base.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = true;
                    base.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = true;

                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                      this.CALLAZA_p_FormName, "CALLAZA_m_GenerujSuvahu_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                }
            }
            catch (Exception ex)
            {
                // In background mode, an exception whose message contains "Invalid Form" is passed
                // to CALLAZA_m_FormNull with this form instead of being shown. In inline mode, and
                // for any other message, a message box shows it.
                if (ex.Message.IndexOf("Invalid Form") >= 0 && callaza_l_bGenerovatVPozadi)
                    this.CALLAZA_p_Bussiness.CALLAZA_m_FormNull(base.CALLAZA_p_SboForm);
                else
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_GenerujSuvahu: " + ex.Message, 1, "", "", "");
            }
            finally
            {
                // Reset here so the next print reads CALLAZA_HG again, even after an exception.
                this.callaza_i_bGenerovatVPozadi = false;
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// CZ print: after the mandatory and rate checks it sets the period, builds the report
        /// parameters and the optional text dataset for the template, stores them in fields, and
        /// starts the report viewer on its own STA thread. A failed check shows callaza_i_sErrMsg
        /// in a message box.
        /// </summary>
        private void CALLAZA_m_GenerujSuvahuCrystalR(string callaza_a_sTemplateSuvaha)
        {
            try
            {
                if (base.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out this.callaza_i_sErrMsg))
                {
                    // TestHodnot fills callaza_i_sErrMsg itself, so the out argument is that same
                    // field and the message below reads it.
                    if (this.CALLAZA_m_TestHodnot(out this.callaza_i_sErrMsg))
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(
                           CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName,
                           "CALLAZA_m_GenerujZostavu_02"), BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);

                        this.CALLAZA_m_SetObdobie();

                        Hashtable callaza_l_htParams = new Hashtable();

                        // Templates whose name starts with "QUAMEZO" take a different set of report
                        // parameters and no text dataset; all others take the "_Name@" parameters
                        // and the SuvahaCZ_Texty texts.
                        if (!callaza_a_sTemplateSuvaha.StartsWith("QUAMEZO"))
                        {
                            callaza_l_htParams.Add("_TypData@", this.callaza_i_sTypDate);
                            callaza_l_htParams.Add("_Dat_OD@", this.callaza_i_sDatumOd);
                            callaza_l_htParams.Add("_Dat_DO@", this.callaza_i_sDatumDo);
                            callaza_l_htParams.Add("_Uroven@", base.CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_Value);

                            callaza_l_htParams.Add("_TypMeny@", base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value);
                            callaza_l_htParams.Add("_CiziMena@CZK", base.CALLAZA_p_Items["CALLAZA_CKM"].CALLAZA_p_Value);
                            // The rate is the only value here taken in converted form; the others
                            // are the raw item strings.
                            callaza_l_htParams.Add("_Kurz@", base.CALLAZA_p_Items["CALLAZA_EKUR"].CALLAZA_p_ValueConverted);

                            callaza_l_htParams.Add("_PocitatOD@", base.CALLAZA_p_Items["CALLAZA_CPOD"].CALLAZA_p_Value);
                            callaza_l_htParams.Add("_Zpusob@", base.CALLAZA_p_Items["CALLAZA_CSV"].CALLAZA_p_Value);

                            // The schema file path is the schema directory + template name +
                            // schema extension, so each non-QUAMEZO template needs its own schema
                            // file.
                            this.callaza_i_dsPopisy = this.CALLAZA_p_Bussiness.CALLAZA_m_CreateDataSetFromXSDSchema(this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath
                                + callaza_a_sTemplateSuvaha + this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                            // callaza_parameter1 takes the CSAB value and callaza_parameter2 the
                            // CJAZ value, each with single quotes doubled.
                            string callaza_l_sSelectPopisy = this.callaza_i_sSelectPopisy.Replace("callaza_parameter1", base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value.Replace("'", "''"));
                            callaza_l_sSelectPopisy = callaza_l_sSelectPopisy.Replace("callaza_parameter2", base.CALLAZA_p_Items["CALLAZA_CJAZ"].CALLAZA_p_Value.Replace("'", "''"));

                            DataTable callaza_l_dtPopisy = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectPopisy);

                            // When the query returns no rows, no row is added to SuvahaCZ_Texty.
                            if (callaza_l_dtPopisy.Rows.Count > 0)
                            {
                                // One row is built: each column of SuvahaCZ_Texty is filled from
                                // the U_CALLAZA_OBS of the query row whose U_CALLAZA_ITM equals
                                // the column name, and "|" becomes a line break. Columns with no
                                // match stay DBNull; if several rows match, the last one wins.
                                DataRow callaza_l_drRow = this.callaza_i_dsPopisy.Tables["SuvahaCZ_Texty"].NewRow();
                                foreach (DataColumn callaza_l_dcColumn in this.callaza_i_dsPopisy.Tables["SuvahaCZ_Texty"].Columns)
                                {
                                    foreach (DataRow callaza_l_drRowTmp in callaza_l_dtPopisy.Select("U_CALLAZA_ITM='" + callaza_l_dcColumn.ColumnName + "'"))
                                        callaza_l_drRow[callaza_l_dcColumn.ColumnName] = callaza_l_drRowTmp["U_CALLAZA_OBS"].ToString().Replace("|", "\r\n");
                                }
                                this.callaza_i_dsPopisy.Tables["SuvahaCZ_Texty"].Rows.Add(callaza_l_drRow);
                            }

                            this.callaza_i_sNameRpt = callaza_a_sTemplateSuvaha;
                            this.callaza_i_sLocation = "Rozvaha";
                        }
                        else if (callaza_a_sTemplateSuvaha.StartsWith("QUAMEZO"))
                        {
                            // This branch sends no text dataset, so a dataset from an earlier
                            // ordinary print is not reused.
                            this.callaza_i_dsPopisy = null;

                            // The template query gets the template name in callaza_parameter1 with
                            // quotes doubled; only the first value of each query's result is used.
                            string callaza_l_sRozvahaVykaz = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectPredloha.Replace("callaza_parameter1", callaza_a_sTemplateSuvaha.Replace("'", "''")));
                            string callaza_l_sPredmetPodnikania = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectNastavenia3);

                            callaza_l_htParams.Add("DatumOD", this.callaza_i_sDatumOd);
                            callaza_l_htParams.Add("DatumDO", this.callaza_i_sDatumDo);
                            // Zaokrouhleni is false when CUZC is "K" and true for any other level;
                            // it is passed as a bool, unlike the string values of the other
                            // branch.
                            callaza_l_htParams.Add("Zaokrouhleni", (base.CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_Value == "K" ? false : true));
                            callaza_l_htParams.Add("Rozvaha@", callaza_l_sRozvahaVykaz);
                            callaza_l_htParams.Add("PredmetPodnikani", callaza_l_sPredmetPodnikania);
                            // Spaces are removed from the report name, so "QUAMEZO ROZVAHA CZ 2016"
                            // opens report "AB1AROZVAHACZ2016". callaza_i_sLocation is set on
                            // every run, as in the other branch.
                            this.callaza_i_sNameRpt = callaza_a_sTemplateSuvaha.Replace(" ", "");
                            this.callaza_i_sLocation = "Rozvaha";
                        }

                        // Stored before the thread starts, because CALLAZA_m_ThreadTlac reads the
                        // fields instead of taking arguments.
                        this.callaza_i_htParams = callaza_l_htParams;

                        Thread callaza_l_Thread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadTlac));
                        callaza_l_Thread.SetApartmentState(ApartmentState.STA);
                        callaza_l_Thread.Start();
                    }
                    else
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
            }
            catch (Exception ex) { throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GenerujSuvahuCrystalR :: " + ex.Message); }
            finally { this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None); }
        }



        /// <summary>
        /// Runs on the viewer thread started by the CZ print and reads report name, location,
        /// parameters and dataset from the fields. Its errors go to a message box, because nothing
        /// on this thread catches them.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                CALLAZA_ReportView callaza_l_clsForm = new CALLAZA_ReportView(this.CALLAZA_p_AddOn);
                callaza_l_clsForm.CALLAZA_m_ShowReport(this.callaza_i_sNameRpt, this.callaza_i_sLocation, this.callaza_i_htParams, this.callaza_i_dsPopisy, true, false);
            }
            catch (Exception ex) { this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message, 1, "", "", ""); }
        }

        private void CALLAZA_m_HandleCSAB(bool callaza_a_bLoad)
        {
            // A template change always resets CUPO to "1" and copies the item's value into
            // callaza_i_sUdajePO.
            this.callaza_i_sTemplateSuvaha = base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;

            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_ValueConverted = "1";
            this.callaza_i_sUdajePO = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;

            switch (this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx)
            {
                // For SK only visibility changes. These lists mirror CALLAZA_m_GetValuesSuvaha:
                // HBPOR is hidden exactly for the templates that get no prior-period argument, and
                // HIU for those that get no adjustments argument.
                case "SK":
                    //Bilancne suvahy

                    switch (this.callaza_i_sTemplateSuvaha)
                    {
                        case "suvaha2003sk_1":
                        case "suvahaROPO2006sk_1":
                        case "suvahaNUJ2006sk_1":
                            base.CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_SboItem.Visible = false;
                            break;
                        default:
                            base.CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_SboItem.Visible = true;
                            break;
                    }

                    switch (this.callaza_i_sTemplateSuvaha)
                    {
                        case "suvaha2003sk_1":
                        case "suvahaROPO2006sk_1":
                        case "suvahaNUJ2006sk_1":
                        case "suvahaROPO2007sk_1":
                            base.CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_SboItem.Visible = false;
                            break;
                        default:
                            base.CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_SboItem.Visible = true;
                            break;
                    }
                    break;
                case "CZ":
                    //Bilancne vykazi

                    switch (this.callaza_i_sTemplateSuvaha)
                    {
                        case "QUAMEZO ROZVAHA CZ 2016":
                        case "QUAMEZO ROZVAHA CZ 2018":
                            // The QUAMEZO templates fix the date type to 1 / "R", the local currency,
                            // PRE-12M and the language, and allow only rounding levels other than
                            // H and S.
                            base.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_m_Click();
                            base.CALLAZA_m_SwitchItemEnable("CALLAZA_OUCT", false);
                            base.CALLAZA_m_SwitchItemEnable("CALLAZA_ODOK", false);

                            base.CALLAZA_m_SwitchItemEnable("CALLAZA_CPOD", false);
                            // CM is set to "0" before HandleCM, so CKM receives the local
                            // currency, the rate becomes "0", and both items are disabled.
                            base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = "0";
                            this.CALLAZA_m_HandleCM();
                            base.CALLAZA_m_SwitchItemEnable("CALLAZA_CM", false);
                            base.CALLAZA_p_Items["CALLAZA_CSV"].CALLAZA_p_SboComboBox.Select("PRE-12M", BoSearchKey.psk_ByValue);
                            base.CALLAZA_m_SwitchItemEnable("CALLAZA_CSV", false);

                            base.CALLAZA_m_SwitchItemEnable("CALLAZA_CJAZ", false);

                            // The removals sit in try blocks because H or S may already be gone
                            // after an earlier QUAMEZO selection.
                            try { base.CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues.Remove("H", BoSearchKey.psk_ByValue); }
                            catch { }
                            try { base.CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues.Remove("S", BoSearchKey.psk_ByValue); }
                            catch { }

                            // "T" is selected after the removals and is not one of the removed
                            // values.
                            base.CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.Select("T", BoSearchKey.psk_ByValue);
                            break;
                        default:
                            // At load this block is skipped, so enable states and the CUZC list
                            // stay as the form defines them; on a user change it undoes the
                            // QUAMEZO restrictions.
                            if (!callaza_a_bLoad)
                            {
                                base.CALLAZA_m_SwitchItemEnable("CALLAZA_OUCT", true);
                                base.CALLAZA_m_SwitchItemEnable("CALLAZA_ODOK", true);

                                base.CALLAZA_m_SwitchItemEnable("CALLAZA_CPOD", true);
                                base.CALLAZA_m_SwitchItemEnable("CALLAZA_CM", true);
                                base.CALLAZA_m_SwitchItemEnable("CALLAZA_CSV", true);

                                base.CALLAZA_m_SwitchItemEnable("CALLAZA_CJAZ", true);

                                // Values are removed from the last index down, so the indexes
                                // still to be removed stay valid while the list shrinks.
                                for (int callaza_l_iIndex = base.CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues.Count - 1; callaza_l_iIndex >= 0; callaza_l_iIndex--)
                                    base.CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues.Remove(callaza_l_iIndex, BoSearchKey.psk_Index);

                                // The list is rebuilt from the copy taken at load, which brings H
                                // and S back.
                                foreach (DictionaryEntry callaza_l_deEntry in this.callaza_i_htCUZC)
                                    base.CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_deEntry.Key.ToString(), callaza_l_deEntry.Value.ToString());

                                base.CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.Select("T", BoSearchKey.psk_ByValue);
                            }

                            // Every non-QUAMEZO CZ template gets OBD-12M, both at load and on a
                            // user change.
                            base.CALLAZA_p_Items["CALLAZA_CSV"].CALLAZA_p_SboComboBox.Select("OBD-12M", BoSearchKey.psk_ByValue);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Example: to-month "02" in a leap to-year gives 29, so DatumDo is the to-year + "02" +
        /// "29", while DatumOd always ends in "01". The items are concatenated as they hold their
        /// values, so the result has eight digits only with four-digit years and two-digit months.
        /// A non-numeric or out-of-range end year or month throws and is rethrown with the method
        /// name.
        /// </summary>
        private void CALLAZA_m_SetObdobie()
        {
            this.callaza_i_sDatumOd = "";
            this.callaza_i_sDatumDo = "";

            try
            {
                int callaza_l_iPocetDnov = DateTime.DaysInMonth(int.Parse(base.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value), int.Parse(base.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value));
                this.callaza_i_sDatumOd = base.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value + base.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value + "01";
                this.callaza_i_sDatumDo = base.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value + base.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value + callaza_l_iPocetDnov.ToString();
            }
            catch (Exception ex) { throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SetObdobie :: " + ex.Message); }
        }
        /// <summary>
        /// Any value other than "Y", including an empty one, clears the flag.
        /// </summary>
        private void CALLAZA_m_HandleHZAO(string callaza_a_sItemUID)
        {
            if (base.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
                this.callaza_i_bZaokruhlovanie = true;
            else
                this.callaza_i_bZaokruhlovanie = false;
        }

        /// <summary>
        /// Value "3" opens the file dialog on its own thread, so callaza_i_sFile is set later by
        /// that thread; any other value clears the file. The CUPO value is stored in both cases.
        /// </summary>
        private void CALLAZA_m_HandleCUPO(SAPbouiCOM.ItemEvent pVal)
        {
            if (base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value == "3")
                this.CALLAZA_m_SetFile();
            else
                this.callaza_i_sFile = "";

            this.callaza_i_sUdajePO = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
        }

        /// <summary>
        /// CM "2" lets the user enter currency and rate and makes both mandatory. Otherwise both
        /// are disabled and optional and the rate is set to "0". For "0" or "1", the local or
        /// system currency from CALLAZA_m_GetAdminInfo is written into CKM; any other value leaves
        /// CKM unchanged.
        /// </summary>
        private void CALLAZA_m_HandleCM()
        {
            if (base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value == "2")
            {
                base.CALLAZA_m_SwitchItemEnable("CALLAZA_CKM", true);
                base.CALLAZA_m_SwitchItemEnable("CALLAZA_EKUR", true);
                base.CALLAZA_p_Items["CALLAZA_CKM"].CALLAZA_p_Mandatory = true;
                base.CALLAZA_p_Items["CALLAZA_EKUR"].CALLAZA_p_Mandatory = true;
            }
            else
            {
                string sCurrency = "";
                switch (base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value)
                {
                    case "0":
                        this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("LocalCurrency", ref sCurrency);
                        base.CALLAZA_p_Items["CALLAZA_CKM"].CALLAZA_p_Value = sCurrency;
                        break;
                    case "1":
                        this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("SystemCurrency", ref sCurrency);
                        base.CALLAZA_p_Items["CALLAZA_CKM"].CALLAZA_p_Value = sCurrency;
                        break;
                }

                // A zero rate passes CALLAZA_m_TestHodnot, because the rate is checked only when
                // CM is "2".
                base.CALLAZA_p_Items["CALLAZA_EKUR"].CALLAZA_p_ValueConverted = "0";

                base.CALLAZA_m_SwitchItemEnable("CALLAZA_CKM", false);
                base.CALLAZA_m_SwitchItemEnable("CALLAZA_EKUR", false);
                base.CALLAZA_p_Items["CALLAZA_CKM"].CALLAZA_p_Mandatory = false;
                base.CALLAZA_p_Items["CALLAZA_EKUR"].CALLAZA_p_Mandatory = false;
            }
        }

        /// <summary>
        /// The dialog runs on its own STA thread; while it is open, callaza_i_bThread makes the
        /// form refuse to close.
        /// </summary>
        private void CALLAZA_m_SetFile()
        {
            try
            {
                Thread callaza_l_Thread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSetFile));
                callaza_l_Thread.SetApartmentState(ApartmentState.STA);
                callaza_l_Thread.Start();
            }
            catch (Exception ex) { throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + ex.Message); }
        }

        /// <summary>
        /// Folder choice: with no output directory configured, the dialog opens in
        /// callaza_i_sInputDir; with one that exists, it opens there; with a missing one, a message
        /// names the folder and no dialog appears. In every case the current callaza_i_sFile is
        /// then written into CALLAZA_EFPO, so after the message the item shows the previous path.
        /// </summary>
        private void CALLAZA_m_ThreadSetFile()
        {
            try
            {
                this.callaza_i_bThread = true;
                string sOutputDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (sOutputDir.Equals(string.Empty))
                {
                    this.callaza_i_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.callaza_i_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                        "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sOutputDir))
                        this.callaza_i_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sOutputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                            "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                          "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", sOutputDir),
                          1, "", "", "");
                    }
                }

                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EFPO", this.callaza_i_sFile);
            }
            catch (Exception ex) { this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", ""); }
            finally { this.callaza_i_bThread = false; }
        }

        /// <summary>
        /// Resulting pairs: HSM checked gives system only, HFSM checked gives both, and either
        /// unchecked gives firm only; HFM is "Y" only in the firm-only case. The other check box is
        /// set to "N", so at most one of the two stays checked. The CUPO choices are then
        /// recomputed with event "2".
        /// </summary>
        private void CALLAZA_m_HandleHSMaHSFM(string callaza_a_sItemUID)
        {
            switch (callaza_a_sItemUID)
            {
                case "CALLAZA_HSM":
                    if (base.CALLAZA_p_Items["CALLAZA_HSM"].CALLAZA_p_Value == "Y")
                    {
                        this.callaza_i_bSystemovaMena = true;
                        this.callaza_i_bFiremnaMena = false;
                        base.CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "N";
                    }
                    else
                    {
                        this.callaza_i_bSystemovaMena = false;
                        this.callaza_i_bFiremnaMena = true;
                        base.CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
                    }
                    base.CALLAZA_p_Items["CALLAZA_HFSM"].CALLAZA_p_Value = "N";
                    break;
                case "CALLAZA_HFSM":
                    if (base.CALLAZA_p_Items["CALLAZA_HFSM"].CALLAZA_p_Value == "Y")
                    {
                        this.callaza_i_bSystemovaMena = true;
                        this.callaza_i_bFiremnaMena = true;
                        base.CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "N";
                    }
                    else
                    {
                        this.callaza_i_bSystemovaMena = false;
                        this.callaza_i_bFiremnaMena = true;
                        base.CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
                    }
                    base.CALLAZA_p_Items["CALLAZA_HSM"].CALLAZA_p_Value = "N";
                    break;
            }

            this.CALLAZA_m_NastavCUPO("2");
        }

        /// <summary>
        /// Opens form CALLAZA_FPASSR with this form as parent.
        /// </summary>
        private void CALLAZA_m_AktivujHeslo()
        {
            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FPASSR", this);
        }

        /// <summary>
        /// Event "1" comes from load and from the updating setter and follows the updating flag;
        /// event "2" comes from the currency check boxes and follows the currency flags. Values "2"
        /// and "3" are removed only after their descriptions are saved and added back only from the
        /// saved text, so each value is kept either in the combo or in its field.
        /// </summary>
        private void CALLAZA_m_NastavCUPO(string callaza_a_sUdalost)
        {
            switch (callaza_a_sUdalost)
            {
                // Trace with updating off and CUPO "3": CUPO is reset to "1", then "2" and "3" are
                // removed if present. With updating on, "2" returns, and "3" returns only when
                // firm currency is on and system currency is off.
                case "1":
                    if (!this.callaza_i_bAktualizaciaPovolena)
                    {
                        if (this.callaza_i_sUdajePO == "2" ||
                          this.callaza_i_sUdajePO == "3")
                        {
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
                            this.callaza_i_sUdajePO = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
                        }
                    }

                    if (!this.callaza_i_bAktualizaciaPovolena)
                    {
                        if (this.callaza_i_sPopisCUPO2 == "")
                        {
                            this.callaza_i_sPopisCUPO2 = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("2").Description;
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("2", BoSearchKey.psk_ByValue);
                        }
                        if (this.callaza_i_sPopisCUPO3 == "")
                        {
                            this.callaza_i_sPopisCUPO3 = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("3", BoSearchKey.psk_ByValue);
                        }
                    }

                    if (this.callaza_i_bAktualizaciaPovolena)
                    {
                        if (this.callaza_i_sPopisCUPO2 != "")
                        {
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("2", this.callaza_i_sPopisCUPO2);
                            this.callaza_i_sPopisCUPO2 = "";
                        }

                        if (this.callaza_i_sPopisCUPO3 != "" && this.callaza_i_bFiremnaMena && !this.callaza_i_bSystemovaMena)
                        {
                            base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", this.callaza_i_sPopisCUPO3);
                            this.callaza_i_sPopisCUPO3 = "";
                        }
                    }
                    break;
                // Trace: checking HSM while CUPO is "3" resets CUPO to "1" and removes "3".
                // Unchecking it makes the flags firm-only, and "3" then returns only if updating
                // is allowed.
                case "2":
                    if (this.callaza_i_bSystemovaMena && this.callaza_i_sUdajePO == "3")
                    {
                        base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
                        this.callaza_i_sUdajePO = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
                    }

                    if (this.callaza_i_bSystemovaMena && this.callaza_i_sPopisCUPO3 == "")
                    {
                        this.callaza_i_sPopisCUPO3 = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;
                        base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("3", BoSearchKey.psk_ByValue);
                    }

                    if (this.callaza_i_bFiremnaMena && !this.callaza_i_bSystemovaMena && this.callaza_i_sPopisCUPO3 != "" && this.callaza_i_bAktualizaciaPovolena)
                    {
                        base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", this.callaza_i_sPopisCUPO3);
                        this.callaza_i_sPopisCUPO3 = "";
                    }
                    break;
            }
        }

        /// <summary>
        /// Vykoná kontrolu hodnôt pre formulár
        /// </summary>
        private bool CALLAZA_m_TestHodnot(out string callaza_a_sErrMsg)
        {
            // Only CM "2" needs a check: the rate parsed from EKUR must be above zero. Example: a
            // rate of "0" returns false, and the message has the CALLAZA_LKUR caption in place of
            // %par1%. The message is written to the field itself; the out parameter is only
            // cleared at entry.
            bool callaza_l_bRetVal = false;
            callaza_a_sErrMsg = "";

            // A parsing failure is rethrown with the form and method name, so the caller's catch
            // wraps it once more.
            try
            {
                if (base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value == "2")
                {
                    if (base.CALLAZA_m_ParseDecimal(base.CALLAZA_p_Items["CALLAZA_EKUR"].CALLAZA_p_ValueConverted) > decimal.Zero)
                        callaza_l_bRetVal = true;
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                            this.CALLAZA_p_FormName, "CALLAZA_m_TestHodnot_01");
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", base.CALLAZA_p_Items["CALLAZA_LKUR"].CALLAZA_p_SboStaticText.Caption);
                    }
                }
                else
                    callaza_l_bRetVal = true;
            }
            catch (Exception ex) { throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_TestHodnot :: " + ex.Message); }

            return callaza_l_bRetVal;
        }
        #endregion // Methods
    }
}
