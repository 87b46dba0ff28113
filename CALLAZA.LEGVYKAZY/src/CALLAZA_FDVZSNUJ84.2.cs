/*
 * Shows a summary statement form for a SAP Business One add-on, filled from a parent
 * detailed-statement form and kept in step with it. On load it copies the parent's settings into a
 * header hashtable and copies the parent's first result row into the form items. It then sets
 * which cells can be edited and which currency columns are shown. Edits to cells whose UID
 * contains CALLAZA_E0 recalculate dependent totals, one level at a time, from a mapping table
 * returned by a stored procedure. Other edits go into the header hashtable or the shared result
 * row. Printing reads the row, the hashtable and a descriptions table, while saving and reloading
 * run on background threads that block closing.
 */
namespace CALLAZA.LEGVYKAZY
{
    using System;
    using SAPbouiCOM;
    using CALLAZA.Base;
    using CALLAZA.Base.Form;
    using CALLAZA.Base.AddOn;
    using CALLAZA.Base.StoredProcs;
    using System.Data;
    using System.Collections;
    using System.Threading;

    /// <summary>
    /// Formulár: Výkazy ZS - .ZS
    /// </summary>
    public partial class CALLAZA_FDVZSNUJ84 : CALLAZA_Form
    {
        /// <summary>
        /// The base constructor runs first, then the working fields are reset to empty values. The
        /// parent is recognised before the descriptions table is built, so the whole object is
        /// ready before any form event calls CALLAZA_m_LoadForm.
        /// </summary>
        public CALLAZA_FDVZSNUJ84(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_sErrMsg = string.Empty;
            this.callaza_i_TemplateDir = "";
            this.callaza_i_OutputDir = "";
            this.callaza_i_sTemplateVZS = "";
            // Holds the header values keyed by item UID. CALLAZA_m_PrvaStrana adds the keys on
            // load, the event handlers update them with ContainsKey checks, and printing receives
            // the whole table.
            this.callaza_i_htPrvaStrana = new Hashtable();

            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            // This must run before the form loads, because CALLAZA_m_LoadForm does nothing unless
            // the parent statement form has been recognised here.
            this.CALLAZA_m_SettingParentForms();

            // One row per statement row, filled during load for items in column 1. It gives the
            // print class the row's label caption and its account caption.
            this.callaza_i_dtPopisy = new DataTable("Popisy");
            this.callaza_i_dtPopisy.Columns.Add("Riadok", typeof(string));
            this.callaza_i_dtPopisy.Columns.Add("Popis", typeof(string));
            this.callaza_i_dtPopisy.Columns.Add("Ucet", typeof(string));
            this.callaza_i_dtPopisy.Columns.Add("NazovItemu", typeof(string));
            // Riadok is the primary key, so adding a second row with the same code throws a
            // ConstraintException instead of creating a duplicate description.
            this.callaza_i_dtPopisy.PrimaryKey = new DataColumn[] { this.callaza_i_dtPopisy.Columns["Riadok"] };
        }

        /// <summary>
        /// Stores the parent only when it is an instance of the detailed-statement form. Every
        /// later step that reads CALLAZA_p_ParentFormFDPVZS depends on this field being set here.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is matched by its exact full type name. If the form is opened from
            // anywhere else, CALLAZA_p_ParentFormFDPVZS stays null and loading skips all the
            // statement data.
            if (this.CALLAZA_p_ParentObject != null && this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS")
            {
                // The full type name has already matched, so the cast reuses the same object and
                // the form reads the parent's items and result table directly through it.
                callaza_i_clsFDPVZS = (CALLAZA_FDPVZS)this.CALLAZA_p_ParentObject;
            }
        }

        /// <summary>
        /// CALLAZA_AddOn;
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return this.callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// CALLAZA_Bussiness;
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Reads through the add-on held by this form, so it returns the same business
                // object that the stored-procedure calls and message texts use.
                return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// CALLAZA_FDPVZS;
        /// </summary>
        public CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
        {
            get
            {
                return callaza_i_clsFDPVZS;
            }
        }

        #region FormEvents

        /// <summary>
        /// CALLAZA_m_FormLoadEvent;
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {

            // The form is filled before the base load handler runs. CALLAZA_m_LoadForm wraps and
            // rethrows its failures, so if it throws, the base handler is not reached.
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE;
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Each folder button CALLAZA_FS1 to CALLAZA_FS5 switches the form to the pane with
                // the same number. Other item UIDs pass through unchanged.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FS1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;

                    case "CALLAZA_FS2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;

                    case "CALLAZA_FS3":
                        CALLAZA_p_SboForm.PaneLevel = 3;
                        break;

                    case "CALLAZA_FS4":
                        CALLAZA_p_SboForm.PaneLevel = 4;
                        break;

                    case "CALLAZA_FS5":
                        CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                }
            }
            catch (Exception ex)
            {
                // A failure to switch panes is only shown to the user. It does not stop the event.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // The base call sits in finally, so BubbleEvent is assigned by the base on every
                // path, including after an error.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE;
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The handlers here run after SAP has processed the press. Save, reload and save-VV
            // only start a background thread and return at once.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT": //Tlač
                    // Starts as 1 so that printing goes ahead without a question when rounding is
                    // on. The prompt is shown only when rounding is off.
                    int vysledok = 1;
                    if (!this.callaza_i_bZaokruhlovanie)
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        // Asks a two-button question and proceeds only when the first button (Yes)
                        // returns 1. Any other answer skips printing.
                        vysledok = this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                    }
                    if (vysledok == 1)
                    {
                        this.CALLAZA_m_PrintVykazZS();
                    }
                    break;

