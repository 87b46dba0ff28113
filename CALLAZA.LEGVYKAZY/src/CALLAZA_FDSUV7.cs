/*
 * Fills a form with values and flags taken from a CALLAZA_FDPSUV parent and keeps dependent totals
 * in step when the user edits a value field. On load, CALLAZA_m_LoadForm copies the first row of
 * the parent's result table into matching items, decides which value fields are editable, visible
 * and how wide, and may reload a saved "_VV" file. The grouping rules come from a stored
 * procedure, loaded once into a full table and four derived tables that every later edit reuses.
 * Validating a changed field runs CALLAZA_m_PrepocetHodnot, which rewrites each affected group
 * total level by level until nothing else depends on the change. Buttons switch panes, export
 * through CALLAZA_Vykazy as FDF or XML, and re-import XML; the parent reference, the rule tables
 * and the flag marking them loaded are the state these methods share.
 */
namespace CALLAZA.LEGVYKAZY
{
    using System;
    using System.Collections;
    using System.Data;
    using CALLAZA.Base;
    using CALLAZA.Base.AddOn;
    using CALLAZA.Base.Form;
    using CALLAZA.Base.StoredProcs;
    using SAPbouiCOM;
    using DataTable = System.Data.DataTable;
    using DataColumn = System.Data.DataColumn;

    /// <summary>
    /// Value field UIDs are read as a 12-character key followed by one suffix character that picks
    /// the column. Suffixes 1 and 2 are the two Aktiva input columns, 3/4 and 7/8 the net columns,
    /// and 5/6 and 9/a the Pasiva columns. In each pair the first belongs to CALLAZA_p_FiremnaMena
    /// and the second to CALLAZA_p_SystemovaMena, as CALLAZA_m_LoadForm and
    /// CALLAZA_m_PrepocetHodnot use them.
    /// </summary>
    public class CALLAZA_FDSUV7 : CALLAZA_Form
    {
        // Agregacie a ich properties (deklaracie)
        private CALLAZA_AddOn callaza_i_clsAddOn;

        // Atributy
        private bool callaza_i_bValuesPSU = false;
        /// <summary>
        /// Copied from the parent on load. While it is false, the print button asks for
        /// confirmation first, and it stays false when there is no typed parent.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie = false;
        /// <summary>
        /// Full rule set from the stored procedure, null until a successful load. The code reads
        /// column 2 as the group key, 3 as the sign, 4 and 5 as the inputs for suffixes 1 and 2,
        /// and 6 as the Pasiva input. It also filters by the names ItemOUT, ItemINAkt1, ItemINAkt2
        /// and ItemINPas5, so column order and names must agree.
        /// </summary>
        private DataTable callaza_i_dtValuesPSU;
        /// <summary>
        /// Holds one row per run of adjacent equal group keys. CALLAZA_m_LoadForm uses it only to
        /// ask whether a key is the output of some group.
        /// </summary>
        private DataTable callaza_i_dtDistinctPSU;
        /// <summary>
        /// Rows with a non-empty ItemINAkt1. They are summed for suffix 1 edits, for every net
        /// column and for edits in columns 3, 4, 7 and 8.
        /// </summary>
        private DataTable callaza_i_dtValuesAkt1;
        /// <summary>
        /// Rows with a non-empty ItemINAkt2, summed only when a suffix 2 field was edited.
        /// </summary>
        private DataTable callaza_i_dtValuesAkt2;
        /// <summary>
        /// Rows with a non-empty ItemINPas5. Every Pasiva total is summed from these rows.
        /// </summary>
        private DataTable callaza_i_dtValuesPas5;
        /// <summary>
        /// Stays null unless the parent object is exactly CALLAZA_FDPSUV. CALLAZA_m_PrepocetHodnot
        /// and CALLAZA_m_LoadSuvahaVV read it directly, so they expect it to be set.
        /// </summary>
        private CALLAZA_FDPSUV callaza_i_clsFDPSUV;
        /// <summary>
        /// Shared holder for the most recently fetched localized text. Several methods overwrite
        /// it, so its value matters only right after it is assigned.
        /// </summary>
        private string callaza_i_sErrMsg = String.Empty;
        /// <summary>
        /// Set in CALLAZA_m_LoadForm from the add-on's templates path and passed to every export.
        /// It stays empty if the form has not loaded.
        /// </summary>
        private string callaza_i_TemplateDir = "";
        /// <summary>
        /// Set from the add-on's reports path at load time and passed as the output folder to every
        /// export.
        /// </summary>
        private string callaza_i_OutputDir = "";

        // Konstruktory a destruktory
        public CALLAZA_FDSUV7(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Nahodenie lokalnej vlastnosti s AddOn
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Resolves the typed parent once, during construction; every later access reads the
            // stored field rather than testing the parent again.
            CALLAZA_m_SettingParentForms();
        } // CALLAZA_FDSUV7

        /// <summary>
        /// Keeps a typed reference to the parent only when it is exactly CALLAZA_FDPSUV, matched by
        /// full type name. For any other parent the reference stays null.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // Nahodenie ParentForm do lokalnej vlastnosti
            if (base.CALLAZA_p_ParentObject != null)
            {
                // Matching on the full type name string, not with a type test, means a subclass of
                // CALLAZA_FDPSUV would not match and would leave the field null.
                String callaza_lv_ClassName = base.CALLAZA_p_ParentObject.GetType().FullName;

                switch (callaza_lv_ClassName)
                {
                    // Nastavit Parent Form CALLAZA_FDPSUV
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV":
                        this.callaza_i_clsFDPSUV = (CALLAZA_FDPSUV) base.CALLAZA_p_ParentObject;
                        break;
                }
            }
        } // CALLAZA_m_SettingParentForms

