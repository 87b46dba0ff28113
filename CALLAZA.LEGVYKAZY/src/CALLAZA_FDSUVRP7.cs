/*
 * Shows one row of values owned by the parent CALLAZA_FDPSUV form and keeps form items, that row
 * and a page one hashtable in step. Form load copies every row column into the item of the same
 * name, then fills the hashtable, lays out the currency columns and reads item labels from XML.
 * Edits flow back through the validate, combo and click handlers, and edits to E0 and E1 items
 * start a wave-by-wave recalculation. That recalculation uses rule tables that a stored procedure
 * fills on first need and that the form then keeps. Printing runs on the UI thread. Export and
 * import run on STA worker threads whose busy flag makes the close handler refuse to close.
 */
using System;
using System.Data;
using SAPbouiCOM;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using System.Threading;
using System.Collections;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;
using DataRow = System.Data.DataRow;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Form for the balance sheet statement. Values arrive in the parent form's result row. Edits
    /// are mirrored back into that row, and dependent totals are recalculated from the summing
    /// rules returned by the stored procedure.
    /// </summary>
    public class CALLAZA_FDSUVRP7 : CALLAZA_Form
    {
        #region "Atributes"
        /// <summary>
        /// Add-on passed to the constructor. It supplies the application object, the business
        /// object, the template and report folders, and the prefix and code used to build the
        /// stored procedure name.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Becomes true only after CALLAZA_m_GetValuesPSU has filled all four derived tables.
        /// Nothing in this class resets it, so after one success the procedure is not run again for
        /// this form instance.
        /// </summary>
        private bool callaza_i_bValuesPSU;
        /// <summary>
        /// Rounding flag. It is taken from the parent at load, can be re-read from the hidden
        /// CALLAZA_HZAO item by CALLAZA_m_PrvaStrana(false), and is handed to the printer and to
        /// both XML loaders.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie;
        /// <summary>
        /// Scratch holder for text fetched from the language tables. It is reused as the prefix of
        /// the CALLAZA_EODD text and as the message shown when the configured output folder is
        /// missing.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Full result of the summing rule procedure. The recalculation reads it by position
        /// (indexes 2 to 6) and by column name (ItemOUT and the three ItemIN columns).
        /// </summary>
        private DataTable callaza_i_dtValuesPSU;
        /// <summary>
        /// Copy of the rule table that keeps the first row of each run of adjacent rows sharing the
        /// same index 2 value. CALLAZA_m_LoadForm only asks whether a name appears in its ItemOUT
        /// column.
        /// </summary>
        private DataTable callaza_i_dtDistinctPSU;
        /// <summary>
        /// Rule rows with a non-empty ItemINAkt1. They serve the column 1 totals, the summary total
        /// in column 3 or 7, and edits in columns 3, 4, 7 and 8.
        /// </summary>
        private DataTable callaza_i_dtValuesAkt1;
        /// <summary>
        /// Rule rows with a non-empty ItemINAkt2. They are used only when the edited item ends in
        /// 2.
        /// </summary>
        private DataTable callaza_i_dtValuesAkt2;
        /// <summary>
        /// Rule rows with a non-empty ItemINPas5. Every total on the other side of the statement
        /// (columns 5, 6, 9 and a) is built from these.
        /// </summary>
        private DataTable callaza_i_dtValuesPas5;
        /// <summary>
        /// Captured from the add-on at load and passed unchanged to both export calls.
        /// </summary>
        private string callaza_i_TemplateDir = "";
        /// <summary>
        /// Output folder captured at load for the export calls. Import asks the business object for
        /// its own folder and does not read this field.
        /// </summary>
        private string callaza_i_OutputDir = "";
        /// <summary>
        /// Busy flag. Each worker thread sets it at the start of its try block and clears it in
        /// finally, and CALLAZA_m_FORM_CLOSE_BeforeActionTRUE reads it to refuse closing.
        /// </summary>
        private bool callaza_i_bThread;
        /// <summary>
        /// Template name. Only CALLAZA_m_PrvaStrana(true) assigns it. It picks the label file,
        /// decides whether the CALLAZA_EMA key exists, and selects the wording used for 2009
        /// templates.
        /// </summary>
        private string callaza_i_sTemplateSuvaha = "";
        /// <summary>
        /// Page one values keyed by item UID, all stored as strings. Whether an item UID is a key
        /// also decides which branch the validate, combo and click handlers take, so adding a key
        /// changes how edits to that item are routed.
        /// </summary>
        private Hashtable callaza_i_htPrvaStrana = new Hashtable();
        /// <summary>
        /// Row 0 of the parent's result table, shared rather than copied. It stays null when the
        /// parent has no result or no rows, because it is assigned in only one place.
        /// </summary>
        private DataRow callaza_i_drResultSuvaha;
        /// <summary>
        /// Filled once by ReadXml at load. Only its Popisy table is used, both to set item labels
        /// and as the third argument of the print call.
        /// </summary>
        private DataSet callaza_i_dsOznaceniaPopisy = new DataSet();
        /// <summary>
        /// Typed parent. It is non-null only when the parent's runtime type name matches exactly,
        /// and every parent value in this class is reached through it.
        /// </summary>
        private CALLAZA_FDPSUV callaza_i_clsFDPSUV;
        #endregion

        #region "Constructors"
        //Normalny konstruktor
        public CALLAZA_FDSUVRP7(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Sets callaza_i_clsFDPSUV. CALLAZA_m_LoadForm reaches the parent only through that
            // field and skips all value loading while it is null.
            this.CALLAZA_m_SettingParentForms();
        }
        #endregion

        #region "Functions"
        /// <summary>
        /// Keeps a typed reference to the parent only when it is CALLAZA_FDPSUV. With any other
        /// parent it stays null and CALLAZA_m_LoadForm loads no values.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // With no parent object at all nothing is stored, which has the same effect as a
            // parent of another type.
            if (this.CALLAZA_p_ParentObject != null)
            {
                string callaza_l_sParentObjectName;
                callaza_l_sParentObjectName = this.CALLAZA_p_ParentObject.GetType().FullName;
                // The match is on the full type name string, not a type test. An object of a class
                // derived from CALLAZA_FDPSUV has a different full name, so it falls to default
                // and is not used.
                switch (callaza_l_sParentObjectName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV":
                        this.callaza_i_clsFDPSUV = (CALLAZA_FDPSUV)this.CALLAZA_p_ParentObject;
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region "Properties"
        /// <summary>
        /// Exposes the add-on given to the constructor, so that helper classes that receive this
        /// form can use it.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Read from the add-on on every access rather than cached in this form.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Null unless the parent is exactly CALLAZA_FDPSUV. Callers in this class check it only in
        /// CALLAZA_m_LoadForm and otherwise rely on that load having found a parent.
        /// </summary>
        public CALLAZA_FDPSUV CALLAZA_p_ParentFormFDPSUV
        {
            get { return this.callaza_i_clsFDPSUV; }
        }
        #endregion

        #region "Overriden Functions"
        /// <summary>
        /// Fills the form before the base handler runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // If CALLAZA_m_LoadForm throws, its prefixed exception leaves this method before the
            // base handler runs.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion

        #region "Metody pre udalosti - udalosti typu ITEM_PRESSED, COMBO_SELECT, FORM_RESIZE, CLICK..."
        /// <summary>
        /// Tab buttons CALLAZA_FSUV1 to CALLAZA_FSUV9 switch to the pane of the same number. The
        /// base handler runs in finally, so BubbleEvent is always assigned.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Any item UID not listed falls through the switch unchanged, and the base handler
                // still runs in finally.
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
                    case "CALLAZA_FSUV7":
                        this.CALLAZA_p_SboForm.PaneLevel = 7;
                        break;
                    case "CALLAZA_FSUV8":
                        this.CALLAZA_p_SboForm.PaneLevel = 8;
                        break;
                    case "CALLAZA_FSUV9":
                        this.CALLAZA_p_SboForm.PaneLevel = 9;
                        break;
                }
            }
            catch (Exception ex)
            {
                // The error is only shown. The tab press still reaches the base handler, which
                // assigns BubbleEvent.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // This runs after the press has been processed. Printing completes before the base
            // handler, while the three other buttons only start a worker thread and return at
            // once.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    // Runs on the UI thread. An exception from it leaves this method before the
                    // base handler is called.
                    this.CALLAZA_m_PrintSuvaha();
                    break;
                case "CALLAZA_BUS":
                    // Export runs on a new thread. A second press while it is running starts
                    // another thread, because nothing here tests callaza_i_bThread before
                    // starting.
                    this.CALLAZA_m_SaveSuvaha();
                    break;
                case "CALLAZA_BNS":
                    // Import also runs on its own thread. It opens a file dialog from that thread
                    // and writes into this form's items and the shared row.
                    this.CALLAZA_m_LoadSuvaha();
                    break;
                case "CALLAZA_BUPO":
                    // Same as the export above, but for the _VV variant of the template.
                    this.CALLAZA_m_SaveSuvahaVV();
                    break;
                default:
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// The order of the checks decides where an edit is stored. E0 and E1 items trigger a
        /// recalculation, which also writes the row. Page one fields go to the hashtable. Anything
        /// else is written straight into the result row, so it must be a column of that row.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                // The test uses IndexOf, so it is true when E0 or E1 appears anywhere in the UID.
                // Edits to E8 and E9 items do not match and fall to the last branch, where they
                // are stored without any recalculation.
                if ((pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1 || pVal.ItemUID.IndexOf("CALLAZA_E1", 0) > -1))
                {
                    // The recalculation writes the edited value into the result row itself before
                    // it computes any totals.
                    this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
                else if (this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                {
                    // Page one values are kept as entered, not converted, because they are printed
                    // as text.
                    this.callaza_i_htPrvaStrana[pVal.ItemUID] = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                }
                else
                {
                    // Takes the converted value, not the display text. An item that is neither in
                    // the hashtable nor a column of the row makes the DataRow string indexer throw
                    // an ArgumentException.
                    this.callaza_i_drResultSuvaha[pVal.ItemUID] = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted;
                }
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only combos already keyed in the hashtable are tracked. These are the four
            // parent-copied CALLAZA_CMOO, CALLAZA_CROO, CALLAZA_CMOD and CALLAZA_CROD values.
            if (pVal.ItemChanged && this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
            {
                // Combo boxes store the description text, not the selected value.
                this.callaza_i_htPrvaStrana[pVal.ItemUID] = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ComboDescription;
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Keeps the two option buttons mutually exclusive in the hashtable, so exactly one is
            // "1" after a click.
            if (this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
            {
                // Any other hashtable key that is clicked is left unchanged by this switch.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_OUZR":
                        this.callaza_i_htPrvaStrana["CALLAZA_OUZR"] = "1";
                        this.callaza_i_htPrvaStrana["CALLAZA_OUZM"] = "0";
                        break;
                    case "CALLAZA_OUZM":
                        this.callaza_i_htPrvaStrana["CALLAZA_OUZR"] = "0";
                        this.callaza_i_htPrvaStrana["CALLAZA_OUZM"] = "1";
                        break;
                }
            }
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Closing is refused while a background export or import is running, because the thread
        /// keeps using this form's items.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            // Any exception while reading the flag leaves BubbleEvent true, so closing goes ahead.
            try { if (this.callaza_i_bThread) { BubbleEvent = false; } } catch { }
            // When closing is refused, the base handler is not called and the form stays open.
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        #endregion

        #region "Metody k udalostiam tlacidiel, comboboxov.."
        /// <summary>
        /// Fills the form from the parent form's result row. It also sets which items are editable
        /// and visible for the chosen currency modes, and loads the item labels. Any failure is
        /// rethrown with the method name prefixed.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Turns off all six toolbar options for this form before any values are loaded.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // Both folders are read once here, so the worker threads use the paths that were
                // current at load.
                this.callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Without a CALLAZA_FDPSUV parent the whole value and layout block is skipped.
                // Only the labels are read, and callaza_i_sTemplateSuvaha stays empty, so the
                // label file name becomes the templates path followed by _p.xml.
                if (this.CALLAZA_p_ParentFormFDPSUV != null)
                {
                    // Must run first. It sets callaza_i_sTemplateSuvaha, which the label file name
                    // further down depends on, and fills the page one table that the event
                    // handlers look up.
                    this.CALLAZA_m_PrvaStrana(true);
                    // A null or empty result leaves callaza_i_drResultSuvaha null. The visibility
                    // and button rules further down still run in that case.
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null && this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0)
                    {
                        // Rules are needed before the loop below, because it uses dtDistinct to
                        // decide which items may be edited.
                        if (!this.callaza_i_bValuesPSU && this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                        {
                            // Fetches the rule tables early so that dtDistinct can decide which
                            // items to enable. A failure here only shows a message, and the loop
                            // below then enables nothing unless summary row update is Y.
                            this.CALLAZA_m_GetValuesPSU(this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                        }
                        // This form edits the parent's row directly rather than a copy, so the
                        // parent sees every change.
                        this.callaza_i_drResultSuvaha = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];
                        // Walks the row's columns, not the form's items. An item with no matching
                        // column keeps its designed value, and a column with no item is skipped.
                        foreach (DataColumn callaza_l_dcItem in this.callaza_i_drResultSuvaha.Table.Columns)
                        {
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dcItem.ColumnName))
                            {
                                // A DBNull cell becomes an empty string through ToString, so empty
                                // amounts show as empty items.
                                this.CALLAZA_p_Items[callaza_l_dcItem.ColumnName].CALLAZA_p_ValueConverted = this.callaza_i_drResultSuvaha[callaza_l_dcItem.ColumnName].ToString();
                                // Only amount items in the E0, E1, E8 and E9 ranges are touched
                                // for enabling and layout.
                                if (callaza_l_dcItem.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || callaza_l_dcItem.ColumnName.IndexOf("CALLAZA_E1", 0) > -1 || callaza_l_dcItem.ColumnName.IndexOf("CALLAZA_E9", 0) > -1 || callaza_l_dcItem.ColumnName.IndexOf("CALLAZA_E8", 0) > -1)
                                {
                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        // With summary row update set to "Y", every amount item is
                                        // editable. Otherwise an item that is a total, or that
                                        // sits in summary column 3 or 7, stays disabled, so
                                        // computed values cannot be overwritten by hand.
                                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            this.CALLAZA_p_Items[callaza_l_dcItem.ColumnName].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                        else if (this.callaza_i_dtDistinctPSU != null && this.callaza_i_dtDistinctPSU.Rows.Count > 0 && this.callaza_i_dtDistinctPSU.Select("ItemOUT ='" + callaza_l_dcItem.ColumnName.Substring(0, 12) + "'").Length == 0 && callaza_l_dcItem.ColumnName.Substring(12, 1) != "3" && callaza_l_dcItem.ColumnName.Substring(12, 1) != "7")
                                        {
                                            // Both enabling branches assign the same value, which
                                            // is true here because this code runs only when update
                                            // is allowed.
                                            this.CALLAZA_p_Items[callaza_l_dcItem.ColumnName].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                    }
                                    // When only one currency mode is shown, its columns are
                                    // widened to fill the space of the hidden mode. The 86 and 126
                                    // shifts move the system currency columns into the places of
                                    // the company currency columns.
                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                    {
                                        // The column is read from the last character of the name.
                                        // Names ending in 1 or 2 match no case, so their
                                        // visibility, width and position are left as designed.
                                        switch (callaza_l_dcItem.ColumnName.Substring(callaza_l_dcItem.ColumnName.Length - 1, 1))
                                        {
                                            case "3":
                                            case "4":
                                                this.CALLAZA_p_Items[callaza_l_dcItem.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                // When both modes are shown, the items keep their
                                                // designed width. Only a company-only layout widens
                                                // columns 3 and 4 to 170 and columns 5 and 6 to 251.
                                                if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {
                                                    this.CALLAZA_p_Items[callaza_l_dcItem.ColumnName].CALLAZA_p_SboItem.Width = 170;
                                                }
                                                break;
                                            case "5":
                                            case "6":
                                                this.CALLAZA_p_Items[callaza_l_dcItem.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {
                                                    this.CALLAZA_p_Items[callaza_l_dcItem.ColumnName].CALLAZA_p_SboItem.Width = 251;
                                                }
                                                break;
                                        }
                                    }
                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                    {
                                        switch (callaza_l_dcItem.ColumnName.Substring(callaza_l_dcItem.ColumnName.Length - 1, 1))
                                        {
                                            case "7":
                                            case "8":
                                                this.CALLAZA_p_Items[callaza_l_dcItem.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    // Left is reduced relative to its current value, so
                                                    // the shift assumes the designed position and is
                                                    // applied once per load.
                                                    this.CALLAZA_p_Items[callaza_l_dcItem.ColumnName].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items[callaza_l_dcItem.ColumnName].CALLAZA_p_SboItem.Left - 86;
                                                    this.CALLAZA_p_Items[callaza_l_dcItem.ColumnName].CALLAZA_p_SboItem.Width = 170;
                                                }
                                                break;
                                            case "9":
                                            case "a":
                                                this.CALLAZA_p_Items[callaza_l_dcItem.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    // Columns 9 and a get the larger shift and width,
                                                    // matching the 251 width that columns 5 and 6 get in
                                                    // the company-only layout.
                                                    this.CALLAZA_p_Items[callaza_l_dcItem.ColumnName].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items[callaza_l_dcItem.ColumnName].CALLAZA_p_SboItem.Left - 126;
                                                    this.CALLAZA_p_Items[callaza_l_dcItem.ColumnName].CALLAZA_p_SboItem.Width = 251;
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // These buttons stay disabled whenever the system currency is shown.
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        this.CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
                    }

                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        // Printing is also blocked whenever the system currency is shown, even
                        // when the company currency is shown too.
                        this.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    // The EM items come in pairs: names ending in 1 follow the company currency
                    // columns and names ending in 2 follow the system currency columns. With both
                    // modes on, all eight are shown at their designed size and position.
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena && this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        {
                            // System currency only: EM32 and EM42 get the same shift of 86 and
                            // width of 170 as amount columns 7 and 8, and EM52 and EM62 get the
                            // shift of 126 and width of 251 of columns 9 and a.
                            this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left - 86;
                            this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Width = 170;
                            this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left - 86;
                            this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Width = 170;
                            this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left - 126;
                            this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Width = 251;
                            this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left - 126;
                            this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Width = 251;
                        }
                        // Company currency only: no shift is needed, so only the widths are set,
                        // 170 for EM31 and EM41 and 251 for EM51 and EM61, the same as amount
                        // columns 3 to 6.
                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = 170;
                            this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Width = 170;
                            this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Width = 251;
                            this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Width = 251;
                        }
                    }
                    //ak nacitavam E-Uzavierku povolenie na aktualizaciu == "Y",udaje sa loadnu z ROPO2002sk_3 => load suvaha z XML                    
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3" && !this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File.Equals(string.Empty))
                    {
                        // The load writes into callaza_i_drResultSuvaha, which is set only when
                        // the parent's result has rows. It runs after the layout so that the
                        // loaded values land in items that are already placed.
                        this.CALLAZA_m_LoadSuvahaVV();
                    }
                    // Pane 1 is selected last, after any file load that may have clicked other
                    // items.
                    this.CALLAZA_p_SboForm.PaneLevel = 1;
                }
                // 2009 templates use the 2007 label file. The templates path is joined with no
                // separator, so it must end with one.
                this.callaza_i_dsOznaceniaPopisy.ReadXml(this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath + this.callaza_i_sTemplateSuvaha.Replace("2009","2007") + "_p.xml");
                string callaza_l_Oznac;
                string callaza_l_Popis;
                //Oznacenia a Popisy itemov.
                foreach (DataRow callaza_l_row in this.callaza_i_dsOznaceniaPopisy.Tables["Popisy"].Rows)
                {
                    callaza_l_Oznac = callaza_l_row["OznacItem"].ToString();
                    callaza_l_Popis = callaza_l_row["PopisItem"].ToString();
                    // Each label row can name two target items, one for the code text and one for
                    // the description. An empty name skips that half of the row.
                    if (callaza_l_Oznac != "")
                    {
                        this.CALLAZA_p_Items[callaza_l_Oznac].CALLAZA_p_Value = callaza_l_row["Oznac"].ToString();
                    }
                    if (callaza_l_Popis != "")
                    {
                        this.CALLAZA_p_Items[callaza_l_Popis].CALLAZA_p_Value = callaza_l_row["Popis"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message text is carried on, prefixed with the form and method name, so
                // callers see where the load failed.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs the summing rule procedure for the given template and splits its result into lookup
        /// tables. dtDistinct holds one row per total. dtAkt1, dtAkt2 and dtPas5 hold only the rows
        /// that have a column 1 input, a column 2 input or an index 6 input. On a procedure error a
        /// message is shown and callaza_i_bValuesPSU stays false, so the next recalculation
        /// retries.
        /// </summary>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {
            try
            {
                // The procedure takes the template name as its single parameter.
                ArrayList callaza_l_alTemplate = new ArrayList();
                DataRow[] callaza_l_rows;
                string callaza_l_principSkupinSum = "";
                callaza_l_alTemplate.Add(callaza_a_sTemplateSuvaha);
                // The procedure name is built from the add-on's prefix and code around a fixed
                // middle part, so each add-on instance calls its own copy.
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_l_rspValuesPSU = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab", callaza_l_alTemplate, false);
                if (!callaza_l_rspValuesPSU.CALLAZA_p_IsError)
                {
                    this.callaza_i_dtValuesPSU = callaza_l_rspValuesPSU.CALLAZA_p_ResultTable;
                    // Clone copies only the schema, so each derived table starts empty with the
                    // same columns and positions as the full result.
                    this.callaza_i_dtDistinctPSU = this.callaza_i_dtValuesPSU.Clone();
                    callaza_l_rows = this.callaza_i_dtValuesPSU.Select();
                    //distinct DT
                    for (int i = 0; i < callaza_l_rows.Length; i++)
                    {
                        // Only adjacent duplicates collapse, so the procedure's row order matters.
                        // Index 2 values A, A, B, A give A, B, A. The first row is taken unless
                        // its index 2 is empty, because the comparison starts from an empty
                        // string.
                        if (callaza_l_principSkupinSum != callaza_l_rows[i].ItemArray[2].ToString())
                        {
                            // ImportRow copies the row's values into the clone, and the source
                            // table is not changed.
                            this.callaza_i_dtDistinctPSU.ImportRow(callaza_l_rows[i]);
                            callaza_l_principSkupinSum = callaza_l_rows[i].ItemArray[2].ToString();
                        }
                    }
                    this.callaza_i_dtValuesAkt1 = this.callaza_i_dtValuesPSU.Clone();
                    // Empty input names mean the rule has no input in that column, so those rows
                    // are left out and later loops need not test for them.
                    callaza_l_rows = this.callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                    for (int i = 0; i < callaza_l_rows.Length; i++)
                    {
                        this.callaza_i_dtValuesAkt1.ImportRow(callaza_l_rows[i]);
                    }
                    this.callaza_i_dtValuesAkt2 = this.callaza_i_dtValuesPSU.Clone();
                    // Same filtering for the column 2 inputs.
                    callaza_l_rows = this.callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                    for (int i = 0; i < callaza_l_rows.Length; i++)
                    {
                        this.callaza_i_dtValuesAkt2.ImportRow(callaza_l_rows[i]);
                    }
                    this.callaza_i_dtValuesPas5 = this.callaza_i_dtValuesPSU.Clone();
                    // Same filtering for the inputs of the other side of the statement.
                    callaza_l_rows = this.callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                    for (int i = 0; i < callaza_l_rows.Length; i++)
                    {
                        this.callaza_i_dtValuesPas5.ImportRow(callaza_l_rows[i]);
                    }
                    // Set only after every table is filled, so a failure part way leaves the flag
                    // false.
                    this.callaza_i_bValuesPSU = true;
                }
                else
                {
                    // No exception follows. Callers continue with whatever tables were set before,
                    // which are still null on the first attempt.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rspValuesPSU.CALLAZA_p_ErrorDescription);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the procedure call or the Select filters are rethrown with the
                // method name prefixed.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPSU :: " + ex.Message);
            }
        }

        /// <summary>
        /// Mirrors the page one fields into callaza_i_htPrvaStrana, which printing uses. With true
        /// it fills the items from the parent and adds the keys. Adding the same key twice throws,
        /// so true may be used only once per form instance. With false it only copies the current
        /// item values into existing keys.
        /// </summary>
        private void CALLAZA_m_PrvaStrana(bool callaza_a_bLoadForm)
        {
            //Zaokruhlovanie
            if (callaza_a_bLoadForm)
            {
                // The template is written to CALLAZA_ESAB and read back from it, so the field
                // holds the item's text. The export and import workers later read the template
                // from the same item.
                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;
                this.callaza_i_sTemplateSuvaha = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                this.callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;
                // bool.ToString gives True or False, which is stored upper-cased as TRUE or FALSE.
                this.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = this.callaza_i_bZaokruhlovanie.ToString().ToUpper();

                // The four period values are copied from the parent's items, so this form opens
                // with the parent's selection.
                this.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;
                // The keys are the same UIDs that the event handlers look up, which is how edits
                // to these items are routed into the hashtable.
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CMOO", this.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CROO", this.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CMOD", this.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CROD", this.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value);
                // The two option buttons are stored as "1" or "0", which is the form the click
                // handler keeps up to date.
                this.callaza_i_htPrvaStrana.Add("CALLAZA_OUZR", this.CALLAZA_p_Items["CALLAZA_OUZR"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
                this.callaza_i_htPrvaStrana.Add("CALLAZA_OUZM", this.CALLAZA_p_Items["CALLAZA_OUZM"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
            }
            else
            {
                this.callaza_i_bZaokruhlovanie = (this.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value == "Y" ? true : false);
                // Hashtable's indexer adds a key that is missing instead of throwing. This branch
                // therefore never fails on the hashtable itself, but it can add keys that change
                // later event routing.
                this.callaza_i_htPrvaStrana["CALLAZA_CMOO"] = this.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CROO"] = this.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CMOD"] = this.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CROD"] = this.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_OUZR"] = this.CALLAZA_p_Items["CALLAZA_OUZR"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
                this.callaza_i_htPrvaStrana["CALLAZA_OUZM"] = this.CALLAZA_p_Items["CALLAZA_OUZM"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
            }

            //Metoda odpisu
            if (callaza_a_bLoadForm)
            {
                this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
                // Only the values 1, 2 and 3 set the text. Any other value leaves CALLAZA_EODD as
                // designed, and that text is still stored below.
                switch (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_iTypOdDo)
                {
                    // The text is the language prefix followed by the caption of the parent's
                    // chosen option button.
                    case 1: this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = this.callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
                        break;
                    case 2: this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = this.callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
                        break;
                    case 3: this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = this.callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
                        break;
                }
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EODD", this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value);
            }
            else
            {
                this.callaza_i_htPrvaStrana["CALLAZA_EODD"] = this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value;
            }
            //datum, miesto sost.
            if (callaza_a_bLoadForm)
            {
                // The date parts start empty on load and get values only from a later call with
                // false.
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CD", string.Empty);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CM", string.Empty);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CR", string.Empty);
                // CALLAZA_EOM2 and the three Z date parts are stored with the values they have
                // now.
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", this.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value);
                // CALLAZA_EMA exists only for this template. Calls with true and with false must
                // test the same name, or the update would fail on a missing key.
                if (this.callaza_i_sTemplateSuvaha == "suvahaROPO2007sk_1")
                {
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_EMA", this.CALLAZA_p_Items["CALLAZA_EMA"].CALLAZA_p_Value);
                }
                // These three keys are added for every template, unlike CALLAZA_EMA above.
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", this.CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", this.CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CRZ", this.CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value);
            }
            else
            {
                // In the update path the empty date parts take whatever has been entered in the
                // items.
                this.callaza_i_htPrvaStrana["CALLAZA_CD"] = this.CALLAZA_p_Items["CALLAZA_CD"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CM"] = this.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CR"] = this.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_EOM2"] = this.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value;
                if (this.callaza_i_sTemplateSuvaha == "suvahaROPO2007sk_1")
                {
                    this.callaza_i_htPrvaStrana["CALLAZA_EMA"] = this.CALLAZA_p_Items["CALLAZA_EMA"].CALLAZA_p_Value;
                }
                this.callaza_i_htPrvaStrana["CALLAZA_CDZ"] = this.CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CMZ"] = this.CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CRZ"] = this.CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value;
            }
            //Zaokruhlovanie
            if (callaza_a_bLoadForm)
            {
                // The rounding text comes from the language tables and is chosen by the parent's
                // rounding flag.
                if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                {
                    this.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_06");
                }
                else
                {
                    this.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_05");
                }
                // 2009 templates replace the rounding text set just above with their own wording.
                if (this.callaza_i_sTemplateSuvaha.IndexOf("2009") > -1)
                {
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        this.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_07");
                    }
                    else
                    {
                        this.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_04");
                    }
                }
                // The key is added once, with the final text after any 2009 override.
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EZAO", this.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value);
            }
            else
            {
                // The update path copies the item text as it now stands and does not choose a
                // wording again.
                this.callaza_i_htPrvaStrana["CALLAZA_EZAO"] = this.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value;
            }
        }

        /// <summary>
        /// Prints from the result row and page one table in their current state, with the labels
        /// read at load time.
        /// </summary>
        private void CALLAZA_m_PrintSuvaha()
        {
            try
            {
                // A long-lived warning text stays visible while the print runs on the UI thread.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                // A new printer object is made for each press, so no print state carries over
                // between presses.
                CALLAZA_TlacSuvahaROPO7 callaza_l_clsVykaz = new CALLAZA_TlacSuvahaROPO7(this.CALLAZA_p_Bussiness);
                // Template and rounding must be set before the print call, which reads them.
                callaza_l_clsVykaz.CALLAZA_p_TemplateSuvaha = this.callaza_i_sTemplateSuvaha;
                callaza_l_clsVykaz.CALLAZA_p_Zaokruhlovanie = this.callaza_i_bZaokruhlovanie;
                // The row, hashtable and label table are passed by reference, so the printout
                // reflects every edit made so far.
                callaza_l_clsVykaz.CALLAZA_m_TlacSuvahaROPO7(this.callaza_i_drResultSuvaha, this.callaza_i_htPrvaStrana, this.callaza_i_dsOznaceniaPopisy.Tables["Popisy"]);
            }
            catch (Exception ex)
            {
                // The exception reaches the item-pressed handler, which then skips its base call.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintSuvaha :: " + ex.Message);
            }
            finally
            {
                // Clears the status text even when printing fails.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Starts the export on its own thread so the UI stays responsive. The thread is STA, as
        /// the UI and file dialog COM calls need.
        /// </summary>
        private void CALLAZA_m_SaveSuvaha()
        {
            try
            {
                // The thread is not joined, so this method returns before the export begins. A new
                // Thread is a foreground thread by default, so the process keeps running until the
                // thread ends.
                Thread callaza_l_thrSaveSuvaha = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveSuvaha));
                // The apartment state must be set before Start, or SetApartmentState throws.
                callaza_l_thrSaveSuvaha.SetApartmentState(ApartmentState.STA);
                callaza_l_thrSaveSuvaha.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveSuvaha :: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the filing XML for the current template. callaza_i_bThread blocks form closing
        /// until finally clears it. Errors are shown, not rethrown, because nothing on this thread
        /// would catch them.
        /// </summary>
        private void CALLAZA_m_ThreadSaveSuvaha()
        {
            try
            {
                // The flag is set inside try, so finally clears it on every path out of the
                // method.
                this.callaza_i_bThread = true;
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                // The template name comes from CALLAZA_ESAB, which CALLAZA_m_PrvaStrana(true)
                // filled with the parent's template. The form itself is passed, so the export
                // reads the current item values.
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, this.callaza_i_TemplateDir, this.callaza_i_OutputDir, "", true, false);
            }
            catch (Exception ex)
            {
                // The message box shows a single button whose caption is the business object's
                // cancel text.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveSuvaha :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // Clearing the flag allows the form to close again.
                this.callaza_i_bThread = false;
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Starts CALLAZA_m_ThreadSaveSuvahaVV on an STA thread without waiting, in the same way as
        /// the plain export.
        /// </summary>
        private void CALLAZA_m_SaveSuvahaVV()
        {
            try
            {
                Thread callaza_l_thrSaveSuvahaVV = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveSuvahaVV));
                callaza_l_thrSaveSuvahaVV.SetApartmentState(ApartmentState.STA);
                callaza_l_thrSaveSuvahaVV.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveSuvahaVV :: " + ex.Message);
            }
        }

        /// <summary>
        /// Exports the _VV variant. Unlike the plain export, it sets no status text before it
        /// starts and clears none when it ends.
        /// </summary>
        private void CALLAZA_m_ThreadSaveSuvahaVV()
        {
            string callaza_l_suvaha;
            // The _VV suffix picks the variant template of the same statement.
            callaza_l_suvaha = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";
            try
            {
                // The flag is set before the export begins, so the form cannot be closed while the
                // variant file is being written.
                this.callaza_i_bThread = true;
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                // Apart from the template name, the arguments are the same as in the plain export.
                callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_l_suvaha, this.callaza_i_TemplateDir, this.callaza_i_OutputDir, "", true, false);
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveSuvahaVV :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                this.callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Starts the import thread without waiting, so the UI stays usable while the dialog is
        /// open.
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            try
            {
                Thread callaza_l_thrLoadSuvaha = new Thread(new ThreadStart(CALLAZA_m_ThreadLoadSuvaha));
                callaza_l_thrLoadSuvaha.SetApartmentState(ApartmentState.STA);
                callaza_l_thrLoadSuvaha.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvaha :: " + ex.Message);
            }
        }

        /// <summary>
        /// Lets the user choose a filing XML and loads it into the form. The dialog opens in the
        /// configured output folder, or in the reports folder when none is set. When the configured
        /// folder does not exist, a message is shown and nothing is loaded.
        /// </summary>
        private void CALLAZA_m_ThreadLoadSuvaha()
        {
            // The file name starts empty, and it is still empty if no folder is usable or no file
            // is chosen, which skips the load below.
            string callaza_l_sOutputDir = string.Empty;
            string callaza_l_sFileDialog = string.Empty;
            try
            {
                this.callaza_i_bThread = true;
                // An empty configured folder falls back to the add-on's reports path, which is
                // passed as it stands without an added separator.
                callaza_l_sOutputDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (callaza_l_sOutputDir.Equals(string.Empty))
                {
                    callaza_l_sFileDialog = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutputDir))
                    { callaza_l_sFileDialog = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sOutputDir + @"\", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml"); }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        // %par1% in the message is replaced by the folder that was not found.
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputDir), 1);
                    }
                }
                // An empty result, whether from a missing folder or an empty dialog result, skips
                // the load. The finally block still runs its focus and disable steps.
                if (!callaza_l_sFileDialog.Equals(string.Empty))
                {
                    // Switches to pane 1 and enables CALLAZA_ESAB so it can take focus before the
                    // load writes into items.
                    this.CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadSuvaha_01"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    // A fresh loader is used for each import and is given the current rounding
                    // flag.
                    CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    callaza_l_clsVykaz.CALLAZA_p_Zaokruhlovanie = this.callaza_i_bZaokruhlovanie;
                    // The loader is told to run its rounding check on this import.
                    callaza_l_clsVykaz.CALLAZA_p_ZaokruhlovanieKontrola = true;
                    // The loader reads the template name from CALLAZA_ESAB and writes the file's
                    // values into this form's items.
                    callaza_l_clsVykaz.CALLAZA_m_LoadVykaz(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_l_sFileDialog);
                    // The loaded values are in the items only, so page one and the result row are
                    // refreshed from them here.
                    this.CALLAZA_m_PrvaStrana(false);
                    foreach (CALLAZA_Item callaza_l_clsItem in this.CALLAZA_p_Items)
                    {
                        // Checking for the column first keeps the row indexer from throwing on
                        // items that are not columns.
                        if (this.callaza_i_drResultSuvaha.Table.Columns.Contains(callaza_l_clsItem.CALLAZA_p_ItemUID))
                        {
                            // Every item that matches a column is copied, totals included, so
                            // after an import the row equals what the form shows.
                            this.callaza_i_drResultSuvaha[callaza_l_clsItem.CALLAZA_p_ItemUID] = callaza_l_clsItem.CALLAZA_p_ValueConverted;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown on this thread and not rethrown.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadSuvaha :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // Focus moves to CALLAZA_EICO before CALLAZA_ESAB is disabled again, because a
                // focused item cannot be disabled.
                this.callaza_i_bThread = false;
                // These steps run even when no file was chosen or the load failed.
                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                // Update redraws the form after the focus and enable changes.
                this.CALLAZA_p_SboForm.Update();
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Loads the _VV variant from the file the parent was given. It runs on the UI thread
        /// during form load, so errors are rethrown to the caller.
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV()
        {
            // The _VV name is built before the try, so a failure here is not caught by the catch
            // below.
            string callaza_l_suvaha = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";
            try
            {
                // The file comes from the parent, not from a dialog.
                string callaza_l_sFileDialog = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;
                this.CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();
                // The form is frozen after the pane switch, so the loader's many writes are not
                // drawn one by one.
                this.CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_l_clsVykaz.CALLAZA_p_Zaokruhlovanie = this.callaza_i_bZaokruhlovanie;
                callaza_l_clsVykaz.CALLAZA_p_ZaokruhlovanieKontrola = true;
                // The loader writes the file's values into this form's items.
                callaza_l_clsVykaz.CALLAZA_m_LoadVykaz(this, callaza_l_suvaha, callaza_l_sFileDialog);
                // The rounding flag may be changed by the load, so it is written back to the
                // hidden item.
                this.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = this.callaza_i_bZaokruhlovanie.ToString().ToUpper();

                // As in the threaded import, every item that matches a column is copied into the
                // shared row, totals included.
                foreach (CALLAZA_Item callaza_l_clsItem in this.CALLAZA_p_Items)
                {
                    if (this.callaza_i_drResultSuvaha.Table.Columns.Contains(callaza_l_clsItem.CALLAZA_p_ItemUID))
                    {
                        this.callaza_i_drResultSuvaha[callaza_l_clsItem.CALLAZA_p_ItemUID] = callaza_l_clsItem.CALLAZA_p_ValueConverted;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception reaches CALLAZA_m_LoadForm, which wraps it again with its own
                // prefix.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvahaVV :: " + ex.Message);
            }
            finally
            {
                // Released in finally so the form is never left frozen after a failed load.
                this.CALLAZA_p_SboForm.Freeze(false);
                // Focus moves to CALLAZA_EICO once the load has finished, whether or not it
                // succeeded.
                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Recalculates every total that depends on the edited item. It works wave by wave: the
        /// totals written in one pass become the inputs of the next pass, until a pass writes
        /// nothing. Each total is written both to its form item and to the result row, so printing
        /// and export see the same number.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // Items whose change is handled in the current wave. The first wave holds only the
            // edited item.
            ArrayList callaza_l_alItemUID = new ArrayList();
            // Totals written during the current wave, which become the next wave's input.
            ArrayList callaza_l_alItemPoplatne = new ArrayList();

            //1 => idem pre sl 1 resp 2
            //4 => idem pre sl 4 resp 5
            //9 => idem pre sl 9 resp a
            //nepotrebujem handlovat samostatne stlpce. Zakazdym keď sa mi cyklus vráti, prepocitvam.
            string callaza_l_stlpecVstup = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            // Numeric form of the column, used only as an offset into the rule row for columns 1
            // and 2.
            int callaza_l_iStlpecVstup = 0;
            // Name of the input item whose value is added or subtracted.
            string callaza_l_sSingleKey;
            // Last total handled for the first side in the current wave item. In the branch for
            // columns 5, 6, 9 and a it holds the input name instead.
            string callaza_l_sSingleKeySC;
            // Last total handled on the other side, kept separate from the key above.
            string callaza_l_sSingleKeyPas;
            // Running sum for the total being built, reset before each new total.
            double callaza_l_prepocet = 0;
            // Name of the total being built. In the column 1 and 2 branch it has no column
            // character, and in the other branches it includes one.
            string callaza_l_PSUResult = "";
            // Column character chosen for the summary total or for the other side.
            string callaza_l_PSUResult2 = "";
            string callaza_l_sSumacnaPol = string.Empty;
            // Tracks whether this call froze the form, so the catch unfreezes it only in that
            // case.
            bool callaza_l_bFrozen = false;
            try
            {
                // The rule tables are loaded once and reused for every later edit.
                if (!this.callaza_i_bValuesPSU)
                {
                    this.CALLAZA_m_GetValuesPSU(this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                }
                // The edited value goes into the result row before any total is computed, so
                // export and print see it even when no rule depends on it.
                this.callaza_i_drResultSuvaha[callaza_a_sItemUID] = this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted;

                // When the procedure failed or returned no rows, nothing is recalculated and only
                // the edited value has been kept.
                if (this.callaza_i_dtValuesPSU != null && this.callaza_i_dtValuesPSU.Rows.Count > 0)
                {

                    // The status text is set only when there are rules, and it is cleared only on
                    // the path that succeeds.
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    // Freezing keeps the form from redrawing for every written total. It is
                    // released after all waves are done, or in the catch.
                    this.CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;
                    // The edited item seeds the first wave.
                    callaza_l_alItemUID.Add(callaza_a_sItemUID);
                    //3,4,7,8
                    callaza_l_sSumacnaPol = callaza_a_sItemUID.Substring(0, 12);
                    // This handles an item in column 1 or 2 that is not itself a total. Its
                    // summary value is column 1 minus column 2. For example, 1000 and 250 give
                    // 750, written to column 3 or 7 depending on FiremnaMena.
                    if ((callaza_a_sItemUID.Substring(12, 1) == "1" || callaza_a_sItemUID.Substring(12, 1) == "2") && this.callaza_i_dtValuesPSU.Select("ItemOUT='" + callaza_l_sSumacnaPol + "'").Length == 0)
                    {
                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        { 
                            // The difference goes into both the item and the row. The item gets
                            // its text form and the row gets the double.
                            callaza_l_prepocet = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSumacnaPol + "1"].CALLAZA_p_ValueConverted) - this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSumacnaPol + "2"].CALLAZA_p_ValueConverted);
                            this.CALLAZA_p_Items[callaza_l_sSumacnaPol + "3"].CALLAZA_p_ValueConverted = callaza_l_prepocet.ToString();
                            this.callaza_i_drResultSuvaha[callaza_l_sSumacnaPol + "3"] = callaza_l_prepocet;
                        }
                        else
                        {
                            callaza_l_prepocet = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSumacnaPol + "1"].CALLAZA_p_ValueConverted) - this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSumacnaPol + "2"].CALLAZA_p_ValueConverted);
                            this.CALLAZA_p_Items[callaza_l_sSumacnaPol + "7"].CALLAZA_p_ValueConverted = callaza_l_prepocet.ToString();
                            this.callaza_i_drResultSuvaha[callaza_l_sSumacnaPol + "7"] = callaza_l_prepocet;
                        }
                    }
                    // Each pass handles the items changed by the previous pass. Totals found in
                    // this pass go into callaza_l_alItemPoplatne and become the next input list.
                    // The loop ends only when no rule references any of the items just written, so
                    // a rule that feeds itself would keep it running.
                    while (callaza_l_alItemUID.Count > 0)
                    {
                        callaza_l_alItemPoplatne.Clear();
                        // Each name in the wave is matched against every rule row on its own.
                        foreach (object callaza_l_vyraz in callaza_l_alItemUID)
                        {
                            // The dedup keys are reset for each name in the wave. A total is
                            // skipped only when it repeats on the next matching rule row for the
                            // same name.
                            callaza_l_prepocet = 0;
                            callaza_l_sSingleKeyPas = "";
                            callaza_l_sSingleKeySC = "";
                            // The switch uses the first edit's column, not the column of the name
                            // now being handled.
                            switch (callaza_l_stlpecVstup)
                            {
                                case "1":
                                case "2":
                                    // Names containing CALLAZA_E888 are not used as inputs here,
                                    // so in this branch that total starts no further wave.
                                    if (callaza_l_vyraz.ToString().IndexOf("CALLAZA_E888") == -1)
                                    {
                                        // 1 or 2, so the offset below reads index 4 or 5.
                                        callaza_l_iStlpecVstup = Convert.ToInt16(callaza_l_stlpecVstup);
                                        foreach (DataRow callaza_l_dr in this.callaza_i_dtValuesPSU.Rows)
                                        {
                                            // Index 3 + a selects the input column of the summing
                                            // rule for the edited column: index 4 when the suffix
                                            // is 1 and index 5 when it is 2. Index 2 holds the
                                            // total the row feeds, and index 3 holds its sign.
                                            if (callaza_l_dr.ItemArray[3 + callaza_l_iStlpecVstup].ToString() != "" && callaza_l_vyraz.ToString().IndexOf(callaza_l_dr.ItemArray[3 + callaza_l_iStlpecVstup].ToString()) > -1 && callaza_l_dr.ItemArray[2].ToString() != callaza_l_sSingleKeySC)
                                            {
                                                // Matching is by containment. An input name that
                                                // equals a 12-character key matches that key with
                                                // any column character, so a total written in column
                                                // 5 or 9 can trigger the column 1 or 2 rules for its
                                                // key in the next wave.
                                                callaza_l_sSingleKeySC = callaza_l_dr.ItemArray[2].ToString();
                                                callaza_l_PSUResult = callaza_l_dr.ItemArray[2].ToString();
                                                // Only the column 1 or 2 total joins the next wave.
                                                // The summary total built below does not, but it is
                                                // rebuilt whenever its key comes up again.
                                                callaza_l_alItemPoplatne.Add(callaza_l_PSUResult + callaza_l_stlpecVstup);
                                                callaza_l_prepocet = 0;
                                                switch (callaza_l_stlpecVstup)
                                                {
                                                        case "1":
                                                            // Each rule row of the same total adds or subtracts
                                                            // one input. For example, with rules T = A + B - C
                                                            // and column 1 values 100, 50 and 30, T1 becomes
                                                            // 120.
                                                            foreach (DataRow callaza_l_drTmp in this.callaza_i_dtValuesAkt1.Rows)
                                                            {
                                                                // Every row that feeds the matched total takes part,
                                                                // not only the one that matched the edited name.
                                                                if (callaza_l_drTmp.ItemArray[2].ToString() == callaza_l_dr.ItemArray[2].ToString())
                                                                {
                                                                callaza_l_sSingleKey = callaza_l_drTmp.ItemArray[3 + callaza_l_iStlpecVstup].ToString() + callaza_l_stlpecVstup;
                                                                    // A sign other than + or - adds nothing for that
                                                                    // row.
                                                                    switch (callaza_l_drTmp.ItemArray[3].ToString())
                                                                    {
                                                                        case "+":
                                                                            // Terms of the CALLAZA_E888 total are added as
                                                                            // absolute values. For example, inputs of -120 and
                                                                            // 80 give 200, not -40.
                                                                            if (callaza_l_drTmp["ItemOUT"].ToString() == "CALLAZA_E888")
                                                                            {
                                                                                callaza_l_prepocet += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted));
                                                                            }
                                                                            else
                                                                            {
                                                                                callaza_l_prepocet += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted);
                                                                            }   break;
                                                                        case "-":
                                                                            callaza_l_prepocet -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted);
                                                                            break;
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                        case "2":
                                                            // For a column 2 edit, the inputs come from the rows
                                                            // that have a column 2 input, read at index 5.
                                                            foreach (DataRow callaza_l_drTmp in this.callaza_i_dtValuesAkt2.Rows)
                                                            {
                                                                if (callaza_l_drTmp.ItemArray[2].ToString() == callaza_l_dr.ItemArray[2].ToString())
                                                                {
                                                                    callaza_l_sSingleKey = callaza_l_drTmp.ItemArray[3 + callaza_l_iStlpecVstup].ToString() + callaza_l_stlpecVstup;
                                                                    switch (callaza_l_drTmp.ItemArray[3].ToString())
                                                                    {
                                                                        case "+":
                                                                            if (callaza_l_drTmp["ItemOUT"].ToString() == "CALLAZA_E888")
                                                                            {
                                                                                callaza_l_prepocet += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted));
                                                                            }
                                                                            else
                                                                            {
                                                                                callaza_l_prepocet += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted);
                                                                            }   break;
                                                                        case "-":
                                                                            callaza_l_prepocet -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted);
                                                                            break;
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                    }
                                                // The total's item shows the sum as text, and the
                                                // row gets the double value.
                                                this.CALLAZA_p_Items[callaza_l_PSUResult + callaza_l_stlpecVstup].CALLAZA_p_ValueConverted = callaza_l_prepocet.ToString();
                                                this.callaza_i_drResultSuvaha[callaza_l_PSUResult + callaza_l_stlpecVstup] = callaza_l_prepocet;
                                                callaza_l_prepocet = 0;
                                                // After the column 1 or 2 total, the summary total
                                                // is rebuilt as well. It goes to column 3 when
                                                // FiremnaMena is set and to column 7 otherwise,
                                                // which matches the columns made visible for each
                                                // currency mode in CALLAZA_m_LoadForm.
                                                if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    callaza_l_PSUResult2 = "3";
                                                }
                                                else
                                                {
                                                    callaza_l_PSUResult2 = "7";
                                                }
                                                // The summary total is always built from the
                                                // ItemINAkt1 inputs, even for a column 2 edit. For
                                                // example, with T = A + B and A3 = 10 and B3 = 5, T3
                                                // becomes 15 in company mode.
                                                foreach (DataRow callaza_l_drTmp in this.callaza_i_dtValuesAkt1.Rows)
                                                {
                                                    // Here the rule rows are matched on ItemOUT against
                                                    // the total's name, which is index 2 of the outer
                                                    // row.
                                                    if (callaza_l_drTmp["ItemOUT"].ToString() == callaza_l_dr.ItemArray[2].ToString())
                                                    {
                                                        // The input key is the column 1 input name followed
                                                        // by the summary column, 3 or 7.
                                                        callaza_l_sSingleKey = callaza_l_drTmp["ItemINAkt1"].ToString() + callaza_l_PSUResult2;
                                                        switch (callaza_l_drTmp.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                // This tests the total being built, while the two
                                                                // loops above test the rule row's ItemOUT. Both
                                                                // select the absolute-value sum for CALLAZA_E888.
                                                                if (callaza_l_PSUResult == "CALLAZA_E888")
                                                                {
                                                                    callaza_l_prepocet += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted));
                                                                }
                                                                else
                                                                {
                                                                    callaza_l_prepocet += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted);
                                                                }   break;
                                                            case "-":
                                                                callaza_l_prepocet -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }

                                                // The summary total is written even when no rule row
                                                // matched, in which case it becomes 0.
                                                this.CALLAZA_p_Items[callaza_l_PSUResult + callaza_l_PSUResult2].CALLAZA_p_ValueConverted = callaza_l_prepocet.ToString();
                                                this.callaza_i_drResultSuvaha[callaza_l_PSUResult + callaza_l_PSUResult2] = callaza_l_prepocet;
                                            }

                                        // A second rule, read from index 6, rebuilds the totals on
                                        // the other side of the statement. It writes to column 5
                                        // when FiremnaMena is set and to column 9 otherwise.
                                        // callaza_l_sSingleKeyPas is a separate dedup key, so this
                                        // side is not skipped because the first side already
                                        // handled the same total.
                                        if (callaza_l_dr.ItemArray[6].ToString() != "" && callaza_l_vyraz.ToString().IndexOf(callaza_l_dr.ItemArray[6].ToString()) > -1 && callaza_l_dr.ItemArray[2].ToString() != callaza_l_sSingleKeyPas)
                                        {
                                            // Same containment rule as above, now against index 6.
                                            callaza_l_sSingleKeyPas = callaza_l_dr.ItemArray[2].ToString();
                                            if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                            {
                                                callaza_l_PSUResult2 = "5";
                                            }
                                            else
                                            {
                                                callaza_l_PSUResult2 = "9";
                                            }
                                            // For this side the name already includes its column,
                                            // 5 or 9.
                                            callaza_l_PSUResult = callaza_l_dr.ItemArray[2].ToString() + callaza_l_PSUResult2;
                                            callaza_l_alItemPoplatne.Add(callaza_l_PSUResult);
                                            callaza_l_prepocet = 0;

                                            // Only rows that have an index 6 input are scanned.
                                            foreach (DataRow callaza_l_drTmp in this.callaza_i_dtValuesPas5.Rows)
                                            {
                                                if (callaza_l_drTmp.ItemArray[2].ToString() == callaza_l_dr.ItemArray[2].ToString())
                                                {
                                                    // A rule row whose numeric part is below 65 takes
                                                    // its input from the summary column (3 or 7). Rows
                                                    // from 65 up take it from the target column itself.
                                                    // Moving that boundary changes which column feeds
                                                    // every such total.
                                                    if (Convert.ToInt16(callaza_l_drTmp.ItemArray[6].ToString().Substring(9, 3)) < 65)
                                                    {
                                                        // For example, an input whose characters at index 9
                                                        // to 11 are 064 gives 64, which is below 65, so it
                                                        // reads column 3 in company mode or 7 otherwise. One
                                                        // with 065 reads column 5 or 9. Characters that are
                                                        // not digits make Convert throw, and the whole
                                                        // recalculation fails.
                                                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                        {
                                                            callaza_l_sSingleKey = callaza_l_drTmp.ItemArray[6].ToString() + "3";
                                                        }
                                                        else
                                                        {
                                                            callaza_l_sSingleKey = callaza_l_drTmp.ItemArray[6].ToString() + "7";
                                                        }                                                }
                                                    else
                                                    {
                                                        callaza_l_sSingleKey = callaza_l_drTmp.ItemArray[6].ToString() + callaza_l_PSUResult2;
                                                    }
                                                    // As above, only + and - rows change the sum.
                                                    switch (callaza_l_drTmp.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            // Terms of the CALLAZA_E999 total are added as
                                                            // absolute values, in the same way as CALLAZA_E888.
                                                            if (callaza_l_drTmp["ItemOUT"].ToString() == "CALLAZA_E999")
                                                            {
                                                                callaza_l_prepocet += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                callaza_l_prepocet += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted);
                                                            }
                                                            break;
                                                        case "-": callaza_l_prepocet -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }

                                            // The other-side total is written to the item and to
                                            // the row, and it is already queued for the next wave.
                                            this.CALLAZA_p_Items[callaza_l_PSUResult].CALLAZA_p_ValueConverted = callaza_l_prepocet.ToString();
                                            this.callaza_i_drResultSuvaha[callaza_l_PSUResult] = callaza_l_prepocet;
                                            callaza_l_prepocet = 0;
                                        }
                                        }
                                    }
                                    break;
                                case "3":
                                case "7":
                                case "4":
                                case "8":
                                    // Edits in summary columns 3, 4, 7 or 8 use index 4 for the
                                    // rule input on every suffix. Inputs are read from the same
                                    // suffix as the edited item.
                                    foreach (DataRow callaza_l_dr in this.callaza_i_dtValuesPSU.Rows)
                                    {
                                        // Index 4 is read whatever the edited column is, so a
                                        // column 4 or 8 edit also follows the column 1 input
                                        // rules.
                                        if (callaza_l_dr.ItemArray[4].ToString() != "" && callaza_l_vyraz.ToString().IndexOf(callaza_l_dr.ItemArray[4].ToString()) > -1 && callaza_l_dr.ItemArray[2].ToString() != callaza_l_sSingleKeySC)
                                        {
                                            callaza_l_sSingleKeySC = callaza_l_dr.ItemArray[2].ToString();
                                            // The total takes the edited column's character, so a
                                            // column 4 edit produces column 4 totals.
                                            callaza_l_PSUResult = callaza_l_dr.ItemArray[2].ToString() + callaza_l_stlpecVstup;
                                            callaza_l_alItemPoplatne.Add(callaza_l_PSUResult);
                                            callaza_l_prepocet = 0;
                                            // Inputs are the column 1 input names followed by the
                                            // edited column. For example, with T = A - B and A4 =
                                            // 90 and B4 = 40, T4 becomes 50.
                                            foreach (DataRow callaza_l_drTmp in this.callaza_i_dtValuesAkt1.Rows)
                                            {
                                                if (callaza_l_drTmp.ItemArray[2].ToString() == callaza_l_dr.ItemArray[2].ToString())
                                                {
                                                    callaza_l_sSingleKey = callaza_l_drTmp.ItemArray[4].ToString() + callaza_l_stlpecVstup;
                                                    switch (callaza_l_drTmp.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            if (callaza_l_drTmp["ItemOUT"].ToString() == "CALLAZA_E888")
                                                            {
                                                                callaza_l_prepocet += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                callaza_l_prepocet += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted);
                                                            }   break;
                                                        case "-":
                                                            callaza_l_prepocet -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            // Written to the item and to the row, and already
                                            // queued for the next wave.
                                            this.CALLAZA_p_Items[callaza_l_PSUResult].CALLAZA_p_ValueConverted = callaza_l_prepocet.ToString();
                                            this.callaza_i_drResultSuvaha[callaza_l_PSUResult] = callaza_l_prepocet;
                                            callaza_l_prepocet = 0;
                                        }
                                        // The other-side rules are checked for every rule row,
                                        // independently of the first-side match above.
                                        if (callaza_l_dr.ItemArray[6].ToString() != "" && callaza_l_vyraz.ToString().IndexOf(callaza_l_dr.ItemArray[6].ToString()) > -1 && callaza_l_dr.ItemArray[2].ToString() != callaza_l_sSingleKeyPas)
                                        {
                                            callaza_l_sSingleKeyPas = callaza_l_dr.ItemArray[2].ToString();
                                            // Maps a summary column to its column on the other
                                            // side: 3 to 5, 7 to 9, 4 to 6 and 8 to a. Totals on
                                            // that side land in the column that matches the edited
                                            // one.
                                            switch (callaza_l_stlpecVstup)
                                            {
                                                case "3":
                                                    callaza_l_PSUResult2 = "5";
                                                    break;
                                                case "7":
                                                    callaza_l_PSUResult2 = "9";
                                                    break;
                                                case "4":
                                                    callaza_l_PSUResult2 = "6";
                                                    break;
                                                case "8":
                                                    callaza_l_PSUResult2 = "a";
                                                    break;
                                            }
                                            callaza_l_PSUResult = callaza_l_dr.ItemArray[2].ToString() + callaza_l_PSUResult2;
                                            // The other-side total joins the next wave. Because
                                            // the column stays fixed, that wave again runs this
                                            // branch for it.
                                            callaza_l_alItemPoplatne.Add(callaza_l_PSUResult);
                                            callaza_l_prepocet = 0;

                                            foreach (DataRow callaza_l_drTmp in this.callaza_i_dtValuesPas5.Rows)
                                            {
                                                if (callaza_l_drTmp.ItemArray[2].ToString() == callaza_l_dr.ItemArray[2].ToString())
                                                {
                                                    // As in the column 1 and 2 branch, rows below 65
                                                    // take their input from the edited summary column
                                                    // and the others from the mapped column.
                                                    if (Convert.ToInt16(callaza_l_drTmp.ItemArray[6].ToString().Substring(9, 3)) < 65)
                                                    {
                                                        // For example, editing column 4 with an input whose
                                                        // index 9 to 11 characters give 12 reads that
                                                        // input's column 4 value. One that gives 70 reads
                                                        // its column 6 value.
                                                        callaza_l_sSingleKey = callaza_l_drTmp.ItemArray[6].ToString() + callaza_l_stlpecVstup;
                                                        
                                                    }
                                                    else
                                                    {
                                                        callaza_l_sSingleKey = callaza_l_drTmp.ItemArray[6].ToString() + callaza_l_PSUResult2;
                                                    }
                                                    // Only + and - rows change the sum.
                                                    switch (callaza_l_drTmp.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            if (callaza_l_drTmp["ItemOUT"].ToString() == "CALLAZA_E999")
                                                            {
                                                                callaza_l_prepocet += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                callaza_l_prepocet += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted);
                                                            }   break;
                                                        case "-": callaza_l_prepocet -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            // The result goes to the mapped column of the total's
                                            // key, in the item and in the row.
                                            this.CALLAZA_p_Items[callaza_l_PSUResult].CALLAZA_p_ValueConverted = callaza_l_prepocet.ToString();
                                            this.callaza_i_drResultSuvaha[callaza_l_PSUResult] = callaza_l_prepocet;
                                            callaza_l_prepocet = 0;
                                        }
                                    }
                                    break;
                                case "5":
                                case "6":
                                case "9":
                                case "a":
                                    // Edits in columns 5, 6, 9 or a are driven only by the rules
                                    // at index 6. These totals never feed back into columns 1 to 4
                                    // or 7 to 8.
                                    foreach (DataRow callaza_l_dr in this.callaza_i_dtValuesPas5.Rows)
                                    {
                                        // Both the outer and the inner scan use the Pas5 rows, so
                                        // a total is found only through its other-side inputs.
                                        if (callaza_l_dr.ItemArray[6].ToString() != "" && callaza_l_vyraz.ToString().IndexOf(callaza_l_dr.ItemArray[6].ToString()) > -1 && callaza_l_dr.ItemArray[2].ToString() != callaza_l_sSingleKeyPas)
                                        {
                                            callaza_l_sSingleKeyPas = callaza_l_dr.ItemArray[2].ToString();
                                            // In this branch callaza_l_sSingleKeySC holds the
                                            // input item name, not a dedup key, so only
                                            // callaza_l_sSingleKeyPas dedups here.
                                            callaza_l_sSingleKey = callaza_l_dr.ItemArray[2].ToString() + callaza_l_stlpecVstup;
                                            // The total keeps the edited column's character and
                                            // joins the next wave.
                                            callaza_l_alItemPoplatne.Add(callaza_l_sSingleKey);
                                            callaza_l_prepocet = 0;
                                            foreach (DataRow callaza_l_drTmp in this.callaza_i_dtValuesPas5.Rows)
                                            {
                                                if (callaza_l_drTmp.ItemArray[2].ToString() == callaza_l_dr.ItemArray[2].ToString())
                                                {
                                                    // Same threshold on the input's characters at index
                                                    // 9 to 11, and the same failure if they are not
                                                    // digits.
                                                    if (Convert.ToInt16(callaza_l_drTmp.ItemArray[6].ToString().Substring(9, 3)) < 65)
                                                    {
                                                        // Rows below 65 read from the summary column paired
                                                        // with the edited one: 5 with 3, 6 with 4, 9 with 7
                                                        // and a with 8. The other rows read from the edited
                                                        // column itself.
                                                        switch (callaza_l_stlpecVstup)
                                                        {
                                                            case "5":
                                                                callaza_l_sSingleKeySC = callaza_l_drTmp.ItemArray[6].ToString() + "3";
                                                                break;
                                                            case "6":
                                                                callaza_l_sSingleKeySC = callaza_l_drTmp.ItemArray[6].ToString() + "4";
                                                                break;
                                                            case "9":
                                                                callaza_l_sSingleKeySC = callaza_l_drTmp.ItemArray[6].ToString() + "7";
                                                                break;
                                                            case "a":
                                                                callaza_l_sSingleKeySC = callaza_l_drTmp.ItemArray[6].ToString() + "8";
                                                                break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // From 65 up, the input is read in the edited column
                                                        // itself. For example, editing column 9 reads the
                                                        // input's column 9 value.
                                                        callaza_l_sSingleKeySC = callaza_l_drTmp.ItemArray[6].ToString() + callaza_l_stlpecVstup;
                                                    }
                                                    switch (callaza_l_drTmp.ItemArray[3].ToString())
                                                    {
                                                        case "+":
                                                            if (callaza_l_drTmp["ItemOUT"].ToString() == "CALLAZA_E999")
                                                            {
                                                                // Same absolute-value rule for CALLAZA_E999 as in
                                                                // the other branches.
                                                                callaza_l_prepocet += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKeySC].CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                callaza_l_prepocet += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKeySC].CALLAZA_p_ValueConverted);
                                                            }
                                                            break;
                                                        case "-":
                                                            callaza_l_prepocet -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_sSingleKeySC].CALLAZA_p_ValueConverted);
                                                            break;
                                                    }
                                                }
                                            }
                                            // Written to the item and to the row.
                                            this.CALLAZA_p_Items[callaza_l_sSingleKey].CALLAZA_p_ValueConverted = callaza_l_prepocet.ToString();
                                            this.callaza_i_drResultSuvaha[callaza_l_sSingleKey] = callaza_l_prepocet;
                                            callaza_l_prepocet = 0;
                                        }
                                    }
                                    break;
                            }
                        }
                        // The wave just handled is dropped, and its written totals become the next
                        // input.
                        callaza_l_alItemUID.Clear();
                        // The next pass works on a copy, because callaza_l_alItemPoplatne is
                        // cleared at the start of every pass.
                        callaza_l_alItemUID = (ArrayList)callaza_l_alItemPoplatne.Clone();
                    }
                    // The form is unfrozen only after the final wave, so the user sees all totals
                    // change at once.
                    this.CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bFrozen = false;
                    // Update redraws the form with every written total.
                    this.CALLAZA_p_SboForm.Update();
                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
                }
            }
            catch (Exception ex)
            {
                // Unfreezing here keeps a failure from leaving the form frozen. The status text
                // stays set on this path.
                if (callaza_l_bFrozen)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                }
                // The prefixed exception reaches the validate handler, which then skips its base
                // call.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
            }
        }
        #endregion
    }
}