                case "CALLAZA_BUS": //Uložiť
                    this.CALLAZA_m_SaveVykazZS();
                    break;

                case "CALLAZA_BNS": //Obnoviť
                    this.CALLAZA_m_LoadVykazZS();
                    break;

                // Saves under the template name with "_VV" appended, on its own thread. See
                // CALLAZA_m_ThreadSaveVykazZSVV.
                case "CALLAZA_BUPO": //Uložiť pod. odd.
                    this.CALLAZA_m_SaveVykazZSVV();
                    break;
            }
            // The base handler runs for every item press, including presses on buttons not handled
            // in the switch.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// CALLAZA_m_VALIDATE_BeforeActionFALSE;
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only changed items are handled. Cells whose UID contains CALLAZA_E0 start a
            // recalculation of the dependent totals; any other item is written back to the header
            // table or to the result row.
            if (pVal.ItemChanged)
            {
                // Cells in rows 9xx (UID containing CALLAZA_E9) are not recalculated here.
                // Together with all other non-E0 items, they take the else branch.
                if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1)
                {
                    this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
                else
                {
                    // Header items are kept only in the hashtable. Every other changed item is
                    // written into the shared result row under a column named like its UID, which
                    // is the row that printing and saving read.
                    if (this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                    {
                        // The raw item value is stored. Recalculated cells use
                        // CALLAZA_p_ValueConverted instead.
                        this.callaza_i_htPrvaStrana[pVal.ItemUID] = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;
                    }
                    else
                    {
                        this.callaza_i_drResultVykazZiSt[pVal.ItemUID] = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;
                    }
                }

            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// CALLAZA_m_COMBO_SELECT_BeforeActionFALSE;
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // For header combo boxes the displayed description is stored rather than the key, so
            // printing receives readable text. Combos outside the hashtable are ignored.
            if (pVal.ItemChanged)
            {
                if (this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
                {
                    this.callaza_i_htPrvaStrana[pVal.ItemUID] = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ComboDescription;
                }
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// CALLAZA_m_CLICK_BeforeActionFALSE;
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only a click on CALLAZA_OSPV1 changes the stored option flag, and it sets it to "1".
            // The flag goes back to "0" only when the header is reread from the option button in
            // CALLAZA_m_PrvaStrana.
            if (this.callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
            {
                if (pVal.ItemUID == "CALLAZA_OSPV1")
                {
                    this.callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = "1";
                }
            }
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// CALLAZA_m_FORM_CLOSE_BeforeActionTRUE;
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed unless a save or load thread has set callaza_i_bThread. The empty
            // catch keeps the default of true if reading the flag fails.
            BubbleEvent = true;

            try
            {
                if (this.callaza_i_bThread == true)
                {
                    BubbleEvent = false;
                }
            }
            catch { }

            // The base close handler runs only when closing is allowed. Otherwise BubbleEvent
            // stays false and SAP cancels the close.
            if (BubbleEvent == true)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        #endregion

        #region PrvotneUdalosti

        /// <summary>
        /// CALLAZA_m_LoadForm;
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // The toolbar icons are switched off first. Any exception anywhere in loading is
            // rethrown with the form name and method name prepended.
            try
            {
                //Prvotné nastavenie formulára;
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // These directories are kept for the save threads, which pass them to the
                // statement generator.
                this.callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Without a recognised parent the form opens with no header values and no
                // statement data.
                if (this.CALLAZA_p_ParentFormFDPVZS != null) //Form nie je vytvárený priamo z ponuky Výkazov;
                {
                    // The header must be filled first, because it sets callaza_i_sTemplateVZS and
                    // callaza_i_bZaokruhlovanie, which printing and saving depend on.
                    this.CALLAZA_m_PrvaStrana(true);

                    // Only the parent's first row is used. When the parent has no rows, the header
                    // is still filled, but items, enabling, currency layout and button states are
                    // left unchanged.
                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)
                    {
                        //Aktualizácia hodnôt z podrobného výkazu
                        if (!callaza_i_bValuesPVZS && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                        {
                            // The mapping is needed here so that the distinct output list can
                            // decide which cells stay read-only. Once loaded,
                            // callaza_i_bValuesPVZS prevents a second stored-procedure call.
                            CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                        }

                        // The row belongs to the parent's table and is not a copy, so every later
                        // write into it is also visible through the parent's CALLAZA_p_ResultVZS.
                        this.callaza_i_drResultVykazZiSt = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];

                        // A column is shown only when an item with the same UID exists. The value
                        // is passed as its ToString text, so a DBNull shows as an empty string.
                        foreach (DataColumn callaza_lc_znak in this.callaza_i_drResultVykazZiSt.Table.Columns)
                        {
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_lc_znak.ColumnName))
                            {
                                this.CALLAZA_p_Items.Item(callaza_lc_znak.ColumnName).CALLAZA_p_ValueConverted = this.callaza_i_drResultVykazZiSt[callaza_lc_znak.ColumnName].ToString();
                                // Only statement cells in rows 0xx and 9xx get editing rules,
                                // description rows and currency layout. Other matched columns are
                                // just filled.
                                if (callaza_lc_znak.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || callaza_lc_znak.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
                                {
                                    /* Položky nahadzované z PVZS budú editovatelné, pokiaľ nebudú použité v templaste */
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        // With "Y" every statement cell becomes editable,
                                        // including computed totals. Otherwise a cell is enabled
                                        // only if its row is not a computed output.
                                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            // This branch runs only when updating is allowed, so
                                            // the assigned value is true.
                                            this.CALLAZA_p_Items.Item(callaza_lc_znak.ColumnName).CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                        else
                                        {
                                            // When the mapping is missing or empty, no cell is
                                            // enabled in this branch. Cells keep the enabled state
                                            // they had in the form definition.
                                            if (callaza_i_dtDistinctPVZS != null)
                                            {
                                                if (callaza_i_dtDistinctPVZS.Rows.Count > 0)
                                                {
                                                    // The first 12 characters are the row prefix. For
                                                    // example, CALLAZA_E0101 gives CALLAZA_E010, and the
                                                    // cell stays read-only if that prefix appears as an
                                                    // ItemOUT, meaning it is a total.
                                                    if (callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + callaza_lc_znak.ColumnName.Substring(0, 12) + "'").Length == 0)
                                                    {
                                                        this.CALLAZA_p_Items.Item(callaza_lc_znak.ColumnName).CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                                    }
                                                }
                                            }
                                        }

                                    }

                                    /* Naplnenie tabuľky s popismi pod. odd. pre texty z listu Č. ÚJ */
                                    if (callaza_lc_znak.ColumnName.Substring(callaza_lc_znak.ColumnName.Length - 1, 1) == "1")
                                    {
                                        // Characters 9 to 11 are the three-digit row number after
                                        // the "CALLAZA_E" prefix. For example, CALLAZA_E0381 gives
                                        // "038", the key becomes "038A", and the caption comes
                                        // from CALLAZA_LA038.
                                        string callaza_lc_Riadok = callaza_lc_znak.ColumnName.Substring(9, 3);
                                        DataRow dr = this.callaza_i_dtPopisy.NewRow();
                                        dr["Riadok"] = callaza_lc_Riadok + "A";
                                        dr["Popis"] = this.CALLAZA_p_Items.Item("CALLAZA_LA" + callaza_lc_Riadok).CALLAZA_p_SboStaticText.Caption;
                                        // The listed rows have no account label item. Their Ucet
                                        // column stays DBNull, and other rows read the caption of
                                        // CALLAZA_LA plus the row number plus "U".
                                        if (callaza_lc_Riadok != "038" && callaza_lc_Riadok != "994" && callaza_lc_Riadok != "074" && callaza_lc_Riadok != "075" && callaza_lc_Riadok != "078" && callaza_lc_Riadok != "995")
                                        {
                                            dr["Ucet"] = this.CALLAZA_p_Items.Item("CALLAZA_LA" + callaza_lc_Riadok + "U").CALLAZA_p_SboStaticText.Caption;
                                        }
                                        dr["NazovItemu"] = "CALLAZA_LA" + callaza_lc_Riadok;
                                        // Because Riadok is the primary key, a second load of the
                                        // same row code in this instance would throw, and the
                                        // whole load would fail.
                                        this.callaza_i_dtPopisy.Rows.Add(dr);
                                    }

                                    /* Výkaz je vedený v predvolenej mene */
                                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena == true)
                                    {
                                        // In the company currency, the columns ending in 1 and 3
                                        // are made visible. When the system currency is not shown
                                        // as well, they are widened to 168 so they fill the space
                                        // left by the hidden columns.
                                        switch (callaza_lc_znak.ColumnName.Substring(callaza_lc_znak.ColumnName.Length - 1, 1))
                                        {
                                            case "3":
                                            case "1":
                                                this.CALLAZA_p_Items.Item(callaza_lc_znak.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                                                {
                                                    this.CALLAZA_p_Items.Item(callaza_lc_znak.ColumnName).CALLAZA_p_SboItem.Width = 168;
                                                }
                                                break;
                                        }
                                    }

                                    /* Výkaz je vedený v systémovej mene */
                                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == true)
                                    {
                                        // In the system currency, the columns ending in 9 and A
                                        // are shown. When the company currency is off, each is
                                        // moved 90 to the left and widened to 168, so a cell at
                                        // Left 400 ends at Left 310.
                                        switch (callaza_lc_znak.ColumnName.Substring(callaza_lc_znak.ColumnName.Length - 1, 1))
                                        {
                                            case "9":
                                            case "A":
                                                this.CALLAZA_p_Items.Item(callaza_lc_znak.ColumnName).CALLAZA_p_SboItem.Visible = true;
                                                if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                                                {
                                                    // Left is read and written on the same item, so the
                                                    // shift is relative to the position in the form
                                                    // definition and is applied once per load.
                                                    this.CALLAZA_p_Items.Item(callaza_lc_znak.ColumnName).CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items.Item(callaza_lc_znak.ColumnName).CALLAZA_p_SboItem.Left - 90;
                                                    this.CALLAZA_p_Items.Item(callaza_lc_znak.ColumnName).CALLAZA_p_SboItem.Width = 168;
                                                }
                                                break;
                                        }
                                    }

                                }
                            }
                        }

                        // Saving, reloading and saving VV need the rounded company-currency
                        // figures, so all three are disabled when the system currency is shown or
                        // rounding is off.
                        if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena || !this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                        {
                            //Prispôsobenie Tlačív a uloženia pre systémovú menu-nezaokrúhlovať
                            this.CALLAZA_p_Items.Item("CALLAZA_BUPO").CALLAZA_p_SboItem.Enabled = false;
                            this.CALLAZA_p_Items.Item("CALLAZA_BUS").CALLAZA_p_SboItem.Enabled = false;
                            this.CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled = false;
                        }
                        // Printing is blocked only for the system currency. Without rounding,
                        // printing stays possible after the confirmation prompt in the print
                        // handler.
                        if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            //Prispôsobenie Tlačidla Tlač pre systémovú menu-nezaokrúhlovať
                            this.CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled = false;

                        }

                        // The four CALLAZA_EM items follow the same currency choice as the
                        // statement cells. Both currencies show all four at their designed width,
                        // and a single currency shows its own two.
                        if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                        {
                            this.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM11").CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items.Item("CALLAZA_EM12").CALLAZA_p_SboItem.Visible = true;
                        }
                        else
                        {
                            if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
                            {
                                this.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
                                this.CALLAZA_p_Items.Item("CALLAZA_EM12").CALLAZA_p_SboItem.Visible = true;
                            }
                            if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
                            {
                                this.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
                                this.CALLAZA_p_Items.Item("CALLAZA_EM11").CALLAZA_p_SboItem.Visible = true;
                                // Only the company-currency pair is widened when it is shown
                                // alone. The system-currency pair keeps its width.
                                this.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Width = 168;
                                this.CALLAZA_p_Items.Item("CALLAZA_EM11").CALLAZA_p_SboItem.Width = 168;
                            }
                        }

                        // When the parent says the data comes from a saved file ("3") and names
                        // one, the "_VV" statement is loaded from that file at once, during form
                        // load and not on a thread.
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3" && !CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(string.Empty))
                        {
                            CALLAZA_m_LoadVykazZSVV();
                        }

                        // Whatever pane was active while the items were filled, the form opens on
                        // the first pane.
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message text is kept. A failure from a nested method therefore reads as
                // a chain such as "Form.CALLAZA_m_LoadForm :: Form.CALLAZA_m_LoadVykazZSVV ::
                // ...".
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }

        /// <summary>
        /// CALLAZA_m_GetValuesPVZS
        /// </summary>
        /// <param name="callaza_a_sTemplateVZS">Názov Templatu</param>        
        private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
        {
            try
            {
                //Načítanie mapovania formulárových položiek v podrobnom výkaze na výkaz Zs
                ArrayList callaza_lc_arrPars = new ArrayList();

                callaza_lc_arrPars.Add(callaza_a_sTemplateVZS);

                // The procedure name is built from the add-on prefix and code, and the template
                // name is its only parameter. The result rows map input rows (ItemIN) to total
                // rows (ItemOUT) with an operation.
                CALLAZA_ResultSP callaza_lc_drMapping = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure(("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_vykazZiSt2003sk_1_Ptab"), callaza_lc_arrPars, false);

                if (!callaza_lc_drMapping.CALLAZA_p_IsError)
                {
                    // The full mapping drives the recalculation in CALLAZA_m_PrepocetHodnot. The
                    // distinct copy built below is used only for the read-only test in
                    // CALLAZA_m_LoadForm.
                    this.callaza_i_dtValuesPVZS = callaza_lc_drMapping.CALLAZA_p_ResultTable;

                    // Naplnenie distinct data tabuľkou
                    this.callaza_i_dtDistinctPVZS = this.callaza_i_dtValuesPVZS.Clone();

                    // Select with no filter returns every row in table order, and the distinct
                    // pass relies on that order.
                    DataRow[] result = this.callaza_i_dtValuesPVZS.Select();

                    string callaza_lc_sTemp = "";
                    // Each row is compared only with the last kept value of column 2, so only
                    // adjacent repeats are dropped. Values A,A,B,A produce A,B,A.
                    for (int i = 0; i < result.Length; i++)
                    {
                        if (callaza_lc_sTemp != result[i].ItemArray[2].ToString())
                        {
                            this.callaza_i_dtDistinctPVZS.ImportRow(result[i]);
                            callaza_lc_sTemp = result[i].ItemArray[2].ToString();
                        }
                    }

                    // The flag is set only on success. After a procedure error the flag stays
                    // false, so the next recalculation calls the procedure again.
                    this.callaza_i_bValuesPVZS = true;
                }
                else
                {
                    // On a procedure error the mapping tables keep their previous contents, which
                    // are null on first use. In that case recalculation stores only the edited
                    // cell.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_drMapping.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPVZS :: " + ex.Message);
            }

        }

        /// <summary>
        /// CALLAZA_m_PrvaStrana
        /// </summary>
        /// <param name="callaza_a_bLoadForm">Rozdelenie, či vyvolané pri Načítaní FORMU(Tru),Aktualizácia(False)</param>
        private void CALLAZA_m_PrvaStrana(bool callaza_a_bLoadForm)
        {
            // Load mode uses Hashtable.Add, which throws on an existing key, so it can run once
            // per form instance. Refresh mode uses the indexer, which overwrites existing keys or
            // adds missing ones.
            if (callaza_a_bLoadForm) //Tru
            {
                // The template name comes from the parent and is locked. Saving and reloading read
                // it back from this item and not from callaza_i_sTemplateVZS.
                this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;
                this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
                this.callaza_i_sTemplateVZS = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;

                // Copied from the parent. The print handler asks for confirmation when this is
                // false.
                this.callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;

                // Without rounding, a localized notice is written into CALLAZA_EOM2, and
                // CALLAZA_EOM2 and CALLAZA_EULC1 are disabled so the user cannot edit them.
                if (!callaza_i_bZaokruhlovanie)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_01");
                    this.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value = callaza_i_sErrMsg;
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_EULC1", false);
                }

                // The period fields are copied from the parent's combo values. Later changes in
                // this form go through the combo handler, which stores descriptions instead.
                this.CALLAZA_p_Items.Item("CALLAZA_EMOO").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CMOO").CALLAZA_p_Value;
                this.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CROO").CALLAZA_p_Value;
                this.CALLAZA_p_Items.Item("CALLAZA_EMOD").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CMOD").CALLAZA_p_Value;
                this.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value;

                this.callaza_i_htPrvaStrana.Add("CALLAZA_EMOO", this.CALLAZA_p_Items.Item("CALLAZA_EMOO").CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EROO", this.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EMOD", this.CALLAZA_p_Items.Item("CALLAZA_EMOD").CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EROD", this.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value);
                // The option state is stored as the text "1" or "0", the same form the click
                // handler writes.
                this.callaza_i_htPrvaStrana.Add("CALLAZA_OSPV1", (this.CALLAZA_p_Items.Item("CALLAZA_OSPV1").CALLAZA_p_SboOptionButton.Selected ? "1" : "0"));
            }
            else //False
            {
                this.callaza_i_htPrvaStrana["CALLAZA_EMOO"] = this.CALLAZA_p_Items.Item("CALLAZA_EMOO").CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_EROO"] = this.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_EMOD"] = this.CALLAZA_p_Items.Item("CALLAZA_EMOD").CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_EROD"] = this.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = (this.CALLAZA_p_Items.Item("CALLAZA_OSPV1").CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
            }

            if (callaza_a_bLoadForm) //Tru
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_02");
                // The period text is a localized prefix plus the caption of the parent option
                // button that matches CALLAZA_p_iTypOdDo (1, 2 or 3). Any other value leaves
                // CALLAZA_EODD unchanged, and that unchanged value is still stored.
                switch (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)
                {
                    case 1:
                        this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption;
                        break;

                    case 2:
                        this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption;
                        break;

                    case 3:
                        this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption;
                        break;
                }
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EODD", this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value);
            }
            else //False
            {
                this.callaza_i_htPrvaStrana["CALLAZA_EODD"] = this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value;
            }

            if (callaza_a_bLoadForm) //Tru
            {
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CD", this.CALLAZA_p_Items.Item("CALLAZA_CD").CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CM", this.CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CR", this.CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", this.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value);
                // CALLAZA_EM is stored only for the template "vykazZiStNUJ2008sk_4". With other
                // templates the hashtable has no CALLAZA_EM key at all.
                if (this.callaza_i_sTemplateVZS == "vykazZiStNUJ2008sk_4")
                {
                    this.callaza_i_htPrvaStrana.Add("CALLAZA_EM", CALLAZA_p_Items.Item("CALLAZA_EM").CALLAZA_p_Value);
                }
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", this.CALLAZA_p_Items.Item("CALLAZA_CDZ").CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", this.CALLAZA_p_Items.Item("CALLAZA_CMZ").CALLAZA_p_Value);
                this.callaza_i_htPrvaStrana.Add("CALLAZA_CRZ", this.CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value);

            }
            else //False
            {
                this.callaza_i_htPrvaStrana["CALLAZA_CD"] = this.CALLAZA_p_Items.Item("CALLAZA_CD").CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CM"] = this.CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CR"] = this.CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_EOM2"] = this.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value;
                if (this.callaza_i_sTemplateVZS == "vykazZiStNUJ2008sk_4")
                {
                    this.callaza_i_htPrvaStrana["CALLAZA_EM"] = CALLAZA_p_Items.Item("CALLAZA_EM").CALLAZA_p_Value;
                }
                this.callaza_i_htPrvaStrana["CALLAZA_CDZ"] = this.CALLAZA_p_Items.Item("CALLAZA_CDZ").CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CMZ"] = this.CALLAZA_p_Items.Item("CALLAZA_CMZ").CALLAZA_p_Value;
                this.callaza_i_htPrvaStrana["CALLAZA_CRZ"] = this.CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value;
            }

            if (callaza_a_bLoadForm) //Tru
            {
                // The rounding notice depends on the rounding flag. For templates whose name
                // contains "2009", a second choice overwrites it: rounding gives message _07
                // instead of _06, and no rounding gives _04 instead of _05.
                if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                {
                    this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_06");
                }
                else
                {
                    this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_05");
                }

                if (this.callaza_i_sTemplateVZS.IndexOf("2009") > -1)
                {
                    if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_07");
                    }
                    else
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_04");
                    }
                }

                // The final text, after any 2009 override, is what gets stored for printing.
                this.callaza_i_htPrvaStrana.Add("CALLAZA_EZAO", this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value);
            }
            else //False
            {
                this.callaza_i_htPrvaStrana["CALLAZA_EZAO"] = this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value;
            }
        }

        #endregion PrvotneUdalosti

        #region Tlač

        /// <summary>
        /// CALLAZA_m_PrintVykazZS
        /// </summary>
        private void CALLAZA_m_PrintVykazZS()
        {
            try
            {
                // The warning stays in the status bar while the print runs. The finally block
                // clears it even when printing fails.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                //Tlač výkazu;
                CALLAZA_TlacVykazZiStNUJ84 callaza_lc_clsTlacVykazZS = new CALLAZA_TlacVykazZiStNUJ84(this.CALLAZA_p_Bussiness);

                // The template is set before printing because the print call receives only the
                // data row, the header hashtable and the descriptions table.
                callaza_lc_clsTlacVykazZS.CALLAZA_p_TemplateVZS = this.callaza_i_sTemplateVZS;
                callaza_lc_clsTlacVykazZS.CALLAZA_m_TlacVykazZiStNUJ84(this.callaza_i_drResultVykazZiSt, this.callaza_i_htPrvaStrana, this.callaza_i_dtPopisy);

            }
            catch (Exception ex)
            {
                // The failure is rethrown with the method name to the item-press handler, which
                // does not catch it.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintVykazZS :: " + ex.Message);
            }
            finally
            {
                // Runs on success and on failure, so the status bar never keeps the printing
                // warning.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// CALLAZA_m_SaveVykazZS
        /// </summary>
        private void CALLAZA_m_SaveVykazZS()
        {
            try
            {
                // The save runs on a new thread so the SAP event handler returns at once. The
                // apartment state must be set before Start, because SetApartmentState throws once
                // a thread is running.
                Thread callaza_lp_Thread = new Thread(this.CALLAZA_m_ThreadSaveVykazZS);
                callaza_lp_Thread.SetApartmentState(ApartmentState.STA);
                callaza_lp_Thread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZS :: " + ex.Message);
            }
        }

        /// <summary>
        /// CALLAZA_m_ThreadSaveVykazZS
        /// </summary>
        private void CALLAZA_m_ThreadSaveVykazZS()
        {
            try
            {
                // While this flag is true, the close handler cancels any attempt to close the
                // form.
                this.callaza_i_bThread = true;

                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_SaveVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                //Uloženie výkazu;
                CALLAZA_Vykazy callaza_lc_clsVykazSaver = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                // The template name is read from CALLAZA_ESAB at the moment of saving. The form
                // itself is passed so that the generator can read its items.
                callaza_lc_clsVykazSaver.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, this.callaza_i_TemplateDir, this.callaza_i_OutputDir, "", true, false);

            }
            catch (Exception ex)
            {
                // Errors are reported on this thread instead of being rethrown, because an
                // unhandled exception on a background thread would end the whole process.
                this.CALLAZA_p_SboApplication.MessageBox((this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZS :: " + ex.Message), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Cleared in finally, so a failed save still lets the form close afterwards.
                this.callaza_i_bThread = false;
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// CALLAZA_m_SaveVykazZSVV
        /// </summary>
        private void CALLAZA_m_SaveVykazZSVV()
        {
            try
            {
                Thread callaza_lp_Thread = new Thread(this.CALLAZA_m_ThreadSaveVykazZSVV);
                callaza_lp_Thread.SetApartmentState(ApartmentState.STA);
                callaza_lp_Thread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZSVV :: " + ex.Message);
            }
        }

        /// <summary>
        /// CALLAZA_m_ThreadSaveVykazZSVV
        /// </summary>
        private void CALLAZA_m_ThreadSaveVykazZSVV()
        {
            // The name is built before the try block. For example, "vykazZiStNUJ2008sk_4" becomes
            // "vykazZiStNUJ2008sk_4_VV".
            string callaza_lc_sTemplate = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";

            try
            {
                // Unlike the main save, this path sets and clears no status text. It only blocks
                // closing while it runs.
                this.callaza_i_bThread = true;

                //Uloženie výkazu;
                CALLAZA_Vykazy callaza_lc_clsVykazSaver = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                callaza_lc_clsVykazSaver.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_lc_sTemplate, this.callaza_i_TemplateDir, this.callaza_i_OutputDir, "", true, false);

            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox((this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZSVV :: " + ex.Message), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                this.callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// CALLAZA_m_LoadVykazZS
        /// </summary>
        private void CALLAZA_m_LoadVykazZS()
        {
            try
            {
                // Loading runs on its own STA thread like saving, and callaza_i_bThread blocks
                // closing until it ends.
                Thread callaza_lp_Thread = new Thread(this.CALLAZA_m_ThreadLoadVykazZS);
                callaza_lp_Thread.SetApartmentState(ApartmentState.STA);
                callaza_lp_Thread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZS :: " + ex.Message);
            }
        }

        /// <summary>
        /// CALLAZA_m_ThreadLoadVykazZS
        /// </summary>
        private void CALLAZA_m_ThreadLoadVykazZS()
        {
            string callaza_lc_sOutputDir = string.Empty;
            string callaza_lc_sFile = string.Empty;
            try
            {
                this.callaza_i_bThread = true;

                //Vyber súboru všeobecný alebo fixný;
                callaza_lc_sOutputDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                // With no configured output directory, the file dialog opens in the add-on's
                // reports directory. A configured directory is used only if it exists.
                if (callaza_lc_sOutputDir.Equals(string.Empty))
                {
                    callaza_lc_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_lc_sOutputDir))
                    {
                        callaza_lc_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_lc_sOutputDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        // For a missing directory, the message's %par1% placeholder is replaced by
                        // the path. The file name stays empty, so nothing is loaded.
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", callaza_lc_sOutputDir), 1, "", "", "");
                    }
                }

                // An empty name, from a cancelled dialog or a missing directory, skips loading.
                // The finally block still runs its clean-up.
                if (!(callaza_lc_sFile.Equals(string.Empty)))
                {
                    // The form is moved to the first pane, and CALLAZA_ESAB is enabled only for
                    // this load so that it can be clicked. The finally block disables it again.
                    this.CALLAZA_p_Items.Item("CALLAZA_FS1").CALLAZA_m_Click();
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();

                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    //Načítanie výkazu;
                    CALLAZA_Vykazy callaza_lc_clsVykazLoader = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                    // The loader fills the form items from the XML file for the template named in
                    // CALLAZA_ESAB.
                    callaza_lc_clsVykazLoader.CALLAZA_m_LoadVykaz(this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_lc_sFile);

                    // The option state is read before the header refresh.
                    // CALLAZA_m_PrvaStrana(false) then reads it a second time along with the other
                    // header items.
                    this.callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = (this.CALLAZA_p_Items.Item("CALLAZA_OSPV1").CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
                    // Refresh mode overwrites the existing header keys with the values the file
                    // loaded into the header items.
                    this.CALLAZA_m_PrvaStrana(false);

                    // Every item whose UID is a column of the result row is copied back, so
                    // printing and saving see the loaded figures and not the earlier ones.
                    foreach (CALLAZA_Item callaza_lp_Prvok in this.CALLAZA_p_Items)
                    {
                        if (this.callaza_i_drResultVykazZiSt.Table.Columns.Contains(callaza_lp_Prvok.CALLAZA_p_ItemUID))
                        {
                            this.callaza_i_drResultVykazZiSt[callaza_lp_Prvok.CALLAZA_p_ItemUID] = callaza_lp_Prvok.CALLAZA_p_ValueConverted;
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox((this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadVykazZS :: " + ex.Message), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Runs whether or not a file was loaded. It releases the close lock, clicks
                // CALLAZA_EDIC, locks CALLAZA_ESAB again, redraws the form and clears the status
                // text.
                this.callaza_i_bThread = false;
                this.CALLAZA_p_Items.Item("CALLAZA_EDIC").CALLAZA_m_Click();
                this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_SboForm.Update();
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// CALLAZA_m_LoadVykazZSVV
        /// </summary>
        private void CALLAZA_m_LoadVykazZSVV()
        {
            // The "_VV" template name is built from CALLAZA_ESAB, which CALLAZA_m_PrvaStrana has
            // already filled during load.
            string callaza_lc_sTemplate = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";

            try
            {
                // The file comes from the parent, so no dialog is shown. CALLAZA_m_LoadForm calls
                // this only when that name is not empty.
                string callaza_lc_sFile = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File;

                this.CALLAZA_p_Items.Item("CALLAZA_FS1").CALLAZA_m_Click();
                // The form is frozen so the many item writes are not redrawn one by one. The
                // finally block always unfreezes it.
                this.CALLAZA_p_SboForm.Freeze(true);
                //Načítanie výkazu;
                CALLAZA_Vykazy callaza_lc_clsVykazLoader = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                callaza_lc_clsVykazLoader.CALLAZA_m_LoadVykaz(this, callaza_lc_sTemplate, callaza_lc_sFile);


                // As in the threaded load, loaded item values are copied into the shared result
                // row so that the parent's table holds them.
                foreach (CALLAZA_Item callaza_lp_Prvok in this.CALLAZA_p_Items)
                {
                    if (this.callaza_i_drResultVykazZiSt.Table.Columns.Contains(callaza_lp_Prvok.CALLAZA_p_ItemUID))
                    {
                        this.callaza_i_drResultVykazZiSt[callaza_lp_Prvok.CALLAZA_p_ItemUID] = callaza_lp_Prvok.CALLAZA_p_ValueConverted;
                    }
                }
            }

            catch (Exception ex)
            {
                // Rethrown to CALLAZA_m_LoadForm, which wraps the message again and stops the
                // load.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZSVV :: " + ex.Message);
            }
            finally
            {
                // Unfreezing comes first, before the click and the redraw.
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_Items.Item("CALLAZA_EDIC").CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Update();
            }
        }

        #endregion Tlač

        #region FunkcieHodnoty

        /// <summary>
        /// CALLAZA_m_PrepocetHodnot
        /// </summary>
        /// <param name="callaza_a_sItemUID">Položka</param>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList callaza_lc_arrPars = new ArrayList();
            ArrayList callaza_lc_arrItemsOut = new ArrayList();
            // The column is the last character of the UID. For example, CALLAZA_E0101 is row
            // prefix CALLAZA_E010 in column "1".
            string callaza_lc_Stlpec = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            string callaza_lc_sPocetnyItem = "";
            double callaza_lc_dSucet = 0;
            double callaza_lc_dSucet1 = 0;
            string callaza_lc_sIndex = string.Empty;

            // Tracks whether this call froze the form, so that finally unfreezes only in that
            // case.
            bool callaza_lc_bFreeze = false;
            try
            {
                // The mapping is fetched on the first edit if the load did not already fetch it.
                if (!this.callaza_i_bValuesPVZS)
                {
                    CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                }


                // The edited value is stored first, so the sums below, which read item values, and
                // the result row agree.
                this.callaza_i_drResultVykazZiSt[callaza_a_sItemUID] = this.CALLAZA_p_Items.Item(callaza_a_sItemUID).CALLAZA_p_ValueConverted;

                // Without mapping rows, only the edited cell is stored and no totals change.
                if (this.callaza_i_dtValuesPVZS != null && this.callaza_i_dtValuesPVZS.Rows.Count > 0)
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    this.CALLAZA_p_SboForm.Freeze(true);
                    callaza_lc_bFreeze = true;

                    // Only columns 1, 2, 3, 4, 9 and A start a recalculation. Any other column
                    // leaves the queue empty, and the loop below does nothing.
                    if (callaza_lc_Stlpec == "1" || callaza_lc_Stlpec == "2" || callaza_lc_Stlpec == "3" || callaza_lc_Stlpec == "4" || callaza_lc_Stlpec == "9" || callaza_lc_Stlpec == "A")
                    {
                        callaza_lc_arrPars.Add(callaza_a_sItemUID.Substring(0, 12));
                        callaza_lc_sIndex = callaza_lc_Stlpec;
                    }


                    // The loop works level by level. arrPars holds the row prefixes changed in
                    // this level, every total fed by them is recomputed, and those totals become
                    // the next level. It stops when a level produces no outputs.
                    while (callaza_lc_arrPars.Count > 0)
                    {
                        foreach (object callaza_lc_Prepocet1 in callaza_lc_arrPars)
                        {
                            // Every mapping row with the changed row as input names one total
                            // (ItemOUT) to recompute. The same total can appear from several
                            // inputs and is then summed again each time.
                            foreach (DataRow callaza_lc_drKonfig in callaza_i_dtValuesPVZS.Select("ItemIN='" + callaza_lc_Prepocet1.ToString() + "'"))
                            {
                                // Totals 994 and 995 are recomputed but not queued, so nothing
                                // further is recalculated from them.
                                if (!(callaza_lc_drKonfig["ItemOUT"].ToString() == "CALLAZA_E994") && !(callaza_lc_drKonfig["ItemOUT"].ToString() == "CALLAZA_E995"))
                                {
                                    callaza_lc_arrItemsOut.Add(callaza_lc_drKonfig["ItemOUT"]);
                                }

                                // The target cell is the total row in the edited column. For
                                // example, ItemOUT CALLAZA_E020 and column "1" give CALLAZA_E0201.
                                callaza_lc_sPocetnyItem = callaza_lc_drKonfig["ItemOUT"].ToString() + callaza_lc_Stlpec;
                                callaza_lc_dSucet = 0;

                                // The total is rebuilt from all of its inputs in the same column,
                                // not adjusted by the edited difference. Operations other than "+"
                                // and "-" add nothing.
                                foreach (DataRow callaza_lc_drKonfig1 in callaza_i_dtValuesPVZS.Select("ItemOUT='" + callaza_lc_drKonfig["ItemOUT"].ToString() + "'"))
                                {
                                    switch (callaza_lc_drKonfig1["Operacia"].ToString())
                                    {
                                        case "+":
                                            // For totals 994 and 995, added inputs count by
                                            // absolute value, so inputs -50 and 30 give 80.
                                            // Subtracted inputs below use the signed value.
                                            if (callaza_lc_drKonfig["ItemOUT"].ToString() == "CALLAZA_E994" || callaza_lc_drKonfig["ItemOUT"].ToString() == "CALLAZA_E995")
                                            {
                                                callaza_lc_dSucet = callaza_lc_dSucet + Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_lc_drKonfig1["ItemIN"].ToString() + callaza_lc_Stlpec).CALLAZA_p_ValueConverted));
                                                callaza_lc_dSucet1 = callaza_lc_dSucet1 + Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_lc_drKonfig1["ItemIN"].ToString() + callaza_lc_sIndex).CALLAZA_p_ValueConverted));
                                            }
                                            else
                                            {
                                                // For example, inputs of 100 and 40 with "+" and 30
                                                // with "-" give a total of 110.
                                                callaza_lc_dSucet = callaza_lc_dSucet + this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_lc_drKonfig1["ItemIN"].ToString() + callaza_lc_Stlpec).CALLAZA_p_ValueConverted);
                                            }
                                            break;

                                        case "-":

                                            callaza_lc_dSucet = callaza_lc_dSucet - this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_lc_drKonfig1["ItemIN"].ToString() + callaza_lc_Stlpec).CALLAZA_p_ValueConverted);
                                            break;
                                    }
                                }

                                // The item receives the total as text and the result row receives
                                // it as a double, so the screen and the printed or saved data
                                // match.
                                this.CALLAZA_p_Items.Item(callaza_lc_sPocetnyItem).CALLAZA_p_ValueConverted = callaza_lc_dSucet.ToString();
                                this.callaza_i_drResultVykazZiSt[callaza_lc_sPocetnyItem] = (double)callaza_lc_dSucet;
                                callaza_lc_dSucet = 0;

                                // The second sum of rows 994 and 995 is written to the previous
                                // column when that differs from the edited one. It is then reset
                                // so the next total starts again from zero.
                                if ((callaza_lc_drKonfig["ItemOUT"].ToString() == "CALLAZA_E994" || callaza_lc_drKonfig["ItemOUT"].ToString() == "CALLAZA_E995") && callaza_lc_Stlpec != callaza_lc_sIndex)
                                {
                                    this.CALLAZA_p_Items.Item(callaza_lc_drKonfig["ItemOUT"].ToString() + callaza_lc_sIndex).CALLAZA_p_ValueConverted = callaza_lc_dSucet1.ToString();
                                    this.callaza_i_drResultVykazZiSt[callaza_lc_drKonfig["ItemOUT"].ToString() + callaza_lc_sIndex] = (double)callaza_lc_dSucet1;
                                    callaza_lc_dSucet1 = 0;
                                }

                            }
                        }

                        // The next level is swapped in only after the foreach ends, because
                        // changing a list while enumerating it throws. Clone is needed because
                        // arrItemsOut is cleared straight after.
                        callaza_lc_arrPars.Clear();
                        callaza_lc_arrPars = (ArrayList)callaza_lc_arrItemsOut.Clone();
                        callaza_lc_arrItemsOut.Clear();
                    }

                    // If an exception is thrown inside the loop, the finally block unfreezes the
                    // form; the status text stays as it is.
                    this.CALLAZA_p_SboForm.Freeze(false);
                    // Cleared right after unfreezing, so finally does not unfreeze a second time
                    // on the normal path.
                    callaza_lc_bFreeze = false;
                    this.CALLAZA_p_SboForm.Update();

                    this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }

            }

            catch (Exception ex)
            {
                // Rethrown to the validate handler with the method name, after finally has
                // unfrozen the form if needed.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
            }
            finally
            {
                // On an exception inside the loop, this is the only place the form is unfrozen.
                if (callaza_lc_bFreeze)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                }
            }
        }

        #endregion FunkcieHodnoty
    }
}