        //Properties definicie

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        } // CALLAZA_p_AddOn

        /// <summary>
        /// Shortcut used here for stored procedure calls, the yes and no button texts, the output
        /// folder lookup and report generation.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        } // CALLAZA_p_Bussiness

        public CALLAZA_FDPSUV CALLAZA_p_ParentFormFDPSUV
        {
            get
            {
                return this.callaza_i_clsFDPSUV;
            }
        } // CALLAZA_p_ParentFormFDPSUV

        // Udalosti formularov

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is filled and laid out before the base load handler runs. An exception from
            // CALLAZA_m_LoadForm propagates and the base handler is then skipped.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        } // CALLAZA_m_FormLoadEvent

        // Udalosti poloziek

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Each of the eight tab buttons switches the form to the pane with the same number;
            // any other item leaves the pane as it is.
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
                    case "CALLAZA_FSUV7":
                        this.CALLAZA_p_SboForm.PaneLevel = 7;
                        break;
                    case "CALLAZA_FSUV8":
                        this.CALLAZA_p_SboForm.PaneLevel = 8;
                        break;
                }

            }
            catch (Exception ex)
            {
                // An exception here is shown in a one-button message box instead of propagating to
                // the caller.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // Calling the base in finally ensures the out parameter BubbleEvent is assigned on
                // every path, including after an exception.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        } // CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    {
                        // Starts at 1 so that, when the flag is set, printing goes ahead without
                        // asking.
                        int callaza_lv_iResult = 1;
                        if (!this.callaza_i_bZaokruhlovanie)
                        {
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");

                            // Two-button box. A result of 1 means the first button, the yes text,
                            // was pressed; any other result cancels printing.
                            callaza_lv_iResult = this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                        }
                        if (callaza_lv_iResult == 1)
                            CALLAZA_m_PrintSuvahaFDF();
                    }
                    break;
                // The three file buttons here are disabled in CALLAZA_m_LoadForm whenever
                // CALLAZA_p_SystemovaMena is set or CALLAZA_p_Zaokruhlovanie is off, so they only
                // act in the remaining case.
                case "CALLAZA_BUS":
                    CALLAZA_m_SaveSuvaha();
                    break;
                case "CALLAZA_BNS":
                    CALLAZA_m_LoadSuvaha();
                    break;
                case "CALLAZA_BUPO":
                    CALLAZA_m_SaveSuvahaVV();
                    break;
            }

            // Not in a finally block, so an exception from the chosen action propagates and skips
            // the base handler.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        } // CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // IndexOf finds the marker anywhere in the UID, so only fields whose UIDs contain one
            // of these four markers trigger recalculation. A validate without a changed value does
            // nothing.
            if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1
                || pVal.ItemUID.IndexOf("CALLAZA_E1", 0) > -1
                || pVal.ItemUID.IndexOf("CALLAZA_E8", 0) > -1
                || pVal.ItemUID.IndexOf("CALLAZA_E9", 0) > -1)
            {
                if (pVal.ItemChanged)
                {
                    // The UID is passed whole. CALLAZA_m_PrepocetHodnot reads its first 12
                    // characters as the key and the 13th as the column, so the UID must be at
                    // least 13 characters long.
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }
            // Runs after the recalculation, so every dependent total is already rewritten when the
            // base validate handling runs.
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        } // CALLAZA_m_VALIDATE_BeforeActionFALSE

        // Ostatne metody

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Vypnutie vsetkych pocitadiel (okrem Hladania) na Toolbare

                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Both paths are read once here and reused by every export; they are not refreshed
                // later.
                this.callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Nahodenie vstupnych hodnot z CALLAZA_FDPSUV
                if (this.CALLAZA_p_ParentFormFDPSUV != null)
                {
                    // Nazov suvahy
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;

                    // Zaokruhlovanie
                    this.callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;
                    // Without CALLAZA_p_Zaokruhlovanie, a fixed notice is placed in CALLAZA_EOM2,
                    // and both that field and CALLAZA_EUL are locked.
                    if (!this.callaza_i_bZaokruhlovanie)
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");

                        this.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = this.callaza_i_sErrMsg;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }

                    // Obdobie od - do
                    // Bolo zvolene:
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");

                    // The period text is the fetched prefix followed by the caption of the
                    // parent's option button for type 1, 2 or 3. Any other type leaves
                    // CALLAZA_EODD unchanged.
                    switch (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = this.callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 2:
                            this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = this.callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
                            break;
						case 3:
							this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = this.callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
							break;
					}

                    // Popis k zaokruhlovaniu
                    if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        // Only the label text changes here; the buttons that depend on the same
                        // flag are handled further down.
                        base.CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_05");
                    }

                    // Vypoctovy dataset
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null
                        && this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0)
                    {
                        // Nahodnenie hodnot pro prepocet suvahy
                        if (!this.callaza_i_bValuesPSU && this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                            CALLAZA_m_GetValuesPSU(this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);

                        // Only the first row of the parent's result is used. Just before this, the
                        // rule tables are loaded when editing is allowed, because the distinct
                        // table is needed below to decide which fields become editable.
                        DataRow callaza_lv_DR = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];

                        foreach (DataColumn callaza_lv_DC in callaza_lv_DR.Table.Columns)
                        {
                            // Columns whose name is not an item UID on this form are skipped, so
                            // the result may carry extra columns.
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_lv_DC.ColumnName))
                            {
                                // Goes through CALLAZA_p_ValueConverted with the cell's string
                                // form; a DBNull cell becomes an empty string.
                                this.CALLAZA_p_Items[callaza_lv_DC.ColumnName].CALLAZA_p_ValueConverted = callaza_lv_DR[callaza_lv_DC.ColumnName].ToString();
                                // The layout rules below apply only to value fields, recognised by
                                // the same four markers that trigger recalculation on validate.
                                // Other matched items only receive their value.
                                if ((
                                        callaza_lv_DC.ColumnName.IndexOf("CALLAZA_E0", 0) > -1
                                        || callaza_lv_DC.ColumnName.IndexOf("CALLAZA_E1", 0) > -1
                                        || callaza_lv_DC.ColumnName.IndexOf("CALLAZA_E8", 0) > -1
                                        || callaza_lv_DC.ColumnName.IndexOf("CALLAZA_E9", 0) > -1
                                     ))
                                {
                                    // Every Enabled assignment below uses a flag that is true
                                    // inside this branch, so it can only enable a field. A field
                                    // that fails the tests keeps its earlier state.
                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                                    {
                                        // With "Y", every marked field becomes editable, totals
                                        // included.
                                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                            this.CALLAZA_p_Items[callaza_lv_DC.ColumnName].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                        else
                                        {
                                            // Otherwise an item is editable only if it is not an
                                            // output of any group and its 13th character is not
                                            // "3" or "7". This needs the distinct table, so when
                                            // it was not loaded no item becomes editable here.
                                            if (this.callaza_i_dtDistinctPSU != null
                                                && this.callaza_i_dtDistinctPSU.Rows.Count > 0
                                                && this.callaza_i_dtDistinctPSU.Select("ItemOUT ='" + callaza_lv_DC.ColumnName.Substring(0, 12) + "'").Length == 0
                                                && callaza_lv_DC.ColumnName.Substring(12, 1) != "3"
                                                && callaza_lv_DC.ColumnName.Substring(12, 1) != "7")
                                            {
                                                this.CALLAZA_p_Items[callaza_lv_DC.ColumnName].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                                            }
                                        }
                                    }
                                    // With CALLAZA_p_FiremnaMena, suffixes 3 to 6 are shown. When
                                    // CALLAZA_p_SystemovaMena is off, they are also widened to 170
                                    // for 3 and 4 and to 251 for 5 and 6.
                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                    {
                                        // The last character of the column name picks the column;
                                        // for example a name ending in "5" takes the 251 branch.
                                        switch (callaza_lv_DC.ColumnName.Substring(callaza_lv_DC.ColumnName.Length - 1, 1))
                                        {
                                            case "3":
                                            case "4":
                                                {
                                                    this.CALLAZA_p_Items[callaza_lv_DC.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                    if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                        this.CALLAZA_p_Items[callaza_lv_DC.ColumnName].CALLAZA_p_SboItem.Width = 170;
                                                }

                                                break;

                                            case "5":
                                            case "6":
                                                {
                                                    this.CALLAZA_p_Items[callaza_lv_DC.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                    if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                        this.CALLAZA_p_Items[callaza_lv_DC.ColumnName].CALLAZA_p_SboItem.Width = 251;
                                                }
                                                break;
                                        }
                                    }
                                    // With CALLAZA_p_SystemovaMena, suffixes 7, 8, 9 and a are
                                    // shown. Only when the company currency is off are they also
                                    // moved left and resized.
                                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                    {
                                        switch (callaza_lv_DC.ColumnName.Substring(callaza_lv_DC.ColumnName.Length - 1, 1))
                                        {
                                            case "7":
                                            case "8":
                                                {
                                                    this.CALLAZA_p_Items[callaza_lv_DC.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                    if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    {
                                                        // Left changes relative to its current value, so
                                                        // this layout must run only once per form instance
                                                        // or the field moves again.
                                                        this.CALLAZA_p_Items[callaza_lv_DC.ColumnName].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items[callaza_lv_DC.ColumnName].CALLAZA_p_SboItem.Left - 86;
                                                        this.CALLAZA_p_Items[callaza_lv_DC.ColumnName].CALLAZA_p_SboItem.Width = 170;
                                                    }
                                                }
                                                break;

                                            case "9":
                                            case "a":
                                                {
                                                    this.CALLAZA_p_Items[callaza_lv_DC.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                    if (!this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    {
                                                        // Fields ending in 9 or a move further left, by 126,
                                                        // and become 251 wide, matching the widths used for
                                                        // 5 and 6.
                                                        this.CALLAZA_p_Items[callaza_lv_DC.ColumnName].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items[callaza_lv_DC.ColumnName].CALLAZA_p_SboItem.Left - 126;
                                                        this.CALLAZA_p_Items[callaza_lv_DC.ColumnName].CALLAZA_p_SboItem.Width = 251;
                                                    }
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The three file buttons stay usable only when CALLAZA_p_SystemovaMena is off
                    // and CALLAZA_p_Zaokruhlovanie is on.
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena
                        || !this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
                    {
                        this.CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
                        this.CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
                    }

                    // Printing is blocked whenever CALLAZA_p_SystemovaMena is set, with or without
                    // the company currency.
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                    {
                        this.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                    }

                    // Header items follow the same scheme as the value fields. With both
                    // currencies all eight are shown where they are. With one, only its four are
                    // shown and resized, and the system ones are also shifted left.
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
                            this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;

                            // Same relative shifts as the value fields, 86 for the first pair and
                            // 126 for the second, so these headers must also be laid out only
                            // once.
                            this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left - 86;
                            this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Width = 170;

                            this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left - 86;
                            this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Width = 170;

                            this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left - 126;
                            this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Width = 251;

                            this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left - 126;
                            this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Width = 251;
                        }
                        // Company-currency headers are only widened, never moved, matching the
                        // value fields above.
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
                    // When UdajePO is "3" and a file is set on the parent, the saved "_VV" values
                    // are loaded after the result row was copied, so the file's values win.
                    if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3" && !this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File.Equals(string.Empty))
                    {
                        CALLAZA_m_LoadSuvahaVV();
                    }
                    // Ends on the first pane, whatever CALLAZA_m_LoadSuvahaVV clicked on the way.
                    this.CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }
            catch (Exception ex)
            {
                // Any exception propagates to CALLAZA_m_FormLoadEvent.
                throw ex;
        }
        } // CALLAZA_m_LoadForm

        /// <summary>
        /// Runs the stored procedure for the given template name and splits its result into the
        /// tables used by recalculation. On a procedure error only a message box appears: the
        /// tables keep their previous values and callaza_i_bValuesPSU stays false, so the next edit
        /// tries the load again.
        /// </summary>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {
            ArrayList callaza_lv_alParams;

            try
            {
                callaza_lv_alParams = new ArrayList();

                callaza_lv_alParams.Add(callaza_a_sTemplateSuvaha);

                // The procedure name is assembled from the add-on's namespace prefix and code
                // around a fixed middle part, and the template name is its only parameter.
                CALLAZA_ResultSP callaza_lv_ResultSP = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab", callaza_lv_alParams, false);

                if (!callaza_lv_ResultSP.CALLAZA_p_IsError)
                {
                    String callaza_lv_sGroupBind = "";
                    DataRow[] callaza_lv_drRows;

                    this.callaza_i_dtValuesPSU = callaza_lv_ResultSP.CALLAZA_p_ResultTable;

                    // Clone copies only the schema, so each derived table starts empty, with the
                    // same columns at the same indexes.
                    this.callaza_i_dtDistinctPSU = this.callaza_i_dtValuesPSU.Clone();
                    callaza_lv_drRows = this.callaza_i_dtValuesPSU.Select();
                    for (int i = 0; i < callaza_lv_drRows.Length; i++)
                    {
                        // A row is kept only when its column 2 key differs from the last kept key,
                        // so only adjacent repeats collapse. For keys A, A, B, A the table
                        // receives A, B, A. That is harmless here, since the lookup in
                        // CALLAZA_m_LoadForm only asks whether a key occurs at all.
                        if (callaza_lv_sGroupBind != callaza_lv_drRows[i].ItemArray[2].ToString())
                        {
                            this.callaza_i_dtDistinctPSU.ImportRow(callaza_lv_drRows[i]);
                            callaza_lv_sGroupBind = callaza_lv_drRows[i].ItemArray[2].ToString();
                        }
                    }

                    this.callaza_i_dtValuesAkt1 = this.callaza_i_dtValuesPSU.Clone();
                    // Filtered by column name; rows where it is empty are left out. ImportRow
                    // copies each row into the derived table.
                    callaza_lv_drRows = this.callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                    for (int i = 0; i < callaza_lv_drRows.Length; i++)
                    {
                        this.callaza_i_dtValuesAkt1.ImportRow(callaza_lv_drRows[i]);
                    }

                    this.callaza_i_dtValuesAkt2 = this.callaza_i_dtValuesPSU.Clone();
                    // Same filter for the second input column; this table is summed only when a
                    // suffix 2 field is edited.
                    callaza_lv_drRows = this.callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                    for (int i = 0; i < callaza_lv_drRows.Length; i++)
                    {
                        this.callaza_i_dtValuesAkt2.ImportRow(callaza_lv_drRows[i]);
                    }

                    this.callaza_i_dtValuesPas5 = this.callaza_i_dtValuesPSU.Clone();
                    // CALLAZA_m_PrepocetHodnot uses this table both to find the Pasiva groups and
                    // to sum their inputs.
                    callaza_lv_drRows = this.callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                    for (int i = 0; i < callaza_lv_drRows.Length; i++)
                    {
                        this.callaza_i_dtValuesPas5.ImportRow(callaza_lv_drRows[i]);
                    }

                    // Set only after all four derived tables are built, so a true flag means every
                    // one of them is non-null.
                    this.callaza_i_bValuesPSU = true;
                }
                else
                {
                    // No exception is raised, so the caller continues with whatever tables it
                    // already had.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lv_ResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        } // CALLAZA_m_GetValuesPSU

        /// <summary>
        /// Exports the form's values as FDF through CALLAZA_Vykazy, named after the CALLAZA_ESAB
        /// value and using the cached template and output folders. The status bar notice is cleared
        /// in finally even when generation fails.
        /// </summary>
        private void CALLAZA_m_PrintSuvahaFDF()
        {
            try
            {
                // Upozornenie uzivatela
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_lv_clsMask = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                callaza_lv_clsMask.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                    this.callaza_i_TemplateDir, this.callaza_i_OutputDir);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Ukoncenie upozornenia uzivatela
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        } // CALLAZA_m_PrintSuvahaFDF

        /// <summary>
        /// Same flow as CALLAZA_m_PrintSuvahaFDF but with the XML type. CALLAZA_m_LoadSuvaha opens
        /// XML files through a dialog and loads them under the same CALLAZA_ESAB name.
        /// </summary>
        private void CALLAZA_m_SaveSuvaha()
        {
            try
            {
                // Upozornenie uzivatela
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_lv_clsMask = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                callaza_lv_clsMask.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                    this.callaza_i_TemplateDir, this.callaza_i_OutputDir);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Ukoncenie upozornenia uzivatela
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        } // CALLAZA_m_SaveSuvaha

        /// <summary>
        /// Saves the values as XML under the template name plus "_VV". CALLAZA_m_LoadSuvahaVV reads
        /// with the same suffix, so both must change together.
        /// </summary>
        private void CALLAZA_m_SaveSuvahaVV()
        {
            // The name is built outside the try block, so a failure reading CALLAZA_ESAB reaches
            // the caller without passing through the catch below.
            string callaza_lv_nazov = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                CALLAZA_Vykazy callaza_lv_clsMask = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

                // Unlike the other two exports, no status bar text is shown or cleared here.
                callaza_lv_clsMask.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_lv_nazov,
                    this.callaza_i_TemplateDir, this.callaza_i_OutputDir);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        } // CALLAZA_m_SaveSuvahaVV

        /// <summary>
        /// Lets the user pick an XML file and loads it into the form under the CALLAZA_ESAB name.
        /// An empty output folder falls back to the add-on reports path. An existing folder is
        /// offered with a trailing backslash. A folder that does not exist produces a message, with
        /// %par1% replaced by the path, and no dialog.
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            string callaza_lv_SaveDir = string.Empty;
            string callaza_lv_File = string.Empty;

            try
            {
                callaza_lv_SaveDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (callaza_lv_SaveDir.Equals(string.Empty))
                {
                    callaza_lv_File = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null);
                }
                else if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_lv_SaveDir))
                {
                    callaza_lv_File = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_lv_SaveDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null);
                }
                else
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");

                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_lv_SaveDir), 1, "", "", "");
                }

                // An empty file name, from a cancelled dialog or a folder that does not exist,
                // skips the load, but the finally block still runs.
                if (!callaza_lv_File.Equals(string.Empty))
                {
                    this.CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();

                    // CALLAZA_ESAB is enabled just for this click and disabled again in finally,
                    // so the user cannot edit it.
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();
                    // Upozornenie uzivatela
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                    // The freeze stops redraws while CALLAZA_m_LoadVykaz writes many values;
                    // finally always unfreezes and calls Update.
                    this.CALLAZA_p_SboForm.Freeze(true);

                    CALLAZA_Vykazy callaza_lv_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                    callaza_lv_clsVykazy.CALLAZA_m_LoadVykaz(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_lv_File);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on every path, also when no file was chosen. Focus always ends on
                // CALLAZA_EICO, and CALLAZA_ESAB is always left disabled.
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_SboForm.Update();
                // Ukoncenie upozornenia uzivatela
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        } // CALLAZA_m_LoadSuvaha

        /// <summary>
        /// Loads the "_VV" variant from the file chosen on the parent form. The name must match
        /// CALLAZA_m_SaveSuvahaVV.
        /// </summary>
        private void CALLAZA_m_LoadSuvahaVV()
        {
            string callaza_lv_nazov = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

            try
            {
                // The path comes from the parent, not from a dialog; CALLAZA_m_LoadForm calls this
                // only when that path is non-empty.
                string callaza_lv_File = this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;

                this.CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click();

                // Unlike CALLAZA_m_LoadSuvaha, CALLAZA_ESAB is not clicked and no status text is
                // shown.
                this.CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_Vykazy callaza_lv_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                callaza_lv_clsVykazy.CALLAZA_m_LoadVykaz(this, callaza_lv_nazov, callaza_lv_File);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
                // Focus ends on CALLAZA_EICO here as well; CALLAZA_m_LoadForm then returns the
                // form to pane 1.
                this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                this.CALLAZA_p_SboForm.Update();
            }
        } // CALLAZA_m_LoadSuvahaVV

        /// <summary>
        /// Recomputes every total that depends on the edited field, directly or through other
        /// totals. It works in rounds: each round finds every group that has one of the current
        /// references as an input, rebuilds that group's total from all its inputs with their + or
        /// - signs, and queues the group for the next round. Rows with any other sign add nothing.
        /// It stops when a round queues nothing, so the groups must not form a cycle.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList callaza_lv_alReferenceOUT = new ArrayList();
            ArrayList callaza_lv_alDataRows = new ArrayList();
            // The suffix of the edited field picks the branch in every round, even for queued
            // references that carry another suffix.
            string callaza_lv_sLastChar = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            int callaza_lv_iColInteger = 0;
            string callaza_lv_sActReference = "";
            string callaza_lv_sActReferenceOUT = "";
            string callaza_lv_sActReferenceIN = "";
            double callaza_lv_dActValue = 0;
            string callaza_lv_sGroupBindAkt = "";
            string callaza_lv_sGroupBindPas = "";
            string callaza_lv_sMena = string.Empty;

            bool callaza_l_bFrozen = false;
            try
            {
                // Loads the rule tables on first use. The parent's template name is read here, so
                // the parent must be set.
                if (!this.callaza_i_bValuesPSU)
                    CALLAZA_m_GetValuesPSU(this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);

                // If the load failed the table is null, nothing is recalculated and the edited
                // value stays as typed.
                if (this.callaza_i_dtValuesPSU != null && this.callaza_i_dtValuesPSU.Rows.Count > 0)
                {
                    // Upozornenie uzivatela na zaciatok populacie
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                    // The form stays frozen for the whole propagation so the many value writes
                    // redraw once. It is unfrozen below, or in the catch after an exception.
                    this.CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;

                    // Round one starts from the edited UID itself, suffix included.
                    callaza_lv_alReferenceOUT.Add(callaza_a_sItemUID);

                    callaza_lv_sActReferenceOUT = callaza_a_sItemUID.Substring(0, 12);

                    // When the 13th character is "1" or "2" and the row is not itself a total (no
                    // ItemOUT equals its eight-character key), the net column is filled first as
                    // column 1 minus column 2. For example 1000 - 250 = 750 goes to suffix "3", or
                    // to "7" when the company currency is off.
                    if((callaza_a_sItemUID.Substring(12, 1) == "1" || callaza_a_sItemUID.Substring(12, 1) == "2")
                        && this.callaza_i_dtValuesPSU.Select("ItemOUT='" + callaza_lv_sActReferenceOUT + "'").Length == 0)
                    {
                        if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                            callaza_lv_dActValue = CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceOUT + "1"].CALLAZA_p_ValueConverted) - CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceOUT + "2"].CALLAZA_p_ValueConverted);
                            this.CALLAZA_p_Items[callaza_lv_sActReferenceOUT + "3"].CALLAZA_p_ValueConverted = callaza_lv_dActValue.ToString();
                        }
                        else
                        {
                            callaza_lv_dActValue = CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceOUT + "1"].CALLAZA_p_ValueConverted) - CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceOUT + "2"].CALLAZA_p_ValueConverted);
                            this.CALLAZA_p_Items[callaza_lv_sActReferenceOUT + "7"].CALLAZA_p_ValueConverted = callaza_lv_dActValue.ToString();
                        }
                    } 

                    // Each pass is one level of the group hierarchy. Editing an input of group G
                    // updates G in round one; round two updates the groups that take G as input,
                    // and so on until no group takes the last ones as input.
                    while (callaza_lv_alReferenceOUT.Count > 0)
                    {
                        // The next-round list is emptied at the start of each round; the clone at
                        // the end of the previous round has already copied its entries.
                        callaza_lv_alDataRows.Clear();
                        foreach (object callaza_lv_AL in callaza_lv_alReferenceOUT)
                        {
                            // Both binds reset for each reference. A group fed by two references
                            // in the same round is therefore queued twice, and the second pass
                            // recomputes the same total again.
                            callaza_lv_dActValue = 0;
                            callaza_lv_sGroupBindAkt = "";
                            callaza_lv_sGroupBindPas = "";
                            switch (callaza_lv_sLastChar)
                            {
                                case "1":
                                case "2":
                                    {
                                        // 1 or 2, used as an offset so column 4 holds the inputs
                                        // for suffix 1 and column 5 those for suffix 2.
                                        callaza_lv_iColInteger = Convert.ToInt16(callaza_lv_sLastChar);

                                        foreach (DataRow callaza_lv_DR in this.callaza_i_dtValuesPSU.Rows)
                                        {
                                            // Aktiva
                                            if (callaza_lv_DR.ItemArray[3 + callaza_lv_iColInteger].ToString() != ""
                                                && callaza_lv_AL.ToString().IndexOf(callaza_lv_DR.ItemArray[3 + callaza_lv_iColInteger].ToString()) > -1
                                                && callaza_lv_DR.ItemArray[2].ToString() != callaza_lv_sGroupBindAkt)
                                            {
                                                // A group is entered when one of its rows names an
                                                // input found inside the current reference; IndexOf
                                                // matches the 12-character key whatever the
                                                // reference's suffix. The bind skips a later
                                                // matching row whose group is the one entered last
                                                // for this reference.
                                                callaza_lv_sGroupBindAkt = callaza_lv_DR.ItemArray[2].ToString();
                                                callaza_lv_sActReference = callaza_lv_DR.ItemArray[2].ToString();

                                                // Queued with the edited suffix so that the next
                                                // round looks for groups that take this group as
                                                // input.
                                                callaza_lv_alDataRows.Add(callaza_lv_sActReference + callaza_lv_sLastChar);

                                                callaza_lv_dActValue = 0;
                                                switch (callaza_lv_sLastChar)
                                                {
                                                    case "1":
                                                        // Sums over every row of the group, not only the
                                                        // matched one, so the total is rebuilt from all its
                                                        // inputs. For inputs +X at 500 and -Y at 120, the
                                                        // group field becomes 380.
                                                        foreach (DataRow callaza_lv_DR1 in this.callaza_i_dtValuesAkt1.Rows)
                                                        {
                                                            if (callaza_lv_DR1.ItemArray[2].ToString() == callaza_lv_DR.ItemArray[2].ToString())
                                                            {
                                                                callaza_lv_sActReferenceIN = callaza_lv_DR1.ItemArray[3 + callaza_lv_iColInteger].ToString() + callaza_lv_sLastChar;

                                                                switch (callaza_lv_DR1.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        callaza_lv_dActValue = callaza_lv_dActValue + CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceIN].CALLAZA_p_ValueConverted);
                                                                        break;

                                                                    case "-":
                                                                        callaza_lv_dActValue = callaza_lv_dActValue - CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceIN].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        break;
                                                    case "2":
                                                        foreach (DataRow callaza_lv_DR2 in this.callaza_i_dtValuesAkt2.Rows)
                                                        {
                                                            if (callaza_lv_DR2.ItemArray[2].ToString() == callaza_lv_DR.ItemArray[2].ToString())
                                                            {
                                                                callaza_lv_sActReferenceIN = callaza_lv_DR2.ItemArray[3 + callaza_lv_iColInteger].ToString() + callaza_lv_sLastChar;

                                                                switch (callaza_lv_DR2.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        callaza_lv_dActValue = callaza_lv_dActValue + CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceIN].CALLAZA_p_ValueConverted);
                                                                        break;

                                                                    case "-":
                                                                        callaza_lv_dActValue = callaza_lv_dActValue - CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceIN].CALLAZA_p_ValueConverted);
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        break;
                                                }

                                                // The group total in the edited column is written
                                                // before its net column is rebuilt below.
                                                this.CALLAZA_p_Items[callaza_lv_sActReference + callaza_lv_sLastChar].CALLAZA_p_ValueConverted = callaza_lv_dActValue.ToString();

                                                callaza_lv_dActValue = 0;
                                                // The group's net column, 3 with the company
                                                // currency and 7 otherwise, is rebuilt from the net
                                                // fields of its Akt1 inputs. When the step before
                                                // the loop applies, it refreshes the edited field's
                                                // net first, so round one already sees the new
                                                // difference.
                                                if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    callaza_lv_sMena = "3";
                                                else
                                                    callaza_lv_sMena = "7";

                                                foreach (DataRow callaza_lv_DR1 in this.callaza_i_dtValuesAkt1.Rows)
                                                {
                                                    // Matched through the ItemOUT name, where the other
                                                    // sums use index 2, so both must refer to the same
                                                    // column.
                                                    if (callaza_lv_DR1["ItemOUT"].ToString() == callaza_lv_DR.ItemArray[2].ToString())
                                                    {
                                                        callaza_lv_sActReferenceIN = callaza_lv_DR1["ItemINAkt1"].ToString() + callaza_lv_sMena;

                                                        switch (callaza_lv_DR1.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                callaza_lv_dActValue = callaza_lv_dActValue + CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceIN].CALLAZA_p_ValueConverted);
                                                                break;

                                                            case "-":
                                                                callaza_lv_dActValue = callaza_lv_dActValue - CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceIN].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }

                                                // The net field is not queued separately; the queued
                                                // group reference carries the same 12-character key,
                                                // so the next round finds the same dependants.
                                                this.CALLAZA_p_Items[callaza_lv_sActReference + callaza_lv_sMena].CALLAZA_p_ValueConverted = callaza_lv_dActValue.ToString();
                                            }

                                            // Pasiva
                                            if (callaza_lv_DR.ItemArray[6].ToString() != ""
                                                && callaza_lv_AL.ToString().IndexOf(callaza_lv_DR.ItemArray[6].ToString()) > -1
                                                && callaza_lv_DR.ItemArray[2].ToString() != callaza_lv_sGroupBindPas)
                                            {
                                                // Pasiva groups that take the current reference as
                                                // input are updated in the same round, into column 5
                                                // or 9 depending on CALLAZA_p_FiremnaMena.
                                                callaza_lv_sGroupBindPas = callaza_lv_DR.ItemArray[2].ToString();

                                                if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                    callaza_lv_sMena = "5";
                                                else
                                                    callaza_lv_sMena = "9";

                                                // Queued with its Pasiva suffix; the next round
                                                // still finds dependants by key, because matching
                                                // ignores the suffix.
                                                callaza_lv_sActReference = callaza_lv_DR.ItemArray[2].ToString() + callaza_lv_sMena;

                                                callaza_lv_alDataRows.Add(callaza_lv_sActReference);

                                                callaza_lv_dActValue = 0;

                                                foreach (DataRow callaza_lv_DR5 in this.callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (callaza_lv_DR5.ItemArray[2].ToString() == callaza_lv_DR.ItemArray[2].ToString())
                                                    {
                                                        // For input references whose characters at positions
                                                        // 9–11 form a number below 65 or equal to 888, the
                                                        // value is read from the net asset column ("3" or
                                                        // "7") instead of the passive column. Those three
                                                        // characters must be digits, or Convert.ToInt16
                                                        // throws and the whole recalculation is aborted.
                                                        if (Convert.ToInt16(callaza_lv_DR5.ItemArray[6].ToString().Substring(9, 3)) < 65
                                                            || Convert.ToInt16(callaza_lv_DR5.ItemArray[6].ToString().Substring(9, 3)) == 888)
                                                        {
                                                            if (this.CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                                callaza_lv_sActReferenceIN = callaza_lv_DR5.ItemArray[6].ToString() + "3";
                                                            else
                                                                callaza_lv_sActReferenceIN = callaza_lv_DR5.ItemArray[6].ToString() + "7";
                                                        }
                                                        else
                                                            callaza_lv_sActReferenceIN = callaza_lv_DR5.ItemArray[6].ToString() + callaza_lv_sMena;

                                                        switch (callaza_lv_DR5.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                callaza_lv_dActValue = callaza_lv_dActValue + CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceIN].CALLAZA_p_ValueConverted);
                                                                break;

                                                            case "-":
                                                                callaza_lv_dActValue = callaza_lv_dActValue - CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceIN].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
                                                // Written into the group's Pasiva column; inputs
                                                // that fail the number test were read from that same
                                                // column.
                                                this.CALLAZA_p_Items[callaza_lv_sActReference].CALLAZA_p_ValueConverted = callaza_lv_dActValue.ToString();

                                                callaza_lv_dActValue = 0;
                                            }
                                        } // foreach
                                    }
                                    break; // callaza_lv_iColInteger

                                // Edits in a net column: Aktiva groups are summed from their Akt1
                                // inputs in the edited column itself, also for 4 and 8. Pasiva
                                // groups are written to the mapped column 5, 9, 6 or a.
                                case "3":
                                case "7":
                                case "4":
                                case "8":
                                    {
                                        foreach (DataRow callaza_lv_DR in this.callaza_i_dtValuesPSU.Rows)
                                        {
                                            // Aktiva
                                            if (callaza_lv_DR.ItemArray[4].ToString() != ""
                                                && callaza_lv_AL.ToString().IndexOf(callaza_lv_DR.ItemArray[4].ToString()) > -1
                                                && callaza_lv_DR.ItemArray[2].ToString() != callaza_lv_sGroupBindAkt)
                                            {
                                                // Same bind as in the 1 and 2 branch: a row is
                                                // skipped if its group is the one entered last for
                                                // this reference.
                                                callaza_lv_sGroupBindAkt = callaza_lv_DR.ItemArray[2].ToString();
                                                callaza_lv_sActReference = callaza_lv_DR.ItemArray[2].ToString() + callaza_lv_sLastChar;

                                                callaza_lv_alDataRows.Add(callaza_lv_sActReference);

                                                callaza_lv_dActValue = 0;
                                                foreach (DataRow callaza_lv_DR1 in this.callaza_i_dtValuesAkt1.Rows)
                                                {
                                                    if (callaza_lv_DR1.ItemArray[2].ToString() == callaza_lv_DR.ItemArray[2].ToString())
                                                    {
                                                        // Inputs keep the edited suffix, so an edit in
                                                        // column 4 sums the column 4 fields of the inputs.
                                                        callaza_lv_sActReferenceIN = callaza_lv_DR1.ItemArray[4].ToString() + callaza_lv_sLastChar;

                                                        switch (callaza_lv_DR1.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                callaza_lv_dActValue = callaza_lv_dActValue + CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceIN].CALLAZA_p_ValueConverted);
                                                                break;

                                                            case "-":
                                                                callaza_lv_dActValue = callaza_lv_dActValue - CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceIN].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
                                                this.CALLAZA_p_Items[callaza_lv_sActReference].CALLAZA_p_ValueConverted = callaza_lv_dActValue.ToString();

                                                callaza_lv_dActValue = 0;
                                            }
                                            // Pasiva
                                            if (callaza_lv_DR.ItemArray[6].ToString() != ""
                                                && callaza_lv_AL.ToString().IndexOf(callaza_lv_DR.ItemArray[6].ToString()) > -1
                                                && callaza_lv_DR.ItemArray[2].ToString() != callaza_lv_sGroupBindPas)
                                            {
                                                callaza_lv_sGroupBindPas = callaza_lv_DR.ItemArray[2].ToString();

                                                // Maps the edited column to the Pasiva column: 3 to
                                                // 5, 7 to 9, 4 to 6 and 8 to a.
                                                switch (callaza_lv_sLastChar)
                                                {
                                                    case "3":
                                                        callaza_lv_sMena = "5";
                                                        break;
                                                    case "7":
                                                        callaza_lv_sMena = "9";
                                                        break;
                                                    case "4":
                                                        callaza_lv_sMena = "6";
                                                        break;
                                                    case "8":
                                                        callaza_lv_sMena = "a";
                                                        break;
                                                }

                                                callaza_lv_sActReference = callaza_lv_DR.ItemArray[2].ToString() + callaza_lv_sMena;

                                                callaza_lv_alDataRows.Add(callaza_lv_sActReference);

                                                callaza_lv_dActValue = 0;

                                                foreach (DataRow callaza_lv_DR5 in this.callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (callaza_lv_DR5.ItemArray[2].ToString() == callaza_lv_DR.ItemArray[2].ToString())
                                                    {
                                                        // Same position 9–11 rule as above. Here the
                                                        // qualifying inputs are read in the edited net
                                                        // column itself.
                                                        if (Convert.ToInt16(callaza_lv_DR5.ItemArray[6].ToString().Substring(9, 3)) < 65
                                                            || Convert.ToInt16(callaza_lv_DR5.ItemArray[6].ToString().Substring(9, 3)) == 888)
                                                            callaza_lv_sActReferenceIN = callaza_lv_DR5.ItemArray[6].ToString() + callaza_lv_sLastChar;
                                                        else
                                                            callaza_lv_sActReferenceIN = callaza_lv_DR5.ItemArray[6].ToString() + callaza_lv_sMena;

                                                        switch (callaza_lv_DR5.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                callaza_lv_dActValue = callaza_lv_dActValue + CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceIN].CALLAZA_p_ValueConverted);
                                                                break;

                                                            case "-":
                                                                callaza_lv_dActValue = callaza_lv_dActValue - CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceIN].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
                                                // The Pasiva total is written and its reference was
                                                // queued above, so the next round updates groups
                                                // that use it.
                                                this.CALLAZA_p_Items[callaza_lv_sActReference].CALLAZA_p_ValueConverted = callaza_lv_dActValue.ToString();

                                                callaza_lv_dActValue = 0;
                                            }
                                        } // foreach
                                    }
                                    break; // 3, 4

                                // Edits in a Pasiva column touch only Pasiva groups; no Aktiva
                                // total is recomputed in this branch.
                                case "5":
                                case "6":
                                case "9":
                                case "a":
                                    {
                                        // The outer loop finds groups that take the current
                                        // reference as input; the inner loop over the same table
                                        // collects all inputs of the matched group.
                                        foreach (DataRow callaza_lv_DR5 in this.callaza_i_dtValuesPas5.Rows)
                                        {
                                            // Pasiva
                                            if (callaza_lv_DR5.ItemArray[6].ToString() != ""
                                                && callaza_lv_AL.ToString().IndexOf(callaza_lv_DR5.ItemArray[6].ToString()) > -1
                                                && callaza_lv_DR5.ItemArray[2].ToString() != callaza_lv_sGroupBindPas)
                                            {
                                                callaza_lv_sGroupBindPas = callaza_lv_DR5.ItemArray[2].ToString();

                                                callaza_lv_sActReference = callaza_lv_DR5.ItemArray[2].ToString() + callaza_lv_sLastChar;

                                                callaza_lv_alDataRows.Add(callaza_lv_sActReference);

                                                callaza_lv_dActValue = 0;

                                                foreach (DataRow callaza_lv_DR2 in this.callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (callaza_lv_DR2.ItemArray[2].ToString() == callaza_lv_DR5.ItemArray[2].ToString())
                                                    {
                                                        // Inputs that pass the number test are read from the
                                                        // paired column: 5 reads 3, 6 reads 4, 9 reads 7 and
                                                        // a reads 8. The others are read from the edited
                                                        // column itself.
                                                        if (Convert.ToInt16(callaza_lv_DR2.ItemArray[6].ToString().Substring(9, 3)) < 65
                                                            || Convert.ToInt16(callaza_lv_DR2.ItemArray[6].ToString().Substring(9, 3)) == 888)
                                                        {
                                                            switch (callaza_lv_sLastChar)
                                                            {
                                                                case "5":
                                                                    callaza_lv_sActReferenceIN = callaza_lv_DR2.ItemArray[6].ToString() + "3";
                                                                    break;
                                                                case "6":
                                                                    callaza_lv_sActReferenceIN = callaza_lv_DR2.ItemArray[6].ToString() + "4";
                                                                    break;
                                                                case "9":
                                                                    callaza_lv_sActReferenceIN = callaza_lv_DR2.ItemArray[6].ToString() + "7";
                                                                    break;
                                                                case "a":
                                                                    callaza_lv_sActReferenceIN = callaza_lv_DR2.ItemArray[6].ToString() + "8";
                                                                    break;
                                                            }
                                                        }
                                                        else
                                                            callaza_lv_sActReferenceIN = callaza_lv_DR2.ItemArray[6].ToString() + callaza_lv_sLastChar;

                                                        switch (callaza_lv_DR2.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                callaza_lv_dActValue = callaza_lv_dActValue + CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceIN].CALLAZA_p_ValueConverted);
                                                                break;

                                                            case "-":
                                                                callaza_lv_dActValue = callaza_lv_dActValue - CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_lv_sActReferenceIN].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
                                                // Written into the edited column of the group and
                                                // queued above, so the propagation continues upward
                                                // from it.
                                                this.CALLAZA_p_Items[callaza_lv_sActReference].CALLAZA_p_ValueConverted = callaza_lv_dActValue.ToString();

                                                callaza_lv_dActValue = 0;
                                            }
                                        } // foreach
                                    }
                                    break; // 9, a
                            } // switch
                        } // foreach

                        callaza_lv_alReferenceOUT.Clear();
                        // A copy is needed. If both names pointed to one list, the Clear at the
                        // start of the next round would empty the references about to be walked,
                        // and the propagation would stop after one level.
                        callaza_lv_alReferenceOUT = (ArrayList)callaza_lv_alDataRows.Clone();
                    } // while

                    // Unfreezing and clearing the status text happen when the loop completes, or in
                    // the catch after an exception.
                    this.CALLAZA_p_SboForm.Freeze(false);
                    // Reset right after unfreezing, so the catch does not unfreeze again if Update
                    // or the status text throws.
                    callaza_l_bFrozen = false;
                    // A single redraw shows every value rewritten during the rounds.
                    this.CALLAZA_p_SboForm.Update();
                    // Upozornenie uzivatela na koniec populacie
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
            }
            catch (Exception ex)
            {
                // Only the freeze taken here is undone. An exception while loading the rule tables
                // happens before the freeze and needs no cleanup.
                if (callaza_l_bFrozen)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                // After cleanup the exception still reaches the validate handler, whose base call
                // is then skipped.
                throw ex;
            }
        } // CALLAZA_m_PrepocetHodnot
    } // CALLAZA_FDSUV7
}
