/*
 * Runs an SAPbouiCOM form, opened from a CALLAZA_FDPSUV parent, that shows one result row across
 * eight panes, recalculates dependent cells when a value is edited, and prints, saves or loads
 * that row. On load, CALLAZA_m_LoadForm copies header values and the parent's first result row
 * into the form items. It also decides which cells are visible, enabled and how wide, and fills a
 * hashtable of page-one values and a table of row captions. Edits flow through the validate and
 * combo handlers into the shared DataRow or the hashtable. Numeric edits also start
 * CALLAZA_m_PrepocetHodnot, which walks rule tables loaded from a stored procedure. The print,
 * save and load buttons then hand that DataRow, hashtable and caption table to the report classes,
 * or refill them from a file.
 */
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Derives from CALLAZA_Form and overrides its load, press, validate and combo hooks. Every
    /// override here ends by calling the base version, so the base handling still runs and the
    /// BubbleEvent out value is assigned by it.
    /// </summary>
    public class CALLAZA_FDSUVRP : CALLAZA.Base.Form.CALLAZA_Form
    {
        //Premenne formulara
        protected CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Set only when the parent object is a CALLAZA_FDPSUV and null otherwise; with null,
        /// CALLAZA_m_LoadForm skips all of its setup, so items, hashtable and result row stay
        /// empty.
        /// </summary>
        protected CALLAZA_FDPSUV callaza_i_clsFDPSUV;
        /// <summary>
        /// Page-one values keyed by item UID, filled in CALLAZA_m_LoadForm and updated by the
        /// validate and combo handlers; the whole table goes to the print class. Keys are added
        /// with Hashtable.Add, so filling it a second time throws ArgumentException on the first
        /// repeated key, which limits CALLAZA_m_LoadForm to one run per form instance.
        /// </summary>
        protected Hashtable callaza_i_htPrvaStrana = new Hashtable();
        /// <summary>
        /// The template folder and the report output folder are read from the add-on in
        /// CALLAZA_m_LoadForm and passed unchanged to both xml saves through CALLAZA_Vykazy.
        /// </summary>
        protected string callaza_i_TemplateDir = "";
        protected string callaza_i_OutputDir = "";
        //Premenne stranecka
        protected DataRow callaza_i_drResultSuvaha;
        /// <summary>
        /// Full rule table from the stored procedure. The code reads column 2 as the output row
        /// name, column 3 as the sign "+" or "-", and columns 4, 5 and 6 as input row names to
        /// which a column suffix is appended to form an item UID.
        /// </summary>
        protected DataTable callaza_i_dtValuesPSU;
        /// <summary>
        /// One row per run of equal values in column 2 of the rule table; CALLAZA_m_LoadForm uses
        /// it to decide which result cells may be enabled for editing.
        /// </summary>
        protected DataTable callaza_i_dtDistinctPSU;
        /// <summary>
        /// Rules whose ItemINAkt1 is not empty; they feed the sums for value columns 1, 3, 4, 7 and
        /// 8.
        /// </summary>
        protected DataTable callaza_i_dtValuesAkt1;
        /// <summary>
        /// Rules whose ItemINAkt2 is not empty; read only when value column 2 is recalculated.
        /// </summary>
        protected DataTable callaza_i_dtValuesAkt2;
        /// <summary>
        /// Rules whose ItemINPas5 is not empty; they feed the page-one columns 5, 6, 9 and a, and
        /// alone drive the passes started by edits in those columns.
        /// </summary>
        protected DataTable callaza_i_dtValuesPas5;
        /// <summary>
        /// Row captions for the printout, one per Riadok value, filled in CALLAZA_m_LoadForm from
        /// label captions.
        /// </summary>
        protected DataTable callaza_i_dtPopisy;
        /// <summary>
        /// True once CALLAZA_m_GetValuesPSU has loaded the rule tables; it stays false after a
        /// stored-procedure error, so the next recalculation tries the load again.
        /// </summary>
        protected bool callaza_i_bValuesPSU = false;
        /// <summary>
        /// Copied from the parent in CALLAZA_m_LoadForm; while false, printing needs a confirmation
        /// and several items and buttons are disabled.
        /// </summary>
        protected bool callaza_i_bZaokruhlovanie = false;
        //Premenne procedur
        protected string callaza_i_sErrMsg = string.Empty;

        #region Konstruktor

        /// <summary>
        /// Stores the add-on, tries to pick up the parent form and builds the empty caption table.
        /// No form item is touched here; that waits for the load event.
        /// </summary>
        public CALLAZA_FDSUVRP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            //Prepojenie premennej na AddOn
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            //Overenie, ci je mozne nastavit premennu predchadzajuceho formulara
            CALLAZA_m_SettingParentForms();
            //Nastavenie premenného formulara
            callaza_i_dtPopisy = new DataTable("Popisy");
            callaza_i_dtPopisy.Columns.Add("Riadok", typeof(string));
            callaza_i_dtPopisy.Columns.Add("Popis", typeof(string));
            // The primary key on Riadok makes Rows.Add throw a ConstraintException when a second
            // row with the same Riadok value is added.
            callaza_i_dtPopisy.PrimaryKey = new DataColumn[] { callaza_i_dtPopisy.Columns["Riadok"] };
        }

        /// <summary>
        /// Matches the parent by its full type name string rather than by a type test, so only that
        /// exact class qualifies and a subclass would not; without a match the field keeps null.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (base.CALLAZA_p_ParentObject != null && base.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV")
            {
                callaza_i_clsFDPSUV = (CALLAZA_FDPSUV)base.CALLAZA_p_ParentObject;
            }
        }

        #endregion

        #region Property this form

        /// <summary>
        /// Exposes the add-on instance given to the constructor.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Reads the business object from the add-on on each access; nothing is cached here.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// The parent form, or null when the form was opened from anything else; most methods reach
        /// the parent's flags and items through this property.
        /// </summary>
        public CALLAZA_FDPSUV CALLAZA_p_ParentFormFDPSUV
        {
            get
            {
                return callaza_i_clsFDPSUV;
            }
        }

        #endregion

        #region Nastavovacy formulara

        /// <summary>
        /// The form's own setup runs first and the base load handling afterwards;
        /// CALLAZA_m_LoadForm rethrows any exception, so a failed setup also skips the base call.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();          
            base.CALLAZA_m_FormLoadEvent();
        }

        #endregion

        #region Udalosti formularu

        /// <summary>
        /// Handles tab clicks before the SBO acts on them: each of CALLAZA_FSUV1 to CALLAZA_FSUV8
        /// selects the pane of the same number, e.g. CALLAZA_FSUV3 shows pane 3. An error is shown
        /// in a message box instead of propagating.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FSUV1":
                        base.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FSUV2":
                        base.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FSUV3":
                        base.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FSUV4":
                        base.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FSUV5":
                        base.CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                    case "CALLAZA_FSUV6":
                        base.CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                    case "CALLAZA_FSUV7":
                        base.CALLAZA_p_SboForm.PaneLevel = 7;
                        break;
                    case "CALLAZA_FSUV8":
                        base.CALLAZA_p_SboForm.PaneLevel = 8;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // The base call sits in finally, so BubbleEvent is assigned through it even when
                // setting the pane failed.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Runs after the SBO processed a button press; four buttons map to print, save, load and
        /// the _VV save, and any other item only reaches the base call.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    // Without rounding the user has to confirm; MessageBox returns the number of
                    // the pressed button, the yes caption is button 1, and any other answer breaks
                    // out of the switch without printing.
                    if(!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        int button = base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                        if (button != 1)
                        {
                            break;
                        }
                    }
                    CALLAZA_m_PrintSuvaha();
                    break;
                case "CALLAZA_BUS":
                    CALLAZA_m_SaveSuvaha();
                    break;
                case "CALLAZA_BNS":
                    CALLAZA_m_LoadSuvaha();
                    break;
                case "CALLAZA_BUPO":
                    CALLAZA_m_SaveSuvahaVV();
                    break;
                default:
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Only changed values are handled. UIDs containing CALLAZA_E0, CALLAZA_E1, CALLAZA_E8 or
        /// CALLAZA_E9 go to the recalculation, which also stores the edited value; page-one keys
        /// update the hashtable; anything else is written into the result row under its own UID.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1 || pVal.ItemUID.IndexOf("CALLAZA_E1", 0) > -1 || 
                    pVal.ItemUID.IndexOf("CALLAZA_E8", 0) > -1 || pVal.ItemUID.IndexOf("CALLAZA_E9", 0) > -1)
                {
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
                else if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                {
                    callaza_i_htPrvaStrana[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                }
                else
                {
                    // The DataRow indexer throws ArgumentException when the row has no column with
                    // the item's UID, and callaza_i_drResultSuvaha is set only when the parent
                    // supplied a result row.
                    callaza_i_drResultSuvaha[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                }
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Only combos already registered as page-one keys in CALLAZA_m_LoadForm are tracked; for
        /// most of them the hashtable keeps the shown description rather than the selected value.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                {
                    switch (pVal.ItemUID)
                    {
                        case "CALLAZA_CR":
                            // CALLAZA_CR and CALLAZA_CRZ store their label caption without its
                            // first character followed by the selected value; e.g. a caption "x12"
                            // with the value "3" stores "123".
                            callaza_i_htPrvaStrana["CALLAZA_CR"] = CALLAZA_p_Items["CALLAZA_LR"].CALLAZA_p_SboStaticText.Caption.Substring(1) + CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value;
                            break;
                        case "CALLAZA_CRZ":
                            callaza_i_htPrvaStrana["CALLAZA_CRZ"] = CALLAZA_p_Items["CALLAZA_LRZ"].CALLAZA_p_SboStaticText.Caption.Substring(1) + CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value;
                            break;
                        default:
                            callaza_i_htPrvaStrana[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ComboDescription;
                            break;
                    }
                }
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region Osobne procedury

        /// <summary>
        /// Does the whole setup in one pass: toolbar and folders first, then, only with a parent,
        /// header values, the rounding flag, combos and period text, the page-one hashtable, the
        /// result row copied into items with enabling, captions and currency layout, button
        /// enabling, the extra CALLAZA_EM fields, an optional _VV file load, and finally pane 1.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                //Zobrazenie toolbar
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                //Zistenie aktualneho adresaru
                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                //Ak doslo k inicializacii predchadzajuceho formulara, inicializuj premenne formulara pomocou premennych z predchadzajuceho formulara
                if (CALLAZA_p_ParentFormFDPSUV != null)
                {
                    //Nacitanie hlavickovych informacii
                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;

                    //Zistenie ci je mozne zaokruhlovat hodnoty v prepocte
                    callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;
                    // The message written into CALLAZA_EOM2 here is read back when CALLAZA_EOM2 is
                    // added to the hashtable further down, so the printout receives that message
                    // text.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        base.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = callaza_i_sErrMsg;
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_EULC", false);
                    }
                    //Nacitanie stranck
                    base.CALLAZA_p_Items["CALLAZA_CMO"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value;
                    // Each combo copied from the parent is registered as a page-one key right
                    // away, so later combo events on it update the hashtable.
                    callaza_i_htPrvaStrana.Add("CALLAZA_CMO", base.CALLAZA_p_Items["CALLAZA_CMO"].CALLAZA_p_Value);
                    base.CALLAZA_p_Items["CALLAZA_CRO"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;
                    callaza_i_htPrvaStrana.Add("CALLAZA_CRO", base.CALLAZA_p_Items["CALLAZA_CRO"].CALLAZA_p_Value);
                    //Nacitanie udaja za obdobie od/do
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
                    // The period text is the fetched prefix plus the caption of the parent option
                    // button matching CALLAZA_p_iTypOdDo: 1 uses CALLAZA_OUCT, 2 CALLAZA_ODOK and
                    // 3 CALLAZA_ODPH. Any other value leaves CALLAZA_EODD as it was, and that
                    // value is still added to the hashtable.
                    switch (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 2:
                            base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 3:
                            base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }
                    callaza_i_htPrvaStrana.Add("CALLAZA_EODD", base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value);
                    //Inicialize dalsich premennych
                    callaza_i_htPrvaStrana.Add("CALLAZA_CD", string.Empty);
                    callaza_i_htPrvaStrana.Add("CALLAZA_CM", string.Empty);
                    callaza_i_htPrvaStrana.Add("CALLAZA_CR", string.Empty);
                    callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", base.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value);
                    callaza_i_htPrvaStrana.Add("CALLAZA_EMA", base.CALLAZA_p_Items["CALLAZA_EMA"].CALLAZA_p_Value);
                    callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", base.CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value);
                    callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", base.CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value);
                    callaza_i_htPrvaStrana.Add("CALLAZA_CRZ", base.CALLAZA_p_Items["CALLAZA_LRZ"].CALLAZA_p_SboStaticText.Caption.Substring(1) + base.CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value);
                    callaza_i_htPrvaStrana.Add("CALLAZA_CPF", base.CALLAZA_p_Items["CALLAZA_CPF"].CALLAZA_p_Value);
                    //Ak nie je povolene zaokruhlovat nastav popis pri tlaci
                    if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        // Only the label caption changes here; the print confirmation relies on
                        // callaza_i_bZaokruhlovanie, which holds the same parent flag.
                        base.CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_03");
                    }
                    //Nacitanie informacii z kopirovanych poli z prveho formulara
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0)
                    {
                        // The rule tables are loaded here only when the parent allows updates;
                        // otherwise the first recalculation loads them.
                        if (!callaza_i_bValuesPSU && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                        {
                            CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                        }
                        //Ziskanie hodnot z DataRow
                        callaza_i_drResultSuvaha = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];
                        // Columns without a matching item are skipped. For matches the value is
                        // shown through CALLAZA_p_ValueConverted, and only UIDs containing
                        // CALLAZA_E0, CALLAZA_E1 or CALLAZA_E9 get the enabling, caption and
                        // currency handling below.
                        foreach (DataColumn callaza_c in callaza_i_drResultSuvaha.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_c.ColumnName))
                            {
                                base.CALLAZA_p_Items[callaza_c.ColumnName].CALLAZA_p_ValueConverted = callaza_i_drResultSuvaha[callaza_c.ColumnName].ToString();
                                if (callaza_c.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || callaza_c.ColumnName.IndexOf("CALLAZA_E1", 0) > -1 || callaza_c.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
                                {
                                    // With updates allowed, a "Y" in
                                    // CALLAZA_p_AktualizaciaSumacnyRiadkov enables each such cell.
                                    // Otherwise a cell is enabled only when the distinct rule
                                    // table has rows, no rule names the UID's first eight
                                    // characters as ItemOUT, and the ninth character is neither 3
                                    // nor 7. The assigned flag is the one tested above, so cells
                                    // are only ever enabled here, never disabled.
                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            base.CALLAZA_p_Items[callaza_c.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                        else if ((callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0) && ((callaza_i_dtDistinctPSU.Select("ItemOUT ='" + callaza_c.ColumnName.Substring(0, 8) + "'").Length == 0) && ((callaza_c.ColumnName.Substring(8, 1) != "3") && (callaza_c.ColumnName.Substring(8, 1) != "7"))))
                                        {
                                            base.CALLAZA_p_Items[callaza_c.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                    }
                                    //Nacitaj popis riadkov pre prvu stranu
                                    if (callaza_c.ColumnName.IndexOf("1", callaza_c.ColumnName.Length - 1) > -1 || callaza_c.ColumnName.IndexOf("5", callaza_c.ColumnName.Length - 1) > -1)
                                    {
                                        string callaza_sRiadok = callaza_c.ColumnName.Substring(5, 3);
                                        DataRow callaza_NewRow = callaza_i_dtPopisy.NewRow();
                                        callaza_NewRow["Riadok"] = callaza_sRiadok;
                                        callaza_NewRow["Popis"] = base.CALLAZA_p_Items["CALLAZA_L" + callaza_sRiadok].CALLAZA_p_SboStaticText.Caption;
                                        callaza_i_dtPopisy.Rows.Add(callaza_NewRow);
                                    }
                                    //Nastavenie automatickeho prepoctu ak je v systeme aj firemna mena
                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                    {
                                        switch (callaza_c.ColumnName.Substring(callaza_c.ColumnName.Length - 1, 1))
                                        {
                                            case "3":
                                            case "4":
                                                base.CALLAZA_p_Items[callaza_c.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {
                                                    base.CALLAZA_p_Items[callaza_c.ColumnName].CALLAZA_p_SboItem.Width = 170;
                                                }
                                                break;
                                            case "5":
                                            case "6":
                                                base.CALLAZA_p_Items[callaza_c.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {
                                                    base.CALLAZA_p_Items[callaza_c.ColumnName].CALLAZA_p_SboItem.Width = 251;
                                                }
                                                break;
                                        }
                                    }
                                    //Nastavenie automatickeho prepoctu ak je v systeme aj systemova mena
                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                    {
                                        switch (callaza_c.ColumnName.Substring(callaza_c.ColumnName.Length - 1, 1))
                                        {
                                            case "7":
                                            case "8":
                                                base.CALLAZA_p_Items[callaza_c.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    base.CALLAZA_p_Items[callaza_c.ColumnName].CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items[callaza_c.ColumnName].CALLAZA_p_SboItem.Left - 86;
                                                    base.CALLAZA_p_Items[callaza_c.ColumnName].CALLAZA_p_SboItem.Width = 170;
                                                }
                                                break;
                                            case "9":
                                            case "a":
                                                base.CALLAZA_p_Items[callaza_c.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    base.CALLAZA_p_Items[callaza_c.ColumnName].CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items[callaza_c.ColumnName].CALLAZA_p_SboItem.Left - 126;
                                                    base.CALLAZA_p_Items[callaza_c.ColumnName].CALLAZA_p_SboItem.Width = 251;
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    //Ak je systemova mena alebo je zakazane zaokruhlovanie, zakaz tlacitka < zatvorit prepocet >, < uloz udaje >, < nacitaj udaje >
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena || !CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        base.CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
                        base.CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
                        base.CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    //Ak je systemova mena, zakaz tlacitko < tlacit >
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        base.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    //Inicializuj moznost skryvania poli ke sucasne hodnoty firemna/systemova mena
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        base.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
                        base.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        {
                            base.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left - 86;
                            base.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Width = 170;
                            base.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left - 86;
                            base.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Width = 170;
                            base.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left - 126;
                            base.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Width = 251;
                            base.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left - 126;
                            base.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Width = 251;
                        }
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            base.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
                            base.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = 170;
                            base.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Width = 170;
                            base.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Width = 251;
                            base.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Width = 251;
                        }
                    }
                    //Nacitanie pokial existuje podnik
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3" && !CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File.Equals(string.Empty))
                    {
                        CALLAZA_m_LoadSuvahaVV();
                    }
                    // Selecting pane 1 comes last, after the optional load, which clicks the first
                    // tab itself.
                    base.CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (Exception)
            {
                // The catch rethrows unchanged, so a failure anywhere stops the rest of the setup
                // and the base load handling in CALLAZA_m_FormLoadEvent.
                throw;
            }
        }

        /// <summary>
        /// Runs the stored procedure with the template name as its single parameter, keeps the full
        /// result and splits it into the distinct table and three subsets. Each of these is a Clone
        /// of the result, which copies only the schema, filled row by row with ImportRow.
        /// </summary>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {
            try
            {
                ArrayList callaza_a_Params = new ArrayList();
                DataRow[] callaza_Rows;
                string callaza_sCube = "";
                callaza_a_Params.Add(callaza_a_sTemplateSuvaha);
                // The procedure name is built from "sp_", the add-on's prefix namespace, the
                // add-on code and a fixed suffix.
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_Result = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab", callaza_a_Params, false);
                if (!callaza_Result.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPSU = callaza_Result.CALLAZA_p_ResultTable;
                    //Vyber distinct zaznamy z datatable podla itemOut aby boli vylacene editovatelne riadky
                    callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();
                    callaza_Rows = callaza_i_dtValuesPSU.Select();
                    for (int i = 0; i < callaza_Rows.Length; i++)
                    {
                        // Keeps a row whenever its column 2 differs from the last kept value, so
                        // only adjacent duplicates collapse; e.g. the values A, A, B, A keep A, B,
                        // A. The result therefore depends on the order the procedure returns.
                        if (callaza_sCube != callaza_Rows[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPSU.ImportRow(callaza_Rows[i]);
                            callaza_sCube = callaza_Rows[i].ItemArray[2].ToString();
                        }
                    }
                    //Datove premenne pre aktualizuj 1 a aktualizuj 2
                    callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();
                    // A row goes into the Akt1 subset when its ItemINAkt1 is not the empty string;
                    // Akt2 and Pas5 use the same filter on their own columns, and one rule row can
                    // land in several subsets.
                    callaza_Rows = callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                    for (int i = 0; i < callaza_Rows.Length; i++)
                    {
                        callaza_i_dtValuesAkt1.ImportRow(callaza_Rows[i]);
                    }
                    callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
                    callaza_Rows = callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                    for (int i = 0; i < callaza_Rows.Length; i++)
                    {
                        callaza_i_dtValuesAkt2.ImportRow(callaza_Rows[i]);
                    }
                    //Datova premenna pre prevody zisku
                    callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
                    callaza_Rows = callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                    for (int i = 0; i < callaza_Rows.Length; i++)
                    {
                        callaza_i_dtValuesPas5.ImportRow(callaza_Rows[i]);
                    }
                    // Set only on success; on error the message is shown, the tables keep whatever
                    // they held before and the flag stays false when it was false.
                    callaza_i_bValuesPSU = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_Result.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Shows a status text, then passes the result row, the page-one hashtable and the caption
        /// table to CALLAZA_TlacSuvahaROPO; the finally clears the status bar even when printing
        /// throws.
        /// </summary>
        private void CALLAZA_m_PrintSuvaha()
        {
            try
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacSuvahaROPO callaza_TlacROPO = new CALLAZA_TlacSuvahaROPO(CALLAZA_p_Bussiness);
                callaza_TlacROPO.CALLAZA_m_TlacSuvahaROPO(callaza_i_drResultSuvaha, callaza_i_htPrvaStrana, callaza_i_dtPopisy);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Builds an xml report named after the template in CALLAZA_ESAB, passing this form itself
        /// and the template and output folders to CALLAZA_Vykazy, with a status text shown during
        /// the save.
        /// </summary>
        private void CALLAZA_m_SaveSuvaha()
        {
            try
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy callaza_Vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_Vykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Same save under the template name with "_VV" appended, e.g. "ABC" becomes "ABC_VV", and
        /// without status texts; CALLAZA_m_LoadSuvahaVV loads under that same name.
        /// </summary>
        private void CALLAZA_m_SaveSuvahaVV()
        {
            string callaza_sVykaz = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";
            try
            {
                CALLAZA_Vykazy callaza_Vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_Vykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_sVykaz, callaza_i_TemplateDir, callaza_i_OutputDir);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Lets the user pick an xml file, loads it into the items, then copies each item whose UID
        /// is a result-row column back into the row, so later printing, saving and recalculation
        /// use the loaded values.
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            string callaza_sOutputDir = string.Empty, callaza_sFilename = string.Empty;
            try
            {
                // With no configured output folder the dialog opens in the reports directory; with
                // a configured folder that exists it opens there with a trailing backslash; a
                // configured but missing folder only shows a message with %par1% replaced by the
                // path, and the filename stays empty.
                callaza_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (callaza_sOutputDir.Equals(string.Empty))
                {
                    callaza_sFilename = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_sOutputDir))
                    {
                        callaza_sFilename = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_sOutputDir + @"\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_sOutputDir), 1, "", "", "");
                    }
                }
                // An empty filename skips the load, but the finally below still unfreezes, clicks
                // CALLAZA_EICO and disables CALLAZA_ESAB.
                if (!callaza_sFilename.Equals(string.Empty))
                {
                    // The first tab is clicked and CALLAZA_ESAB is enabled and clicked before
                    // loading, and the form is frozen while many items change; the finally undoes
                    // these steps whether or not loading succeeds.
                    CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();
                    base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    CALLAZA_p_SboForm.Freeze(true);
                    CALLAZA_Vykazy callaza_Vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    callaza_Vykaz.CALLAZA_m_LoadVykaz(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_sFilename);
                    // Values are copied back through CALLAZA_p_ValueConverted, the same form in
                    // which the recalculation reads and writes cells.
                    foreach (CALLAZA_Item callaza_i in base.CALLAZA_p_Items)
                    {
                        if (callaza_i_drResultSuvaha.Table.Columns.Contains(callaza_i.CALLAZA_p_ItemUID))
                        {
                            callaza_i_drResultSuvaha[callaza_i.CALLAZA_p_ItemUID] = callaza_i.CALLAZA_p_ValueConverted;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                base.CALLAZA_p_SboForm.Update();
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Loads the parent's file under the _VV report name without any dialog; it is called at
        /// start from CALLAZA_m_LoadForm. Unlike CALLAZA_m_LoadSuvaha it neither enables nor clicks
        /// CALLAZA_ESAB and sets no status text.
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV()
        {
            string callaza_sVykaz = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";
            try
            {
                string callaza_sFilename = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;
                CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();
                CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_Vykazy callaza_Vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_Vykaz.CALLAZA_m_LoadVykaz(this, callaza_sVykaz, callaza_sFilename);
                // Same copy-back into the result row as in CALLAZA_m_LoadSuvaha, so the print
                // receives the loaded values.
                foreach (CALLAZA_Item callaza_i in base.CALLAZA_p_Items)
                {
                    if (callaza_i_drResultSuvaha.Table.Columns.Contains(callaza_i.CALLAZA_p_ItemUID))
                    {
                        callaza_i_drResultSuvaha[callaza_i.CALLAZA_p_ItemUID] = callaza_i.CALLAZA_p_ValueConverted;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The finally unfreezes, clicks CALLAZA_EICO and updates the form whether or not
                // the load succeeded.
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                base.CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Recalculates every cell that depends on the edited cell, walking the dependency rules
        /// loaded from the stored procedure. The last character of the item UID picks the value
        /// column, and the first eight characters name the row (ItemOUT). For example,
        /// "CALLAZA_E0121" is row "CALLAZA_E012", column "1". Each pass computes the cells hit by
        /// the current list and gathers them into the next list, so changes ripple outward until a
        /// pass adds nothing new.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // callaza_Cube1 holds the UIDs handled in the current pass; callaza_Cube2 collects the
            // UIDs written during that pass, which become the next pass.
            ArrayList callaza_Cube1 = new ArrayList();
            ArrayList callaza_Cube2 = new ArrayList();
            // The value column is fixed once from the edited UID and used in every pass, even
            // though later passes handle UIDs with other endings; e.g. an edit in "CALLAZA_E0121"
            // runs all passes through case "1".
            string callaza_sTypHodnot = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            int callaza_i1 = 0;
            string callaza_s1 = "", callaza_s2 = "", callaza_s3 = "", callaza_s4 = "", callaza_s5 = "", callaza_s6 = "";
            double callaza_d1 = 0, callaza_d2 = 0;

            bool callaza_l_bFrozen = false;
            try
            {
                // Loads the rule tables here when CALLAZA_m_LoadForm did not.
                if (!callaza_i_bValuesPSU)
                {
                    CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                }
                //Zapis editovanu hodnotu do datarow pre opatovny export
                callaza_i_drResultSuvaha[callaza_a_sItemUID] = CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted;

                if (callaza_i_dtValuesPSU != null && callaza_i_dtValuesPSU.Rows.Count > 0)
                {
                    //Nastavenie Statusbar a zablokovania formulara
                    base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // The form stays frozen while many cells are written. Freeze(false) is
                    // reached on success, or in the catch before an exception is rethrown.
                    CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;
                    //Pridanie zmenenej bunky do zoznamu prepoctov
                    callaza_Cube1.Add(callaza_a_sItemUID);
                    //Nacitanie ItemOUT podla zmenenej bunky
                    callaza_s1 = callaza_a_sItemUID.Substring(0, 8);
                    //Vypocet Firemna mena - Systemova mena = Rozdiel SyM alebo Systemova mena - Firemna mena = Rozdiel FM
                    if ((callaza_a_sItemUID.Substring(8, 1) == "1" || callaza_a_sItemUID.Substring(8, 1) == "2") && callaza_i_dtValuesPSU.Select("ItemOUT='" + callaza_s1 + "'").Length == 0)
                    {
                        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            callaza_d1 = (CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s1 + "1"].CALLAZA_p_ValueConverted) - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s1 + "2"].CALLAZA_p_ValueConverted));
                            CALLAZA_p_Items[callaza_s1 + "3"].CALLAZA_p_ValueConverted = callaza_d1.ToString();
                            callaza_i_drResultSuvaha[callaza_s1 + "3"] =  (double)callaza_d1;
                        }
                        else
                        {
                            callaza_d1 = (CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s1 + "1"].CALLAZA_p_ValueConverted) - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s1 + "2"].CALLAZA_p_ValueConverted));
                            CALLAZA_p_Items[callaza_s1 + "7"].CALLAZA_p_ValueConverted = callaza_d1.ToString();
                            callaza_i_drResultSuvaha[callaza_s1 + "7"] = (double)callaza_d1;
                        }
                    }
                    //Prepocet zavislych buniek, kym su v zozname
                    do
                    {
                            //Vyprazdni premenne pre novy zoznam omeskanych prepoctov
                            callaza_Cube2.Clear();
                            foreach (var callaza_o in callaza_Cube1)
                            {
                                //Inicializacia pre vypocet
                                callaza_d2 = 0;
                                callaza_s2 = ""; callaza_s5 = "";
                                switch (callaza_sTypHodnot)
                                {
                                    //Vypocet buniek 1 a 2
                                    case "1":
                                    case "2":

                                        // The two UIDs "CALLAZA_E991" and "CALLAZA_E992" end this
                                        // propagation in columns 1 and 2. Editing them, or
                                        // reaching them, starts no further recalculation from that
                                        // cell.
                                        if (callaza_o.ToString().IndexOf("CALLAZA_E991") == -1 && callaza_o.ToString().IndexOf("CALLAZA_E992") == -1)
                                        {
                                            // Index 3 plus the value column picks the input column
                                            // of a rule: index 4 for column 1 and index 5 for
                                            // column 2.
                                            callaza_i1 = Convert.ToInt16(callaza_sTypHodnot);
                                            foreach (DataRow callaza_Dr in callaza_i_dtValuesPSU.Rows)
                                            {
                                                //Prepocti bunky na strane 2 pre doposial nepocitany riadok
                                                if (callaza_Dr.ItemArray[3 + callaza_i1].ToString() != "" && callaza_o.ToString().IndexOf(callaza_Dr.ItemArray[3 + callaza_i1].ToString()) > -1 && callaza_Dr.ItemArray[2].ToString() != callaza_s2)
                                                {
                                                    callaza_s2 = callaza_Dr.ItemArray[2].ToString();
                                                    callaza_s3 = callaza_Dr.ItemArray[2].ToString();
                                                    // Each recomputed row is queued with the value
                                                    // column so the rows that depend on it are handled
                                                    // in the next pass.
                                                    callaza_Cube2.Add(callaza_s3 + callaza_sTypHodnot);
                                                    callaza_d2 = 0;
                                                    //Hlada data v opravovnych riadkoch s hodnotami ItemINAkt1
                                                    if (callaza_sTypHodnot == "1")
                                                    {
                                                        foreach (DataRow callaza_Dr1 in callaza_i_dtValuesAkt1.Rows)
                                                        {
                                                            if (callaza_Dr1.ItemArray[2].ToString() == callaza_Dr.ItemArray[2].ToString())
                                                            {
                                                                callaza_s4 = callaza_Dr1.ItemArray[3 + callaza_i1].ToString() + callaza_sTypHodnot;
                                                                switch (callaza_Dr1.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        // For the outputs CALLAZA_E991 and CALLAZA_E992 a
                                                                        // "+" term adds the absolute value, so an input of
                                                                        // -25 adds 25; "-" terms are subtracted as they are.
                                                                        if (callaza_Dr1["ItemOUT"].ToString() == "CALLAZA_E991" || callaza_Dr1["ItemOUT"].ToString() == "CALLAZA_E992")
                                                                        {
                                                                            callaza_d2 = callaza_d2 + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted));
                                                                        }
                                                                        else
                                                                        {
                                                                            callaza_d2 = callaza_d2 + CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted);
                                                                        }
                                                                        break;
                                                                    case "-":
                                                                        callaza_d2 = callaza_d2 - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    //Hlada data v opravovnych riadkoch s hodnotami ItemINAkt2
                                                    else if (callaza_sTypHodnot == "2")
                                                    {
                                                        foreach (DataRow callaza_Dr2 in callaza_i_dtValuesAkt2.Rows)
                                                        {
                                                            if (callaza_Dr2.ItemArray[2].ToString() == callaza_Dr.ItemArray[2].ToString())
                                                            {
                                                                callaza_s4 = callaza_Dr2.ItemArray[3 + callaza_i1].ToString() + callaza_sTypHodnot;
                                                                switch (callaza_Dr2.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        if (callaza_Dr2["ItemOUT"].ToString() == "CALLAZA_E991" || callaza_Dr2["ItemOUT"].ToString() == "CALLAZA_E992")
                                                                        {
                                                                            callaza_d2 = callaza_d2 + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted));
                                                                        }
                                                                        else
                                                                        {
                                                                            callaza_d2 = callaza_d2 + CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted);
                                                                        }
                                                                        break;
                                                                    case "-":
                                                                        callaza_d2 = callaza_d2 - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    //zapise nove hodnoty do bunky
                                                    CALLAZA_p_Items[callaza_s3 + callaza_sTypHodnot].CALLAZA_p_ValueConverted = callaza_d2.ToString();
                                                    callaza_i_drResultSuvaha[callaza_s3 + callaza_sTypHodnot] = (double)callaza_d2;

                                                    //Vypocet prevodu zostatku
                                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    {
                                                        callaza_s6 = "3";
                                                    }
                                                    else
                                                    {
                                                        callaza_s6 = "7";
                                                    }
                                                    callaza_d2 = 0;
                                                    //Hlada data v opravovnych riadkoch s hodnotami ItemINAkt1
                                                    foreach (DataRow callaza_Dr1 in callaza_i_dtValuesAkt1.Rows)
                                                    {
                                                        if (callaza_Dr1["ItemOUT"].ToString() == callaza_Dr.ItemArray[2].ToString())
                                                        {
                                                            callaza_s4 = callaza_Dr1["ItemINAkt1"].ToString() + callaza_s6;
                                                            switch (callaza_Dr1.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    // Here the absolute-value case is decided by the
                                                                    // output row held in callaza_s3, not by the rule's
                                                                    // ItemOUT.
                                                                    if (callaza_s3 == "CALLAZA_E991" || callaza_s3 == "CALLAZA_E992")
                                                                    {
                                                                        callaza_d2 = callaza_d2 + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted));
                                                                    }
                                                                    else
                                                                    {
                                                                        callaza_d2 = callaza_d2 + CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted);
                                                                    }
                                                                    break;
                                                                case "-":
                                                                    callaza_d2 = callaza_d2 - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted);
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    //zapise nove hodnoty do bunky
                                                    CALLAZA_p_Items[callaza_s3 + callaza_s6].CALLAZA_p_ValueConverted = callaza_d2.ToString();
                                                    callaza_i_drResultSuvaha[callaza_s3 + callaza_s6] = (double)callaza_d2;
                                                }
                                                //Prepocti bunky na strane 1 pre doposial nepocitany riadok
                                                if (callaza_Dr.ItemArray[6].ToString() != "" && callaza_o.ToString().IndexOf(callaza_Dr.ItemArray[6].ToString()) > -1 && callaza_Dr.ItemArray[2].ToString() != callaza_s5)
                                                {
                                                    callaza_s5 = callaza_Dr.ItemArray[2].ToString();
                                                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    {
                                                        callaza_s6 = "5";
                                                    }
                                                    else
                                                    {
                                                        callaza_s6 = "9";
                                                    }
                                                    callaza_s3 = callaza_Dr.ItemArray[2].ToString() + callaza_s6;

                                                    callaza_Cube2.Add(callaza_s3);
                                                    callaza_d2 = 0;
                                                    //Hlada data v datovom riadku
                                                    foreach (DataRow callaza_Dr1 in callaza_i_dtValuesPas5.Rows)
                                                    {
                                                        if (callaza_Dr1.ItemArray[2].ToString() == callaza_Dr.ItemArray[2].ToString())
                                                        {
                                                            // Characters 5 to 7 of the input item are read as a
                                                            // row number. It has to be numeric, or
                                                            // Convert.ToInt16 throws. Rows below 65 feed page
                                                            // one from their difference column (3, 4, 7 or 8),
                                                            // while rows 65 and up use the page-one column
                                                            // itself. For example, "CALLAZA_E0641" gives 064,
                                                            // which is below 65, so with company currency on it
                                                            // reads "CALLAZA_E0643".
                                                            if (Convert.ToInt16(callaza_Dr1.ItemArray[6].ToString().Substring(5, 3)) < 65)
                                                            {
                                                                if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                                {
                                                                    callaza_s4 = callaza_Dr1.ItemArray[6].ToString() + "3";
                                                                }
                                                                else
                                                                {
                                                                    callaza_s4 = callaza_Dr1.ItemArray[6].ToString() + "7";
                                                                }
                                                            }
                                                            else
                                                            {
                                                                callaza_s4 = callaza_Dr1.ItemArray[6].ToString() + callaza_s6;
                                                            }
                                                            switch (callaza_Dr1.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    // In page-one sums only the output row CALLAZA_E993
                                                                    // adds absolute values.
                                                                    if (callaza_Dr1["ItemOUT"].ToString() == "CALLAZA_E993") 
                                                                    {
                                                                        callaza_d2 = callaza_d2 + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted));
                                                                    }
                                                                    else
                                                                    {
                                                                        callaza_d2 = callaza_d2 + CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted);
                                                                    }
                                                                    break;
                                                                case "-":
                                                                    callaza_d2 = callaza_d2 - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted);
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    //zapise nove hodnoty do bunky
                                                    CALLAZA_p_Items[callaza_s3].CALLAZA_p_ValueConverted = callaza_d2.ToString();
                                                    callaza_i_drResultSuvaha[callaza_s3] = (double)callaza_d2;
                                                }
                                            }
                                        }
                                        break;
                                    //Vypocet buniek 3, 7, 4 a 8
                                    case "3":
                                    case "7":
                                    case "4":
                                    case "8":
                                        // For columns 3, 7, 4 and 8 the input always comes from
                                        // index 4 and the sums from Akt1, keeping the edited
                                        // column's suffix; e.g. an edit in column 4 recomputes
                                        // column 4 of each dependent row.
                                        foreach (DataRow callaza_Dr in callaza_i_dtValuesPSU.Rows)
                                        {
                                            //Prepocti bunky na strane 2 pre doposial nepocitany riadok
                                            if (callaza_Dr.ItemArray[4].ToString() != "" && callaza_o.ToString().IndexOf(callaza_Dr.ItemArray[4].ToString()) > -1 && callaza_Dr.ItemArray[2].ToString() != callaza_s2)
                                            {
                                                callaza_s2 = callaza_Dr.ItemArray[2].ToString();
                                                callaza_s3 = callaza_Dr.ItemArray[2].ToString() + callaza_sTypHodnot;
                                                callaza_Cube2.Add(callaza_s3);
                                                callaza_d2 = 0;
                                                //Hlada data v opravovnych riadkoch na strane 3/7/4/8
                                                foreach (DataRow callaza_Dr1 in callaza_i_dtValuesAkt1.Rows)
                                                {
                                                    if (callaza_Dr1.ItemArray[2].ToString() == callaza_Dr.ItemArray[2].ToString())
                                                    {
                                                        callaza_s4 = callaza_Dr1.ItemArray[4].ToString() + callaza_sTypHodnot;
                                                        switch (callaza_Dr1.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                if (callaza_Dr1["ItemOUT"].ToString() == "CALLAZA_E991" || callaza_Dr1["ItemOUT"].ToString() == "CALLAZA_E992")
                                                                {
                                                                    callaza_d2 = callaza_d2 + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted));
                                                                }
                                                                else
                                                                {
                                                                    callaza_d2 = callaza_d2 + CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted);
                                                                }
                                                                break;
                                                            case "-":
                                                                callaza_d2 = callaza_d2 - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
                                                //zapise nove hodnoty do bunky
                                                CALLAZA_p_Items[callaza_s3].CALLAZA_p_ValueConverted = callaza_d2.ToString();
                                                callaza_i_drResultSuvaha[callaza_s3] = (double)callaza_d2;
                                            }
                                            //Prepocti bunky na strane 1/5/9/6/a pre doposial nepocitany riadok
                                            if (callaza_Dr.ItemArray[6].ToString() != "" && callaza_o.ToString().IndexOf(callaza_Dr.ItemArray[6].ToString()) > -1 && callaza_Dr.ItemArray[2].ToString() != callaza_s5)
                                            {
                                                callaza_s5 = callaza_Dr.ItemArray[2].ToString();
                                                switch (callaza_sTypHodnot)
                                                {
                                                    case "3":
                                                        callaza_s6 = "5";
                                                        break;
                                                    case "7":
                                                        callaza_s6 = "9";
                                                        break;
                                                    case "4":
                                                        callaza_s6 = "6";
                                                        break;
                                                    case "8":
                                                        callaza_s6 = "a";
                                                        break;
                                                }
                                                callaza_s3 = callaza_Dr.ItemArray[2].ToString() + callaza_s6;
                                                callaza_Cube2.Add(callaza_s3);
                                                callaza_d2 = 0;
                                                //Hlada data v datovom riadku
                                                foreach (DataRow callaza_Dr1 in callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (callaza_Dr1.ItemArray[2].ToString() == callaza_Dr.ItemArray[2].ToString())
                                                    {
                                                        // With a row number below 65 the input is read in
                                                        // the edited column itself, otherwise in the
                                                        // matching page-one column.
                                                        if (Convert.ToInt16(callaza_Dr1.ItemArray[6].ToString().Substring(5, 3)) < 65)
                                                        {
                                                            callaza_s4 = callaza_Dr1.ItemArray[6].ToString() + callaza_sTypHodnot;
                                                        }
                                                        else
                                                        {
                                                            callaza_s4 = callaza_Dr1.ItemArray[6].ToString() + callaza_s6;
                                                        }
                                                        switch (callaza_Dr1.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                if (callaza_Dr1["ItemOUT"].ToString() == "CALLAZA_E993")
                                                                {
                                                                    callaza_d2 = callaza_d2 + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted));
                                                                }
                                                                else
                                                                {
                                                                    callaza_d2 = callaza_d2 + CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted);
                                                                }
                                                                break;
                                                            case "-":
                                                                callaza_d2 = callaza_d2 - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
                                                //zapise nove hodnoty do bunky
                                                CALLAZA_p_Items[callaza_s3].CALLAZA_p_ValueConverted = callaza_d2.ToString();
                                                callaza_i_drResultSuvaha[callaza_s3] = (double)callaza_d2;
                                            }
                                        }
                                        break;
                                    //Vypocet buniek 5, 6, 9 a a
                                    case "5":
                                    case "6":
                                    case "9":
                                    case "a":
                                        // For page-one columns the Pas5 rules alone decide: each
                                        // rule whose index 6 input matches marks its output row
                                        // for recalculation in the edited column, and that cell is
                                        // queued.
                                        foreach (DataRow callaza_Dr in callaza_i_dtValuesPas5.Rows)
                                        {
                                            if (callaza_Dr.ItemArray[6].ToString() != "" && callaza_o.ToString().IndexOf(callaza_Dr.ItemArray[6].ToString()) > -1 && callaza_Dr.ItemArray[2].ToString() != callaza_s5)
                                            {
                                                //Nastav bunku na prepocet
                                                callaza_s5 = callaza_Dr.ItemArray[2].ToString();
                                                callaza_s3 = callaza_Dr.ItemArray[2].ToString() + callaza_sTypHodnot;
                                                callaza_Cube2.Add(callaza_s3);
                                                callaza_d2 = 0;
                                                foreach (DataRow callaza_Dr1 in callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (callaza_Dr1.ItemArray[2].ToString() == callaza_Dr.ItemArray[2].ToString())
                                                    {
                                                        // Below 65 the input is read from the column
                                                        // matching the edited page-one column: 5 reads 3, 6
                                                        // reads 4, 9 reads 7 and a reads 8; from 65 up it
                                                        // reads the edited column itself.
                                                        if (Convert.ToInt16(callaza_Dr1.ItemArray[6].ToString().Substring(5, 3)) < 65)
                                                        {
                                                            switch (callaza_sTypHodnot)
                                                            {
                                                                case "5":
                                                                    callaza_s4 = callaza_Dr1.ItemArray[6].ToString() + "3";
                                                                    break;
                                                                case "6":
                                                                    callaza_s4 = callaza_Dr1.ItemArray[6].ToString() + "4";
                                                                    break;
                                                                case "9":
                                                                    callaza_s4 = callaza_Dr1.ItemArray[6].ToString() + "7";
                                                                    break;
                                                                case "a":
                                                                    callaza_s4 = callaza_Dr1.ItemArray[6].ToString() + "8";
                                                                    break;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            callaza_s4 = callaza_Dr1.ItemArray[6].ToString() + callaza_sTypHodnot;
                                                        }
                                                        switch (callaza_Dr1.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                if (callaza_Dr1["ItemOUT"].ToString() == "CALLAZA_E993")
                                                                {
                                                                    callaza_d2 = callaza_d2 + Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted));
                                                                }
                                                                else
                                                                {
                                                                    callaza_d2 = callaza_d2 + CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted);
                                                                }
                                                                break;
                                                            case "-":
                                                                callaza_d2 = callaza_d2 - CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_s4].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
                                                //zapise nove hodnoty do bunky
                                                CALLAZA_p_Items[callaza_s3].CALLAZA_p_ValueConverted = callaza_d2.ToString();
                                                callaza_i_drResultSuvaha[callaza_s3] = (double)callaza_d2;
                                            }
                                        }
                                        break;
                                }
                            }
                            //Priradenie zoznamu pre dalsie omeskane prepocty
                            callaza_Cube1.Clear();
                            callaza_Cube1 = (ArrayList)callaza_Cube2.Clone();
                    }
                    while (callaza_Cube1.Count > 0);
                    // The flag is cleared right after unfreezing so the catch below does not
                    // unfreeze a second time; Update then redraws the form with the new values.
                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bFrozen = false;
                    base.CALLAZA_p_SboForm.Update();
                    base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
            }
            catch (Exception)
            {
                // Only a form frozen here is unfrozen, then the exception goes to the caller.
                // Nothing is rolled back, so the edited value and any cells already recomputed
                // stay written.
                if (callaza_l_bFrozen)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                throw;
            }
        }

        #endregion
    }
}
