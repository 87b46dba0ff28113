/*
 * Shows and edits one result row handed over by a parent CALLAZA_FDPSUV form in SAP Business One,
 * where each DataColumn name is also the UID of the item that displays it. On load, the values are
 * copied into the items, edit rights and layout follow the parent's flags, and a Popisy table and
 * a first-page hashtable are built for printing. An edit to an amount field starts a wave-by-wave
 * recalculation of dependent totals, driven by rule tables from a stored procedure, and each
 * result is written to both the form and the row. Buttons save or load the form as XML through
 * CALLAZA_Vykazy on STA threads, or print through CALLAZA_TlacSuvahaNUJ8. CALLAZA_m_LoadForm must
 * run first, because the other handlers rely on the row, the hashtable keys and the parent
 * reference it sets up.
 */
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using System;
using System.Collections;
using System.Data;
using System.Threading;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Derives from CALLAZA_Form and overrides its event hooks. Every override except the close
    /// handler ends by calling the base version, which also assigns the BubbleEvent out value. The
    /// close handler calls the base only when closing is allowed. All data comes from one parent
    /// CALLAZA_FDPSUV. When the parent object is null or of another type, CALLAZA_m_LoadForm does
    /// little beyond switching the toolbar and reading the directories, and the row, the rule
    /// tables and the hashtable stay null or empty.
    /// </summary>
    public class CALLAZA_FDSUVNUJ8 : CALLAZA_Form
    {
        /// <summary>
        /// Template and output directories, copied from the add-on in CALLAZA_m_LoadForm and passed
        /// unchanged to every CALLAZA_Vykazy save call. Until the form loads, both hold empty
        /// strings.
        /// </summary>
        private string callaza_i_TemplateDir;
        private string callaza_i_OutputDir;
        /// <summary>
        /// Scratch buffer for localized messages. Each use overwrites it, so its value only means
        /// something right after the assignment that comes before the message box or item that
        /// shows it.
        /// </summary>
        private string callaza_i_sErrMsg;
        /// <summary>
        /// Template name read back from item CALLAZA_ESAB during first-page setup. It decides
        /// whether the CALLAZA_EMA key exists in the hashtable, selects the rounding text when it
        /// contains "2009", and is handed to the print class.
        /// </summary>
        private string callaza_i_sTemplateSUV;
        /// <summary>
        /// True while a save or load worker thread runs. Each worker sets it at its start and
        /// clears it in finally. The close handler cancels closing while it is set.
        /// </summary>
        private bool callaza_i_bThread;
        /// <summary>
        /// Copy of the parent's rounding flag, taken in CALLAZA_m_PrvaStrana. When it is false,
        /// printing asks the user first and two first-page fields are made read-only.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie;
        /// <summary>
        /// Set only after CALLAZA_m_GetValuesPSU succeeds. While it is false,
        /// CALLAZA_m_PrepocetHodnot calls the stored procedure again before every recalculation.
        /// </summary>
        private bool callaza_i_bValuesPSU;
        /// <summary>
        /// Row 0 of the parent's result table, not a copy. DataRow is a reference type, so every
        /// write here changes the parent's table. Item UIDs double as column names, so edits,
        /// loaded values and recalculated totals are written using the UID as the column key.
        /// </summary>
        private DataRow callaza_i_drResultSuvaha;
        /// <summary>
        /// Riadok/Popis pairs passed to printing. Riadok is the primary key, so adding a row whose
        /// Riadok is already present throws ConstraintException.
        /// </summary>
        private DataTable callaza_i_dtPopisy;
        /// <summary>
        /// Full rule set from the stored procedure, always read by column position: column 2 is the
        /// output prefix (ItemOUT), column 3 the sign "+" or "-", and columns 4, 5 and 6 hold input
        /// prefixes. The four tables below are built with Clone and so share this schema.
        /// </summary>
        private DataTable callaza_i_dtValuesPSU;
        /// <summary>
        /// Rule rows reduced to one per run of equal ItemOUT values. CALLAZA_m_LoadForm uses it
        /// only to test whether a column prefix is itself the output of some rule.
        /// </summary>
        private DataTable callaza_i_dtDistinctPSU;
        /// <summary>
        /// This table and the next two are subsets of the rule set whose ItemINAkt1, ItemINAkt2 or
        /// ItemINPas5 is non-empty. The recalculation scans them to gather all inputs of one
        /// output.
        /// </summary>
        private DataTable callaza_i_dtValuesAkt1;
        private DataTable callaza_i_dtValuesAkt2;
        private DataTable callaza_i_dtValuesPas5;
        /// <summary>
        /// First-page values keyed by item UID, passed to printing. CALLAZA_m_PrvaStrana(true)
        /// creates the keys with Add. Later handlers update them through the indexer, which also
        /// adds any key not yet present.
        /// </summary>
        private Hashtable callaza_i_htPrvaStrana;
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Parent form. It is set only when the parent object's runtime type name matches
        /// CALLAZA_FDPSUV exactly, and stays null otherwise. CALLAZA_m_LoadForm skips its setup
        /// when it is null.
        /// </summary>
        private CALLAZA_FDPSUV callaza_i_clsFDPSUV;
        /// <summary>
        /// Four-character codes compared with characters 5 to 8 of amount column names. Columns
        /// that match keep the editing state they already had. Every CALLAZA_m_LoadForm call
        /// appends the codes.
        /// </summary>
        private ArrayList callaza_i_alPolozkyX;


        /// <summary>
        /// The parent reference is resolved here, before any event arrives, because the load
        /// handler reads CALLAZA_p_ParentFormFDPSUV. The Popisy schema is also created here, so the
        /// table exists even when no parent row is ever supplied.
        /// </summary>
        public CALLAZA_FDSUVNUJ8(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_sErrMsg = string.Empty;
            this.callaza_i_TemplateDir = "";
            this.callaza_i_OutputDir = "";
            this.callaza_i_sTemplateSUV = "";
            this.callaza_i_htPrvaStrana = new Hashtable();
            this.callaza_i_alPolozkyX = new ArrayList();
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Reference on parent form
            this.CALLAZA_m_SettingParentForms();

            // DataTable Popisy
            this.callaza_i_dtPopisy = new DataTable("Popisy");
            this.callaza_i_dtPopisy.Columns.Add("Riadok", typeof(string));
            this.callaza_i_dtPopisy.Columns.Add("Popis", typeof(string));
            // With Riadok as the primary key, the loop in CALLAZA_m_LoadForm cannot store two
            // descriptions for the same three-character key. The second add throws, and that
            // method rethrows the error with its own name as a prefix.
            this.callaza_i_dtPopisy.PrimaryKey = new DataColumn[] { this.callaza_i_dtPopisy.Columns["Riadok"] };
        }


        /// <summary>
        /// Compares the full type name as a string instead of using a type test. A subclass of
        /// CALLAZA_FDPSUV therefore does not match and leaves the field null.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (this.CALLAZA_p_ParentObject != null)
            {
                // Parent form is first report CALLAZA_FDPSUV
                if (this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV")
                {
                    this.callaza_i_clsFDPSUV = (CALLAZA_FDPSUV)this.CALLAZA_p_ParentObject;
                }
            }
        }


        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return this.callaza_i_clsAddOn;
            }

        }


        /// <summary>
        /// Business object of the add-on, read through the add-on on every access. It runs the
        /// stored procedure, supplies button captions and is passed to the report and print
        /// classes.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }


        /// <summary>
        /// Null when the form was not opened from a CALLAZA_FDPSUV. Apart from CALLAZA_m_LoadForm,
        /// the methods below use it without a null check.
        /// </summary>
        public CALLAZA_FDPSUV CALLAZA_p_ParentFormFDPSUV
        {
            get
            {
                return this.callaza_i_clsFDPSUV;
            }
        }


        /// <summary>
        /// Form setup runs before the base load handler, so the base already sees filled and
        /// laid-out items. An exception from setup propagates, and the base handler is then not
        /// reached.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }


        /// <summary>
        /// Folder items switch the visible pane: CALLAZA_FSUVn sets PaneLevel n, for n from 1 to 6,
        /// before the press is processed further. Errors are shown to the user instead of
        /// propagating. The finally block always calls the base, which is what assigns the
        /// BubbleEvent out parameter on every path.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FSUV1":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;

                    case "CALLAZA_FSUV2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;

                    case "CALLAZA_FSUV3":
                        this.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;

                    case "CALLAZA_FSUV4":
                        this.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;

                    case "CALLAZA_FSUV5":
                        this.CALLAZA_p_SboForm.PaneLevel = 5;
                        break;

                    case "CALLAZA_FSUV6":
                        this.CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                }
            }
            catch (Exception e)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }


        /// <summary>
        /// Runs after SAP has handled the press. Save, load and VV save start worker threads and
        /// return at once, while printing runs synchronously here. Exceptions from these calls
        /// propagate, and in that case the base handler is not called.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            int tlacDialog;

            switch (pVal.ItemUID)
            {
                case "CALLAZA_BUS":
                    this.CALLAZA_m_SaveSuvaha();
                    break;

                case "CALLAZA_BNS":
                    this.CALLAZA_m_LoadSuvaha();
                    break;

                case "CALLAZA_BPRNT":
                    // 1 means print. Without rounding the user must confirm, and any answer other
                    // than the first button cancels printing.
                    tlacDialog = 1;

                    // Ak zaokruhlovanie nie je
                    if (!this.callaza_i_bZaokruhlovanie)
                    {
                        // MessageBox returns the 1-based number of the pressed button. Yes is the
                        // first button and No the second, which is also the default (argument 2).
                        // Only Yes leaves tlacDialog at 1 and prints.
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        // NEMOZEM TLACIT. Zaokruhlovanie v cennikoch '.
                        tlacDialog = this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                    }

                    if (tlacDialog == 1) this.CALLAZA_m_PrintSuvaha();
                    break;

                case "CALLAZA_BUPO":
                    this.CALLAZA_m_SaveSuvahaVV();
                    break;

                default:
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                // Amount fields (E0/E1/E9 prefixes) trigger the recalculation. First-page fields
                // update the hashtable used for printing. Any other field is written directly into
                // the result row.
                if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1 || pVal.ItemUID.IndexOf("CALLAZA_E1", 0) > -1 || pVal.ItemUID.IndexOf("CALLAZA_E9", 0) > -1)
                {
                    // The three prefixes are searched anywhere in the UID, not only at its start.
                    // The recalculation copies the edited value into the row itself, so this
                    // branch needs no direct write.
                    this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
                else if (this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                {
                    // Stores the raw item value. Combo boxes store their description instead, in
                    // the combo handler.
                    this.callaza_i_htPrvaStrana[pVal.ItemUID] = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;
                }
                else
                {
                    // If the UID is not a column of the row, the DataRow indexer throws
                    // ArgumentException. Before a parent row is set, the row is null and this
                    // write throws NullReferenceException.
                    this.callaza_i_drResultSuvaha[pVal.ItemUID] = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                // Stores the description of the selected entry, not its value, under the combo's
                // UID. The Hashtable indexer adds the key when it is new, so every changed combo
                // on the form ends up in the hashtable passed to printing.
                this.callaza_i_htPrvaStrana[pVal.ItemUID] = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ComboDescription;
            }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only clicks on UIDs already in the hashtable are examined. Of those, only the three
            // option buttons change anything; text-field keys fall through the switch unchanged.
            if (this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
            {
                switch (pVal.ItemUID)
                {
                    // The three options are mutually exclusive, so the hashtable always has
                    // exactly one of them set to "1".
                    case "CALLAZA_OSPR":
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPR"] = "1";
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPM"] = "0";
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPP"] = "0";
                        break;

                    case "CALLAZA_OSPM":
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPR"] = "0";
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPM"] = "1";
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPP"] = "0";
                        break;

                    case "CALLAZA_OSPP":
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPR"] = "0";
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPM"] = "0";
                        this.callaza_i_htPrvaStrana["CALLAZA_OSPP"] = "1";
                        break;
                }
            }

            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Starts as allowed. Cancelling leaves BubbleEvent false and skips the base handler,
            // so SAP keeps the form open.
            BubbleEvent = true;

            try
            {
                // Closing is blocked while a save or load thread is running, because that thread
                // still uses this form.
                if (this.callaza_i_bThread) BubbleEvent = false;
            }
            catch { }

            // The base handler is reached only when closing is allowed, and its out value then
            // replaces the one set here.
            if (BubbleEvent) base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }


        #region Private metody

        /// <summary>
        /// Zobrazenie a nastavenie formulara
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            DataRow drRow;
            string sItemKey;

            // Order matters here. The first page is filled and its hashtable keys created before
            // the row loop. The rule tables are loaded before edit rights are decided from them.
            // The VV file is loaded last, so its values replace those copied from the row. Any
            // exception is rethrown with the method name prefixed, carrying only the original
            // message.
            try
            {
                // All six toolbar switches are passed false. The meaning of each position is
                // defined by the base class.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Copied once per load. The save workers read these fields rather than the add-on
                // properties.
                this.callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Nastavenie pre aktualizaciu
                if (this.CALLAZA_p_ParentFormFDPSUV != null)
                {
                    // Naplnenie prvej strany formulara
                    this.CALLAZA_m_PrvaStrana(true);

                    // Nemenit
                    this.callaza_i_alPolozkyX.Add("0102");
                    // ArrayList.Contains compares with Equals, so only a four-character slice
                    // exactly equal to one of these codes matches.
                    this.callaza_i_alPolozkyX.Add("0112");
                    this.callaza_i_alPolozkyX.Add("0452");
                    this.callaza_i_alPolozkyX.Add("0462");
                    this.callaza_i_alPolozkyX.Add("0472");
                    this.callaza_i_alPolozkyX.Add("0522");
                    this.callaza_i_alPolozkyX.Add("0532");
                    this.callaza_i_alPolozkyX.Add("0542");

                    // Only row 0 is used. A missing or empty result table skips value filling,
                    // edit rights and Popisy, but the button states and EM layout below still run.
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null && this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0)
                    {
                        // Rules are loaded once, and only when the parent form allows updating.
                        if (!this.callaza_i_bValuesPSU && this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                            this.CALLAZA_m_GetValuesPSU(this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);

                        this.callaza_i_drResultSuvaha = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];

                        // Naplnenie poloziek a pridanie stlpcov s popisnou casou
                        foreach (DataColumn dcColumn in this.callaza_i_drResultSuvaha.Table.Columns)
                        {
                            // Columns without an item of the same UID are skipped entirely, so the
                            // row may carry data the form never shows.
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains(dcColumn.ColumnName))
                            {
                                // Hodnota
                                this.CALLAZA_p_Items.Item(dcColumn.ColumnName).CALLAZA_p_ValueConverted = this.callaza_i_drResultSuvaha[dcColumn.ColumnName].ToString();

                                // Only amount columns get edit rights, Popisy entries and currency
                                // layout. Every other matching column just receives its value.
                                if (dcColumn.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || dcColumn.ColumnName.IndexOf("CALLAZA_E1", 0) > -1 || dcColumn.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
                                {
                                    // Nastavenie stavu povolenia editacie
                                    // Ak NIE je aktualizacia povolena vsetky su needitovatelne
                                    // Ak je aktualizacia PSU povolena
                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        // Ak je to polozka nechat needitovatelnu
                                        // 0102, 0112, 0452, 0462, 0472, 0522, 0532, 0542
                                        if (!this.callaza_i_alPolozkyX.Contains(dcColumn.ColumnName.Substring(5, 4)))
                                        {
                                            // Ak je aktualizacia sumacnych riadkov Y nastav vsetky povolene
                                            if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                            {
                                                // This branch sits inside the AktualizaciaPovolena
                                                // check, so the value assigned is always true. With
                                                // summary-row updating set to "Y", every amount
                                                // column outside the fixed code list becomes
                                                // editable.
                                                this.CALLAZA_p_Items.Item(dcColumn.ColumnName).CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                            }
                                            else
                                            {
                                                // Definovane polozky ktore povolit na zaklade DataTable z M01 udajov PSU a suvaha
                                                // DataTable callaza_i_dtDistinctPSU
                                                // 1.OUT itemy su povolene vsetky
                                                // 2.ak su rovnake prefixy a hodnota items.Lenght -1 nie je hodnota ItemInAkt2 tak povol editovat
                                                // 3.ak su rovnake prefixy a hodnota items.Lenght -1 nie je hodnota  ItemInPas5 tak povol editovat
                                                if (this.callaza_i_dtDistinctPSU != null && this.callaza_i_dtDistinctPSU.Rows.Count > 0 &&
                                                    this.callaza_i_dtDistinctPSU.Select("ItemOUT ='" + dcColumn.ColumnName.Substring(0, 8) + "'").Length == 0 &&
                                                    dcColumn.ColumnName.Substring(8, 1) != "3" && dcColumn.ColumnName.Substring(8, 1) != "7")
                                                    this.CALLAZA_p_Items.Item(dcColumn.ColumnName).CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                            }
                                        }
                                    }

                                    // Naplnenie DataTable Popisy
                                    if (dcColumn.ColumnName.IndexOf("1", dcColumn.ColumnName.Length - 1) > -1 || dcColumn.ColumnName.IndexOf("5", dcColumn.ColumnName.Length - 1) > -1)
                                    {
                                        // Only columns whose last character is "1" or "5" reach
                                        // here, because IndexOf starting at the last index
                                        // examines just that character. Characters 5 to 7 form the
                                        // Riadok key. The caption of static text "CALLAZA_L" plus
                                        // that key becomes its Popis, so that label item has to
                                        // exist for every such column.
                                        sItemKey = dcColumn.ColumnName.Substring(5, 3);

                                        drRow = this.callaza_i_dtPopisy.NewRow();
                                        drRow["Riadok"] = sItemKey;
                                        drRow["Popis"] = this.CALLAZA_p_Items.Item("CALLAZA_L" + sItemKey).CALLAZA_p_SboStaticText.Caption;
                                        this.callaza_i_dtPopisy.Rows.Add(drRow);
                                    }

                                    // Nastavenie Firemnych a systemovych stlpcov
                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                    {
                                        // The last character selects the layout: "3"/"4" get width
                                        // 170 and "5"/"6" width 251, but only when the
                                        // system-currency columns stay hidden. Other endings are
                                        // shown or hidden by the following block, or not at all.
                                        switch (dcColumn.ColumnName.Substring(dcColumn.ColumnName.Length - 1, 1))
                                        {
                                            // Stlpce C+
                                            case "3":
                                            case "4":
                                                this.CALLAZA_p_Items.Item(dcColumn.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                    this.CALLAZA_p_Items.Item(dcColumn.ColumnName).CALLAZA_p_SboItem.Width = 170;
                                                break;

                                            // Stlpce D+
                                            case "5":
                                            case "6":
                                                this.CALLAZA_p_Items.Item(dcColumn.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                    this.CALLAZA_p_Items.Item(dcColumn.ColumnName).CALLAZA_p_SboItem.Width = 251;
                                                break;
                                        }
                                    }

                                    // Stlpce S+
                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                    {
                                        // With both currencies shown, columns ending in 7, 8, 9 or
                                        // "a" only become visible and keep their position and
                                        // width. Endings from other families fall through this
                                        // switch unchanged.
                                        switch (dcColumn.ColumnName.Substring(dcColumn.ColumnName.Length - 1, 1))
                                        {
                                            // Stlpce C+
                                            case "7":
                                            case "8":
                                                this.CALLAZA_p_Items.Item(dcColumn.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    // Shown without the company columns, the system
                                                    // columns are moved left by the width of the hidden
                                                    // ones and widened to the same sizes as the company
                                                    // columns.
                                                    this.CALLAZA_p_Items.Item(dcColumn.ColumnName).CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items.Item(dcColumn.ColumnName).CALLAZA_p_SboItem.Left - 86;
                                                    this.CALLAZA_p_Items.Item(dcColumn.ColumnName).CALLAZA_p_SboItem.Width = 170;
                                                }
                                                break;

                                            // Stlpce D+
                                            case "9":
                                            case "a":
                                                this.CALLAZA_p_Items.Item(dcColumn.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    // Example: with only system currency, a column
                                                    // ending in "9" at Left 400 moves to 274 and gets
                                                    // width 251, matching the position freed by the
                                                    // hidden D+ company column.
                                                    this.CALLAZA_p_Items.Item(dcColumn.ColumnName).CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items.Item(dcColumn.ColumnName).CALLAZA_p_SboItem.Left - 126;
                                                    this.CALLAZA_p_Items.Item(dcColumn.ColumnName).CALLAZA_p_SboItem.Width = 251;
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Zaokruhlovanie ak je povolene je ucto, ak nie je ICU
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena || !this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        // When system currency is shown, or rounding is off in the parent, saving,
                        // loading and VV saving are all disabled. Printing is decided separately
                        // just below.
                        this.CALLAZA_p_Items.Item("CALLAZA_BUPO").CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_p_Items.Item("CALLAZA_BUS").CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled = false;
                    }

                    // Ak je systemova mena disablovat tlacidlo tlac
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        this.CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled = false;

                    // Akcia ak firemna a systemova mena su nastavit vsetky stlpcove hodnoty
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena && this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        // The EM items are handled outside the row loop, so their layout follows
                        // the currency flags even when the row has no matching columns. With both
                        // currencies, all eight are shown at their current position and width.
                        this.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        {
                            this.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Visible = true;

                            // Same shifts the row loop applies to system columns: 86 with width
                            // 170 for EM32 and EM42, and 126 with width 251 for EM52 and EM62.
                            this.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Left - 86;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Width = 170;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Left - 86;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Width = 170;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Left - 126;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Width = 251;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Left - 126;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Width = 251;
                        }

                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            // Company-only layout keeps positions and sets only the widths, like
                            // the "3"/"4" and "5"/"6" columns in the loop.
                            this.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Visible = true;

                            this.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Width = 170;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Width = 170;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Width = 251;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Width = 251;
                        }
                    }

                    // Ak je to VV varianta a je definovany file z ineho suboru nacitame hodnoty
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3" && !this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File.Equals(string.Empty)) this.CALLAZA_m_LoadSuvahaVV();
                    // Pane 1 is selected last, after any VV load, which itself clicks
                    // CALLAZA_FSUV1 before loading.
                    this.CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + e.Message);
            }
        }
        

        /// <summary>
        /// Nacitanie Values PSU pre prepocet
        /// </summary>
        /// <param name="callaza_a_sTemplateSuvaha">Nazov uctovej osnovy</param>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {
            // Loads the rule set for the given template and derives four views of it. A failed
            // call leaves all five tables as they were and the loaded flag false.
            try
            {
                ArrayList arParameters = new ArrayList();
                DataRow[] drRows;
                string sOUTItem = "";

                // The template name is the only parameter. The procedure name is built from the
                // add-on's namespace prefix and add-on code around a fixed suffix.
                arParameters.Add(callaza_a_sTemplateSuvaha);

                // Nacitanie riadkov s pravidlami pre prepocet z ucto
                CALLAZA_ResultSP rsResult = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab", arParameters, false);

                if (!rsResult.CALLAZA_p_IsError)
                {
                    // Stored as returned. All later code indexes its columns by position, so the
                    // procedure's column order has to stay fixed.
                    this.callaza_i_dtValuesPSU = rsResult.CALLAZA_p_ResultTable;

                    // Tabul'ka DistinctPSU
                    this.callaza_i_dtDistinctPSU = this.callaza_i_dtValuesPSU.Clone();
                    // Rows come back in the stored procedure's order. DistinctPSU keeps the first
                    // row of each run of equal ItemOUT values (ItemArray[2]), so duplicates are
                    // removed only when rows with the same ItemOUT are adjacent.
                    drRows = this.callaza_i_dtValuesPSU.Select();
                    for (int i = 0; i < drRows.Length; i++)
                    {
                        // sOUTItem starts empty, so a first row whose ItemOUT is also empty is
                        // skipped. Example: the ItemOUT sequence A, A, B, A imports A, B and A,
                        // three rows in all.
                        if (sOUTItem != drRows[i].ItemArray[2].ToString())
                        {
                            this.callaza_i_dtDistinctPSU.ImportRow(drRows[i]);
                            sOUTItem = drRows[i].ItemArray[2].ToString();
                        }
                    }

                    // Tabul'ka ItemINAkt1
                    this.callaza_i_dtValuesAkt1 = this.callaza_i_dtValuesPSU.Clone();
                    // Akt1, Akt2 and Pas5 are filtered subsets with the same schema as ValuesPSU,
                    // so the code can index their columns by position in the same way.
                    drRows = this.callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                    for (int i = 0; i < drRows.Length; i++)
                    {
                        // ImportRow copies the row's values into the clone, so each subset holds
                        // its own rows independent of ValuesPSU.
                        this.callaza_i_dtValuesAkt1.ImportRow(drRows[i]);
                    }

                    // Tabul'ka ItemINAkt2
                    this.callaza_i_dtValuesAkt2 = this.callaza_i_dtValuesPSU.Clone();
                    drRows = this.callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                    for (int i = 0; i < drRows.Length; i++)
                    {
                        this.callaza_i_dtValuesAkt2.ImportRow(drRows[i]);
                    }

                    // Tabul'ka ItemINPas5
                    this.callaza_i_dtValuesPas5 = this.callaza_i_dtValuesPSU.Clone();
                    drRows = this.callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                    for (int i = 0; i < drRows.Length; i++)
                    {
                        this.callaza_i_dtValuesPas5.ImportRow(drRows[i]);
                    }

                    // The flag is set only on success. After an error, the next edit queries the
                    // stored procedure again.
                    this.callaza_i_bValuesPSU = true;
                }
                else
                {
                    // The error description is shown and the method returns normally. Callers go
                    // on with whatever tables were loaded before, possibly none.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rsResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch(Exception e)
            {
                // Rethrows with the method name prefixed and only the original message.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPSU :: " + e.Message);
            }
        }


        /// <summary>
        /// Naplnenie prvej strany
        /// </summary>
        /// <param name="callaza_a_bLoadForm">Ak sa udaje nacitavaju z formulara alebo z udajov</param>
        private void CALLAZA_m_PrvaStrana(bool callaza_a_bLoadForm)
        {
            // With true the hashtable is filled using Add, and calling it a second time would
            // throw on duplicate keys. With false it only refreshes existing keys from the form.
            if (callaza_a_bLoadForm)
            {
                // The parent's template name is written into CALLAZA_ESAB and then read back, so
                // the cached name is the value as the item holds it.
                this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;
                this.callaza_i_sTemplateSUV = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;

                this.callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;

                // Without rounding, CALLAZA_EOM2 shows a fixed localized message, and both it and
                // CALLAZA_EULC1 become read-only. That message text is also what lands in the
                // hashtable under CALLAZA_EOM2.
                if (!this.callaza_i_bZaokruhlovanie)
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                    this.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value = this.callaza_i_sErrMsg;
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_EULC1", false);
                }

                // Period fields are copied as raw values from the parent's CMOO/CMOD and CROO/CROD
                // items.
                this.CALLAZA_p_Items.Item("CALLAZA_EMOO").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_CMOO").CALLAZA_p_Value;
                this.CALLAZA_p_Items.Item("CALLAZA_EMOD").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_CMOD").CALLAZA_p_Value;

                this.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_CROO").CALLAZA_p_Value;
                this.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value;

                // Pridanie do Hash tabul'ky
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EMOO", this.CALLAZA_p_Items.Item("CALLAZA_EMOO").CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EMOD", this.CALLAZA_p_Items.Item("CALLAZA_EMOD").CALLAZA_p_Value);

                this.callaza_i_htPrvaStrana.Add("CALLAZA_EROO", this.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EROD", this.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value);

                // Option buttons are stored as the strings "1" or "0", the same encoding the click
                // handler and the thread loader use.
                this.callaza_i_htPrvaStrana.Add("CALLAZA_OSPR", (this.CALLAZA_p_Items.Item("CALLAZA_OSPR").CALLAZA_p_SboOptionButton.Selected) ? "1" : "0");
                this.callaza_i_htPrvaStrana.Add("CALLAZA_OSPM", (this.CALLAZA_p_Items.Item("CALLAZA_OSPM").CALLAZA_p_SboOptionButton.Selected) ? "1" : "0");
                this.callaza_i_htPrvaStrana.Add("CALLAZA_OSPP", (this.CALLAZA_p_Items.Item("CALLAZA_OSPP").CALLAZA_p_SboOptionButton.Selected) ? "1" : "0");
            }
            else
            {
                this.callaza_i_htPrvaStrana["CALLAZA_EMOO"] = this.CALLAZA_p_Items.Item("CALLAZA_EMOO").CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_EMOD"] = this.CALLAZA_p_Items.Item("CALLAZA_EMOD").CALLAZA_p_Value;

                this.callaza_i_htPrvaStrana["CALLAZA_EROO"] = this.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_EROD"] = this.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value;

                this.callaza_i_htPrvaStrana["CALLAZA_OSPR"] = (this.CALLAZA_p_Items.Item("CALLAZA_OSPR").CALLAZA_p_SboOptionButton.Selected) ? "1" : "0";
                this.callaza_i_htPrvaStrana["CALLAZA_OSPM"] = (this.CALLAZA_p_Items.Item("CALLAZA_OSPM").CALLAZA_p_SboOptionButton.Selected) ? "1" : "0";
                this.callaza_i_htPrvaStrana["CALLAZA_OSPP"] = (this.CALLAZA_p_Items.Item("CALLAZA_OSPP").CALLAZA_p_SboOptionButton.Selected) ? "1" : "0";
            }

            if (callaza_a_bLoadForm)
            {
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
                // The text is the localized prefix followed by the caption of one parent option
                // chosen by CALLAZA_p_iTypOdDo. Any value other than 1, 2 or 3 leaves CALLAZA_EODD
                // as it was, and that value is still added to the hashtable.
                switch (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_iTypOdDo)
                {
                    case 1:
                        this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption;
                        break;

                    case 2:
                        this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption;
                        break;

                    case 3:
                        this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption;
                        break;
                }

                this.callaza_i_htPrvaStrana.Add("CALLAZA_EODD", this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value);
            }
            else
            {
                this.callaza_i_htPrvaStrana["CALLAZA_EODD"] = this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value;
            }

            // Ostatne hodnoty
            if (callaza_a_bLoadForm)
            {
                // These keys take whatever the items hold at this moment, so with true they record
                // the form's state as it opens.
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CD", this.CALLAZA_p_Items.Item("CALLAZA_CD").CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CM", this.CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CR", this.CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", this.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value);

                // The EMA field exists only in the suvahaNUJ2008sk_1 template, so it is added and
                // updated only for that template.
                if (this.callaza_i_sTemplateSUV == "suvahaNUJ2008sk_1") this.callaza_i_htPrvaStrana.Add("CALLAZA_EMA", this.CALLAZA_p_Items.Item("CALLAZA_EMA").CALLAZA_p_Value);

                this.callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", this.CALLAZA_p_Items.Item("CALLAZA_CDZ").CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", this.CALLAZA_p_Items.Item("CALLAZA_CMZ").CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CRZ", this.CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value);
            }
            else
            {
                this.callaza_i_htPrvaStrana["CALLAZA_CD"] = this.CALLAZA_p_Items.Item("CALLAZA_CD").CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CM"] = this.CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CR"] = this.CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_EOM2"] = this.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value;

                if (this.callaza_i_sTemplateSUV == "suvahaNUJ2008sk_1") this.callaza_i_htPrvaStrana["CALLAZA_EMA"] = this.CALLAZA_p_Items.Item("CALLAZA_EMA").CALLAZA_p_Value;

                this.callaza_i_htPrvaStrana["CALLAZA_CDZ"] = this.CALLAZA_p_Items.Item("CALLAZA_CDZ").CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CMZ"] = this.CALLAZA_p_Items.Item("CALLAZA_CMZ").CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CRZ"] = this.CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value;
            }

            if (callaza_a_bLoadForm)
            {
                // Zaokruhlovanie - ak je povolene
                if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                {
                    this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_06");
                }
                else
                {
                    this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_05");
                }

                // Ak je to 2009 tak prepis zaokruhlovanie text
                if (this.callaza_i_sTemplateSUV.IndexOf("2009") > -1)
                {
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_07");
                    }
                    else
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_04");
                    }
                }

                this.callaza_i_htPrvaStrana.Add("CALLAZA_EZAO", this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value);
            }
            else
            {
                this.callaza_i_htPrvaStrana["CALLAZA_EZAO"] = this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value;
            }
        }


        /// <summary>
        /// Print suvahy
        /// </summary>
        private void CALLAZA_m_PrintSuvaha()
        {
            // Runs on the UI thread, so the form stays busy until printing returns. The status bar
            // shows a localized wait text, and finally clears it whether printing succeeds or not.
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacSuvahaNUJ8 clsTlacSuvahaNUJ8 = new CALLAZA_TlacSuvahaNUJ8(this.CALLAZA_p_Bussiness);

                // The template name is set before the print call. The row, hashtable and Popisy
                // are passed as they stand, so values edited since load are printed.
                clsTlacSuvahaNUJ8.CALLAZA_p_TemplateSUV = this.callaza_i_sTemplateSUV;
                clsTlacSuvahaNUJ8.CALLAZA_m_TlacSuvahaNUJ8(this.callaza_i_drResultSuvaha, this.callaza_i_htPrvaStrana, this.callaza_i_dtPopisy);
            }
            catch (Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintSuvaha :: " + e.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }


        /// <summary>
        /// Ulozenie udajov formulara do suboru
        /// </summary>
        private void CALLAZA_m_SaveSuvaha()
        {
            try
            {
                System.Threading.Thread newThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_ThreadSaveSuvaha));
                // The work runs on a separate STA thread so the file dialogs and COM calls do not
                // block the UI event handler. callaza_i_bThread blocks closing the form while it
                // runs.
                newThread.SetApartmentState(ApartmentState.STA);
                // Start returns immediately. Errors inside the worker are reported by the worker
                // itself, so this catch only sees failures to create or start the thread.
                newThread.Start();
            }
            catch (Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveSuvaha :: " + e.Message);
            }
        }


        /// <summary>
        /// Thread na Ulozenie udajov formulara do suboru
        /// </summary>
        private void CALLAZA_m_ThreadSaveSuvaha()
        {
            try
            {
                this.callaza_i_bThread = true;
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                // The report name is the current CALLAZA_ESAB value, and the form itself is passed
                // as the source of the data.
                clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, this.callaza_i_TemplateDir, this.callaza_i_OutputDir, "", true, false);
            }
            catch (Exception e)
            {
                // Errors are shown in a message box from the worker thread, with the localized
                // cancel caption as the only button, and are not rethrown. An exception escaping a
                // worker thread would end the process.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveSuvaha :: " + e.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                this.callaza_i_bThread = false;
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }


        /// <summary>
        /// Ulozenie udajov formulara do suboru VV
        /// </summary>
        private void CALLAZA_m_SaveSuvahaVV()
        {
            try
            {
                System.Threading.Thread newThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_ThreadSaveSuvahaVV));
                newThread.SetApartmentState(ApartmentState.STA);
                newThread.Start();
            }
            catch (Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveSuvahaVV :: " + e.Message);
            }
        }


        /// <summary>
        /// Thread na Ulozenie udajov formulara do suboru
        /// </summary>
        private void CALLAZA_m_ThreadSaveSuvahaVV()
        {
            // The VV variant saves under the template name with the "_VV" suffix.
            string sSuvahaVV = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";

            try
            {
                // Unlike CALLAZA_m_ThreadSaveSuvaha, this worker sets and clears no status bar
                // text.
                this.callaza_i_bThread = true;
                CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, sSuvahaVV, this.callaza_i_TemplateDir, this.callaza_i_OutputDir, "", true, false);
            }
            catch (Exception e)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveSuvahaVV :: " + e.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                this.callaza_i_bThread = false;
            }
        }


        /// <summary>
        /// Nacitanie udajov formulara zo suboru
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            try
            {
                // Same pattern as the save: an STA worker is started and this method returns at
                // once.
                System.Threading.Thread newThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_ThreadLoadSuvaha));
                newThread.SetApartmentState(ApartmentState.STA);
                newThread.Start();
            }
            catch (Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvaha :: " + e.Message);
            }
        }


        /// <summary>
        /// Thread na Nacitanie udajov formulara zo suboru
        /// </summary>
        private void CALLAZA_m_ThreadLoadSuvaha()
        {
            string sXmlPath = string.Empty;
            string sFile = string.Empty;

            try
            {
                this.callaza_i_bThread = true;
                // An empty output directory makes the dialog open in the add-on's reports
                // directory. A configured directory that does not exist shows a message with
                // %par1% replaced by the path and leaves sFile empty. Nothing is then loaded, but
                // finally still runs.
                sXmlPath = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (sXmlPath.Equals(string.Empty))
                {
                    // The suggested file name is a localized text plus ".xml", and the filter is
                    // "xml". An empty result skips loading.
                    sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sXmlPath))
                    {
                        // A backslash is appended to the configured path here, while the fallback
                        // path is passed as the add-on gives it.
                        sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sXmlPath + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", sXmlPath), 1, "", "", "");
                    }
                }

                if (!sFile.Equals(string.Empty))
                {
                    // The first pane is shown and the template field is enabled so that loading
                    // can set values on the items. In finally, the field is disabled again
                    // whatever happens.
                    this.CALLAZA_p_Items.Item("CALLAZA_FSUV1").CALLAZA_m_Click();
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();

                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    // Values are loaded into the form's items by template name. The row is brought
                    // in line afterwards from the items, not the other way round.
                    clsVykazy.CALLAZA_m_LoadVykaz(this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, sFile);

                    // The option buttons are read back after loading so the print hashtable
                    // matches what was loaded.
                    this.callaza_i_htPrvaStrana["CALLAZA_OSPR"] = (this.CALLAZA_p_Items.Item("CALLAZA_OSPR").CALLAZA_p_SboOptionButton.Selected) ? "1" : "0";
                    this.callaza_i_htPrvaStrana["CALLAZA_OSPM"] = (this.CALLAZA_p_Items.Item("CALLAZA_OSPM").CALLAZA_p_SboOptionButton.Selected) ? "1" : "0";
                    this.callaza_i_htPrvaStrana["CALLAZA_OSPP"] = (this.CALLAZA_p_Items.Item("CALLAZA_OSPP").CALLAZA_p_SboOptionButton.Selected) ? "1" : "0";
                    // Called with false, the refresh uses the indexer, so it works on keys that
                    // already exist and updates every first-page key from the loaded items.
                    this.CALLAZA_m_PrvaStrana(false);

                    // Zmena udajov v drResultSuvaha
                    foreach (CALLAZA_Item callaza_iItem in this.CALLAZA_p_Items)
                    {
                        // Every item whose UID is also a column is copied, not only changed ones,
                        // so the row mirrors the loaded form. A value the column cannot store
                        // throws, and the catch below reports it.
                        if (this.callaza_i_drResultSuvaha.Table.Columns.Contains(callaza_iItem.CALLAZA_p_ItemUID))
                            this.callaza_i_drResultSuvaha[callaza_iItem.CALLAZA_p_ItemUID] = callaza_iItem.CALLAZA_p_ValueConverted;
                    }
                }
            }
            catch (Exception e)
            {
                // Reported, not rethrown, for the same reason as in the save workers.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadSuvaha :: " + e.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // This also runs when no file was chosen or loading failed partway, so the
                // template field is always left disabled.
                this.callaza_i_bThread = false;

                // Vycisti pole, nech sa opatovne nerobi load
                this.CALLAZA_p_Items.Item("CALLAZA_EDIC").CALLAZA_m_Click();

                // Disable pole so suborom
                this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;

                this.CALLAZA_p_SboForm.Update();
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }


        /// <summary>
        /// Nacitanie udajov formulara zo suboru
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV()
        {
            // Reading uses the same "_VV" name as CALLAZA_m_ThreadSaveSuvahaVV. The form is frozen
            // during loading and released in finally.
            string sSuvahaVV = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";

            // Called synchronously from CALLAZA_m_LoadForm, not on a worker thread, so the thread
            // flag is never set. Errors are rethrown to the load handler.
            try
            {
                string sFile = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;
                this.CALLAZA_p_Items.Item("CALLAZA_FSUV1").CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Freeze(true);

                // Nacitanie dat
                CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                // The file path comes from the parent form, not from a dialog, and the "_VV"
                // template name selects the VV layout for reading.
                clsVykazy.CALLAZA_m_LoadVykaz(this, sSuvahaVV, sFile);

                // Zmena udajov v drResultSuvaha
                foreach (CALLAZA_Item callaza_iItem in this.CALLAZA_p_Items)
                {
                    // Same copy as in the thread loader: every item that has a matching column
                    // writes its converted value into the row.
                    if (this.callaza_i_drResultSuvaha.Table.Columns.Contains(callaza_iItem.CALLAZA_p_ItemUID))
                        this.callaza_i_drResultSuvaha[callaza_iItem.CALLAZA_p_ItemUID] = callaza_iItem.CALLAZA_p_ValueConverted;
                }
            }
            catch (Exception e)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvahaVV :: " + e.Message);
            }
            finally
            {
                // Unfreezing happens in finally, so a failed load still leaves the form redrawing.
                this.CALLAZA_p_SboForm.Freeze(false);

                // Vycisti pole, nech sa opatovne nerobi load
                this.CALLAZA_p_Items.Item("CALLAZA_EDIC").CALLAZA_m_Click();

                this.CALLAZA_p_SboForm.Update();
            }
        }


        /// <summary>
        /// Prepocet hodnot na základe pravidiel zo súboru udajov PSU
        /// </summary>
        /// <param name="callaza_a_sItemUID">UID itemu hodnota ktorého sa prepočítava</param>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // arsS holds the UIDs to process in the current wave and starts with only the edited
            // UID. arsD gathers the outputs rewritten during that wave.
            ArrayList arsS = new ArrayList();
            ArrayList arsD = new ArrayList();
            // The last character of the edited UID selects the column family that drives the whole
            // recalculation: 1/2 are the first two amount columns, 3/4 and 7/8 the C+ and S+
            // columns, 5/6 and 9/a the D+ columns. The value stays fixed for every wave, so
            // dependents are recalculated in the same family as the edited cell.
            string sType = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            // In the 1/2 branch, iType selects the rule's input column as 3 + iType, so column 4
            // for "1" and column 5 for "2".
            int iType = 0;
            // sItemCOut is the edited cell's eight-character prefix. sItemGOut is the output
            // currently being rebuilt.
            string sItemCOut = "";
            string sItemGOut = "";

            // sItemINC is the full UID of one input (prefix plus column character). sItemIN
            // remembers the last output handled on the Pas5 path.
            string sItemINC = "";
            string sItemIN = "";

            double dSumaS = 0;

            // sOPBAP remembers the last output rebuilt on the C path. Both it and sItemIN are
            // reset for each processed UID, so they skip only consecutive rule rows with the same
            // output.
            string sOPBAP = "";

            // sOUTItemKey holds the column character for D results or for inputs mapped between C
            // and D columns.
            string sOUTItemKey = "";
            string sTypeD1 = string.Empty;
            // Records whether the catch has to unfreeze the form.
            bool bFreeze = false;

            try
            {
                // Ak nie su zadefinovane values tak load
                if (!this.callaza_i_bValuesPSU) this.CALLAZA_m_GetValuesPSU(this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);

                // The form value is copied into the result row first, so later sums read the
                // same number that the form displays.
                this.callaza_i_drResultSuvaha[callaza_a_sItemUID] = this.CALLAZA_p_Items.Item(callaza_a_sItemUID).CALLAZA_p_ValueConverted;

                // If the rule set is still missing or empty after the load attempt, only the
                // edited cell has been written to the row and no totals change. The form is never
                // frozen on that path.
                if (this.callaza_i_dtValuesPSU != null && this.callaza_i_dtValuesPSU.Rows.Count > 0)
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    this.CALLAZA_p_SboForm.Freeze(true);
                    bFreeze = true;

                    // Naplnenie arraylistu s hodnotami itemov ktore sa prepocitali
                    arsS.Add(callaza_a_sItemUID);

                    // Nastavit item s prefixom
                    sItemCOut = callaza_a_sItemUID.Substring(0, 8);

                    // Ak je to hodnota Debet alebo Kredit a polozka neexistuje ako ItemOUT vo ValuesPSU, vypocitaj rozdiel Debet - Kredit
                    // ItemINAkt1 - > C3 - C4 (CK sucet D+ - sucet C+ polozky s prefixom)
                    // ItemINAkt2 - > C7 - C9 (CK sucet S+ - sucet S- polozky s prefixom)
                    if ((callaza_a_sItemUID.Substring(8, 1) == "1" || callaza_a_sItemUID.Substring(8, 1) == "2") && this.callaza_i_dtValuesPSU.Select("ItemOUT='" + sItemCOut + "'").Length == 0)
                    {
                        // Example: with company currency, if prefix+"1" holds 500 and prefix+"2"
                        // holds 200, prefix+"3" becomes 300 on the form and in the row. Without
                        // company currency, the same 300 goes to prefix+"7". This runs once,
                        // before the waves, and its result cell is not queued in arsS.
                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            dSumaS = base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemCOut + "1").CALLAZA_p_ValueConverted) - base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemCOut + "2").CALLAZA_p_ValueConverted);

                            // Je null aj vypoctu
                            this.CALLAZA_p_Items.Item(sItemCOut + "3").CALLAZA_p_ValueConverted = dSumaS.ToString();

                            this.callaza_i_drResultSuvaha[sItemCOut + "3"] = (double)dSumaS;
                        }
                        else
                        {
                            // SystemC
                            dSumaS = base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemCOut + "1").CALLAZA_p_ValueConverted) - base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemCOut + "2").CALLAZA_p_ValueConverted);

                            // Je null aj vypoctu
                            this.CALLAZA_p_Items.Item(sItemCOut + "7").CALLAZA_p_ValueConverted = dSumaS.ToString();

                            this.callaza_i_drResultSuvaha[sItemCOut + "7"] = (double)dSumaS;
                        }
                    }

                    // The recalculation runs in waves: arsS holds the UIDs changed in the current
                    // wave and arsD collects every total rewritten because of them, so each wave
                    // feeds the next. The loop stops only when a wave produces no new dependents,
                    // which means the rule tables must not contain a cycle, or it never ends.
                    while (arsS.Count > 0)
                    {
                        // Cleared once per wave, not per item, so arsD collects the outputs of all
                        // UIDs in arsS.
                        arsD.Clear();

                        foreach (object objItem in arsS)
                        {
                            // Reset per UID, so rule rows matched for one UID do not suppress
                            // matches for the next.
                            dSumaS = 0;
                            sOPBAP = "";
                            sItemIN = "";

                            switch (sType)
                            {
                                case "1":
                                case "2":
                                    // Rows E991 and E992 are never used as a source in the 1/2
                                    // family, so editing them does not cascade further from this
                                    // branch.
                                    if ((objItem.ToString()).IndexOf("CALLAZA_E991") == -1 && (objItem.ToString()).IndexOf("CALLAZA_E992") == -1)
                                    {
                                        // Convert.ToInt16 is reached only for "1" or "2" here, so
                                        // iType is 1 or 2.
                                        iType = Convert.ToInt16(sType);

                                        // Riadok 1 Akt1 FClat1 findovne okamzite D-C=sz   C3+C4=S+ ak nie suma tak Akt1 Clat
                                        foreach (DataRow drRow in this.callaza_i_dtValuesPSU.Rows)
                                        {
                                            // 1 Akt1 findovne okamzite D-C=sz existuje v sql tak uloz, ak nie zober do dSuma s a inak sa uz nepouzije
                                            if (drRow.ItemArray[3 + iType].ToString() != "" && (objItem.ToString()).IndexOf(drRow.ItemArray[3 + iType].ToString()) > -1 && drRow.ItemArray[2].ToString() != sOPBAP)
                                            {
                                                // A rule matches when its input prefix for this
                                                // column type is non-empty and occurs anywhere
                                                // inside the processed UID (IndexOf, not equality),
                                                // and its output differs from the one just handled.
                                                sOPBAP = drRow.ItemArray[2].ToString();

                                                // Prefix riadka na prepocet
                                                sItemGOut = drRow.ItemArray[2].ToString();
                                                // The rebuilt output is queued for the next wave
                                                // with the same column character, so totals that use
                                                // this total as an input are refreshed too.
                                                arsD.Add(sItemGOut + sType);

                                                // Vypocet hodnoty C tak uloz do suvahy
                                                dSumaS = 0;

                                                switch (sType)
                                                {
                                                    // Riadok1   //  AKTIVA
                                                    case "1":
                                                        // For column "1", the total is the signed sum over
                                                        // all ItemINAkt1 rules with the same output, each
                                                        // input read from its column 4 plus "1". Example:
                                                        // inputs A(+) 100, B(+) 50 and C(-) 30 give 120. A
                                                        // sign other than "+" or "-" contributes nothing.
                                                        foreach (DataRow drRow1 in this.callaza_i_dtValuesAkt1.Rows)
                                                        {
                                                            if (drRow1.ItemArray[2].ToString() == drRow.ItemArray[2].ToString())
                                                            {
                                                                sItemINC = drRow1.ItemArray[3 + iType].ToString() + sType;
                                                                switch (drRow1.ItemArray[3].ToString())
                                                                {
                                                                    case "+":

                                                                        // For totals E991 and E992 a "+" input is added as
                                                                        // an absolute value, so a negative source cannot
                                                                        // lower these totals. "-" inputs are still
                                                                        // subtracted with their sign.
                                                                        if (drRow1["ItemOUT"].ToString() == "CALLAZA_E991" || drRow1["ItemOUT"].ToString() == "CALLAZA_E992")
                                                                        {
                                                                            // Example for E991/E992: with A = -100, B = 50 and C
                                                                            // = 30, the total is 100 + 50 - 30 = 120, where a
                                                                            // plain sum would give -80.
                                                                            dSumaS += Math.Abs(base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted));
                                                                        }
                                                                        else
                                                                        {
                                                                            dSumaS += base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted);
                                                                        }
                                                                        break;

                                                                    case "-":
                                                                        dSumaS -= base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }

                                                            }
                                                        }
                                                        break;


                                                    // Riadok2  //  PASSIVA
                                                    case "2":
                                                        // Column "2" uses the ItemINAkt2 subset and input
                                                        // column 5, and otherwise sums the same way as
                                                        // column "1".
                                                        foreach (DataRow drRow2 in this.callaza_i_dtValuesAkt2.Rows)
                                                        {
                                                            if (drRow2.ItemArray[2].ToString() == drRow.ItemArray[2].ToString())
                                                            {
                                                                sItemINC = drRow2.ItemArray[3 + iType].ToString() + sType;
                                                                switch (drRow2.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        if (drRow2["ItemOUT"].ToString() == "CALLAZA_E991" || drRow2["ItemOUT"].ToString() == "CALLAZA_E992")
                                                                        {
                                                                            dSumaS += Math.Abs(base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted));
                                                                        }
                                                                        else
                                                                        {
                                                                            dSumaS += base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted);
                                                                        }
                                                                        break;

                                                                    case "-":
                                                                        dSumaS -= base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        break;
                                                }

                                                // Nastavenie hodnoty C na formulari
                                                this.CALLAZA_p_Items.Item(sItemGOut + sType).CALLAZA_p_ValueConverted = dSumaS.ToString();

                                                this.callaza_i_drResultSuvaha[sItemGOut + sType] = (double)dSumaS;

                                                // Vypocet Hodnoty D1 a S Iba stlpce D1 a S3 alebo D1 a S7
                                                // CALLAZA_ItemCGO6017C1 + (D1 + D5)
                                                dSumaS = 0;

                                                // After the C total is rebuilt, its D1 companion
                                                // (column 3, or 7 without company currency) is
                                                // summed again from the ItemINAkt1 inputs of the
                                                // same total.
                                                if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    sTypeD1 = "3";
                                                }
                                                else
                                                {
                                                    sTypeD1 = "7";
                                                }

                                                // Prepocet D1
                                                foreach (DataRow drRow1 in this.callaza_i_dtValuesAkt1.Rows)
                                                {
                                                    if (drRow1["ItemOUT"].ToString() == drRow.ItemArray[2].ToString())
                                                    {
                                                        sItemINC = drRow1["ItemINAkt1"].ToString() + sTypeD1;
                                                        switch (drRow1.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                // The absolute-value rule is keyed here on the
                                                                // output being rebuilt, which is the same total the
                                                                // row filter already selected.
                                                                if (sItemGOut == "CALLAZA_E991" || sItemGOut == "CALLAZA_E992")
                                                                {
                                                                    dSumaS += Math.Abs(base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted));
                                                                }
                                                                else
                                                                {
                                                                    dSumaS += base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted);
                                                                }
                                                                break;

                                                            case "-":
                                                                dSumaS -= base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }

                                                }

                                                this.CALLAZA_p_Items.Item(sItemGOut + sTypeD1).CALLAZA_p_ValueConverted = dSumaS.ToString();

                                                this.callaza_i_drResultSuvaha[sItemGOut + sTypeD1] = (double)dSumaS;
                                            }

                                            // Riadok 5 vypocet dekurz uc
                                            if (drRow.ItemArray[6].ToString() != "" && (objItem.ToString()).IndexOf(drRow.ItemArray[6].ToString()) > -1 && drRow.ItemArray[2].ToString() != sItemIN)
                                            {
                                                // The Pas5 path matches on column 6 and has its own
                                                // duplicate check through sItemIN, so one rule row
                                                // can rebuild both a C total and a D total in the
                                                // same scan.
                                                sItemIN = drRow.ItemArray[2].ToString();

                                                if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    // The D result goes to column "5" with company
                                                    // currency and to "9" without. That cell is queued,
                                                    // but sType stays "1" or "2", so the next wave
                                                    // handles it with the 1/2 rules.
                                                    sOUTItemKey = "5";
                                                }
                                                else
                                                {
                                                    sOUTItemKey = "9";
                                                }

                                                // Prefix dekurziuov
                                                sItemGOut = drRow.ItemArray[2].ToString();
                                                arsD.Add(sItemGOut + sOUTItemKey);

                                                // Vypocet hodnoty
                                                dSumaS = 0;

                                                // Prepocet hodnoty dekurziva PASSIVA
                                                foreach (DataRow drRow5 in this.callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (drRow5.ItemArray[2].ToString() == drRow.ItemArray[2].ToString())
                                                    {
                                                        // Update kvoli sumacnemu riadku v Pas2011 xml chcem pouzivat pomocne riadky C3 alebo C7, ale ten sa nedostane do suvahy, lebo sa nemaju ukladat sumacne riadky a pouzivat potom M01
                                                        // takze namapuvanie na ine polozky
                                                        if (Convert.ToInt16(drRow5.ItemArray[6].ToString().Substring(5, 3)) < 61)
                                                        {
                                                            // Characters 5 to 7 of the input prefix are parsed
                                                            // as a number. Below 61, the input is read from
                                                            // column "3" or "7". From 61 up, it is read from the
                                                            // D column. Example: 45 reads the C column and 61
                                                            // the D column. A non-numeric slice throws
                                                            // FormatException, which the outer catch rethrows.
                                                            if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                            {
                                                                sItemINC = drRow5.ItemArray[6].ToString() + "3";
                                                            }
                                                            else
                                                            {
                                                                sItemINC = drRow5.ItemArray[6].ToString() + "7";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            sItemINC = drRow5.ItemArray[6].ToString() + sOUTItemKey;
                                                        }

                                                        switch (drRow5.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                // On the D side only total E993 gets the
                                                                // absolute-value treatment for "+" inputs.
                                                                if (drRow5["ItemOUT"].ToString() == "CALLAZA_E993")
                                                                {
                                                                    dSumaS += Math.Abs(base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted));
                                                                }
                                                                else
                                                                {
                                                                    dSumaS += base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted);
                                                                }
                                                                break;

                                                            case "-":
                                                                dSumaS -= base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }

                                                // Nastav hodnotu
                                                this.CALLAZA_p_Items.Item(sItemGOut + sOUTItemKey).CALLAZA_p_ValueConverted = dSumaS.ToString();

                                                this.callaza_i_drResultSuvaha[sItemGOut + sOUTItemKey] = (double)dSumaS;

                                                dSumaS = 0;
                                            }
                                        }
                                    }
                                    break;

                                // For C-column edits, the rule's column 4 is matched against the
                                // processed UID. The total is rebuilt in the same column from the
                                // ItemINAkt1 subset, then the related D total is rebuilt from
                                // Pas5, and both results are queued.
                                case "3":
                                case "4":
                                case "7":
                                case "8":
                                    // Vypocet Hodnoty D1 a S Iba stlpce D1 a S3 alebo D1 a S7
                                    foreach (DataRow drRow in this.callaza_i_dtValuesPSU.Rows)
                                    {
                                        // Riadok C
                                        if (drRow[4].ToString() != "" && (objItem.ToString()).IndexOf(drRow.ItemArray[4].ToString()) > -1 && drRow.ItemArray[2].ToString() != sOPBAP)
                                        {
                                            sOPBAP = drRow.ItemArray[2].ToString();

                                            // Prefix bunky a riadka v ucto PSU pre prerpocet
                                            sItemGOut = drRow.ItemArray[2].ToString() + sType;
                                            // Here sItemGOut already includes the column
                                            // character, unlike in the 1/2 branch.
                                            arsD.Add(sItemGOut);

                                            // Vypocet C
                                            dSumaS = 0;
                                            // Prepocet D1
                                            foreach (DataRow drRow1 in this.callaza_i_dtValuesAkt1.Rows)
                                            {
                                                if (drRow1.ItemArray[2].ToString() == drRow.ItemArray[2].ToString())
                                                {
                                                    // Inputs always come from column 4 of the rule, also
                                                    // for "4" and "8" edits, so the same ItemINAkt1
                                                    // prefixes feed all four C columns.
                                                    sItemINC = drRow1.ItemArray[4].ToString() + sType;
                                                    switch (drRow1.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            if (drRow1["ItemOUT"].ToString() == "CALLAZA_E991" || drRow1["ItemOUT"].ToString() == "CALLAZA_E992")
                                                            {
                                                                dSumaS += Math.Abs(base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                dSumaS += base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted);
                                                            }
                                                            break;

                                                        case "-":
                                                            dSumaS -= base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }


                                            // Nastav hodnotu C kvoli riadky v suvahe s prefixom samotym
                                            this.CALLAZA_p_Items.Item(sItemGOut).CALLAZA_p_ValueConverted = dSumaS.ToString();

                                            this.callaza_i_drResultSuvaha[sItemGOut] = (double)dSumaS;
                                            dSumaS = 0;
                                        }

                                        // Riadok 5 vypocet dekurz uc
                                        if (drRow.ItemArray[6].ToString() != "" && (objItem.ToString()).IndexOf(drRow.ItemArray[6].ToString()) > -1 && drRow.ItemArray[2].ToString() != sItemIN)
                                        {
                                            sItemIN = drRow.ItemArray[2].ToString();

                                            // C-to-D mapping: 3→5, 4→6, 7→9, 8→a. Example: editing
                                            // a "4" cell rebuilds the related D total in column
                                            // "6".
                                            switch (sType)
                                            {
                                                case "3":
                                                    sOUTItemKey = "5";
                                                    break;
                                                case "4":
                                                    sOUTItemKey = "6";
                                                    break;
                                                case "7":
                                                    sOUTItemKey = "9";
                                                    break;
                                                case "8":
                                                    sOUTItemKey = "a";
                                                    break;
                                            }

                                            // Prefix dekurziuov
                                            sItemGOut = drRow.ItemArray[2].ToString() + sOUTItemKey;
                                            arsD.Add(sItemGOut);

                                            // Vypocet hodnoty
                                            dSumaS = 0;

                                            // Prepocet hodnoty dekurziva PASSIVA
                                            foreach (DataRow drRow5 in this.callaza_i_dtValuesPas5.Rows)
                                            {
                                                if (drRow5.ItemArray[2].ToString() == drRow.ItemArray[2].ToString())
                                                {
                                                    // Same row-61 split as in the 1/2 branch, but below
                                                    // 61 the input comes from the edited column family
                                                    // (sType) rather than a fixed 3 or 7.
                                                    if (Convert.ToInt16(drRow5.ItemArray[6].ToString().Substring(5, 3)) < 61)
                                                    {
                                                        sItemINC = drRow5.ItemArray[6].ToString() + sType;
                                                    }
                                                    else
                                                    {
                                                        sItemINC = drRow5.ItemArray[6].ToString() + sOUTItemKey;
                                                    }


                                                    switch (drRow5.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            if (drRow5["ItemOUT"].ToString() == "CALLAZA_E993")
                                                            {
                                                                dSumaS += Math.Abs(base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                dSumaS += base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted);
                                                            }
                                                            break;

                                                        case "-":
                                                            dSumaS -= base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }

                                            // Nastav hodnotu
                                            this.CALLAZA_p_Items.Item(sItemGOut).CALLAZA_p_ValueConverted = dSumaS.ToString();

                                            this.callaza_i_drResultSuvaha[sItemGOut] = (double)dSumaS;
                                            dSumaS = 0;
                                        }

                                    }
                                    break;

                                // D-column edits look only at the Pas5 subset. A rule matches when
                                // its column 6 occurs in the processed UID, and its output is
                                // rebuilt in the same D column.
                                case "5":
                                case "6":
                                case "9":
                                case "a":
                                    // Vypocet Hodnoty D1 a S Iba stlpce D1 a S3 alebo D1 a S7
                                    // Prepocet hodnoty dekurziva PASSIVA
                                    foreach (DataRow drRow5 in this.callaza_i_dtValuesPas5.Rows)
                                    {
                                        // Riadok 5 vypocet dekurz uc
                                        if (drRow5.ItemArray[6].ToString() != "" && (objItem.ToString()).IndexOf(drRow5.ItemArray[6].ToString()) > -1 && drRow5.ItemArray[2].ToString() != sItemIN)
                                        {
                                            sItemIN = drRow5.ItemArray[2].ToString();

                                            // Reverse mapping from D to C: 5→3, 6→4, 9→7, a→8. It
                                            // is used only to read inputs below row 61.
                                            switch (sType)
                                            {
                                                case "5":
                                                    sOUTItemKey = "3";
                                                    break;
                                                case "6":
                                                    sOUTItemKey = "4";
                                                    break;
                                                case "9":
                                                    sOUTItemKey = "7";
                                                    break;
                                                case "a":
                                                    sOUTItemKey = "8";
                                                    break;
                                            }

                                            // Prefix dekurziuov
                                            sItemGOut = drRow5.ItemArray[2].ToString() + sType;
                                            // A D edit rebuilds no C total. Only the D output is
                                            // queued for the next wave.
                                            arsD.Add(sItemGOut);

                                            // Vypocet hodnoty
                                            dSumaS = 0;

                                            // Prepocet hodnoty dekurziva PASSIVA
                                            foreach (DataRow drRow55 in this.callaza_i_dtValuesPas5.Rows)
                                            {
                                                // The inner scan rereads Pas5 from the start for
                                                // each rule row matched by the outer loop,
                                                // collecting every input of that output.
                                                if (drRow55.ItemArray[2].ToString() == drRow5.ItemArray[2].ToString())
                                                {
                                                    // The mapping here is the reverse of the 3/4/7/8
                                                    // branch: below row 61 the input is read from the
                                                    // matching C column (sOUTItemKey), and from row 61
                                                    // up from the edited D column.
                                                    if (Convert.ToInt16(drRow55.ItemArray[6].ToString().Substring(5, 3)) < 61)
                                                    {
                                                            sItemINC = drRow55.ItemArray[6].ToString() + sOUTItemKey;
                                                    }
                                                    else
                                                    {
                                                        sItemINC = drRow55.ItemArray[6].ToString() + sType;
                                                    }


                                                    switch (drRow55.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            if (drRow55["ItemOUT"].ToString() == "CALLAZA_E993")
                                                            {
                                                                dSumaS += Math.Abs(base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                dSumaS += base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted);
                                                            }
                                                            break;

                                                        case "-":
                                                            dSumaS -= base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(sItemINC).CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }

                                            // Nastav hodnotu
                                            this.CALLAZA_p_Items.Item(sItemGOut).CALLAZA_p_ValueConverted = dSumaS.ToString();

                                            this.callaza_i_drResultSuvaha[sItemGOut] = (double)dSumaS;
                                            dSumaS = 0;
                                        }
                                    }
                                    break;
                            }
                        }

                        // Clear arraya a nastavenie pre ďalší prepočet
                        arsS.Clear();
                        // The next wave works on a copy of the dependents, because arsD is cleared
                        // at the start of every pass.
                        arsS = (ArrayList)arsD.Clone();
                    }

                    // Freeze and the status bar are reset here on success, and in catch if an
                    // exception is thrown.
                    this.CALLAZA_p_SboForm.Freeze(false);
                    bFreeze = false;
                    this.CALLAZA_p_SboForm.Update();
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
            }
            catch (Exception e)
            {
                // Freeze is undone only if it was set. Before freezing, only the status bar text
                // may have been set, and it is then left as it is.
                if (bFreeze)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                // Only the message survives, prefixed with form and method name. Values already
                // written to the form and row before the failure stay as they are.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + e.Message);
            }
        }

        #endregion
    }
}
